/*
 * A WPF user control that shows only the active items of a GenericDataCollection in an editable
 * grid, keeps a currency total below it and moves straight into edit mode as the user navigates by
 * keyboard. Routed handlers attached to the grid in the constructor fix up typed text on every
 * change. They also add a new entry to an additive item's existing value when focus leaves the
 * text box. Nested list and denomination grids hand control back to the outer grid by committing
 * its edit at their edges. ItemSource must be set before any change event or total update runs,
 * since both read the collection and its view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using GenericData.DataTypes;
using GenericData.Util;

namespace GenericData
{
    /// <summary>
    /// Interaction logic for GenericDataEntry.xaml
    /// </summary>
    public partial class GenericDataEntry
    {
        /// <summary>
        /// Filtered view over the current collection, rebuilt on every ItemSource assignment.
        /// </summary>
        private ListCollectionView _genericDataView;
        private readonly TextBoxVerifier _textBoxVerifier = new TextBoxVerifier();
        private GenericDataCollection _itemSource;

        public GenericDataEntry()
        {
            InitializeComponent();
            // Handlers are added on the grid rather than per cell, so they catch events bubbling
            // from text boxes inside the cell templates and nested grids.
            dataEntryGrid.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(OnTextChanged));
            dataEntryGrid.AddHandler(PreviewLostKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(TextBox_PreviewLostKeyboardFocus));
            dataEntryGrid.AddHandler(KeyDownEvent, new KeyEventHandler(OnTextBlockKeyDown));
        }

        #region Public Properties
        public bool HasErrors
        {
            get
            {
                return ItemSource.GetHasErrors("Data");
            }
        }

        public GenericDataCollection ItemSource
        {
            get { return _itemSource; }

            set
            {
                _itemSource = value;
                _itemSource.GenericDataChanged += value_CollectionChanged;
                _genericDataView = new ListCollectionView(_itemSource);
                // Inactive elements stay in the collection but are hidden from the grid.
                _genericDataView.Filter = item => ((GenericDataElement)item).Active;
                dataEntryGrid.ItemsSource = _genericDataView;
                UpdateTotal();
            }
        }
        #endregion

        #region Eventhandlers for selecting texts

        /// <summary>
        /// When a cell has focus but is not yet editing, a key press opens the editor, and if focus
        /// is already in a TextBox its text is selected so the typed key replaces it.
        /// </summary>
        private void OnTextBlockKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.FocusedElement is DataGridCell)
            {
                dataEntryGrid.BeginEdit();
                IInputElement focusedElement = Keyboard.FocusedElement;
                if (focusedElement is TextBox) ((TextBox)focusedElement).SelectAll();
            }
        }

        /// <summary>
        /// Runs in the preview phase, before the text box actually loses focus. For additive items
        /// the typed number is added to the value still bound to the box, e.g. a bound value of 20
        /// with 5 typed leaves the text as 25.
        /// </summary>
        private void TextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!(e.OriginalSource is TextBox)) return;
            DataGrid datagrid = (DataGrid)sender;
            TextBox currentEdit = (TextBox)e.OriginalSource;
            GenericDataElement data = (GenericDataElement)datagrid.CurrentCell.Item;

            object value = currentEdit.GetBoundValue(TextBox.TextProperty);
            string currentText = currentEdit.Text.Trim();

            if (!data.Data.Additive) return;
            // A zero, blank or lone decimal point counts as no entry, so the bound value is left
            // unchanged.
            if ((currentText == "0") || (currentText == String.Empty) || (currentText == ".")) return;

            if (value is decimal)
            {
                decimal decValue = decimal.Parse(currentEdit.Text);
                currentEdit.Text = (decValue + (decimal)value).ToString();
                return;
            }

            if (value is Int32)
            {
                int intValue = Int32.Parse(currentEdit.Text);
                currentEdit.Text = (intValue + (Int32)value).ToString();
            }
        }

        #endregion

        private void value_CollectionChanged()
        {
            // ListCollectionView does not allow Refresh while an item is being edited, so the
            // filter is only reapplied outside an edit; the total is updated either way.
            if (_genericDataView.IsEditingItem == false)
            {
                _genericDataView.Refresh();
            }

            UpdateTotal();
        }

        private void UpdateTotal()
        {
            // The "C" format uses the current culture's currency, e.g. 1234.5 shows as $1,234.50
            // under en-US.
            totalTB.Text = ItemSource.TotalAmount.ToString("C");
        }

        #region Event handlers for textboxes

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.OriginalSource is TextBox)
            {
                TextBox textbox = e.OriginalSource as TextBox;
                _textBoxVerifier.VerifyAndFixText(textbox);
            }
        }

        #endregion

        private void ListDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid datagrid = (DataGrid)sender;
            datagrid.Focus();
            // Selects the last row of the nested list grid and makes its first selected cell the
            // current one.
            datagrid.SelectedIndex = datagrid.Items.Count - 1;
            datagrid.CurrentCell = datagrid.SelectedCells[0];
        }

        private void DenomDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            FocusFirstCell((DataGrid)sender);
        }

        private void dataEntryGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // Commits the cell being left, then opens the newly selected cell for editing, so the
            // grid stays in edit mode while moving.
            dataEntryGrid.CommitEdit();
            dataEntryGrid.BeginEdit();
        }

        private void DenomDataGrid_OnUnloaded(object sender, RoutedEventArgs e)
        {
            DataGrid datagrid = (DataGrid)sender;
            datagrid.ForceCommit();
        }

        public void ClearAmounts()
        {
            _itemSource.ResetAmounts();
        }

        private void dataEntryGrid_Loaded(object sender, RoutedEventArgs e)
        {
            FocusFirstCell((DataGrid)sender);
            dataEntryGrid.BeginEdit();
        }

        private void FocusFirstCell(DataGrid datagrid)
        {
            datagrid.Focus();
            // With no rows only the grid gets focus; otherwise the cell at row 0, column index 1
            // is selected and focused.
            if (!(datagrid.Items.Count > 0)) return;
            var cell = datagrid.GetCell(0, 1);
            cell.IsSelected = true;
            cell.Focus();
        }

        private void dataEntryGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGridCell cell = e.OriginalSource as DataGridCell;
            if (cell == null) return;
            // Left or Right on the amount column opens the editor instead of moving to a
            // neighbouring cell, because the key is marked handled.
            if (cell.Column != AmountColumn) return;
            if (e.Key != Key.Right && e.Key != Key.Left) return;
            int colIndex = dataEntryGrid.CurrentColumn.DisplayIndex;
            if (colIndex != 1) return;
            dataEntryGrid.BeginEdit();
            e.Handled = true;
        }

        private void SubDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(e.OriginalSource is DataGridCell)) return;
            DataGrid datagrid = sender as DataGrid;
            if (datagrid == null) return;

            // At the edges of a nested grid (Left in the first column, Up on the first row, Down
            // on the last row) the outer grid's edit is committed, which ends the nested editor;
            // the key is not marked handled, so it keeps travelling.
            int colIndex = datagrid.CurrentColumn.DisplayIndex;
            int index = datagrid.Items.IndexOf(datagrid.CurrentItem);
            if (e.Key == Key.Left && colIndex == 0) CloseSubDataGrid();
            if (e.Key == Key.Up && index == 0) CloseSubDataGrid();
            if (e.Key == Key.Down && index == datagrid.Items.Count - 1) CloseSubDataGrid();
        }

        private void CloseSubDataGrid()
        {
            dataEntryGrid.CommitEdit();
        }

        private void SingleAmount_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Commits before the row changes so the single amount is saved when moving up or down.
            if (e.Key == Key.Up || e.Key == Key.Down) dataEntryGrid.CommitEdit();
        }

        private void DataEntryGrid_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Makes selection follow keyboard focus when the grid gains focus.
            var cell = dataEntryGrid.GetFocusedCell();
            if (cell != null) cell.IsSelected = true;
        }
    }
}
