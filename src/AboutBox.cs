using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Ixvetra
{
	/// <summary>
	/// The program's name, version and copyright, shown at start for a few seconds or on demand as
	/// a modal box.
	/// </summary>
	public class AboutBox: Form
	{
		private Timer timer;
		/// <summary>
		/// True for the box shown at start, which any key or click closes.
		/// </summary>
		private bool auto;

		public static string Info
		{
			get
			{
				Assembly assembly= typeof(AboutBox).Assembly;
				return ((AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute))).Product + " " +
					assembly.GetName().Version + Environment.NewLine +
					((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute))).Copyright;
			}
		}

		private AboutBox(bool auto)
		{
			this.auto= auto;
			SuspendLayout();
			Size= new Size(400, 200);
			FormBorderStyle= FormBorderStyle.FixedDialog;
			StartPosition= FormStartPosition.Manual;
			Font= new Font(FontFamily.GenericMonospace, 12);
			MinimizeBox= false;
			MaximizeBox= false;
			ShowIcon= false;
			ShowInTaskbar= false;
			KeyPreview= true;
			Text= "About";

			Label infoLabel= new Label();
			infoLabel.Text= Info;
			infoLabel.TextAlign= ContentAlignment.MiddleCenter;
			infoLabel.Dock= DockStyle.Fill;
			infoLabel.Click+= (s, e) => OnClick(e);
			Controls.Add(infoLabel);

			Button okButton= new Button();
			okButton.Text= "OK";
			okButton.Click+= (s, e) => Close();
			okButton.Dock= DockStyle.Bottom;
			okButton.Height= 32;
			Controls.Add(okButton);
			AcceptButton= okButton;
			CancelButton= okButton;

			timer= new Timer();
			timer.Interval= 3000;
			timer.Tick+= (s, e) => Close();
			ResumeLayout();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if( auto )
				Close();
			else
				base.OnKeyDown(e);
		}

		protected override void OnClick(EventArgs e)
		{
			if( auto )
				Close();
			base.OnClick(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			timer.Dispose();
			base.OnFormClosed(e);
		}

		/// <summary>
		/// Centred on the main form; at start the box is not modal and closes itself, otherwise it
		/// is modal and OK or Escape closes it.
		/// </summary>
		public static void Show(bool auto)
		{
			AboutBox box= new AboutBox(auto);
			box.Location= new Point(Mediator.MainForm.Left + (Mediator.MainForm.Width - box.Width) / 2, Mediator.MainForm.Top + (Mediator.MainForm.Height - box.Height) / 2);
			if( auto )
			{
				box.timer.Start();
				box.Show(Mediator.MainForm);
			}
			else
			{
				box.ShowDialog(Mediator.MainForm);
				box.Dispose();
			}
		}
	}
}
