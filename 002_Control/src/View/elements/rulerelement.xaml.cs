/*
 * Horizontal ruler label centered on its position. On each resize the text shifts left by half its
 * width. The exception is the first RulerElement in the enclosing Ruler, which keeps a zero
 * margin.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using CommonCS;
using Control.View.Controls;

namespace Control.View.Elements
{
    /// <summary>
    /// Top or bottom label to replace tick marks on Ruler
    /// </summary>
    public partial class RulerElement : UserControl
    {
        public RulerElement()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Found once through the parent Ruler and then cached. It stays null, and is searched for
        /// again on each resize, while there is no Ruler ancestor.
        /// </summary>
        private RulerElement firstElementInParentRuler;
        private void label_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            TextBlock rule = sender as TextBlock;
            if (rule == null) return;
            if (firstElementInParentRuler == null)
            {
                Ruler parentRuler = rule.GetFirstParentOfType<Ruler>();
                if (parentRuler != null)
                {
                    firstElementInParentRuler = parentRuler.GetFirstChildOfType<RulerElement>();
                }
            }
            if (firstElementInParentRuler == this)
            {
                rule.Margin = new Thickness();
            }
            else
            {
                // Example: a label 40 wide gets a left margin of -20.
                rule.Margin = new Thickness(-e.NewSize.Width / 2, 0, 0, 0);
            }
        }
    }
}
