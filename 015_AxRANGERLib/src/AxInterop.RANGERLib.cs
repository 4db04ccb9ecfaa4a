/*
 * Turns events raised by the RANGER COM control into .NET-style events on an AxRanger wrapper. The
 * COM source calls methods on AxRangerEventMulticaster, which implements the _DRangerEvents sink
 * interface. Each of those methods packs its arguments into one of the argument classes below, or
 * into a plain EventArgs when the event carries no data. It then forwards the result to a RaiseOn
 * method of the parent AxRanger, passing the parent as sender. The delegate types give handler
 * signatures for the events that carry arguments, and the multicaster's only state is its parent
 * reference.
 */
namespace AxRANGERLib
{
	#region event classes

	/// <summary>
	/// Arguments for a transport state change. Unlike the other state events, this one carries both
	/// the state being entered and the state being left.
	/// </summary>
	public class _DRangerEvents_TransportNewStateEvent
	{
		/// <summary>
		/// These are public writable fields rather than properties, so handlers read and write the
		/// values directly. The multicaster copies values in only at construction.
		/// </summary>
		public int currentState;
		public int previousState;

		public _DRangerEvents_TransportNewStateEvent(int currentState, int previousState)
		{
			this.currentState = currentState;
			this.previousState = previousState;
		}
	}

	public class _DRangerEvents_TransportChangeOptionsStateEvent
	{
		public int previousState;

		public _DRangerEvents_TransportChangeOptionsStateEvent(int previousState)
		{
			this.previousState = previousState;
		}
	}

	public class _DRangerEvents_TransportReadyToFeedStateEvent
	{
		public int previousState;

		public _DRangerEvents_TransportReadyToFeedStateEvent(int previousState)
		{
			this.previousState = previousState;
		}
	}

	/// <summary>
	/// Reports how far feeding got when it stopped. The reason, itemsFed and itemsRequested values
	/// are passed through unchanged, so comparing them is left to handlers.
	/// </summary>
	public class _DRangerEvents_TransportFeedingStoppedEvent
	{
		public int reason;
		public int itemsFed;
		public int itemsRequested;

		public _DRangerEvents_TransportFeedingStoppedEvent(int reason, int itemsFed, int itemsRequested)
		{
			this.reason = reason;
			this.itemsFed = itemsFed;
			this.itemsRequested = itemsRequested;
		}
	}

	public class _DRangerEvents_TransportSetItemOutputEvent
	{
		public int itemId;

		public _DRangerEvents_TransportSetItemOutputEvent(int itemId)
		{
			this.itemId = itemId;
		}
	}

	public class _DRangerEvents_TransportItemInPocketEvent
	{
		public int itemId;

		public _DRangerEvents_TransportItemInPocketEvent(int itemId)
		{
			this.itemId = itemId;
		}
	}

	/// <summary>
	/// cancelDefaultResponse is an int rather than a bool because it mirrors the COM ref int
	/// parameter. It is the only field in any argument class that the multicaster reads back after
	/// raising the event.
	/// </summary>
	public class _DRangerEvents_TransportPassthroughEventEvent
	{
		public string eventName;
		public string args;
		public int cancelDefaultResponse;

		public _DRangerEvents_TransportPassthroughEventEvent(string eventName, string args, int cancelDefaultResponse)
		{
			this.eventName = eventName;
			this.args = args;
			this.cancelDefaultResponse = cancelDefaultResponse;
		}
	}

	public class _DRangerEvents_TransportItemSuspendedEvent
	{
		public int itemId;

		public _DRangerEvents_TransportItemSuspendedEvent(int itemId)
		{
			this.itemId = itemId;
		}
	}

	public class _DRangerEvents_TransportReadyToSetEndorsementEvent
	{
		public int sideNumber;
		public int endorseMode;

		public _DRangerEvents_TransportReadyToSetEndorsementEvent(int sideNumber, int endorseMode)
		{
			this.sideNumber = sideNumber;
			this.endorseMode = endorseMode;
		}
	}
	#endregion

	#region Event multicaster class

	/// <summary>
	/// ClassInterfaceType.None stops the runtime from generating a class interface, so COM reaches
	/// this object only through the _DRangerEvents interface it implements.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class AxRangerEventMulticaster : RANGERLib._DRangerEvents
	{
		/// <summary>
		/// The wrapper control whose RaiseOn methods receive every event. It is set once in the
		/// constructor and used as both the call target and the sender.
		/// </summary>
		private AxRANGERLib.AxRanger parent;

		/// <summary>
		/// Parent must be non-null, because every sink method dereferences it without a check. A
		/// null parent would throw NullReferenceException inside the COM callback rather than here.
		/// </summary>
		public AxRangerEventMulticaster(AxRANGERLib.AxRanger parent)
		{
			this.parent = parent;
		}

		/// <summary>
		/// The sink methods are virtual, so a subclass can intercept a COM event before forwarding
		/// it, or instead of forwarding it.
		/// </summary>
		public virtual void TransportNewState(int currentState, int previousState)
		{
			_DRangerEvents_TransportNewStateEvent e = new _DRangerEvents_TransportNewStateEvent(currentState, previousState);
			parent.RaiseOnTransportNewState(parent, e);
		}

		/// <summary>
		/// Events with no data get a fresh EventArgs on each call rather than a typed argument
		/// object.
		/// </summary>
		public virtual void TransportIsDead()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnTransportIsDead(parent, e);
		}

