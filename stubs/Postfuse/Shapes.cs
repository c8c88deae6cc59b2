// Stand-in for the Postfuse graph-view library, which can't be had: shapes that nodes draw.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Postfuse
{
    /// <summary>
    /// A box holding a text, centred on x, y.
    /// </summary>
    public static class GraphTextNode
    {
        public static Rectangle GetClientRectangle(float x, float y, float w, float h)
        {
            return Rectangle.FromLTRB((int)Math.Floor(x - w / 2), (int)Math.Floor(y - h / 2), (int)Math.Ceiling(x + w / 2), (int)Math.Ceiling(y + h / 2));
        }

        public static PointF[] GetContour(float x, float y, float w, float h)
        {
            return RectangleMisc.GetContour(x - w / 2, y - h / 2, w, h);
        }

        /// <summary>
        /// The box, the text wrapped in it, and a focus frame when focused.
        /// </summary>
        public static void Draw(Graphics g, string text, Font font, Pen pen, Brush backBrush, Brush textBrush,
            float x, float y, float w, float h, bool focused)
        {
            Rectangle r = GetClientRectangle(x, y, w, h);
            g.FillRectangle(backBrush, r);
            g.DrawRectangle(pen, r);
            g.DrawString(text, font, textBrush, new RectangleF(x - w / 2, y - h / 2, w, h));
            if (focused) DrawFocus(g, r);
        }

        internal static void DrawFocus(Graphics g, Rectangle r)
        {
            r.Inflate(PostfuseView.FocusMargin, PostfuseView.FocusMargin);
            using (Pen pen = new Pen(Color.Black))
            {
                pen.DashStyle = DashStyle.Dot;
                g.DrawRectangle(pen, r);
            }
        }
    }

    /// <summary>
    /// An ellipse centred on x, y.
    /// </summary>
    public static class GraphEllipseNode
    {
        private const int Corners = 24;

        public static void Draw(Graphics g, float x, float y, float w, float h, Pen pen, Brush brush, bool focused)
        {
            g.FillEllipse(brush, x - w / 2, y - h / 2, w, h);
            g.DrawEllipse(pen, x - w / 2, y - h / 2, w, h);
            if (focused) GraphTextNode.DrawFocus(g, GraphTextNode.GetClientRectangle(x, y, w, h));
        }

        public static PointF[] GetContour(float x, float y, float w, float h)
        {
            PointF[] contour = new PointF[Corners];
            for (int i = 0; i < Corners; i++)
            {
                double a = 2 * Math.PI * i / Corners;
                contour[i] = new PointF(x + (float)Math.Cos(a) * w / 2, y + (float)Math.Sin(a) * h / 2);
            }
            return contour;
        }
    }

    public static class RectangleMisc
    {
        /// <summary>
        /// The four corners of the rectangle at x, y.
        /// </summary>
        public static PointF[] GetContour(float x, float y, float w, float h)
        {
            return new PointF[] { new PointF(x, y), new PointF(x + w, y), new PointF(x + w, y + h), new PointF(x, y + h) };
        }
    }
}
