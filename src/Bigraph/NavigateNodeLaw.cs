using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using Postfuse;

namespace Ixvetra.Bigraph
{
    /// <summary>
    /// Represents an abstract class for navigate node laws.
    /// </summary>
    public abstract class NavigateNodeLaw : PopupControlLaw
    {
        #region Data

        /// <summary>
        /// Node to navigate.
        /// </summary>
        protected BigraphNode node = null;

        #endregion

        #region Virtual methods

        /// <summary>
        /// Returns source of matching complexes to be shown in the control.
        /// </summary>
        public abstract IList GetDynamicSource(object sender, string text);

        /// <summary>
        /// Called when user finished operation in the control.
        /// </summary>
        public abstract void OnAccepted();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the NavigateNodeLaw class.
        /// </summary>
        public NavigateNodeLaw()
        {
            DynamicSourceComboBox box = new DynamicSourceComboBox();
            box.Width = 400;
            // This calls the abstract method from the base constructor. Derived classes must not
            // depend on their own constructor having run when it is called.
            box.GetDynamicSource = GetDynamicSource;
            box.KeyDown += new KeyEventHandler(box_KeyDown);
            box.Visible = false;

            this.control = box;
        }

        #endregion

        #region Handling

        /// <summary>
        /// Sets bounds for the combo box.
        /// </summary>
        protected override void OnShowing()
        {
            control.Text = string.Empty;

            // With a node, the box is placed just below the node's left edge. Without one, it is
            // centred in the view.
            if (node != null)
            {
                control.Left = node.ClientRectangle.Left;
                control.Top = node.ClientRectangle.Top + node.ClientRectangle.Height;
            }
            else
            {
                control.Left = View.Width / 2 - control.Width / 2;
                control.Top = View.Height / 2 - control.Height / 2;
            }
        }

        /// <summary>
        /// Handles navigation event by demand of the control.
        /// </summary>
        protected override void OnHidden(bool accept)
        {
            if (accept)
                OnAccepted();

            // The node is cleared after every close, whether or not it was accepted, so the next
            // Show starts fresh.
            node = null;
        }

        /// <summary>
        /// Shows a small input in a specified node position.
        /// </summary>
        public void Show(BigraphNode node)
        {
            this.node = node;
            base.Show();
        }

        #endregion
    }

    /// <summary>
    /// Represents a law that allows artificial navigation between complexes.
    /// </summary>
    public class NavigateStubNodeLaw : NavigateNodeLaw
    {
        /// <summary>
        /// Count of complexes to be listed in combo box.
        /// </summary>
        private const int MaxSubitems = 20;

        /// <summary>
        /// Source of complexes.
        /// </summary>
        public override IList GetDynamicSource(object sender, string text)
        {
            StubNode snode = node as StubNode;
            if (snode == null) return null;

            // Returns null when the target is not a stub node, which leaves the list empty.
            return Mediator.Model.FindComplexes(snode.Stubs, text, MaxSubitems);
        }

        /// <summary>
        /// Called when user selects complex or presses Enter.
        /// </summary>
        public override void OnAccepted()
        {
            StubNode snode = node as StubNode;
            if (snode == null) return;

            // The search is run again on the final text rather than using the selected item. Every
            // match, up to MaxSubitems, is added.
            foreach (OrgComplex i in Mediator.Model.FindComplexes(
                snode.Stubs, control.Text, MaxSubitems))
            {
                snode.AddOut(i);
            }
        }
    }
}
