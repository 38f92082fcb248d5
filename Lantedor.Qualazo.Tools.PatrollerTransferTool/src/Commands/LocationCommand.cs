/*
 * The buttons of the location page. The command parameter names the button; CanExecute asks the view
 * model whether that button is enabled and Execute calls its click method. WPF asks CanExecute
 * again whenever the command manager suggests a requery.
 */
using System;
using System.Windows.Input;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Commands
{
    public class LocationCommand : ICommand
    {
        private readonly LocationViewModel m_viewModel;

        public LocationCommand(LocationViewModel viewModel)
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
                case "Server":
                    return m_viewModel.CanClickButtons;
                case "Patroller":
                    return m_viewModel.CanClickButtons;
            }

            return false;
        }

        public void Execute(object parameter)
        {
            switch (parameter as string)
            {
                case "Server":
                    m_viewModel.ServerClicked();
                    break;
                case "Patroller":
                    m_viewModel.PatrollerClicked();
                    break;
            }
        }
    }
}
