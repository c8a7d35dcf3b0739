/*
 * Holds a WPF window's state and bounding rectangle as two public fields that start at their
 * defaults.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Imported;
using GongSolutions.Wpf.DragDrop;
using System.Windows.Interop;
using System.Speech.Synthesis;


namespace Control
{
	public class WindowPosition {
		public System.Windows.WindowState State;
		public System.Windows.Rect Pos;

		public WindowPosition(){}
	}
}
