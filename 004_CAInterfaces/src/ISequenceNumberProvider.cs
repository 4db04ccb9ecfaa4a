/*
 * Defines a sequence counter that callers read through CurrentSequenceNumber and advance with
 * IncrementSequenceNumber, with NewBatch as a separate operation.
 */
namespace CAInterfaces
{
    public interface ISequenceNumberProvider
    {
        int CurrentSequenceNumber { get; }

        void IncrementSequenceNumber();
        void NewBatch();
    }
}
