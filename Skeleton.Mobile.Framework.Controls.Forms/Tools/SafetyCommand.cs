/*
 * An ICommand around an asynchronous action that runs it once at a time: while a run is awaited,
 * CanExecute is false and Execute does nothing, so a double tap does not start it twice.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Skeleton.Mobile.Framework.Controls.Forms.Tools
{
    public class SafetyCommand : ICommand
    {
        private readonly Func<object, Task> execute;
        private bool isExecuting;

        public event EventHandler CanExecuteChanged;

        public SafetyCommand(Func<object, Task> execute)
        {
            this.execute = execute;
        }

        public bool CanExecute(object parameter)
        {
            return !isExecuting;
        }

        public async void Execute(object parameter)
        {
            if (isExecuting)
            {
                return;
            }
            SetExecuting(true);
            try
            {
                await execute(parameter);
            }
            finally
            {
                SetExecuting(false);
            }
        }

        private void SetExecuting(bool value)
        {
            isExecuting = value;
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
