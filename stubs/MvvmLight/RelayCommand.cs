// Stand-in for MvvmLight's RelayCommand (GalaSoft.MvvmLight.Command and .CommandWpf; not served by any registry):
// an ICommand that runs the action it is made with, as the suite's view models create it.
using System;
using System.Windows.Input;

namespace GalaSoft.MvvmLight.Command
{
    public class RelayCommand : ICommand
    {
        private readonly Action execute;

        public RelayCommand(Action execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }
}

namespace GalaSoft.MvvmLight.CommandWpf
{
    public class RelayCommand : Command.RelayCommand
    {
        public RelayCommand(Action execute) : base(execute)
        {
        }
    }
}
