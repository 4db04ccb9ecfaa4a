/*
 * Picks the cell template for an amount by its runtime class: single, list and denomination data
 * each get the template assigned in markup. Anything else, including null, gets null and falls
 * back to the default presentation.
 */
using System.Windows;
using System.Windows.Controls;
using GenericData.DataTypes;

namespace GenericData.TemplateSelector
{
    public class GenericDataTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _singleTemplate;
        public DataTemplate SingleTemplate
        {
            get { return _singleTemplate; }
            set { _singleTemplate = value; }
        }

        private DataTemplate _listTemplate;
        public DataTemplate ListTemplate
        {
            get { return _listTemplate; }
            set { _listTemplate = value; }
        }

        private DataTemplate _denomTemplate;
        public DataTemplate DenomTemplate
        {
            get { return _denomTemplate; }
            set { _denomTemplate = value; }
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // These are type tests, so a subclass of one of these classes gets its parent's
            // template.
            if (item is SingleAmountData)
                return SingleTemplate;
            if (item is ListAmountData)
                return ListTemplate;
            if (item is DenomAmountData)
                return DenomTemplate;
            return null;
        }
    }
}
