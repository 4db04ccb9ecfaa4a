namespace RANGERLib
{
    using System.Runtime.InteropServices;

    sealed internal partial class _DRangerEvents_EventProvider
    {
        /// <summary>
        /// What Dispose calls: unadvises every sink helper still attached, releases the connection point
        /// and puts both fields back to null.
        /// </summary>
        private new void Finalize()
        {
            lock (this)
            {
                if (this.m_ConnectionPoint != null)
                {
                    foreach (_DRangerEvents_SinkHelper EventSinkHelper in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
        }
    }
}
