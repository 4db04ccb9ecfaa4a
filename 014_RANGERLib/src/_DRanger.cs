/*
 * Declares a dispatch-only COM interface for the .NET runtime. Its implementation lives in an
 * external component, so none of these methods has a managed body. Each call goes to whatever COM
 * object is cast to this type, through IDispatch.Invoke, using the member's DispId. Strings cross
 * as BSTRs and two members pass an object as a VARIANT; every other argument or result is an int
 * or a bool. Members mostly come in Set/Get pairs with adjacent DispIds, and several take a side,
 * color, line or index number to pick one value among many. Dispatch goes by DispId rather than by
 * position, so reordering the members here does not change which component member a call reaches.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace RANGERLib
{
    /// <summary>
    /// FHidden hides the interface from type library browsers, and FDispatchable marks it as
    /// callable through IDispatch. With InterfaceIsIDispatch the runtime never binds these methods
    /// through a vtable slot, so only each DispId and its parameter types must agree with the
    /// component. The Guid identifies the dispinterface and has to match the one the component
    /// exposes.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("1C5C9093-05A8-11D4-9AF9-00104B23E2B1")]
    [ComImport]
    public interface _DRanger
    {
        /// <summary>
        /// -552 is the standard OLE dispatch ID for an About box, so this member is reached by that
        /// well-known ID instead of by one of the numbers from 1 to 93 used by the other members.
        /// </summary>
        [DispId(-552)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void AboutBox();

        /// <summary>
        /// StartUp and ShutDown report their outcome as a bool. Over IDispatch it arrives as a
        /// VARIANT_BOOL, and the marshaller turns it into true or false.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool StartUp();

        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool ShutDown();

        /// <summary>
        /// GetTransportState returns a bare int, while GetTransportStateString at DispId 4 returns
        /// text. Nothing in this declaration ties the two together, so the meaning of each integer
        /// is defined only by the component.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetTransportState();

        /// <summary>
        /// For every BStr return, the marshaller copies the native BSTR into a managed string and
        /// frees the native one. The caller holds only the managed copy.
        /// </summary>
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetTransportStateString();

        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool EnableOptions();

        /// <summary>
        /// Both counts are passed by value as 32-bit ints. Any range check on FeedSource or
        /// ItemCount happens inside the component, not in this declaration.
        /// </summary>
        [DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool StartFeeding(int FeedSource, int ItemCount);

        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool StopFeeding();

        /// <summary>
        /// SetItemID and GetItemID at DispId 9 both carry the identifier as a plain int, so the
        /// value round-trips without conversion.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetItemID(int ID);

        [DispId(9)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetItemID();

        /// <summary>
        /// ReaderNumber selects which reader's text is returned. GetOcrText at DispId 11 takes the
        /// same kind of index.
        /// </summary>
        [DispId(10)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetMicrText(int ReaderNumber);

        [DispId(11)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetOcrText(int ReaderNumber);

        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetTargetLogicalPocket(int Pocket);

        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetEncodeText([MarshalAs(UnmanagedType.BStr)] string Text);

        [DispId(14)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetEncodeText();

        /// <summary>
        /// This member lists its attributes in a different order from its neighbours, which has no
        /// effect. The call binds by DispId 15 with three arguments in this order: int, int, BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(15)]
        bool SetEndorseText(int Side, int LineNumber, [MarshalAs(UnmanagedType.BStr)] string Text);

        /// <summary>
        /// The text is addressed by the same Side and LineNumber pair that SetEndorseText and
        /// SetFixedEndorseText take.
        /// </summary>
        [DispId(16)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetEndorseText(int Side, int LineNumber);

        [DispId(17)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetTargetLogicalPocket();

        /// <summary>
        /// GetStampNumber takes only Side, while SetStampNumber at DispId 58 takes a side, a stamp
        /// number and a position. The two calls are not symmetric.
        /// </summary>
        [DispId(18)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetStampNumber(int Side);

        [DispId(19)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetMicrofilmText([MarshalAs(UnmanagedType.BStr)] string Text);

        [DispId(20)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetMicrofilmText();

        [DispId(21)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetMicrofilmBlipType(int BlipType);

        [DispId(22)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetMicrofilmBlipType();

        [DispId(23)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetImageFileSetItemText([MarshalAs(UnmanagedType.BStr)] string Text);

        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(24)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetImageFileSetItemText();

        [DispId(25)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetImageFileSetHeaderText([MarshalAs(UnmanagedType.BStr)] string Text);

        [DispId(26)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetImageFileSetHeaderText();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(27)]
        bool SetImageFileSetDirectory([MarshalAs(UnmanagedType.BStr)] string Directory);

        [DispId(28)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetImageFileSetDirectory();

        [DispId(29)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetImageFileSetName([MarshalAs(UnmanagedType.BStr)] string Name);

        [DispId(30)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetImageFileSetName();

        /// <summary>
        /// The three passthrough members name their target property or method as a string. A
        /// misspelled name therefore compiles without error, and its effect is left to the
        /// component.
        /// </summary>
        [DispId(31)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetPassthroughProperty([MarshalAs(UnmanagedType.BStr)] string PropertyString);

        /// <summary>
        /// Both the property name and its value cross as BSTRs, so a numeric value has to be
        /// formatted as text by the caller.
        /// </summary>
        [DispId(32)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetPassthroughProperty([MarshalAs(UnmanagedType.BStr)] string PropertyString,
            [MarshalAs(UnmanagedType.BStr)] string Value);

        [DispId(33)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string CallPassthroughMethod([MarshalAs(UnmanagedType.BStr)] string MethodString);

        [DispId(34)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool WriteLogDebugMessage([MarshalAs(UnmanagedType.BStr)] string Text);

        [DispId(35)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool WriteLogErrorMessage([MarshalAs(UnmanagedType.BStr)] string Text);

        /// <summary>
        /// GetTransportInfo, the generic option members and the driver option members all address
        /// one value by a two-level key: a section name, then a value name.
        /// </summary>
        [DispId(36)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetTransportInfo([MarshalAs(UnmanagedType.BStr)] string SectionName,
            [MarshalAs(UnmanagedType.BStr)] string ValueName);

        [DispId(37)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetGenericOptionFileName([MarshalAs(UnmanagedType.BStr)] string FileName);

        /// <summary>
        /// All three arguments are BSTRs, including Value, so non-text options are passed as their
        /// string form.
        /// </summary>
        [DispId(38)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetGenericOption([MarshalAs(UnmanagedType.BStr)] string SectionName,
            [MarshalAs(UnmanagedType.BStr)] string ValueName,
            [MarshalAs(UnmanagedType.BStr)] string Value);

        /// <summary>
        /// GetGenericOption takes the same section and value names as SetGenericOption and returns
        /// the value as a BSTR.
        /// </summary>
        [DispId(39)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetGenericOption([MarshalAs(UnmanagedType.BStr)] string SectionName,
            [MarshalAs(UnmanagedType.BStr)] string ValueName);

        [DispId(40)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetGenericOptionFileName();

        /// <summary>
        /// The driver option members repeat the generic option shape: a three-string setter, a
        /// two-string getter and a setter and getter for a file name.
        /// </summary>
        [DispId(41)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetDriverOption([MarshalAs(UnmanagedType.BStr)] string SectionName,
            [MarshalAs(UnmanagedType.BStr)] string ValueName,
            [MarshalAs(UnmanagedType.BStr)] string Value);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(42)]
        string GetDriverOption([MarshalAs(UnmanagedType.BStr)] string SectionName,
            [MarshalAs(UnmanagedType.BStr)] string ValueName);

        [DispId(43)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetDriverOptionFileName([MarshalAs(UnmanagedType.BStr)] string FileName);

        [DispId(44)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetDriverOptionFileName();

        /// <summary>
        /// SetFeedMode and GetFeedMode at DispId 46 exchange the mode as an int with no enum type
        /// in this declaration.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(45)]
        bool SetFeedMode(int Mode);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(46)]
        int GetFeedMode();

        /// <summary>
        /// SuspendItem and ContinueItem take no arguments, so the item they act on is chosen inside
        /// the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(47)]
        bool SuspendItem();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(48)]
        bool ContinueItem();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(49)]
        int GetItemFeedSource();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(50)]
        bool PrepareToChangeOptions();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(51)]
        int GetFinalPhysicalPocket();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(52)]
        bool SetRecoveryDisplayCodeLine([MarshalAs(UnmanagedType.BStr)] string CodeLine);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(53)]
        int GetItemState();

        /// <summary>
        /// The item reference crosses as a 32-bit int in both SetItemReference and
        /// GetItemReference.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(54)]
        bool SetItemReference(int Value);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(55)]
        int GetItemReference();

        /// <summary>
        /// Enable is an int rather than a bool, so the flag crosses as a 32-bit integer and any
        /// non-zero meaning is decided by the component.
        /// </summary>
        [DispId(56)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool EnableLogging(int Enable);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(57)]
        bool ClearTrack();

        [DispId(58)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetStampNumber(int SideNumber, int StampNumber, int Position);

        /// <summary>
        /// GetImageAddress and GetImageByteCount share the Side and ColorType key and both return a
        /// 32-bit int.
        /// </summary>
        [DispId(59)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetImageAddress(int Side, int ColorType);

        [DispId(60)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetImageByteCount(int Side, int ColorType);

        /// <summary>
        /// GetHandlingException returns a bool. GetExceptionType and GetExceptionDevice return ints
        /// whose meanings are defined only by the component.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(61)]
        bool GetHandlingException();

        [DispId(62)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetExceptionType();

        [DispId(63)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetExceptionDevice();

        /// <summary>
        /// SetFixedEndorseText takes the same Side, LineNumber and Text arguments, in the same
        /// order, as SetEndorseText at DispId 15.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(64)]
        bool SetFixedEndorseText(int Side, int LineNumber, [MarshalAs(UnmanagedType.BStr)] string Text);

        [DispId(65)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool RemoveItem();

        [DispId(66)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetTransportID();

        /// <summary>
        /// The IQA type is selected by name as a BSTR, not by a numeric ID.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(67)]
        bool IQASetDocType([MarshalAs(UnmanagedType.BStr)] string TypeName);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(68)]
        int IQAAnyTestFailed();

        /// <summary>
        /// The IQA query members share a key of Side, Color and TestID. ResultID picks one result
        /// value, and FailureNumber picks one failure.
        /// </summary>
        [DispId(69)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int IQAGetTestResultValue(int Side, int Color, int TestID, int ResultID);

        /// <summary>
        /// IQAGetTestFailureCount returns an int for a given Side, Color and TestID.
        /// IQAGetTestFailureID and IQAGetTestFailureText take the same three values plus a
        /// FailureNumber.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(70)]
        int IQAGetTestFailureCount(int Side, int Color, int TestID);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(71)]
        int IQAGetTestFailureID(int Side, int Color, int TestID, int FailureNumber);

        [DispId(72)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string IQAGetTestFailureText(int Side, int Color, int TestID, int FailureNumber);

        [DispId(73)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int IQAGetTestTime(int Side, int Color, int TestID);

        /// <summary>
        /// GetImageBase64 returns the image as one BSTR of Base64 text, keyed by the same Side and
        /// ColorType as GetImageAddress.
        /// </summary>
        [DispId(74)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string GetImageBase64(int Side, int ColorType);

        /// <summary>
        /// SaveImageToFile adds a file name to that key and reports the outcome as a bool.
        /// </summary>
        [DispId(75)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SaveImageToFile(int Side, int ColorType, [MarshalAs(UnmanagedType.BStr)] string FileName);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(76)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetVersion();

        /// <summary>
        /// UnmanagedType.Struct marshals the object as a VARIANT. A managed byte array passed here
        /// is wrapped as a SAFEARRAY inside that VARIANT.
        /// </summary>
        [DispId(77)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetImageFileSetItemBinData([MarshalAs(UnmanagedType.Struct)] object BinData);

        /// <summary>
        /// The returned VARIANT is converted back to a managed object, so the caller has to test or
        /// cast it to learn its actual type.
        /// </summary>
        [DispId(78)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        object GetImageFileSetItemBinData();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(79)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string PMGetCookedMicr();

        [DispId(80)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string PMGetRawOcr();

        /// <summary>
        /// PMGetCookedMicrSource, PMGetPixelLocation and PMGetConfidence each take an Index. This
        /// interface declares no member that returns a count for that index, so the valid range is
        /// set by the component.
        /// </summary>
        [DispId(81)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int PMGetCookedMicrSource(int Index);

        [DispId(82)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int PMGetPixelLocation(int Index);

        [DispId(83)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int PMGetConfidence(int Index);

        /// <summary>
        /// Each PM field member returns one BSTR and takes no arguments, so all of them read from
        /// whatever item the component currently holds.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(84)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string PMGetAmountField();

        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(85)]
        string PMGetAccountField();

        [DispId(86)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string PMGetRoutingField();

        [DispId(87)]
        [return: MarshalAs(UnmanagedType.BStr)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string PMGetCheckNumberField();

        /// <summary>
        /// PMGetPoorMicrFlag reports its result as a bool rather than as a status int.
        /// </summary>
        [DispId(88)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool PMGetPoorMicrFlag();

        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(89)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        string PMGetOnUsField();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(90)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string PMGetAuxOnUsField();

        /// <summary>
        /// SetEndorsementPosition takes the same Side number as the endorse text members, plus an
        /// int Position.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(91)]
        bool SetEndorsementPosition(int Side, int Position);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(92)]
        bool SetTransportInfoFileName([MarshalAs(UnmanagedType.BStr)] string pFileName);

        /// <summary>
        /// bClearLog is an int rather than a bool, so, like the flag passed to EnableLogging, it
        /// crosses as a 32-bit integer.
        /// </summary>
        [DispId(93)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SaveLogToFile([MarshalAs(UnmanagedType.BStr)] string pFileName, int bClearLog);
    }
}
