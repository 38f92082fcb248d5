/*
 * The buttons of the transfer page. The command parameter names the button; CanExecute asks the view
 * model whether that button is enabled and Execute calls its click method. WPF asks CanExecute
 * again whenever the command manager suggests a requery.
 */
using System;
using System.Windows.Input;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Commands
{
    public class TransferCommand : ICommand
    {
        private readonly TransferViewModel m_viewModel;

        public TransferCommand(TransferViewModel viewModel)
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
                case "Cancel":
                    return m_viewModel.CanClickCancel;
                case "Next":
                    return m_viewModel.CanClickNext;
            }

            return false;
        }

        public void Execute(object parameter)
        {
            switch (parameter as string)
            {
                case "Cancel":
                    m_viewModel.CancelClicked();
                    break;
                case "Next":
                    m_viewModel.NextClicked();
                    break;
            }
        }
    }
}
