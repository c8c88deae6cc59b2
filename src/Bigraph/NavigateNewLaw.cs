/*
 * Finds complexes for a popup navigator and opens the chosen one in the view. On accept the
 * exactly named complex is used, or it is created through AddComplexCommand when none exists and
 * the model accepts the name. Its node is then focused, after being added at the view centre if
 * the view had none.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using Postfuse;

namespace Ixvetra.Bigraph
{
	public class NavigateNewLaw : NavigateNodeLaw
	{
		private const Int32 MaxSubitems = 20;

		public override IList GetDynamicSource(Object sender, String text)
		{
			return Mediator.Model.FindComplexes(Wildcard.Wrap(text), MaxSubitems);
		}

		public override void OnAccepted()
		{
			OrgComplex complex = Mediator.Model.FindComplex(this.control.Text);
			if (complex == null && Mediator.Model.AcceptComplexNode(this.control.Text))
			{
				AddComplexCommand cmd = new AddComplexCommand(this.control.Text, null, null);
				if (Mediator.Do(cmd))
				{
					complex = cmd.Complex;
				}
			}
			if (complex == null) return;

			ComplexNode node = this.View.Items.Find<ComplexNode>(delegate(ComplexNode i) { return i.Complex == complex; });
			if (node == null)
			{
				node = new ComplexNode(this.View.Width / 2, this.View.Height / 2, complex);
				this.View.Items.Add(node);
			}
			node.Focused = true;
		}
	}
}
