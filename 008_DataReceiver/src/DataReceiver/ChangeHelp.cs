using System;
using System.ServiceProcess;
using DraviTia;

namespace DataReceiver
{
    public class PowerChangeEventArgs : EventArgs
    {
        public PowerBroadcastStatus Status { get; private set; }

        public PowerChangeEventArgs(PowerBroadcastStatus status)
        {
            Status = status;
        }
    }

    static class PowerChangeHelp
    {
        public static void HandlePowerChange(EventArgs e)
        {
            PowerChangeEventArgs power = e as PowerChangeEventArgs;
            FlexLog.WriteLine("Power status changed" + (power != null ? " : " + power.Status : ""), FlexLog.LogLevel.Always, "Data Receiver");
        }
    }

    static class SessionChangeHelp
    {
        public static void HandleSessionChange(SessionChangeDescription changeDescription)
        {
            FlexLog.WriteLine("Session " + changeDescription.SessionId + " : " + changeDescription.Reason, FlexLog.LogLevel.Always, "Data Receiver");
        }
    }
}
