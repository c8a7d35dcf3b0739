/*
 * Provides a draggable, borderless-style host window that wraps any FrameworkElement passed to
 * ShowDialog. The element's Tag becomes the window title, and its Width and Height size the
 * window. The Escape key and the close button both close it.
 */
namespace Control.View.Dialogs
{
    using System.Windows;
    using CommonCS;
    using System.Windows.Input;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for FixedDialogBox.xaml
    /// </summary>
    public partial class FixedDialogBox
    {
        public FixedDialogBox()
        {
            this.InitializeComponent();

            // Dragging is set up before the key and button handlers so the whole window surface
            // can move it.
            this.AddBehavior_Draggable(3);  // 3 pixel threshold, or have to move 3 pixels to start dragging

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
        }

        /// <summary>
        /// content.Tag must be non-null, because its ToString() supplies the title; content must
        /// also have explicit Width and Height, or the window receives NaN sizes.
        /// </summary>
        public static void ShowDialog(Window owner, FrameworkElement content)
        {
            var window = new FixedDialogBox
            {
                Owner = owner,
                content = { Content = content },
                Title = content.Tag.ToString(),
                Width = content.Width,
                Height = content.Height,
            };

            // Show() returns at once, so the caller continues while the window stays open
            // alongside its owner.
            window.Show();
        }
    }
}
