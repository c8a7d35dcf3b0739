using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Control.View.Transition;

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
