using System;
using System.ComponentModel;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Configuration.Install;

namespace Installers
{
  /// <summary>
  /// Starts a service.
  /// </summary>
  /// <example>net start service_name</example>
  [RunInstaller(true)]
  public class InstallHelper
  {
    #region ControlFunctions

    ServiceController controller;

    /// <remarks>
    ///     Constructor
    /// </remarks>
    public InstallHelper()
    {
      controller = new ServiceController("Argent Data Receiver: Multi-Echo");
    }

    /// <summary>
    ///     Starts the service
    /// </summary>
    /// <returns></returns>
    public bool Start()
    {
      //This method starts an instance of a service.
      try
      {
        controller.Start();
        System.Threading.Thread.Sleep(10000);
      }
      catch (Exception e)
      {
        Console.WriteLine(e.Message);
        return false;
      }

      return true;
    }

    #endregion
  }
}
