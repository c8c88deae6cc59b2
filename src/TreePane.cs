/*
 * Shows a tree of complexes reached from one root along a single link direction, driven by a
 * clause typed into the text box above it. CmdUpdateRoot parses the clause into a root complex and
 * an arrow (ingress complex plus direction), keeps the arrow in a field and adds one root node.
 * Children load when a node is first expanded, through that arrow. Key commands and label edits
 * change the model through Mediator commands, and the handlers attached by Register keep shown
 * nodes in line with changes made anywhere. The clause is saved per model in the registry and
 * restored when the pane is built.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

namespace Ixvetra
{
	public class TreePane : UserControl, IMediable
	{
		public TreePane() : base()
		{
			// Functions are built first, so their fields are set before any handler of the
			// controls created next can call them.
			this.InitializeFunctions();
			this.InitializeControls();
		}

		private void InitializeControls()
		{
			this.SuspendLayout();
			this.Dock = DockStyle.Fill;
			// The font is monospace at one and a half times the whole-point base size: a base of
			// 8.25 truncates to 8 and gives 12.
			this.Font = new Font(FontFamily.GenericMonospace, ((int)(this.Font.Size) * 3) / 2);
			// The text box comes first because the tree view is placed below its height. The saved
			// clause loads before CmdUpdateRoot, so the last root comes back.
			this.InitializeTextBox();
			this.InitializeTreeView();
			this.LoadConfig();
			this.CmdUpdateRoot();
			this.ResumeLayout();
		}

		/// <summary>
		/// The pane follows model changes only after this call; Unregister detaches the same
		/// handlers.
		/// </summary>
		public void Register()
		{
			Mediator.ModelChanged += new EventHandler(this.Mediator_ModelChanged);
			Mediator.ComplexModified += new EventHandler<ModifyComplexEventArgs>(this.Mediator_ComplexModified);
			Mediator.ComplexAdded += new EventHandler<ComplexEventArgs>(this.Mediator_ComplexAdded);
			Mediator.ComplexRemoved += new EventHandler<ComplexEventArgs>(this.Mediator_ComplexRemoved);
			Mediator.ComplexShowing += new EventHandler<ComplexEventArgs>(this.Mediator_ComplexShowing);
			Mediator.LinkAdded += new EventHandler<LinkEventArgs>(this.Mediator_LinkAdded);
			Mediator.LinkRemoved += new EventHandler<LinkEventArgs>(this.Mediator_LinkRemoved);
		}

		public void Unregister()
		{
			// Removing with a new delegate works because delegates to the same method and target
			// compare equal.
			Mediator.ModelChanged -= new EventHandler(this.Mediator_ModelChanged);
			Mediator.ComplexModified -= new EventHandler<ModifyComplexEventArgs>(this.Mediator_ComplexModified);
			Mediator.ComplexAdded -= new EventHandler<ComplexEventArgs>(this.Mediator_ComplexAdded);
			Mediator.ComplexRemoved -= new EventHandler<ComplexEventArgs>(this.Mediator_ComplexRemoved);
			Mediator.ComplexShowing -= new EventHandler<ComplexEventArgs>(this.Mediator_ComplexShowing);
			Mediator.LinkAdded -= new EventHandler<LinkEventArgs>(this.Mediator_LinkAdded);
			Mediator.LinkRemoved -= new EventHandler<LinkEventArgs>(this.Mediator_LinkRemoved);
		}

		#region Handlers

		private void Mediator_ModelChanged(Object sender, EventArgs e)
		{
			// A new model drops the tree and the arrow, and no root comes back until Return is
			// pressed in the text box.
			this.CmdClear();
		}

		private void Mediator_ComplexModified(Object sender, ModifyComplexEventArgs e)
		{
			// A complex can appear at several places in the tree, so every node of it is renamed.
			List<ComplexTreeNode> nodes = this.FindNodes(e.Complex);
			nodes.ForEach(delegate(ComplexTreeNode i) { i.Text = e.Complex.Name; });
		}

		private void Mediator_ComplexAdded(Object sender, ComplexEventArgs e)
		{
		}

		private void Mediator_ComplexRemoved(Object sender, ComplexEventArgs e)
		{
			// Each node of the complex goes along with its subtree.
			List<ComplexTreeNode> nodes = this.FindNodes(e.Complex);
			nodes.ForEach(delegate(ComplexTreeNode i) { i.Remove(); });
		}

		/// <summary>
		/// The shown complex becomes the root along the same link and direction.
		/// </summary>
		private void Mediator_ComplexShowing(Object sender, ComplexEventArgs e)
		{
			if (this.arrow == null) return;
			// Only A or only R is filled, by the arrow's direction, which is what CmdUpdateRoot
			// accepts; CmdUpdateRoot also saves the new clause when it resolves.
			LinkClauseNavigator nav = this.arrow.IsFore ? new LinkClauseNavigator(e.Complex, this.arrow.Ingress, "") : new LinkClauseNavigator("", this.arrow.Ingress, e.Complex);
			this.textBox.Text = nav.Clause;
			this.CmdUpdateRoot();
		}

		/// <summary>
		/// Loaded children gain the node of the complex the link reaches along the arrow, once.
		/// </summary>
		private void Mediator_LinkAdded(Object sender, LinkEventArgs e)
		{
			if (this.arrow == null || e.Link.Ingress != this.arrow.Ingress) return;
			List<ComplexTreeNode> nodes = this.FindNodes(this.arrow.IsFore ? e.Link.Actor : e.Link.Resistor);
			// Nodes not yet expanded are skipped; they pick up the new child when they load in
			// treeView_BeforeExpand.
			nodes.ForEach(delegate(ComplexTreeNode i) { if (i.ChildrenLoaded) i.UpdateChildren(this.arrow); });
		}

		/// <summary>
		/// The nodes of the complex the link reached along the arrow go from under the nodes of
		/// the complex it left from.
		/// </summary>
		private void Mediator_LinkRemoved(Object sender, LinkEventArgs e)
		{
			if (this.arrow == null || e.Link.Ingress != this.arrow.Ingress) return;
			OrgComplex from = this.arrow.IsFore ? e.Link.Actor : e.Link.Resistor;
			List<ComplexTreeNode> nodes = this.FindNodes(this.arrow.IsFore ? e.Link.Resistor : e.Link.Actor);
			// Only nodes under the source complex go; the same complex shown under another parent
			// stays.
			nodes.ForEach(delegate(ComplexTreeNode i) { ComplexTreeNode pnode = i.Parent as ComplexTreeNode; if (pnode != null && pnode.Complex == from) i.Remove(); });
		}

		#endregion

		#region TextBox

		private TextBox textBox;

		private void InitializeTextBox()
		{
			this.textBox = new TextBox();
			this.textBox.Location = new Point(0, 0);
			// The right anchor keeps the box spanning the pane as the pane resizes.
			this.textBox.Width = this.Width;
			this.textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textBox.BackColor = SystemColors.Control;
			this.textBox.TabStop = true;
			this.textBox.TabIndex = 1;
			this.textBox.KeyDown += new KeyEventHandler(this.textBox_KeyDown);
			this.Controls.Add(this.textBox);
		}

		private void textBox_KeyDown(Object sender, KeyEventArgs e)
		{
			switch (e.KeyData)
			{
			// Return rebuilds the tree from the typed clause; every other key reaches the box as
			// usual.
			case Keys.Return:
				this.CmdUpdateRoot();
				break;
			default:
				return;
			}

			// Marking Return handled keeps the key press from reaching the text box.
			e.Handled = true;
			e.SuppressKeyPress = true;
		}

		#endregion

		#region Functions

		private Function HelpFunction;
		private Function RenameFunction;
		private Function LinksFunction;
		private Function ReferentFunction;
		private Function CopyFunction;
		private Function MoveFunction;
		private Function InsertFunction;
		private Function RemoveFunction;
		private Function ClearFunction;
		private Function SettingsFunction;
		private Function AddFunction;
		private Function DeleteFunction;
		private Function CopyClipboardFunction;

		private void InitializeFunctions()
		{
			this.HelpFunction = new Function("Help");
			this.RenameFunction = new Function("Rename", new FunctionEventHandler(this.CmdRename));
			this.LinksFunction = new Function("Links", new FunctionEventHandler(this.CmdViewLinks));
			this.ReferentFunction = new Function("Referent", new FunctionEventHandler(this.CmdEditReferent));
			this.CopyFunction = new Function("Copy");
			this.MoveFunction = new Function("Move");
			this.InsertFunction = new Function("Insert", new FunctionEventHandler(this.CmdInsert));
			this.RemoveFunction = new Function("Remove", new FunctionEventHandler(this.CmdRemove));
			this.ClearFunction = new Function("Clear", new FunctionEventHandler(this.CmdClear));
			this.SettingsFunction = new Function("Settings");
			this.AddFunction = new Function("Add Child", new FunctionEventHandler(this.CmdAdd));
			this.DeleteFunction = new Function("Delete", new FunctionEventHandler(this.CmdDelete));
			// CopyClipboardFunction gets no slot in OnEnter and is reached only through Ctrl+C in
			// treeView_KeyDown.
			this.CopyClipboardFunction = new Function("Copy clipboard", new FunctionEventHandler(this.CmdCopyClipboard));
		}

		protected override void OnEnter(EventArgs e)
		{
			// Slots are fixed indexes in the Mediator's tables; NoneF 8 and 9 and every other
			// ControlF index are not set here.
			Mediator.NoneF[0] = this.HelpFunction;
			Mediator.NoneF[1] = this.RenameFunction;
			Mediator.NoneF[2] = this.LinksFunction;
			Mediator.NoneF[3] = this.ReferentFunction;
			Mediator.NoneF[4] = this.CopyFunction;
			Mediator.NoneF[5] = this.MoveFunction;
			Mediator.NoneF[6] = this.InsertFunction;
			Mediator.NoneF[7] = this.RemoveFunction;
			Mediator.NoneF[10] = this.ClearFunction;
			Mediator.NoneF[11] = this.SettingsFunction;
			Mediator.ControlF[6] = this.AddFunction;
			Mediator.ControlF[7] = this.DeleteFunction;
			this.UpdateFunctions();
			base.OnEnter(e);
		}

		protected override void OnLeave(EventArgs e)
		{
			// Both tables are emptied whole, including slots this pane did not fill.
			Mediator.NoneF.Clear();
			Mediator.ControlF.Clear();
			base.OnLeave(e);
		}

		private void UpdateFunctions()
		{
		}

		#endregion

		#region Commands

		/// <summary>
		/// Ingress and direction of the current tree, used for every link the commands add or
		/// remove. It is null while no root is shown, which makes the link and showing handlers
		/// return early.
		/// </summary>
		private OrgArrow arrow;

		private void CmdUpdateRoot()
		{
			// Clearing first means any rejected clause leaves an empty tree and a null arrow.
			this.CmdClear();
			LinkClauseNavigator nav = new LinkClauseNavigator(this.textBox.Text);
			// N must be set, and at most one of A and R. With A filled the root is A and the arrow
			// is fore; with R filled the root is R and the arrow is not fore.
			if (nav.N.Length <= 0 || ((nav.A.Length > 0) ? 1 : 0) + ((nav.R.Length > 0) ? 1 : 0) > 1) return;
			OrgComplex rootComplex = Mediator.Model.FindComplex(nav.A.Length > 0 ? nav.A : nav.R);
			OrgComplex ingressComplex = Mediator.Model.FindComplex(nav.N);
			if (rootComplex == null || ingressComplex == null) return;
			this.arrow = new OrgArrow(ingressComplex, nav.A.Length > 0);
			// Only a clause that resolved to a root is saved.
			this.SaveConfig();
			this.treeView.Nodes.Add(new ComplexTreeNode(rootComplex, this.arrow));
			// Focus moves only if the pane already had it, so a complex shown from another pane
			// does not pull focus.
			if (this.ContainsFocus) this.treeView.Focus();
		}

		private void CmdInsert()
		{
			ComplexTreeNode node = this.treeView.SelectedNode as ComplexTreeNode;
			// The root has no parent, so it can get no sibling; treeView_AfterSelect disables the
			// function in the same case.
			if (node == null || node.Parent == null) return;
			TreeNode newNode = new ComplexTreeNode();
			// The empty node goes before the selection. Finishing its label edit links it, or
			// removes it, in treeView_AfterLabelEdit.
			node.Parent.Nodes.Insert(node.Index, newNode);
			newNode.BeginEdit();
		}

		private void CmdRename()
		{
			ComplexTreeNode node = this.treeView.SelectedNode as ComplexTreeNode;
			if (node == null) return;
			node.BeginEdit();
		}

		private void CmdViewLinks()
		{
			ComplexTreeNode node = this.treeView.SelectedNode as ComplexTreeNode;
			if (node == null || node.Complex == null) return;
			LinkBox.Show(node.Complex);
		}

		private void CmdEditReferent()
		{
			ComplexTreeNode node = this.treeView.SelectedNode as ComplexTreeNode;
			if (node == null || node.Complex == null) return;
			ReferentBox.Show(node.Complex);
		}

		private void CmdRemove()
		{
			ComplexTreeNode node = this.treeView.SelectedNode as ComplexTreeNode;
			if (node == null || node.Complex == null) return;
			ComplexTreeNode pnode = node.Parent as ComplexTreeNode;
			if (pnode == null || pnode.Complex == null) return;
			// The link runs from the parent's complex to the selected one along the current arrow;
			// the node goes only if the command succeeds.
			if (Mediator.Do(new RemoveLinkCommand(new OrgLink(pnode.Complex, this.arrow, node.Complex))))
			{
				pnode.Nodes.Remove(node);
			}
		}

		private void CmdAdd()
		{
			ComplexTreeNode node = this.treeView.SelectedNode as ComplexTreeNode;
			if (node == null) return;
			TreeNode newNode = new ComplexTreeNode();
			// The new child is added and the parent expanded so the label edit starts on a visible
			// node.
			node.Nodes.Add(newNode);
			node.Expand();
			newNode.BeginEdit();
		}

		private void CmdDelete()
		{
			ComplexTreeNode node = this.treeView.SelectedNode as ComplexTreeNode;
			if (node == null || node.Complex == null) return;
			// The tree is not touched here; nodes of the deleted complex go when ComplexRemoved
			// arrives.
			if (Mediator.Confirm("Delete complex with all links?"))
			{
				Mediator.DeleteComplex(node.Complex);
			}
		}

		private void CmdClear()
		{
			this.treeView.Nodes.Clear();
			// With no arrow, the link and showing handlers ignore events until a new root is set.
			this.arrow = null;
		}

		private void CmdSendSelectComplex()
		{
			ComplexTreeNode node = this.treeView.SelectedNode as ComplexTreeNode;
			if (node == null) return;
			// This pane is passed as the sender along with the selected complex.
			Mediator.ShowComplex(this, node.Complex);
		}

		private void CmdCopyClipboard()
		{
			ComplexTreeNode node = this.treeView.SelectedNode as ComplexTreeNode;
			if (node == null) return;
			StringBuilder sb = new StringBuilder();
			// Only direct children are copied, one name per line: children "a" and "b" give "a", a
			// newline, "b" and a newline.
			foreach (TreeNode subnode in node.Nodes)
			{
				if (subnode is ComplexTreeNode)
					sb.AppendLine(subnode.Text);
			}
			// No names shown leave the clipboard as it is, since it takes no empty text.
			if (sb.Length > 0)
				Clipboard.SetText(sb.ToString());
		}

		private void CmdUp()
		{
			ComplexTreeNode node = this.treeView.SelectedNode as ComplexTreeNode;
			if (node == null) return;
			ComplexTreeNode prev = node.PrevNode as ComplexTreeNode;
			if (prev == null) return;
			// The order is swapped in the model first, then the node moves one place up to match,
			// and the command line reports the pair.
			Mediator.Model.SwapComplexes(node.Complex, prev.Complex);
			node.Move(-1);
			Mediator.MainForm.CommandLine.CommandText = "Swap: '" + node.Complex.ToString() + "' < '" + prev.Complex.ToString() + "'";
		}

		private void CmdDown()
		{
			ComplexTreeNode node = this.treeView.SelectedNode as ComplexTreeNode;
			if (node == null) return;
			ComplexTreeNode next = node.NextNode as ComplexTreeNode;
			if (next == null) return;
			// Mirror of CmdUp: swaps with the next sibling and moves the node one place down.
			Mediator.Model.SwapComplexes(node.Complex, next.Complex);
			node.Move(1);
			Mediator.MainForm.CommandLine.CommandText = "Swap: '" + node.Complex.ToString() + "' > '" + next.Complex.ToString() + "'";
		}

		private void CmdPaste()
		{
			ComplexTreeNode node = this.treeView.SelectedNode as ComplexTreeNode;
			if (node == null) return;
			List<OrgComplexData> complexDatas = OrgClipboard.GetComplexDatas();
			if (complexDatas == null) return;
			foreach (OrgComplexData complexData in complexDatas)
			{
				// An entry whose name already exists is linked as it is; otherwise a complex is
				// created with the entry's referent and picture.
				OrgComplex complex = Mediator.Model.FindComplex(complexData.Name);
				if (complex == null)
				{
					AddComplexCommand cmd = new AddComplexCommand(complexData.Name, complexData.Referent, complexData.Picture);
					Mediator.Do(cmd);
					complex = cmd.Complex;
				}
				// When cmd.Complex came back null, the entry gets no link.
				if (complex != null)
				{
					AddLinkCommand cmd = new AddLinkCommand(new OrgLink(node.Complex, this.arrow, complex));
					// Loaded children get the node from the LinkAdded event.
					if (Mediator.Do(cmd) && !node.ChildrenLoaded)
					{
						node.Nodes.Add(new ComplexTreeNode(complex, this.arrow));
					}
				}
			}
		}

		#endregion

		#region TreeView

		private TreeView treeView;

		private void InitializeTreeView()
		{
			this.treeView = new TreeView();
			this.treeView.LabelEdit = true;
			// The tree sits right under the text box with a 2-pixel gap and is anchored on all
			// sides to fill the rest.
			this.treeView.Location = new Point(0, this.textBox.Height + 2);
			this.treeView.Size = new Size(this.Width, this.Height - this.textBox.Height - 2);
			this.treeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.treeView.TabStop = true;
			this.treeView.TabIndex = 0;
			this.treeView.KeyDown += new KeyEventHandler(this.treeView_KeyDown);
			this.treeView.BeforeExpand += new TreeViewCancelEventHandler(this.treeView_BeforeExpand);
			this.treeView.AfterLabelEdit += new NodeLabelEditEventHandler(this.treeView_AfterLabelEdit);
			this.treeView.AfterSelect += new TreeViewEventHandler(this.treeView_AfterSelect);
			this.Controls.Add(this.treeView);
		}

		private List<ComplexTreeNode> FindNodes(OrgComplex complex, TreeNodeCollection nodes)
		{
			List<ComplexTreeNode> list = new List<ComplexTreeNode>();
			foreach (TreeNode node in nodes)
			{
				ComplexTreeNode complexNode = node as ComplexTreeNode;
				if (complexNode != null)
				{
					if (complexNode.Complex == complex)
					{
						list.Add(complexNode);
					}
					if (complexNode.Nodes.Count > 0)
					{
						list.AddRange(this.FindNodes(complex, complexNode.Nodes));
					}
				}
			}
			return list;
		}

		private List<ComplexTreeNode> FindNodes(OrgComplex complex)
		{
			List<ComplexTreeNode> list = new List<ComplexTreeNode>();
			this.FindNodes(complex, this.treeView.Nodes, list);
			return list;
		}

		/// <summary>
		/// Walks depth-first over the shown nodes; children of nodes that are not ComplexTreeNode
		/// are not visited.
		/// </summary>
		private void FindNodes(OrgComplex complex, TreeNodeCollection nodes, List<ComplexTreeNode> list)
		{
			foreach (TreeNode node in nodes)
			{
				ComplexTreeNode complexNode = node as ComplexTreeNode;
				if (complexNode != null)
				{
					if (complexNode.Complex == complex)
					{
						list.Add(complexNode);
					}
					if (complexNode.Nodes.Count > 0)
					{
						this.FindNodes(complex, complexNode.Nodes, list);
					}
				}
			}
		}

		#endregion

		#region Handlers

		private void treeView_KeyDown(Object sender, KeyEventArgs e)
		{
			switch (e.KeyData)
			{
			// Insert, Delete, Ctrl+Insert, Ctrl+Delete and Ctrl+C go through the same Function
			// objects the slots hold; Space, Shift+Insert and Ctrl+Up/Down call commands directly.
			case Keys.Insert:
				this.InsertFunction.Call();
				break;
			case Keys.Delete:
				this.RemoveFunction.Call();
				break;
			case Keys.Space:
				this.CmdSendSelectComplex();
				break;
			case Keys.Insert | Keys.Shift:
				this.CmdPaste();
				break;
			case Keys.Control | Keys.Insert:
				this.AddFunction.Call();
				break;
			case Keys.Control | Keys.Delete:
				this.DeleteFunction.Call();
				break;
			case Keys.Control | Keys.C:
				this.CopyClipboardFunction.Call();
				break;
			case Keys.Control | Keys.Up:
				this.CmdUp();
				break;
			case Keys.Control | Keys.Down:
				this.CmdDown();
				break;
			default:
				return;
			}

			// A handled key stops here and does not reach the tree view's own key handling.
			e.Handled = true;
			e.SuppressKeyPress = true;
		}

		/// <summary>
		/// Mono's TreeView moves the selection on Ctrl+Up/Down before it raises KeyDown, so the
		/// reorder keys reach treeView_KeyDown from here first.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (this.treeView.Focused && (keyData == (Keys.Control | Keys.Up) || keyData == (Keys.Control | Keys.Down)))
			{
				this.treeView_KeyDown(this.treeView, new KeyEventArgs(keyData));
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void treeView_BeforeExpand(Object sender, TreeViewCancelEventArgs e)
		{
			ComplexTreeNode node = e.Node as ComplexTreeNode;
			if (node == null) return;
			// Children load once per node, along the arrow current at that moment.
			if (!node.ChildrenLoaded)
			{
				node.UpdateChildren(this.arrow);
			}
		}

		private void treeView_AfterLabelEdit(Object sender, NodeLabelEditEventArgs e)
		{
			ComplexTreeNode node = e.Node as ComplexTreeNode;
			if (node == null) return;
			if (node.Complex != null)
			{
				// The rename happens only when the text differs and the model accepts it.
				if (node.Complex.Name != e.Label && Mediator.Model.AcceptComplexNode(e.Label))
				{
					Mediator.Do(new ModifyComplexCommand(node.Complex, e.Label, null, null));
			}
			}
			else
			{
				// A node with no complex is one made by CmdInsert or CmdAdd, and it needs a parent
				// complex to link from.
				ComplexTreeNode pnode = node.Parent as ComplexTreeNode;
				if (pnode == null) return;
				OrgComplex complex = Mediator.Model.FindComplex(e.Label);
				if (complex == null && Mediator.Model.AcceptComplexNode(e.Label))
				{
					AddComplexCommand cmd = new AddComplexCommand(e.Label, null, null);
					if (Mediator.Do(cmd))
					{
						complex = cmd.Complex;
					}
				}
				// The node is bound to the found or new complex and linked from the parent along
				// the arrow; if no complex came out, the empty node is removed.
				if (complex != null)
				{
					node.SetComplex(complex, this.arrow);
					Mediator.Do(new AddLinkCommand(new OrgLink(pnode.Complex, this.arrow, complex)));
				}
				else
				{
					node.Remove();
				}
			}
		}

		private void treeView_AfterSelect(Object sender, TreeViewEventArgs e)
		{
			// This matches CmdInsert's check: only a node with a parent can get a sibling.
			this.InsertFunction.Enabled = e.Node != null && e.Node.Parent != null;
		}

		#endregion

		#region Configs

		private void SaveConfig()
		{
			// Any registry failure is swallowed, and the clause is then not saved.
			try
			{
				// The key path is the common app-data key, then one subkey per model name, then
				// TreePane; the value Arrow holds the clause text.
				using (Microsoft.Win32.RegistryKey appKey = Application.CommonAppDataRegistry)
				using (Microsoft.Win32.RegistryKey modelKey = appKey.CreateSubKey(Mediator.Model.GetName()))
				using (Microsoft.Win32.RegistryKey rkey = modelKey.CreateSubKey("TreePane"))
				{
					if (rkey == null) return;
					rkey.SetValue("Arrow", this.textBox.Text);
				}
			}
			catch (Exception)
			{
			}
		}

		private void LoadConfig()
		{
			try
			{
				// CreateSubKey also creates these keys when they are absent.
				using (Microsoft.Win32.RegistryKey appKey = Application.CommonAppDataRegistry)
				using (Microsoft.Win32.RegistryKey modelKey = appKey.CreateSubKey(Mediator.Model.GetName()))
				using (Microsoft.Win32.RegistryKey rkey = modelKey.CreateSubKey("TreePane"))
				{
					if (rkey == null) return;
					// A missing value casts to null, which leaves the text box empty.
					this.textBox.Text = (String)rkey.GetValue("Arrow");
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion
	}
}
