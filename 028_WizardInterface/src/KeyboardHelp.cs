/*
 * A help form that shows a resource-loaded keyboard help text and picture under an optional IP
 * address line. Callers either pass an address to setIPaddr, or call noaddr to hide that line and
 * move the text and picture up into its space.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Wizard_Interface
{
    public class KeyboardHelp : Form
    {
        private IContainer components;
        private Label label1;
        private PictureBox pictureBox1;
        private Label addrLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(KeyboardHelp));
            this.label1 = new Label();
            this.pictureBox1 = new PictureBox();
            this.addrLabel = new Label();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            base.SuspendLayout();
            this.label1.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label1.Location = new Point(0x26, 0x55);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x18b, 0xb0);
            this.label1.TabIndex = 0;
            this.label1.Text = resources.GetString("label1.Text");
            this.pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            this.pictureBox1.Location = new Point(0x37, 0x108);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(0x126, 0xbf);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            this.addrLabel.Font = new Font("Rockwell", 11.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.addrLabel.Location = new Point(0x26, 0x2c);
            this.addrLabel.Name = "addrLabel";
            this.addrLabel.Size = new Size(0x16e, 0x27);
            this.addrLabel.TabIndex = 2;
            this.addrLabel.Text = "IP Address:  ";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x260, 0x225);
            base.Controls.Add(this.addrLabel);
            base.Controls.Add(this.pictureBox1);
            base.Controls.Add(this.label1);
            base.Name = "KeyboardHelp";
            this.Text = "KeyboardHelp";
            ((ISupportInitialize)this.pictureBox1).EndInit();
            base.ResumeLayout(false);
        }

        public KeyboardHelp()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Hides the address line and moves the text label to the address label's own spot, so the
        /// text starts at the top of the form. The picture moves up 41 pixels, from y 264 to y 223.
        /// </summary>
        public void noaddr()
        {
            this.addrLabel.Visible = false;
            this.label1.Location = new Point(0x26, 0x2c);
            this.pictureBox1.Location = new Point(0x3b, 0xdf);
        }

        /// <summary>
        /// Replaces the whole label text each time, so repeated calls do not add address after
        /// address.
        /// </summary>
        public void setIPaddr(string addr)
        {
            this.addrLabel.Text = "IP Address:  " + addr;
        }
    }
}
