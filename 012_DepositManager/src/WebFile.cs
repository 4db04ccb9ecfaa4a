/*
 * Describes one file to send with a form: the file itself, the form input name it goes under, its
 * data type, and the name to report, which is the override when one was given and the file's own
 * name otherwise. All fields are set once in the constructor.
 */
using System;
using System.IO;

namespace DepositManager
{
    public class WebFile
    {
        private readonly FileInfo file;
        private readonly String   inputName;
        private readonly String   dataType;
        private readonly String   overrideFileName;

        public FileInfo File                                   { get { return file; } }
        public String InputName                                { get { return inputName; } }
        public String DataType                                 { get { return dataType; } }
        public String FileName                                 { get { return (overrideFileName == null) ? file.Name : overrideFileName; } }

        public WebFile(FileInfo file, String inputName, String dataType, String overrideFileName = null)
        {
            this.file             = file;
            this.inputName        = inputName;
            this.dataType         = dataType;
            this.overrideFileName = overrideFileName;
        }
    }
}
