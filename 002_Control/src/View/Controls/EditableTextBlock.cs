/*
 * Swaps its Content between a TextBlock bound to Text and a TextBox, according to IsInEditMode.
 * Each change of IsInEditMode runs ShowMode through the property's callback. Entering edit mode
 * copies Text into the box, and leaving it writes the box back to Text, which binds two-way by
 * default, so an edit reaches the bound source. The box's key and focus handlers only clear
 * IsInEditMode, and Escape first resets the box's text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Control.View.Controls
{
    /// <summary>
    /// A text shown as a TextBlock that turns into a TextBox while IsInEditMode: Enter or leaving the box keeps the
    /// edited text, Escape restores it (renaming a job with F2).
    /// </summary>
    public class EditableTextBlock : ContentControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlock),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(EditableTextBlock),
            new PropertyMetadata(false, (o, args) => ((EditableTextBlock)o).ShowMode()));

        private readonly TextBlock textBlock = new TextBlock { TextTrimming = TextTrimming.CharacterEllipsis };
        private readonly TextBox textBox = new TextBox();

        public EditableTextBlock()
        {
            textBlock.SetBinding(TextBlock.TextProperty, new Binding("Text") { Source = this });
            textBox.KeyDown += (sender, args) =>
            {
                if (args.Key == Key.Enter)
                    IsInEditMode = false;
                else if (args.Key == Key.Escape)
                {
                    // The box is restored before the flag is cleared, so ShowMode finds the texts
                    // equal and writes nothing back.
                    textBox.Text = Text;
                    IsInEditMode = false;
                }
            };
            textBox.LostKeyboardFocus += (sender, args) => IsInEditMode = false;
            // The callback does not run for the default value, so this call sets the first
            // Content. Without it the control would stay empty.
            ShowMode();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsInEditMode
        {
            get { return (bool)GetValue(IsInEditModeProperty); }
            set { SetValue(IsInEditModeProperty, value); }
        }

        private void ShowMode()
        {
            if (IsInEditMode)
            {
                textBox.Text = Text;
                Content = textBox;
                textBox.SelectAll();
                // The box has only just become the Content, so it is focused after the dispatcher
                // has done its pending work.
                Dispatcher.BeginInvoke(new System.Action(() => textBox.Focus()));
            }
            else
            {
                // Text is written back only when a box was shown. In the constructor's call
                // Content is still null, so nothing is written.
                if (ReferenceEquals(Content, textBox) && textBox.Text != Text)
                    Text = textBox.Text;
                Content = textBlock;
            }
        }
    }
}
