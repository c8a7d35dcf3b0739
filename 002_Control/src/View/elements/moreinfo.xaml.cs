/*
 * MoreInfo control code-behind that only loads the content defined in XAML and adds no behavior.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Markup;

namespace Control.View.Elements
{
    public partial class MoreInfo : UserControl
    {
        public MoreInfo()
        {
            InitializeComponent();
        }
    }
}
