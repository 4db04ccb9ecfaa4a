/*
 * Code-behind for the entry grid. It exposes the bound collection, reports whether any row's
 * category or type is invalid, screens every edit in any text box inside the grid, and handles the
 * two delete menus. Text screening is attached once the grid loads, as a handler for text changes
 * bubbling up from cell editors.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GenericData.DataTypes;
using GenericData.TemplateSelector;
using GenericData.Util;

namespace GenericData
{
    public partial class GenericDataSetup : UserControl
    {
        private readonly TextBoxVerifier _textBoxVerifier = new TextBoxVerifier();
        public GenericDataSetup()
        {
            InitializeComponent();
        }

        public GenericDataCollection ItemSource
        {
            get { return dataEntryGrid.ItemsSource as GenericDataCollection; }
            set { dataEntryGrid.ItemsSource = value; }
        }

        public bool HasErrors
        {
            // Only Category and TypeOfData are checked per row. Denomination errors are still
            // reached through TypeOfData, because a row passes that column to its amount data,
            // which ignores the column name.
            get { return ItemSource.GetHasErrors("Category", "TypeOfData"); }
        }

        private void dataEntryGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // A routed handler on the grid catches TextChanged from text boxes created later,
            // inside cells and nested templates.
            dataEntryGrid.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(OnTextChanged));
        }
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.OriginalSource is TextBox)
            {
                var source = e.OriginalSource as TextBox;
                _textBoxVerifier.VerifyAndFixText(source);
            }
        }

        private void DenomDataGrid_OnUnloaded(object sender, RoutedEventArgs e)
        {
            var bob = (DataGrid) sender;
            bob.ForceCommit();

        }

      
        private void DeleteGDE_OnClick(object sender, RoutedEventArgs e)
        {
            ItemSource.Remove(dataEntryGrid.SelectedItem as GenericDataElement);
        }

        private void DeleteDenom_OnClick(object sender, RoutedEventArgs e)
        {
            // Walks from the clicked item to its menu, then to the menu's placement target, to
            // find which denomination grid was right-clicked. It then removes that grid's selected
            // row from its list.
            var menuItem = sender as MenuItem; // Right Click Menu
            var contextMenu = menuItem.Parent as ContextMenu;  // The context Menu
            var dataGrid = contextMenu.PlacementTarget as DataGrid;  // The target of the context menu
            var source = dataGrid.ItemsSource as ObservableList<DenomDataElement>;

            source.Remove(dataGrid.SelectedItem as DenomDataElement);
        }
    }
}
