using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Common.Tasks;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.Workspace;
using Lantedor.Workspace.Pages;

namespace Lantedor.QualaZo.Patroller.Pages
{
    /// <summary>
    /// Lets the user correct the plate number and state of a read, or of the read of a hit.
    /// </summary>
    [Task(TaskGuids.Patroller.EditPlatesString, "STE_LABEL_PLATE", "{00000000-0000-0000-0000-000000000000}")]
    public sealed class EditPlatesPresenter : PageBase
    {
        private readonly IPatrollerWorkspace m_workspace;

        public EditPlatesPresenter(IWorkspace workspace)
        {
            m_workspace = workspace as IPatrollerWorkspace;
        }

        public Guid SelectedReadId { get; set; }

        /// <summary>The field that has the focus when the dialog opens.</summary>
        public FocusedPart FocusedPart { get; set; }

        /// <summary>The hit to edit; when set, Read is not used.</summary>
        public Hit Hit { get; set; }

        public Read Read { get; set; }

        public bool? ShowDialog()
        {
            var read = Hit != null
                ? Hit.Reads?.FirstOrDefault(r => r.Id == SelectedReadId) ?? Hit.Reads?.FirstOrDefault()
                : Read;
            if (read == null)
                return false;

            var fields = new StackPanel();
            var plate = PageDialog.LabeledTextBox(fields, Language.STE_LABEL_PLATE, read.PlateNumber);
            var state = PageDialog.LabeledTextBox(fields, Language.STE_LABEL_PLATE_STATE, read.PlateState);
            var focused = FocusedPart == FocusedPart.PlateState ? state : plate;
            focused.Loaded += (s, e) => Keyboard.Focus(focused);

            var result = PageDialog.Show(Language.STE_LABEL_PLATE, fields);
            if (result != true)
                return result;

            if (Hit != null)
            {
                var other = Hit.Reads?.FirstOrDefault(r => r != read);
                m_workspace.Patroller.EditHit(Hit, plate.Text, state.Text, other?.PlateNumber, other?.PlateState);
            }
            else
            {
                m_workspace.Patroller.EditRead(read, plate.Text, state.Text);
            }
            return true;
        }
    }
}
