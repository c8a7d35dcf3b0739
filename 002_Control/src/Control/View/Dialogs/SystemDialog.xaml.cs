using System.Windows;
using System.Windows.Controls;

namespace Control.View.Dialogs
{
    /// <summary>The system dialog that the main window's System button (Ctrl+S) opens and closes.</summary>
    public partial class SystemDialog : UserControl
    {
        public SystemDialog()
        {
            DataContext = App.VM;
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            App.VM.UIVM.IsSystemDialogUp = true;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            App.VM.UIVM.IsSystemDialogUp = false;
        }
    }
}
