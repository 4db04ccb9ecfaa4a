/*
 * The status window that ProgressDialog runs on its own thread: a title, a message line and a progress
 * bar. The caller's thread sets Message and Position and then invokes UpdateStatusNew, which copies them
 * into the window; StatusTitle may be set from any thread and is shown at once.
 */
using System.Drawing;
using System.Windows.Forms;

namespace InstallHelper
{
    public class StatusDialog : Form
    {
        private Label titleLabel;
        private Label messageLabel;
        private ProgressBar progressBar;
        private string statusTitle = "";

        public string Message;
        /// <summary>Progress in percent, 0 to 100.</summary>
        public int Position;

        public StatusDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.titleLabel = new Label();
            this.messageLabel = new Label();
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            this.titleLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.titleLabel.Location = new Point(12, 12);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new Size(376, 20);
            this.messageLabel.Location = new Point(12, 40);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new Size(376, 20);
            this.progressBar.Location = new Point(12, 68);
            this.progressBar.Maximum = 100;
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(376, 23);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(400, 105);
            this.ControlBox = false;
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "StatusDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Installing";
            this.ResumeLayout(false);
        }

        public string StatusTitle
        {
            get { return statusTitle; }
            set
            {
                statusTitle = value;
                if (this.InvokeRequired)
                    this.BeginInvoke(new MethodInvoker(ShowTitle));
                else
                    ShowTitle();
            }
        }

        private void ShowTitle()
        {
            this.Text = statusTitle;
            titleLabel.Text = statusTitle;
        }

        public void UpdateStatusNew()
        {
            messageLabel.Text = Message;
            progressBar.Value = Position;
        }
    }
}
