/*
 * Renames a complex from a popup text box. BeginEdit binds a node, fills the box with its name and
 * places it over the node; CanAccept requires IsValid, and the box judges text valid only when the
 * model finds no complex by that name; OnHidden with accept renames through Mediator.Do and marks
 * the node for remeasuring.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Postfuse;

namespace Ixvetra.Monograph
{
	public class RenameComplexNodeLaw : PopupControlLaw
	{
		private ComplexNode node;

		public RenameComplexNodeLaw() : base()
		{
			ValidationTextBox box = new ValidationTextBox();
			box.BackColor = Color.Khaki;
			box.ValidBackColor = box.BackColor;
			box.InvalidBackColor = box.BackColor;
			box.ForeColor = Color.Black;
			box.ValidForeColor = box.ForeColor;
			// Background stays khaki either way; only the lighter text colour shows an invalid
			// name.
			box.InvalidForeColor = ControlPaint.LightLight(box.ForeColor);
			box.BorderStyle = BorderStyle.FixedSingle;
			box.Multiline = true;
			box.Width = 200;
			box.Height = 100;
			box.ValidateText = delegate(Object s, String t) { return Mediator.Model.FindComplex(t) == null; };
			box.KeyDown += new KeyEventHandler(this.box_KeyDown);
			box.Visible = false;
			this.control = box;
		}

		protected override bool CanAccept { get { return (this.control as ValidationTextBox).IsValid; } }

		protected override void OnHidden(Boolean accept)
		{
			if (this.node != null)
			{
				if (accept)
				{
					Mediator.Do(new ModifyComplexCommand(this.node.Complex, this.control.Text, null, null));
					this.node.Remeasure = true;
				}
				// Cleared so a later hide with no BeginEdit changes nothing.
				this.node = null;
			}
		}

		public void BeginEdit(ComplexNode node)
		{
			this.node = node;
			this.control.Text = node.Complex.Name;
			this.control.Left = node.ClientRectangle.Left;
			this.control.Top = node.ClientRectangle.Top;
			// The box grows one font height past the node but never below 200 by 100: a 150-wide
			// node with 12-pixel font gives Max(162, 200) = 200.
			this.control.Width = Math.Max((int)(node.Width + this.View.Font.Height), 200);
			this.control.Height = Math.Max((int)(node.Height + this.View.Font.Height), 100);
			this.Show();
		}
	}
}
