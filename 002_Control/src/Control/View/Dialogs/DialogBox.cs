using System.Linq;
using System.Windows;

namespace Control.View.Dialogs
{
    public static class DialogBox
    {
        /// <summary>
        /// Shows the content in a dialog box beside the owner, or closes the box that shows the same kind of content.
        /// </summary>
        public static void ToggleDialog(Window owner, FrameworkElement content)
        {
            var open = Application.Current.Windows.OfType<FixedDialogBox>().FirstOrDefault(box => box.content.Content?.GetType() == content.GetType());
            if (open != null)
                open.Close();
            else
                FixedDialogBox.ShowDialog(owner, content);
        }
    }
}
