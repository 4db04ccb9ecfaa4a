/*
 * Bundles a target Uri, its named form inputs and an optional WebFile; HTTPTransfer.upload posts
 * the inputs alone when FileUpload is null and sends the file with them otherwise.
 */
using System;
using System.Collections.Specialized;

namespace DepositManager
{
    public class WebForm
    {
        public Uri Uri                                       { get { return uri; } }
        public NameValueCollection Inputs                    { get { return inputs; } }
        public WebFile FileUpload                            { get { return file; } }

        private Uri uri;
        private NameValueCollection inputs;
        private WebFile file;

        public WebForm(Uri uri, NameValueCollection inputs, WebFile file)
        {
            this.uri  = uri;
            this.inputs = inputs;
            this.file = file;
        }
    }
}
