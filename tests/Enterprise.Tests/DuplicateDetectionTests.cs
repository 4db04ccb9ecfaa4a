using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using DraviTia;
using DuplicateDetection;
using Microsoft.Win32;
using Xunit;

namespace Enterprise.Tests
{
    public class DuplicateDetectionTests
    {
        const int CentralPort = 36011;

        static DuplicateDetection.DuplicateDetection Detector(bool central, int itemsLimit, int port = CentralPort)
        {
            RegistryKey settings = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LanviTo\DuplicateDetect");
            settings.SetValue("CentralDuplicateDetect", central);
            settings.SetValue("itemsLimit", itemsLimit);
            settings.SetValue("server", "127.0.0.1");
            settings.SetValue("port", port.ToString());
            settings.Close();
            return DuplicateFactory.GetDuplicateDetection();
        }

        /// <summary>Submits one batch of MICR lines and returns, per item, "clear" or "dup of N".</summary>
        static List<string> RunBatch(DuplicateDetection.DuplicateDetection detection, int batch, ref uint sequence, params string[] micrs)
        {
            var answers = new List<string>();
            var done = new CountdownEvent(micrs.Length);
            DocumentComplete clear = d => { lock (answers) answers.Add(d.SequenceNumber + " clear"); done.Signal(); };
            DocumentDuplicate duplicate = d => { lock (answers) answers.Add(d.NewDoc.SequenceNumber + " dup of " + d.OldDoc.SequenceNumber); done.Signal(); };
            detection.DocumentClear += clear;
            detection.DuplicateDetected += duplicate;
            foreach (string micr in micrs)
                Assert.True(detection.SubmitDocument(new ProcessedDocument
                {
                    key = micr.Split(' '), processed = DateTime.Now.AddSeconds(sequence), SequenceNumber = ++sequence, BatchNumber = batch
                }));
            Assert.True(done.Wait(5000));
            detection.BatchComplete();
            detection.DocumentClear -= clear;
            detection.DuplicateDetected -= duplicate;
            return answers;
        }

        [Fact]
        public void LocalDetectionFindsRepeatsInBatchAndHistoryAndForgetsTrimmedItems()
        {
            var detection = Detector(false, 2);
            detection.InitComplete();
            uint sequence = 0;
            Assert.Equal(new[] { "1 clear", "2 clear", "3 dup of 1" }, RunBatch(detection, 1, ref sequence, "0210 1001", "0210 1002", "0210 1001"));
            Assert.Equal(new[] { "4 dup of 2", "5 clear" }, RunBatch(detection, 2, ref sequence, "0210 1002", "1110 0042"));
            // the history holds two items: batch 1's first check was trimmed
            Assert.Equal(new[] { "6 clear" }, RunBatch(detection, 3, ref sequence, "0210 1001"));
        }

        [Fact]
        public void CentralServerFindsRepeatsAcrossBatches()
        {
            var server = new DuplicateServer.DuplicateServer(CentralPort, 50000);
            var detection = Detector(true, 50000);
            try
            {
                for (int wait = 0; !detection.IsReady && wait < 100; wait++)
                    Thread.Sleep(100);
                uint sequence = 0;
                Assert.Equal(new[] { "1 clear", "2 dup of 1" }, RunBatch(detection, 1, ref sequence, "0210 1001", "0210 1001"));
                Assert.Equal(new[] { "3 dup of 1", "4 clear" }, RunBatch(detection, 2, ref sequence, "0210 1001", "0210 1003"));
            }
            finally
            {
                ((CAClient)typeof(DuplicateDetectionServiceClient).GetField("duplicateServer", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(detection)).ShutDown();
                server.ShutDown();
            }
        }

        [Fact]
        public void BatchCompleteReturnsWhenTheServerIsLostBeforeItAcknowledges()
        {
            // a host that takes the batch end and never answers it
            var silent = new CAHost(CentralPort + 1);
            var detection = Detector(true, 50000, CentralPort + 1);
            try
            {
                for (int wait = 0; !detection.IsReady && wait < 100; wait++)
                    Thread.Sleep(100);
                Thread complete = new Thread(detection.BatchComplete) { IsBackground = true };
                complete.Start();
                Assert.False(complete.Join(500));
                silent.ShutDown();
                Assert.True(complete.Join(5000));
            }
            finally
            {
                ((CAClient)typeof(DuplicateDetectionServiceClient).GetField("duplicateServer", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(detection)).ShutDown();
            }
        }
    }
}
