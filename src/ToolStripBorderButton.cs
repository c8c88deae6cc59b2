using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Ixvetra
{
	public class ToolStripBorderButton: ToolStripButton
	{
		protected override void OnPaint(PaintEventArgs e)
		{
			// The etched border is drawn after the base paint, so the button's own background
			// does not cover it.
			base.OnPaint(e);
			ControlPaint.DrawBorder3D(e.Graphics, new Rectangle(0, 0, Width, Height), Border3DStyle.Etched);
		}
	}
}
