/*
 * A status strip holding a left-aligned etched label for the command text, followed by "<" and ">"
 * buttons that start disabled. The three items are added while layout is suspended. Each resize
 * stretches the label over the width the buttons leave, and each paint draws a control-colored
 * line along the top edge.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixvetra {
	public class CommandLine : StatusStrip {
		ToolStripStatusLabel command;
		ToolStripButton back;
		ToolStripButton fore;

		public string CommandText {
			get { return command.Text; }
			set { command.Text = value; }
		}

		public CommandLine () {
			SuspendLayout();

			Margin = new Padding();

			command = new ToolStripStatusLabel();
			command.TextAlign = ContentAlignment.MiddleLeft;
			command.BorderSides = ToolStripStatusLabelBorderSides.All;
			command.BorderStyle = Border3DStyle.Etched;
			command.Margin = new Padding(-1, 1, 0, -1);
			command.AutoSize = false;
			Items.Add(command);

			back = new ToolStripBorderButton();
			back.Text = "<";
			back.DisplayStyle = ToolStripItemDisplayStyle.Text;
			back.Margin = new Padding(-1, 1, 1, 0);
			back.Enabled = false;
			Items.Add(back);

			fore = new ToolStripBorderButton();
			fore.Text = ">";
			fore.DisplayStyle = ToolStripItemDisplayStyle.Text;
			fore.Margin = new Padding(-1, 1, 1, 0);
			fore.Enabled = false;
			Items.Add(fore);

			ResumeLayout();
		}

		protected override void OnResize (EventArgs e) {
			// The label has AutoSize off, so only this sets its width. For example, a 300-pixel
			// strip with two 20-pixel buttons gives a 260-pixel label.
			command.Width = Width - (back.Width + fore.Width);
			base.OnResize(e);
		}

		protected override void OnPaint (PaintEventArgs e) {
			base.OnPaint(e);
			e.Graphics.DrawLine(SystemPens.Control, 0, 0, Width, 0);
		}
	}
}
