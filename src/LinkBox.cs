/*
 * A read-only, modal text window that lists the links of one complex and closes on Escape. Show
 * creates a single shared instance on first use and centres it on the main form only then, so
 * later calls reuse its size and position. Each call refills the text through SetComplex before
 * showing it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text;

namespace Ixvetra
{
	public class LinkBox: Form
	{
		private TextBox linkTextBox;
		private OrgComplex complex;
		
		private static LinkBox box;
		
		private LinkBox()
		{
			this.SuspendLayout();



			this.Size = new System.Drawing.Size(500, 400);



			FormBorderStyle= FormBorderStyle.Sizable;



			StartPosition= FormStartPosition.Manual;



			this.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 12);



			MinimizeBox = false;



			ShowIcon= false;



			ShowInTaskbar= false;



			// Lets the form see Escape before the focused text box does, so OnKeyDown can close
			// it.
			KeyPreview= true;

		
			linkTextBox= new TextBox();
			linkTextBox.ReadOnly= true;
			linkTextBox.Multiline= true;
			linkTextBox.Dock= DockStyle.Fill;
			Controls.Add(linkTextBox);
			
			ResumeLayout();
		}
		
		void SetComplex(OrgComplex complex)
		{
			this.complex= complex;
			this.Text= complex.Name;
			StringBuilder sb= new StringBuilder();
			// The two loops differ only in their two flags, so all stubs of the first setting are
			// listed before those of the second. Each entry shows the arrow, a colon, and up to
			// 100 complexes joined by commas, followed by a blank line.
			foreach( OrgStub i in Mediator.Model.FindStubs(complex, true, false, null, 100) )
			{
				sb.Append(i.Arrow.ToString()+":" + Environment.NewLine);
				sb.Append(string.Join(", ", Mediator.Model.FindComplexes(i, null, 100).ConvertAll<string>(delegate (OrgComplex j) { return j.ToString(); }).ToArray()));
				sb.Append(Environment.NewLine);
				sb.Append(Environment.NewLine);
			}
			foreach( OrgStub i in Mediator.Model.FindStubs(complex, false, true, null, 100) )
			{
				sb.Append(i.Arrow.ToString()+":"+ Environment.NewLine);
				sb.Append(string.Join(", ", Mediator.Model.FindComplexes(i, null, 100).ConvertAll<string>(delegate (OrgComplex j) { return j.ToString(); }).ToArray()));
				sb.Append(Environment.NewLine);
				sb.Append(Environment.NewLine);
			}
			// The complex's own name in parentheses is added last, only when the model reports an
			// ingress for it.
			if( Mediator.Model.HasIngress(complex) )
			{
				sb.Append("("+complex.ToString()+")"+ Environment.NewLine);
				sb.Append(Environment.NewLine);
			}
			linkTextBox.Text= sb.ToString();
			// Puts the caret at the start with nothing selected, so the text opens at its top.
			linkTextBox.SelectionLength= 0;
			linkTextBox.SelectionStart= 0;
		}
		
		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch( e.KeyData )
			{
			case Keys.Escape:
				this.Close();
				break;
			default:
				base.OnKeyDown(e);
				return;
			}
			e.Handled= true;
			e.SuppressKeyPress= true;
		}

		public static void Show(OrgComplex complex)
		{
			if( box == null )
			{
				box= new LinkBox();
				// Centres on the main form, e.g. Left 100, Width 1000 and box width 500 give 100 +
				// 250 = 350.
				box.Location= new Point(Mediator.MainForm.Left + (Mediator.MainForm.Width - box.Width) / 2, Mediator.MainForm.Top + (Mediator.MainForm.Height - box.Height) / 2);
			}
			box.SetComplex(complex);
			box.ShowDialog(Mediator.MainForm);
		}
	}
}
