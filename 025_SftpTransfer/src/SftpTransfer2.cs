/*
 * Uploads a local file over SFTP with SSH.NET, limited to one named cipher and five-second
 * timeouts, and reports throttled percentage progress through ProgressChanged. The client is kept
 * in _xfer so CancelUpload can lower its timeouts and disconnect it from another call. Upload
 * hands disconnect and disposal to a background task in its finally block.
 */
using System;
using System.IO;
using Renci.SshNet;
using System.Threading.Tasks;

namespace SftpTransfer
{
    public class SftpTransfer2
    {
        public event Action<double> ProgressChanged;
        long length;
        double previousPercent;

        public void Upload(string host, int port, string userName, string password, string filePath, string destPath, string fileName, string encryptionType, bool forwardSlash = false)
        {
            _cancelRequested = false;
            previousPercent = 0;
            _xfer = new SftpClient(host, port, userName, password);

            try
            {
                // The chosen cipher is read before the table is cleared, so it can be put back as
                // the only one offered.
                CipherInfo ci = _xfer.ConnectionInfo.Encryptions[encryptionType];
                _xfer.ConnectionInfo.Encryptions.Clear();
                _xfer.ConnectionInfo.Encryptions[encryptionType] = ci;

                _xfer.OperationTimeout = TimeSpan.FromSeconds(5);
                _xfer.ConnectionInfo.Timeout = TimeSpan.FromSeconds(5);
                _xfer.Connect();
                ThrowIfCancelled();
                using (MemoryStream file = new MemoryStream(VELLENOCommon.FileManager.ReadAllBytes(filePath)))
                {
                    string path = System.IO.Path.Combine(destPath, fileName);

                    if (forwardSlash) path = path.Replace('\\', '/');

                    // Stored for XferUploadProgressEvent, which turns byte counts into
                    // percentages.
                    length = file.Length;

                    _xfer.UploadFile(file, path, XferUploadProgressEvent);
                    // A final call with the full length yields exactly 100, which passes the
                    // throttle, so subscribers see completion even if the last library callback
                    // fell under it.
                    XferUploadProgressEvent((ulong)length);
                }
            }
            finally
            {
                // Copied to a local so the task disposes this client even if a later Upload
                // replaces _xfer; Upload returns without waiting for the disconnect.
                SftpClient xfer = _xfer;
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        xfer.Disconnect();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }

                    try
                    {
                        xfer.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                });
            }
        }

        public void CancelUpload()
        {
            try
            {
                // Before any Upload, _xfer is null and the exception is swallowed by the empty
                // catch; the flag is still set.
                if (_xfer.IsConnected)
                {
                    _xfer.ConnectionInfo.Timeout = TimeSpan.FromSeconds(1);
                    _xfer.OperationTimeout = TimeSpan.FromSeconds(1);
                    _xfer.Disconnect();
                }
            }
            catch
            {
            }
            _cancelRequested = true;
        }
        private void ThrowIfCancelled()
        {
            if (_cancelRequested)
            {
                throw new InvalidOperationException("Upload Cancelled");
            }
        }

        private void XferUploadProgressEvent(ulong progress)
        {
            var value = ((double)progress / (double)length) * 100;
            // With a 1,000-byte file, 15 bytes gives 1.5 and is sent; 20 bytes then gives 2.0,
            // only 0.5 above it, and is skipped.
            if (value - previousPercent > 1 || value == 100)
            {
                previousPercent = value;
                if (ProgressChanged != null)
                    ProgressChanged(value);
            }
        }

        private bool _cancelRequested;

        private SftpClient _xfer; 
    }

}
