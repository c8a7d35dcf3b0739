namespace Import3D.View.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;

    /// <summary>
    ///  for creating a triangle or arrow member of the circle surrounding the axis indicator in control mode
    /// </summary>
    public class XformControl : UserControl
    {
        /// <summary>
        ///  constructor
        /// </summary>
        public XformControl()
        {
            // we'll always rotate this control about its center
            RenderTransformOrigin = new Point(0.5, 0.5);

            // all controls are contained in a canvas that is scaled by the user's camera zoom amt.
            // that will affect the color unless we bind the Foreground to the parent control's Foreground
            Binding b = new Binding
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Control), 1),
                Path = new PropertyPath("Foreground")
            };
            // FindAncestor at level 1 takes the nearest ancestor that is a Control, which need not
            // be the direct parent.
            SetBinding(ForegroundProperty, b);
        }

        /// <summary>
        ///  we'll rotate this control directly writing a dependency property triggers the
        ///  changed 
        /// </summary>
        private static readonly DependencyProperty RotationProperty =
            DependencyProperty.Register("Rotation", typeof(double), typeof(XformControl), new PropertyMetadata(0.0, OnAnglePropertyChanged));

        /// <summary>
        /// Callbacks fire only on change, so while Rotation and Scale keep their defaults of 0 and
        /// 1 this class sets no RenderTransform.
        /// </summary>
        public double Rotation
        {
            get { return (double)GetValue(RotationProperty); }
            set { SetValue(RotationProperty, value); }
        }

        /// <summary>
        ///  Scale of the xform in % e.g. 1.0 = 100%
        /// </summary>
        private static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register("Scale", typeof(double), typeof(XformControl), new PropertyMetadata(1.0, OnScalePropertyChanged));

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        /// <summary>
        /// Angle Property Changed event
        /// </summary>
        private static void OnAnglePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as XformControl;
            if (ctrl == null)
            {
                return;
            }

            var angle = e.NewValue as double?;
            if (!angle.HasValue)
            {
                return;
            }

            // The new transform is built from the stored Scale, so a rotation change keeps the
            // current scale. OnScalePropertyChanged mirrors this for rotation.
            SetTransforms(ctrl, ctrl.Scale, angle.Value);
        }

        /// <summary>
        /// Scale Property Changed event
        /// </summary>
        private static void OnScalePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as XformControl;
            if (ctrl == null)
            {
                return;
            }

            var scale = e.NewValue as double?;
            if (!scale.HasValue)
            {
                return;
            }

            SetTransforms(ctrl, scale.Value, ctrl.Rotation);
        }

        /// <summary>
        /// Sets the Xform.
        /// </summary>
        /// <param name="ctrl">The CTRL.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="angle">The angle.</param>
        private static void SetTransforms(XformControl ctrl, double scale, double angle)
        {
            // get transforms
            RotateTransform rt = new RotateTransform(angle);
            ScaleTransform st = new ScaleTransform(scale, scale);

            // combine transforms
            TransformGroup group = new TransformGroup();
            group.Children.Add(rt);
            // The scale is uniform, so rotating before or after scaling gives the same result.
            group.Children.Add(st);

            // Replaces any RenderTransform set elsewhere. Both transforms pivot on the centre set
            // by RenderTransformOrigin.
            ctrl.RenderTransform = group;
        }
    }
}
