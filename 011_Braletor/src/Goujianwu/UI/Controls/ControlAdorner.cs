/*
 * Hosts one control as the adorner's only visual child and lays it out over the whole adorned
 * element. Setting Child swaps the visual child and requests a new layout pass.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.Controls
{
    /// <summary>
    /// Adorner that shows a control (message bubble, popup messages, network notice) over the adorned
    /// element, laid out in the element's bounds.
    /// </summary>
    public class ControlAdorner : Adorner
    {
        private Control _child;

        public ControlAdorner(UIElement adornedElement) : base(adornedElement)
        {
        }

        public Control Child
        {
            get => _child;
            set
            {
                // The old child is detached first, since WPF lets a visual have only one parent
                // and the old child would otherwise stay in this adorner's tree.
                if (_child != null)
                {
                    RemoveVisualChild(_child);
                }
                _child = value;
                if (_child != null)
                {
                    AddVisualChild(_child);
                }
                InvalidateMeasure();
            }
        }

        protected override int VisualChildrenCount => _child == null ? 0 : 1;

        protected override Visual GetVisualChild(int index)
        {
            if (_child == null || index != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            return _child;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // The constraint is ignored: the child is measured at the adorned element's rendered
            // size, and the adorner takes that size too.
            _child?.Measure(AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _child?.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
