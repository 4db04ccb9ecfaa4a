using System.IO.Compression; // Gzip compression

using DraviTia;

namespace VELLENODirectOut
{
    /// <summary>
    /// The method for outputting images.
    /// </summary>
    /// <param name="Out">The Output info e.g. SubBatchID, filename, etc.</param>
    /// <returns>True upon completion</returns>
    public delegate bool OutputComplete(OutputStatus Out);
}
