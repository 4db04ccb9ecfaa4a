/*
 * Holds a device's reported features as public fields with no logic: one boolean flag per feature,
 * plus an integer sorter count, all defaulting to false or zero until set.
 */
namespace LsFamily
{
    public class LsConfiguration
    {
        public bool MICR_Reader;
        public bool CMC7_Reader_only;
        public bool E13B_Reader_only;
        public bool Scanner_Front;
        public bool Scanner_Rear;
        public bool InkJet_Printer;
        public bool InkJet_Printer_4_lines;
        public bool Feeder;
        public bool Double_Leafing_sensor;
        public bool Stamp_Front;
        public bool Stamp_Rear;
        public bool Badge_Track123;
        public bool Badge_Track12;
        public bool Badge_Track23;
        public bool OCR_Reader;
        public int Sorters_Nr;
        public bool Module_Encoder;
        public bool ProcessCard;
        public bool ScannerUltraViolet;
        public bool ColorVersion;
        public bool HightSpeed;
        /// <summary>
        /// Static and initialised to 1, so one value is shared by every instance rather than stored
        /// per device.
        /// </summary>
        public static int Release = 1;
        public bool FeederMotorized;
        public bool FeederElectromagnet;
        public bool TopImageLicensed;
        public bool Pdf147DecoderLicensed;
        public bool IDCardColor;
    }
}
