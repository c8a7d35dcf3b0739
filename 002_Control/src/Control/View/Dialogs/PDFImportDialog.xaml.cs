/*
 * Hosts the PDF import settings form inside a parent window and hands control back to the caller
 * through two callbacks. Edit asks the caller to open settings. OK first checks that a material is
 * chosen. It then shows a wait cursor and disables the form, and gives the caller a close action
 * to run once the import finishes.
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
    /// Interaction logic for PDFImportDialog.xaml
    /// </summary>
    public partial class PDFImportDialog : UserControl
    {
        /// <summary>
        /// Returns null when DataContext is not a PDFParams.
        /// </summary>
        public PDFParams VM
        {
            get { return this.DataContext as PDFParams; }
        }

        private Action OnEdit;

        public PDFImportDialog(PDFParams VM, Action onEdit, Action<Action> OnOK)
        {
            this.OnEdit = onEdit;
            this.DataContext = VM;
            this.InitializeComponent();

            // The await returns control to the dispatcher, so the click finishes processing before
            // OnEdit runs.
            editSettingsButton.Click += async (sender, args) =>
            {
                await Task.Delay(100);
                this.OnEdit(); // Should delay a little to avoid interrupting
            };

            okButton.Click += (sender, args) =>
            {
                // A MaterialId of 0 is treated as no material selected, and the dialog stays open.
                if (VM.MaterialId == 0)
                {
                    PELVEBEXMessageBox.Show("Please Select a Material");
                    return;
                }

                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                this.IsEnabled = false;
                // The caller owns the close: the form stays disabled with the wait cursor until
                // the caller invokes this action.
                OnOK(() => this.CloseWindow());
            };

            cancelButton.Click += (sender, args) =>
            {
                this.CloseWindow();
            };
        }

        /// <summary>
        /// Also used by Cancel, so both paths clear the wait cursor set by OK.
        /// </summary>
        private void CloseWindow()
        {
            Utils.CloseParentWindow(this);
            System.Windows.Input.Mouse.OverrideCursor = null;
        }
    }
}
