/*
 * Callback signature taking a CheckInfoModel and a flag, returning nothing.
 */
namespace DBMDataModels
{
    public delegate void BundleContentChanged(CheckInfoModel c, bool b);
}
