/*
 * The page that zips the installation logs so they can be returned to the vendor. The button asks
 * for a target file, pauses the logger, and writes every file in the log folder into the zip
 * without compression. It then reopens the logger and shows the result in a status label. On
 * cancel or on any error, the page shows a failure text and raises LogFailTreeTime with the code
 * 9; on success it raises LogDoneTreeTime with the same code. check hides the status label each time
 * the page is entered.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Wizard_Interface
{
    public class LogCollection : WizardPage
    {
        /// <summary>
        /// Backing delegate for the LogFailTreeTime event. collect_Click calls it directly.
        /// </summary>
        private failUpdateTree logFailTreeTime;

        private IContainer components;
        private Label label1;
        private Button collect;
        private SaveFileDialog saveLog;
        private Label logStatus;
        private Label personalInfoLabel;

        /// <summary>
        /// The add and remove accessors use a lock-free compare-and-swap loop. Each builds a new
        /// combined delegate from the current value and stores it only if the field has not changed
        /// in the meantime. Otherwise it retries with the newer value, so a handler added or
        /// removed at the same moment is not lost.
        /// </summary>
        public event failUpdateTree LogFailTreeTime
        {
            add
            {
                failUpdateTree time = this.logFailTreeTime;
                failUpdateTree time2;
                do
                {
                    time2 = time;
                    failUpdateTree time3 = (failUpdateTree)System.Delegate.Combine(time2, value);
                    time = System.Threading.Interlocked.CompareExchange<failUpdateTree>(ref this.logFailTreeTime, time3, time2);
                }
                while (time != time2);
            }
            remove
            {
                failUpdateTree time = this.logFailTreeTime;
                failUpdateTree time2;
                do
                {
                    time2 = time;
                    failUpdateTree time3 = (failUpdateTree)System.Delegate.Remove(time2, value);
                    time = System.Threading.Interlocked.CompareExchange<failUpdateTree>(ref this.logFailTreeTime, time3, time2);
                }
                while (time != time2);
            }
        }

        /// <summary>Raised with the code 9 when the logs were saved, so that a step that failed before is cleared.</summary>
        public event updateTree LogDoneTreeTime;

        public LogCollection()
        {
            this.InitializeComponent();
        }

        public override bool check()
        {
            this.logStatus.Visible = false;
            return true;
        }

        /// <summary>
        /// Cancelling the dialog counts as a failure, not as a silent no-op. The logger is closed
        /// before the folder is read, and it is reopened only on the success path.
        /// </summary>
        private void collect_Click(object sender, EventArgs e)
        {
            bool loggerClosed = false;
            bool zipStarted = false;
            try
            {
                this.saveLog.Filter = "Zip File|*.zip";
                DialogResult result = this.saveLog.ShowDialog();

                if (result == DialogResult.Cancel)
                {
                    this.logStatus.Visible = true;
                    this.logStatus.Text = "Failed to successfully zip log files.";
                    this.logFailTreeTime(9);
                    return;
                }

                SimpleLogger.writeLog("Zipping installation files to " + this.saveLog.FileName);
                SimpleLogger.closeUpShop();
                loggerClosed = true;

                // Takes only the files directly in this folder; subfolders are not searched.
                String[] filenames = System.IO.Directory.GetFiles(SimpleLogger.LogFolder);

                using (ZipOutputStream OutputStream = new ZipOutputStream(File.Create(this.saveLog.FileName)))
                {
                    zipStarted = true;
                    // Level 0 stores the entries without compression.
                    OutputStream.SetLevel(0);

                    byte[] buffer = new byte[4096];

                    foreach (string file in filenames)
                    {
                        // Each entry is named by file name only, so the zip is flat. Every entry
                        // gets the current time, not the file's own time.
                        ZipEntry entry = new ZipEntry(Path.GetFileName(file));
                        entry.DateTime = DateTime.Now;
                        OutputStream.PutNextEntry(entry);

                        using (FileStream fs = File.OpenRead(file))
                        {
                            int sourceBytes;
                            // Copies each file in 4096-byte blocks. The final Read returns 0, and
                            // that Write of zero bytes adds nothing, so a 10000-byte file takes
                            // three data writes (4096, 4096 and 1808) and then ends.
                            do
                            {
                                sourceBytes = fs.Read(buffer, 0, buffer.Length);
                                OutputStream.Write(buffer, 0, sourceBytes);
                            } while (sourceBytes > 0);
                        }
                    }
                    OutputStream.Finish();
                    OutputStream.Close();
                    SimpleLogger.reopen();
                    this.logStatus.Visible = true;
                    this.logStatus.Text = "Log files were successfully saved. Please press NEXT to continue the wizard.";
                    LogDoneTreeTime?.Invoke(9);
                }
            }
            catch (Exception ex)
            {
                if (loggerClosed)
                {
                    SimpleLogger.reopen();
                }
                if (zipStarted)
                {
                    try
                    {
                        File.Delete(this.saveLog.FileName);
                    }
                    catch (Exception)
                    {
                    }
                }
                SimpleLogger.writeLog("Failed to zip installation files: " + ex.ToString());
                this.logStatus.Visible = true;
                this.logStatus.Text = "Failed to successfully zip log files.";
                this.logFailTreeTime(9);
            }

        }

        /// <summary>
        /// Moving on never depends on whether the logs were collected.
        /// </summary>
        public override bool next()
        {
            return true;
        }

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LogCollection));
            this.saveLog = new SaveFileDialog();
            this.logStatus = new Label();
            this.collect = new Button();
            this.label1 = new Label();
            personalInfoLabel = new Label();
            base.SuspendLayout();
            this.saveLog.DefaultExt = "zip";
            this.saveLog.FileName = "InstallationLogs";
            this.saveLog.InitialDirectory = "Desktop";
            this.logStatus.Font = new Font("Rockwell", 11.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.logStatus.Location = new Point(0x30, 0xfc);
            this.logStatus.Name = "logStatus";
            this.logStatus.Size = new Size(0x169, 0x31);
            this.logStatus.TabIndex = 2;
            this.logStatus.Text = "logStatus";
            this.logStatus.Visible = false;
            this.collect.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.collect.Location = new Point(0xef, 0xd4);
            this.collect.Name = "collect";
            this.collect.Size = new Size(150, 0x1a);
            this.collect.TabIndex = 1;
            this.collect.Text = "Collect Log Files";
            this.collect.UseVisualStyleBackColor = true;
            this.collect.Click += new EventHandler(this.collect_Click);
            this.label1.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label1.Location = new Point(0x26, 0x2c);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x173, 0x52);
            this.label1.TabIndex = 0;
            this.label1.Text = "You have completed the configuration of your PC. Please collect the log files from the install and configuration wizard and save them to a thumb drive. Return the log files to Torlalor Cynono.";
            personalInfoLabel.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            personalInfoLabel.Location = new Point(0x26, 126);
            personalInfoLabel.Name = "personalInfoLabel";
            personalInfoLabel.Size = new Size(0x170, 0x45);
            personalInfoLabel.TabIndex = 3;
            personalInfoLabel.Text = resources.GetString("personalInfoLabel.Text");
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x20e, 0x188);
            base.Controls.Add(personalInfoLabel);
            base.Controls.Add(this.logStatus);
            base.Controls.Add(this.collect);
            base.Controls.Add(this.label1);
            base.Name = "LogCollection";
            this.Text = "LogCollection";
            base.ResumeLayout(false);
        }
    }
}
