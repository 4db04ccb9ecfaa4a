/*
 * Copies a byte array to a stream in 10 KiB blocks, reporting percentage progress to subscribers.
 * It stops between blocks when cancelUpload sets the shared flag, and the flag is cleared however
 * the copy ends.
 */
using System;
using System.IO;

namespace SftpTransfer
{
    public abstract class FileTransfer
    {
        public delegate void ProgressHandler(double progress);
        public virtual void cancelUpload()
        {
            cancelingUpload = true;
        }

        protected void copyFileToStream(byte[] file, Stream stream)
        {
            try
            {
                DateTime startTime = DateTime.Now;

                int currentIndex = 0;
                while (currentIndex < file.Length)
                {
                    // Checked only between blocks, so a cancel lands after the block in progress;
                    // the stream is closed before throwing.
                    if (cancelingUpload)
                    {
                        cancelingUpload = false;
                        stream.Close();
                        throw new InvalidDataException("The upload has been cancelled by the user.");
                    }

                    int leftBytes = file.Length - currentIndex;
                    // A 25,000-byte file goes out as 10,240, 10,240 and 4,520 bytes, reporting
                    // about 40.96, 81.92 and 100.
                    int currentSize = leftBytes < FileTransfer.UPLOAD_BLOCK_SIZE ? leftBytes : FileTransfer.UPLOAD_BLOCK_SIZE;
                    stream.Write(file, currentIndex, (int)currentSize);
                    stream.Flush();

                    currentIndex += currentSize;

                    double progress = (double)currentIndex / file.Length * 100;
                    RaiseProgressEvent(progress);
                }
                Console.WriteLine("Upload time: " + DateTime.Now.Subtract(startTime).TotalSeconds);
            }
            finally
            {
                // Clearing here keeps a cancel made after the last block from aborting the next
                // copy.
                cancelingUpload = false;
            }
        }
        protected void RaiseProgressEvent(double newProgress)
        {
            if (UploadProgressEvent != null)
            {
                // A value below the last one sent means a new transfer began, so the baseline
                // restarts; after that, only rises of over one point or the final 100 are sent.
                if (newProgress < previousProgress) previousProgress = 0;

                if (newProgress - previousProgress > 1 || newProgress == 100)
                {
                    UploadProgressEvent(newProgress);
                    previousProgress = newProgress;
                }
            }
        }
        public event ProgressHandler UploadProgressEvent;
        protected const int UPLOAD_BLOCK_SIZE = 10 * 1024;
        protected bool cancelingUpload;

        private double previousProgress;
    }
}
