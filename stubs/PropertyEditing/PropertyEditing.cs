// Stand-in for the WPF property-grid editor types that the deposit profiles name in
// [Editor(typeof(PasswordEditor), typeof(PropertyValueEditor))] (005 MailConfig, 012 configs):
// System.Activities.Presentation's PropertyValueEditor and the password editor of the property grid.
// Mono ships neither assembly, and reading the attribute (Profile.CanBeCombinedWith calls
// GetCustomAttributes) must resolve both types. Only the property grid of the absent desk application
// would use them, so they carry no editing behaviour.
namespace System.Activities.Presentation.PropertyEditing
{
    public class PropertyValueEditor
    {
    }
}

namespace System.Windows.Controls
{
    public class PasswordEditor : System.Activities.Presentation.PropertyEditing.PropertyValueEditor
    {
    }
}
