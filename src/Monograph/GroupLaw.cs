using System;
using System.Windows.Forms;

using Postfuse;

namespace Ixvetra.Monograph
{
	/// <summary>
	/// Puts an empty group node where the view is double-clicked on empty space.
	/// </summary>
	public class GroupLaw : PostfuseLaw
	{
		protected override void OnAttached()
		{
			this.View.MouseDoubleClick += new MouseEventHandler(this.View_MouseDoubleClick);
		}

		private void View_MouseDoubleClick(Object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && this.View.GetItemAt(e.Location) == null)
			{
				this.View.Items.Add(new GroupNode(e.X, e.Y));
			}
		}
	}
}
