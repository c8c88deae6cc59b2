/*
 * Builds and edits the stub side of a bigraph view. A StubNode stands for one or more stubs, each
 * carried by an IngressEdge whose first node is a ComplexNode. Stubs reads those edges back into
 * OrgStub values, and Expand turns them into complex nodes through StubNavigator and AddOut. Merge
 * and Split move edges between stub nodes by retargeting each edge's second node. Drop prefers to
 * collapse, then to split, and removes the node only when neither applies.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Postfuse;

namespace Ixvetra.Bigraph
{
    public static class ComplexNavigator
    {
        /// <summary>
        /// Each actor ingress of the complex becomes a stub with true as its direction flag, then
        /// each resistor ingress becomes one with false, so actor stubs always come first.
        /// </summary>
        public static List<OrgStub> Navigate(OrgModel model, OrgComplex complex)
        {
            List<OrgStub> stubs = new List<OrgStub>();

            model.FindActorIngresses(complex).ForEach(delegate(OrgComplex i)
                {
                    stubs.Add(new OrgStub(complex, i, true));
                }
            );
            
            model.FindResistorIngresses(complex).ForEach(delegate(OrgComplex i)
                {
                    stubs.Add(new OrgStub(complex, i, false));
                }
            );
            
            return stubs;
        }
    }

    public class StubNode : BigraphNode
    {
        private const int EdgeLength = 200;

        public StubNode(float x, float y) : base(x, y)
        {
        }
        
        /// <summary>
        /// Draws an ellipse sized by the view's font height, or zero by zero while the node has no
        /// view. Highlight colours take precedence over the black and yellow pair used when
        /// expanded and the gray and khaki pair used when collapsed.
        /// </summary>
        public override void OnPaint(PaintEventArgs e)
        {
            GraphEllipseNode.Draw(e.Graphics, X, Y, View != null ? View.Font.Height : 0, View != null ? View.Font.Height : 0, 
                Selected ? SystemPens.Highlight : (Expanded ? Pens.Black : Pens.Gray),
                Selected ? SystemBrushes.Highlight : (Expanded ? Brushes.Yellow : Brushes.Khaki),
                
                Focused
            );
        }
        
        public override PointF[] GetContour()
        {
            return GraphEllipseNode.GetContour(X, Y, View != null ? View.Font.Height : 0, View != null ? View.Font.Height : 0);
        }
        
        public List<OrgStub> Stubs
        {
            get
            {
                // Each matching edge yields one stub from its first node's complex, its ingress
                // and its direction, so the list has one entry per edge.
                return FindEdges(i => HasIn(i)).ConvertAll<OrgStub>((IngressEdge i) => {
                    return new OrgStub((i.Node1 as ComplexNode).Complex, i.Ingress, i.IsForward);
                });
            }
        }

        public bool Merged
        {
            get
            {
                // More than one matching edge means several stubs share this node, which is what
                // Drop checks before it chooses Split.
                return FindEdges(i => HasIn(i)).Count > 1;
            }
        }
        
        private ComplexNode FindComplexNode(OrgComplex complex)
        {
            return View.Items.Find<ComplexNode>(i => i.Complex == complex);
        }
        
        // Join & not expand nodes
        public void JoinOut(ComplexNode node)
        {
            // Join if not joined
            if (!GraphEdge.Exists(View, this, node))
            {
                View.Items.Add(new IngressEdge(this, node, EdgeLength));
            }
        }

        // Creates a node if it doesn't exist
        public void AddOut(OrgComplex complex)
        {
            // Find target node
            ComplexNode node = FindComplexNode(complex);
            
            // If it is not found
            if (node == null)
            {
                // Then create a new one
                node = new ComplexNode(X, Y, complex);
                // The new node starts at this stub node's position and is added before JoinOut
                // looks for an edge to it.
                View.Items.Add(node);
            }
            
            // Join node if not joined
            JoinOut(node);
        }
        
        protected override void RemoveOut(BigraphNode node)
        {
            // A neighbour that is expanded or has more than one incoming edge stays and only loses
            // its edges to this node; otherwise it is removed with all its edges.
            if (node.Expanded || node.Ins.Count > 1)
            {
                UnjoinOut(node);
            }
            else
            {
                GraphNode.RemoveWithEdges(View, node);
            }
        }
        
        public override void Expand()
        {
            // If node is not initialized or expanded - escape
            if (View == null || Expanded)
            {
                return;
            }

            // Each complex the navigator returns for this node's stubs goes through AddOut, so
            // existing complex nodes are reused and already-joined ones get no second edge.
            foreach (OrgComplex complex in StubNavigator.Navigate(Mediator.Model, Stubs, null, MaxSubitems))
            {
                AddOut(complex);
            }
        }
        
        public override void Drop()
        {
            if (Expanded)
            {
                // Then we collapse it
                Collapse();
            }
            else if (Merged)
            {
                Split();
            }
            else
            {
                // Remove itself because we can't collapse it
                Remove();
            }
        }
        
        public void Merge(StubNode node)
        {
            // The other node's edges are retargeted to this node before that node is removed, so
            // the merged stubs stay in the view under this node.
            FindEdges(i => node.HasIn(i)).ForEach(delegate(IngressEdge i) {
                i.Node2 = this;
            });
            
            node.Remove();
        }
        
        public void Split()
        {
            // Each edge gets its own new stub node at this position before this node removes
            // itself, so a node with three stub edges becomes three nodes.
            FindEdges(i => HasIn(i)).ForEach(delegate(IngressEdge i) { 
                i.Node2 = new StubNode(X, Y);
                View.Items.Add(i.Node2);
            });
            
            Remove();
        }
        
        public override string ToString()
        {
            // Joins the stub strings with commas inside brackets, so two stubs print as [a,b] and
            // no stubs print as [].
            return "[" + string.Join(",", Stubs.ConvertAll(new Converter<OrgStub, string> (i => i.ToString())).ToArray()) + "]";
        }
    }
}
