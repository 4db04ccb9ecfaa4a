// Stand-in for WPF's PresentationCore assembly, which Mono does not ship. 009 CheckInfoModel has members typed
// BitmapSource (FrontImage, BackImage, ConvertTiffToBitmap); the data contract serializer reads every member's
// attributes when it saves or loads a batch or deposit, and on Mono that fails while the type cannot be resolved.
// Only the types are given: the WPF image views of the desk application do not run here.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows.Media.Imaging
{
    public class BitmapSource
    {
    }

    public class BitmapImage : BitmapSource
    {
    }
}
