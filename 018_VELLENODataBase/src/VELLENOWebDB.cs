/*
 * Implements the deposit data server interface by forwarding each call to a web service proxy
 * instead of a local database. Connect must run first: it reads the service URL and a username,
 * password and domain from the registry, points the proxy at that URL and attaches them as NTLM
 * credentials. After that, device, batch, sub batch, image and document calls pass their arguments
 * to the matching proxy method and return its result unchanged. Configuration and device count
 * calls are answered locally with fixed values. Image bytes travel to the service inside the call
 * rather than being written to a file here.
 */
using System;
using System.Net;
using System.IO;
using Microsoft.Win32;

namespace VELLENODataBase
{
    class VELLENOWebDB : VELLENODatabase
    {
        /// <summary>
        /// Reports true in every state, even before Connect or after it failed, so callers cannot
        /// use it to tell whether the proxy has a URL and credentials.
        /// </summary>
        public override bool Connected { get { return true; } }

        /// <summary>
        /// One proxy instance is shared by all calls. Connect sets its Url and Credentials, and
        /// every other method relies on those settings.
        /// </summary>
        private IMSDBWebService.VELLENODataService ipush = new IMSDBWebService.VELLENODataService();

        public override bool Connect(string ConnectionString)
        {
            // The ConnectionString argument is not read. All settings come from the Database
            // registry key under the local machine hive.
            RegistryKey OurKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LanviTo\VELLENO\Inserter\Database");
            string urlstring = (string)OurKey.GetValue("URL");

            // Without a URL, nothing on the proxy is changed and false is returned.
            if (urlstring == null)
            {
                return false;
            }

            ipush.Url = urlstring;
            string username = (string)OurKey.GetValue("username");
            string password = (string)OurKey.GetValue("password");
            string domain = (string)OurKey.GetValue("domainname");
            // If any of the three values is missing, false is returned. The URL has already been
            // applied to the proxy by then, but no credentials are attached.
            if (username == null || password == null || domain == null)
            {
                return false;
            }

            NetworkCredential countit = new NetworkCredential(username, password, domain);
            CredentialCache mycache = new CredentialCache();
            // Credentials are registered for the service URL with the NTLM scheme. They are
            // offered only when the server asks for that scheme on that URL prefix.
            mycache.Add(new Uri(ipush.Url), "NTLM", countit);
            ipush.Credentials = mycache;

            return true;
        }

        public override bool FindDevice(string DeviceID)
        {
            // Each call here goes to the service. Nothing is cached locally, so repeated lookups
            // for the same device each make a request.
            return ipush.FindDevice(DeviceID);
        }

        public override bool SetDeviceInfo(bool DevicePresentInDatabase, string DeviceID, string DeviceType, long i64CurrentBatch, DateTime SignedOn, DateTime SignedOff)
        {
            return ipush.SetDeviceInfo(DevicePresentInDatabase, DeviceID, DeviceType, i64CurrentBatch, SignedOn, SignedOff);
        }

        public override long FindBatch(string DeviceID, string BatchNumber, string BatchStartTime)
        {
            return ipush.FindBatch(DeviceID, BatchNumber, BatchStartTime);
        }

        public override long SetBatchInfo(string DeviceID, long i64CurrentBatch, string BatchNumber, string BatchStartTime, string BatchEndTime, string BatchSubBatchCount, string[] BatchTextField, string User)
        {
            // The User argument is not included in the forwarded call.
            return ipush.SetBatchInfo(DeviceID, i64CurrentBatch, BatchNumber, BatchStartTime, BatchEndTime, BatchSubBatchCount, BatchTextField);
        }

        public override long FindSubBatch(string DeviceID, string SubBatchNumber, long i64CurrentBatch)
        {
            return ipush.FindSubBatch(DeviceID,SubBatchNumber, i64CurrentBatch);
        }

        public override long SetSubBatchInfo(string DeviceID, long i64CurrentBatch, long i64CurrentSubBatch, string BatchNumber, string SubBatchStartTime, string SubBatchEndTime, string SubBatchDocumentCount, string[] SubBatchTextField)
        {
            // The sub batch number arrives in the parameter named BatchNumber and is passed in the
            // sub batch number position of the proxy call.
            return ipush.SetSubBatchInfo(DeviceID, i64CurrentBatch, i64CurrentSubBatch, BatchNumber, SubBatchStartTime, SubBatchEndTime, SubBatchDocumentCount, SubBatchTextField);
        }

        public override long InsertImage(int height, int width, string sFinalFilePath, string sReferencePath)
        {
            return ipush.InsertImage(height, width, sFinalFilePath, sReferencePath);
        }

