/*
 * Base for nodes of a graph view that expand into their out-neighbours and collapse them again.
 * The only state is the IngressEdge items of the view. A node counts as expanded while it is the
 * first node of any such edge, and Ins and Outs are rebuilt from those edges on each access.
 * Subclasses supply Expand, Drop and RemoveOut, and Collapse hands each current out to RemoveOut.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Postfuse;

namespace Ixvetra.Bigraph
{
    public abstract class BigraphNode : GraphNode
    {
        protected const int MaxSubitems = 20;

        /// <summary>
        /// Fixed mirrors Expanded, so an expanded node reports itself fixed; the setter ignores any
        /// value.
        /// </summary>
        public override bool Fixed
        {
            get { return Expanded; }
            set { }
        }

        public bool Selected { get; set; }

        public bool Expanded
        {
            // Scans every item of the view for an IngressEdge starting at this node, so each call
            // costs one pass over the items.
            get { return View.Items.Find<IngressEdge>(delegate(IngressEdge i) { return i.Node1 == this; }) != null; }
            set
            {
                if (value) Expand();
                else Collapse();
            }
        }

        public BigraphNode(float x, float y)
            : base(x, y)
        {
        }

        public abstract void Expand();
        public abstract void Drop();
        protected abstract void RemoveOut(BigraphNode node);

        public List<BigraphNode> Ins
        {
            get
            {
                return FindEdges(delegate(IngressEdge i) { return HasIn(i); })
                    .ConvertAll<BigraphNode>(new Converter<IngressEdge, BigraphNode>(delegate(IngressEdge i) { return (BigraphNode)i.Node1; }));
            }
        }

        public List<BigraphNode> Outs
        {
            get
            {
                return FindEdges(delegate(IngressEdge i) { return HasOut(i); })
                    .ConvertAll<BigraphNode>(new Converter<IngressEdge, BigraphNode>(delegate(IngressEdge i) { return (BigraphNode)i.Node2; }));
            }
        }

        public void Toggle()
        {
            if (Expanded) Collapse();
            else Expand();
        }

        public void Remove()
        {
            RemoveWithEdges(View, this);
        }

        protected bool HasIn(IngressEdge edge)
        {
            return edge.Node2 == this;
        }

        protected bool HasOut(IngressEdge edge)
        {
            return edge.Node1 == this;
        }

        protected List<IngressEdge> FindEdges(Predicate<IngressEdge> match)
        {
            return View.Items.FindAll<IngressEdge>(match);
        }

        public void UnjoinOut(BigraphNode node)
        {
            // Removes only the edge GraphEdge.Find returns for the pair; both nodes stay in the
            // view, and nothing happens when no edge is found.
            GraphEdge edge = GraphEdge.Find(View, this, node);
            if (edge != null)
            {
                View.Items.Remove(edge);
            }
        }

        public virtual void Collapse()
        {
            // Outs is built as a fresh list before the loop, so RemoveOut can drop edges while the
            // loop runs.
            if (View == null || Expanded == false) return;

            foreach (BigraphNode i in Outs)
            {
                RemoveOut(i);
            }
        }
    }
}
