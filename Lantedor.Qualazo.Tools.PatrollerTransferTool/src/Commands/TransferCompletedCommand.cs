/*
 * The buttons of the transfer completed page. The command parameter names the button; CanExecute asks the view
 * model whether that button is enabled and Execute calls its click method. WPF asks CanExecute
 * again whenever the command manager suggests a requery.
 */
using System;
using System.Windows.Input;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Commands
{
    public class TransferCompletedCommand : ICommand
    {
        private readonly TransferCompletedViewModel m_viewModel;

        public TransferCompletedCommand(TransferCompletedViewModel viewModel)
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
                case "RemoveDrive":
                    return m_viewModel.CanClickRemoveDrive;
                case "Finish":
                    return m_viewModel.CanClickFinish;
            }

            return false;
        }

        public void Execute(object parameter)
        {
            switch (parameter as string)
            {
                case "RemoveDrive":
                    m_viewModel.RemoveUsbClicked();
                    break;
                case "Finish":
                    m_viewModel.FinishClicked();
                    break;
            }
        }
    }
}
