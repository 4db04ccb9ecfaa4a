/*
 * Holds the file control record, and only clears the inherited writeRecordLength flag.
 */
namespace ICLBuilder
{
    public class FileControlWF : FileControl
    {
        public FileControlWF()
        {
            writeRecordLength = false;
        }
    }
}
