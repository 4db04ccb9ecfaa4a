using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using Microsoft.Win32;
using DraviTia;
using VELLENOCommon;
using FreeImageAPI;

namespace VELLENODataBase
{
    //============================================================================
    // VELLENO abstract object to provide deposit data server interface
    //============================================================================
    public abstract class VELLENODatabase
    {
        protected string sDocumentStorageDirPath;
        protected string sDocumentReferencePath;

        /// <summary>
        /// Returns true when this object is connected to a deposit server
        /// </summary>
        public abstract bool Connected { get;}

        /// <summary>
        /// Connects this object with an instance of a deposit server. Required before any methods called
        /// </summary>
        /// <param name="ConnectionString">type determines contents</param>
        /// <returns>true when successful</returns>
        public abstract bool Connect(string ConnectionString);

        /// <summary>
        /// Finds whether this device already has its own deposit table
        /// </summary>
        /// <param name="DeviceID">name of device on this network and workstation</param>
        /// <returns>true if present in server</returns>
        public abstract bool FindDevice(string DeviceID);

        /// <summary>
        /// Called at device connect, adds device data to device table if not present, updates device data
        /// </summary>
        /// <param name="DevicePresentInDatabase">result of FindDevice：true will cause an update in the device table</param>
        /// <param name="DeviceID">name of device on this network and workstation</param>
        /// <param name="DeviceType">not used</param>
        /// <param name="i64CurrentBatch">reset to zero when logged in</param>
        /// <param name="SignedOn">signon time of device</param>
        /// <param name="SignedOff">signoff time of device</param>
        /// <returns>true if successful</returns>
        public abstract bool SetDeviceInfo(bool DevicePresentInDatabase, string DeviceID, string DeviceType, long i64CurrentBatch, DateTime SignedOn, DateTime SignedOff);

        /// <summary>
        /// Finds whether this batch already has an entry in this devices batch table
        /// </summary>
        public abstract long FindBatch(string DeviceID, string BatchNumber, string BatchStartTime);

        /// <summary>
        /// Called to add a batch entry for this device and to update previous batch entry.
        /// </summary>
        /// <param name="i64CurrentBatch">previous deposit batch</param>
        public abstract long SetBatchInfo(string DeviceID, long i64CurrentBatch, string BatchNumber, string BatchStartTime, string BatchEndTime, string BatchSubBatchCount, string[] BatchTextField, string User);

        /// <summary>
        /// Finds whether this sub batch already has an entry in this devices batch table
        /// </summary>
        /// <returns>sub batch id</returns>
        public abstract long FindSubBatch(string DeviceID, string SubBatchNumber, long i64CurrentBatch);

        /// <summary>
        /// Called to add a sub batch entry for this device and to update previous sub batch entry.
        /// </summary>
        /// <param name="i64CurrentBatch">value from previous call</param>
        /// <param name="i64CurrentSubBatch">value from previous call</param>
        /// <returns>sub batch id</returns>
        public abstract long SetSubBatchInfo(string DeviceID, long i64CurrentBatch, long i64CurrentSubBatch, string SubBatchNumber, string SubBatchStartTime, string SubBatchEndTime, string SubBatchDocumentCount, string[] SubBatchTextField);

        /// <summary>
        /// Inserts record for this image into database
        /// Image type (color or mono) and format (jpg, png, jp2, tif) are determined by composition service object 
        /// and device object. Image width will vary with type and format.
        /// Image is written as a file. The width, height and file location are recorded in the database.
        /// </summary>
        /// <returns>unique image record number</returns>
        public abstract long InsertImage(int height, int width, string sFinalFilePath, string sReferencePath);

        /// <summary>
        /// Inserts a note record
        /// </summary>
        /// <param name="Currency">drm first char is 0.</param>
        /// <param name="noteID">Depositor note id as source of this note object</param>
        public abstract long InsertNote(string Currency, long noteID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, string SerialNumber, string Denomination, int SequenceNumber, int Series, string DeviceID);

        public abstract long InsertCheck(string MicrNumber, long checkID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, int SequenceNumber, string Currency, float amount, bool modified);

        public abstract long InsertTicket(string TicketNumber, long ticketID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, int SequenceNumber);

