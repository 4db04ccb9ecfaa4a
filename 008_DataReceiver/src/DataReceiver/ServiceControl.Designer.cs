using System;
using System.ServiceProcess;

namespace DataReceiver
{
    public delegate void SessionChangeEventHandler(object sender, SessionChangeDescription changeDescription);

    partial class ServiceControl
    {
        private System.ComponentModel.IContainer components = null;

        // Raised by the service control manager's power and session notices.
        public event EventHandler PowerStatusChanged;
        public event SessionChangeEventHandler SessionChanged;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.CanHandlePowerEvent = true;
            this.CanHandleSessionChangeEvent = true;
        }

        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            if (PowerStatusChanged != null)
                PowerStatusChanged(this, new PowerChangeEventArgs(powerStatus));
            return true;
        }

        protected override void OnSessionChange(SessionChangeDescription changeDescription)
        {
            if (SessionChanged != null)
                SessionChanged(this, changeDescription);
        }
    }
}
