/*
 * Chooses between the server-backed and the in-process duplicate checker, based on the
 * CentralDuplicateDetect registry flag.
 */
using Microsoft.Win32;
namespace DuplicateDetection
{
  public static class DuplicateFactory
  {
    public static DuplicateDetection GetDuplicateDetection()
    {
      bool centralServer = false;
      RegistryKey key;

      key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LanviTo\DuplicateDetect");
      if(key == null)
      {
        key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LanviTo\DuplicateDetect");
        key.SetValue("CentralDuplicateDetect", centralServer);
        key.SetValue("daysLimit", 7);
        key.SetValue("itemsLimit", 50000);
        key.SetValue("server", "127.0.0.1");
        key.SetValue("port", "5160");
      }
      centralServer = bool.Parse(key.GetValue("CentralDuplicateDetect", centralServer).ToString());
      key.Close();
      if(centralServer)
      {
        return new DuplicateDetectionServiceClient();
      }
      else
      {
        return new LocalDuplicateDetection();
      }
    }
  }
}
