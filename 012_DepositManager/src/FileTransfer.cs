/*
 * Uploads a file's bytes while reporting progress and honouring a user cancel. FileTransfer keeps
 * a cancel flag and a throttle on progress events, and copyFileToStream writes a byte array to any
 * stream in blocks, checking that flag before each block. SFTPtransfer loads the whole file into
 * memory, connects an SftpClient with five-second timeouts, and hands it to UploadFile, whose
 * byte-count callback uplprog turns into a percentage fed through the base throttle. Its cancel
 * disconnects the live client and sets a separate flag that is checked only right after Connect.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Renci.SshNet;

namespace DepositManager
{
    public abstract class FileTransfer
    {
        /// <summary>
        /// 10240 bytes per write, so a 25000-byte file goes out as 10240, 10240 and 4520.
        /// </summary>
        protected const int UPLOAD_BLOCK_SIZE = 1024 * 10;
        public delegate void ProgressHandler(double progress);
        public event ProgressHandler UploadProgressEvent;        
        /// <summary>
        /// copyFileToStream clears this in its finally, but a cancel made while no copy is running
        /// stays set and stops the next copy before its first block.
        /// </summary>
        protected bool cancelingUpload = false;
        /// <summary>
        /// Last percentage actually raised; the baseline for the throttle in RaiseProgressEvent.
        /// </summary>
        double previousProgress = 0D;

        public virtual void cancelUpload()
        {
            cancelingUpload = true;
        }

        protected void copyFileToStream(byte[] file, Stream stream)
        {
            try
            {
                var startTime = DateTime.Now;
                int totalBytesSent = 0;

                while (totalBytesSent < file.Length)
                {
                    // Checked only between blocks, so a block already being written finishes
                    // first.
                    if (cancelingUpload)
                    {
                        cancelingUpload = false;
                        stream.Close();
                        throw new InvalidDataException("The upload has been cancelled by the user.");
                    }

                    int remainingBytes = file.Length - totalBytesSent;
                    int sendBytes = remainingBytes < UPLOAD_BLOCK_SIZE ? remainingBytes : UPLOAD_BLOCK_SIZE;

                    stream.Write(file, totalBytesSent, sendBytes);
                    stream.Flush();

                    totalBytesSent += sendBytes;
                    // For example 20480 of 25000 bytes gives 81.92.
                    double progress = (double)totalBytesSent / (double)file.Length * 100;

                    RaiseProgressEvent(progress);
                }
                Console.WriteLine("Upload time: " + DateTime.Now.Subtract(startTime).TotalSeconds);
            } finally
            {
                cancelingUpload = false;
            } 
        }

        protected void RaiseProgressEvent(double newProgress)
        {
            if (UploadProgressEvent != null)// is event assigned?
            {
                //in case of a new file being uploaded
                //reset the previousProgress back to 0
                if (newProgress < previousProgress)
                {
                    previousProgress = 0;
                }

                // Raises only when progress grew by more than one point since the last raised
                // value, or hits exactly 100; after 40.5, a 41.3 is skipped and 41.6 is raised.
                if ((newProgress - previousProgress > 1.0) || newProgress == 100)
                {
                    UploadProgressEvent(newProgress); // raise event
                    previousProgress = newProgress;
                }
            }
        }
    }

    class SFTPtransfer : FileTransfer
    {
        SftpClient xfer = null;
        /// <summary>
        /// Separate from the base class flag and read only by ThrowIfCancelled after Connect, so it
        /// cannot stop UploadFile once it runs; a mid-transfer cancel works through cancelUpload
        /// disconnecting the client.
        /// </summary>
        bool cancelRequested = false;
        /// <summary>
        /// Size of the current upload, set before UploadFile so uplprog has a denominator.
        /// </summary>
        long filelength;

        public void upload (string host, string user, string password, string file)
        {
            cancelRequested = false;
            xfer = new SftpClient(host, user, password);
            xfer.OperationTimeout = TimeSpan.FromSeconds(5);
            xfer.ConnectionInfo.Timeout = TimeSpan.FromSeconds(5);
            xfer.Connect();
            ThrowIfCancelled();

            if (xfer.IsConnected)
            {
                // The whole file is read into memory before sending.
                Stream fs = new MemoryStream(VELLENOCommon.FileManager.ReadAllBytes(file));
                filelength = fs.Length;
                xfer.UploadFile(fs, Path.GetFileName(file), uplprog);
                fs.Close();
                xfer.Disconnect();
            } else
            {
                throw new ArgumentException("Server Connection Error");
            }
        }

        public void upload(string host, string user, string password, string file, int Port, string destPath)
        {
            // The remote name defaults to the local file's name.
            upload(host, user, password, file, Port, destPath, Path.GetFileName(file)); // use file name passed
        }

        public void upload(string host, string user, string password, string filePath, int Port, string destPath, string fileName)
        {
            upload(host, user, password, filePath, Port, destPath, fileName, false);
        }

        public void upload(string host, string user, string password, string filePath, int Port, string destPath, string fileName, bool forwardSlash, string encryptionType = null)
        {
            cancelRequested = false;
            //Using statement to ensure that the SftpClient is always disposed.
            using (xfer = new SftpClient(host, Port, user, password))
            {
                xfer.OperationTimeout = TimeSpan.FromSeconds(5);
                xfer.ConnectionInfo.Timeout = TimeSpan.FromSeconds(5);
                xfer.BufferSize = 2048;

                //if an encryption type is defined, clear the list of encrpytions and only use the specified type.
                if (!string.IsNullOrEmpty(encryptionType))
                {
                    // The entry is fetched before Clear and then put back alone, so the connection
                    // offers only that one cipher.
                    var item = xfer.ConnectionInfo.Encryptions[encryptionType];
                    xfer.ConnectionInfo.Encryptions.Clear();
                    xfer.ConnectionInfo.Encryptions[encryptionType] = item;
                }
                xfer.Connect();
                ThrowIfCancelled();

                using (Stream fs = new MemoryStream(VELLENOCommon.FileManager.ReadAllBytes(filePath)))
                {
                    string filePathName = Path.Combine(destPath, fileName);
                    // Path.Combine on Windows joins with a backslash, so "upload" and "d.x9"
                    // become "upload\d.x9"; this turns it into "upload/d.x9".
                    if (forwardSlash) { filePathName = filePathName.Replace('\\', '/'); }

                    filelength = fs.Length;
                    xfer.UploadFile(fs, filePathName, uplprog);
                }
                xfer.Disconnect();
            }
        }

        public void uplprog(ulong l)
        {
            // Converts bytes sent into a percentage: 5120 of 20480 bytes gives 25.0.
            this.xfer_UploadProgressEvent((double)(100 * l) / filelength);
        }

        /// <summary>
        /// An upload method that takes connection info and the path of a file to transmit over sftp
        /// </summary>
        public void Upload(PasswordConnectionInfo connectionInfo, string filePath, string destPath, string fileName, bool forwardSlash = false)
        {
            cancelRequested = false;
            //Using statement to ensure that the SftpClient is always disposed.
            using (xfer = new SftpClient(connectionInfo))
            {
                xfer.OperationTimeout = TimeSpan.FromSeconds(5);
                xfer.ConnectionInfo.Timeout = TimeSpan.FromSeconds(5);
                xfer.BufferSize = 2048;
                xfer.Connect();
                ThrowIfCancelled();

                using (Stream fs = new MemoryStream(VELLENOCommon.FileManager.ReadAllBytes(filePath)))
                {
                    string filePathName = Path.Combine(destPath, fileName);
                    if (forwardSlash) { filePathName = filePathName.Replace('\\', '/'); }

                    filelength = fs.Length;
                    xfer.UploadFile(fs, filePathName, uplprog);
                }
                xfer.Disconnect();
            }
        }

        /// <summary>
        /// Only connects and disconnects, so a connection or login problem surfaces as an exception
        /// from Connect and nothing is uploaded.
        /// </summary>
        public void TestConnection(PasswordConnectionInfo connectionInfo)
        {
            cancelRequested = false;

            //Using statement to ensure that the SftpClient is always disposed.
            using (xfer = new SftpClient(connectionInfo))
            {
                xfer.OperationTimeout = TimeSpan.FromSeconds(5);
                xfer.ConnectionInfo.Timeout = TimeSpan.FromSeconds(5);
                xfer.BufferSize = 2048;
                xfer.Connect();

                xfer.Disconnect();
            }
        }

        public void TestConnection(string host, int port, string user, string password)
        {
            cancelRequested = false;

            //Using statement to ensure that the SftpClient is always disposed.
            using (xfer = new SftpClient(host, port, user, password))
            {
                xfer.OperationTimeout = TimeSpan.FromSeconds(5);
                xfer.ConnectionInfo.Timeout = TimeSpan.FromSeconds(5);
                xfer.BufferSize = 2048;
                xfer.Connect();

                xfer.Disconnect();
            }
        }

        private void ThrowIfCancelled()
        {
            if (cancelRequested) { throw new InvalidOperationException("Upload Cancelled"); }
        }

        public override void cancelUpload()
        {
            try
            {
                // If no client was created yet this access throws, the empty catch swallows it,
                // and cancelRequested is left unset.
                if (xfer.IsConnected)
                {
                    // Timeouts are cut to one second so the disconnect that aborts the transfer
                    // does not wait the full five.
                    xfer.ConnectionInfo.Timeout = TimeSpan.FromSeconds(1);
                    xfer.OperationTimeout = TimeSpan.FromSeconds(1);
                    xfer.Disconnect();
                }

                // Set after the disconnect, so it only matters to a ThrowIfCancelled check not yet
                // reached.
                cancelRequested = true;
            } catch { }
        }

        void xfer_UploadProgressEvent(double progress)
        {
            this.RaiseProgressEvent(progress);
        }
    }
}
