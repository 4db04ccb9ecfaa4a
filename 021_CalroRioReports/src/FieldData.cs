/*
 * FieldData is a bag of caption strings that the reports put in front of data values, as in
 * FieldData.BatchNumber + ": " + row value, and that they use for table header text.
 */
namespace CalroRio.Reports
{
    public class FieldData
    {
        public string BatchNumber { get; set; }

        public string DeviceId { get; set; }

        public string Differences { get; set; }

        public string DocumentCount { get; set; }

        public string DocumentType { get; set; }

        public string DummyField { get; set; }

        /// <summary>
        /// This is the table header text when exactly one image column is shown. Images is used
        /// when the front and back columns are both present.
        /// </summary>
        public string Image { get; set; }

        public string Images { get; set; }

        /// <summary>
        /// This is the header caption for the second, data column of the document table.
        /// </summary>
        public string Micr { get; set; }

        public string SourceBatchNumber { get; set; }

        public string SourceDeviceId { get; set; }

        public string SourceImage { get; set; }

        public string SourceSerialNumber { get; set; }

        public string SourceStartTime { get; set; }

        public string SourceSubBatchNumber { get; set; }

        public string StartTime { get; set; }

        public string SubBatchNumber { get; set; }

        public string TargetBatchNumber { get; set; }

        public string TargetDeviceId { get; set; }

        public string TargetImage { get; set; }

        public string TargetSerialNumber { get; set; }

        public string TargetStartTime { get; set; }

        public string TargetSubBatchNumber { get; set; }
    }
}
