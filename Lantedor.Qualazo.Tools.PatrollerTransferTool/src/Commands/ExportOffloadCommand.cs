/*
 * The buttons of the export offload page. The command parameter names the button; CanExecute asks the view
 * model whether that button is enabled and Execute calls its click method. WPF asks CanExecute
 * again whenever the command manager suggests a requery.
 */
using System;
using System.Windows.Input;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Commands
{
    public class ExportOffloadCommand : ICommand
    {
        private readonly ExportOffloadViewModel m_viewModel;

        public ExportOffloadCommand(ExportOffloadViewModel viewModel)
        {
            m_viewModel = viewModel;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            switch (parameter as string)
            {
                case "Back":
                    return m_viewModel.CanClickBack;
                case "Next":
                    return m_viewModel.CanClickNext;
            }

            return false;
        }

        public void Execute(object parameter)
        {
            switch (parameter as string)
            {
                case "Back":
                    m_viewModel.BackClicked();
                    break;
                case "Next":
                    m_viewModel.NextClicked();
                    break;
            }
        }
    }
}
