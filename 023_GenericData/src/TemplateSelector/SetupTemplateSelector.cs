/*
 * Gives DenomAmountData items the assigned denomination template and every other item a new empty
 * template, so non-denomination items show no editor.
 */
using System.Windows;
using System.Windows.Controls;
using GenericData.DataTypes;

namespace GenericData.TemplateSelector
{
    public class SetupTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _denomTemplate;

        public DataTemplate DenomTemplate
        {
            get { return _denomTemplate; } set { _denomTemplate = value; }
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is DenomAmountData) return DenomTemplate;
            return new DataTemplate();
        }
    }
}
