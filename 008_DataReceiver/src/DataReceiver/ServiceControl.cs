/*
 * Runs DeviceListener as a Windows service: OnStart creates a listener and calls StartListening,
 * and OnStop calls StopListening if a listener was created. Power and session changes are passed
 * to helper classes.
 */
using System;
using System.Media;
using System.ServiceProcess;
using System.Net.Sockets;
using Microsoft.Win32;
using DraviTia;
using System.Management;

namespace DataReceiver
{
    public partial class ServiceControl : ServiceBase
    {
        public ServiceControl()
        {
            InitializeComponent();

            //Subscribe to power status message handler
            this.PowerStatusChanged += new EventHandler(ServiceControl_PowerStatusChanged);

            //Subscribe to session change notice
            this.SessionChanged += new SessionChangeEventHandler(ServiceControl_SessionChanged);

            // Must match the name InstallHelper passes to ServiceController when it starts the
            // service.
            this.ServiceName = "Argent Data Receiver: Multi-Echo";


        }


        protected override void OnStart(string[] args)
        {
            FlexLog.WriteLine("OnStart", FlexLog.LogLevel.Always, "Data Receiver");

            // Each start creates a fresh listener.
            dListener = new DeviceListener();
            dListener.StartListening();
        }

        private DeviceListener dListener;

        protected override void OnStop()
        {
            FlexLog.WriteLine("OnStop", FlexLog.LogLevel.Always, "Data Receiver");
            // dListener is null if OnStart never ran, and the stop is skipped then.
            if (dListener != null)
                dListener.StopListening();
        }

        static void ServiceControl_PowerStatusChanged(object sender, EventArgs e)
        {
            PowerChangeHelp.HandlePowerChange(e);
        }

        static void ServiceControl_SessionChanged(object sender, SessionChangeDescription changeDescription)
        {
            FlexLog.WriteLine("Session Change Event",FlexLog.LogLevel.Always,"Data Receiver");
            SessionChangeHelp.HandleSessionChange(changeDescription);
        }
    }
}
