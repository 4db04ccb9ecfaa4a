// Client proxy of the inserter's SOAP database web service (SOAP 1.1, document/literal, wrapped), in the form
// wsdl.exe gives a reference: one method per call VELLENOWebDB makes. The service itself is not in the tree;
// stubs/VELLENODataServiceStub stands in for it.
namespace VELLENODataBase.IMSDBWebService {
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;

    [System.Web.Services.WebServiceBindingAttribute(Name="VELLENODataServiceSoap", Namespace="http://tempuri.org/")]
    public partial class VELLENODataService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/FindDevice", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool FindDevice(string DeviceID) {
            object[] results = this.Invoke("FindDevice", new object[] {DeviceID});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SetDeviceInfo", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SetDeviceInfo(bool DevicePresentInDatabase, string DeviceID, string DeviceType, long i64CurrentBatch, System.DateTime SignedOn, System.DateTime SignedOff) {
            object[] results = this.Invoke("SetDeviceInfo", new object[] {DevicePresentInDatabase, DeviceID, DeviceType, i64CurrentBatch, SignedOn, SignedOff});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/FindBatch", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long FindBatch(string DeviceID, string BatchNumber, string BatchStartTime) {
            object[] results = this.Invoke("FindBatch", new object[] {DeviceID, BatchNumber, BatchStartTime});
            return ((long)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SetBatchInfo", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long SetBatchInfo(string DeviceID, long i64CurrentBatch, string BatchNumber, string BatchStartTime, string BatchEndTime, string BatchSubBatchCount, string[] BatchTextField) {
            object[] results = this.Invoke("SetBatchInfo", new object[] {DeviceID, i64CurrentBatch, BatchNumber, BatchStartTime, BatchEndTime, BatchSubBatchCount, BatchTextField});
            return ((long)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/FindSubBatch", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long FindSubBatch(string DeviceID, string SubBatchNumber, long i64CurrentBatch) {
            object[] results = this.Invoke("FindSubBatch", new object[] {DeviceID, SubBatchNumber, i64CurrentBatch});
            return ((long)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SetSubBatchInfo", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long SetSubBatchInfo(string DeviceID, long i64CurrentBatch, long i64CurrentSubBatch, string SubBatchNumber, string SubBatchStartTime, string SubBatchEndTime, string SubBatchDocumentCount, string[] SubBatchTextField) {
            object[] results = this.Invoke("SetSubBatchInfo", new object[] {DeviceID, i64CurrentBatch, i64CurrentSubBatch, SubBatchNumber, SubBatchStartTime, SubBatchEndTime, SubBatchDocumentCount, SubBatchTextField});
            return ((long)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/InsertImage", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long InsertImage(int height, int width, string sFinalFilePath, string sReferencePath) {
            object[] results = this.Invoke("InsertImage", new object[] {height, width, sFinalFilePath, sReferencePath});
            return ((long)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/InsertNote", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long InsertNote(string Currency, long noteID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, string SerialNumber, string Denomination, int SequenceNumber, int Series, string DeviceID) {
            object[] results = this.Invoke("InsertNote", new object[] {Currency, noteID, i64FrontImageID, i64RearImageID, i64CurrentSubBatch, SerialNumber, Denomination, SequenceNumber, Series, DeviceID});
            return ((long)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/InsertCheck", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long InsertCheck(string MicrNumber, long checkID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, int SequenceNumber, string Currency, float amount, bool modified) {
            object[] results = this.Invoke("InsertCheck", new object[] {MicrNumber, checkID, i64FrontImageID, i64RearImageID, i64CurrentSubBatch, SequenceNumber, Currency, amount, modified});
            return ((long)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/InsertTicket", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long InsertTicket(string TicketNumber, long ticketID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, int SequenceNumber) {
            object[] results = this.Invoke("InsertTicket", new object[] {TicketNumber, ticketID, i64FrontImageID, i64RearImageID, i64CurrentSubBatch, SequenceNumber});
            return ((long)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/InsertUnknown", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long InsertUnknown(long unknownID, long i64FrontImageID, long i64RearImageID, long i64CurrentSubBatch, int SequenceNumber) {
            object[] results = this.Invoke("InsertUnknown", new object[] {unknownID, i64FrontImageID, i64RearImageID, i64CurrentSubBatch, SequenceNumber});
            return ((long)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SetNoteValid", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SetNoteValid(long i64CurrentSubBatch, int DocumentNumber, string SerialNumber, string docType, long DocID) {
            object[] results = this.Invoke("SetNoteValid", new object[] {i64CurrentSubBatch, DocumentNumber, SerialNumber, docType, DocID});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SetNoteInvalid", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SetNoteInvalid(long i64CurrentSubBatch, int DocumentNumber, string SerialNumber, string docType, long DocID) {
            object[] results = this.Invoke("SetNoteInvalid", new object[] {i64CurrentSubBatch, DocumentNumber, SerialNumber, docType, DocID});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SetSerialNumber", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SetSerialNumber(long i64CurrentSubBatch, int DocumentNumber, string SerialNumber) {
            object[] results = this.Invoke("SetSerialNumber", new object[] {i64CurrentSubBatch, DocumentNumber, SerialNumber});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/CorrectNoteSerialNumber", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CorrectNoteSerialNumber(long i64CurrentSubBatch, string SerialNumber, int DocumentNumber) {
            object[] results = this.Invoke("CorrectNoteSerialNumber", new object[] {i64CurrentSubBatch, SerialNumber, DocumentNumber});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/CorrectCheckMicrNumber", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CorrectCheckMicrNumber(long i64CurrentSubBatch, string MicrNumber, int DocumentNumber) {
            object[] results = this.Invoke("CorrectCheckMicrNumber", new object[] {i64CurrentSubBatch, MicrNumber, DocumentNumber});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/CorrectTicketNumber", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CorrectTicketNumber(long i64CurrentSubBatch, string TicketNumber, int DocumentNumber) {
            object[] results = this.Invoke("CorrectTicketNumber", new object[] {i64CurrentSubBatch, TicketNumber, DocumentNumber});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/CorrectNoteDenomination", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CorrectNoteDenomination(long i64CurrentSubBatch, int DocumentNumber, string CurrencyCode, string Denomination) {
            object[] results = this.Invoke("CorrectNoteDenomination", new object[] {i64CurrentSubBatch, DocumentNumber, CurrencyCode, Denomination});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/InsertSDNotification", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool InsertSDNotification(long i64CurrentSubBatch, int DocumentNumber, string SDCode, bool UserAction) {
            object[] results = this.Invoke("InsertSDNotification", new object[] {i64CurrentSubBatch, DocumentNumber, SDCode, UserAction});
            return ((bool)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/WriteCompleteImageRecord", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public long WriteCompleteImageRecord(int height, int width, byte[] image, string filetype, string DeviceID, string BatchNumber, string SubBatchNumber, string FileName) {
            object[] results = this.Invoke("WriteCompleteImageRecord", new object[] {height, width, image, filetype, DeviceID, BatchNumber, SubBatchNumber, FileName});
            return ((long)(results[0]));
        }
    }

    public partial class FindDeviceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal FindDeviceCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    public partial class FindBatchCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal FindBatchCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    public partial class FindSubBatchCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal FindSubBatchCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    public partial class InsertImageCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal InsertImageCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    public partial class InsertNoteCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal InsertNoteCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    public partial class InsertCheckCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal InsertCheckCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    public partial class CorrectNoteDenominationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal CorrectNoteDenominationCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    public partial class CorrectNoteSerialNumberCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal CorrectNoteSerialNumberCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    public partial class CorrectCheckMicrNumberCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal CorrectCheckMicrNumberCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    public partial class CorrectTicketNumberCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        internal CorrectTicketNumberCompletedEventArgs(System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }
}
