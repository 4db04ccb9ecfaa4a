namespace RANGERLib
{
    /// <summary>
    /// The .NET event face of the _DRangerEvents source interface, as the type library importer names it.
    /// _DRangerEvents_EventProvider implements it with its add_/remove_ methods, so it declares nothing itself.
    /// </summary>
    public interface _DRangerEvents_Event
    {
    }
}