        public abstract long InsertUnknown(long unknownID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, int SequenceNumber);

        public abstract bool SetNoteValid(long i64CurrentSubBatch, int DocumentNumber, string SerialNumber, string docType, long DocID);
        public abstract bool SetNoteInvalid(long i64CurrentSubBatch, int DocumentNumber, string SerialNumber, string docType, long DocID);

        public abstract bool SetSerialNumber(long i64CurrentSubBatch, int DocumentNumber, string SerialNumber);

        public abstract bool CorrectNoteSerialNumber(long i64CurrentSubBatch, string SerialNumber, int DocumentNumber);

        public abstract bool CorrectCheckMicrNumber(long i64CurrentSubBatch, string SerialNumber, int DocumentNumber);

        public abstract bool CorrectTicketNumber(long i64CurrentSubBatch, string TicketNumber, int DocumentNumber);

        public abstract bool CorrectDenomination(long i64CurrentSubBatch, int DocumentNumber, string CurrencyCode, string Denomination);

        public abstract bool InsertSDNotification(long i64CurrentSubBatch, int DocumentNumber, string SDCode, bool UserAction);

        /// <summary>
        /// Gets this parameters value from the configuration table
        /// </summary>
        /// <returns>value</returns>
        public abstract string GetConfigurationValue(string Parameter);

        /// <summary>
        /// Sets this parameters value in the configuration table
        /// </summary>
        /// <returns>true when successful</returns>
        public abstract bool SetConfigurationValue(string Parameter, string Value);

        /// <summary>
        /// Gets the number of different device id values in the server
        /// </summary>
        public abstract int GetDeviceCount();

        public abstract long WriteCompleteImageRecord(int height, int width, MemoryStream ms, string filetype, string DeviceID, string BatchNumber, string SubBatchNumber, string FileName);

        public virtual void Disconnect()
        {
        }

        public virtual Tuple<string, int> FindDuplicateTicket(string TicketNumber)
        {
            return Tuple.Create("", 0);
        }

