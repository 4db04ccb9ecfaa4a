/*
 * Exposes a fixed set of scanner library calls, each run through one WinformsThread instance
 * instead of on the caller's thread. Every method follows the same pattern: the library call
 * happens inside a lambda passed to Execute, which stores the result in a local, and the method
 * returns that local afterward. So each method relies on Execute having run the lambda by the time
 * it returns. If the lambda never runs, the caller gets the initial 0.
 */
using System.Drawing;
using VelroTo;
using LsFamily;
using LsDefines = LsFamily.LsDefines;

namespace DepositProcessing.Devices
{
    public class LsApiWrapper
    {
        /// <summary>
        /// Created once per wrapper and used only from inside the Execute lambdas, so all library
        /// calls go through the same WinformsThread.
        /// </summary>
        private readonly LsApi _welvanixScanner = new LsApi();
        private readonly WinformsThread _winformsThread = new WinformsThread();

        public int LSConfigDoubleLeafingAndDocLength(int hConnect, int hWnd, LsDefines.DoubleLeafing Type, int Value, int DocMin,
            int DocMax)
        {
            // Captured by the lambda; it keeps 0 if the lambda does not run before the return
            // below.
            var returnCode = 0;

            _winformsThread.Execute(
                () => { returnCode = _welvanixScanner.LSConfigDoubleLeafingAndDocLength(hConnect, hWnd, Type, Value, DocMin, DocMax); });

            return returnCode;
        }

        public int LSStopAutoDocHandle(int hConnect, int hWnd)
        {
            var returnCode = 0;

            _winformsThread.Execute(
                () => { returnCode = _welvanixScanner.LSStopAutoDocHandle(hConnect, hWnd); });

            return returnCode;
        }

        public int LSGetDocData(int hConnect, int hWnd, ref uint NrDoc,
            ref string FilenameFront, ref string FilenameRear, ref string FilenameFront2,
            ref string FilenameRear2, ref Bitmap FrontImage, ref Bitmap RearImage,
            ref Bitmap FrontImage2, ref Bitmap RearImage2, ref string CodelineSW,
            ref string CodelineHW)
        {
            // C# lambdas cannot capture ref parameters, so each output gets a local that the
            // library fills by ref inside the lambda. The caller's incoming values are never
            // passed through, and every ref argument is overwritten afterward with whatever the
            // library left.
            var seqNum = new uint();
            var frontPath = "";
            var backPath = "";
            var front2Path = "";
            var back2Path = "";
            Bitmap frontBitmap = null;
            Bitmap backBitmap = null;
            Bitmap front2Bitmap = null;
            Bitmap back2Bitmap = null;
            var micrSW = "";
            var micrHW = "";
            var returnCode = 0;

            _winformsThread.Execute(
                () =>
                {
                    returnCode = _welvanixScanner.LSGetDocData(hConnect, hWnd, ref seqNum, ref frontPath, ref backPath, ref front2Path,
                        ref back2Path, ref frontBitmap, ref backBitmap, ref front2Bitmap, ref back2Bitmap, ref micrSW, ref micrHW);
                });

            // Copied back only after Execute, so a caller sees the sequence number, file names,
            // four images and both code lines all from the same call.
            NrDoc = seqNum;
            FilenameFront = frontPath;
            FilenameFront2 = front2Path;
            FilenameRear = backPath;
            FilenameRear2 = back2Path;
            FrontImage = frontBitmap;
            FrontImage2 = front2Bitmap;
            RearImage = backBitmap;
            RearImage2 = back2Bitmap;
            // CodelineSW and CodelineHW receive the library's software-read and hardware-read code
            // lines, which is the order they are passed to LSGetDocData.
            CodelineSW = micrSW;
            CodelineHW = micrHW;

            return returnCode;
        }

        public int LSUnitStatus(int hConnect, int hWnd, LsUnitStatus lpStatus)
        {
            var returnCode = 0;

            _winformsThread.Execute(
                () => { returnCode = _welvanixScanner.LSUnitStatus(hConnect, hWnd, lpStatus); });

            return returnCode;
        }

        public int LSConnect(int hWnd, LsDefines.LsUnitType UnitType, ref int hConnect, bool fReset)
        {
            // The caller's hConnect is ignored on input. The library writes the new handle into
            // this local, which is then copied out.
            var hConnectTemp = 0;
            var returnCode = 0;


            _winformsThread.Execute(() => { returnCode = _welvanixScanner.LSConnect(hWnd, UnitType, ref hConnectTemp, fReset); });

            // The handle is assigned even when returnCode reports failure, so callers should check
            // the return code before using it.
            hConnect = hConnectTemp;

            return returnCode;
        }

        public int LSDisconnect(int hConnect, int hWnd)
        {
            var returnCode = 0;

            _winformsThread.Execute(
                () => { returnCode = _welvanixScanner.LSDisconnect(hConnect, hWnd); });

            return returnCode;
        }

        public int LSLoadString(int hConnect, int hWnd, LsDefines.PrintFont Format, string sPrint, uint StartNumber, short Step)
        {
            var returnCode = 0;

            _winformsThread.Execute(
                () => { returnCode = _welvanixScanner.LSLoadString(hConnect, hWnd, Format, sPrint, StartNumber, Step); });

            return returnCode;
        }

        public int LSReset(int hConnect, int hWnd, LsDefines.Reset ResetType)
        {
            var returnCode = 0;

            _winformsThread.Execute(
                () => { returnCode = _welvanixScanner.LSReset(hConnect, hWnd, ResetType); });

            return returnCode;
        }

        public int LSAutoDocHandle(int hConnect, int hWnd, LsDefines.Stamp Stamp, LsDefines.PrintValidate Validate,
            LsDefines.CodelineToRead CodeLine, LsDefines.Side Side, LsDefines.ScanMode ScanMode, LsDefines.Sorter Sorter,
            short NumDocument, LsDefines.ClearBlack ClearBlack, LsDefines.ImageSave SaveImage, string DirectoryFile, string BaseFilename,
            LsDefines.Unit UnitMeasure, double pos_x, double pos_y, double sizeW, double sizeH, LsDefines.FileType FileFormat,
            short Quality, LsDefines.FileAttribute SaveMode, short PageNumber, LsDefines.Wait WaitTimeout, LsDefines.Beep Beep,
            LS515OnCodelineCallBack pCallBack, LsDefines.ScanDocType ScanDocType)
        {
            var returnCode = 0;
            // All twenty-six arguments go to the library in the order received, including the
            // codeline callback.
            _winformsThread.Execute(() =>
            {
                returnCode =
                    _welvanixScanner.LSAutoDocHandle(hConnect, hWnd, Stamp, Validate, CodeLine, Side, ScanMode, Sorter, NumDocument,
                        ClearBlack, SaveImage, DirectoryFile, BaseFilename, UnitMeasure, pos_x, pos_y, sizeW, sizeH, FileFormat, Quality,
                        SaveMode, PageNumber, WaitTimeout, Beep, pCallBack, ScanDocType);
            });
            return returnCode;
        }
    }
}
