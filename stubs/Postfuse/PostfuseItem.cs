// Stand-in for the Postfuse graph-view library, which can't be had: items of a graph view.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Postfuse
{
    /// <summary>
    /// An item shown on a graph view.
    /// </summary>
    public abstract class PostfuseItem
    {
        /// <summary>
        /// The view that holds the item, null while it is not on one.
        /// </summary>
        public GraphView View { get; internal set; }

        public virtual Rectangle ClientRectangle
        {
            get { return Rectangle.Empty; }
        }

        /// <summary>
        /// Setting true makes the item the view's focused item and gives the view the keyboard focus.
        /// </summary>
        public bool Focused
        {
            get { return View != null && View.FocusedItem == this; }
            set { if (value) View.SetFocusedItem(this, true); else if (Focused) View.SetFocusedItem(null, false); }
        }

        /// <summary>
        /// Setting true makes the item the view's focused item without taking the keyboard focus.
        /// </summary>
        public bool Prefocused
        {
            get { return Focused; }
            set { if (value) View.SetFocusedItem(this, false); else if (Focused) View.SetFocusedItem(null, false); }
        }

        public virtual void OnPaint(PaintEventArgs e)
        {
        }

        internal virtual bool HitTest(Point p)
        {
            return ClientRectangle.Contains(p);
        }
    }

    /// <summary>
    /// A node placed at its centre X, Y.
    /// </summary>
    public abstract class GraphNode : PostfuseItem
    {
        public float X { get; set; }

        public float Y { get; set; }

        /// <summary>
        /// A fixed node is not moved by the layout.
        /// </summary>
        public virtual bool Fixed { get; set; }

        protected GraphNode(float x, float y)
        {
            X = x;
            Y = y;
        }

        public abstract PointF[] GetContour();

        public override Rectangle ClientRectangle
        {
            get
            {
                PointF[] contour = GetContour();
                if (contour == null || contour.Length == 0) return Rectangle.Empty;
                float left = contour[0].X, top = contour[0].Y, right = left, bottom = top;
                foreach (PointF p in contour)
                {
                    left = Math.Min(left, p.X); right = Math.Max(right, p.X);
                    top = Math.Min(top, p.Y); bottom = Math.Max(bottom, p.Y);
                }
                return Rectangle.FromLTRB((int)Math.Floor(left), (int)Math.Floor(top), (int)Math.Ceiling(right), (int)Math.Ceiling(bottom));
            }
        }

        /// <summary>
        /// Removes the node and every edge that touches it.
        /// </summary>
        public static void RemoveWithEdges(GraphView view, GraphNode node)
        {
            foreach (GraphEdge edge in view.Items.FindAll<GraphEdge>(e => e.Node1 == node || e.Node2 == node))
            {
                view.Items.Remove(edge);
            }
            view.Items.Remove(node);
        }
    }

    /// <summary>
    /// An edge between two nodes; the layout pulls or pushes them towards its Length.
    /// </summary>
    public abstract class GraphEdge : PostfuseItem
    {
        internal const int HitTolerance = 4;

        public GraphNode Node1 { get; set; }

        public GraphNode Node2 { get; set; }

        public virtual float Length { get; set; }

        protected GraphEdge(GraphNode node1, GraphNode node2)
        {
            Node1 = node1;
            Node2 = node2;
            Length = 100;
        }

        /// <summary>
        /// An edge joining a and b, either way round, else null.
        /// </summary>
        public static GraphEdge Find(GraphView view, GraphNode a, GraphNode b)
        {
            return view.Items.Find<GraphEdge>(e => e.Node1 == a && e.Node2 == b || e.Node1 == b && e.Node2 == a);
        }

        public static bool Exists(GraphView view, GraphNode a, GraphNode b)
        {
            return Find(view, a, b) != null;
        }

        public override Rectangle ClientRectangle
        {
            get
            {
                PointF p1, p2;
                GetEnds(out p1, out p2);
                Rectangle r = Rectangle.FromLTRB((int)Math.Min(p1.X, p2.X), (int)Math.Min(p1.Y, p2.Y), (int)Math.Max(p1.X, p2.X), (int)Math.Max(p1.Y, p2.Y));
                r.Inflate(HitTolerance, HitTolerance);
                return r;
            }
        }

        /// <summary>
        /// The ends of the line between the centres, cut where it leaves each node's contour.
        /// </summary>
        protected void GetEnds(out PointF p1, out PointF p2)
        {
            PointF a = new PointF(Node1.X, Node1.Y), b = new PointF(Node2.X, Node2.Y);
            float t1 = Cut(a, b, Node1.GetContour(), 0f, true), t2 = Cut(a, b, Node2.GetContour(), 1f, false);
            if (t1 > t2) t1 = t2 = (t1 + t2) / 2;
            p1 = new PointF(a.X + (b.X - a.X) * t1, a.Y + (b.Y - a.Y) * t1);
            p2 = new PointF(a.X + (b.X - a.X) * t2, a.Y + (b.Y - a.Y) * t2);
        }

        /// <summary>
        /// Where a-b crosses the contour, as a fraction of a-b: the last crossing or the first.
        /// </summary>
        private static float Cut(PointF a, PointF b, PointF[] contour, float none, bool last)
        {
            float result = none;
            bool found = false;
            float rx = b.X - a.X, ry = b.Y - a.Y;
            for (int i = 0; contour != null && i < contour.Length; i++)
            {
                PointF c = contour[i], d = contour[(i + 1) % contour.Length];
                float sx = d.X - c.X, sy = d.Y - c.Y, denom = rx * sy - ry * sx;
                if (Math.Abs(denom) < 1e-6f) continue;
                float t = ((c.X - a.X) * sy - (c.Y - a.Y) * sx) / denom;
                float u = ((c.X - a.X) * ry - (c.Y - a.Y) * rx) / denom;
                if (t < 0 || t > 1 || u < 0 || u > 1) continue;
                if (!found || (last ? t > result : t < result)) result = t;
                found = true;
            }
            return result;
        }

        internal override bool HitTest(Point p)
        {
            PointF a, b;
            GetEnds(out a, out b);
            float dx = b.X - a.X, dy = b.Y - a.Y, len2 = dx * dx + dy * dy;
            float t = len2 > 0 ? Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len2)) : 0;
            float ex = a.X + dx * t - p.X, ey = a.Y + dy * t - p.Y;
            return ex * ex + ey * ey <= HitTolerance * HitTolerance;
        }
    }

    /// <summary>
    /// An edge drawn as a line with arrowheads and texts.
    /// </summary>
    public class GraphBaseArrowEdge : GraphEdge
    {
        private Font font;

        public virtual Pen Pen { get; set; }

        public virtual Brush Brush { get; set; }

        public virtual float ArrowWidth { get; set; }

        public virtual float ArrowHeight { get; set; }

        /// <summary>
        /// An arrowhead at Node2.
        /// </summary>
        public virtual bool ForwardArrow { get; set; }

        /// <summary>
        /// An arrowhead at Node1.
        /// </summary>
        public virtual bool BackArrow { get; set; }

        public virtual string ForwardText { get; set; }

        public virtual string BackText { get; set; }

        /// <summary>
        /// The font of the texts; the view's font unless set.
        /// </summary>
        public virtual Font Font
        {
            get { return font ?? (View != null ? View.Font : Control.DefaultFont); }
            set { font = value; }
        }

        public GraphBaseArrowEdge(GraphNode node1, GraphNode node2, float length)
            : base(node1, node2)
        {
            Length = length;
            Pen = Pens.Black;
            Brush = Brushes.Black;
            ArrowWidth = 6;
            ArrowHeight = 10;
            ForwardArrow = true;
        }

        public override void OnPaint(PaintEventArgs e)
        {
            PointF p1, p2;
            GetEnds(out p1, out p2);
            float dx = p2.X - p1.X, dy = p2.Y - p1.Y, len = (float)Math.Sqrt(dx * dx + dy * dy);
            if (Focused)
            {
                using (Pen pen = new Pen(Pen.Color, Pen.Width + 4))
                {
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    e.Graphics.DrawLine(pen, p1, p2);
                }
            }
            e.Graphics.DrawLine(Pen, p1, p2);
            if (len < 1) return;
            float ux = dx / len, uy = dy / len;
            if (ForwardArrow) DrawArrow(e.Graphics, p2, ux, uy);
            if (BackArrow) DrawArrow(e.Graphics, p1, -ux, -uy);
            PointF mid = new PointF((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
            DrawText(e.Graphics, ForwardText, mid, -uy, ux);
            DrawText(e.Graphics, BackText, mid, uy, -ux);
        }

        /// <summary>
        /// A head with its tip at the point, pointing along ux, uy.
        /// </summary>
        private void DrawArrow(Graphics g, PointF tip, float ux, float uy)
        {
            float bx = tip.X - ux * ArrowHeight, by = tip.Y - uy * ArrowHeight, w = ArrowWidth / 2;
            g.FillPolygon(Brush, new PointF[] { tip, new PointF(bx - uy * w, by + ux * w), new PointF(bx + uy * w, by - ux * w) });
        }

        /// <summary>
        /// The text beside the line, on the side the normal nx, ny points to.
        /// </summary>
        private void DrawText(Graphics g, string text, PointF mid, float nx, float ny)
        {
            if (string.IsNullOrEmpty(text)) return;
            SizeF size = g.MeasureString(text, Font);
            float k = Math.Abs(nx) * size.Width / 2 + Math.Abs(ny) * size.Height / 2 + 2;
            g.DrawString(text, Font, Brush, mid.X + nx * k - size.Width / 2, mid.Y + ny * k - size.Height / 2);
        }
    }
}
