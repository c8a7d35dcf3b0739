/*
 * Login dialog that fills a RemoteLoginVM with the given version and count. Each password change
 * is turned into the view model's Crypted string. On OK the dialog sets the view model's Ok flag
 * and then closes its parent window.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Control.ViewModel;

namespace Control.View.Dialogs
{
    public partial class RemoteLoginDialog : UserControl
    {
        public RemoteLoginVM VM = new RemoteLoginVM();

        public RemoteLoginDialog(string version, int count)
        {
            DataContext = VM;
            VM.Version = version;
            VM.Count = count;
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs args)
        {
            VM.Ok = true;
            CommonCS.Utils.CloseParentWindow(this);
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs args)
        {
            PasswordBox passbox = sender as PasswordBox;
            if (passbox == null) return;
            // The bytes from Cryptify are read as UTF-16 text, so Crypted can hold them as a
            // string.
            VM.Crypted = System.Text.Encoding.Unicode.GetString(VM.Cryptify(passbox.SecurePassword));
        }
    }
}
