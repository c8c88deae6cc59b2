/*
 * A graph edge for a link between two nodes that may carry an ingress complex and a direction.
 * Every drawing property is computed from Ingress, IsForward, Selected and the view, and each
 * setter is empty, so assignments from the base or from callers have no effect. With no ingress
 * the edge draws as a plain line without arrowhead or label. With an ingress, exactly one end gets
 * an arrowhead and the ingress name.
 */
using Postfuse;
using System.Drawing;
namespace Ixvetra.Bigraph
{
	public class IngressEdge: GraphBaseArrowEdge
	{
		public OrgComplex Ingress
		{
			get;
			set;
		}



		public bool IsForward
		{
			get;
			set;
		}



		/// <summary>
		/// The ingress and direction as a new arrow, so changing it leaves the edge as it is.
		/// </summary>
		public OrgArrow Arrow
		{
			get
			{
				return new OrgArrow(Ingress, IsForward);
			}
		}



		public bool Selected
		{
			get;
			set;
		}



		public override float Length
		{
			get
			{
				// Ignores the length given to the constructor and follows the view, so a view 400
				// high gives 100.
				return View.Height / 4;
			}
			set
			{
			}
		}



		public override Pen Pen
		{
			get
			{
				// Selection switches both pen and brush to the system highlight colour; otherwise
				// the edge is gray.
				if( Selected )
					return SystemPens.Highlight;
				return Pens.Gray;
			}
			set
			{
			}
		}



		public override Brush Brush
		{
			get
			{
				if( Selected )
					return SystemBrushes.Highlight;
				return Brushes.Gray;
			}
			set
			{
			}
		}



		public override float ArrowWidth
		{
			get
			{
				return 7;
			}
			set
			{
			}
		}



		public override float ArrowHeight
		{
			get
			{
				return 10;
			}
			set
			{
			}
		}



		public override bool ForwardArrow
		{
			// At most one of ForwardArrow and BackArrow is true, and both are false without an
			// ingress.
			get
			{
				return Ingress != null && IsForward;
			}
			set
			{
			}
		}



		public override bool BackArrow
		{
			get
			{
				return Ingress != null && !IsForward;
			}
			set
			{
			}
		}



		public override string ForwardText
		{
			get
			{
				return Ingress != null && IsForward ? Ingress.Name : null;
			}
			set
			{
			}
		}



		public override string BackText
		{
			get
			{
				return Ingress != null && !IsForward ? Ingress.Name : null;
			}
			set
			{
			}
		}



		public override Font Font
		{
			get
			{
				return View.Font;
			}
			set
			{
			}
		}

		/// <summary>
		/// Leaves Ingress null, so the edge draws as a plain undirected line.
		/// </summary>
		public IngressEdge(GraphNode node1, GraphNode node2, float length): base(node1, node2, length)
		{
		}
		
		public IngressEdge(GraphNode node1, GraphNode node2, float length, OrgComplex ingress, bool isForward): base(node1, node2, length)
		{
			Ingress= ingress;
			IsForward= isForward;
		}
		
		/// <summary>
		/// The edge joining the two nodes, either way round, that carries the ingress; null if none.
		/// </summary>
		public static IngressEdge Find(GraphView view, GraphNode node1, GraphNode node2, OrgComplex ingress)
		{
			return view.Items.Find<IngressEdge>(delegate(IngressEdge i) { return i.Ingress == ingress && (i.Node1 == node1 && i.Node2 == node2 || i.Node1 == node2 && i.Node2 == node1); });
		}
		
		public override string ToString()
		{
			// Gives, for nodes A and B with ingress x, "A--B" without ingress, "A-- (x) ->B"
			// forward and "A<- (x) --B" backward.
			return Ingress == null ? Node1.ToString() + "--" + Node2.ToString() : IsForward ? Node1.ToString() + "-- (" + Ingress.Name + ") ->" + Node2.ToString() : Node1.ToString() + "<- (" + Ingress.Name + ") --" + Node2.ToString();
		}
	}
}
