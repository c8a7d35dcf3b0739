/*
 * UserControl that rotates and scales itself about its centre and takes its Foreground from the
 * nearest ancestor Control. Changing Rotation or Scale rebuilds the whole RenderTransform from the
 * new value and the other property's current value, so neither setting overwrites the other.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Control.View.Controls {
	/// <summary>
	/// Easy control for rotation and scale
	/// </summary>
	public class XformControl : UserControl {
		public XformControl() {
			// A centred origin makes both transforms pivot on the middle of the control rather
			// than its top-left corner.
			RenderTransformOrigin = new Point(0.5,0.5);
			// Ancestor level 1 selects the first Control above this one, whose Foreground this
			// control follows.
			Binding binding = new Binding {
				RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(System.Windows.Controls.Control), 1),
				Path = new PropertyPath("Foreground")
			};
			SetBinding(System.Windows.Controls.Control.ForegroundProperty, binding);
		}

		//! angle in degrees
		public double Rotation {
			get { return (double)GetValue(RotationProperty); }
			set { SetValue(RotationProperty, value); }
		}
		private static readonly DependencyProperty RotationProperty =
			DependencyProperty.Register("Rotation", typeof(double), typeof(XformControl), new PropertyMetadata(0.0, OnAnglePropertyChanged));

		//! zoom factor
		public double Scale {
			get { return (double)GetValue(ScaleProperty); }
			set { SetValue(ScaleProperty, value); }
		}
		private static readonly DependencyProperty ScaleProperty =
			DependencyProperty.Register("Scale", typeof(double), typeof(XformControl), new PropertyMetadata(1.0, OnScalePropertyChanged));


		private static void OnAnglePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			XformControl control = d as XformControl;
			if (control == null) { return; }

			double? newValue = e.NewValue as double?;
			if (newValue == null) { return; }
			SetTransforms(control, control.Scale, (double)newValue);
		}
		private static void OnScalePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			XformControl control = d as XformControl;
			if (control == null) { return; }

			double? newValue = e.NewValue as double?;
			if (newValue == null) { return; }
			SetTransforms(control, (double)newValue, control.Rotation);
		}
		/// <summary>
		/// The scale is uniform, so its order with the rotation does not change the result; a new
		/// group is built on every change, and the angle is in degrees, clockwise on screen.
		/// </summary>
		private static void SetTransforms(XformControl ctrl, double scale, double angle) {
			RotateTransform rotateTransform = new RotateTransform(angle);
			ScaleTransform scaleTransform = new ScaleTransform(scale,scale);
			TransformGroup tr = new TransformGroup();
			tr.Children.Add(rotateTransform);
			tr.Children.Add(scaleTransform);
			ctrl.RenderTransform = tr;
		}
	}
}
