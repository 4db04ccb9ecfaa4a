/*
 * Holds piece counts per denomination for one batch and sub-batch.
 */
using System.Collections.Generic;
using System;

namespace DepositProcessing
{
    public class DenominationTotals
    {
        private readonly Dictionary<decimal,int> _denominations = new Dictionary<decimal, int>();
        public Dictionary<decimal, int> Denominations
        {
            get { return _denominations; }
        }
        public int Batch { get; private set; }
        public int SubBatch { get; private set; }

        public DenominationTotals(int batch, int subBatch, Dictionary<decimal, int> denominations)
        {
            // Replaces the field's empty dictionary with the caller's instance, so changes made by
            // either side are shared.
            _denominations = denominations;
            Batch = batch;
            SubBatch = subBatch;
        }

        public DenominationTotals(List<string> denoms, List<string> pieceCounts, string batch, string subBatch)
        {
            // Pairs denoms[i] with pieceCounts[i]; a repeated denomination makes Add throw.
            for (var i = 0; i < denoms.Count; i++)
            {
                _denominations.Add(Decimal.Parse(denoms[i]),int.Parse(pieceCounts[i]));
            }
            // Parses as decimal and then casts, which drops any fraction: "3.7" gives 3.
            Batch = (int) Convert.ToDecimal(batch);
            SubBatch = (int) Convert.ToDecimal(subBatch);
        }
    }
}
