/*
 * PrinterIcon control derived from XformControl: the constructor only loads the XAML, so its look
 * is set in markup and any shared behavior in the base.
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
    /// Interaction logic for printericon.xaml
    /// </summary>
    public partial class PrinterIcon : XformControl
    {
        public PrinterIcon()
        {
            InitializeComponent();
        }

    }
}
