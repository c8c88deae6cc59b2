using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Ixvetra
{
	public class ToolStripBorderButton: ToolStripButton
	{
		protected override void OnPaint(PaintEventArgs e)
		{
			// The etched border is drawn before the base paint, so the button's own background and
			// text are painted over it.
			ControlPaint.DrawBorder3D(e.Graphics, new Rectangle(0, 0, Width, Height), Border3DStyle.Etched);
			base.OnPaint(e);
		}
	}
}
