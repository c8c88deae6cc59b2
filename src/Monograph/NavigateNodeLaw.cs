/*
 * Base for Monograph navigators: a popup combo box that asks the subclass's GetDynamicSource for
 * suggestions and runs its OnAccepted when hidden with accept. Show(node) records the node the
 * popup belongs to. OnShowing clears the text and places the box under that node, or centres it in
 * the view when there is none, and OnHidden forgets the node.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;

using Postfuse;

namespace Ixvetra.Monograph
{
	public abstract class NavigateNodeLaw : PopupControlLaw
	{
		protected MonographNode node;

		public NavigateNodeLaw() : base()
		{
			DynamicSourceComboBox box = new DynamicSourceComboBox();
			box.Width = 400;
			box.GetDynamicSource = new GetDynamicSourceHandler(this.GetDynamicSource);
			box.KeyDown += new KeyEventHandler(this.box_KeyDown);
			box.Visible = false;
			this.control = box;
		}

		public abstract IList GetDynamicSource(Object sender, String text);
		public abstract void OnAccepted();

		protected override void OnShowing()
		{
			this.control.Text = String.Empty;
			if (this.node != null)
			{
				this.control.Left = this.node.ClientRectangle.Left;
				this.control.Top = this.node.ClientRectangle.Top + this.node.ClientRectangle.Height;
			}
			else
			{
				// A view 800 wide and the 400-wide box give Left = 400 - 200 = 200.
				this.control.Left = this.View.Width / 2 - this.control.Width / 2;
				this.control.Top = this.View.Height / 2 - this.control.Height / 2;
			}
		}

		protected override void OnHidden(Boolean accept)
		{
			if (accept)
			{
				this.OnAccepted();
			}
			this.node = null;
		}

		public void Show(MonographNode node)
		{
			this.node = node;
			this.Show();
		}
	}
}
