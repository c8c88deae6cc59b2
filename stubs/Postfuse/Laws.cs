// Stand-in for the Postfuse graph-view library, which can't be had: laws, the behaviours of a view.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Postfuse
{
    /// <summary>
    /// A behaviour added to a view.
    /// </summary>
    public abstract class PostfuseLaw
    {
        /// <summary>
        /// The view the law was added to.
        /// </summary>
        public GraphView View { get; private set; }

        /// <summary>
        /// Called right after View is set.
        /// </summary>
        protected virtual void OnAttached()
        {
        }

        internal virtual void Attach(GraphView view)
        {
            View = view;
            OnAttached();
        }
    }

    /// <summary>
    /// A control shown over the view: Enter accepts, Escape or leaving it cancels.
    /// </summary>
    public abstract class PopupControlLaw : PostfuseLaw
    {
        protected Control control;

        private bool shown;

        protected virtual bool CanAccept
        {
            get { return true; }
        }

        internal override void Attach(GraphView view)
        {
            control.Visible = false;
            control.Leave += delegate { Hide(false); };
            view.Controls.Add(control);
            base.Attach(view);
        }

        public void Show()
        {
            OnShowing();
            shown = true;
            control.Visible = true;
            control.BringToFront();
            control.Focus();
        }

        protected virtual void OnShowing()
        {
        }

        /// <summary>
        /// Follows every hide.
        /// </summary>
        protected virtual void OnHidden(bool accept)
        {
        }

        private void Hide(bool accept)
        {
            if (!shown) return;
            shown = false;
            control.Visible = false;
            OnHidden(accept);
            View.Focus();
        }

        protected void box_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Enter)
            {
                if (CanAccept) Hide(true);
            }
            else if (e.KeyData == Keys.Escape)
            {
                Hide(false);
            }
            else
            {
                return;
            }
            e.Handled = true;
            e.SuppressKeyPress = true;
        }
    }

    /// <summary>
    /// Mouse gestures on items: a click, a double-click, a drag from one item to another.
    /// </summary>
    public class MouseLaw : PostfuseLaw
    {
        private PostfuseItem pressed;
        private bool twice;
        private bool dragging;
        private Point from;
        private Point to;

        public event PostfuseItemMouseEventHandler ItemClick;

        public event PostfuseItemMouseEventHandler ItemDoubleClick;

        public event PostfuseItemMouseLinkEventHandler ItemLink;

        protected override void OnAttached()
        {
            View.MouseDown += View_MouseDown;
            View.MouseMove += View_MouseMove;
            View.MouseUp += View_MouseUp;
            View.MouseDoubleClick += View_MouseDoubleClick;
            View.Paint += View_Paint;
        }

        private void View_MouseDown(object sender, MouseEventArgs e)
        {
            pressed = View.GetItemAt(e.Location);
            twice = e.Clicks > 1;
            from = e.Location;
            if (pressed != null) pressed.Focused = true;
        }

        private void View_MouseMove(object sender, MouseEventArgs e)
        {
            if (pressed == null || e.Button == MouseButtons.None) return;
            to = e.Location;
            dragging = dragging || Math.Abs(to.X - from.X) + Math.Abs(to.Y - from.Y) > SystemInformation.DragSize.Width;
            if (dragging) View.Invalidate();
        }

        /// <summary>
        /// Releasing on the pressed item clicks it, on another item links the two.
        /// </summary>
        private void View_MouseUp(object sender, MouseEventArgs e)
        {
            PostfuseItem item = View.GetItemAt(e.Location), first = pressed;
            if (dragging) View.Invalidate();
            pressed = null;
            dragging = false;
            if (first == null || item == null) return;
            if (item == first)
            {
                if (!twice && ItemClick != null) ItemClick(this, new PostfuseItemMouseEventArgs(item, e));
            }
            else if (ItemLink != null)
            {
                ItemLink(this, new PostfuseItemLinkEventArgs(first, item));
            }
        }

        private void View_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            PostfuseItem item = View.GetItemAt(e.Location);
            if (item != null && ItemDoubleClick != null) ItemDoubleClick(this, new PostfuseItemMouseEventArgs(item, e));
        }

        /// <summary>
        /// A drag shows as a dashed line from where it began.
        /// </summary>
        private void View_Paint(object sender, PaintEventArgs e)
        {
            if (!dragging || pressed == null) return;
            using (Pen pen = new Pen(SystemColors.Highlight))
            {
                pen.DashStyle = DashStyle.Dash;
                e.Graphics.DrawLine(pen, from, to);
            }
        }
    }

    public delegate void PostfuseItemMouseEventHandler(object sender, PostfuseItemMouseEventArgs e);

    public delegate void PostfuseItemMouseLinkEventHandler(object sender, PostfuseItemLinkEventArgs e);

    public class PostfuseItemMouseEventArgs : MouseEventArgs
    {
        public PostfuseItem Item { get; private set; }

        public PostfuseItemMouseEventArgs(PostfuseItem item, MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            Item = item;
        }
    }

    public class PostfuseItemLinkEventArgs : EventArgs
    {
        public PostfuseItem FromItem { get; private set; }

        public PostfuseItem ToItem { get; private set; }

        public PostfuseItemLinkEventArgs(PostfuseItem fromItem, PostfuseItem toItem)
        {
            FromItem = fromItem;
            ToItem = toItem;
        }
    }
}
