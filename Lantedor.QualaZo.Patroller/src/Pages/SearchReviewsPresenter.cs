using System;
using System.Windows.Controls;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Patroller.Common.Tasks;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.Workspace;
using Lantedor.Workspace.Pages;

namespace Lantedor.QualaZo.Patroller.Pages
{
    /// <summary>
    /// The search page of the reads and hits lists: the plate, state and camera side the user
    /// searches for (Both: any side).
    /// </summary>
    [Task(TaskGuids.Patroller.SearchReviewsString, "STE_BUTTON_SEARCH", "{00000000-0000-0000-0000-000000000000}")]
    public sealed class SearchReviewsPresenter : PageBase
    {
        public SearchReviewsPresenter(IWorkspace workspace)
        {
        }

        public string Plate { get; set; }

        public string State { get; set; }

        public CameraOrientationType Orientation { get; set; } = CameraOrientationType.Both;

        public bool? ShowDialog()
        {
            var fields = new StackPanel();
            var plate = PageDialog.LabeledTextBox(fields, Language.STE_LABEL_PLATE, Plate);
            var state = PageDialog.LabeledTextBox(fields, Language.STE_LABEL_PLATE_STATE, State);
            var orientation = new ComboBox { ItemsSource = Enum.GetValues(typeof(CameraOrientationType)), SelectedItem = Orientation };
            fields.Children.Add(orientation);

            var result = PageDialog.Show(Language.STE_BUTTON_SEARCH, fields);
            if (result == true)
            {
                Plate = plate.Text;
                State = state.Text;
                Orientation = (CameraOrientationType)orientation.SelectedItem;
            }
            return result;
        }
    }
}
