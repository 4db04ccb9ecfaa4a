/*
 * Declares a parameterless delegate for signalling that amount recognition is ready.
 */
namespace DepositProcessing
{
    internal delegate void AmountRecognitionReady();
}
