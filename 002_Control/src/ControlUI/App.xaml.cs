using System;
using System.ComponentModel;
using System.Windows;
using Control.ViewModel;

namespace Control
{
    /// <summary>
    /// The program's start: creates the main view model (which loads the user's settings), then the main window, which
    /// starts the view model once its window is there.
    /// </summary>
    public partial class App : Application
    {
        public static MainWindowVM VM { get; private set; }

        public static void SetVM(MainWindowVM vm)
        {
            VM = vm;
        }

        public static bool IsInDesignMode => DesignerProperties.GetIsInDesignMode(new DependencyObject());

        public static GlobalSettings GlobalSettings => VM?.GlobalSettings;

        public static MainWindow mainWindow;

        public static readonly Random Random = new Random();

        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            await MainWindowVM.CreateAsync();
            new MainWindow().Show();
        }
    }
}
