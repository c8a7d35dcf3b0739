/*
 * Lets the user confirm DXF import settings held in a DXFParams data context, with Edit settings,
 * OK and Cancel buttons wired to actions supplied by the caller.
 */
using CommonCS;
using Control.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;

namespace Control.View.Dialogs
{
    public partial class DXFImportDialog : UserControl
    {
        Action OnEdit;

        public DXFParams VM
        {
            get { return this.DataContext as DXFParams; }
        }

        public DXFImportDialog(DXFParams VM, Action onEdit, Action<Action> OnOK)
        {
            OnEdit = onEdit;
            this.DataContext = VM;
            InitializeComponent();
            editSettingsButton.Click += async (sender, args) =>
            {

                await Task.Delay(100);//Allow Button to Appear
                OnEdit();
            };
            okButton.Click += (sender, args) =>
            {
                // OK is refused with a message while MaterialId is 0.
                if(this.VM.MaterialId == 0)
                {
                    PELVEBEXMessageBox.Show("Please Select a Material");
                    return;
                }
                // The wait cursor and disabled control stay until the caller invokes the
                // CloseWindow callback passed to OnOK, which closes the parent window and restores
                // the cursor.
                Mouse.OverrideCursor = Cursors.Wait;
                this.IsEnabled = false;
                OnOK(CloseWindow);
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
