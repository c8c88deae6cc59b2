/*
 * Shows complexes and their stubs as nodes in a GraphView, and turns keys, mouse clicks, drag
 * links and function-bar slots into commands on those nodes or on the model. Model changes go out
 * through Mediator.Do commands or Mediator calls, and the events Mediator raises come back through
 * the handlers that Register attaches, which add, join, unjoin or remove nodes. Whenever focus
 * moves or a node's state changes, UpdateFunctions resets which function slots are enabled.
 * Entering the pane puts its functions into the main form's function blocks and leaving clears
 * them, so only the pane with focus owns the bar.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Postfuse;

namespace Ixvetra.Bigraph
{
    /// <summary>
    /// Bigraph pane.
    /// </summary>
    public class BigraphPane : UserControl, IMediable
    {
        /// <summary>
        /// The graph view.
        /// </summary>
        private GraphView view;

        /// <summary>
        /// The laws are kept in fields as well as added to view.Laws, so that commands can drive
        /// them directly, as in BeginEdit for renaming or Show for the navigate popups.
        /// </summary>
        private RenameComplexNodeLaw renameComplexNode;
        private NavigateComplexNodeLaw navigateComplexNode;
        private NavigateStubNodeLaw navigateStubNode;
        private NavigateNewLaw navigateNew;

        /// <summary>
        /// Initializes a new instance of the <see cref="BigraphPane"/> class.
        /// </summary>
        public BigraphPane()
        {
            // Runs before the view's events are hooked, because view_ItemEnter and the Cmd methods
            // call UpdateFunctions, which reads these Function fields and would hit null ones.
            InitializeFunctions();

            view = new GraphView();

            renameComplexNode = new RenameComplexNodeLaw();
            navigateComplexNode = new NavigateComplexNodeLaw();
            navigateStubNode = new NavigateStubNodeLaw();
            navigateNew = new NavigateNewLaw();

            // These laws let the view run renaming and navigation for focused nodes; the commands
            // below only start them.
            view.Laws.Add(renameComplexNode);
            view.Laws.Add(navigateComplexNode);
            view.Laws.Add(navigateStubNode);
            view.Laws.Add(navigateNew);

            // Mouse events from the view come back to this pane only as item-level click,
            // double-click and drag-link events.
            view.MouseLaw.ItemClick += MouseLaw_ItemClick;
            view.MouseLaw.ItemDoubleClick += MouseLaw_ItemDoubleClick;
            view.MouseLaw.ItemLink += MouseLaw_ItemLink;

            view.BorderStyle = BorderStyle.Fixed3D;

            view.BackColor = SystemColors.Window;
            view.SmoothingMode = SmoothingMode.AntiAlias;

            this.Dock = DockStyle.Fill;
            this.Controls.Add(view);

            view.Dock = DockStyle.Fill;
            // Doubles the point size of the view's inherited font; for example, 8.25pt becomes
            // 16.5pt.
            view.Font = new Font(view.Font.FontFamily, view.Font.Size * 2);
            view.KeyDown += view_KeyDown;
            view.ItemEnter += view_ItemEnter;
            // A closing popup law gives the focus back to the view after its change, such as
            // the stubs a Navigate adds, so the functions follow that change too.
            view.GotFocus += view_ItemEnter;
        }

        #region Functions

        /// <summary>
        /// One Function per slot of the plain (no modifier) function row, placed by index in
        /// OnEnter; their Enabled flags are recomputed by UpdateFunctions.
        /// </summary>
        private Function HelpFunction;
        private Function RenameFunction;
        private Function LinksFunction;
        private Function ReferentFunction;
        private Function CopyFunction;
        private Function MoveFunction;
        private Function NewFunction;
        private Function DropFunction;
        private Function ExpandFunction;
        private Function CollapseFunction;
        private Function ClearFunction;
        private Function SettingsFunction;
        
        /// <summary>
        /// The only function on the Control row, installed at ControlF[7] in OnEnter.
        /// </summary>
        private Function DeleteFunction;
        
        private void InitializeFunctions()
        {
            // Help, Copy, Move and Settings get no action here. Every other lambda reads
            // view.FocusedItem when it is called, not when it is created, so each one acts on
            // whatever has focus at that moment.
            HelpFunction = new Function("Help");
            RenameFunction = new Function("Rename", () => { CmdRename(view.FocusedItem); });
            LinksFunction = new Function("Links", () => { CmdViewLinks(view.FocusedItem); });
            ReferentFunction = new Function("Referent", () => { CmdEditReferent(view.FocusedItem); });
            CopyFunction = new Function("Copy");
            MoveFunction = new Function("Move");
            // The slot labelled "Show" runs CmdNew, and the slot labelled "Hide" runs CmdDrop.
            NewFunction = new Function("Show", () => { CmdNew(); });
            DropFunction = new Function("Hide", () => { CmdDrop(view.FocusedItem); });
            ExpandFunction = new Function("Expand", () => { CmdExpand(view.FocusedItem); });
            CollapseFunction = new Function("Collapse", () => { CmdCollapse(view.FocusedItem); });
            ClearFunction = new Function("Clear", () => { CmdClear();});
            SettingsFunction = new Function("Settings");

            DeleteFunction = new Function("Delete", () => { CmdDelete(view.FocusedItem); });
        }

        #endregion

        #region Commands

        /// <summary>
        /// Clears the view.
        /// </summary>
        private void CmdClear()
        {
            // Removes every node and edge from the view; the model itself is untouched.
            view.Items.Clear();
        }

        /// <summary>
        /// Shows a comnplex.
        /// </summary>
        /// <param name="complex"></param>
        private void CmdShowComplex(OrgComplex complex)
        {
            // Reuses a node that already shows this complex, so showing the same complex twice
            // never adds a second node.
            ComplexNode node = view.Items.Find<ComplexNode>(i => i.Complex == complex);
            if (node == null) {
                // A new node is placed at the centre of the pane; for example, an 800×600 pane
                // puts it at (400, 300).
                node = new ComplexNode(Width / 2, Height / 2, complex);
                view.Items.Add(node); 
            }

            // Set on both paths, so an existing node is prefocused just like a new one.
            node.Prefocused = true;
        }

        /// <summary>
        /// Renames the complex.
        /// </summary>
        /// <param name="item">The item.</param>
        private void CmdRename(PostfuseItem item)
        {
            // Items that are not complex nodes are ignored.
            ComplexNode node = item as ComplexNode;
            if (node != null) {
                renameComplexNode.BeginEdit(node);
            }
        }

        /// <summary>
        /// Navigates the specified complex.
        /// </summary>
        /// <param name="item">The item.</param>
        private void CmdNavigate(PostfuseItem item)
        {
            // The navigate popup is chosen by node type: one law for complex nodes and another for
            // stub nodes. Any other item does nothing.
            ComplexNode complexNode = item as ComplexNode;
            if (complexNode != null) {
                navigateComplexNode.Show(complexNode);
            }

            StubNode stubNode = item as StubNode;
            if (stubNode != null) {
                navigateStubNode.Show(stubNode);
            }
        }

        /// <summary>
        /// Drops the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        private void CmdDrop(PostfuseItem item)
        {
            // Drop, Expand, Collapse and Toggle each call UpdateFunctions afterwards, because they
            // change the focused node's expanded state, and the Expand and Collapse slots depend
            // on that state.
            BigraphNode node = item as BigraphNode;
            if (node != null) {
                node.Drop();
            }

            UpdateFunctions();
        }

        /// <summary>
        /// Expands the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        private void CmdExpand(PostfuseItem item)
        {
            BigraphNode node = item as BigraphNode;
            if (node != null) {
                node.Expand();
            }

            UpdateFunctions();
        }

        /// <summary>
        /// Collapses the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        private void CmdCollapse(PostfuseItem item)
        {
            BigraphNode node = item as BigraphNode;
            if (node != null) {
                node.Collapse();
            }

            UpdateFunctions();
        }

        /// <summary>
        /// Toggles the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        private void CmdToggle(PostfuseItem item)
        {
            BigraphNode node = item as BigraphNode;
            if (node != null) {
                node.Toggle();
            }

            UpdateFunctions();
        }

        /// <summary>
        /// Links from item to item. This command creates a link.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To </param>
        private void CmdLink(PostfuseItem from, PostfuseItem to)
        {
            // Each endpoint is cast both ways, and the four checks pick the action for each
            // stub/complex pairing; any other pairing, such as an edge, does nothing.
            StubNode stubNode1 = from as StubNode;
            StubNode stubNode2 = to as StubNode;
            ComplexNode complexNode1 = from as ComplexNode;
            ComplexNode complexNode2 = to as ComplexNode;

            if (stubNode1 != null && stubNode2 != null) {
                CmdMerge(stubNode1, stubNode2);
            }

            if (complexNode1 != null && complexNode2 != null) {
                CmdStubbing(complexNode1, complexNode2);
            }

            if (stubNode1 != null && complexNode2 != null) {
                CmdAddLinks(stubNode1, complexNode2);
            }

            if (complexNode1 != null && stubNode2 != null) {
                // A drag from a complex to a stub has its arguments swapped, so CmdAddLinks always
                // receives the stub first.
                CmdAddLinks(stubNode2, complexNode1);
            }
        }

        /// <summary>
        /// Merges from with to.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        private void CmdMerge(StubNode from, StubNode to)
        {
            // Both stub nodes are collapsed before `to` takes in `from`.
            from.Collapse();
            to.Collapse();
            to.Merge(from);
        }

        /// <summary>
        /// Stubbing from to to.
        /// </summary>
        /// <param name="from">From.</param>
        /// <param name="to">To.</param>
        private void CmdStubbing(ComplexNode from, ComplexNode to)
        {
            to.AddOut(new OrgStub(to.Complex, from.Complex, false));
        }

        /// <summary>
        /// Adds links from stub node to complex node.
        /// </summary>
        /// <param name="stubNode">The stub node.</param>
        /// <param name="complexNode">The complex node.</param>
        private void CmdAddLinks(StubNode stubNode, ComplexNode complexNode)
        {
            // Stubs whose Complex is the target complex are skipped. Every other stub becomes an
            // AddLinkCommand run through Mediator.Do, which records it on the undo list only when
            // its Do succeeds.
            foreach (OrgStub stub in stubNode.Stubs) {
                if (stub.Complex == complexNode.Complex) {
                    continue;
                }
                Mediator.Do(new AddLinkCommand(new OrgLink(stub, complexNode.Complex)));
            }

            // The stub node is joined to the complex node after the link commands have run.
            stubNode.JoinOut(complexNode);
        }

        /// <summary>
        /// Removes the selected item.
        /// </summary>
        /// <param name="item"></param>
        private void CmdRemove(PostfuseItem item)
        {
            // Only an IngressEdge whose Ingress is null and which runs from a stub node (Node1) to
            // a complex node (Node2) is handled; any other item is ignored.
            IngressEdge ingressEdge = item as IngressEdge;
            if (ingressEdge != null) {                
                StubNode stubNode = ingressEdge.Node1 as StubNode;
                ComplexNode complexNode = ingressEdge.Node2 as ComplexNode;

                if (ingressEdge.Ingress == null && stubNode != null && complexNode != null) {
                    foreach (OrgStub stub in stubNode.Stubs) {
                        // One RemoveLinkCommand per stub in the stub node is run through
                        // Mediator.Do, so each removal can be undone on its own.
                        Mediator.Do(new RemoveLinkCommand(new OrgLink(stub, complexNode.Complex)));
                    }

                    stubNode.UnjoinOut(complexNode);
                    // Focus moves to the complex node because the edge that had focus is no longer
                    // joined.
                    complexNode.Focused = true;
                }
            }
        }

        /// <summary>
        /// Deletes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        private void CmdDelete(PostfuseItem item)
        {
            ComplexNode node = item as ComplexNode;
            if (node == null) {
                return;
            }

            // Nothing happens unless the user presses OK. Mediator.DeleteComplex raises
            // ComplexRemoved after the model deletes the complex, and Mediator_ComplexRemoved then
            // takes its nodes out of this view.
            if (Mediator.Confirm("Delete complex with all links?")) {
                Mediator.DeleteComplex(node.Complex);
            }
        }

        /// <summary>
        /// Displays a complex by naming it.
        /// </summary>
        private void CmdNew()
        {
            // Opens the navigateNew law's popup; this command does not use the focused item.
            navigateNew.Show();
        }

        /// <summary>
        /// Views the links.
        /// </summary>
        /// <param name="item">The item.</param>
        private void CmdViewLinks(PostfuseItem item)
        {
            ComplexNode node = item as ComplexNode;
            if (node == null) {
                return;
            }

            // Only complex nodes open the link box; any other item returns early.
            LinkBox.Show(node.Complex);
        }

        /// <summary>
        /// Edits the referent.
        /// </summary>
        /// <param name="item">The item.</param>
        private void CmdEditReferent(PostfuseItem item)
        {
            ComplexNode node = item as ComplexNode;
            if (node == null) {
                return;
            }

            // Only complex nodes open the referent box; any other item returns early.
            ReferentBox.Show(node.Complex);
        }

        /// <summary>
        /// Shows the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        private void CmdShow(PostfuseItem item)
        {
            ComplexNode node = item as ComplexNode;
            if (node != null) {
                // Passing this pane makes Mediator.ShowComplex skip this pane's own ComplexShowing
                // handler, so the complex is shown in the other panes but not here.
                Mediator.ShowComplex(this, node.Complex);
            }
        }

        private void CmdPlot()
        {
        }

        private void CmdPaste()
        {
            // A null result means nothing usable was found on the clipboard, and the paste ends.
            List<OrgComplexData> datas = OrgClipboard.GetComplexDatas();
            if (datas == null) {
                return;
            }

            foreach (OrgComplexData data in datas) {
                AddComplexCommand command = new AddComplexCommand(data.Name, data.Referent, data.Picture);
                // Each complex is added by its own command, so one failure does not stop the rest.
                // A node is shown only when the command succeeds and produces a complex.
                if (Mediator.Do(command)) {
                    if (command.Complex != null) {
                        CmdShowComplex(command.Complex);
                    }
                }
            }
        }

        #endregion

        #region Handlers

        #region Mediable Members

        /// <summary>
        /// Registers with Mediator
        /// </summary> 
        public void Register()
        {
            // Mediator calls Register when the pane is added to Mediator.Panes. Unregister must
            // detach exactly the same handlers, or a removed pane would keep reacting to model
            // events.
            Mediator.ModelChanged += Mediator_ModelChanged;
            Mediator.ComplexModified += Mediator_ComplexModified;
            Mediator.ComplexAdded += Mediator_ComplexAdded;
            Mediator.ComplexRemoved += Mediator_ComplexRemoved;
            Mediator.ComplexShowing += Mediator_ComplexShowing;
            Mediator.LinkAdded += Mediator_LinkAdded;
            Mediator.LinkRemoved += Mediator_LinkRemoved;
        }

        /// <summary>
        /// Unregisters with Mediator
        /// </summary>
        public void Unregister()
        {
            // Mediator calls this when the pane is removed from Mediator.Panes.
            Mediator.ModelChanged -= Mediator_ModelChanged;
            Mediator.ComplexModified -= Mediator_ComplexModified;
            Mediator.ComplexAdded -= Mediator_ComplexAdded;
            Mediator.ComplexRemoved -= Mediator_ComplexRemoved;
            Mediator.ComplexShowing -= Mediator_ComplexShowing;
            Mediator.LinkAdded -= Mediator_LinkAdded;
            Mediator.LinkRemoved -= Mediator_LinkRemoved;
        }

        private void Mediator_ModelChanged(object sender, EventArgs e)
        {
            // Every node refers to a complex of the previous model, so the whole view is cleared.
            CmdClear();
        }

        private void Mediator_ComplexModified(object sender, ModifyComplexEventArgs e)
        {
            // More than one node may show the same complex, so each of them is flagged to be
            // measured again.
            foreach (ComplexNode node in view.Items.FindAll<ComplexNode>(i => i.Complex == e.Complex)) {
                node.Remeasure = true;
            }
        }

        private void Mediator_ComplexAdded(object sender, ComplexEventArgs e)
        {
            CmdShowComplex(e.Complex);
        }

        private void Mediator_ComplexRemoved(object sender, ComplexEventArgs e)
        {
            foreach (ComplexNode node in view.Items.FindAll<ComplexNode>(i => i.Complex == e.Complex)) {
                // Each matching node is collapsed before it is removed, so its expanded stubs go
                // with it.
                node.Collapse();
                node.Remove();
            }
        }

        private void Mediator_ComplexShowing(object sender, ComplexEventArgs e)
        {
            CmdShowComplex(e.Complex);
        }

        private void Mediator_LinkAdded(object sender, LinkEventArgs e)
        {
            // On the actor's side, the stub node to join is an unmerged one whose first stub has
            // the link's ingress and resistor. Reading Stubs[0] means every unmerged stub node in
            // the view must hold at least one stub.
            ComplexNode actorNode = view.Items.Find<ComplexNode>(i => i.Complex == e.Link.Actor);
            if (actorNode != null) {
                StubNode stubNode = view.Items.Find<StubNode>(
                        i => i.Merged == false && 
                        i.Stubs[0].Ingress == e.Link.Ingress && 
                        i.Stubs[0].Resistor == e.Link.Resistor);
                if (stubNode != null) {
                    stubNode.JoinOut(actorNode);
                }
            }

            // The resistor's side is the mirror case: it matches a stub with the link's ingress
            // and actor. Both sides are checked, so a link with both complexes on screen joins two
            // stub nodes.
            ComplexNode resistorNode = view.Items.Find<ComplexNode>(i => i.Complex == e.Link.Resistor);
            if (resistorNode != null) {
                StubNode stubNode = view.Items.Find<StubNode>(
                        i => i.Merged == false && 
                        i.Stubs[0].Ingress == e.Link.Ingress && 
                        i.Stubs[0].Actor == e.Link.Actor);
                if (stubNode != null) {
                    stubNode.JoinOut(resistorNode);
                }
            }
        }

        private void Mediator_LinkRemoved(object sender, LinkEventArgs e)
        {
            // Removal mirrors Mediator_LinkAdded, using the same matching rules, but unjoins
            // instead of joins.
            ComplexNode actorNode = view.Items.Find<ComplexNode>(i => i.Complex == e.Link.Actor);
            if (actorNode != null) {
                StubNode stubNode = view.Items.Find<StubNode>(
                        i => i.Merged == false && 
                        i.Stubs[0].Ingress == e.Link.Ingress && 
                        i.Stubs[0].Resistor == e.Link.Resistor);
                if (stubNode != null) {
                    stubNode.UnjoinOut(actorNode);
                }
            }

            ComplexNode resistorNode = view.Items.Find<ComplexNode>(i => i.Complex == e.Link.Resistor);
            if (resistorNode != null) {
                StubNode stubNode = view.Items.Find<StubNode>(
                        i => i.Merged == false && 
                        i.Stubs[0].Ingress == e.Link.Ingress && 
                        i.Stubs[0].Actor == e.Link.Actor);
                if (stubNode != null) {
                    stubNode.UnjoinOut(resistorNode);
                }
            }
        }

        #endregion

        /// <summary>
        /// Handler for key down.
        /// </summary>
        /// <param name="sender">
        /// A <see cref="System.Object"/> that contains sender.
        /// </param>
        /// <param name="e">
        /// A <see cref="KeyEventArgs"/> that contains data for key down.
        /// </param>
        private void view_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData includes the modifier keys, so Delete and Control+Delete are separate cases,
            // and so are Insert and Shift+Insert.
            switch (e.KeyData) {

                // Navigate.
                case Keys.Return:
                    // Return and Space call their commands directly, while most of the other keys
                    // go through the same Function objects as the function bar.
                    CmdNavigate(view.FocusedItem);
                    break;

                case Keys.Delete:
                    DropFunction.Call();
                    break;

                // Collapse.
                case Keys.Prior:
                    CollapseFunction.Call();
                    break;

                // Expand.
                case Keys.Next:
                    ExpandFunction.Call();
                    break;

                // New.
                case Keys.Insert:
                    NewFunction.Call();
                    break;

                // Show.
                case Keys.Space:
                    CmdShow(view.FocusedItem);
                    break;

                // Paste.
                case Keys.Insert | Keys.Shift:
                case Keys.V | Keys.Control:
                    CmdPaste();
                    break;

                // Delete.
                case Keys.Delete | Keys.Control:
                    DeleteFunction.Call();
                    break;

                default:
                    // Keys not listed here are left unhandled, so the view and its laws still
                    // receive them.
                    return;
            }

            // Listed keys are marked handled and their key press is suppressed, so no character
            // event follows.
            e.Handled = true;
            e.SuppressKeyPress = true;
        }

        /// <summary>
        /// Handler for item click.
        /// </summary>
        /// <param name="sender">
        /// A <see cref="System.Object"/> that contains sender.
        /// </param>
        /// <param name="e">
        /// A <see cref="PostfuseItemMouseEventArgs"/> that contains data for mouse event on an item.
        /// </param>
        private void MouseLaw_ItemClick(object sender, PostfuseItemMouseEventArgs e)
        {
            // Clicks with any modifier held are ignored here; a plain right click drops the item.
            if (ModifierKeys == Keys.None) {
                // Drop.
                if (e.Button == MouseButtons.Right) {
                    CmdDrop(e.Item);
                }
            }
        }

        /// <summary>
        /// Handler for item double click.
        /// </summary>
        /// <param name="sender">
        /// A <see cref="System.Object"/> that contains sender.
        /// </param>
        /// <param name="e">
        /// A <see cref="PostfuseItemMouseEventArgs"/> that contains data for mouse event.
        /// </param>
        private void MouseLaw_ItemDoubleClick(object sender, PostfuseItemMouseEventArgs e)
        {
            // With no modifier held, a left double click toggles the item and a right double click
            // removes a link edge.
            if (ModifierKeys == Keys.None) {
                // Toggle.
                if (e.Button == MouseButtons.Left) {
                    CmdToggle(e.Item);
                }

                // Remove.
                if (e.Button == MouseButtons.Right) {
                    CmdRemove(e.Item);
                }
            }
        }

        /// <summary>
        /// Handler for item link.
        /// </summary>
        /// <param name="sender">
        /// A <see cref="System.Object"/> that contains sender.
        /// </param>
        /// <param name="e">
        /// A <see cref="PostfuseItemLinkEventArgs"/> that contains data for event.
        /// </param>
        private void MouseLaw_ItemLink(object sender, PostfuseItemLinkEventArgs e)
        {
            // A drag link made with any modifier held is ignored.
            if (ModifierKeys == Keys.None) {
                CmdLink(e.FromItem, e.ToItem);
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Handler for on enter.
        /// </summary>
        /// <param name="e">
        /// A <see cref="EventArgs"/> that contains no event data.
        /// </param>
        protected override void OnEnter(EventArgs e)
        {
            // Fills plain slots 0 to 11 in a fixed order; the slot indexes are the positions these
            // functions take on the bar.
            Mediator.NoneF[0] = HelpFunction; 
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

            Mediator.ControlF[7] = DeleteFunction;

            // Enabled flags are set before the base call, so the bar matches the focused item as
            // soon as the pane is entered.
            UpdateFunctions();
            base.OnEnter(e);
        }

        /// <summary>
        /// Handler for on leave.
        /// </summary>
        /// <param name="e">
        /// A <see cref="EventArgs"/> that contains no event data.
        /// </param>
        protected override void OnLeave(EventArgs e)
        {
            // Both blocks are cleared so the next pane that is entered starts with an empty bar.
            Mediator.NoneF.Clear();
            Mediator.ControlF.Clear();
            
            base.OnLeave(e);
        }

        private void view_ItemEnter(object sender, EventArgs e)
        {
            // Also attached to the view's GotFocus event in the constructor.
            UpdateFunctions();
        }

        private void UpdateFunctions()
        {
            // For example, if the focused item is an edge, node is null and every flag below is
            // false. If it is an expanded stub node, Drop and Collapse are enabled and Expand is
            // not. Help, New, Clear and Settings are never changed here.
            BigraphNode node = view.FocusedItem as BigraphNode;
            bool isComplexNode = node is ComplexNode;
            bool isStubNode = node is StubNode;
            bool expanded = node != null && node.Expanded;

            RenameFunction.Enabled = isComplexNode;
            LinksFunction.Enabled = isComplexNode;
            ReferentFunction.Enabled = isComplexNode;
            CopyFunction.Enabled = isComplexNode;
            MoveFunction.Enabled = isComplexNode;
            DropFunction.Enabled = isComplexNode || isStubNode;
            ExpandFunction.Enabled = (isComplexNode || isStubNode) && !expanded;
            CollapseFunction.Enabled = (isComplexNode || isStubNode) && expanded;

            DeleteFunction.Enabled = isComplexNode;
        }
        #endregion
    }
}
