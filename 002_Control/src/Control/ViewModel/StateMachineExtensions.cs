using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using Stateless;

namespace Control.ViewModel
{
    public static class StateMachineExtensions
    {
        /// <summary>A command that fires the trigger, enabled while the machine's state permits it.</summary>
        public static ICommand CreateCommand<TState, TTrigger>(this StateMachine<TState, TTrigger> machine, TTrigger trigger)
        {
            return new RelayCommand(() => machine.Fire(trigger), () => machine.CanFire(trigger));
        }
    }
}
