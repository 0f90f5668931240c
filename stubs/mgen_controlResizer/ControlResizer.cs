// Stand-in for the mgen_controlResizer library, which is not to be had: it lets the user resize
// an element by dragging its edges and reports each step through the Resize event.
using System;
using System.Windows;
using System.Windows.Input;

namespace mgen_controlResizer
{
    public class ControlResizeEventArgs : EventArgs
    {
        /// <summary>
        /// true for the left (top) edge, false for the right (bottom) one, null when that axis is
        /// not dragged.
        /// </summary>
        public bool? LeftDirection { get; set; }
        public bool? TopDirection { get; set; }
        /// <summary>
        /// The growth of the width and height for this step.
        /// </summary>
        public double HorizontalChange { get; set; }
        public double VerticalChange { get; set; }
    }

    public class ControlResizer
    {
        private readonly FrameworkElement m_element;
        private readonly Thickness m_handles;
        private readonly double m_scale;
        private bool? m_left;
        private bool? m_top;
        private Point m_last;

        /// <summary>
        /// The element's corner radius, kept by the caller.
        /// </summary>
        public double Radius { get; set; }

        public event EventHandler<ControlResizeEventArgs> Resize;

        /// <summary>
        /// handles is the width of the drag band inside each edge; scale multiplies the drag
        /// distance into the reported change.
        /// </summary>
        public ControlResizer(FrameworkElement element, Thickness handles, double scale)
        {
            m_element = element;
            m_handles = handles;
            m_scale = scale;
            element.MouseLeftButtonDown += Element_MouseLeftButtonDown;
            element.MouseMove += Element_MouseMove;
            element.MouseLeftButtonUp += Element_MouseLeftButtonUp;
        }

        private void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(m_element);
            m_left = p.X <= m_handles.Left ? true : p.X >= m_element.ActualWidth - m_handles.Right ? false : (bool?)null;
            m_top = p.Y <= m_handles.Top ? true : p.Y >= m_element.ActualHeight - m_handles.Bottom ? false : (bool?)null;
            if (m_left.HasValue || m_top.HasValue)
            {
                // Positions are taken in the parent, which does not move while the element resizes.
                m_last = e.GetPosition(m_element.Parent as IInputElement);
                m_element.CaptureMouse();
                e.Handled = true;
            }
        }

        private void Element_MouseMove(object sender, MouseEventArgs e)
        {
            if (!m_element.IsMouseCaptured || Resize == null)
            {
                return;
            }
            Point p = e.GetPosition(m_element.Parent as IInputElement);
            double dx = (p.X - m_last.X) * m_scale;
            double dy = (p.Y - m_last.Y) * m_scale;
            m_last = p;

            ControlResizeEventArgs args = new ControlResizeEventArgs();
            args.LeftDirection = m_left;
            args.TopDirection = m_top;
            // Dragging the left or top edge outwards is a negative move and a positive growth.
            args.HorizontalChange = m_left.HasValue ? (m_left.Value ? -dx : dx) : 0;
            args.VerticalChange = m_top.HasValue ? (m_top.Value ? -dy : dy) : 0;
            Resize(this, args);
        }

        private void Element_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_element.IsMouseCaptured)
            {
                m_element.ReleaseMouseCapture();
            }
            m_left = null;
            m_top = null;
        }
    }
}
