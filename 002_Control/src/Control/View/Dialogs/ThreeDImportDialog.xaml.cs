/*
 * Hosts the 3D import settings form for a PDFDXFParams view model, with the same callback flow as
 * the PDF dialog except that OK has no material check. Edit defers to the caller after a short
 * delay. OK locks the form with a wait cursor and passes the caller a close action to run when its
 * work ends.
 */
namespace Control.View.Dialogs
{
    using System;
    using CommonCS;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using Control.ViewModel;

    /// <summary>
    /// Interaction logic for ThreeDImportDialog.xaml
    /// </summary>
    public partial class ThreeDImportDialog : UserControl
    {
        /// <summary>
        /// Returns null when DataContext is not a PDFDXFParams.
        /// </summary>
        public PDFDXFParams VM
        {
            get { return this.DataContext as PDFDXFParams; }
        }

        private Action OnEdit;

        public ThreeDImportDialog(PDFDXFParams VM, Action onEdit, Action<Action> OnOK)
        {
            this.OnEdit = onEdit;
            this.DataContext = VM;
            this.InitializeComponent();
            
            // The awaited delay lets the click event finish before the caller's edit action takes
            // over.
            editSettingsButton.Click += async (sender, args) =>
            {
                await Task.Delay(100);
                this.OnEdit(); // Should delay a little to avoid interrupting
            };

            okButton.Click += (sender, args) =>
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                this.IsEnabled = false;
                // The form remains disabled until the caller runs the supplied close action.
                OnOK(() => this.CloseWindow());
            };

            cancelButton.Click += (sender, args) =>
            {
                this.CloseWindow();
            };
        }

        /// <summary>
        /// Closing the parent window and resetting OverrideCursor to null undo the state that OK
        /// set.
        /// </summary>
        private void CloseWindow()
        {
            Utils.CloseParentWindow(this);
            System.Windows.Input.Mouse.OverrideCursor = null;
        }
    }
}
