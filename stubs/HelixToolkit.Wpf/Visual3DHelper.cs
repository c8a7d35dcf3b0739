// Stand-in for HelixToolkit.Wpf's Visual3DHelper (HelixToolkit is not served by any registry): a visual's transform
// to the world, and a walk over the models a visual holds.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public static class Visual3DHelper
    {
        /// <summary>The transform of the visual and of the 3D visuals holding it, in one matrix.</summary>
        public static Matrix3D GetTransform(this Visual3D visual)
        {
            var matrix = Matrix3D.Identity;
            for (DependencyObject node = visual; node is Visual3D current; node = VisualTreeHelper.GetParent(current))
                if (current.Transform != null)
                    matrix.Append(current.Transform.Value);
            return matrix;
        }

        /// <summary>Calls action for each model of type T in the visual and its children, with its transform to the visual's parent.</summary>
        public static void Traverse<T>(this Visual3D visual, Action<T, Transform3D> action) where T : Model3D
        {
            var transform = Then(visual.Transform, Transform3D.Identity);
            var modelVisual = visual as ModelVisual3D;
            if (modelVisual == null) return;
            Traverse(modelVisual.Content, transform, action);
            foreach (var child in modelVisual.Children)
                child.Traverse<T>((model, inner) => action(model, Then(inner, transform)));
        }

        static void Traverse<T>(Model3D model, Transform3D transform, Action<T, Transform3D> action) where T : Model3D
        {
            if (model == null) return;
            transform = Then(model.Transform, transform);
            if (model is Model3DGroup group)
                foreach (var child in group.Children)
                    Traverse(child, transform, action);
            if (model is T found)
                action(found, transform);
        }

        static Transform3D Then(Transform3D first, Transform3D second)
        {
            return first == null ? second : new MatrixTransform3D(first.Value * second.Value);
        }
    }
}
