using System.Diagnostics;
using Imported;

namespace Control.ViewModel
{
    /// <summary>
    /// A value the user writes to the machine: the state of the write, which the machine's next report of the value
    /// decides.
    /// </summary>
    public class WriterVM : ViewModelBaseApp
    {
        public enum State
        {
            Initial,
            Writing,
            WriteSucceeded,
            WriteFailed
        }

        private State writingState;
        protected readonly Stopwatch sinceWritingStarted = new Stopwatch();

        public State WritingState
        {
            get { return writingState; }
            set
            {
                if (writingState == value)
                    return;
                writingState = value;
                RaisePropertyChanged(nameof(SerialNumberVM.CanWrite));
                RaisePropertyChanged(nameof(WritingState));
            }
        }

        public void StartWriting()
        {
            WritingState = State.Writing;
            sinceWritingStarted.Restart();
        }
    }

    /// <summary>The model number the user writes to the machine.</summary>
    public class ModelWriterVM : WriterVM
    {
        private Model selectedModel;

        public Model SelectedModel
        {
            get { return selectedModel; }
            set
            {
                if (selectedModel == value)
                    return;
                selectedModel = value;
                RaisePropertyChanged(nameof(SelectedModel));
            }
        }

        /// <summary>Takes the model the machine reports: shown until the user picks another, and the end of a write.</summary>
        public void Update(Model model)
        {
            if (SelectedModel == Model.Invalid)
                SelectedModel = model;
            switch (WritingState)
            {
                case State.Initial:
                    break;
                case State.Writing:
                    if (model == SelectedModel)
                        WritingState = State.WriteSucceeded;
                    else if (sinceWritingStarted.ElapsedMilliseconds > 5000)
                        WritingState = State.WriteFailed;
                    break;
                default:
                    sinceWritingStarted.Stop();
                    break;
            }
        }
    }
}
