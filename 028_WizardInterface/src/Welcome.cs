/*
 * Greets the user and asks a local service on port 5155 whether any devices are already active.
 * The constructor sets up the client and its handlers. When the host connects, a status request is
 * sent. The reply handler sets the shared response flag and clears noPrevDevices if the reply
 * reports at least one device. next waits for that reply for a short time, shuts the client down,
 * and returns whether no earlier devices were found.
 */
using DraviTia;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Wizard_Interface
{
    public class Welcome : Form
    {
        private IContainer components;
        private Label label1;
        private Label label2;
        private CAClient client;
        /// <summary>
        /// This flag is shared between next's polling loop and the reply handler, and either one
        /// can end the wait.
        /// </summary>
        private Boolean response = false;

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
            this.label1 = new Label();
            this.label2 = new Label();
            base.SuspendLayout();
            this.label1.Font = new Font("Microsoft Sans Serif", 15.75f, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 0);
            this.label1.Location = new Point(0x26, 0x2c);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x1f0, 0x3d);
            this.label1.TabIndex = 0;
            this.label1.Text = "Welcome to the Torlalor briraRa\r\nConnection Wizard.";
            this.label2.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label2.Location = new Point(0x27, 0x76);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x189, 0x89);
            this.label2.TabIndex = 1;
            this.label2.Text = "This setup wizard will guide you through the steps for configuring Torlalor JetScan™ briraRa™ device(s) for use with your PC.\r\n\r\nWhen ready, press NEXT to begin the wizard.";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x225, 0x195);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Name = "Welcome";
            this.Text = "Welcome";
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Starts true, so the page reports no earlier devices unless a status reply says
        /// otherwise.
        /// </summary>
        private bool noPrevDevices = true;

        public Welcome()
        {
            this.InitializeComponent();
            client = new CAClient();
            client.IgnoreInvokeCheck = true;
            client.MessageReceived += client_MessageReceived;
            client.HostConnected += client_HostConnected;
            client.HostLost += receiverClient_HostLost;
            client.connect("localhost", 5155);
        }

        private CAMessage client_HostConnected()
        {
            try
            {
                CAInserterStatusMessage msg = new CAInserterStatusMessage(OperationMode.GetParameter);
                client.Send(msg);
                return null;
            }
            catch (Exception e)
            {
                SimpleLogger.writeLog(e.Message);
                SimpleLogger.writeLog("Failed to query Data Inserter for previous active devices.");
                return null;
            }
        }

        private bool receiverClient_HostLost()
        {
            return true;
        }

        public bool check()
        {
            return true;
        }

        /// <summary>
        /// Sends a request and sleeps one second on each pass, for at most two passes. If no reply
        /// arrives, count reaches 2 on the second pass and sets response, so the loop ends after
        /// about two seconds. Send errors are ignored. The client is always shut down, so a second
        /// call to next cannot query again.
        /// </summary>
        public bool next()
        {
            int count = 0;
            while (response == false)
            {
                count++;
                if (count == 2)
                {
                    response = true;
                }
                try
                {
                    CAInserterStatusMessage msg = new CAInserterStatusMessage(OperationMode.GetParameter);
                    client.Send(msg);
                }
                catch { }
                Thread.Sleep(1000);
            }
            client.ShutDown();

            return noPrevDevices;
        }

        private CAMessage client_MessageReceived(CAMessage msg)
        {
            switch (msg.Type)
            {
                case CAMessageType.CAInserterStatusMessage:
                    response = true;
                    if (((CAInserterStatusMessage)msg).DeviceCount >= 1)
                    {
                        SimpleLogger.writeLog("Previous active devices were found.");
                        this.noPrevDevices = false;
                    }
                    break;
            }
            return null;
        }
    }
}
