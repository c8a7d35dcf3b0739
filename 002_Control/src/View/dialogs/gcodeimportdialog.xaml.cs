/*
 * Import dialog bound to a DXFParams supplied by the caller. The edit button runs the caller's
 * edit callback after a short delay. OK requires a chosen material, then shows a wait cursor,
 * disables the control and hands CloseWindow to the caller's OK callback, which must call it to
 * close the window and restore the cursor. Cancel closes the window directly.
 */
using System;
using CommonCS;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Control.ViewModel;
using System.Windows.Resources;

namespace Control.View.Dialogs
{
    public partial class GCodeImportDialog : UserControl
    {
        public DXFParams VM { get { return DataContext as DXFParams; } }
        private Action OnEdit;

        public GCodeImportDialog(DXFParams VM, Action onEdit, Action<Action> OnOK)
        {
            OnEdit = onEdit;
            DataContext = VM;
            InitializeComponent();

            editSettingsButton.Click += async (sender, args) =>
            {
                // The edit callback runs about 100 ms after the click, and the delay does not
                // block the UI thread.
                await System.Threading.Tasks.Task.Delay(100);
                OnEdit.Invoke();
            };
            okButton.Click += (sender, args) =>
            {
                // A MaterialId of 0 means no material is selected, and the dialog stays open and
                // enabled.
                if(VM.MaterialId == 0)
                {
                    PELVEBEXMessageBox.Show("Please Select a Material");
                    return;
                }
                Mouse.OverrideCursor = Cursors.Wait;
                IsEnabled = false;
                OnOK.Invoke(CloseWindow);
            };
            cancelButton.Click += (sender, args) =>
            {
                CloseWindow();
            };
        }

        private void CloseWindow()
        {
            Utils.CloseParentWindow(this);
            Mouse.OverrideCursor = null;
        }
    }
}
