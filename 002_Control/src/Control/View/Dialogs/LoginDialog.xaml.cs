/*
 * Collects a username and password, hashes the password and asks the server to log in, closing the
 * hosting window and calling the caller's action on any result other than Denied. Both the login
 * button and the Return key run TryLoginAsync, and a flag stops a second attempt while one is
 * still awaited.
 */
using CommonCS;
using Control.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading.Tasks;

namespace Control.View.Dialogs
{
    public partial class LoginDialog : UserControl
    {
        Action onOK;
        /// <summary>
        /// True only while LoginAsync is awaited; TryLoginAsync returns at once while it is set.
        /// </summary>
        bool loginInProgress;

        User CurrentUser { get { return App.VM.Server.LoginVM.CurrentUser; } }

        public LoginDialog(Server server, Action OnOK)
        {
            this.onOK = OnOK;
            this.DataContext = server;

            InitializeComponent();

            loginButton.Click += async (sender, args) =>
            {
                await TryLoginAsync();
            };
            cancelButton.Click += (sender, args) =>
            {
                Utils.CloseParentWindow(this);
            };
            this.Loaded += (sender, args) =>
            {
                // Styling and prefill run only when this control is hosted in a ModalDialogBox,
                // whose border and background are recoloured to match this control.
                var msgBox = Window.GetWindow(this) as ModalDialogBox;
                if (msgBox == null)
                {
                    return;
                }
                msgBox.BorderBrush = root.Background;
                msgBox.mainborder.Background = root.Background;

                string by = App.VM.Server.LoginVM.OperatedBy;
                // A non-empty OperatedBy name is shown as an orange note, formatted into the
                // translated text.
                if (!by.IsNullOrEmpty())
                {
                    errorString.Foreground = Brushes.Orange;
                    errorString.Text = string.Format(App.VM.transtext["login-errorString-operated"], by);
                }

                // An empty username is filled from the one saved in global settings; focus then
                // goes to the password box whenever a username is present.
                if (CurrentUser.Username.IsNullOrEmpty() && !(App.GlobalSettings.Username.IsNullOrEmpty()))
                {
                    CurrentUser.Username = App.GlobalSettings.Username;
                }

                if (CurrentUser.Username.IsNullOrEmpty())
                    usernameTextBox.Focus();
                else
                    passwordBox.Focus();
            };
            this.KeyDown += async (sender, args) =>
            {
                if (args.Key == Key.Escape)
                {
                    Utils.CloseParentWindow(this);
                }
                else if (args.Key == Key.Return)
                {
                    await TryLoginAsync();
                }
            };
        }

        private async Task TryLoginAsync()
        {
            if (loginInProgress)
            {
                return;
            }
            var transtext = App.VM.transtext;
            string username = CurrentUser.Username;

            if (username.IsNullOrEmpty())
            {
                errorString.Foreground = Brushes.Red;
                errorString.Text = transtext["Enter username"];
                return;
            }
            if (passwordBox.SecurePassword.Length == 0)
            {
                errorString.Foreground = Brushes.Red;
                errorString.Text = transtext["Enter password"];
                return;
            }
            // Only the hash made from the SecureString is passed to the server.
            string hash = TextUtilities.HashSecureString(passwordBox.SecurePassword);
            errorString.Foreground = Brushes.White;
            errorString.Text = transtext["Logging in ..."];
            // The username is saved before the server answers, so it is kept even when access is
            // denied.
            App.GlobalSettings.Username = username;
            loginInProgress = true;
            var loginResult = await App.VM.Server.LoginAsync(CurrentUser.Username, hash);
            loginInProgress = false;
            // Any access level other than Denied counts as success.
            if (loginResult != Imported.AccessLevels.Denied)
            {
                Utils.CloseParentWindow(this);
                if (onOK != null)
                {
                    onOK.Invoke();
                }
            }
            else
            {
                errorString.Foreground = Brushes.Red;
                errorString.Text = transtext["Access denied"];
            }
        }
    }
}
