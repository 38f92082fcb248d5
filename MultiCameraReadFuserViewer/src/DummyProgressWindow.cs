/*
 * Implements IProgressWindow with empty methods, letting work report progress without any visible
 * window.
 */
using System.Windows;
using System.Windows.Controls;
namespace MultiCameraReadFuserViewer
{
	public class DummyProgressWindow : IProgressWindow
	{
		public void SetCurrentRange(string rangeName, double currentRangeMin, double currentRangeMax)
		{

		}

		public void SetIndeterminate(bool value)
		{

		}

		public void Update(int current, int total)
		{

		}
	}
}
