/*
 * Suggests up to twenty complexes whose names fit the typed text and, on accept, focuses the node
 * of the complex named exactly by it. A missing complex is created through AddComplexCommand when
 * the model accepts the name, and a complex with no node in the view gets one at the view centre.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using Postfuse;

namespace Ixvetra.Monograph
{
	public class NavigateNewLaw : NavigateNodeLaw
	{
		private const Int32 MaxSubitems = 20;

		public override IList GetDynamicSource(Object sender, String text)
		{
			// Wrap turns plain text such as "ab" into "*ab*", so names containing it are offered.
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
