using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using DraviTia;

namespace DataReceiver
{
    /// <summary>
    /// Writes the files of one device (batch XML, raw image packets) on its own thread, in the order
    /// they arrive, creating folders as needed. Raw packets come without an extension and are stored
    /// as .dat, the name the file loader reads them by. WriterDone fires after each file.
    /// </summary>
    class DeviceDataWriter
    {
        private readonly string sDeviceID;
        // a null data block asks to delete the folder
        private readonly Queue<KeyValuePair<string, byte[]>> files = new Queue<KeyValuePair<string, byte[]>>();
        private bool bContinueWriting = true;

        public event Action WriterDone;

        public DeviceDataWriter(string deviceId)
        {
            sDeviceID = deviceId;
            Thread writerThread = new Thread(new ThreadStart(WriterThread));
            writerThread.Name = "WriterThread";
            writerThread.IsBackground = true;
            writerThread.Start();
        }

        public int FilesBacklogged
        {
            get
            {
                lock (files)
                {
                    return files.Count;
                }
            }
        }

        public void WriteBatchData(string fullPath, byte[] data)
        {
            Enqueue(fullPath, data);
        }

        public void DeleteBatchData(string dirPath)
        {
            Enqueue(dirPath, null);
        }

        /// <summary>Stops the thread once the files handed in so far are written.</summary>
        public void StopWriterThread()
        {
            lock (files)
            {
                bContinueWriting = false;
                Monitor.Pulse(files);
            }
        }

        private void Enqueue(string path, byte[] data)
        {
            lock (files)
            {
                files.Enqueue(new KeyValuePair<string, byte[]>(path, data));
                Monitor.Pulse(files);
            }
        }

        private void WriterThread()
        {
            while (true)
            {
                KeyValuePair<string, byte[]> file;
                lock (files)
                {
                    while (files.Count == 0 && bContinueWriting)
                    {
                        Monitor.Wait(files);
                    }
                    if (files.Count == 0)
                    {
                        return;
                    }
                    file = files.Dequeue();
                }
                try
                {
                    if (file.Value == null)
                    {
                        if (Directory.Exists(file.Key))
                        {
                            Directory.Delete(file.Key, true);
                        }
                        continue;
                    }
                    string path = Path.HasExtension(file.Key) ? file.Key : file.Key + ".dat";
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, file.Value);
                    if (WriterDone != null)
                    {
                        WriterDone();
                    }
                }
                catch (Exception x)
                {
                    FlexLog.WriteLine(sDeviceID + " : writing " + file.Key + " failed : " + x.Message, FlexLog.LogLevel.Error, sDeviceID);
                }
            }
        }
    }
}
