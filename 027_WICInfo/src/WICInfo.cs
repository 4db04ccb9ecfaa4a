/*
 * Keeps check stamp settings in an XML file called WICInfo.xml beside the entry executable, and a
 * cursor for stepping through them. The static Instance property creates the shared list and loads
 * that file the first time it is read. Current, Previous, Next and Add all read or move one shared
 * index into stamps. Save writes the whole list back to a file. Each stamp holds a key, a state,
 * logo and text positions and its vendor text lines, grouped by Category attributes.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;

namespace WICInfo
{
    public class WICCheckStampInfoList
    {
        private static readonly string exeLocation = Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
        private static readonly string inforPath = Path.Combine(exeLocation, "WICInfo.xml");

        public static WICCheckStampInfoList instance;
        
        public List<WICCheckStampInfo> stamps;
        private int index;

        public static WICCheckStampInfoList Instance
        {
            get
            {
                // If the load fails, instance still exists, with an empty stamps list from the
                // constructor.
                if (instance == null)
                    loadSettings();
                return instance;
            }
        }

        private static void loadSettings()
        {
            instance = new WICCheckStampInfoList();
            instance.Load(WICCheckStampInfoList.inforPath);
        }

        public WICCheckStampInfo Current
        {
            // Returns null instead of throwing when index is out of range, for example when the
            // list is empty.
            get{ try{ return stamps[index]; }catch{ return null; } }
        }

        public WICCheckStampInfo Previous
        {
            get
            {
                // Stops at 0, so calling Previous on the first entry keeps returning that entry.
                index = index > 0 ? index - 1 : 0;
                return Current;
            }
        }
        public WICCheckStampInfo Next
        {
            get
            {
                // Stops at the last entry: with 3 stamps and index 2, index stays 2. With an empty
                // list this gives -1, which the next line turns back into 0.
                index = index + 1 >= stamps.Count ? stamps.Count - 1 : index + 1;
                if (index < 0) index = 0;
                return Current;
            }
        }

        public WICCheckStampInfoList()
	    {
            stamps = new List<WICCheckStampInfo>();
	    }
        public WICCheckStampInfo Load(string F)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<WICCheckStampInfo>));
                XmlReaderSettings settings = new XmlReaderSettings();
                // These settings reject documents that contain a DTD and resolve no external
                // resources.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (FileStream fs = File.OpenRead(F))
                using (XmlReader reader = XmlReader.Create(fs, settings))
                {
                    // stamps is replaced only after deserialization succeeds, so a failed load
                    // keeps the old list and index.
                    stamps = (List<WICCheckStampInfo>)serializer.Deserialize(reader);
                }
                // Moves the cursor to the first entry, which is returned, or null if the file held
                // no stamps.
                index = 0;
                return Current;
            }
            catch{ return null; }
        }
        public bool Save(string F)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<WICCheckStampInfo>));
                // File.Create overwrites any existing file, and any error makes Save return false.
                FileStream fs = File.Create(F);
                serializer.Serialize(fs, this.stamps);
                fs.Close();
            }
            catch { return false; }
            return true;
        }

        public WICCheckStampInfo Add(WICCheckStampInfo w)
        {
            stamps.Add(w);
            // IndexOf compares references, so if the same object was added twice, the cursor moves
            // to its first position.
            index = stamps.IndexOf(w);
            return Current;
        }
    }

    /// <summary>
    /// Check stamp settings
    /// </summary>
    public class WICCheckStampInfo
    {
        public WICCheckStampInfo()
        {
            XLogoDrawCoordinate = 1.0f;
            YLogoDrawCoordinate = 1.0f;
            XTextDrawCoordinate = 1.0f;
            YTextDrawCoordinate = 1.0f;
            // The coordinates default to 1.0 and the text list starts empty but not null.
            VendorTexts = new List<VendorStampTextLine>();
        }

        [System.ComponentModel.Category("Key Info")]
        public string MICRKey { get; set; }

        [System.ComponentModel.Category("WIC Info")]
        public string State { get; set; }

        [System.ComponentModel.Category("Logo")]
        public float XLogoDrawCoordinate { get; set; }
        [System.ComponentModel.Category("Logo")]
        public float YLogoDrawCoordinate { get; set; }
        [System.ComponentModel.Category("Logo")]
        public string LogoFilename { get; set; }

        [System.ComponentModel.Category("Vendor Stamp")]
        public float XTextDrawCoordinate { get; set; }
        [System.ComponentModel.Category("Vendor Stamp")]
        public float YTextDrawCoordinate { get; set; }
        [System.ComponentModel.Category("Vendor Stamp")]
        public List<VendorStampTextLine> VendorTexts { get; set; }
    }

    /// <summary>
    /// Text settings
    /// </summary>
    public class VendorStampTextLine
    {
        /// <summary>
        /// New lines default to a single space in 10-point Arial.
        /// </summary>
        public VendorStampTextLine() { Text = " "; FontName = "Arial"; FontSize = 10; }
        public string Text { get; set; }
        public string FontName { get; set; }
        public int FontSize { get; set; }
        public bool Center { get; set; }
        public bool useVendorID { get; set; }
    }


}
