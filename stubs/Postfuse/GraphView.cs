// Stand-in for the Postfuse graph-view library, which can't be had: the view, its items and laws.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Postfuse
{
    /// <summary>
    /// Base of the views.
    /// </summary>
    public class PostfuseView : Control
    {
        /// <summary>
        /// The gap between an item and its focus frame.
        /// </summary>
        public const int FocusMargin = 3;
    }

    /// <summary>
    /// A double-buffered view that paints its items, edges under nodes, and spreads its nodes with
    /// a spring layout on a timer.
    /// </summary>
    public class GraphView : PostfuseView
    {
        private PostfuseItem focusedItem;
        private BorderStyle borderStyle;
        private Timer timer = new Timer();

        public PostfuseItemCollection Items { get; private set; }

        public PostfuseLawCollection Laws { get; private set; }

        public MouseLaw MouseLaw { get; private set; }

        public SmoothingMode SmoothingMode { get; set; }

        public BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; Invalidate(); }
        }

        public PostfuseItem FocusedItem
        {
            get { return focusedItem; }
        }

        /// <summary>
        /// Raised when FocusedItem changes.
        /// </summary>
        public event EventHandler ItemEnter;

        public GraphView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            TabStop = true;
            Items = new PostfuseItemCollection(this);
            Laws = new PostfuseLawCollection(this);
            MouseLaw = new MouseLaw();
            MouseLaw.Attach(this);
            timer.Interval = 40;
            timer.Tick += delegate { Spread(); };
        }

        /// <summary>
        /// The item under the point: edges by distance to their line, nodes by their ClientRectangle;
        /// the smallest of several wins. Null on empty space.
        /// </summary>
        public PostfuseItem GetItemAt(Point p)
        {
            PostfuseItem found = null;
            float foundArea = float.MaxValue;
            foreach (PostfuseItem item in Items)
            {
                if (!item.HitTest(p)) continue;
                Rectangle r = item.ClientRectangle;
                float area = (float)r.Width * r.Height;
                if (area < foundArea)
                {
                    found = item;
                    foundArea = area;
                }
            }
            return found;
        }

        internal void SetFocusedItem(PostfuseItem item, bool takeFocus)
        {
            if (takeFocus && !Focused) Focus();
            if (item == focusedItem) return;
            focusedItem = item;
            Invalidate();
            if (ItemEnter != null) ItemEnter(this, EventArgs.Empty);
        }

        /// <summary>
        /// One step of the layout: each edge pulls or pushes its nodes towards its Length, near
        /// nodes repel each other, fixed nodes stay.
        /// </summary>
        private void Spread()
        {
            List<GraphNode> nodes = Items.FindAll<GraphNode>(n => true);
            float[] fx = new float[nodes.Count], fy = new float[nodes.Count];
            Rectangle[] rects = nodes.ConvertAll(n => n.ClientRectangle).ToArray();
            for (int i = 0; i < nodes.Count; i++)
            {
                for (int j = i + 1; j < nodes.Count; j++)
                {
                    // A node inside the frame of a fixed node (a group) is not pushed out of it.
                    if (nodes[i].Fixed && rects[i].Contains(rects[j]) || nodes[j].Fixed && rects[j].Contains(rects[i])) continue;
                    float dx, dy, d = Apart(nodes[i], nodes[j], j, out dx, out dy);
                    float reach = 60 + (rects[i].Width + rects[i].Height + rects[j].Width + rects[j].Height) / 3f;
                    if (d >= reach) continue;
                    float f = (reach - d) * 0.1f / d;
                    fx[i] -= dx * f; fy[i] -= dy * f;
                    fx[j] += dx * f; fy[j] += dy * f;
                }
            }
            foreach (GraphEdge edge in Items.FindAll<GraphEdge>(e => true))
            {
                int i = nodes.IndexOf(edge.Node1), j = nodes.IndexOf(edge.Node2);
                if (i < 0 || j < 0 || i == j) continue;
                float dx, dy, d = Apart(nodes[i], nodes[j], j, out dx, out dy);
                float f = (d - edge.Length) * 0.05f / d;
                fx[i] += dx * f; fy[i] += dy * f;
                fx[j] -= dx * f; fy[j] -= dy * f;
            }
            bool moved = false;
            for (int i = 0; i < nodes.Count; i++)
            {
                GraphNode node = nodes[i];
                if (node.Fixed) continue;
                float step = (float)Math.Sqrt(fx[i] * fx[i] + fy[i] * fy[i]);
                if (step < 0.2f) continue;
                float k = Math.Min(step, 20) / step;
                node.X = Within(node.X + fx[i] * k, rects[i].Width, ClientSize.Width);
                node.Y = Within(node.Y + fy[i] * k, rects[i].Height, ClientSize.Height);
                moved = true;
            }
            if (moved) Invalidate();
        }

        /// <summary>
        /// The centre of a node of the size kept inside the view's extent where it fits.
        /// </summary>
        private static float Within(float centre, int size, int extent)
        {
            float low = size / 2f + FocusMargin, high = extent - low;
            return low > high ? (extent > 0 ? extent / 2f : centre) : Math.Max(low, Math.Min(high, centre));
        }

        /// <summary>
        /// The distance from a to b and the way there; nodes on one spot part in a direction of their own.
        /// </summary>
        private static float Apart(GraphNode a, GraphNode b, int salt, out float dx, out float dy)
        {
            dx = b.X - a.X;
            dy = b.Y - a.Y;
            float d = (float)Math.Sqrt(dx * dx + dy * dy);
            if (d >= 0.5f) return d;
            dx = (float)Math.Cos(salt * 2.4);
            dy = (float)Math.Sin(salt * 2.4);
            return 1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode;
            List<PostfuseItem> items = new List<PostfuseItem>(Items);
            foreach (PostfuseItem item in items)
            {
                GraphEdge edge = item as GraphEdge;
                if (edge != null && edge.Node1.View == this && edge.Node2.View == this) item.OnPaint(e);
            }
            foreach (PostfuseItem item in items)
            {
                if (item is GraphEdge) continue;
                // A node that measures itself while painting has its edges painted again.
                Rectangle before = item.ClientRectangle;
                item.OnPaint(e);
                if (item.ClientRectangle != before) Invalidate();
            }
            e.Graphics.SmoothingMode = SmoothingMode.Default;
            if (borderStyle == BorderStyle.Fixed3D) ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Sunken);
            if (borderStyle == BorderStyle.FixedSingle) ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Color.Black, ButtonBorderStyle.Solid);
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!Focused) Focus();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// The view takes every key but Tab and Alt chords, so Enter, Escape and the arrows reach KeyDown.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return (keyData & Keys.Alt) == 0 && (keyData & Keys.KeyCode) != Keys.Tab || base.IsInputKey(keyData);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Invalidate();
            base.OnLostFocus(e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            timer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The items of a view; adding sets an item's View, removing clears it.
    /// </summary>
    public class PostfuseItemCollection : Collection<PostfuseItem>
    {
        private GraphView view;

        internal PostfuseItemCollection(GraphView view)
        {
            this.view = view;
        }

        /// <summary>
        /// The first item of type T that matches, else null.
        /// </summary>
        public T Find<T>(Predicate<T> match) where T : PostfuseItem
        {
            foreach (PostfuseItem item in this)
            {
                T t = item as T;
                if (t != null && match(t)) return t;
            }
            return null;
        }

        public List<T> FindAll<T>(Predicate<T> match) where T : PostfuseItem
        {
            List<T> list = new List<T>();
            foreach (PostfuseItem item in this)
            {
                T t = item as T;
                if (t != null && match(t)) list.Add(t);
            }
            return list;
        }

        protected override void InsertItem(int index, PostfuseItem item)
        {
            base.InsertItem(index, item);
            item.View = view;
            view.Invalidate();
        }

        protected override void RemoveItem(int index)
        {
            PostfuseItem item = this[index];
            if (item == view.FocusedItem) view.SetFocusedItem(null, false);
            base.RemoveItem(index);
            item.View = null;
            view.Invalidate();
        }

        protected override void ClearItems()
        {
            view.SetFocusedItem(null, false);
            foreach (PostfuseItem item in this) item.View = null;
            base.ClearItems();
            view.Invalidate();
        }
    }

    /// <summary>
    /// The laws of a view; adding a law attaches it to the view.
    /// </summary>
    public class PostfuseLawCollection : Collection<PostfuseLaw>
    {
        private GraphView view;

        internal PostfuseLawCollection(GraphView view)
        {
            this.view = view;
        }

        protected override void InsertItem(int index, PostfuseLaw law)
        {
            base.InsertItem(index, law);
            law.Attach(view);
        }
    }
}
