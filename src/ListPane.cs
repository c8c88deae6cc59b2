/*
 * A pane pairing a clause text box with a grid of ClauseNavigator rows. Pressing Return in the
 * text box parses it into a root navigator and binds the grid to what that navigator yields from
 * the model. Return in the grid makes the current row the new root. Row commands go through
 * Function objects, which OnEnter places into Mediator's NoneF and ControlF tables and OnLeave
 * clears. Their Enabled state follows the current row. After Register, every model event from
 * Mediator rebuilds the list, and ComplexShowing navigates to the shown complex.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Ixvetra
{
	public class ListPane: UserControl, IMediable
	{
		/// <summary>
		/// Caps how many rows one navigation binds to the grid.
		/// </summary>
		const int MaxSubitems= 100;
		
		Function HelpFunction, RenameFunction, LinksFunction, ReferentFunction, CopyFunction, MoveFunction, AddFunction, UnlinkFunction, SettingsFunction, DeleteFunction;
		
		/// <summary>
		/// Null means the navBox text is the source of truth and is parsed again on each read of
		/// RootNavigator.
		/// </summary>
		ClauseNavigator rootNavigator= null;
		
		public ClauseNavigator CurrentItemNavigator
		{
			get
			{
				// Null when there is no current row or its bound item is not a ClauseNavigator.
				return gridBox.CurrentRow == null ? null : gridBox.CurrentRow.DataBoundItem as ClauseNavigator;
			}
		}
		
		public ClauseNavigator RootNavigator
		{
			get
			{
				// This result is not cached; only the setter stores a navigator.
				if( rootNavigator == null )
					return ClauseNavigator.Create(navBox.Text);
				return rootNavigator;
			}
			set
			{
				rootNavigator= value;
				// Writes the navigator's clause back into navBox, so the box shows the root that
				// is in use.
				navBox.Text= rootNavigator.Clause;
			}
		}
		
		void InitializeFunctions()
		{
			HelpFunction= new Function("Help");
			RenameFunction= new Function("Rename", delegate { CmdRename(); });
			LinksFunction= new Function("Links", delegate { CmdViewLinks(); });
			ReferentFunction= new Function("Referent", delegate { CmdEditReferent(); });
			CopyFunction= new Function("Copy");
			MoveFunction= new Function("Move");
			AddFunction= new Function("Add", delegate { CmdInsert(); });
			UnlinkFunction= new Function("Unlink", delegate { CmdRemove(); });
			SettingsFunction= new Function("Settings");
			DeleteFunction= new Function("Delete", delegate { CmdDelete(); });
		}
		
		void CmdNavigate()
		{
			ClauseNavigator root= RootNavigator;
			// Binding replaces all rows. The root is stored back afterwards, so navBox shows its
			// clause and later reads reuse it instead of parsing the text again.
			gridBox.DataSource= root.Navigate(Mediator.Model, MaxSubitems);
			RootNavigator= root;
		}
		
		void CmdEnterClause()
		{
			if( CurrentItemNavigator != null )
			{
				RootNavigator= CurrentItemNavigator;
				CmdNavigate();
			}
		}
		
		void CmdUpdateList()
		{
			// Dropping the cached root forces the navBox text to be parsed again. At startup that
			// text is the designer's "*".
			rootNavigator= null;
			CmdNavigate();
			if( ContainsFocus )
			{
				if( gridBox.Rows.Count > 0 )
					gridBox.Focus();
				else
					navBox.Focus();
				// Mono raises no CellEnter for this focus move, so the functions follow the new row here.
				UpdateFunctions();
			}
		}
		
		void MoveDown()
		{
			// Does nothing on the last row or when there is no current cell.
			if( gridBox.CurrentCell != null && gridBox.CurrentCell.RowIndex + 1 < gridBox.Rows.Count )
			{
				gridBox.CurrentCell= gridBox.Rows[gridBox.CurrentCell.RowIndex + 1].Cells[0];
			}
		}
		
		void CmdSendSelectComplex()
		{
			ComplexClauseNavigator navigator= CurrentItemNavigator as ComplexClauseNavigator;
			if( navigator != null && navigator.Complex != null )
			{
				Mediator.ShowComplex(this, navigator.Complex);
				// Advances one row, so pressing Space repeatedly sends the next complexes in
				// order.
				MoveDown();
			}
		}
		
		void CmdReceiveShowComplex(OrgComplex complex)
		{
			rootNavigator= new ComplexClauseNavigator(complex);
			CmdNavigate();
		}
		
		void CmdRename()
		{
			if( gridBox.CurrentCell == null )
				return;
			
			gridBox.BeginEdit(true);
		}
		
		void CmdViewLinks()
		{
			ComplexClauseNavigator complexNavigator= CurrentItemNavigator as ComplexClauseNavigator;
			if( complexNavigator != null && complexNavigator.Complex != null )
			{
				LinkBox.Show(complexNavigator.Complex);
			}
		}
		
		void CmdEditReferent()
		{
			ComplexClauseNavigator complexNavigator= CurrentItemNavigator as ComplexClauseNavigator;
			if( complexNavigator != null && complexNavigator.Complex != null )
			{
				ReferentBox.Show(complexNavigator.Complex);
			}
		}
		
		void CmdSendCopy()
		{
			ComplexClauseNavigator navigator= CurrentItemNavigator as ComplexClauseNavigator;
			if( navigator != null && navigator.Complex != null )
			{
			}
		}
		
		void CmdReceiveCopy(OrgComplex complex)
		{
			LinkClauseNavigator navigator= RootNavigator as LinkClauseNavigator;
			// Acts only when the root is a half link. With an ingress, the complex fills whichever
			// end of actor and resistor is present, and each present end adds its own link.
			// Without an ingress, the complex becomes the ingress between actor and resistor.
			if( navigator != null && navigator.IsHalf )
			{
				if( navigator.Ingress != null )
				{
					if( navigator.Actor != null )
						Mediator.Do(new AddLinkCommand(new OrgLink(navigator.Actor, navigator.Ingress, complex)));
					if( navigator.Resistor != null )
						Mediator.Do(new AddLinkCommand(new OrgLink(complex, navigator.Ingress, navigator.Resistor)));
				}
				else
				{
					Mediator.Do(new AddLinkCommand(new OrgLink(navigator.Actor, complex, navigator.Resistor)));
				}
			}
		}
		
		void CmdMove()
		{
		}
		
		void CmdInsert()
		{
		}
		
		void CmdRemove()
		{
			ComplexClauseNavigator navigator= CurrentItemNavigator as ComplexClauseNavigator;
			// Unlink needs a row that both names a complex and carries the link joining it to the
			// root.
			if( navigator != null && navigator.Complex != null && navigator.Link != null )
			{
				Mediator.Do(new RemoveLinkCommand(navigator.Link));
			}
		}
		
		void CmdDelete()
		{
			ComplexClauseNavigator navigator= CurrentItemNavigator as ComplexClauseNavigator;
			if( navigator != null && navigator.Complex != null )
				if( Mediator.Confirm("Delete complex with all links?") )
					Mediator.DeleteComplex(navigator.Complex);
		}
		
		#region Designed region


		
		public TextBox NavBox
		{
			get
			{
				return navBox;
			}
		}



		public DataGridView GridBox
		{
			get
			{
				return gridBox;
			}
		}
		
		public ListPane()
		{
			InitializeComponent();
			InitializeFunctions();
			
			Dock= DockStyle.Fill;
			gridBox.AutoGenerateColumns= false;
			// Uses a monospace font at one and a half times the base size, truncated first. A size
			// of 8.25 gives (8 * 3) / 2 = 12.
			navBox.Font= new Font(FontFamily.GenericMonospace, (int)Font.Size * 3 / 2);
			gridBox.Font= new Font(FontFamily.GenericMonospace, (int)Font.Size * 3 / 2);
		}

		void textBox_KeyDown(object sender, KeyEventArgs e)
		{
			switch( e.KeyData )
			{
			case Keys.Return:
				CmdUpdateList();
				e.Handled= true;
				e.SuppressKeyPress= true;
				return;
			}
		}

		void gridBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Keys handled here are marked handled so the grid does not act on them as well. Other
			// keys return early and keep the grid's default handling.
			switch( e.KeyData )
			{
			case Keys.Return:
				CmdEnterClause();
				break;
			case Keys.Space:
				CmdSendSelectComplex();
				break;
			case Keys.Insert:
				AddFunction.Call();
				break;
			case Keys.Delete:
				RenameFunction.Call();
				break;
			case Keys.Control | Keys.Delete:
				DeleteFunction.Call();
				break;
			default:
				return;
			}
			e.Handled= true;
			e.SuppressKeyPress= true;
		}

		/// <summary>
		/// Space is caught before the grid, down, char and up alike: under Mono each of them would
		/// also start an edit on the current row.
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			// Swallows all three messages for a plain Space. Only the message with code 0x100 is
			// replayed into gridBox_KeyDown, so the command runs once per press.
			if( gridBox.Focused && (Keys)(int)m.WParam == Keys.Space && ModifierKeys == Keys.None )
			{
				if( m.Msg == 0x100 )
					gridBox_KeyDown(gridBox, new KeyEventArgs(Keys.Space));
				return true;
			}
			return base.ProcessKeyPreview(ref m);
		}

		void ListPane_Load(object sender, EventArgs e)
		{
			CmdUpdateList();
		}

		void gridBox_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{
			// Edits start only on data rows bound to a ComplexClauseNavigator. Every other row,
			// including a header index of -1, is cancelled, so only complex names can be renamed.
			if( e.RowIndex >= 0 && gridBox.Rows[e.RowIndex].DataBoundItem is ComplexClauseNavigator )
			{
			}
			else
				e.Cancel = true;
		}

		void gridBox_CellValueChanged(object sender ,DataGridViewCellEventArgs e)
		{
			if( e.RowIndex < 0 )
				return;
			
			ComplexClauseNavigator navigator= gridBox.Rows[e.RowIndex].DataBoundItem as ComplexClauseNavigator;
			// A command is issued only when the edited text differs from the current name, so
			// re-committing the same value does nothing. It runs after the grid has finished the
			// edit, because the list it rebuilds must not change under the grid's own key handling.
			if( navigator != null && navigator.Complex.Name != navigator.C )
				BeginInvoke(new MethodInvoker(delegate { Mediator.Do(new ModifyComplexCommand(navigator.Complex, navigator.C, null, null)); }));
		}

		void gridBox_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			// Reacts only while the grid has focus, since rebinding rows also moves the current
			// cell.
			if( gridBox.ContainsFocus )
				UpdateFunctions();
		}
		
		void UpdateFunctions()
		{
			ComplexClauseNavigator navigator= CurrentItemNavigator as ComplexClauseNavigator;
			bool complex= navigator != null && navigator.Complex != null;
			// Unlink needs both a complex and a link. Help, Add and Settings are never disabled
			// here.
			bool link= complex && navigator.Link != null;
			
			RenameFunction.Enabled= complex;
			LinksFunction.Enabled= complex;
			ReferentFunction.Enabled= complex;
			CopyFunction.Enabled= complex;
			MoveFunction.Enabled= complex;
			UnlinkFunction.Enabled= link;
			DeleteFunction.Enabled= complex;
		}
		
		protected override void OnEnter(EventArgs e)
		{
			// Installs this pane's functions each time focus enters it; slots not set here keep
			// what they held.
			Mediator.NoneF[0]= HelpFunction;
			Mediator.NoneF[1]= RenameFunction;
			Mediator.NoneF[2]= LinksFunction;
			Mediator.NoneF[3]= ReferentFunction;
			Mediator.NoneF[4]= CopyFunction;
			Mediator.NoneF[5]= MoveFunction;
			Mediator.NoneF[6]= AddFunction;
			Mediator.NoneF[7]= UnlinkFunction;
			Mediator.NoneF[11]= SettingsFunction;
			Mediator.ControlF[7]= DeleteFunction;
			// Brings Enabled into line with the row that is current when focus arrives.
			UpdateFunctions();
			
			base.OnEnter(e);
		}
		
		protected override void OnLeave(EventArgs e)
		{
			// Clears both tables when focus leaves, so no function of this pane stays reachable
			// elsewhere.
			Mediator.NoneF.Clear();
			Mediator.ControlF.Clear();
			base.OnLeave(e);
		}
		
		public void Register()
		{
			// Subscribes to static Mediator events; Unregister must remove the same handlers, or
			// the pane keeps receiving them.
			Mediator.ModelChanged+= Mediator_ModelChanged;
			Mediator.ComplexModified+= Mediator_ComplexModified;
			Mediator.ComplexAdded+= Mediator_ComplexAdded;
			Mediator.ComplexRemoved+= Mediator_ComplexRemoved;
			Mediator.ComplexShowing+= Mediator_ComplexShowing;
			Mediator.LinkAdded+= Mediator_LinkAdded;
			Mediator.LinkRemoved+= Mediator_LinkRemoved;
		}
		
		public void Unregister()
		{
			Mediator.ModelChanged-= Mediator_ModelChanged;
			Mediator.ComplexModified-= Mediator_ComplexModified;
			Mediator.ComplexAdded-= Mediator_ComplexAdded;
			Mediator.ComplexRemoved-= Mediator_ComplexRemoved;
			Mediator.ComplexShowing-= Mediator_ComplexShowing;
			Mediator.LinkAdded-= Mediator_LinkAdded;
			Mediator.LinkRemoved-= Mediator_LinkRemoved;
		}
		
		void Mediator_ModelChanged(object sender, EventArgs e)
		{
			CmdUpdateList();
		}

		void Mediator_ComplexModified(object sender , ModifyComplexEventArgs e)
		{
			CmdUpdateList();
		}
		void Mediator_ComplexAdded(object sender , ComplexEventArgs e)
		{
			CmdUpdateList();
		}
		void Mediator_ComplexRemoved(object sender , ComplexEventArgs e)
		{
			CmdUpdateList();
		}
		void Mediator_ComplexShowing(object sender , ComplexEventArgs e)
		{
 			// Replaces the root with the shown complex and rebinds, whatever the navBox text says.
 			CmdReceiveShowComplex(e.Complex);
		}
		void Mediator_LinkAdded(object sender , LinkEventArgs e)
		{
			CmdUpdateList();
		}
		void Mediator_LinkRemoved(object sender , LinkEventArgs e)
		{
			CmdUpdateList();
		}
		
		protected override void Dispose(bool disposing)
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose(disposing);
		}
		
		#region Designer fields

		private IContainer components;
		private DataGridView gridBox;
		private DataGridViewTextBoxColumn nameColumn;
		private TextBox navBox;

		#endregion
		#region Designer methods

		void InitializeComponent()
		{
			this.gridBox = new System.Windows.Forms.DataGridView();
			this.nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.navBox = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.gridBox)).BeginInit();
			this.SuspendLayout();
			// 
			// gridBox
			// 
			this.gridBox.AllowUserToAddRows = false;
			this.gridBox.AllowUserToDeleteRows = false;
			this.gridBox.AllowUserToResizeColumns = false;
			this.gridBox.AllowUserToResizeRows = false;
			this.gridBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gridBox.BackgroundColor = System.Drawing.SystemColors.Window;
			this.gridBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.gridBox.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.gridBox.ColumnHeadersVisible = false;
			this.gridBox.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameColumn});
			this.gridBox.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.gridBox.GridColor = System.Drawing.SystemColors.Window;
			this.gridBox.Location = new System.Drawing.Point(0, 28);
			this.gridBox.MultiSelect = false;
			this.gridBox.Name = "gridBox";
			this.gridBox.RowHeadersVisible = false;
			this.gridBox.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.gridBox.Size = new System.Drawing.Size(312, 419);
			this.gridBox.TabIndex = 0;
			this.gridBox.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridBox_CellValueChanged);
			this.gridBox.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.gridBox_CellBeginEdit);
			this.gridBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridBox_KeyDown);
			this.gridBox.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridBox_CellEnter);
			// 
			// nameColumn
			// 
			this.nameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.nameColumn.DataPropertyName = "Clause";
			this.nameColumn.HeaderText = "Clause";
			this.nameColumn.MaxInputLength = 256;
			this.nameColumn.Name = "nameColumn";
			this.nameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// navBox
			// 
			this.navBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.navBox.BackColor = System.Drawing.SystemColors.Control;
			this.navBox.Location = new System.Drawing.Point(0, 0);
			this.navBox.Name = "navBox";
			this.navBox.Size = new System.Drawing.Size(312, 20);
			this.navBox.TabIndex = 1;
			this.navBox.Text = "*";
			this.navBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
			// 
			// ListPane
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gridBox);
			this.Controls.Add(this.navBox);
			this.Name = "ListPane";
			this.Size = new System.Drawing.Size(312, 447);
			this.Load += new System.EventHandler(this.ListPane_Load);
			((System.ComponentModel.ISupportInitialize)(this.gridBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
