using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Text;

namespace Ixvetra
{
	/// <summary>
	/// Read-only window listing a complex's arrows, each with the complexes reached by following
	/// that arrow again and again.
	/// </summary>
	public class TaxonomyBox: Form
	{
		private TextBox taxonomyTextBox;
		
		/// <summary>
		/// One shared instance is reused for every call to Show, as with LinkBox.
		/// </summary>
		private static TaxonomyBox box;
		
		private TaxonomyBox()
		{
			this.SuspendLayout();
			this.Size = new System.Drawing.Size(500, 400);
			FormBorderStyle= FormBorderStyle.Sizable;
			StartPosition= FormStartPosition.Manual;
			this.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 12);
			MinimizeBox = false;
			ShowIcon= false;
			ShowInTaskbar= false;
			KeyPreview= true;
		
			taxonomyTextBox= new TextBox();
			taxonomyTextBox.ReadOnly= true;
			taxonomyTextBox.Multiline= true;
			taxonomyTextBox.Dock= DockStyle.Fill;
			Controls.Add(taxonomyTextBox);
			
			ResumeLayout();
		}
		
		/// <summary>
		/// Each arrow (at most 100) on its own line, then the complexes it reaches, one indent of
		/// two spaces a step. A complex already listed under the arrow is not followed again, so a
		/// cycle ends.
		/// </summary>
		public static string GetText(OrgComplex complex)
		{
			StringBuilder sb= new StringBuilder();
			foreach( OrgArrow i in Mediator.Model.FindArrows(complex, true, true, null, 100) )
			{
				sb.Append(i.ToString() + Environment.NewLine);
				List<OrgComplex> seen= new List<OrgComplex>();
				seen.Add(complex);
				AppendReached(sb, complex, i, 1, seen);
				sb.Append(Environment.NewLine);
			}
			return sb.ToString();
		}
		
		static void AppendReached(StringBuilder sb, OrgComplex complex, OrgArrow arrow, int depth, List<OrgComplex> seen)
		{
			foreach( OrgComplex i in Mediator.Model.FindComplexes(new OrgStub(complex, arrow), null, 100) )
			{
				if( seen.Contains(i) )
					continue;
				seen.Add(i);
				sb.Append(new string(' ', depth * 2) + i.ToString() + Environment.NewLine);
				AppendReached(sb, i, arrow, depth + 1, seen);
			}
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
				box= new TaxonomyBox();
				// Centred on the main form only on first creation.
				box.Location= new Point(Mediator.MainForm.Left + (Mediator.MainForm.Width - box.Width) / 2, Mediator.MainForm.Top + (Mediator.MainForm.Height - box.Height) / 2);
			}
			box.Text= complex.Name;
			box.taxonomyTextBox.Text= GetText(complex);
			box.taxonomyTextBox.SelectionLength= 0;
			box.taxonomyTextBox.SelectionStart= 0;
			box.ShowDialog(Mediator.MainForm);
		}
	}
}
