using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace GenericData.Util
{
    /// <summary>
    /// Helpers the editors use on their grids and text boxes.
    /// </summary>
    public static class DataGridExtensions
    {
        /// <summary>
        /// The value at the source of the property's binding; the property's own value when it is not bound.
        /// </summary>
        public static object GetBoundValue(this FrameworkElement element, DependencyProperty property)
        {
            BindingExpression expression = element.GetBindingExpression(property);
            if (expression == null || expression.ResolvedSource == null || expression.ResolvedSourcePropertyName == null)
                return element.GetValue(property);
            return expression.ResolvedSource.GetType().GetProperty(expression.ResolvedSourcePropertyName).GetValue(expression.ResolvedSource, null);
        }

        /// <summary>
        /// Commits the cell being edited and then its row.
        /// </summary>
        public static void ForceCommit(this DataGrid grid)
        {
            grid.CommitEdit(DataGridEditingUnit.Cell, true);
            grid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        public static DataGridCell GetCell(this DataGrid grid, int row, int column)
        {
            DataGridRow gridRow = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(row);
            if (gridRow == null)
            {
                grid.ScrollIntoView(grid.Items[row]);
                grid.UpdateLayout();
                gridRow = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(row);
            }
            DataGridCellsPresenter presenter = FindChild<DataGridCellsPresenter>(gridRow);
            if (presenter == null)
                return null;
            DataGridCell cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
            if (cell == null)
            {
                grid.ScrollIntoView(gridRow, grid.Columns[column]);
                cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
            }
            return cell;
        }

        /// <summary>
        /// The grid cell holding keyboard focus, or null when focus is outside the grid's cells.
        /// </summary>
        public static DataGridCell GetFocusedCell(this DataGrid grid)
        {
            DependencyObject element = Keyboard.FocusedElement as DependencyObject;
            while (element != null && !(element is DataGridCell))
                element = VisualTreeHelper.GetParent(element);
            DataGridCell cell = element as DataGridCell;
            return cell != null && ItemsControl.ItemsControlFromItemContainer(DataGridRow.GetRowContainingElement(cell)) == grid ? cell : null;
        }

        private static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; parent != null && i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T ?? FindChild<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
