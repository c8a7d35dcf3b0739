/*
 * Arrow graphic built on XformControl: its drawing comes from the XAML, and any extra behavior
 * comes from the base class.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Control.ViewModel;
using Control.View.Controls;
using CommonCS;

namespace Control.View.Elements
{
    /// <summary>
    /// Shows an arrow
    /// </summary>
    public partial class Arrow : XformControl
    {
        public Arrow()
        {
            InitializeComponent();
        }
    }
}