        public override long InsertNote(string Currency, long NoteID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, string SerialNumber, string Denomination, int SequenceNumber, int Series, string DeviceID)
        {
            return ipush.InsertNote(Currency,NoteID, i64FrontImageID, i64RearImageID, i64CurrentSubBatch, SerialNumber, Denomination, SequenceNumber, Series, DeviceID);
        }

        public override long InsertCheck(string MicrNumber, long CheckID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, int SequenceNumber, string Currency, float amount, bool modified)
        {
            return ipush.InsertCheck(MicrNumber, CheckID, i64FrontImageID, i64RearImageID, i64CurrentSubBatch, SequenceNumber, Currency, amount, modified);
        }

        public override long InsertTicket(string TicketNumber, long TicketID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, int SequenceNumber)
        {
            return ipush.InsertTicket(TicketNumber, TicketID, i64FrontImageID, i64RearImageID, i64CurrentSubBatch, SequenceNumber);
        }

        public override long InsertUnknown(long unknownID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, int SequenceNumber)
        {
           return ipush.InsertUnknown(unknownID, i64FrontImageID, i64RearImageID, i64CurrentSubBatch, SequenceNumber);
        }

        public override bool SetNoteValid(long i64CurrentSubBatch, int DocumentNumber, string SerialNumber, string docType, long DocID)
        {
            return ipush.SetNoteValid(i64CurrentSubBatch, DocumentNumber, SerialNumber, docType, DocID);
        }

        public override bool SetNoteInvalid(long i64CurrentSubBatch, int DocumentNumber, string SerialNumber, string docType, long DocID)
        {
            return ipush.SetNoteInvalid(i64CurrentSubBatch, DocumentNumber, SerialNumber, docType, DocID);
        }

        public override bool SetSerialNumber(long i64CurrentSubBatch, int DocumentNumber, string SerialNumber)
        {
            return ipush.SetSerialNumber(i64CurrentSubBatch, DocumentNumber, SerialNumber);
        }

        public override bool CorrectNoteSerialNumber(long i64CurrentSubBatch, string SerialNumber, int DocumentNumber)
        {
            return ipush.CorrectNoteSerialNumber(i64CurrentSubBatch, SerialNumber, DocumentNumber);
        }

        public override bool CorrectCheckMicrNumber(long i64CurrentSubBatch, string MicrNumber, int DocumentNumber)
        {
            return ipush.CorrectCheckMicrNumber(i64CurrentSubBatch, MicrNumber, DocumentNumber);
        }

        public override bool CorrectTicketNumber(long i64CurrentSubBatch, string TicketNumber, int DocumentNumber)
        {
            return ipush.CorrectTicketNumber(i64CurrentSubBatch, TicketNumber, DocumentNumber);
        }

        public override bool CorrectDenomination(long i64CurrentSubBatch, int DocumentNumber,string CurrencyCode, string Denomination)
        {
            // Forwards to the proxy method named CorrectNoteDenomination, keeping the argument
            // order of this method.
            return ipush.CorrectNoteDenomination(i64CurrentSubBatch, DocumentNumber, CurrencyCode, Denomination);
        }

        public override bool InsertSDNotification(long i64CurrentSubBatch, int DocumentNumber, string SDCode, bool UserAction)
        {
            return ipush.InsertSDNotification(i64CurrentSubBatch, DocumentNumber, SDCode, UserAction);
        }

        public override string GetConfigurationValue(string Parameter)
        {
            // Returns an empty string for every parameter without contacting the service.
            return "";
        }

        public override bool SetConfigurationValue(string Parameter, string Value)
        {
            // Nothing is stored. False is returned for every call.
            return false;
        }

        public override int GetDeviceCount()
        {
            // Always returns 0, whatever the service holds, so callers see no devices through this
            // class.
            return 0;
        }

        public override long WriteCompleteImageRecord(int height, int width, MemoryStream ms, string filetype, string DeviceID, string BatchNumber, string SubBatchNumber, string FileName)
        {
            // ToArray copies the whole stream contents regardless of its current position, so the
            // full image is sent as a byte array in the request.
            byte[] myByteArray = ms.ToArray();
            // The service both stores the image and creates its record. The returned value is the
            // image ID that the caller passes as a front or rear image ID to the insert methods.
            long ImageID = ipush.WriteCompleteImageRecord(height, width, myByteArray, filetype, DeviceID, BatchNumber, SubBatchNumber, FileName);
            return ImageID;
        }
    }
}
