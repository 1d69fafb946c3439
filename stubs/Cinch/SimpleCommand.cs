// Stand-in for Cinch's SimpleCommand: a command that runs its delegates.
using System;
using System.Windows.Input;

namespace Cinch
{
    public class SimpleCommand<TCanExecute, TExecute> : ICommand
    {
        private readonly Func<TCanExecute, bool> canExecute;
        private readonly Action<TExecute> execute;

        public SimpleCommand(Func<TCanExecute, bool> canExecute, Action<TExecute> execute)
        {
            this.canExecute = canExecute;
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute((TCanExecute)parameter);
        }

        public void Execute(object parameter)
        {
            execute((TExecute)parameter);
        }
    }
}
