/*
 * Source of per-denomination cash totals, raised as DenominationTotals updates.
 */
using System;

namespace DepositProcessing.Devices
{
    public interface ICurrencyCounter
    {
        event Action<DenominationTotals> CashValueUpdated;
    }
}
