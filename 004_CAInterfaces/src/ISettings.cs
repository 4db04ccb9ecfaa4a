/*
 * Defines the application settings: feature flags, COM port names, save paths, thresholds and
 * group names. Every property can be read and set. Change notification comes from
 * INotifyPropertyChanged, so callers can subscribe to PropertyChanged, and saving is a separate
 * saveSettings call. The interface does no validation, so numeric ranges and the formats of ports
 * and paths are left to the implementer.
 */
using System;
using System.ComponentModel;

namespace CAInterfaces
{
    public interface ISettings : INotifyPropertyChanged
    {
        bool MultiBatch { get; set; }
        bool IQUA { get; set; }
        bool DupeDetect { get; set; }
        bool IclCreation { get; set; }
        String CoinComPort { get; set; }
        String PrinterComPort { get; set; }
        bool CarLar { get; set; }
        bool AutoBatchEnd { get; set; }
        bool AutoDetectDepositSlip { get; set; }
        bool DecimalInput { get; set; }
        /// <summary>
        /// These are two separate integer levels, and nothing here requires the low level to stay
        /// below the medium one.
        /// </summary>
        Int32 LowConfidenceLevel { get; set; }
        Int32 MediumConfidenceLevel { get; set; }
        string lastReportSavePath { get; set; }
        string lastExportSavePath { get; set; }
        int AutoPromptThreshold { get; set; }
        bool MicrPrompt { get; set; }
        int MaxFileAge { get; set; }
        bool UserMicrCorrection { get; set; }
        bool UserADUsers { get; set; }
        bool DefaultToCurrentUser { get; set; }
        bool AutoPrint { get; set; }
        int FileViewLimit { get; set; }
        string AdminGroup { get; set; }
        string UserGroup { get; set; }
        String AutoExportPath { get; set; }
        Boolean AutoExport { get; set; }
        bool PhysicalEndorsementEnabled { get; set; }
        String PhysicalEndorsement { get; set; }
        String ScannerName { get; set; }
        bool BriraraEnabled { get; set; }
        bool RangerEnabled { get; set; }
        bool FeedContinuously { get; set; }
        String JetScanPort { get; set; }
        /// <summary>
        /// Setting a property does not have to persist it under this interface; saving takes this
        /// explicit call.
        /// </summary>
        void saveSettings();
    }
}
