/*
 * Lists stubs linked to the complex of the node the navigator was opened on, choosing the
 * FindLinkedStubs query by how the typed text parses as a clause. On accept it adds every stub
 * that the same query returns to that node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using Postfuse;

namespace Ixvetra.Monograph
{
	public class NavigateComplexNodeLaw : NavigateNodeLaw
	{
		private const Int32 MaxSubitems = 20;

		public override IList GetDynamicSource(Object sender, String text)
		{
			ComplexNode node = this.node as ComplexNode;
			if (node == null) return null;
			ClauseNavigator nav = ClauseNavigator.Create(text);
			if (nav is ComplexClauseNavigator)
			{
				return Mediator.Model.FindLinkedStubs(node.Complex, true, true, Wildcard.Wrap(text), null, MaxSubitems);
			}
			else if (nav is LinkClauseNavigator)
			{
				LinkClauseNavigator linkNav = nav as LinkClauseNavigator;
				// Besides N, only one side may be filled, either A or R; any other mix falls
				// through to the empty list below.
				if (linkNav.A.Length > 0 && linkNav.N.Length > 0 && linkNav.R.Length <= 0)
				{
					return Mediator.Model.FindLinkedStubs(node.Complex, false, true, Wildcard.Wrap(linkNav.A), Wildcard.Wrap(linkNav.N), MaxSubitems);
				}
				else if (linkNav.A.Length <= 0 && linkNav.N.Length > 0 && linkNav.R.Length > 0)
				{
					return Mediator.Model.FindLinkedStubs(node.Complex, true, false, Wildcard.Wrap(linkNav.R), Wildcard.Wrap(linkNav.N), MaxSubitems);
				}
			}
			return new List<OrgStub>();
		}

		public override void OnAccepted()
		{
			ComplexNode node = this.node as ComplexNode;
			if (node == null) return;
			// The query runs again on the final text, so every match it returns, up to
			// MaxSubitems, is added.
			foreach (OrgStub stub in this.GetDynamicSource(this, this.control.Text))
			{
				node.AddEnd(stub);
			}
		}
	}
}
