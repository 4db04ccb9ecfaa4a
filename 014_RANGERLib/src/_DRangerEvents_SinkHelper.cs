/*
 * Receives callbacks through the _DRangerEvents interface and hands each one to a matching
 * delegate field. Each interface method reads only its own field. If a delegate is set, the method
 * invokes it with the arguments it got. If the field is null, the call returns without doing
 * anything. Only code in the same assembly can create an instance, and that code is left to fill
 * in the delegates and the cookie. No call order is needed within this class, since the methods
 * share no state.
 */
using System.Runtime.InteropServices;
namespace RANGERLib
{
	/// <summary>
	/// FHidden marks the type as hidden in a type library. ClassInterfaceType.None stops a class
	/// interface from being generated, so COM clients reach the object only through _DRangerEvents.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _DRangerEvents_SinkHelper : _DRangerEvents
	{
		/// <summary>
		/// Twenty public delegate fields follow, one per interface method. Each is read fresh on
		/// every call, so assigning or clearing a field between events takes effect with the next
		/// event.
		/// </summary>
		public _DRangerEvents_TransportNewStateEventHandler m_TransportNewStateDelegate;

		public _DRangerEvents_TransportIsDeadEventHandler m_TransportIsDeadDelegate;

		public _DRangerEvents_TransportStartingUpStateEventHandler m_TransportStartingUpStateDelegate;

		public _DRangerEvents_TransportChangeOptionsStateEventHandler m_TransportChangeOptionsStateDelegate;

		public _DRangerEvents_TransportEnablingOptionsStateEventHandler m_TransportEnablingOptionsStateDelegate;

		public _DRangerEvents_TransportReadyToFeedStateEventHandler m_TransportReadyToFeedStateDelegate;

		public _DRangerEvents_TransportInExceptionStateEventHandler m_TransportInExceptionStateDelegate;

		public _DRangerEvents_TransportExceptionCompleteEventHandler m_TransportExceptionCompleteDelegate;

		public _DRangerEvents_TransportFeedingStateEventHandler m_TransportFeedingStateDelegate;

		public _DRangerEvents_TransportShuttingDownStateEventHandler m_TransportShuttingDownStateDelegate;

		public _DRangerEvents_TransportShutDownStateEventHandler m_TransportShutDownStateDelegate;

		public _DRangerEvents_TransportFeedingStoppedEventHandler m_TransportFeedingStoppedDelegate;

		public _DRangerEvents_TransportNewItemEventHandler m_TransportNewItemDelegate;

		public _DRangerEvents_TransportSetItemOutputEventHandler m_TransportSetItemOutputDelegate;

		public _DRangerEvents_TransportItemInPocketEventHandler m_TransportItemInPocketDelegate;

		public _DRangerEvents_TransportOverrideOptionsEventHandler m_TransportOverrideOptionsDelegate;

		public _DRangerEvents_TransportPassthroughEventEventHandler m_TransportPassthroughEventDelegate;

		public _DRangerEvents_TransportTrackIsClearEventHandler m_TransportTrackIsClearDelegate;

		public _DRangerEvents_TransportItemSuspendedEventHandler m_TransportItemSuspendedDelegate;

		public _DRangerEvents_TransportReadyToSetEndorsementEventHandler m_TransportReadyToSetEndorsementDelegate;

		/// <summary>
		/// The constructor sets this public int to zero, and no method in this class reads or
		/// changes it afterwards.
		/// </summary>
		public int m_dwCookie;

		/// <summary>
		/// Passes both ints through unchanged. If the delegate is multicast, its handlers run in
		/// order. An exception thrown by one of them skips the rest and leaves this method.
		/// </summary>
		public void TransportNewState(int a, int b)
		{
			if (m_TransportNewStateDelegate != null)
			{
				m_TransportNewStateDelegate(a, b);
				return;
			}
		}

		/// <summary>
		/// Events that carry no arguments invoke their delegate with none. The same null check
		/// means an unassigned handler simply drops the notification.
		/// </summary>
		public void TransportIsDead()
		{
			if (m_TransportIsDeadDelegate != null)
			{
				m_TransportIsDeadDelegate();
				return;
			}
		}

		public void TransportStartingUpState()
		{
			if (m_TransportStartingUpStateDelegate != null)
			{
				m_TransportStartingUpStateDelegate();
				return;
			}
		}

		public void TransportChangeOptionsState(int a)
		{
			if (m_TransportChangeOptionsStateDelegate != null)
			{
				m_TransportChangeOptionsStateDelegate(a);
				return;
			}
		}

		public void TransportEnablingOptionsState()
		{
			if (m_TransportEnablingOptionsStateDelegate != null)
			{
				m_TransportEnablingOptionsStateDelegate();
				return;
			}
		}

		public void TransportReadyToFeedState(int a)
		{
			if (m_TransportReadyToFeedStateDelegate != null)
			{
				m_TransportReadyToFeedStateDelegate(a);
				return;
			}
		}

		public void TransportInExceptionState()
		{
			if (m_TransportInExceptionStateDelegate != null)
			{
				m_TransportInExceptionStateDelegate();
				return;
			}
		}

		public void TransportExceptionComplete()
		{
			if (m_TransportExceptionCompleteDelegate != null)
			{
				m_TransportExceptionCompleteDelegate();
				return;
			}
		}

		public void TransportFeedingState()
		{
			if (m_TransportFeedingStateDelegate != null)
			{
				m_TransportFeedingStateDelegate();
				return;
			}
		}

		public void TransportShuttingDownState()
		{
			if (m_TransportShuttingDownStateDelegate != null)
			{
				m_TransportShuttingDownStateDelegate();
				return;
			}
		}

		public void TransportShutDownState()
		{
			if (m_TransportShutDownStateDelegate != null)
			{
				m_TransportShutDownStateDelegate();
				return;
			}
		}

		/// <summary>
		/// Hands the three ints to the handler in the order a, b, c, without checking or changing
		/// them here.
		/// </summary>
		public void TransportFeedingStopped(int a, int b, int c)
		{
			if (m_TransportFeedingStoppedDelegate != null)
			{
				m_TransportFeedingStoppedDelegate(a, b, c);
				return;
			}
		}

		public void TransportNewItem()
		{
			if (m_TransportNewItemDelegate != null)
			{
				m_TransportNewItemDelegate();
				return;
			}
		}

		public void TransportSetItemOutput(int a)
		{
			if (m_TransportSetItemOutputDelegate != null)
			{
				m_TransportSetItemOutputDelegate(a);
				return;
			}
		}

		public void TransportItemInPocket(int a)
		{
			if (m_TransportItemInPocketDelegate != null)
			{
				m_TransportItemInPocketDelegate(a);
				return;
			}
		}

		public void TransportOverrideOptions()
		{
			if (m_TransportOverrideOptionsDelegate != null)
			{
				m_TransportOverrideOptionsDelegate();
				return;
			}
		}

		/// <summary>
		/// c is passed by reference, so whatever the handler writes into it is what the caller sees
		/// after this method returns. With several handlers attached, each one sees the value left
		/// by the one before. With none attached, c keeps the value it came in with.
		/// </summary>
		public void TransportPassthroughEvent(string a, string b, ref int c)
		{
			if (m_TransportPassthroughEventDelegate != null)
			{
				m_TransportPassthroughEventDelegate(a, b, ref c);
				return;
			}
		}

		public void TransportTrackIsClear()
		{
			if (m_TransportTrackIsClearDelegate != null)
			{
				m_TransportTrackIsClearDelegate();
				return;
			}
		}

		public void TransportItemSuspended(int a)
		{
			if (m_TransportItemSuspendedDelegate != null)
			{
				m_TransportItemSuspendedDelegate(a);
				return;
			}
		}

		/// <summary>
		/// This is the last forwarding method, and it follows the same pattern: two ints in,
		/// nothing returned.
		/// </summary>
		public void TransportReadyToSetEndorsement(int a, int b)
		{
			if (m_TransportReadyToSetEndorsementDelegate != null)
			{
				m_TransportReadyToSetEndorsementDelegate(a, b);
				return;
			}
		}

		/// <summary>
		/// The constructor is internal, so instances come only from within this assembly. Every
		/// delegate starts null and the cookie starts at zero, so all twenty events are ignored
		/// until their fields are assigned.
		/// </summary>
		internal _DRangerEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_TransportNewStateDelegate = null;
			m_TransportIsDeadDelegate = null;
			m_TransportStartingUpStateDelegate = null;
			m_TransportChangeOptionsStateDelegate = null;
			m_TransportEnablingOptionsStateDelegate = null;
			m_TransportReadyToFeedStateDelegate = null;
			m_TransportInExceptionStateDelegate = null;
			m_TransportExceptionCompleteDelegate = null;
			m_TransportFeedingStateDelegate = null;
			m_TransportShuttingDownStateDelegate = null;
			m_TransportShutDownStateDelegate = null;
			m_TransportFeedingStoppedDelegate = null;
			m_TransportNewItemDelegate = null;
			m_TransportSetItemOutputDelegate = null;
			m_TransportItemInPocketDelegate = null;
			m_TransportOverrideOptionsDelegate = null;
			m_TransportPassthroughEventDelegate = null;
			m_TransportTrackIsClearDelegate = null;
			m_TransportItemSuspendedDelegate = null;
			m_TransportReadyToSetEndorsementDelegate = null;
		}
	}
}
