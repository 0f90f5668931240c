/*
 * Builds a spotlight overlay: a geometry that covers the whole capture area except for a hole
 * where the tool's border rectangle or circle sits. InitTool sets the origin to zero, a nearly
 * invisible border brush and the full-area rectangle m_RectMain, and it has to run before
 * MoveTool, which reads that rectangle. MoveTool first trims the hole to the area, either by
 * clamping the rectangle or by replacing the circle with the arcs that stay inside each edge it
 * crosses. It then XORs the hole with m_RectMain and stores the result in m_path, which
 * GetDrawPath returns.
 */
using System;
using System.Windows;
using System.Windows.Media;
using WpfApp1;

namespace Magnifier
{
    class RSToolSportLight : RSToolBase
    {
        /// <summary>
        /// Rebuilds m_path from the current m_RectBorder and m_iShape. A shape other than Rectangle
        /// or Ellipse leaves g1 null, so m_path becomes null.
        /// </summary>
        public override void MoveTool(int x, int y)
        {
            PathGeometry g1 = null;
            // g2 is the full area. XOR with a shape that lies inside it leaves the area minus that
            // shape, which is why each branch first trims the shape to the area.
            RectangleGeometry g2 = new RectangleGeometry(m_RectMain);
            if (m_iShape == Win32Api.SwitchShape.Rectangle)
            {

                // This clamp changes m_RectBorder itself, so the trimmed size carries into later
                // calls. Without it, XOR would fill the part sticking outside the area. Example: Y
                // = -30 and Height = 100 become Y = 0 and Height = 70.
                if (m_RectBorder.Y < 0)
                {
                    m_RectBorder.Height = m_RectBorder.Height - Math.Abs(m_RectBorder.Y);
                    m_RectBorder.Y = 0;
                }
                if (m_RectBorder.Y + m_RectBorder.Height > m_srch)
                {
                    m_RectBorder.Height = m_srch - Math.Abs(m_RectBorder.Y);
                }
                // The left edge is m_ox. With m_ox = 0 and X = -20, Width shrinks by 20 and X
                // becomes 0.
                if (m_RectBorder.X < m_ox)
                {
                    m_RectBorder.Width = m_RectBorder.Width - Math.Abs(m_RectBorder.X - m_ox);
                    m_RectBorder.X = m_ox;
                }
                // The right-hand trim keeps X + |m_ox| + Width no larger than m_srcw.
                if (m_RectBorder.X + Math.Abs(m_ox) + m_RectBorder.Width > m_srcw)
                {
                    m_RectBorder.Width = m_srcw - Math.Abs(m_RectBorder.X) - Math.Abs(m_ox);
                }
                g1 = Geometry.Combine(new RectangleGeometry(m_RectBorder), g2, GeometryCombineMode.Xor, null);
            }
            else if (m_iShape == Win32Api.SwitchShape.Ellipse)
            {
                // Both radii are Width / 2, so the hole is always a circle; Height only moves its
                // centre vertically.
                EllipseGeometry g3 = new EllipseGeometry(new Point(m_RectBorder.X + m_RectBorder.Width / 2, m_RectBorder.Y + m_RectBorder.Height / 2), m_RectBorder.Width / 2, m_RectBorder.Width / 2);
                bool bIsIntersected = false;
                PathGeometry r = null;
                // The centre's y is less than the radius, so the circle reaches above y = 0.
                if (m_RectBorder.Y + m_RectBorder.Height / 2 < m_RectBorder.Width / 2)
                {
                    // Distance from the circle centre down to the top edge, and the radius. With
                    // Width and Height 200 and Y = -40: w = 60, h = 100, half-chord h1 = 80, so the
                    // chord runs from centre-x - 80 to centre-x + 80 on y = 0.
                    double w = m_RectBorder.Height / 2 + m_RectBorder.Y;
                    double h = m_RectBorder.Width / 2;
                    double h1 = Math.Sqrt(h * h - w * w);
                    PathFigure p = new PathFigure();
                    p.StartPoint = new Point(m_RectBorder.X + m_RectBorder.Width / 2 - h1, 0);
                    ArcSegment arc = new ArcSegment();
                    arc.Point = new Point(m_RectBorder.X + m_RectBorder.Width / 2 + h1, 0);
                    // The cast happens before the division, so a Width of 201 gives an arc radius
                    // of 100, while g3 uses 100.5.
                    arc.Size = new Size(((int)m_RectBorder.Width / 2), (int)(m_RectBorder.Width / 2));
                    arc.RotationAngle = 0;
                    // Going counterclockwise from the left chord point passes below the chord and
                    // keeps the part of the circle inside the area. When filled, the figure is
                    // closed along the chord at y = 0.
                    arc.SweepDirection = SweepDirection.Counterclockwise;
                    // When the centre is below the edge, more than half the circle is inside, so
                    // the long way round is needed.
                    if (w > 0)
                    {
                        arc.IsLargeArc = true;
                    }
                    else
                    {
                        arc.IsLargeArc = false;
                    }
                    PathSegmentCollection pCollection = new PathSegmentCollection();
                    pCollection.Add(arc);
                    p.Segments = pCollection;
                    PathFigureCollection pfCollection = new PathFigureCollection();
                    pfCollection.Add(p);
                    PathGeometry pg = new PathGeometry();
                    pg.Figures = pfCollection;
                    // Each crossed edge yields the circle cut by that one edge. Intersecting them
                    // handles corners, for example a circle over both the top and left edges.
                    if (r == null)
                    {
                        r = pg;
                    }
                    else
                    {
                        r = Geometry.Combine(pg, r, GeometryCombineMode.Intersect, null);
                    }
                    bIsIntersected = true;
                }
                // The circle reaches past the bottom edge m_srch. w1 is the distance from the
                // centre down to that edge.
                if (m_RectBorder.Y + m_RectBorder.Height / 2 + m_RectBorder.Width / 2 > m_srch)
                {
                    double w1 = m_srch - m_RectBorder.Y - m_RectBorder.Height / 2;
                    double r1 = m_RectBorder.Width / 2;
                    double h2 = Math.Sqrt(r1 * r1 - w1 * w1);

                    PathFigure p3 = new PathFigure();
                    p3.StartPoint = new Point(m_RectBorder.X + m_RectBorder.Width / 2 - h2, m_srch);
                    ArcSegment a = new ArcSegment();
                    a.Point = new Point(m_RectBorder.X + m_RectBorder.Width / 2 + h2, m_srch);
                    a.Size = new Size(((int)m_RectBorder.Width / 2), (int)(m_RectBorder.Width / 2));
                    a.RotationAngle = 0;
                    // Clockwise from the left chord point runs over the top of the circle, so the
                    // arc keeps the part above the bottom edge.
                    a.SweepDirection = SweepDirection.Clockwise;
                    if (w1 > 0)
                    {
                        a.IsLargeArc = true;
                    }
                    else
                    {
                        a.IsLargeArc = false;
                    }
                    PathSegmentCollection pCollection3 = new PathSegmentCollection();
                    pCollection3.Add(a);
                    p3.Segments = pCollection3;
                    PathFigureCollection pfCollection3 = new PathFigureCollection();
                    pfCollection3.Add(p3);
                    PathGeometry pg3 = new PathGeometry();
                    pg3.Figures = pfCollection3;
                    if (r == null)
                    {
                        r = pg3;
                    }
                    else
                    {
                        r = Geometry.Combine(pg3, r, GeometryCombineMode.Intersect, null);
                    }
                    bIsIntersected = true;
                }

                // The circle starts left of m_ox. w1 is the negated distance from the centre to
                // that edge; its sign drops out when squared. Example: Width 200 and X = m_ox - 50
                // give w1 = -50 and h1 ≈ 86.6 on each side of the centre's y.
                if (m_RectBorder.X < m_ox)
                {
                    double w1 = Math.Abs(m_RectBorder.X - m_ox) - m_RectBorder.Width / 2;
                    double r1 = m_RectBorder.Width / 2;
                    double h1 = Math.Sqrt(r1 * r1 - w1 * w1);
                    PathFigure p2 = new PathFigure();
                    p2.StartPoint = new Point(m_ox, m_RectBorder.Y + m_RectBorder.Height / 2 - h1);
                    ArcSegment arc = new ArcSegment();
                    arc.Point = new Point(m_ox, m_RectBorder.Y + m_RectBorder.Height / 2 + h1);
                    arc.Size = new Size(((int)m_RectBorder.Width / 2), (int)(m_RectBorder.Width / 2));
                    arc.RotationAngle = 0;
                    // Clockwise from the upper chord point runs round the right side, which is
                    // inside the area.
                    arc.SweepDirection = SweepDirection.Clockwise;
                    // m_ox - X < r1 means the centre is right of the edge, so the larger part of
                    // the circle is inside.
                    if (Math.Abs(m_RectBorder.X - m_ox) < r1)
                    {
                        arc.IsLargeArc = true;
                    }
                    else
                    {
                        arc.IsLargeArc = false;
                    }
                    PathSegmentCollection pCollection = new PathSegmentCollection();
                    pCollection.Add(arc);
                    p2.Segments = pCollection;
                    PathFigureCollection pfCollection = new PathFigureCollection();
                    pfCollection.Add(p2);
                    PathGeometry pg = new PathGeometry();
                    pg.Figures = pfCollection;
                    if (r == null)
                    {
                        r = pg;
                    }
                    else
                    {
                        r = Geometry.Combine(pg, r, GeometryCombineMode.Intersect, null);
                    }
                    bIsIntersected = true;
                }
                // The right edge is taken as m_srcw + m_ox. w1 is the distance from the centre
                // across to it.
                if (m_RectBorder.X + Math.Abs(m_ox) + m_RectBorder.Width > m_srcw)
                {
                    double w1 = m_srcw + m_ox - (m_RectBorder.Width / 2 + m_RectBorder.X);
                    double r1 = m_RectBorder.Width / 2;
                    double h1 = Math.Sqrt(r1 * r1 - w1 * w1);

                    PathFigure p2 = new PathFigure();
                    p2.StartPoint = new Point(m_srcw + m_ox, m_RectBorder.Y + m_RectBorder.Height / 2 - h1);
                    ArcSegment a = new ArcSegment();
                    a.Point = new Point(m_srcw + m_ox, m_RectBorder.Y + m_RectBorder.Height / 2 + h1);
                    a.Size = new Size(((int)m_RectBorder.Width / 2), (int)(m_RectBorder.Width / 2));
                    a.RotationAngle = 0;
                    // Counterclockwise from the upper point runs round the left side, which is
                    // inside the area.
                    a.SweepDirection = SweepDirection.Counterclockwise;
                    // This holds when the centre is still left of the right edge.
                    if (m_srcw - m_RectBorder.X - Math.Abs(m_ox) > r1)
                    {
                        a.IsLargeArc = true;
                    }
                    else
                    {
                        a.IsLargeArc = false;
                    }
                    PathSegmentCollection pCollection = new PathSegmentCollection();
                    pCollection.Add(a);
                    p2.Segments = pCollection;
                    PathFigureCollection pfCollection = new PathFigureCollection();
                    pfCollection.Add(p2);
                    PathGeometry pg = new PathGeometry();
                    pg.Figures = pfCollection;
                    if (r == null)
                    {
                        r = pg;
                    }
                    else
                    {
                        r = Geometry.Combine(pg, r, GeometryCombineMode.Intersect, null);
                    }
                    bIsIntersected = true;
                }
                // A circle that touches no edge is cut out whole.
                if (!bIsIntersected)
                {
                    g1 = Geometry.Combine(g3, g2, GeometryCombineMode.Xor, null);
                }
                else
                {
                    g1 = Geometry.Combine(r, g2, GeometryCombineMode.Xor, null);
                }
            }
            // m_path keeps the result until the next MoveTool call, and GetDrawPath reads it from
            // here.
            m_path = g1;
        }

        public override PathGeometry GetDrawPath()
        {
            return m_path;
        }

        public override Brush GetBorderBrush()
        {
            return m_BorderBrush;
        }

        public override Brush GetMainBrush()
        {
            // m_BackgroundBrush is not assigned in this class, so it comes from whatever the base
            // class or callers set.
            return m_BackgroundBrush;
        }

        /// <summary>
        /// m_srcw and m_srch must already be set, because m_RectMain is built from them and
        /// MoveTool reads it.
        /// </summary>
        public override void InitTool()
        {
            m_ox = 0;
            m_oy = 0;
            // Alpha 1 out of 255 gives a nearly transparent black border until SetBorderShowBrush
            // replaces it.
            Color color = Color.FromArgb(1, 0, 0, 0);
            m_BorderBrush = new SolidColorBrush(color);
            m_RectMain = new Rect(m_ox, m_oy, m_srcw, m_srch);
        }

        /// <summary>
        /// Replaces the brush that GetBorderBrush returns, including the nearly transparent one
        /// from InitTool.
        /// </summary>
        public override void SetBorderShowBrush(Brush brush)
        {
            m_BorderBrush = brush;
        }
    }
}
