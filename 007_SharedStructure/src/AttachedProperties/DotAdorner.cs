/*
 * Draws a small red dot at an element's top-right corner on the element's adorner layer, switched
 * by the DotAdornerShow attached bool. Setting it to true adds a DotAdorner to the layer. Setting
 * it to false removes every adorner on that element, not just the dot.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace SharedStructure.AttachedProperties
{
    public class DotAdorner : Adorner
    {
        public DotAdorner(UIElement adornedElement) : base(adornedElement)
        {
            // Lets mouse input pass through the dot to whatever lies beneath.
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The centre sits on the right edge, 4 units down. With radius 4 the dot spans y 0 to
            // 8, and its right half lies outside the element.
            double x = AdornedElement.RenderSize.Width;
            double y = 4;
            Pen p = new Pen(new SolidColorBrush(Colors.Red), 1.0);
            drawingContext.DrawEllipse(new SolidColorBrush(Colors.Red), p, new Point(x, y), 4, 4);
        }
    }

    public class AttachedDecorator
    {
        public static readonly DependencyProperty DotAdornerShowProperty =
           DependencyProperty.RegisterAttached("DotAdornerShow", typeof(bool), typeof(AttachedDecorator), new
               PropertyMetadata(false, OnDotAdornerShowChanged));

        public static bool GetDotAdornerShow(DependencyObject obj)
        {
            return (bool)obj.GetValue(DotAdornerShowProperty);
        }

        public static void SetDotAdornerShow(DependencyObject obj, bool value)
        {
            obj.SetValue(DotAdornerShowProperty, value);
        }

        private static void OnDotAdornerShowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is UIElement ele))
                return;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(ele);

            // If no adorner layer is found above the element, for example before it is placed in a
            // tree that has one, nothing is added and the change is not retried later.
            if (layer == null)
                return;
            if (GetDotAdornerShow(d))
            {
                layer.Add(new DotAdorner(ele));
            }
            else
            {
                Adorner[] adorners = layer.GetAdorners(ele);
                if (adorners != null)
                {
                    foreach (Adorner adorner in adorners)
                    {
                        layer.Remove(adorner);
                    }
                }
            }
        }
    }
}
