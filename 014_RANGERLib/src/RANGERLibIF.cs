namespace RANGERLib
{
#pragma warning disable 1591 // disable the xml comment warning
	using System;
	
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportChangeOptionsState.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportChangeOptionsStateEventHandler(int PreviousState);
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportEnablingOptionsState.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportEnablingOptionsStateEventHandler();
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportExceptionComplete.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportExceptionCompleteEventHandler();
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportFeedingState.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportFeedingStateEventHandler();
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportFeedingStopped.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportFeedingStoppedEventHandler(int Reason, int ItemsFed, int ItemsRequested);
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportInExceptionState.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportInExceptionStateEventHandler();
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportIsDead.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportIsDeadEventHandler();
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportItemInPocket.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportItemInPocketEventHandler(int ItemId);
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportItemSuspended.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportItemSuspendedEventHandler(int ItemId);
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportNewItem.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportNewItemEventHandler();
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportNewState.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportNewStateEventHandler(int CurrentState, int PreviousState);
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportOverrideOptions.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportOverrideOptionsEventHandler();
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportPassthroughEvent.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportPassthroughEventEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string EventName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Args, ref int CancelDefaultResponse);
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportReadyToFeedState.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportReadyToFeedStateEventHandler(int PreviousState);
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportReadyToSetEndorsement.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportReadyToSetEndorsementEventHandler(int SideNumber, int EndorseMode);
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportSetItemOutput.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportSetItemOutputEventHandler(int ItemId);
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportShutDownState.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportShutDownStateEventHandler();
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportShuttingDownState.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportShuttingDownStateEventHandler();
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportStartingUpState.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportStartingUpStateEventHandler();
	
	/// <summary>
	///Delegate implemented by the client
	///Client needs to implement and attach an event handler to this delegate to get notifications from RANGER pertaining to TransportTrackIsClear.
	///</summary>
	[System.Runtime.InteropServices.ComVisibleAttribute(false)]
	public delegate void _DRangerEvents_TransportTrackIsClearEventHandler();
	
	/// <summary>
	///Dispatch interface through which RANGER delivers its events to the client.
	///</summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.GuidAttribute("1C5C9094-05A8-11D4-9AF9-00104B23E2B1")]
	[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    public interface _DRangerEvents
    {
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportNewState.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(1)]
		void TransportNewState(int CurrentState, int PreviousState);
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportIsDead.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(2)]
		void TransportIsDead();
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportStartingUpState.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(3)]
		void TransportStartingUpState();
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportChangeOptionsState.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(4)]
		void TransportChangeOptionsState(int PreviousState);
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportEnablingOptionsState.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		void TransportEnablingOptionsState();
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportReadyToFeedState.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(6)]
		void TransportReadyToFeedState(int PreviousState);
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportInExceptionState.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(7)]
		void TransportInExceptionState();
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportExceptionComplete.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(8)]
		void TransportExceptionComplete();
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportFeedingState.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(9)]
		void TransportFeedingState();
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportShuttingDownState.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(10)]
		void TransportShuttingDownState();
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportShutDownState.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(11)]
		void TransportShutDownState();
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportFeedingStopped.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(12)]
		void TransportFeedingStopped(int Reason, int ItemsFed, int ItemsRequested);
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportNewItem.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(13)]
		void TransportNewItem();
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportSetItemOutput.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(14)]
		void TransportSetItemOutput(int ItemId);
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportItemInPocket.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(15)]
		void TransportItemInPocket(int ItemId);
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportOverrideOptions.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(16)]
		void TransportOverrideOptions();
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportPassthroughEvent.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(17)]
		void TransportPassthroughEvent([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string EventName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Args, ref int CancelDefaultResponse);
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportTrackIsClear.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(18)]
		void TransportTrackIsClear();
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportItemSuspended.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(19)]
		void TransportItemSuspended(int ItemId);
		
		/// <summary>
		/// Client needs to implement this method of the interface to get notifications from RANGER pertaining to TransportReadyToSetEndorsement.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.DispIdAttribute(20)]
		void TransportReadyToSetEndorsement(int SideNumber, int EndorseMode);
	}
#pragma warning restore 1591

}
