using System.Windows.Controls;

namespace CommonCS
{
    /// <summary>
    /// WPF helpers shared by the programs' controls.
    /// </summary>
    public static class Utils
    {
        /// <summary>Writes the text box's text to its binding source.</summary>
        public static void UpdateTextBox(TextBox textBox)
        {
            var binding = textBox.GetBindingExpression(TextBox.TextProperty);
            if (binding != null)
                binding.UpdateSource();
        }

        /// <summary>Writes the text box's text to its binding source when the text box loses keyboard focus.</summary>
        public static void AddBehavior_TextBoxUpdateSourceOnFocusLost(TextBox textBox)
        {
            textBox.LostKeyboardFocus += (sender, args) => UpdateTextBox(textBox);
        }
    }
}
