/*
 * One entry of a list with a check box: its text and whether it is checked.
 */
namespace NavigationDiagnostics.Models
{
    public class CheckedListItem
    {
        public string Text { get; set; }

        public bool IsChecked { get; set; }
    }
}
