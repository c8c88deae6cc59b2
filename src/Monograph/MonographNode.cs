/*
 * Base class for monograph view nodes linked by IngressEdges. The expansion flag lives in the
 * protected expanded field, which subclasses set in Expand and Collapse; the Expanded setter only
 * calls those methods. Ends, UnjoinEnd and Remove provide the edge lookups and removals that
 * subclasses build on.
 */
using System;
using System.Collections.Generic;
using Postfuse;
using Ixvetra.Bigraph;

namespace Ixvetra.Monograph
{
    public abstract class MonographNode : GraphNode
    {
        protected const int MaxSubitems = 20;

        protected bool expanded;
        
        public override bool Fixed
        {
            get
            {
                return Expanded;
            }
            set
            {
            }
        }

        public bool Selected { get; set; }
        
        public bool Expanded
        {
            get { return expanded; }
            // Assigning true or false runs Expand or Collapse even when the state already matches;
            // ComplexNode's versions return early in that case.
            set
            {
                // Collapsed => Expanded
                if (value)
                {
                    Expand();
                }
                // Expanded => Collapsed
                else
                {
                    Collapse();
                }
            }
        }
        
        public List<MonographNode> Ends
        {
            get
            {
                // There is one entry per edge touching this node, so a neighbour joined through
                // two ingresses appears twice, and a self-loop yields this node itself.
                return FindEdges(i => i.Node1 == this || i.Node2 == this).ConvertAll<MonographNode>((IngressEdge i) => {
                    return i.Node1 == this ? (MonographNode)i.Node2 : (MonographNode)i.Node1;
                });
            }
        }
        
        public MonographNode(float x, float y) : base(x, y)
        {
        }
        
        public void Toggle()
        {
            if (Expanded)
            {
                Collapse();
            }
            else
            {
                Expand();
            }
        }

        // Evades checking item, because it fires item remove events
        public void Remove()
        {
            GraphNode.RemoveWithEdges(View, this);
        }
        
        protected List<IngressEdge> FindEdges(Predicate<IngressEdge> match)
        {
            return View.Items.FindAll<IngressEdge>(match);
        }

        // Disconnect
        public void UnjoinEnd(MonographNode node, OrgComplex ingress)
        {
            // Removes only the edge for that ingress, leaving any edges for other ingresses
            // between the same nodes.
            GraphEdge edge = IngressEdge.Find(View, this, node, ingress);
            if (edge != null)
            {
                View.Items.Remove(edge);
            }
        }
        
        public void UnjoinEnd(MonographNode node)
        {
            // Repeats the lookup until none is left, so every edge between the two nodes is
            // removed, whatever its ingress.
            while (true)
            {
                // Find edge between this node and node
                GraphEdge edge = GraphEdge.Find(View, this, node);
    
                // While edge exists
                if (edge != null)
                {
                    // Remove it
                    View.Items.Remove(edge);
                }
                // Else exit
                else
                {
                    break;
                }
            }
        }
        
        protected abstract void RemoveEnd(MonographNode node);

        public virtual void Collapse()
        {
            // If node is not initialized or collapsed - escape
            if (View == null || !Expanded)
            {
                return;
            }
            
            // Remove all targets of node
            foreach (MonographNode end in Ends)
            {
                // Each end goes through the subclass's RemoveEnd. The expanded flag is not cleared
                // here; overrides such as ComplexNode's reset it themselves.
                RemoveEnd(end);
            }
        }
        
        public abstract void Expand();
        public abstract void Drop();
    }
}
