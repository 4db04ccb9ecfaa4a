using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using DraviTia;
using Microsoft.Win32;

namespace VELLENODirectOut
{
	/// <summary>
	/// Delegate called when a completed OUT is written
	/// </summary>
	/// <param name="serialNumber">the serial number of the completed transfer</param>
	/// <param name="images">the images from the complted transfer</param>
	/// <returns>the status of the OUT</returns>
	public delegate VELLENODirectOut.OutputStatus OutputComplete(string serialNumber, List<string> images);

	public abstract class VELLENODirectOut
	{
		public enum OutputStatus
		{
			OUTPUT_SUCCESS = 0,
			OUTPUT_FAIL = 1,
			OUTPUT_PENDING = 2
		}

		protected BlockingQueue<DataSet> WriteQueue = new BlockingQueue<DataSet>();

		private Thread WriteThread;


		protected abstract void WriteThreadMain();

		
        /// <summary>
        /// writes batch data so it can be processed for output later. This
        /// method queues the data so it can be processed asynchronously
        /// </summary>
        /// <param name="ds">Batch Data</param>
        /// <returns>Queue size</returns>
		public virtual int Write(DataSet ds)
		{
            try
            {
				FlexLog.WriteLine("enqueuing batch data", FlexLog.LogLevel.FLEXLOG_NORM_VERBOSE, "VELLENODirectOut");
				WriteQueue.Enqueue(ds);
                FlexLog.WriteLine("batch data queued " + WriteQueue.Count, FlexLog.LogLevel.FLEXLOG_NORM_VERBOSE, "VELLENODirectOut");
				return WriteQueue.Count;
            }
            catch(Exception ex)
            {
                FlexLog.WriteLine("Error Queueing direct out data " + ex.Message, FlexLog.LogLevel.FLEXLOG_NORM_ERROR, "VELLENODirectOut");
				return -1;
            }
		}
		
        /// <summary>
        /// sets attributes required to write OUT data
        /// </summary>
        /// <returns></returns>
		public virtual bool initializeOutput()
		{
			try
			{

				//start the write thread - this thread blocks on a queue waiting for write requests
				WriteThread = new Thread(new ThreadStart(WriteThreadMain));
				WriteThread.IsBackground = true;
				WriteThread.Start();
				
				//set output specific attributes
				return initialize();
                
			}
			catch(Exception ex)
			{
				throw ex;
			}

		}

		protected virtual bool initialize()
		{
			return true;
		}


        /// <summary>
        /// returns the output write status. output types that write out immediately
        /// should return OUTPUT_SUCCESS, types which return a pending response to 
        /// the Out event should return OUTPUT_PENDING
        /// </summary>
		protected virtual OutputStatus WriteStatus
		{
			get
			{
			return OutputStatus.OUTPUT_FAIL;
			}
		}

		public virtual event OutputComplete Out;


		/// <summary>
		/// Gets the path to the interim files copied before the output is copied to the
		/// out directory inside the job path
		/// </summary>
		private string interimFilePath;
		public string InterimFilePath
		{
			get
			{
				if(interimFilePath==null)
				{
					using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Inserter\\Database"))
					{
						interimFilePath = key.GetValue("DBFreeOutputRoot", @"C:\DBFreeOut").ToString();
					}
				}
				return interimFilePath;
			}
		}
	}
}
