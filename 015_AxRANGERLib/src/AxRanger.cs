/*
 * Wraps a COM ActiveX object of type _DRanger as a Windows Forms control, so it can be placed on a
 * form and driven from .NET code. AxHost first calls AttachInterfaces, which stores the underlying
 * object in the ocx field. CreateSink then uses that same field to open an event connection point
 * with an AxRangerEventMulticaster as the sink, and DetachSink later closes it through the stored
 * cookie. Events coming in from the COM side reach host code through the internal RaiseOn*
 * methods, and each of them forwards to a matching public .NET event. Outgoing calls go through
 * the method wrappers, which refuse to run until ocx is set and otherwise pass their arguments
 * straight through and return the COM result unchanged.
 */
using RANGERLib;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AxRANGERLib
{
    /// <summary>
    /// DefaultEvent makes TransportNewState the event the Windows Forms designer wires up when the
    /// control is double-clicked, and DesignTimeVisible lets the control appear on design surfaces.
    /// The GUID in the Clsid attribute names the COM class for AxHost, and it has to stay identical
    /// to the string passed to the base constructor below, because both identify the same class.
    /// </summary>
    [DefaultEvent("TransportNewState")]
    [DesignTimeVisible(true)]
    [AxHost.Clsid("{1c5c9095-05a8-11d4-9af9-00104b23e2b1}")]
    public class AxRanger : AxHost
    {
        /// <summary>
        /// Typed reference to the hosted COM object. It starts null and is assigned only in
        /// AttachInterfaces. Every wrapper in the Method Wrappers region tests it before calling
        /// through, so an early call throws InvalidActiveXStateException rather than a
        /// NullReferenceException.
        /// </summary>
        private _DRanger ocx = null;
        /// <summary>
        /// Sink object built in CreateSink and handed to the COM connection point. It is
        /// constructed with a reference to this control, and a new one replaces it on each
        /// CreateSink call.
        /// </summary>
        private AxRangerEventMulticaster eventMulticaster;
 
        /// <summary>
        /// Handle for the live connection-point subscription. It is produced in CreateSink and used
        /// by DetachSink to unsubscribe. If constructing it in CreateSink throws, it keeps its
        /// previous value, which is null the first time.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
 
        #region AxRanger Constructor

        /// <summary>
        /// The string GUID tells AxHost which COM class to instantiate when the control needs its
        /// underlying object. Changing it without changing the Clsid attribute leaves the two
        /// describing different classes.
        /// </summary>
        public AxRanger() : base("1c5c9095-05a8-11d4-9af9-00104b23e2b1")
        {
            // Registers AboutBox as the delegate AxHost invokes for its About box command. Because
            // AboutBox checks ocx first, using that command before the COM object is attached
            // raises InvalidActiveXStateException instead of showing anything.
            SetAboutBoxDelegate(new AboutBoxDelegate(AboutBox));
        }
        #endregion 

        #region Create Connection Point
        /// <summary>
        /// AxHost calls this override to hook up COM events. It depends on AttachInterfaces having
        /// already run, since ocx is the event source whose connection point gets opened. With ocx
        /// still null, the subscription cannot be made.
        /// </summary>
        protected override void CreateSink()
        {
            //Create an instance of the IConnectionPoint interface.;
            try
            {
                // The sink must exist before the cookie is created, because the
                // ConnectionPointCookie constructor registers this exact object with the COM
                // source.
                eventMulticaster = new AxRangerEventMulticaster(this);
                // Subscribes the sink to the source's _DRangerEvents interface. The
                // ConnectionPointCookie constructor throws if the sink does not implement that
                // interface, or if the source offers no such connection point. Any such exception
                // ends up in the catch below, and cookie is then left unassigned, so no COM events
                // arrive and none of the public events fire.
                cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(_DRangerEvents));
            }
            catch (Exception)
            {
            }
        }
        #endregion 

        #region Detach Connection Point

        /// <summary>
        /// AxHost calls this override when event hookup is torn down. It ends the subscription that
        /// CreateSink opened, using the cookie stored there.
        /// </summary>
        protected override void DetachSink()
        {
            // If CreateSink never assigned cookie, the Disconnect call below fails inside this try
            // and the detach continues without an error reaching AxHost.
            try
            {
                cookie.Disconnect();
            }
            catch (Exception)
            {
            }
        }
        #endregion 

        #region Attach Connection Point

        /// <summary>
        /// AxHost calls this override once the underlying COM object exists. It is the only
        /// assignment to ocx after its null initializer, so the methods in the Method Wrappers
        /// region become usable only after it succeeds.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                // GetOcx returns the raw object, and the cast fixes it to the _DRanger interface
                // that the wrappers call. If either step throws, ocx keeps its previous value. For
                // example, with no earlier success, a later StartUp call throws
                // InvalidActiveXStateException carrying "StartUp" and MethodInvoke.
                ocx = (_DRanger)GetOcx();
            }
            catch (Exception)
            {
            }
        }
        
        
        #endregion 

        #region Events

        
        /// <summary>
        /// The public events mirror the callbacks of the COM source. Events with a dedicated
        /// delegate type carry an event object of the matching _DRangerEvents_…Event type. The
        /// others use plain EventHandler and carry nothing beyond sender and EventArgs.
        /// </summary>
        public event _DRangerEvents_TransportNewStateEventHandler TransportNewState;
 
        /// <summary>
        /// Carries no data of its own; a handler that needs details has to read them back through
        /// the wrappers, such as GetTransportState.
        /// </summary>
        public event EventHandler TransportIsDead;
 
        public event EventHandler TransportStartingUpState;

        public event _DRangerEvents_TransportChangeOptionsStateEventHandler TransportChangeOptionsState;

        public event EventHandler TransportEnablingOptionsState;

        /// <summary>
        /// Uses a dedicated delegate type, so its handlers receive a
        /// _DRangerEvents_TransportReadyToFeedStateEvent rather than plain EventArgs.
        /// </summary>
        public event _DRangerEvents_TransportReadyToFeedStateEventHandler TransportReadyToFeedState;

        /// <summary>
        /// Plain EventHandler; values such as GetExceptionType or GetExceptionDevice must be read
        /// through the wrappers, since none arrive with the event.
        /// </summary>
        public event EventHandler TransportInExceptionState;

        public event EventHandler TransportExceptionComplete;

        public event EventHandler TransportFeedingState;

        public event EventHandler TransportShuttingDownState;

        public event EventHandler TransportShutDownState;

        /// <summary>
        /// Handlers receive a _DRangerEvents_TransportFeedingStoppedEvent, handed on unchanged from
        /// whoever calls RaiseOnTransportFeedingStopped.
        /// </summary>
        public event _DRangerEvents_TransportFeedingStoppedEventHandler TransportFeedingStopped;

        /// <summary>
        /// Plain EventHandler with no payload; per-item values come from wrappers such as GetItemID
        /// or GetMicrText.
        /// </summary>
        public event EventHandler TransportNewItem;

        /// <summary>
        /// Typed event; handlers get the _DRangerEvents_TransportSetItemOutputEvent object exactly
        /// as it was passed to RaiseOnTransportSetItemOutput.
        /// </summary>
        public event _DRangerEvents_TransportSetItemOutputEventHandler TransportSetItemOutput;

        public event _DRangerEvents_TransportItemInPocketEventHandler TransportItemInPocket;

        public event EventHandler TransportOverrideOptions;

        /// <summary>
        /// Typed event whose argument object is forwarded as-is; this layer attaches no meaning to
        /// its contents.
        /// </summary>
        public event _DRangerEvents_TransportPassthroughEventEventHandler TransportPassthroughEvent;

        public event EventHandler TransportTrackIsClear;

        /// <summary>
        /// Typed event; handlers receive a _DRangerEvents_TransportItemSuspendedEvent.
        /// </summary>
        public event _DRangerEvents_TransportItemSuspendedEventHandler TransportItemSuspended;

        /// <summary>
        /// Typed event; handlers receive a _DRangerEvents_TransportReadyToSetEndorsementEvent. It
        /// is the last public event, and RaiseOnTransportReadyToSetEndorsement is its only raiser
        /// in this class.
        /// </summary>
        public event _DRangerEvents_TransportReadyToSetEndorsementEventHandler TransportReadyToSetEndorsement;
                  
         
 
        /// <summary>
        /// Each RaiseOn* method has the same shape. It is internal, so only code inside this
        /// assembly can fire the public event, not the hosting application. Sender and argument are
        /// passed through untouched, so handlers see whatever sender the caller supplies, which
        /// need not be this control.
        /// </summary>
        internal void RaiseOnTransportNewState(object sender, _DRangerEvents_TransportNewStateEvent e)
        {
            // The null test is needed because invoking an event with no subscribers throws
            // NullReferenceException. When handlers exist, they run synchronously on the calling
            // thread in subscription order, and an exception from any of them propagates back to
            // the caller of this method.
            if (TransportNewState!= null)
                TransportNewState(sender, e);
        }
 
        /// <summary>
        /// Same shape as RaiseOnTransportNewState, but with plain EventArgs. Any EventArgs instance
        /// the caller passes, including EventArgs.Empty, reaches handlers unchanged.
        /// </summary>
        internal void RaiseOnTransportIsDead(object sender, EventArgs e)
        {
            if (TransportIsDead != null)
                TransportIsDead(sender, e);
        }
 
        internal void RaiseOnTransportStartingUpState(object sender, EventArgs e)
        {
            if (TransportStartingUpState != null)
                TransportStartingUpState(sender, e);
        }
        
        /// <summary>
        /// e is handed on without being read or inspected here, so handlers get exactly the object
        /// the caller built.
        /// </summary>
        internal void RaiseOnTransportChangeOptionsState(object sender, _DRangerEvents_TransportChangeOptionsStateEvent e)
        {
            if (TransportChangeOptionsState != null)
                TransportChangeOptionsState(sender, e);
        }

        internal void RaiseOnTransportEnablingOptionsState(object sender, EventArgs e)
        {
            if (TransportEnablingOptionsState != null)
                TransportEnablingOptionsState(sender, e);
        }
        
        /// <summary>
        /// Forwards the typed ready-to-feed argument; when nobody has subscribed, the call does
        /// nothing and returns.
        /// </summary>
        internal void RaiseOnTransportReadyToFeedState(object sender, _DRangerEvents_TransportReadyToFeedStateEvent e)
        {
            if (TransportReadyToFeedState != null)
                TransportReadyToFeedState(sender, e);
        }

        /// <summary>
        /// With no subscribers this returns without effect. Otherwise handlers run before control
        /// returns to the caller.
        /// </summary>
        internal void RaiseOnTransportInExceptionState(object sender, EventArgs e)
        {
            if (TransportInExceptionState != null)
                TransportInExceptionState(sender, e);
        }

        internal void RaiseOnTransportExceptionComplete(object sender, EventArgs e)
        {
            if (TransportExceptionComplete != null)
                TransportExceptionComplete(sender, e);
        }

        internal void RaiseOnTransportFeedingState(object sender, EventArgs e)
        {
            if (TransportFeedingState != null)
                TransportFeedingState(sender, e);
        }

        /// <summary>
        /// Plain EventArgs pass-through; nothing here records that the transport is shutting down.
        /// </summary>
        internal void RaiseOnTransportShuttingDownState(object sender, EventArgs e)
        {
            if (TransportShuttingDownState != null)
                TransportShuttingDownState(sender, e);
        }

        internal void RaiseOnTransportShutDownState(object sender, EventArgs e)
        {
            if (TransportShutDownState != null)
                TransportShutDownState(sender, e);
        }

        /// <summary>
        /// Typed argument e goes straight to the handlers; this layer neither checks it for null
        /// nor reads its fields.
        /// </summary>
        internal void RaiseOnTransportFeedingStopped(object sender, _DRangerEvents_TransportFeedingStoppedEvent e)
        {
            if (TransportFeedingStopped != null)
                TransportFeedingStopped(sender, e);
        }

        internal void RaiseOnTransportNewItem(object sender, EventArgs e)
        {
            if (TransportNewItem != null)
                TransportNewItem(sender, e);
        }

        /// <summary>
        /// Forwards the typed set-item-output argument; this layer does not act on it in any way.
        /// </summary>
        internal void RaiseOnTransportSetItemOutput(object sender,  _DRangerEvents_TransportSetItemOutputEvent e)
        {
            if (TransportSetItemOutput != null)
                TransportSetItemOutput(sender, e);
        }

        /// <summary>
        /// Typed pass-through; a null e would still be delivered to handlers, since only the
        /// delegate is tested.
        /// </summary>
        internal void RaiseOnTransportItemInPocket(object sender, _DRangerEvents_TransportItemInPocketEvent e)
        {
            if (TransportItemInPocket != null)
                TransportItemInPocket(sender, e);
        }

        internal void RaiseOnTransportOverrideOptions(object sender, EventArgs e)
        {
            if (TransportOverrideOptions != null)
                TransportOverrideOptions(sender, e);
        }

        /// <summary>
        /// Forwards the typed passthrough argument; the object handlers receive is the one passed
        /// in.
        /// </summary>
        internal void RaiseOnTransportPassthroughEvent(object sender, _DRangerEvents_TransportPassthroughEventEvent e)
        {
            if (TransportPassthroughEvent != null)
                TransportPassthroughEvent(sender, e);
        }

        internal void RaiseOnTransportTrackIsClear(object sender, EventArgs e)
        {
            if (TransportTrackIsClear != null)
                TransportTrackIsClear(sender, e);
        }

        /// <summary>
        /// Typed pass-through for item-suspended notifications; the method itself does not call
        /// SuspendItem or ContinueItem.
        /// </summary>
        internal void RaiseOnTransportItemSuspended(object sender, _DRangerEvents_TransportItemSuspendedEvent e)
        {
            if (TransportItemSuspended != null)
                TransportItemSuspended(sender, e);
        }

        /// <summary>
        /// Last raiser; same null test and pass-through as the others.
        /// </summary>
        internal void RaiseOnTransportReadyToSetEndorsement(object sender,  _DRangerEvents_TransportReadyToSetEndorsementEvent e)
        {
            if (TransportReadyToSetEndorsement != null)
                TransportReadyToSetEndorsement(sender, e);
        }
        
        #endregion

        #region Method Wrappers
		
		
		///<summary>
		///See RANGERLib._DRanger.PMGetAccountField
		///</summary>
		public virtual System.String PMGetAccountField()
 		{
		      // Every wrapper in this region starts with this guard. Without an attached COM
		      // object, the call fails fast with InvalidActiveXStateException. The exception
		      // carries the method name and MethodInvoke, so the message says which call came too
		      // early. The wrappers are virtual, so a subclass can replace them, but an override
		      // that drops the guard must not use ocx while it is null.
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("PMGetAccountField", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Strings come back from the COM object unchanged. This layer does no trimming,
		      // parsing or null substitution, so a null or empty result reaches the caller as it
		      // is.
		      System.String tempResult =ocx.PMGetAccountField();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.PMGetRoutingField
		///</summary>
		public virtual System.String PMGetRoutingField()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("PMGetRoutingField", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Same forwarding as PMGetAccountField. The value is produced entirely by the COM
		      // object.
		      System.String tempResult =ocx.PMGetRoutingField();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.PMGetCheckNumberField
		///</summary>
		public virtual System.String PMGetCheckNumberField()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("PMGetCheckNumberField", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.PMGetCheckNumberField();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.PMGetPoorMicrFlag
		///</summary>
		public virtual bool PMGetPoorMicrFlag()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("PMGetPoorMicrFlag", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // The bool is the COM method's own result and is returned with no conversion here.
		      bool tempResult =ocx.PMGetPoorMicrFlag();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.PMGetOnUsField
		///</summary>
		public virtual System.String PMGetOnUsField()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("PMGetOnUsField", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Result passed back untouched; there are no caching layers, so each call asks the
		      // COM object again.
		      System.String tempResult =ocx.PMGetOnUsField();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.PMGetAuxOnUsField
		///</summary>
		public virtual System.String PMGetAuxOnUsField()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("PMGetAuxOnUsField", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.PMGetAuxOnUsField();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetEndorsementPosition
		///</summary>
		public virtual bool SetEndorsementPosition(int side, int position)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetEndorsementPosition", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // side and position are forwarded without range checks. Out-of-range values are
		      // judged by the COM object, and the returned bool is its verdict, not the wrapper's.
		      bool tempResult =ocx.SetEndorsementPosition(side, position);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetTransportInfoFileName
		///</summary>
		public virtual bool SetTransportInfoFileName(System.String pFileName)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetTransportInfoFileName", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // pFileName is passed as given, including null or an empty string; no path checks
		      // happen in this layer.
		      bool tempResult =ocx.SetTransportInfoFileName(pFileName);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SaveLogToFile
		///</summary>
		public virtual bool SaveLogToFile(System.String pFileName, int bClearLog)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SaveLogToFile", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // bClearLog is an int, not a bool, and is forwarded unchanged, so callers must
		      // supply whatever integer the COM method expects.
		      bool tempResult =ocx.SaveLogToFile(pFileName, bClearLog);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.AboutBox
		///</summary>
		public virtual void AboutBox()
 		{
		      // AboutBox has no return value. It is also the delegate registered in the
		      // constructor, so the same guard applies when AxHost shows the About box.
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("AboutBox", AxHost.ActiveXInvokeKind.MethodInvoke);

		        ocx.AboutBox();

		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.StartUp
		///</summary>
		public virtual bool StartUp()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("StartUp", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Returns the COM call's bool as is. The wrapper does not retry, wait, or raise any
		      // event itself; events arrive only through the sink connected in CreateSink.
		      bool tempResult =ocx.StartUp();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.ShutDown
		///</summary>
		public virtual bool ShutDown()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("ShutDown", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Like StartUp, a plain forward. The wrapper does not disconnect the sink or clear
		      // ocx afterwards.
		      bool tempResult =ocx.ShutDown();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetTransportState
		///</summary>
		public virtual int GetTransportState()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetTransportState", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // The state is a raw int from the COM object. No enum mapping or range check is
		      // applied here.
		      int tempResult =ocx.GetTransportState();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetTransportStateString
		///</summary>
		public virtual System.String GetTransportStateString()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetTransportStateString", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.GetTransportStateString();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.EnableOptions
		///</summary>
		public virtual bool EnableOptions()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("EnableOptions", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Forwarded as-is; any ordering requirement relative to StartUp or
		      // PrepareToChangeOptions is enforced, if at all, by the COM object.
		      bool tempResult =ocx.EnableOptions();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.StartFeeding
		///</summary>
		public virtual bool StartFeeding(int feedSource, int itemCount)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("StartFeeding", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // feedSource and itemCount go straight through. A zero, negative or very large count
		      // is accepted here and interpreted by the COM side.
		      bool tempResult =ocx.StartFeeding(feedSource, itemCount);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.StopFeeding
		///</summary>
		public virtual bool StopFeeding()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("StopFeeding", AxHost.ActiveXInvokeKind.MethodInvoke);

		      bool tempResult =ocx.StopFeeding();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetItemID
		///</summary>
		public virtual bool SetItemID(int iD)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetItemID", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // The ID is forwarded unchanged. GetItemID below reads the value held by the COM
		      // object, not a copy kept by this class.
		      bool tempResult =ocx.SetItemID(iD);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetItemID
		///</summary>
		public virtual int GetItemID()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetItemID", AxHost.ActiveXInvokeKind.MethodInvoke);

		      int tempResult =ocx.GetItemID();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetMicrText
		///</summary>
		public virtual System.String GetMicrText(int readerNumber)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetMicrText", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // readerNumber is not checked against any range in this layer.
		      System.String tempResult =ocx.GetMicrText(readerNumber);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetOcrText
		///</summary>
		public virtual System.String GetOcrText(int readerNumber)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetOcrText", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Same as GetMicrText: readerNumber goes through unchecked, and the string comes
		      // back unmodified.
		      System.String tempResult =ocx.GetOcrText(readerNumber);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetTargetLogicalPocket
		///</summary>
		public virtual bool SetTargetLogicalPocket(int pocket)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetTargetLogicalPocket", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // pocket is forwarded without validation; the bool result reports whether the COM
		      // object accepted it.
		      bool tempResult =ocx.SetTargetLogicalPocket(pocket);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetEncodeText
		///</summary>
		public virtual bool SetEncodeText(System.String text)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetEncodeText", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // text goes through verbatim; no length limit or character filtering is applied
		      // here.
		      bool tempResult =ocx.SetEncodeText(text);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetEncodeText
		///</summary>
		public virtual System.String GetEncodeText()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetEncodeText", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.GetEncodeText();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetEndorseText
		///</summary>
		public virtual bool SetEndorseText(int side, int lineNumber, System.String text)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetEndorseText", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Three arguments forwarded in order. side and lineNumber are both int, so swapping
		      // them still compiles, and the call order must match the COM signature.
		      bool tempResult =ocx.SetEndorseText(side, lineNumber, text);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetEndorseText
		///</summary>
		public virtual System.String GetEndorseText(int side, int lineNumber)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetEndorseText", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Reads back text for the given side and line; the indexes are not range-checked
		      // here.
		      System.String tempResult =ocx.GetEndorseText(side, lineNumber);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetTargetLogicalPocket
		///</summary>
		public virtual int GetTargetLogicalPocket()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetTargetLogicalPocket", AxHost.ActiveXInvokeKind.MethodInvoke);

		      int tempResult =ocx.GetTargetLogicalPocket();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetStampNumber
		///</summary>
		public virtual int GetStampNumber(int side)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetStampNumber", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // side is forwarded unchecked; the int result is whatever the COM object reports.
		      int tempResult =ocx.GetStampNumber(side);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetMicrofilmText
		///</summary>
		public virtual bool SetMicrofilmText(System.String text)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetMicrofilmText", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Text is passed unchanged; this class keeps no copy, so GetMicrofilmText asks the
		      // COM object.
		      bool tempResult =ocx.SetMicrofilmText(text);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetMicrofilmText
		///</summary>
		public virtual System.String GetMicrofilmText()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetMicrofilmText", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.GetMicrofilmText();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetMicrofilmBlipType
		///</summary>
		public virtual bool SetMicrofilmBlipType(int blipType)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetMicrofilmBlipType", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // blipType is an unconstrained int here; valid values are defined by the COM side.
		      bool tempResult =ocx.SetMicrofilmBlipType(blipType);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetMicrofilmBlipType
		///</summary>
		public virtual int GetMicrofilmBlipType()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetMicrofilmBlipType", AxHost.ActiveXInvokeKind.MethodInvoke);

		      int tempResult =ocx.GetMicrofilmBlipType();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetImageFileSetItemText
		///</summary>
		public virtual bool SetImageFileSetItemText(System.String text)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetImageFileSetItemText", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Passed through as given; empty text is not rejected in this layer.
		      bool tempResult =ocx.SetImageFileSetItemText(text);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetImageFileSetItemText
		///</summary>
		public virtual System.String GetImageFileSetItemText()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetImageFileSetItemText", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.GetImageFileSetItemText();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetImageFileSetHeaderText
		///</summary>
		public virtual bool SetImageFileSetHeaderText(System.String text)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetImageFileSetHeaderText", AxHost.ActiveXInvokeKind.MethodInvoke);

		      bool tempResult =ocx.SetImageFileSetHeaderText(text);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetImageFileSetHeaderText
		///</summary>
		public virtual System.String GetImageFileSetHeaderText()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetImageFileSetHeaderText", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.GetImageFileSetHeaderText();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetImageFileSetDirectory
		///</summary>
		public virtual bool SetImageFileSetDirectory(System.String directory)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetImageFileSetDirectory", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // directory is forwarded without any existence or format check.
		      bool tempResult =ocx.SetImageFileSetDirectory(directory);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetImageFileSetDirectory
		///</summary>
		public virtual System.String GetImageFileSetDirectory()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetImageFileSetDirectory", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.GetImageFileSetDirectory();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetImageFileSetName
		///</summary>
		public virtual bool SetImageFileSetName(System.String name)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetImageFileSetName", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // name is passed unchanged; the bool result is the COM object's response.
		      bool tempResult =ocx.SetImageFileSetName(name);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetImageFileSetName
		///</summary>
		public virtual System.String GetImageFileSetName()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetImageFileSetName", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.GetImageFileSetName();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetPassthroughProperty
		///</summary>
		public virtual System.String GetPassthroughProperty(System.String propertyString)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetPassthroughProperty", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // propertyString is forwarded verbatim; this layer neither parses it nor checks its
		      // format.
		      System.String tempResult =ocx.GetPassthroughProperty(propertyString);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetPassthroughProperty
		///</summary>
		public virtual bool SetPassthroughProperty(System.String propertyString, System.String value)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetPassthroughProperty", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Both strings are forwarded unchanged. A null value is not replaced with an empty
		      // string here.
		      bool tempResult =ocx.SetPassthroughProperty(propertyString, value);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.CallPassthroughMethod
		///</summary>
		public virtual System.String CallPassthroughMethod(System.String methodString)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("CallPassthroughMethod", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // methodString goes through verbatim, and the string the COM object returns is
		      // handed back without interpretation.
		      System.String tempResult =ocx.CallPassthroughMethod(methodString);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.WriteLogDebugMessage
		///</summary>
		public virtual bool WriteLogDebugMessage(System.String text)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("WriteLogDebugMessage", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Forwarded as-is; the bool result comes from the COM object.
		      bool tempResult =ocx.WriteLogDebugMessage(text);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.WriteLogErrorMessage
		///</summary>
		public virtual bool WriteLogErrorMessage(System.String text)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("WriteLogErrorMessage", AxHost.ActiveXInvokeKind.MethodInvoke);

		      bool tempResult =ocx.WriteLogErrorMessage(text);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetTransportInfo
		///</summary>
		public virtual System.String GetTransportInfo(System.String sectionName, System.String valueName)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetTransportInfo", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Both names are passed to the COM object unchanged; an empty or null name is not
		      // rejected here.
		      System.String tempResult =ocx.GetTransportInfo(sectionName, valueName);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetGenericOptionFileName
		///</summary>
		public virtual bool SetGenericOptionFileName(System.String fileName)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetGenericOptionFileName", AxHost.ActiveXInvokeKind.MethodInvoke);

		      bool tempResult =ocx.SetGenericOptionFileName(fileName);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetGenericOption
		///</summary>
		public virtual bool SetGenericOption(System.String sectionName, System.String valueName, System.String value)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetGenericOption", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // The three strings are forwarded in order. Since all three are strings, mixing them
		      // up still compiles, so argument order matters.
		      bool tempResult =ocx.SetGenericOption(sectionName, valueName, value);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetGenericOption
		///</summary>
		public virtual System.String GetGenericOption(System.String sectionName, System.String valueName)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetGenericOption", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.GetGenericOption(sectionName, valueName);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetGenericOptionFileName
		///</summary>
		public virtual System.String GetGenericOptionFileName()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetGenericOptionFileName", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.GetGenericOptionFileName();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetDriverOption
		///</summary>
		public virtual bool SetDriverOption(System.String sectionName, System.String valueName, System.String value)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetDriverOption", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Same three-string shape as SetGenericOption, but routed to a different COM method;
		      // the two are not interchangeable.
		      bool tempResult =ocx.SetDriverOption(sectionName, valueName, value);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetDriverOption
		///</summary>
		public virtual System.String GetDriverOption(System.String sectionName, System.String valueName)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetDriverOption", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.GetDriverOption(sectionName, valueName);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetDriverOptionFileName
		///</summary>
		public virtual bool SetDriverOptionFileName(System.String fileName)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetDriverOptionFileName", AxHost.ActiveXInvokeKind.MethodInvoke);

		      bool tempResult =ocx.SetDriverOptionFileName(fileName);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetDriverOptionFileName
		///</summary>
		public virtual System.String GetDriverOptionFileName()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetDriverOptionFileName", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.GetDriverOptionFileName();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetFeedMode
		///</summary>
		public virtual bool SetFeedMode(int mode)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetFeedMode", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // mode is an unconstrained int here; valid values and the bool result both come from
		      // the COM object.
		      bool tempResult =ocx.SetFeedMode(mode);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetFeedMode
		///</summary>
		public virtual int GetFeedMode()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetFeedMode", AxHost.ActiveXInvokeKind.MethodInvoke);

		      int tempResult =ocx.GetFeedMode();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SuspendItem
		///</summary>
		public virtual bool SuspendItem()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SuspendItem", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // A plain forward; any resulting item-suspended notification would come through the
		      // sink, not from this method.
		      bool tempResult =ocx.SuspendItem();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.ContinueItem
		///</summary>
		public virtual bool ContinueItem()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("ContinueItem", AxHost.ActiveXInvokeKind.MethodInvoke);

		      bool tempResult =ocx.ContinueItem();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetItemFeedSource
		///</summary>
		public virtual int GetItemFeedSource()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetItemFeedSource", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Raw int from the COM object, returned with no mapping.
		      int tempResult =ocx.GetItemFeedSource();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.PrepareToChangeOptions
		///</summary>
		public virtual bool PrepareToChangeOptions()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("PrepareToChangeOptions", AxHost.ActiveXInvokeKind.MethodInvoke);

		      bool tempResult =ocx.PrepareToChangeOptions();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetFinalPhysicalPocket
		///</summary>
		public virtual int GetFinalPhysicalPocket()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetFinalPhysicalPocket", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // The int result is the COM object's value, returned with no mapping.
		      int tempResult =ocx.GetFinalPhysicalPocket();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetRecoveryDisplayCodeLine
		///</summary>
		public virtual bool SetRecoveryDisplayCodeLine(System.String codeLine)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetRecoveryDisplayCodeLine", AxHost.ActiveXInvokeKind.MethodInvoke);

		      bool tempResult =ocx.SetRecoveryDisplayCodeLine(codeLine);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetItemState
		///</summary>
		public virtual int GetItemState()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetItemState", AxHost.ActiveXInvokeKind.MethodInvoke);

		      int tempResult =ocx.GetItemState();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetItemReference
		///</summary>
		public virtual bool SetItemReference(int value)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetItemReference", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // value is forwarded unchanged. GetItemReference reads it back from the COM object
		      // rather than from a field here.
		      bool tempResult =ocx.SetItemReference(value);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetItemReference
		///</summary>
		public virtual int GetItemReference()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetItemReference", AxHost.ActiveXInvokeKind.MethodInvoke);

		      int tempResult =ocx.GetItemReference();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.EnableLogging
		///</summary>
		public virtual bool EnableLogging(int enable)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("EnableLogging", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // enable is an int rather than a bool and goes through unchanged.
		      bool tempResult =ocx.EnableLogging(enable);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.ClearTrack
		///</summary>
		public virtual bool ClearTrack()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("ClearTrack", AxHost.ActiveXInvokeKind.MethodInvoke);

		      bool tempResult =ocx.ClearTrack();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetStampNumber
		///</summary>
		public virtual bool SetStampNumber(int sideNumber, int stampNumber, int position)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetStampNumber", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Three ints forwarded in order. Because all are int, a swapped argument still
		      // compiles, so the order must match the COM method.
		      bool tempResult =ocx.SetStampNumber(sideNumber, stampNumber, position);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetImageAddress
		///</summary>
		public virtual int GetImageAddress(int side, int colorType)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetImageAddress", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // The int result is returned as-is. This layer does not interpret it or read any
		      // memory with it.
		      int tempResult =ocx.GetImageAddress(side, colorType);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetImageByteCount
		///</summary>
		public virtual int GetImageByteCount(int side, int colorType)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetImageByteCount", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // side and colorType are forwarded unchecked; the count is whatever the COM object
		      // reports.
		      int tempResult =ocx.GetImageByteCount(side, colorType);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetHandlingException
		///</summary>
		public virtual bool GetHandlingException()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetHandlingException", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Returns the COM bool directly, with no caching of exception state.
		      bool tempResult =ocx.GetHandlingException();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetExceptionType
		///</summary>
		public virtual int GetExceptionType()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetExceptionType", AxHost.ActiveXInvokeKind.MethodInvoke);

		      int tempResult =ocx.GetExceptionType();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetExceptionDevice
		///</summary>
		public virtual int GetExceptionDevice()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetExceptionDevice", AxHost.ActiveXInvokeKind.MethodInvoke);

		      int tempResult =ocx.GetExceptionDevice();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetFixedEndorseText
		///</summary>
		public virtual bool SetFixedEndorseText(int side, int lineNumber, System.String text)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetFixedEndorseText", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Same argument shape as SetEndorseText but a distinct COM method; the two are not
		      // aliases in this class.
		      bool tempResult =ocx.SetFixedEndorseText(side, lineNumber, text);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.RemoveItem
		///</summary>
		public virtual bool RemoveItem()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("RemoveItem", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Forwards the call; the bool result is the COM object's own.
		      bool tempResult =ocx.RemoveItem();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetTransportID
		///</summary>
		public virtual int GetTransportID()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetTransportID", AxHost.ActiveXInvokeKind.MethodInvoke);

		      int tempResult =ocx.GetTransportID();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.IQASetDocType
		///</summary>
		public virtual bool IQASetDocType(System.String typeName)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("IQASetDocType", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // typeName passes through verbatim; no lookup or validation is done here.
		      bool tempResult =ocx.IQASetDocType(typeName);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.IQAAnyTestFailed
		///</summary>
		public virtual int IQAAnyTestFailed()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("IQAAnyTestFailed", AxHost.ActiveXInvokeKind.MethodInvoke);

		      int tempResult =ocx.IQAAnyTestFailed();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.IQAGetTestResultValue
		///</summary>
		public virtual int IQAGetTestResultValue(int side, int color, int testID, int resultID)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("IQAGetTestResultValue", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Four ints are forwarded in order. A transposed argument compiles without
		      // complaint, so the order must match the COM signature exactly.
		      int tempResult =ocx.IQAGetTestResultValue(side, color, testID, resultID);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.IQAGetTestFailureCount
		///</summary>
		public virtual int IQAGetTestFailureCount(int side, int color, int testID)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("IQAGetTestFailureCount", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Three ints forwarded unchecked; a count of zero is returned like any other value.
		      int tempResult =ocx.IQAGetTestFailureCount(side, color, testID);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.IQAGetTestFailureID
		///</summary>
		public virtual int IQAGetTestFailureID(int side, int color, int testID, int failureNumber)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("IQAGetTestFailureID", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // failureNumber is passed without any bound check against IQAGetTestFailureCount;
		      // the COM object decides what an out-of-range index yields.
		      int tempResult =ocx.IQAGetTestFailureID(side, color, testID, failureNumber);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.IQAGetTestFailureText
		///</summary>
		public virtual System.String IQAGetTestFailureText(int side, int color, int testID, int failureNumber)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("IQAGetTestFailureText", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Same four-int argument order as IQAGetTestFailureID; the returned string is not
		      // altered.
		      System.String tempResult =ocx.IQAGetTestFailureText(side, color, testID, failureNumber);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.IQAGetTestTime
		///</summary>
		public virtual int IQAGetTestTime(int side, int color, int testID)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("IQAGetTestTime", AxHost.ActiveXInvokeKind.MethodInvoke);

		      int tempResult =ocx.IQAGetTestTime(side, color, testID);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetImageBase64
		///</summary>
		public virtual System.String GetImageBase64(int side, int colorType)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetImageBase64", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // The string is returned unchanged, and any decoding into bytes is left to the
		      // caller.
		      System.String tempResult =ocx.GetImageBase64(side, colorType);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SaveImageToFile
		///</summary>
		public virtual bool SaveImageToFile(int side, int colorType, System.String fileName)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SaveImageToFile", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // fileName is forwarded without path checks; whether the file is written is reported
		      // only by the bool result.
		      bool tempResult =ocx.SaveImageToFile(side, colorType, fileName);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetVersion
		///</summary>
		public virtual System.String GetVersion()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetVersion", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.GetVersion();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.SetImageFileSetItemBinData
		///</summary>
		public virtual bool SetImageFileSetItemBinData(object binData)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("SetImageFileSetItemBinData", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // binData is typed object and handed to the COM method with no conversion in this
		      // layer, so its runtime type must be one the COM side accepts.
		      bool tempResult =ocx.SetImageFileSetItemBinData(binData);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.GetImageFileSetItemBinData
		///</summary>
		public virtual object GetImageFileSetItemBinData()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("GetImageFileSetItemBinData", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // The result is an untyped object, and callers have to cast it to whatever type the
		      // COM side returned.
		      object tempResult =ocx.GetImageFileSetItemBinData();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.PMGetCookedMicr
		///</summary>
		public virtual System.String PMGetCookedMicr()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("PMGetCookedMicr", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.PMGetCookedMicr();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.PMGetRawOcr
		///</summary>
		public virtual System.String PMGetRawOcr()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("PMGetRawOcr", AxHost.ActiveXInvokeKind.MethodInvoke);

		      System.String tempResult =ocx.PMGetRawOcr();

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.PMGetCookedMicrSource
		///</summary>
		public virtual int PMGetCookedMicrSource(int index)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("PMGetCookedMicrSource", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // index is forwarded without a range check; the meaning of the returned int is
		      // defined by the COM object.
		      int tempResult =ocx.PMGetCookedMicrSource(index);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.PMGetPixelLocation
		///</summary>
		public virtual int PMGetPixelLocation(int index)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("PMGetPixelLocation", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // Same index-based pattern as PMGetCookedMicrSource; index goes through unchecked.
		      int tempResult =ocx.PMGetPixelLocation(index);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.PMGetConfidence
		///</summary>
		public virtual int PMGetConfidence(int index)
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("PMGetConfidence", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // index passes through unchanged, and the int returns unchanged.
		      int tempResult =ocx.PMGetConfidence(index);

		      return tempResult;
		}	
		
		
		///<summary>
		///See RANGERLib._DRanger.PMGetAmountField
		///</summary>
		public virtual System.String PMGetAmountField()
 		{
		      if (ocx == null) 
	           throw new AxHost.InvalidActiveXStateException("PMGetAmountField", AxHost.ActiveXInvokeKind.MethodInvoke);

		      // The last wrapper, following the same guard-and-forward pattern; the string is
		      // returned unchanged.
		      System.String tempResult =ocx.PMGetAmountField();

		      return tempResult;
		}	
		#endregion
	}
	

}
