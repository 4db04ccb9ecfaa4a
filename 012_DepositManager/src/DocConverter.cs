using PribeDex;
using DBMDataModels;

namespace DepositManager
{
    /// <summary>
    /// Turns a generated virtual document (deposit slip, cash-in, suspense or adjustment ticket) into a check item
    /// that the deposit managers add to the ICL like a scanned document.
    /// </summary>
    public static class DocConverter
    {
        public static CheckInfoModel vDocToCheckInfo(VirtualDocument vdoc)
        {
            CheckInfoModel check = new CheckInfoModel();
            check.MICR = vdoc.MICR;
            check.Amount = vdoc.Amount;
            check.ImageData = vdoc.frontImage;
            check.BackImageData = vdoc.backImage;
            return check;
        }
    }
}
