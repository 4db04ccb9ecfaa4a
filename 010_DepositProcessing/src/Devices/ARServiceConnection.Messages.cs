/*
 * The CAR/LAR service's replies: a result becomes a ProcessedCheck (named by its sequence number,
 * with the service's quality failures "field: type"), the ready flag and the pipeline state are
 * stored, and a licensing error is raised as CarLarError.
 */
using System;
using DraviTia;

namespace DepositProcessing.Devices
{
    public partial class ARServiceConnection
    {
        CAMessage comms_MessageReceived(CAMessage msg)
        {
            switch (msg.Type)
            {
                case CAMessageType.CarLarResult:
                    var result = (CarLarResult)msg;
                    var check = new ProcessedCheck(result.SequenceNumber.ToString(), result.Serial, result.FrontImage, result.Car,
                        result.Lar, result.CarConfidence, result.LarConfidence, result.Serial);
                    foreach (string error in result.IquaErros ?? new string[0])
                    {
                        string[] fieldAndType = error.Split(new[] { ": " }, 2, StringSplitOptions.None);
                        if (fieldAndType.Length == 2)
                            check.IquaFailures.Add(new ProcessedCheck.IQUAFailure(fieldAndType[1], fieldAndType[0], 0));
                    }
                    OnProcessedCheck(check);
                    break;
                case CAMessageType.CarLarReady:
                    isReady = ((CarLarReady)msg).IsReady;
                    break;
                case CAMessageType.CarLarStream:
                    var info = ((CarLarStream)msg).info;
                    if (info == CarLarStream.Info.Empty || info == CarLarStream.Info.NotEmpty)
                        imagePipelineEmpty = info == CarLarStream.Info.Empty;
                    break;
                case CAMessageType.LicensingError:
                    if (checkRecognitionError != null)
                        checkRecognitionError(((LicensingError)msg).Message);
                    break;
            }
            return null;
        }
    }
}
