/*
 * Code-behind for the LogIcon control, which only loads its XAML content and has no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Markup;
using CommonCS;

namespace Control.View.Elements
{
    public partial class LogIcon : UserControl
    {
        public LogIcon()
        {
            InitializeComponent();
        }

    }
}
