namespace DraviTia
{
    public enum CAMessageType
    {
        CASessionMessage,
        CALoggingMessage,
        CAErrorMessage,
        CAControlStatusMessage,
        CAImpersonationMessage,
        CAParameterMessage,
        CALicenseMessage,
        CADocStorageMessage,
        CADatabaseMessage,
        CAPathsMessage,
        CABackgroudStatusMessage,
        CAInserterStatusMessage,
        CAReceiverStatusMessage,
        CAReceiverEnhancedStatusMessage,
        CAMonitorStatusMessage,
        CAMonitoringMessage,
        CALogConfigMessage,
        CACollectionReadyMessage,
        CACollectionFinishedMessage,
        CAStartLearnModeMessage,
        CAStopLearnModeMessage,
        CACollectionDataMessage,
        CACollectionStartMessage,
        CACollectionDeleteMessage,
        CACollectionDensityMessage,
        CACollectionACFMessage,
        CAConnectedMachineMessage,
        CACollectionProcessMessage,
        DevList,
        ListAllDev,
        ConnectDev,
        DevConnected,
        CADocumentMessage,
        CAiFXCommandMessage,
        DisconnectDev,
        ListAvailDev,
        AvailDevList,
        StartCounting,
        StopCounting,
        MachineStatus,
        GetMachineStatus,
        SetDevCfg,
        GetDevCfg,
        DevCfg,
        CountValues,
        Ack,
        Nak,
        ValDoc,
        StartBatch,
        EndBatch,
        StartSub,
        EndSub,
        CountingStopped,
        CountingStarted,
        GetCounts,
        ClientInit,
        Document,
        RawDocument,
        ReceiverInit,
        DevDisconnected,
        Error,
        ErrorCleared,
        PocketCancelled,
        PauseProcessing,
        ResumeProcessing,
        SetDevCfgEx,
        GetDevCfgEx,
        DevCfgEx,
        SetDoubleDetect,
        StartCountingN,
        ReadyToFeedStatus,
        ReadyToFeed,
        CAImageManipulation,
        DuplicateDetectDocument,
        DuplicateDetectBatch,
        Status,
        SearchListSend,
        CarLarReady,
        CarLarResult,
        CarLarStart,
        CarLarStop,
        CarLarStream,
        LicensingError,
    }

    public enum OperationMode
    {
        SetParameter,
        GetParameter,
        Response,
        Broadcast,
        Perform,
        // used by the receiver (008) for a client's logging socket report and device-lost notices
        Init,
        // sender tags of the receiver, its device adapters (019) and the client API (017)
        ModeELROLIA,
        L1_UPGRADE,
        L3_EMBEDDED,
        Single,
        Count,
        // sender tags of the deposit device layer (010)
        VELLENO,
        None
    }

    public enum LoggingVerbosity
    {
        Level0,
        Level1,
        Level2,
        Level3,
        Level4,
        Level5
    }

    public enum ControlStatus
    {
        Control,
        Status
    }

    public enum EWNotification
    {
        None,
        Warning,
        Error
    }

    public enum ParameterType
    {
        Logging,
        Database,
        Impersonation,
        Paths
    }

    public enum ResponseMode
    {
        None,
        Return,
        Broadcast
    }

    public enum StatusNotification
    {
        None,
        OnRequest,
        All
    }

    public enum LearnDataType
    {
        DENSITY,
        ACF,
        IMAGE,
        MAG
    }
}
