/*
 * Vertical ruler label that works like RulerElement but shifts upward. On each resize the text
 * moves up by half its width. The exception is the first RulerElementVert in the enclosing Ruler,
 * which keeps a zero margin.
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
    /// Label to replace tick marks on a vertical Ruler
    /// </summary>
    public partial class RulerElementVert : UserControl
    {
        public RulerElementVert()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cached after the first resize that finds a parent Ruler, and looked up again while no
        /// Ruler is found.
        /// </summary>
        private RulerElementVert firstElementInParentRuler;
        private void label_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            TextBlock rule = sender as TextBlock;
            if (rule == null) return;
            if (firstElementInParentRuler == null)
            {
                Ruler parentRuler = rule.GetFirstParentOfType<Ruler>();
                if (parentRuler != null)
                {
                    firstElementInParentRuler = parentRuler.GetFirstChildOfType<RulerElementVert>();
                }
            }
            if (firstElementInParentRuler == this)
            {
                rule.Margin = new Thickness();
            }
            else
            {
                // The upward offset uses Width, not Height, so a label 30 wide moves up by 15.
                rule.Margin = new Thickness(0, -e.NewSize.Width / 2, 0, 0);
            }
        }
    }
}
