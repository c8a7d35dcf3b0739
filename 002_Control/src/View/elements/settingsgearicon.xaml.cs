/*
 * SettingsGearIcon control derived from XformControl: its constructor only loads the XAML, so its
 * appearance is set in markup and any shared behavior in the base class.
 */
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using Control.View.Controls;
using Control.ViewModel;
using CommonCS;

namespace Control.View.Elements
{
    /// <summary>
    /// Interaction logic for SettingsGearIcon.xaml
    /// </summary>
    public partial class SettingsGearIcon : XformControl
    {
        public SettingsGearIcon()
        {
            InitializeComponent();
        }

    }
}
