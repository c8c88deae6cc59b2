/*
 * Represents a group drawn as a plain black rectangle around a set of member nodes. The member
 * list refuses duplicates. The group's bounds are recomputed from the members each time they are
 * read, so the contour and painting follow moved members without any update call. A group always
 * reports itself as fixed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Postfuse;

namespace Ixvetra.Monograph
{
    /// <summary>
    /// グループをあらわします。
    /// </summary>
    public class GroupNode : GraphNode
    {
        /// <summary>
        /// 固定しているかどうかを参照します。
        /// </summary>
        public override bool Fixed
        {
            // Always true, and the setter below discards any assignment, so trying to unfix a
            // group has no effect.
            get
            {
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// 選択したかどうかを参照または変更します。
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// 単体ノードのリストを参照します。
        /// </summary>
        public List<MonographNode> Nodes
        {
            get
            {
                return nodes;
            }
        }

        /// <summary>
        /// 単体ノードのリストです。
        /// </summary>
        private List<MonographNode> nodes = new List<MonographNode>();

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public GroupNode(float x, float y)
            : base(x, y)
        {
        }

        /// <summary>
        /// 単体ノードを追加します。
        /// </summary>
        public void AddNode(MonographNode node)
        {
            // A node already present is not added again, so a node is listed at most once even if
            // it is added twice.
            if (!nodes.Contains(node))
            {
                nodes.Add(node);
            }
        }

        /// <summary>
        /// 単体ノードを除去します。
        /// </summary>
        public void RemoveNode(MonographNode node)
        {
            // Removing a node that is not a member leaves the list unchanged.
            nodes.Remove(node);
        }

        /// <summary>
        /// クライアント矩形を参照します。
        /// </summary>
        public override Rectangle ClientRectangle
        {
            get
            {
                // Starts from a box four focus margins across around the group's own position, so
                // an empty group still has a visible size.
                var rectangle = GraphTextNode.GetClientRectangle(X, Y, PostfuseView.FocusMargin * 4, PostfuseView.FocusMargin * 4);
                foreach (MonographNode node in nodes)
                {
                    // The box grows to enclose each member's current bounds.
                    rectangle = Rectangle.Union(rectangle, node.ClientRectangle);
                }
                // Pads the union by two focus margins on every side; for example, with a margin of
                // 2, a union 100 wide becomes 108 wide.
                return Rectangle.Inflate(rectangle, PostfuseView.FocusMargin * 2, PostfuseView.FocusMargin * 2);
            }
        }

        /// <summary>
        /// 輪郭を取得します。
        /// </summary>
        public override PointF[] GetContour()
        {
            // Reads the computed bounds once, so all four coordinates come from the same
            // rectangle.
            var rect = ClientRectangle;
            return RectangleMisc.GetContour(rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// 描画します。
        /// </summary>
        public override void OnPaint(PaintEventArgs e)
        {
            // Paints the same bounds that GetContour reports, so hit shape and drawing agree.
            e.Graphics.DrawRectangle(Pens.Black, ClientRectangle);
        }
    }
}