		public virtual void TransportStartingUpState()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnTransportStartingUpState(parent, e);
		}

		public virtual void TransportChangeOptionsState(int previousState)
		{
			_DRangerEvents_TransportChangeOptionsStateEvent e = new _DRangerEvents_TransportChangeOptionsStateEvent(previousState);
			parent.RaiseOnTransportChangeOptionsState(parent, e);
		}

		public virtual void TransportEnablingOptionsState()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnTransportEnablingOptionsState(parent, e);
		}

		public virtual void TransportReadyToFeedState(int previousState)
		{
			_DRangerEvents_TransportReadyToFeedStateEvent e = new _DRangerEvents_TransportReadyToFeedStateEvent(previousState);
			parent.RaiseOnTransportReadyToFeedState(parent, e);
		}

		public virtual void TransportInExceptionState()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnTransportInExceptionState(parent, e);
		}

		public virtual void TransportExceptionComplete()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnTransportExceptionComplete(parent, e);
		}

		public virtual void TransportFeedingState()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnTransportFeedingState(parent, e);
		}

		public virtual void TransportShuttingDownState()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnTransportShuttingDownState(parent, e);
		}

		public virtual void TransportShutDownState()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnTransportShutDownState(parent, e);
		}

		/// <summary>
		/// All three values arrive from COM as plain ints and are stored without validation or
		/// range checks.
		/// </summary>
		public virtual void TransportFeedingStopped(int reason, int itemsFed, int itemsRequested)
		{
			_DRangerEvents_TransportFeedingStoppedEvent e = new _DRangerEvents_TransportFeedingStoppedEvent(reason, itemsFed, itemsRequested);
			parent.RaiseOnTransportFeedingStopped(parent, e);
		}

		public virtual void TransportNewItem()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnTransportNewItem(parent, e);
		}

		public virtual void TransportSetItemOutput(int itemId)
		{
			_DRangerEvents_TransportSetItemOutputEvent e = new _DRangerEvents_TransportSetItemOutputEvent(itemId);
			parent.RaiseOnTransportSetItemOutput(parent, e);
		}

		public virtual void TransportItemInPocket(int itemId)
		{
			_DRangerEvents_TransportItemInPocketEvent e = new _DRangerEvents_TransportItemInPocketEvent(itemId);
			parent.RaiseOnTransportItemInPocket(parent, e);
		}

		public virtual void TransportOverrideOptions()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnTransportOverrideOptions(parent, e);
		}

		/// <summary>
		/// This is the only event whose handlers can answer the COM source. The incoming ref value
		/// is copied into e, handlers may overwrite e.cancelDefaultResponse, and the resulting
		/// value is then written back to the ref parameter.
		/// </summary>
		public virtual void TransportPassthroughEvent(string eventName, string args, ref int cancelDefaultResponse)
		{
			_DRangerEvents_TransportPassthroughEventEvent e = new _DRangerEvents_TransportPassthroughEventEvent(eventName, args, cancelDefaultResponse);
			parent.RaiseOnTransportPassthroughEvent(parent, e);
			// Without this copy-back, a handler's change would never reach the COM caller. For
			// example, if the caller passes 0 and a handler sets the field to 1, the caller
			// receives 1.
			cancelDefaultResponse = e.cancelDefaultResponse;
		}

		public virtual void TransportTrackIsClear()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnTransportTrackIsClear(parent, e);
		}

		public virtual void TransportItemSuspended(int itemId)
		{
			_DRangerEvents_TransportItemSuspendedEvent e = new _DRangerEvents_TransportItemSuspendedEvent(itemId);
			parent.RaiseOnTransportItemSuspended(parent, e);
		}

		/// <summary>
		/// sideNumber and endorseMode are forwarded as received, and their meaning is defined by
		/// the COM control rather than by this code.
		/// </summary>
		public virtual void TransportReadyToSetEndorsement(int sideNumber, int endorseMode)
		{
			_DRangerEvents_TransportReadyToSetEndorsementEvent e = new _DRangerEvents_TransportReadyToSetEndorsementEvent(sideNumber, endorseMode);
			parent.RaiseOnTransportReadyToSetEndorsement(parent, e);
		}
	}
	#endregion

	#region Event delegates

	/// <summary>
	/// Handler signatures for the nine events that carry arguments, one per argument class above.
	/// Events with no data have no delegate here and use EventArgs.
	/// </summary>
	public delegate void _DRangerEvents_TransportChangeOptionsStateEventHandler(object sender, _DRangerEvents_TransportChangeOptionsStateEvent e);

	public delegate void _DRangerEvents_TransportFeedingStoppedEventHandler(object sender, _DRangerEvents_TransportFeedingStoppedEvent e);

	public delegate void _DRangerEvents_TransportItemInPocketEventHandler(object sender, _DRangerEvents_TransportItemInPocketEvent e);

	public delegate void _DRangerEvents_TransportItemSuspendedEventHandler(object sender, _DRangerEvents_TransportItemSuspendedEvent e);

	public delegate void _DRangerEvents_TransportNewStateEventHandler(object sender, _DRangerEvents_TransportNewStateEvent e);

	public delegate void _DRangerEvents_TransportPassthroughEventEventHandler(object sender, _DRangerEvents_TransportPassthroughEventEvent e);

	public delegate void _DRangerEvents_TransportReadyToFeedStateEventHandler(object sender, _DRangerEvents_TransportReadyToFeedStateEvent e);

	public delegate void _DRangerEvents_TransportReadyToSetEndorsementEventHandler(object sender, _DRangerEvents_TransportReadyToSetEndorsementEvent e);

	public delegate void _DRangerEvents_TransportSetItemOutputEventHandler(object sender, _DRangerEvents_TransportSetItemOutputEvent e);
	#endregion
}
