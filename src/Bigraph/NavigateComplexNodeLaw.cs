/*
 * Suggests arrows for a complex node from typed text, where an optional first character picks the
 * direction. OnAccepted runs the same query again on the control's text and adds one outgoing stub
 * per arrow found.
 */
using System.Collections;
using System.Collections.Generic;
namespace Ixvetra.Bigraph
{
	public class NavigateComplexNodeLaw: NavigateNodeLaw
	{
		const int MaxSubitems= 20;
		
		public override IList GetDynamicSource(object sender, string text)
		{
			ComplexNode node= this.node as ComplexNode;
			if( node == null )
				return null;
			
			bool forward= false;
			bool backward= false;
			string complexName= text;
			if( text.Length > 0 )
			{
				if( text[0] == OrgArrow.ForeChar )
					forward= true;
				if( text[0] == OrgArrow.BackChar )
					backward= true;
				if( forward || backward )
					complexName= text.Substring(1);
			}
			// With no direction character, both directions are searched; empty text searches both
			// with an empty name.
			if( !forward && !backward )
			{
				forward= true;
				backward= true;
			}
			return Mediator.Model.FindArrows(node.Complex, forward, backward, Wildcard.Wrap(complexName), MaxSubitems);
		}
		
		public override void OnAccepted()
		{
			ComplexNode node= this.node as ComplexNode;
			if( node == null )
				return;
			
			// Every suggestion that matches, up to MaxSubitems, becomes a stub, not only the one
			// highlighted.
			foreach( OrgArrow i in GetDynamicSource(this, control.Text) )
			{
				node.AddOut(new OrgStub(node.Complex, i));
			}
		}
	}
}
