/*
 * Dialog code-behind that creates its own AeolusDiagsVM, binds it as the data context and hands
 * the close button's click to that view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Control.ViewModel;

namespace Control.View.Dialogs
{
    /// <summary>
    /// AeolusDiags and tools and help
    /// </summary>
    public partial class AeolusDiags : UserControl
    {
        public AeolusDiagsVM VM { get; private set; }

        public AeolusDiags()
        {
            VM = new AeolusDiagsVM();
            // Set before InitializeComponent, so the XAML bindings find the view model when they
            // load.
            DataContext = VM;
            InitializeComponent();
        }

        private void OnClose(object sender, RoutedEventArgs args)
        {
            VM.Close();
        }
    }
}
