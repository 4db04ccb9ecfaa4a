/*
 * The page that gives the adapter chosen on NetworkDetector a static IP address. next() checks that both
 * fields are filled and starts SetIP with the adapter, the address, the mask and the number of host
 * addresses before the change; it returns false while SetIP runs, with IPButtonTime(false) raised. SetIP's
 * result comes back on its own thread and is passed to the page's thread, shown, and IPButtonTime(true)
 * gives the buttons back; after a success next() returns true until the address or the mask is edited.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using IPAddressControlLib;

namespace Wizard_Interface
{
    public class IPSetup : WizardPage
    {
        public event buttons IPButtonTime;

        private NetworkDetector detector;
        private string adapter;
        private bool ipSet = false;
        private SetIP setter;

        private Label instructionLabel;
        private Label ipLabel;
        private Label subnetLabel;
        private Label statusLabel;
        private IPAddressControl ipAddress;
        private IPAddressControl subnetMask;

        public IPSetup(NetworkDetector networkDetector)
        {
            detector = networkDetector;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.instructionLabel = new Label();
            this.ipLabel = new Label();
            this.subnetLabel = new Label();
            this.statusLabel = new Label();
            this.ipAddress = new IPAddressControl();
            this.subnetMask = new IPAddressControl();
            this.SuspendLayout();
            this.instructionLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.instructionLabel.Location = new Point(38, 44);
            this.instructionLabel.Name = "instructionLabel";
            this.instructionLabel.Size = new Size(420, 60);
            this.ipLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.ipLabel.Location = new Point(38, 118);
            this.ipLabel.Name = "ipLabel";
            this.ipLabel.Size = new Size(120, 20);
            this.ipLabel.Text = "IP Address:";
            this.ipAddress.Location = new Point(170, 116);
            this.ipAddress.Name = "ipAddress";
            this.ipAddress.Size = new Size(150, 20);
            this.ipAddress.TextChanged += new EventHandler(this.address_TextChanged);
            this.subnetLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.subnetLabel.Location = new Point(38, 152);
            this.subnetLabel.Name = "subnetLabel";
            this.subnetLabel.Size = new Size(120, 20);
            this.subnetLabel.Text = "Subnet Mask:";
            this.subnetMask.Location = new Point(170, 150);
            this.subnetMask.Name = "subnetMask";
            this.subnetMask.Size = new Size(150, 20);
            this.subnetMask.Text = "255.255.255.0";
            this.subnetMask.TextChanged += new EventHandler(this.address_TextChanged);
            this.statusLabel.Font = new Font("Rockwell", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.statusLabel.Location = new Point(38, 200);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(420, 60);
            this.statusLabel.Visible = false;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(542, 405);
            this.Controls.Add(this.instructionLabel);
            this.Controls.Add(this.ipLabel);
            this.Controls.Add(this.ipAddress);
            this.Controls.Add(this.subnetLabel);
            this.Controls.Add(this.subnetMask);
            this.Controls.Add(this.statusLabel);
            this.Name = "IPSetup";
            this.Text = "PC IP Address";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public override bool check()
        {
            adapter = detector.getAdapter();
            ipSet = false;
            statusLabel.Visible = false;
            instructionLabel.Text = "Enter the static IP address and subnet mask that " + adapter +
                " should use for briraRa communication, then press NEXT.";
            return true;
        }

        /// <summary>An edited address or mask is set again on the next NEXT.</summary>
        private void address_TextChanged(object sender, EventArgs e)
        {
            ipSet = false;
        }

        public override bool next()
        {
            if (ipSet)
                return true;
            if (ipAddress.AnyBlank || subnetMask.AnyBlank)
            {
                statusLabel.Text = "Enter an IP address and a subnet mask.";
                statusLabel.Visible = true;
                return false;
            }
            statusLabel.Text = "Setting the IP address of " + adapter + "...";
            statusLabel.Visible = true;
            SimpleLogger.writeLog("Setting " + adapter + " to " + ipAddress.Text + " / " + subnetMask.Text + ".");
            IPButtonTime(false);
            setter = new SetIP(adapter, ipAddress.Text, subnetMask.Text, Dns.GetHostAddresses(Dns.GetHostName()).Length);
            setter.threadComplete += new SetIP.IPComplete(setIPComplete);
            return false;
        }

        private void setIPComplete(bool result)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new updateControlsSafe(setIPComplete), result);
                return;
            }
            ipSet = result;
            statusLabel.Text = result ? "The IP address was set. Press NEXT to continue."
                : "Failed to set the IP address. Check the address and press NEXT to try again.";
            SimpleLogger.writeLog(result ? "IP address set on " + adapter + "." : "Failed to set the IP address on " + adapter + ".");
            IPButtonTime(true);
        }
    }
}
