namespace ApiDefs
{
    static class ApiConst
    {
        // *********************** CLIENT API ******************************************************

        public const string PROTOCOL_VERSION = "1.0";

        // ****************** COMMON WITH RECEIVER ***************************************************

        // Maximum client-side tag length
        public const int MAX_XML_TAG_LENGTH = 64;

        // Maximum number of devices in temporary Info Container
        public const int MAX_DEVICES_IN_LIST = 16;

        // Maximum temporary sequence numbers that client will be able 
        // to keep until the control program sends Validated Doc 
        // message
        public const int MAX_SEQNUM_IN_LIST = 300;

        // Maximum endorsement texts allowed
        public const int MIN_ENDORSEMENT_STRINGS = 0;
        public const int MAX_ENDORSEMENT_STRINGS = 10;

        // Use those consts for reference in Document class data access

        public const int INVALID_SEQ_NUMBER = -1;
        public const int INVALID_POCKET_NUMBER = -1;

        // Timer thread timeout in ms
        public const int TMR_THREAD_TIMEOUT = 500;

        // Period in ticks (100 ns units) used by stop scanner thread to wait
        // for further receiver messages before reporting counting stopped
        public const int STOP_COUNTING_PERIOD = 5000000;

        // Polling delay for check of stop action
        public const int STOP_CHECK_PERIOD = 50;

        // Receiver response timeout in ms
        public const int RECEIVER_RESPONSE_TIMEOUT = 10000;
    }
}
