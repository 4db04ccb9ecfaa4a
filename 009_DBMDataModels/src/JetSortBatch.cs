/*
 * Holds coin counts for a batch, parsed from a lettered string or given directly, and totals them
 * in dollars. A fake batch knows only an amount: it is kept as cents in PennyCount and every other
 * count is set to -1. Total and add branch on FakeBatch, and any add involving a fake batch leaves
 * the result fake.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace DBMDataModels
{
    [DataContract]
    public class JetSortBatch
    {
        private const long InvalidAmount = -1;

        public JetSortBatch()
        {

        }

        public JetSortBatch(string batch)
        {
            parseBatchString(batch);
        }

        public JetSortBatch(long pennyCount, long nickelCount, long dimeCount, long quarterCount, long halfDollarCount,
            long dollarCount)
        {
            // Only nickelCount is checked, so a -1 there marks the batch fake even though the
            // other counts are stored as passed.
            if (nickelCount == InvalidAmount)
                FakeBatch = true;
            PennyCount = pennyCount;
            NickelCount = nickelCount;
            DimeCount = dimeCount;
            QuarterCount = quarterCount;
            HalfDollarCount = halfDollarCount;
            DollarCount = dollarCount;
        }

        public JetSortBatch(decimal fakeAmount)
        {
            // Converts dollars to cents, e.g. 12.34 becomes 1234; the cast drops any fraction of a
            // cent.
            PennyCount = (long)(fakeAmount * 100);
            setFakeBatch();
        }

        [DataMember]
        public long PennyCount { get; private set; }
        [DataMember]
        public long NickelCount { get; private set; }
        [DataMember]
        public long DimeCount { get; private set; }
        [DataMember]
        public long QuarterCount { get; private set; }
        [DataMember]
        public long HalfDollarCount { get; private set; }
        [DataMember]
        public long DollarCount { get; private set; }

        public decimal Total
        {
            get
            {
                // Fake batches keep the whole amount as cents in PennyCount; otherwise each count
                // is weighted by its coin value in cents, e.g. 3 pennies, 2 dimes and 1 quarter
                // give (3+20+25)/100 = 0.48.
                return FakeBatch ? (Decimal)PennyCount / 100 :
                    (PennyCount + (NickelCount * 5) + (DimeCount * 10) + (QuarterCount * 25) +
                     (HalfDollarCount * 50) + (DollarCount * 100)) / 100M;
            }
        }
        [DataMember]
        public bool FakeBatch { get; private set; }

        private void setFakeBatch()
        {
            NickelCount = InvalidAmount;
            DimeCount = InvalidAmount;
            QuarterCount = InvalidAmount;
            HalfDollarCount = InvalidAmount;
            DollarCount = InvalidAmount;
            FakeBatch = true;
        }

        private void parseBatchString(string batch)
        {
            // Splits into alternating runs of digits and non-digits, so "A12B3" becomes A, 12, B,
            // 3, and each letter sets its count from the token after it.
            string[] batchArray =Regex.Matches(batch, "[0-9]+|[^0-9]+").Cast<Match>().Select(match => match.Value).ToArray();
            // Stops one short so every token read has a follower; other letters, digit runs and
            // multi-letter runs match no case and are skipped.
            for (int i = 0; i < batchArray.Length - 1; i++)
            {
                try
                {
                    switch (batchArray[i])
                    {
                        case "A":
                            PennyCount = Int64.Parse(batchArray[i + 1]);
                            break;
                        case "B":
                            NickelCount = Int64.Parse(batchArray[i + 1]);
                            break;
                        case "C":
                            DimeCount = Int64.Parse(batchArray[i + 1]);
                            break;
                        case "D":
                            QuarterCount = Int64.Parse(batchArray[i + 1]);
                            break;
                        case "E":
                            HalfDollarCount = Int64.Parse(batchArray[i + 1]);
                            break;
                        case "F":
                            DollarCount = Int64.Parse(batchArray[i + 1]);
                            break;
                    }
                }
                catch
                {
                    // A follower that does not parse as a long is logged, and the rest of the
                    // string is still read.
                    Console.WriteLine("JetSort Invalid Batch Totals Message: " + batch);
                }
            }
        }

        public void add(JetSortBatch batch)
        {
            // With either side fake the coin breakdown is lost, so both totals are summed as cents
            // and the result is made fake.
            if (FakeBatch || batch.FakeBatch)
            {
                PennyCount = (long)(Total * 100) + (long)(batch.Total * 100);
                setFakeBatch();
                return;
            }
            PennyCount += batch.PennyCount;
            NickelCount += batch.NickelCount;
            DimeCount += batch.DimeCount;
            QuarterCount += batch.QuarterCount;
            HalfDollarCount += batch.HalfDollarCount;
            DollarCount += batch.DollarCount;

        }

    }
}
