using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Ixvetra
{
	/// <summary>
	/// Read-only console of the main window; it keeps the last MaxLine lines written to it.
	/// </summary>
	public class ConsoleBox: TextBox
	{
		private List<string> lines= new List<string>();

		public int MaxLine { get; set; }

		public ConsoleBox()
		{
			MaxLine= 100;
			ReadOnly= true;
			Multiline= true;
			WordWrap= false;
			ScrollBars= ScrollBars.Both;
			Font= new Font(FontFamily.GenericMonospace, 10);
		}

		/// <summary>
		/// Each line of the text becomes a line of the console; the oldest lines are dropped
		/// beyond MaxLine.
		/// </summary>
		public void WriteLine(string text)
		{
			lines.AddRange(text.Replace("\r\n", "\n").Split('\n'));
			if( lines.Count > MaxLine )
				lines.RemoveRange(0, lines.Count - MaxLine);
			Text= string.Join(Environment.NewLine, lines) + Environment.NewLine;
			SelectionStart= TextLength;
			ScrollToCaret();
		}

		public void WriteLine()
		{
			WriteLine("");
		}
	}
}
