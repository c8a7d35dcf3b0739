/*
 * Draws a busy indicator of ten dots on a circle, whose staggered opacities make a bright spot
 * appear to rotate, and shows it only after a delay. Becoming visible makes the control
 * transparent and starts delayTimer. The first tick of delayTimer makes the control opaque, starts
 * animationTimer and stops itself, so short waits never show the spinner. Becoming hidden stops
 * both timers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using CommonCS;
using Imported;
using System.Windows.Threading;
using System.Runtime.CompilerServices;

namespace Control.View.Controls
{
   public partial class WaitControl : UserControl
   {
      private static readonly DependencyProperty TextProperty =
        DependencyProperty.Register("Text", typeof(string), typeof(WaitControl), new PropertyMetadata(string.Empty));

      public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }

      private static readonly DependencyProperty DelayProperty =
          DependencyProperty.Register("Delay", typeof(double), typeof(WaitControl), new PropertyMetadata(1000.0));

      public double Delay { get { return (double)GetValue(DelayProperty); } set { SetValue(DelayProperty, value); } }

      private readonly DispatcherTimer animationTimer;
      private readonly DispatcherTimer delayTimer;

      public WaitControl()
         : this(string.Empty)
      {
      }

      public WaitControl(string text)
      {
         InitializeComponent();

         this.Loaded += delegate
         {
            for (int loop = 0; loop < 10; loop++)
            {
               var ellipse = new Ellipse();
               // Dots are 36 degrees apart on a radius-50 circle centred at (50,50): loop 0 lands
               // at (50,0) and loop 5 at (50,100).
               ellipse.SetValue(Canvas.LeftProperty, 50.0 + (Math.Sin(Math.PI + (loop * Math.PI * 0.2)) * 50));
               ellipse.SetValue(Canvas.TopProperty, 50.0 + (Math.Cos(Math.PI + (loop * Math.PI * 0.2)) * 50));
               // Starting opacities run 1.0, 0.9 down to 0.1, which gives the trail its gradient.
               ellipse.Opacity = (10.0 - loop) / 10.0;
               ellipse.Fill = waitcontrol.Foreground;
               canvas.Children.Add(ellipse);
            }
         };

         animationTimer = new DispatcherTimer(DispatcherPriority.ContextIdle, this.Dispatcher);
         animationTimer.Interval = TimeSpan.FromMilliseconds(75);
         animationTimer.Tick += delegate
         {
            foreach (var ellipse in canvas.Children)
            {
               var thisellipse = ellipse as Ellipse;

               if (thisellipse != null)
               {
                  // Each 75 ms tick dims every dot by 0.1 and wraps it back to 1 once it reaches
                  // zero or below, so the staggered values keep the gradient moving round the
                  // circle.
                  if (thisellipse.Opacity <= 0)
                     thisellipse.Opacity = 1;
                  else
                     thisellipse.Opacity -= 0.1;
               }
            }
         };

         delayTimer = new DispatcherTimer(DispatcherPriority.ContextIdle, this.Dispatcher);
         // Interval is read from Delay only once, here after InitializeComponent; changing Delay
         // later leaves it unchanged.
         delayTimer.Interval = TimeSpan.FromMilliseconds(Delay);
         delayTimer.Tick += delegate
         {
            this.Opacity = 1;
            this.Start();
            delayTimer.Stop();
         };

         this.IsVisibleChanged += (sender, args) =>
            {
               if ((bool)args.NewValue)
               {
                  this.Opacity = 0;
                  delayTimer.Start();
               }
               else
               {
                  this.Stop();
               }
            };
         this.Text = text;
      }

      private void Start()
      {
         animationTimer.Start();
      }

      private void Stop()
      {
         delayTimer.Stop();
         animationTimer.Stop();
      }
   }
}
