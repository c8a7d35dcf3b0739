/*
 * Shows any FrameworkElement in a window owned by the main window, sized and titled from that
 * element. While the window is open, the main window's fog overlay is visible, and the Closed
 * handler hides it again. Escape and the close button both close the window.
 */
namespace Control.View.Dialogs
{
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for ModalDialogBox.xaml
    /// </summary>
    public partial class ModalDialogBox
    {
        private readonly MainWindow mainWindow;

        public ModalDialogBox()
        {
            this.InitializeComponent();

            // App.mainWindow must be a MainWindow; otherwise the cast yields null and the fog
            // access below throws.
            this.Owner = App.mainWindow;
            this.mainWindow = this.Owner as MainWindow;
            this.mainWindow.fog.Visibility = Visibility.Visible;

            this.KeyDown += (o1, e1) =>
                {
                    switch (e1.Key)
                    {
                        case Key.Escape:
                            Close();
                            break;
                    }
                };

            this.CloseButton.Click += (o1, e1) => Close();
            // Hiding the fog on Closed covers every way of closing, including Escape, the button
            // and the owner.
            this.Closed += (sender, args) => this.mainWindow.fog.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// content.Tag must be non-null because it supplies the title.
        /// </summary>
        public static void ShowDialog(FrameworkElement content)
        {
            var window = new ModalDialogBox
                {
                    content = { Content = content },
                    Title = content.Tag.ToString(),
                    Width = content.Width,
                    Height = content.Height,
                };

            // Show() does not block, so the fog overlay is what visually covers the main window
            // while this is open.
            window.Show();
        }
    }
}