        public virtual string GetImageFileFormat()
        {
            using (RegistryKey OurKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LanviTo\VELLENO\Inserter\Database"))
                return OurKey.GetValue("ImageOutType", "JPEG").ToString().ToUpper();
        }

        public virtual string GetImageFileCompression()
        {
            using (RegistryKey OurKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LanviTo\VELLENO\Inserter\Database"))
                return OurKey.GetValue("ImageOutCompression", "70").ToString().ToUpper();
        }

        public bool RetrieveDocumentStorageDirPath()
        {
            try
            {
                using (RegistryKey OurKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LanviTo\VELLENO\Inserter\StoragePath", true))
                {
                    sDocumentStorageDirPath = (string)OurKey.GetValue(@"DocumentStoragePath", @"C:\temp");
                    OurKey.SetValue("DocumentStoragePath", sDocumentStorageDirPath);
                }

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        public bool RetrieveDocumentReferencePath()
        {
            try
            {
                using (RegistryKey OurKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LanviTo\VELLENO\Inserter\StoragePath", true))
                {
                    sDocumentReferencePath = (string)OurKey.GetValue(@"DocumentReferencePath", @"http://" + System.Environment.MachineName + "/images/");
                    OurKey.SetValue("DocumentReferencePath", sDocumentReferencePath);
                }

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        protected ImageCodecInfo GetCodec(string mimeType)
        {
            ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();
            foreach (ImageCodecInfo ici in info)
            {
                if (ici.MimeType.Equals(mimeType))
                    return ici;
            }
            throw new Exception(mimeType + " mime type not found in ImageCodecInfo");
        }
       
        public virtual string WriteImageFile(MemoryStream ms, string sFinalFilePath, string filetype)
        {
            FIBITMAP FiBitmap = new FIBITMAP();
            FIBITMAP Fib32 = new FIBITMAP();
            CaUserImpersonation Us = null;
            FREE_IMAGE_FORMAT ImageType;

            if (filetype.Equals("TITO"))
            {
                ImageType = FREE_IMAGE_FORMAT.FIF_JPEG;
            }
            else
                ImageType = FREE_IMAGE_FORMAT.FIF_TIFF;

            try
            {
                string sFileName = null;
                string sExtention = null;
                string sFileformat = GetImageFileFormat();
                int iQuality = int.Parse(GetImageFileCompression());

                Us = new CaUserImpersonation();
                if (Us.ImpersonationRequired)
                    Us.BeginImpersonation();

                switch (sFileformat)
                {
                    case "NONE":
                        sFileName = "NONE";
                        break;

                    case "JPEG":
                    default:
                        CheckImageOutDir(Path.GetDirectoryName(sFinalFilePath));
                        sExtention = ".jpg";
                        FiBitmap = FreeImage.LoadFromStream(ms, FREE_IMAGE_LOAD_FLAGS.DEFAULT, ref ImageType);
                        FREE_IMAGE_SAVE_FLAGS flags = FREE_IMAGE_SAVE_FLAGS.JPEG_QUALITYGOOD;
                        if (iQuality >= 75)
                        {
                            flags = FREE_IMAGE_SAVE_FLAGS.JPEG_QUALITYSUPERB;
                        }
                        else if (iQuality >= 50)
                        {
                            flags = FREE_IMAGE_SAVE_FLAGS.JPEG_QUALITYGOOD;
                        }
                        else if (iQuality >= 25)
                        {
                            flags = FREE_IMAGE_SAVE_FLAGS.JPEG_QUALITYNORMAL;
                        }
                        else if (iQuality >= 10)
                        {
                            flags = FREE_IMAGE_SAVE_FLAGS.JPEG_QUALITYAVERAGE;
                        }
                        else
                        {
                            flags = FREE_IMAGE_SAVE_FLAGS.JPEG_QUALITYBAD;
                        }

                        if (FreeImage.GetBPP(FiBitmap) != 8)
                        {
                            Fib32 = FreeImage.ConvertTo8Bits(FiBitmap);
                            FreeImage.Save(FREE_IMAGE_FORMAT.FIF_JPEG, Fib32, sFinalFilePath + sExtention, flags);
                            FreeImage.Unload(Fib32);
                            Fib32.SetNull();
                        }
                        else
                            FreeImage.Save(FREE_IMAGE_FORMAT.FIF_JPEG, FiBitmap, sFinalFilePath + sExtention, flags);
                        sFileName = sFinalFilePath + sExtention;
                       
                        break;

                    case "PNG":
                        CheckImageOutDir(Path.GetDirectoryName(sFinalFilePath));
                        sExtention = ".png";
                        FiBitmap = FreeImage.LoadFromStream(ms, FREE_IMAGE_LOAD_FLAGS.DEFAULT, ref ImageType);
                        FREE_IMAGE_SAVE_FLAGS PNGFlags = FREE_IMAGE_SAVE_FLAGS.PNG_DEFAULT;
                        if (iQuality >= 75)
                        {
                            PNGFlags = FREE_IMAGE_SAVE_FLAGS.PNG_Z_NO_COMPRESSION;
                        }
                        else if (iQuality >= 50)
                        {
                            PNGFlags = FREE_IMAGE_SAVE_FLAGS.PNG_Z_BEST_SPEED;
                        }
                        else if (iQuality >= 25)
                        {
                            PNGFlags = FREE_IMAGE_SAVE_FLAGS.PNG_Z_DEFAULT_COMPRESSION;
                        }
                        else
                        {
                            PNGFlags = FREE_IMAGE_SAVE_FLAGS.PNG_Z_BEST_COMPRESSION;
                        }

                        FreeImage.Save(FREE_IMAGE_FORMAT.FIF_PNG, FiBitmap, sFinalFilePath + sExtention, PNGFlags);
                        sFileName = sFinalFilePath + sExtention;
                        break;

                    case "TIFF":
                        CheckImageOutDir(Path.GetDirectoryName(sFinalFilePath));
                        sExtention = ".tif";
                        FiBitmap = FreeImage.LoadFromStream(ms, FREE_IMAGE_LOAD_FLAGS.DEFAULT, ref ImageType);
                        FreeImage.Save(FREE_IMAGE_FORMAT.FIF_TIFF, FiBitmap, sFinalFilePath + sExtention, FREE_IMAGE_SAVE_FLAGS.TIFF_NONE);
                        sFileName = sFinalFilePath + sExtention;
                        break;

                    case "G4TIFF":
                        CheckImageOutDir(Path.GetDirectoryName(sFinalFilePath));
                        sExtention = ".tif";
                        FiBitmap = FreeImage.LoadFromStream(ms, FREE_IMAGE_LOAD_FLAGS.DEFAULT, ref ImageType);
                        FreeImage.Save(FREE_IMAGE_FORMAT.FIF_TIFF, FiBitmap, sFinalFilePath + sExtention, FREE_IMAGE_SAVE_FLAGS.TIFF_CCITTFAX4);
                        sFileName = sFinalFilePath + sExtention;
                        break;

                    case "MPTIFF":
                        sExtention = ".tif";
                        FiBitmap = FreeImage.LoadFromStream(ms, FREE_IMAGE_LOAD_FLAGS.DEFAULT, ref ImageType);
                        if (MpTiff.IsNull)
                        {
                            MPFileName = Path.GetDirectoryName(Path.GetDirectoryName(sFinalFilePath));
                            CheckImageOutDir(Path.GetDirectoryName(MPFileName));
                            MpTiff = FreeImage.OpenMultiBitmap(FREE_IMAGE_FORMAT.FIF_TIFF, MPFileName + sExtention, true, false, true, FREE_IMAGE_LOAD_FLAGS.DEFAULT);
                        }
                        FreeImage.AppendPage(MpTiff, FiBitmap);
                        sFileName = MPFileName + sExtention + "," + FreeImage.GetPageCount(MpTiff);
                        break;

                    case "MPG4TIFF":
                        sExtention = ".tif";
                        FiBitmap = FreeImage.LoadFromStream(ms, FREE_IMAGE_LOAD_FLAGS.DEFAULT, ref ImageType);
                        if (MpTiff.IsNull)
                        {
                            MPFileName = Path.GetDirectoryName(Path.GetDirectoryName(sFinalFilePath));
                            CheckImageOutDir(Path.GetDirectoryName(MPFileName));
                            MpTiff = FreeImage.OpenMultiBitmap(FREE_IMAGE_FORMAT.FIF_TIFF, MPFileName + sExtention, true, false, true, FREE_IMAGE_LOAD_FLAGS.DEFAULT);
                        }
                        FreeImage.AppendPage(MpTiff, FiBitmap);
                        sFileName = MPFileName + sExtention + "," + FreeImage.GetPageCount(MpTiff);
                        break;
                }

                if (Us.ImpersonationRequired)
                    Us.EndImpersonation();

                if (!FiBitmap.IsNull)
                {
                    FreeImage.Unload(FiBitmap);
                    FiBitmap.SetNull();
                }

                return sFileName;
            }
            catch (Exception e)
            {
                FlexLog.WriteLine("Error writing to image file " + e.Message, FlexLog.LogLevel.Exception, "IMSMSSQL");
                if (!Fib32.IsNull)
                {
                    FreeImage.Unload(Fib32);
                    Fib32.SetNull();
                }
                if (!FiBitmap.IsNull)
                {
                    FreeImage.Unload(FiBitmap);
                    FiBitmap.SetNull();
                }
                if (Us != null && Us.ImpersonationRequired)
                    Us.EndImpersonation();
            }
            return null;
        }
        
        private void CheckImageOutDir(string dir)
        {
            if (!Directory.Exists(dir))
            {
                FlexLog.WriteLine("Creating " + dir, FlexLog.LogLevel.Information, "database");
                Directory.CreateDirectory(dir);

            }
        }

        public void BatchComplete()
        {
            switch (GetImageFileFormat())
            {
                case "MPTIFF":
                    FreeImage.CloseMultiBitmap(MpTiff, FREE_IMAGE_SAVE_FLAGS.TIFF_NONE);
                    MpTiff.SetNull();
                    break;

                case "MPG4TIFF":
                    FreeImage.CloseMultiBitmap(MpTiff, FREE_IMAGE_SAVE_FLAGS.TIFF_CCITTFAX4);
                    MpTiff.SetNull();
                    break;
            }

            BatchCompleteEx();
        }

        public virtual void BatchCompleteEx()
        {

        }
        // TIFF or MPTIFF
        private FIMULTIBITMAP MpTiff;
        private string MPFileName;

    }
}
