/*
 * Hosts a GraphView that fills the pane and turns keys, mouse gestures and function slots into
 * commands on the focused or clicked graph item. The popup laws (rename, navigate, navigate-new,
 * group) are created once and added to the view, and the Cmd methods start them on demand. Changes
 * to the model are sent as command objects through Mediator.Do. The view is then brought in line
 * by the Mediator event handlers hooked up in Register, which find nodes by comparing
 * ComplexNode.Complex. The arrow field is shared state: mouse clicks select or flip it, CmdLink
 * uses it to build new links, and the Paint handler draws it. Functions are published to Mediator
 * while the pane has focus and cleared when it loses focus.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Postfuse;
using Ixvetra.Bigraph;

namespace Ixvetra.Monograph
{
    /// <summary>
    /// Represents main monograph view and contains all helper controls,
    /// that are used by complex nodes.
    /// </summary>
    public class MonographPane : UserControl, IMediable
    {
        #region Indidvidual data

        /// <summary>
        /// Arrow used when the mouse links two complex nodes. It stays null until a left click on
        /// an ingress edge or a Ctrl+left click on a complex node selects one. While it is null,
        /// CmdLink creates no link and view_Paint draws nothing.
        /// </summary>
        private OrgArrow arrow = null;

        #endregion

        #region Controls

        /// <summary>
        /// Actual graph visualization control.
        /// </summary>
        private GraphView view = null;

        /// <summary>
        /// Stores law used to rename complex nodes.
        /// </summary>
        private RenameComplexNodeLaw renameComplexNode = null;

        /// <summary>
        /// Stores law used to navigate complex nodes.
        /// </summary>
        private NavigateComplexNodeLaw navigateComplexNode = null;

        /// <summary>
        /// Stores law used to navigate new complex nodes.
        /// </summary>
        private NavigateNewLaw navigateNew = null;

        /// <summary>
        /// Stores law used to group complex nodes.
        /// </summary>
        private GroupLaw group = null;

        #endregion

        #region Control functions

        /// <summary>
        /// The Function fields are built in InitializeFunctions. Those that act on an item use
        /// lambdas that read view.FocusedItem only when called, so they always work on the item
        /// focused at that moment. Help, Copy, Move and Settings are created with a name only.
        /// </summary>
        private Function HelpFunction = null;

        private Function RenameFunction = null;

        private Function LinksFunction = null;

        private Function ReferentFunction = null;

        private Function CopyFunction = null;

        private Function MoveFunction = null;

        private Function NewFunction = null;

        private Function DropFunction = null;

        private Function ExpandFunction = null;

        private Function CollapseFunction = null;

        private Function ClearFunction = null;

        private Function SettingsFunction = null;

        private Function DeleteFunction = null;

        private Function TaxonomyFunction = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the monograph pane class.
        /// </summary>
        public MonographPane()
        {
            #region Function initialization

            // This runs before view is assigned. That works because the lambdas read the view
            // field only when a function is invoked, not when it is created.
            InitializeFunctions();

            #endregion

            #region Controls initialization

            this.view = new GraphView();

            this.renameComplexNode = new RenameComplexNodeLaw();

            this.navigateComplexNode = new NavigateComplexNodeLaw();

            this.navigateNew = new NavigateNewLaw();

            this.group = new GroupLaw();

            // The laws are added to the view and also kept in fields, so the Cmd methods can start
            // them directly.
            this.view.Laws.Add(this.renameComplexNode);
            this.view.Laws.Add(this.navigateComplexNode);
            this.view.Laws.Add(this.navigateNew);
            this.view.Laws.Add(this.group);

            // Item click, double click and link gestures are routed to handlers that check the
            // modifier keys and the mouse button before choosing a command.
            this.view.MouseLaw.ItemClick += new PostfuseItemMouseEventHandler(MouseLaw_ItemClick);
            this.view.MouseLaw.ItemDoubleClick
                += new PostfuseItemMouseEventHandler(MouseLaw_ItemDoubleClick);
            this.view.MouseLaw.ItemLink
                += new PostfuseItemMouseLinkEventHandler(MouseLaw_ItemLink);

            this.view.BorderStyle = BorderStyle.Fixed3D;
            this.view.BackColor = SystemColors.Window;
            this.view.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.view.Dock = DockStyle.Fill;
            // The new font keeps the view's family at twice its size, so a 9 pt font becomes 18
            // pt.
            this.view.Font = new Font(
                view.Font.FontFamily, view.Font.Size * 2);
            this.view.KeyDown += new KeyEventHandler(view_KeyDown);
            this.view.ItemEnter += new EventHandler(view_ItemEnter);
            this.view.Paint += new PaintEventHandler(view_Paint);

            #endregion

            #region This initialization

            // Docking to fill, with the view also docked to fill, makes the graph occupy the whole
            // pane.
            this.Dock = DockStyle.Fill;
            this.Controls.Add(view);
            #endregion
        }

        #endregion

        #region View events

        /// <summary>
        /// Handles drawing of main view.
        /// </summary>
        private void view_Paint(object sender, PaintEventArgs e)
        {
            // Writes the selected arrow's text in the top-left corner, so the user can see which
            // arrow the next mouse link will use.
            if (arrow != null)
                e.Graphics.DrawString(arrow.ToString(), view.Font, Brushes.Black, 0, 0);
        }

        /// <summary>
        /// Handles kyboard presses.
        /// </summary>
        private void view_KeyDown(object sender, KeyEventArgs e)
        {
            Keys keys = e.KeyData;
            // KeyData includes the modifier bits. Plain Delete and Ctrl+Delete are therefore
            // separate cases, and a combination with no case, such as Shift+Delete, falls through
            // to default.
            switch (keys)
            {
                #region Individual keys

                case Keys.Return:
                    CmdNavigate(view.FocusedItem);
                    break;

                case Keys.Delete:
                    DropFunction.Call();
                    break;

                case Keys.Delete | Keys.Control:
                    DeleteFunction.Call();
                    break;

                case Keys.PageUp:
                    CollapseFunction.Call();
                    break;

                case Keys.PageDown:
                    ExpandFunction.Call();
                    break;

                case Keys.Insert:
                    NewFunction.Call();
                    break;

                case Keys.Space:
                    CmdShow(view.FocusedItem);
                    break;

                #endregion

                default:
                    // Paste and copy each accept two chords. Insert with Shift or Ctrl differs
                    // from plain Insert in KeyData, so those chords reach this branch rather than
                    // the Insert case.
                    if (keys == (Keys.V | Keys.Control)
                        || keys == (Keys.Insert | Keys.Shift))
                        CmdPaste();
                    else if (keys == (Keys.C | Keys.Control)
                        || keys == (Keys.Insert | Keys.Control))
                        CmdCopy();
                    else
                        return;

                    break;
            }
            // Only recognised keys get here. Marking them handled and suppressing the key press
            // stops them from also producing a character or default action.
            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        #endregion

        #region MouseLaw events

        /// <summary>
        /// Handles clicking of items in graph view.
        /// </summary>
        private void MouseLaw_ItemClick(object sender, PostfuseItemMouseEventArgs e)
        {
            // ModifierKeys is compared for equality, so this branch applies only when no modifier
            // is held. A click with Ctrl+Shift matches neither this branch nor the Ctrl branch
            // below.
            if (Control.ModifierKeys == Keys.None)
            {
                //select arrow from complex edge
                if (e.Button == MouseButtons.Left)
                    CmdSelectArrowFromEdge(e.Item);

                //drop item
                if (e.Button == MouseButtons.Right)
                    CmdDrop(e.Item);
            }

            //select arrow from node
            if (Control.ModifierKeys == Keys.Control
                && e.Button == MouseButtons.Left)
                CmdSelectArrowFromNode(e.Item);
        }

        /// <summary>
        /// Handles clicking of items in graph view.
        /// </summary>
        private void MouseLaw_ItemDoubleClick(object sender, PostfuseItemMouseEventArgs e)
        {
            // Double clicks are ignored while any modifier is held. A left double click toggles
            // the node and a right double click removes a link edge.
            if (Control.ModifierKeys == Keys.None)
            {
                //toggle
                if (e.Button == MouseButtons.Left)
                    CmdToggle(e.Item);

                //remove
                if (e.Button == MouseButtons.Right)
                    CmdRemove(e.Item);
            }
        }

        /// <summary>
        /// Handles linking of one specified item with another
        /// in graph view.
        /// </summary>
        private void MouseLaw_ItemLink(
            object sender, PostfuseItemLinkEventArgs e)
        {
            // A drag between items counts as linking only when no modifier is held.
            if (Control.ModifierKeys == Keys.None)
                CmdLink(e.FromItem, e.ToItem);
        }

        #endregion

        #region Focus Handling

        /// <summary>
        /// Raises the Enter event and syncronizes functions.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            // Fills the shared function slots while this pane has focus. Slots 0 to 11 of NoneF
            // get the pane's functions, and HelpFunction is not placed in any slot.
            Mediator.NoneF[1] = RenameFunction;
            Mediator.NoneF[2] = LinksFunction;
            Mediator.NoneF[3] = ReferentFunction;
            Mediator.NoneF[4] = CopyFunction;
            Mediator.NoneF[5] = MoveFunction;
            Mediator.NoneF[6] = NewFunction;
            Mediator.NoneF[7] = DropFunction;
            Mediator.NoneF[8] = ExpandFunction;
            Mediator.NoneF[9] = CollapseFunction;
            Mediator.NoneF[10] = ClearFunction;
            Mediator.NoneF[11] = SettingsFunction;

            // Delete sits in ControlF at the same index that Drop uses in NoneF.
            Mediator.ControlF[7] = DeleteFunction;

            Mediator.NoneF[0] = TaxonomyFunction;

            UpdateFunctions();

            base.OnEnter(e);
        }

        /// <summary>
        /// Raises the Leave event and clears functions.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            // Both slot collections are cleared on leave, so this pane's functions stay available
            // only while it has focus.
            Mediator.NoneF.Clear();
            Mediator.ControlF.Clear();
            base.OnLeave(e);
        }

        /// <summary>
        /// Updates functions when focused item in graph view was changed.
        /// </summary>
        private void view_ItemEnter(object sender, EventArgs e)
        {
            UpdateFunctions();
        }

        /// <summary>
        /// Syncronizes functions.
        /// </summary>
        private void UpdateFunctions()
        {
        }

        #endregion

        #region Function Handling

        /// <summary>
        /// Initializes functions.
        /// </summary>
        private void InitializeFunctions()
        {
            // Names are the labels given to Function; for example NewFunction is labelled "Show"
            // and runs CmdNew, and DropFunction is labelled "Hide".
            HelpFunction = new Function("Help");
            RenameFunction = new Function("Rename", () => CmdRename(view.FocusedItem));
            LinksFunction = new Function("Links", () => CmdViewLinks(view.FocusedItem));
            ReferentFunction = new Function("Referent", () => CmdEditReferent(view.FocusedItem));
            CopyFunction = new Function("Copy");
            MoveFunction = new Function("Move");
            NewFunction = new Function("Show", CmdNew);
            DropFunction = new Function("Hide", () => CmdDrop(view.FocusedItem));
            ExpandFunction = new Function("Expand", () => CmdExpand(view.FocusedItem));
            CollapseFunction = new Function("Collapse", () => CmdCollapse(view.FocusedItem));
            ClearFunction = new Function("Clear", CmdClear);
            SettingsFunction = new Function("Settings");
            DeleteFunction = new Function("Delete", () => CmdDelete(view.FocusedItem));
            TaxonomyFunction = new Function("Taxonomy", () => CmdTaxonomy(view.FocusedItem));
        }

        /// <summary>
        /// Clears monograph view.
        /// </summary>
        private void CmdClear()
        {
            // Removes every item from the view, both nodes and edges. Mediator_ModelChanged also
            // calls this.
            view.Items.Clear();
        }

        /// <summary>
        /// Shows a node with spcoecified complex in monograph view.
        /// </summary>
        private void CmdShowComplex(OrgComplex complex)
        {
            // A complex is shown by at most one node created here: an existing node for it is
            // reused rather than duplicated.
            ComplexNode cnode =
                view.Items.Find<ComplexNode>(
                delegate(ComplexNode i) { return i.Complex == complex; });

            if (cnode == null)
            {
                // A new node is placed at the pane's centre, for example (400, 300) for an 800×600
                // pane.
                cnode = new ComplexNode(this.Width / 2, this.Height / 2, complex);
                view.Items.Add(cnode);
            }

            // Set whether the node is new or reused, so an existing node is also prefocused.
            cnode.Prefocused = true;
        }

        /// <summary>
        /// Begins using of node rename law.
        /// </summary>
        private void CmdRename(PostfuseItem item)
        {
            // Items that are not complex nodes are ignored, so Rename does nothing on an edge or a
            // group.
            ComplexNode cnode = item as ComplexNode;
            if (cnode != null)
                renameComplexNode.BeginEdit(cnode);
        }

        /// <summary>
        /// Begins using of navigate node law.
        /// </summary>
        private void CmdNavigate(PostfuseItem item)
        {
            // Return on a focused complex node opens the navigate law for that node. Any other
            // focused item is ignored.
            ComplexNode cnode = item as ComplexNode;
            if (cnode != null)
                navigateComplexNode.Show(cnode);
        }

        /// <summary>
        /// Drops stubs of specified item.
        /// </summary>
        private void CmdDrop(PostfuseItem item)
        {
            // Items that are not MonographNode are ignored. The same applies to Expand, Collapse
            // and Toggle.
            MonographNode node = item as MonographNode;
            if (node != null)
                node.Drop();
        }

        /// <summary>
        /// Expands specified item.
        /// </summary>
        private void CmdExpand(PostfuseItem item)
        {
            MonographNode node = item as MonographNode;
            if (node != null)
                node.Expand();

            UpdateFunctions();
        }

        /// <summary>
        /// Collapses specified item.
        /// </summary>
        private void CmdCollapse(PostfuseItem item)
        {
            MonographNode node = item as MonographNode;
            if (node != null)
                node.Collapse();

            UpdateFunctions();
        }

        /// <summary>
        /// Toggles specified item.
        /// </summary>
        private void CmdToggle(PostfuseItem item)
        {
            MonographNode node = item as MonographNode;
            if (node != null)
                node.Toggle();
        }

        /// <summary>
        /// Creates a link by mouse inside a view.
        /// </summary>
        private void CmdLink(PostfuseItem from, PostfuseItem to)
        {
            // Either end may be null or not a complex node; the as-casts make each branch skip
            // those cases.
            ComplexNode cnfrom = from as ComplexNode;
            ComplexNode cnto = to as ComplexNode;

            // A link is requested only when an arrow is selected and both ends are complex nodes.
            // It is built with the drag source as the first complex and the drop target as the
            // last.
            if (this.arrow != null && cnfrom != null && cnto != null)
            {
                // The ends are joined only when Mediator.Do reports success, so a refused command
                // leaves the view unchanged.
                if (Mediator.Do(new AddLinkCommand(
                    new OrgLink(cnfrom.Complex, this.arrow, cnto.Complex))))
                    cnto.JoinEnd(cnfrom, new OrgStub(cnfrom.Complex, this.arrow));
            }

            // This check is independent of the one above. Dropping a complex node onto a group
            // node adds it to the group whether or not an arrow is selected.
            GroupNode gnto = to as GroupNode;
            if (cnfrom != null && gnto != null)
                gnto.AddNode(cnfrom);
        }

        /// <summary>
        /// Selects an arrow by default edge graph.
        /// </summary>
        private void CmdSelectArrowFromEdge(PostfuseItem item)
        {
            // Clicks on anything other than an ingress edge leave the arrow unchanged.
            IngressEdge iedge = item as IngressEdge;
            if (iedge == null)
                return;

            //toggle arrow orientation
            if (arrow != null && arrow.Ingress == iedge.Ingress)
            {
                // Clicking an edge whose ingress matches the selected arrow flips its direction. A
                // first click selects, a second click on the same edge reverses it, and a third
                // restores the first direction.
                arrow.IsFore = !arrow.IsFore;
            }

            //selects new arrow
            else
                arrow = iedge.Arrow;
        }

        /// <summary>
        /// Selects an arrow by complex node.
        /// </summary>
        private void CmdSelectArrowFromNode(PostfuseItem item)
        {
            ComplexNode cnode = item as ComplexNode;
            if (cnode == null)
                return;

            //toggle arrow orientation
            if (arrow != null && arrow.Ingress == cnode.Complex)
            {
                // A repeated Ctrl+click on the same complex flips direction. A Ctrl+click on a
                // different complex starts a new arrow with that complex as ingress and IsFore set
                // to true.
                arrow.IsFore = !arrow.IsFore;
            }

            //selects new arrow
            else
                arrow = new OrgArrow(cnode.Complex, true);
        }

        /// <summary>
        /// Removes a specified item from the graph.
        /// </summary>
        private void CmdRemove(PostfuseItem item)
        {
            // Only ingress edges can be removed by a right double click.
            IngressEdge iedge = item as IngressEdge;
            if (iedge == null)
                return;

            ComplexNode cn1 = iedge.Node1 as ComplexNode;
            ComplexNode cn2 = iedge.Node2 as ComplexNode;

            // Removal is only requested here; nothing is unjoined in this method.
            // Mediator_LinkRemoved unjoins the nodes when the LinkRemoved event arrives.
            if (iedge.Ingress != null && cn1 != null && cn2 != null)
                Mediator.Do(new RemoveLinkCommand(
                    new OrgLink(cn1.Complex, iedge.Arrow, cn2.Complex)));
        }

        /// <summary>
        /// Deletes specified complex node totally.
        /// </summary>
        private void CmdDelete(PostfuseItem item)
        {
            ComplexNode cnode = item as ComplexNode;
            if (cnode == null)
                return;

            // Deleting a complex removes it with all its links, so the user must confirm first.
            if (Mediator.Confirm("Delete complex with all links?"))
                Mediator.DeleteComplex(cnode.Complex);
        }

        /// <summary>
        /// Begins using of node navigate law to create new node.
        /// </summary>
        private void CmdNew()
        {
            // Called with no node, in contrast to CmdNavigate.
            navigateNew.Show();
        }

        /// <summary>
        /// Shows a specified complex links.
        /// </summary>
        private void CmdViewLinks(PostfuseItem item)
        {
            ComplexNode cnode = item as ComplexNode;
            if (cnode == null) return;
            LinkBox.Show(cnode.Complex);
        }

        /// <summary>
        /// Shows a review box which provides 
        /// direct editing of complex referent string.
        /// </summary>
        private void CmdEditReferent(PostfuseItem item)
        {
            ComplexNode cnode = item as ComplexNode;
            if (cnode == null) return;
            ReferentBox.Show(cnode.Complex);
        }

        /// <summary>
        /// Creates and shooses complex node.
        /// </summary>
        private void CmdShow(PostfuseItem item)
        {
            // Space asks Mediator to show the focused complex and passes this pane as the sender.
            ComplexNode cnode = item as ComplexNode;
            if (cnode != null)
                Mediator.ShowComplex(this, cnode.Complex);
        }

        /// <summary>
        /// Plots bigraph view.
        /// </summary>
        private void CmdPlot()
        {
        }

        /// <summary>
        /// Pastes complexes from clipboard.
        /// </summary>
        private void CmdPaste()
        {
            // A null list means the clipboard holds no complex data, and nothing is added.
            List<OrgComplexData> datas = OrgClipboard.GetComplexDatas();
            if (datas == null) return;

            foreach (OrgComplexData data in datas)
            {
                AddComplexCommand command =
                    new AddComplexCommand(data.Name, data.Referent, data.Picture);
                // A node is shown only when the command succeeds and yields a complex.
                // CmdShowComplex reuses existing nodes, so if Mediator_ComplexAdded also shows the
                // complex, the view still has one node.
                if (Mediator.Do(command) && command.Complex != null)
                    CmdShowComplex(command.Complex);
            }
        }

        /// <summary>
        /// Copies new complexes into clipboard.
        /// </summary>
        private void CmdCopy()
        {
        }

        /// <summary>
        /// Show taxons of complex.
        /// </summary>
        private void CmdTaxonomy(PostfuseItem item)
        {
            ComplexNode cnode = item as ComplexNode;
            if (cnode == null) return;
            TaxonomyBox.Show(cnode.Complex);
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Stores itself and subscribes to model events.
        /// </summary>
        public void Register()
        {
            // Subscribes seven model handlers. The pane follows model changes only after this
            // call.
            Mediator.ModelChanged += new EventHandler(Mediator_ModelChanged);
            Mediator.ComplexModified += new EventHandler<ModifyComplexEventArgs>(
                Mediator_ComplexModified);
            Mediator.ComplexAdded += new EventHandler<ComplexEventArgs>(
                Mediator_ComplexAdded);
            Mediator.ComplexRemoved += new EventHandler<ComplexEventArgs>(
                Mediator_ComplexRemoved);
            Mediator.ComplexShowing += new EventHandler<ComplexEventArgs>(
                Mediator_ComplexShowing);
            Mediator.LinkAdded += new EventHandler<LinkEventArgs>(Mediator_LinkAdded);
            Mediator.LinkRemoved += new EventHandler<LinkEventArgs>(Mediator_LinkRemoved);
        }

        /// <summary>
        /// Removes itself from list of subscribered controls and unsubscribes
        /// from model events.
        /// </summary>
        public void Unregister()
        {
            // Each handler is removed with a new delegate to the same method on this instance.
            // Delegate equality compares the target and the method, so the handlers added in
            // Register are removed.
            Mediator.ModelChanged -= new EventHandler(Mediator_ModelChanged);
            Mediator.ComplexModified -= new EventHandler<ModifyComplexEventArgs>(
                Mediator_ComplexModified);
            Mediator.ComplexAdded -= new EventHandler<ComplexEventArgs>(
                Mediator_ComplexAdded);
            Mediator.ComplexRemoved -= new EventHandler<ComplexEventArgs>(
                Mediator_ComplexRemoved);
            Mediator.ComplexShowing -= new EventHandler<ComplexEventArgs>(
                Mediator_ComplexShowing);
            Mediator.LinkAdded -= new EventHandler<LinkEventArgs>(Mediator_LinkAdded);
            Mediator.LinkRemoved -= new EventHandler<LinkEventArgs>(Mediator_LinkRemoved);
        }

        /// <summary>
        /// Model changing handler.
        /// </summary>
        private void Mediator_ModelChanged(object sender, EventArgs e)
        {
            // A new model invalidates every node, so the view is emptied rather than updated.
            CmdClear(); //reset nodes and selections
        }

        /// <summary>
        /// Complex modifying handler.
        /// </summary>
        private void Mediator_ComplexModified(object sender, ModifyComplexEventArgs e)
        {
            // Several nodes can show the same complex. Each of them is marked for remeasuring.
            List<ComplexNode> nodes = view.Items.FindAll<ComplexNode>(
                delegate(ComplexNode i) { return i.Complex == e.Complex; });
            nodes.ForEach(delegate(ComplexNode i) { i.Remeasure = true; });
        }

        /// <summary>
        /// Complex adding handler.
        /// </summary>
        private void Mediator_ComplexAdded(object sender, ComplexEventArgs e)
        {
            CmdShowComplex(e.Complex);
        }

        /// <summary>
        /// Complex removing handler.
        /// </summary>
        private void Mediator_ComplexRemoved(object sender, ComplexEventArgs e)
        {
            List<ComplexNode> nodes = view.Items.FindAll<ComplexNode>(
                delegate(ComplexNode i) { return i.Complex == e.Complex; });
            // Each node is collapsed before it is removed from the view.
            nodes.ForEach(delegate(ComplexNode i)
            {
                i.Collapse();
                i.Remove();
            });
        }

        /// <summary>
        /// Complex showing handler.
        /// </summary>
        private void Mediator_ComplexShowing(object sender, ComplexEventArgs e)
        {
            CmdShowComplex(e.Complex);
        }

        /// <summary>
        /// Link adding handler.
        /// </summary>
        private void Mediator_LinkAdded(object sender, LinkEventArgs e)
        {
            // The link is shown only if both its actor and its resistor are already displayed.
            // Otherwise the event is ignored.
            ComplexNode cnfrom = view.Items.Find<ComplexNode>(
                delegate(ComplexNode i) { return i.Complex == e.Link.Actor; });
            ComplexNode cnto = view.Items.Find<ComplexNode>(
                delegate(ComplexNode i) { return i.Complex == e.Link.Resistor; });

            // The resistor's node is joined to the actor's node with a stub that carries the
            // link's fore arrow.
            if (cnfrom != null && cnto != null)
                cnto.JoinEnd(cnfrom, new OrgStub(cnfrom.Complex, e.Link.ForeArrow));
        }

        /// <summary>
        /// Link removing handler.
        /// </summary>
        private void Mediator_LinkRemoved(object sender, LinkEventArgs e)
        {
            ComplexNode cnfrom = view.Items.Find<ComplexNode>(
                delegate(ComplexNode i) { return i.Complex == e.Link.Actor; });
            ComplexNode cnto = view.Items.Find<ComplexNode>(
                delegate(ComplexNode i) { return i.Complex == e.Link.Resistor; });

            // Unjoining goes by ingress, and it happens only if both end nodes are currently
            // displayed.
            if (cnfrom != null && cnto != null)
                cnto.UnjoinEnd(cnfrom, e.Link.Ingress);
        }

        #endregion
    }
}
