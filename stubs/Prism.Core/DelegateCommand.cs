// Stand-in for Prism.Core (Prism.Commands.DelegateCommand): an ICommand that runs an Action.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action m_execute;

        public DelegateCommand(Action execute)
        {
            m_execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            m_execute();
        }
    }
}
