using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using DraviTia;
namespace EvbeVio
{
    public class BatchInProcess
    {
        
        private List<SubBatchInProcess> Subbatches = new List<SubBatchInProcess>();
        private bool Ended = false;
        private bool Canceled = false;
        private DateTime ProcessingStarted = DateTime.Now;
       
        // the batch number is the first line in the document flow setup 
        // parsing : document control parser
        // #define BatchKind. BatchNumber. .txt

        public string BatchStartTime;//per sub batch
        public string BatchNumber;//#define BatchKind. BatchNumber. .txt 1st line in DFS
        public string BatchEndTime;//this batch
        public string BatchSubBatchCount;
        public string BatchTextFieldA;
        public string BatchTextFieldB;
        public string BatchTextFieldC;
        public string BatchTextFieldD;
        public string BatchTextFieldE;
        public string BatchTextFieldF;
        public string sBatchDirPath;
        public string sBatchInformationFilePath;
        public DataSet batchMessage;

        //this one event tells the interface to do something (gui or print or etc.)
        //subBatchMessage is the returned dataset
        //data is in a hierarchical format
        //DataSet can be used to write data directly out to a database table in a single command
        //must add tables to Dataset to include more information about the batch and or subbatch
        //batchMessage - 
        //info.xml     - general info (workflow stuff). This goes first.
        //depostit     - deposit transaction (count totals, amounts)
        //documents    - file name and count totals for deposit
        //registry     - any meta tags associated with deposit. This goes last.
        //checkout     - currency and val totals, MICR fails, and sequence fails.
        //Images
        //BatchEntry   - standard entry field information, repeated per check.
        // IQA Information.
        //MICR or Borrowed from (format?)

        //Images         
        //the adapter waits for the callback before moving on to the next sub batch               
        private CABatchComplete batchDoneHandler;

        public void Cancel()
        {
            Canceled = true;
            foreach (SubBatchInProcess waitOneSB in this.Subbatches)
            {
                waitOneSB.Cancel();
            }
        }

        public bool SetCancelState
        {
            set
            {
                Canceled = value;
            }
        }

        public bool IsCanceled
        {
            get
            {
                return Canceled;
            }
        }
      
        public void End()
        {
           
            TimeSpan ts = DateTime.Now - this.ProcessingStarted;
            FlexLog.WriteLine("Batch processing Complete in " + ts.Duration().ToString(), FlexLog.LogLevel.logINFORMATION, "BatchInProcess");
            Ended = true;//much of the work below is done assuming this to be true.
            //get rid of remains of sub batches that were pumped into here        
            if (this.ActiveSubBatch != null)
                this.ActiveSubBatch.End();
            if (Subbatches.Count == 0 || this.WaitingSubBatch == null)
            {
                //there was a problem reading any sub batches. its time to leave
                 HandleSubBatchComplete(null, this.sBatchDirPath);
            }            
        }
        public SubBatchInProcess StartNewSubBatch()
        {
            SubBatchInProcess newSubbatch = new SubBatchInProcess();
            if (Canceled)
                newSubbatch.Cancel();
            newSubbatch.ValidationDone += new CASubBatchComplete(this.HandleSubBatchComplete);
            Subbatches.Add(newSubbatch);
            return newSubbatch;
        }
        public void RemoveSubbatch(SubBatchInProcess SBIP)
        {
            SBIP.ValidationDone -= new CASubBatchComplete(this.HandleSubBatchComplete);
            Subbatches.Remove(SBIP);
        }
        public SubBatchInProcess WaitingSubBatch
        {
            get
            {
               return Subbatches.Find(SBIP => SBIP.Waiting == true);
            }
        }
        
        public SubBatchInProcess ActiveSubBatch
        {
            get
            {
                return Subbatches.Find(SBIP => SBIP.Active == true);
            }
        }
        public bool BatchWaiting
        {
            get 
            {
                return (Ended && this.WaitingSubBatch != null);
            }
        }
        public bool BatchActive
        {
            get
            {
                return (Ended == false);
            }
        }

        //this is triggered after the final sub batch ends and batch signals end-of-batch flag. (serial mode, typical).
        //subBatchMessage - this one is slightly off
        public event CABatchComplete BatchDone
        {
            add
            {
                CABatchComplete old;
                CABatchComplete added;
                do
                {
                    old = batchDoneHandler;
                    added = (CABatchComplete)System.Delegate.Combine(old, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref batchDoneHandler, added, old) != old);
            }
            remove
            {
                CABatchComplete old;
                CABatchComplete removed;
                do
                {
                    old = batchDoneHandler;
                    removed = (CABatchComplete)System.Delegate.Remove(old, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref batchDoneHandler, removed, old) != old);
            }
        }

        public bool TrimSubbatchList()
        {
            List<SubBatchInProcess> lSBIP = new List<SubBatchInProcess>();

            foreach (SubBatchInProcess waitOneSB in this.Subbatches)
            {
                if (waitOneSB.IsBatchComplete == true)
                    lSBIP.Add(waitOneSB);
            }
            foreach (SubBatchInProcess delBatch in lSBIP)
            {
                Subbatches.Remove(delBatch);
            }
            if (this.Subbatches.Count == 0)
                return true;
            else
                return false;
        }
         
        public void HandleSubBatchComplete(DataSet subBatchMessage, string SubBatchPath)
        {
           
            if(batchDoneHandler != null)
            {
                //load n-dataset into node under dataSetVal and send back
                if(Ended && subBatchMessage != null)
                    batchDoneHandler(this.batchMessage, subBatchMessage, this.sBatchDirPath, SubBatchPath);
                else if(Ended && subBatchMessage == null)
                    batchDoneHandler(this.batchMessage, null, this.sBatchDirPath, SubBatchPath);
                else
                    batchDoneHandler(null, subBatchMessage, null, SubBatchPath);
            }           
        }
    }
}
