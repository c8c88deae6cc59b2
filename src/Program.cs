using System;
using System.Windows.Forms;

namespace Ixvetra
{
	static class Program
	{
		/// <summary>
		/// Sets the main form and a new model on the mediator, then runs the form; exceptions
		/// of the window reach Mediator.Error.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.ThreadException += (s, e) => Mediator.Error(e.Exception);
			Mediator.MainForm = new MainForm();
			Mediator.Model = new MemoryModel("unnamed.klm");
			Application.Run(Mediator.MainForm);
		}
	}
}
