/*
 * UndoIcon code-behind that only loads its XAML content and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Control.View.Elements
{
    public partial class UndoIcon : UserControl
    {
        public UndoIcon()
        {
            InitializeComponent();
        }
    }
}
