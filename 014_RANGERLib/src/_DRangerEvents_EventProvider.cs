/*
 * Turns each subscribe and unsubscribe call for the component's twenty events into COM connection
 * point calls, and turns off warning 1591 about public members lacking XML comments. The first
 * subscription gets the connection point from the container given to the constructor. Every
 * subscription then gets its own _DRangerEvents_SinkHelper, advised on that point, which carries
 * its cookie and the one delegate it serves. Unsubscribing unadvises the first helper holding an
 * equal delegate for that event. When that removal empties the shared list, the connection point
 * is released and both fields go back to null. Every accessor locks the instance while it works.
 */
#pragma warning disable 1591

namespace RANGERLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;
    
    /// <summary>
    ///The _DRangerEvents_EventProvider class allows clients to sink _DRangerEvents_Event COM connection points.
    ///It holds a collection of client sinks, each advised on the connection point.
    ///The methods and properties of this class are described by the _DRangerEvents_Event interface.
    ///To receive events, clients wire up event handlers as they would for any event.
    /// </summary>
    sealed internal partial class _DRangerEvents_EventProvider : _DRangerEvents_Event, IDisposable
    {
        /// <summary>
        /// Stored by the constructor and kept for the object's whole life. Init asks it for the
        /// connection point each time one is needed, which can happen more than once because the
        /// connection point is dropped after the last removal.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One _DRangerEvents_SinkHelper per live subscription, kept in the order they were added.
        /// It is null before the first add and again after the last removal, and always changes to
        /// or from null together with m_ConnectionPoint. A remove method that finds it null does
        /// nothing.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means no sink is attached. Every add method tests this field to decide whether Init
        /// must run first, and the remove methods release it and set it back to null when they take
        /// out the last helper.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Looks up the connection point for the event interface named by the byte array and starts
        /// a fresh, empty helper list. It runs only when m_ConnectionPoint is null, and the list is
        /// null in that state too, so replacing the list never discards a live helper. If the
        /// container field is null, the FindConnectionPoint call throws NullReferenceException. A
        /// failing HRESULT is raised as an exception by interop before either field is assigned, so
        /// both fields keep their earlier values.
        /// </summary>
        private void Init()
        {
            IConnectionPoint pCP = null;
            // The Guid(byte[]) constructor takes exactly sixteen bytes, laid out as
            // Guid.ToByteArray returns them. This value has to name the component's outgoing event
            // interface, or FindConnectionPoint fails.
            Guid tmp = new System.Guid(new byte[] {
                        0x94,
                        0x90,
                        0x5C,
                        0x1C,
                        0xA8,
                        5,
                        212,
                        0x11,
                        0x9A,
                        0xF9,
                        0,
                        0x10,
                        0x4B,
                        0x23,
                        0xE2,
                        0xB1});
            // The interface ID is passed by reference because that is how the interop signature is
            // declared, and tmp is a local, so nothing shared can change through this call.
            m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out pCP);
            m_ConnectionPoint = pCP;
            // The new list replaces the null left either before the first subscription or by the
            // last removal.
            m_aEventSinkHelpers = new ArrayList();
        }
        
        /// <summary>
        /// Subscribes one TransportNewState handler. Under the lock it connects lazily, builds a
        /// new helper, advises it on the component, then records the cookie and delegate on the
        /// helper and appends it to the list. The other nineteen add methods follow these same
        /// steps and differ only in which delegate field they fill.
        /// </summary>
        public void add_TransportNewState(_DRangerEvents_TransportNewStateEventHandler TransportNewStateDelegate)
        {
            // Every add and remove method locks this same instance, so changes to the list and the
            // connection point never interleave. Any outside code that locks on the provider
            // object competes for this same lock.
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                // Only the first subscription, or the first one after the last removal, reaches
                // Init. Later subscriptions of any event reuse the connection point that is
                // already held.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                // Each call creates a new helper, even when the same delegate is added again.
                // Adding handler h twice gives two helpers with two cookies, and h is then called
                // twice per event until it has been removed twice.
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                // Advise hands the helper to the component, which calls it when events fire, and
                // returns the cookie that identifies this one connection. If Advise throws, the
                // steps below never run and this helper is not recorded.
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                // Each remove method passes this stored cookie to Unadvise to detach exactly this
                // helper and no other.
                EventSinkHelper.m_dwCookie = cookie;
                // The remove methods pick out helpers by this field alone, after a null check. A
                // helper made for one event therefore never matches a remove call for a different
                // event.
                EventSinkHelper.m_TransportNewStateDelegate = TransportNewStateDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes one TransportNewState handler by scanning the list in add order for the
        /// first helper whose TransportNewState delegate equals the one given. That helper leaves
        /// the list and is unadvised, and the connection point is released if it was the last
        /// helper. If the list is null, or nothing matches, the call returns without effect. All
        /// nineteen other remove methods do the same with their own field.
        /// </summary>
        public void remove_TransportNewState(_DRangerEvents_TransportNewStateEventHandler TransportNewStateDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    // The count is read once before anything is removed. It sets the loop bound
                    // and also answers the question of whether this helper was the last one.
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        // Delegate Equals compares target and method, so a new delegate built from
                        // the same instance method on the same object still matches. Helpers made
                        // for other events keep this field null and are skipped by the null check.
                        if (((EventSinkHelper.m_TransportNewStateDelegate != null) 
                                    && EventSinkHelper.m_TransportNewStateDelegate.Equals(TransportNewStateDelegate)))
                        {
                            // The helper leaves the list before Unadvise is called, so the list no
                            // longer holds it even if Unadvise throws.
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // intCount is the size before this removal, so a value of 1 means the
                            // list is now empty. Suppose the list holds a TransportNewState helper
                            // and a TransportIsDead helper. Removing the first sees intCount 2 and
                            // keeps the connection. Removing the second later sees intCount 1 and
                            // releases it.
                            if ((intCount == 1))
                            {
                                // ReleaseComObject lowers the runtime callable wrapper's reference
                                // count. Nulling both fields puts the object back in its starting
                                // state, so the next add goes through Init and gets the connection
                                // point again from the stored container.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            // Leaving right away is needed because RemoveAt shifted every later
                            // item down one slot and intCount is now too big. Going on could skip
                            // an item or read past the end of the list. It also means one call
                            // removes at most one helper.
                            break;
                        }
                        // The index moves forward only when the current helper did not match,
                        // because a match always leaves the loop.
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportIsDead handler in the same way as add_TransportNewState. If one
        /// object subscribes to both events, the component holds two separate connections to it,
        /// one for each helper.
        /// </summary>
        public void add_TransportIsDead(_DRangerEvents_TransportIsDeadEventHandler TransportIsDeadDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                // Suppose a TransportNewState handler is already attached. Then m_ConnectionPoint
                // is set, this test fails, and the new helper joins the existing list without a
                // second lookup.
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                // Only the TransportIsDead field is set here, so the helper matches nothing but
                // remove_TransportIsDead.
                EventSinkHelper.m_TransportIsDeadDelegate = TransportIsDeadDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Detaches the first helper whose TransportIsDead delegate equals the argument. A handler
        /// that was only registered for another event, even with the same method, leaves the list
        /// unchanged because that helper's TransportIsDead field is null.
        /// </summary>
        public void remove_TransportIsDead(_DRangerEvents_TransportIsDeadEventHandler TransportIsDeadDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportIsDeadDelegate != null) 
                                    && EventSinkHelper.m_TransportIsDeadDelegate.Equals(TransportIsDeadDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // If other subscriptions of any event remain, intCount was above 1.
                            // The connection point stays held, and those helpers keep their own
                            // cookies and stay advised.
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportStartingUpState handler. Like every add method, it appends the
        /// helper at the end of the list, so the list order is the order of successful
        /// subscriptions across all events.
        /// </summary>
        public void add_TransportStartingUpState(_DRangerEvents_TransportStartingUpStateEventHandler TransportStartingUpStateDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                // The cookie is on the helper before the helper goes into the list. Because of the
                // lock, no remove call can see a listed helper that lacks its cookie.
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportStartingUpStateDelegate = TransportStartingUpStateDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportStartingUpState handler. If handler h was added twice, the list
        /// holds two helpers for it. One call removes the earlier one, and the later one stays
        /// advised until a second call removes it.
        /// </summary>
        public void remove_TransportStartingUpState(_DRangerEvents_TransportStartingUpStateEventHandler TransportStartingUpStateDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        // The cast cannot fail for items put in by the add methods, since they
                        // only ever add _DRangerEvents_SinkHelper objects.
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportStartingUpStateDelegate != null) 
                                    && EventSinkHelper.m_TransportStartingUpStateDelegate.Equals(TransportStartingUpStateDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportChangeOptionsState handler through the shared path: lazy Init, a
        /// new helper, Advise, then the cookie, the delegate and the list entry.
        /// </summary>
        public void add_TransportChangeOptionsState(_DRangerEvents_TransportChangeOptionsStateEventHandler TransportChangeOptionsStateDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                // Each Advise call makes a separate connection on the same connection point. With
                // three subscriptions, the component holds three sinks and three cookies.
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportChangeOptionsStateDelegate = TransportChangeOptionsStateDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportChangeOptionsState handler. A null argument matches nothing,
        /// because a stored delegate is never null at the point Equals is called and Equals(null)
        /// is false, so the list is left as it was.
        /// </summary>
        public void remove_TransportChangeOptionsState(_DRangerEvents_TransportChangeOptionsStateEventHandler TransportChangeOptionsStateDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        // Only this event's field is tested, which lets each remove method share
                        // the list with the other events without touching their helpers.
                        if (((EventSinkHelper.m_TransportChangeOptionsStateDelegate != null) 
                                    && EventSinkHelper.m_TransportChangeOptionsStateDelegate.Equals(TransportChangeOptionsStateDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportEnablingOptionsState handler. It runs entirely under the instance
        /// lock, so a removal on another thread that is releasing the connection point cannot run
        /// partway through this method.
        /// </summary>
        public void add_TransportEnablingOptionsState(_DRangerEvents_TransportEnablingOptionsStateEventHandler TransportEnablingOptionsStateDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportEnablingOptionsStateDelegate = TransportEnablingOptionsStateDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportEnablingOptionsState handler. If it is called before any
        /// subscription, or after the last one was removed, m_aEventSinkHelpers is null and the
        /// call does nothing.
        /// </summary>
        public void remove_TransportEnablingOptionsState(_DRangerEvents_TransportEnablingOptionsStateEventHandler TransportEnablingOptionsStateDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportEnablingOptionsStateDelegate != null) 
                                    && EventSinkHelper.m_TransportEnablingOptionsStateDelegate.Equals(TransportEnablingOptionsStateDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // The connection point is released only on the removal that empties
                            // the list. Removing a handler that was never added never releases it.
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportReadyToFeedState handler, using the same steps and shared state as
        /// every other add method.
        /// </summary>
        public void add_TransportReadyToFeedState(_DRangerEvents_TransportReadyToFeedStateEventHandler TransportReadyToFeedStateDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportReadyToFeedStateDelegate = TransportReadyToFeedStateDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportReadyToFeedState handler. Suppose the list is [A, B, C] and B
        /// matches. RemoveAt(1) leaves [A, C], B's cookie is unadvised, and because intCount was 3
        /// the connection point is kept.
        /// </summary>
        public void remove_TransportReadyToFeedState(_DRangerEvents_TransportReadyToFeedStateEventHandler TransportReadyToFeedStateDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        // Items are read by index with the snapshot bound. This only works because
                        // the loop stops at the first removal.
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportReadyToFeedStateDelegate != null) 
                                    && EventSinkHelper.m_TransportReadyToFeedStateDelegate.Equals(TransportReadyToFeedStateDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportInExceptionState handler. After a full release, this method can
        /// rebuild the connection by itself, because Init runs again from the stored container.
        /// </summary>
        public void add_TransportInExceptionState(_DRangerEvents_TransportInExceptionStateEventHandler TransportInExceptionStateDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportInExceptionStateDelegate = TransportInExceptionStateDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportInExceptionState handler. It follows the first-match rule, and
        /// the connection point is released when the list empties.
        /// </summary>
        public void remove_TransportInExceptionState(_DRangerEvents_TransportInExceptionStateEventHandler TransportInExceptionStateDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportInExceptionStateDelegate != null) 
                                    && EventSinkHelper.m_TransportInExceptionStateDelegate.Equals(TransportInExceptionStateDelegate)))
                        {
                            // Removing and unadvising happen in the same locked section, so no add
                            // can append a helper in between and change whether this was the last
                            // one.
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportExceptionComplete handler with its own helper and cookie. This
        /// subscription stays attached until a matching remove call, whatever else is added or
        /// removed.
        /// </summary>
        public void add_TransportExceptionComplete(_DRangerEvents_TransportExceptionCompleteEventHandler TransportExceptionCompleteDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportExceptionCompleteDelegate = TransportExceptionCompleteDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportExceptionComplete handler. If the delegate matches no helper,
        /// the loop runs to intCount without changing anything, and neither Unadvise nor
        /// ReleaseComObject is called.
        /// </summary>
        public void remove_TransportExceptionComplete(_DRangerEvents_TransportExceptionCompleteEventHandler TransportExceptionCompleteDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportExceptionCompleteDelegate != null) 
                                    && EventSinkHelper.m_TransportExceptionCompleteDelegate.Equals(TransportExceptionCompleteDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // Suppose this is the only subscription left. intCount is 1, so the
                            // connection point is released right after its single sink is
                            // unadvised.
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportFeedingState handler through the same sequence. Init is skipped
        /// whenever some other subscription already holds the connection point.
        /// </summary>
        public void add_TransportFeedingState(_DRangerEvents_TransportFeedingStateEventHandler TransportFeedingStateDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportFeedingStateDelegate = TransportFeedingStateDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportFeedingState handler. The scan stops at the first helper with an
        /// equal TransportFeedingState delegate, so later helpers, including duplicates of the same
        /// handler, are left alone.
        /// </summary>
        public void remove_TransportFeedingState(_DRangerEvents_TransportFeedingStateEventHandler TransportFeedingStateDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        // A combined multicast delegate compares equal only to a delegate with the
                        // same invocation list, so removing a single part of a combined handler
                        // does not match.
                        if (((EventSinkHelper.m_TransportFeedingStateDelegate != null) 
                                    && EventSinkHelper.m_TransportFeedingStateDelegate.Equals(TransportFeedingStateDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportShuttingDownState handler. The helper is created and advised while
        /// the lock is held, so its cookie and list entry are recorded together.
        /// </summary>
        public void add_TransportShuttingDownState(_DRangerEvents_TransportShuttingDownStateEventHandler TransportShuttingDownStateDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportShuttingDownStateDelegate = TransportShuttingDownStateDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportShuttingDownState handler by finding, unadvising and dropping
        /// the first matching helper. The connection point is released when that leaves the list
        /// empty.
        /// </summary>
        public void remove_TransportShuttingDownState(_DRangerEvents_TransportShuttingDownStateEventHandler TransportShuttingDownStateDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportShuttingDownStateDelegate != null) 
                                    && EventSinkHelper.m_TransportShuttingDownStateDelegate.Equals(TransportShuttingDownStateDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // The test uses the snapshot taken before RemoveAt rather than the
                            // list's current Count. So 1 here means the list is now empty.
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportShutDownState handler on the shared connection point, creating the
        /// connection first if no subscription currently holds it.
        /// </summary>
        public void add_TransportShutDownState(_DRangerEvents_TransportShutDownStateEventHandler TransportShutDownStateDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportShutDownStateDelegate = TransportShutDownStateDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportShutDownState handler. Suppose the list is [X] and X matches.
        /// The list becomes empty, X is unadvised, intCount 1 triggers the release, and both fields
        /// end up null.
        /// </summary>
        public void remove_TransportShutDownState(_DRangerEvents_TransportShutDownStateEventHandler TransportShutDownStateDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportShutDownStateDelegate != null) 
                                    && EventSinkHelper.m_TransportShutDownStateDelegate.Equals(TransportShutDownStateDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // After this release a remove call returns at once on the null list,
                            // and an add call runs Init again.
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportFeedingStopped handler. The helper is appended at the end, so
        /// earlier subscriptions keep their positions in the list.
        /// </summary>
        public void add_TransportFeedingStopped(_DRangerEvents_TransportFeedingStoppedEventHandler TransportFeedingStoppedDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportFeedingStoppedDelegate = TransportFeedingStoppedDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportFeedingStopped handler, matching only on the
        /// TransportFeedingStopped field of each helper and taking out at most one helper.
        /// </summary>
        public void remove_TransportFeedingStopped(_DRangerEvents_TransportFeedingStoppedEventHandler TransportFeedingStoppedDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportFeedingStoppedDelegate != null) 
                                    && EventSinkHelper.m_TransportFeedingStoppedDelegate.Equals(TransportFeedingStoppedDelegate)))
                        {
                            // The list position of the matched helper has no other meaning. Only
                            // its cookie is needed for Unadvise.
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportNewItem handler with the same lazy connection, new helper, Advise
        /// and record steps as the other add methods.
        /// </summary>
        public void add_TransportNewItem(_DRangerEvents_TransportNewItemEventHandler TransportNewItemDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportNewItemDelegate = TransportNewItemDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportNewItem handler. Helpers for other events sit in the same list,
        /// so the scan may pass many of them before finding a TransportNewItem match, or end with
        /// none.
        /// </summary>
        public void remove_TransportNewItem(_DRangerEvents_TransportNewItemEventHandler TransportNewItemDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportNewItemDelegate != null) 
                                    && EventSinkHelper.m_TransportNewItemDelegate.Equals(TransportNewItemDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // Suppose the list held a TransportNewItem helper and a
                            // TransportItemInPocket helper, and the first is removed. intCount is
                            // 2, so the connection point and the second helper stay.
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportSetItemOutput handler. Its helper is advised separately from all
        /// others and holds its own cookie.
        /// </summary>
        public void add_TransportSetItemOutput(_DRangerEvents_TransportSetItemOutputEventHandler TransportSetItemOutputDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportSetItemOutputDelegate = TransportSetItemOutputDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportSetItemOutput handler. It does nothing when the list is null or
        /// no helper holds an equal TransportSetItemOutput delegate.
        /// </summary>
        public void remove_TransportSetItemOutput(_DRangerEvents_TransportSetItemOutputEventHandler TransportSetItemOutputDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportSetItemOutputDelegate != null) 
                                    && EventSinkHelper.m_TransportSetItemOutputDelegate.Equals(TransportSetItemOutputDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            // The stored cookie tells the component which of its connected sinks
                            // to drop.
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportItemInPocket handler, appending a newly advised helper to the
        /// shared list under the lock.
        /// </summary>
        public void add_TransportItemInPocket(_DRangerEvents_TransportItemInPocketEventHandler TransportItemInPocketDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportItemInPocketDelegate = TransportItemInPocketDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportItemInPocket handler by the first-match rule, releasing the
        /// connection point when its helper was the last one.
        /// </summary>
        public void remove_TransportItemInPocket(_DRangerEvents_TransportItemInPocketEventHandler TransportItemInPocketDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        // Delegates for the same static method compare equal, because their
                        // targets are both null and their methods match.
                        if (((EventSinkHelper.m_TransportItemInPocketDelegate != null) 
                                    && EventSinkHelper.m_TransportItemInPocketDelegate.Equals(TransportItemInPocketDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportOverrideOptions handler. Advise runs before the helper joins the
        /// list, so a failure there leaves the list unchanged.
        /// </summary>
        public void add_TransportOverrideOptions(_DRangerEvents_TransportOverrideOptionsEventHandler TransportOverrideOptionsDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportOverrideOptionsDelegate = TransportOverrideOptionsDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportOverrideOptions handler. Each call removes at most one helper,
        /// so a handler added n times needs n calls to be fully detached.
        /// </summary>
        public void remove_TransportOverrideOptions(_DRangerEvents_TransportOverrideOptionsEventHandler TransportOverrideOptionsDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportOverrideOptionsDelegate != null) 
                                    && EventSinkHelper.m_TransportOverrideOptionsDelegate.Equals(TransportOverrideOptionsDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // A removal that does not empty the list leaves m_ConnectionPoint and
                            // the list in place for the remaining helpers.
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportPassthroughEvent handler through the same add sequence.
        /// </summary>
        public void add_TransportPassthroughEvent(_DRangerEvents_TransportPassthroughEventEventHandler TransportPassthroughEventDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportPassthroughEventDelegate = TransportPassthroughEventDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportPassthroughEvent handler. It compares against
        /// m_TransportPassthroughEventDelegate on each helper in add order and stops at the first
        /// equal one.
        /// </summary>
        public void remove_TransportPassthroughEvent(_DRangerEvents_TransportPassthroughEventEventHandler TransportPassthroughEventDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportPassthroughEventDelegate != null) 
                                    && EventSinkHelper.m_TransportPassthroughEventDelegate.Equals(TransportPassthroughEventDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // This is the same last-helper check as in the other remove methods.
                            // Every remove method can release the connection, whichever event it
                            // serves.
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportTrackIsClear handler. It reuses the existing connection point, or
        /// calls Init when the list and the connection point are both null.
        /// </summary>
        public void add_TransportTrackIsClear(_DRangerEvents_TransportTrackIsClearEventHandler TransportTrackIsClearDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportTrackIsClearDelegate = TransportTrackIsClearDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportTrackIsClear handler. The whole search and removal run under the
        /// instance lock shared by every accessor.
        /// </summary>
        public void remove_TransportTrackIsClear(_DRangerEvents_TransportTrackIsClearEventHandler TransportTrackIsClearDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportTrackIsClearDelegate != null) 
                                    && EventSinkHelper.m_TransportTrackIsClearDelegate.Equals(TransportTrackIsClearDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // Suppose the list holds only this helper. Unadvise runs first, then
                            // the release, so the sink is detached before the connection point
                            // reference is dropped.
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportItemSuspended handler with a newly advised helper of its own.
        /// </summary>
        public void add_TransportItemSuspended(_DRangerEvents_TransportItemSuspendedEventHandler TransportItemSuspendedDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportItemSuspendedDelegate = TransportItemSuspendedDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportItemSuspended handler. Helpers for other events, and later
        /// duplicates of this handler, stay attached.
        /// </summary>
        public void remove_TransportItemSuspended(_DRangerEvents_TransportItemSuspendedEventHandler TransportItemSuspendedDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportItemSuspendedDelegate != null) 
                                    && EventSinkHelper.m_TransportItemSuspendedDelegate.Equals(TransportItemSuspendedDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // The counted snapshot tells whether this helper was the last one. If
                            // it was, the connection point is released and both fields are
                            // cleared.
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Subscribes a TransportReadyToSetEndorsement handler. This is the last of the twenty add
        /// methods and follows the same steps and locking.
        /// </summary>
        public void add_TransportReadyToSetEndorsement(_DRangerEvents_TransportReadyToSetEndorsementEventHandler TransportReadyToSetEndorsementDelegate)
        {
            lock (this)
            {
                _DRangerEvents_SinkHelper EventSinkHelper;
                int cookie;
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                EventSinkHelper = new _DRangerEvents_SinkHelper();
                cookie = 0;
                this.m_ConnectionPoint.Advise(EventSinkHelper, out cookie);
                EventSinkHelper.m_dwCookie = cookie;
                EventSinkHelper.m_TransportReadyToSetEndorsementDelegate = TransportReadyToSetEndorsementDelegate;
                this.m_aEventSinkHelpers.Add(EventSinkHelper);
            }
        }
        
        /// <summary>
        /// Unsubscribes a TransportReadyToSetEndorsement handler by the first-match rule. If it
        /// removes the last helper, it releases the connection point.
        /// </summary>
        public void remove_TransportReadyToSetEndorsement(_DRangerEvents_TransportReadyToSetEndorsementEventHandler TransportReadyToSetEndorsementDelegate)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    _DRangerEvents_SinkHelper EventSinkHelper;
                    int intIndex;
                    int intCount;
                    intCount = this.m_aEventSinkHelpers.Count;
                    intIndex = 0;
                    for (
                    ; (intIndex < intCount); 
                    )
                    {
                        EventSinkHelper = ((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex]));
                        if (((EventSinkHelper.m_TransportReadyToSetEndorsementDelegate != null) 
                                    && EventSinkHelper.m_TransportReadyToSetEndorsementDelegate.Equals(TransportReadyToSetEndorsementDelegate)))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(intIndex);
                            this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                            // When intCount is above 1, the other helpers still need the
                            // connection point, so it is kept.
                            if ((intCount == 1))
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                        intIndex = (intIndex + 1);
                    }
                }
            }
        }
        
        /// <summary>
        /// Only stores the container. No connection is made until the first add call. An object
        /// that does not implement IConnectionPointContainer throws InvalidCastException here. A
        /// null argument passes the cast and fails later, inside Init.
        /// </summary>
        public _DRangerEvents_EventProvider(object connectionPointContainer)
        {
            this.m_ConnectionPointContainer = ((IConnectionPointContainer)(connectionPointContainer));
        }
        
        /// <summary>
        /// Unadvises every helper and releases the connection point, then calls GC.SuppressFinalize,
        /// so the runtime does not run the finalizer when it collects the object.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                if ((this.m_ConnectionPoint != null))
                {
                    int intIndex;
                    for (intIndex = 0; (intIndex < this.m_aEventSinkHelpers.Count); intIndex = (intIndex + 1))
                    {
                        this.m_ConnectionPoint.Unadvise(((_DRangerEvents_SinkHelper)(this.m_aEventSinkHelpers[intIndex])).m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            GC.SuppressFinalize(this);
        }
    }
}

#pragma warning restore 1591
