using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Ixvetra.Bigraph;

namespace Ixvetra
{
    /// <summary>
    /// Mediator Class.
    /// </summary>
    public static class Mediator
    {
        /// <summary>
        /// The main form.
        /// </summary>
        private static MainForm mainForm;

        /// <summary>
        /// Gets and sets the main form.
        /// </summary>
        public static MainForm MainForm {
            set {
                if (mainForm != value) {
                    mainForm = value;
                }
            }

            get {
                return mainForm;
            }
        }

        /// <summary>
        /// The main model.
        /// </summary>
        private static OrgModel model;

        /// <summary>
        /// Gets or sets the main model.
        /// </summary>
        public static OrgModel Model {
            set {
                if (model != value) {
                    model = value;
                    OnModelChanged(EventArgs.Empty);
                }
            }

            get {
                return model;
            }
        }

        /// <summary>
        /// Occurs when the main model is changed.
        /// </summary>
        public static event EventHandler ModelChanged;

        /// <summary>
        /// Occurs when the main model is changed.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains no event data.
        /// </param>
        private static void OnModelChanged(EventArgs e)
        {
            // The title is set before subscribers run, so the main form must already be assigned
            // before Model is first set, and the new model must not be null; both are dereferenced
            // here.
            mainForm.Text = "Ixvetra - " + model.GetName();
            if (ModelChanged != null) {
                // Static events are raised with a null sender; handlers should read everything
                // they need from the event data.
                ModelChanged(null, e);
            }
        }

        /// <summary>
        /// The panes.
        /// </summary>
        private static Set<IMediable> panes = new Set<IMediable>();

        /// <summary>
        /// Registers panes as they are added and unregisters them as they are removed.
        /// </summary>
        static Mediator()
        {
            // Adding a pane to the set is what subscribes it to the mediator's events, and
            // removing it unsubscribes it, so panes should never call Register or Unregister
            // themselves.
            panes.ItemAdded += (s, e) => { e.Item.Register(); };
            panes.ItemRemoved += (s, e) => { e.Item.Unregister(); };
        }

        /// <summary>
        /// Gets the panes.
        /// </summary>
        public static Set<IMediable> Panes {
            get {
                return panes;
            }
        }

        /// <summary>
        /// Represents the method that will handle the ComplexModified event. 
        /// This event is raised when a complex is modified.
        /// </summary>
        public static event EventHandler<ModifyComplexEventArgs> ComplexModified;

        /// <summary>
        /// Modifies the complex.
        /// </summary>
        /// <param name="complex">the complex to be modified.</param>
        /// <param name="name">new name.</param>
        /// <param name="referent">new referent.</param>
        /// <param name="picture">new picture.</param>
        /// <returns>true if the complex is modified; false if not.</returns>
        public static bool ModifyComplex(OrgComplex complex, string name, string referent, byte[] picture)
        {
            // The event fires only after the model accepts the change, so views never show an edit
            // that the model refused.
            if (Model.ModifyComplex(complex, name, referent, picture) == false) {
                return false;
            }

            if (ComplexModified != null) {
                ComplexModified(null, new ModifyComplexEventArgs(complex, name, referent, picture));
            }

            return true;
        }

        /// <summary>
        /// Represents the method that will handle the ComplexAdded event. This event is raised when a complex is added.
        /// </summary>
        public static event EventHandler<ComplexEventArgs> ComplexAdded;

        /// <summary>
        /// Adds the complex.
        /// </summary>
        /// <param name="name">name of the complex.</param>
        /// <param name="referent">referent of the complex.</param>
        /// <param name="picture">picture of the complex.</param>
        public static OrgComplex AddComplex(string name, string referent, byte[] picture)
        {
            // A null complex from the model means nothing was added; no event is raised and null
            // is passed back to the caller.
            OrgComplex complex = Model.AddComplex(name, referent, picture);
            if (complex == null) {
                return null;
            }

            if (ComplexAdded != null) {
                ComplexAdded(null, new ComplexEventArgs(complex));
            }

            return complex;
        }

        /// <summary>
        /// Adds a removed complex back, as the same complex.
        /// </summary>
        /// <param name="complex">the complex to be added.</param>
        /// <returns>the complex if it is added; null if not.</returns>
        public static OrgComplex AddComplex(OrgComplex complex)
        {
            if (Model.AddComplex(complex) == false) {
                return null;
            }

            if (ComplexAdded != null) {
                ComplexAdded(null, new ComplexEventArgs(complex));
            }

            return complex;
        }

        /// <summary>
        /// Represents the method that will handle the ComplexRemoved event. This event is raised when a complex is removed.
        /// </summary>
        public static event EventHandler<ComplexEventArgs> ComplexRemoved;

        /// <summary>
        /// Removes the complex with associated links.
        /// The complex will be removed from the database.
        /// </summary>
        /// <param name="complex">the complex to be removed.</param>
        /// <returns>true if the complex with associated links are removed; false if not.</returns>
        public static bool RemoveComplex(OrgComplex complex)
        {
            // Removal and deletion both raise ComplexRemoved, so views cannot tell whether the
            // complex is still in the database.
            if (Model.RemoveComplex(complex) == false) {
                return false;
            }

            if (ComplexRemoved != null) {
                ComplexRemoved(null, new ComplexEventArgs(complex));
            }

            return true;
        }

        /// <summary>
        /// Removes the complex with associated links.
        /// The complex will <b>NOT</b> be removed from the database.
        /// </summary>
        /// <param name="complex">the complex to be removed.</param>
        /// <returns>true if the complex with associated links are removed; false if not.</returns>
        public static bool DeleteComplex(OrgComplex complex)
        {
            if (Model.DeleteComplex(complex) == false) {
                return false;
            }

            if (ComplexRemoved != null) {
                ComplexRemoved(null, new ComplexEventArgs(complex));
            }

            return true;
        }

        /// <summary>
        /// Represents the method that will handle the ComplexShowing event. 
        /// This event is raised when a complex is to be shown.
        /// </summary>
        public static event EventHandler<ComplexEventArgs> ComplexShowing;

        /// <summary>
        /// Represents the method that will handle the LinkAdded event. This event is raised when a link is added.
        /// </summary>
        public static event EventHandler<LinkEventArgs> LinkAdded;

        /// <summary>
        /// Adds the link.
        /// </summary>
        /// <param name="link">the link to be added.</param>
        /// <returns>true if the link is added; false if not.</returns>
        public static bool AddLink(OrgLink link)
        {
            if (Model.AddLink(link) == false) {
                return false;
            }

            if (LinkAdded != null) {
                LinkAdded(null, new LinkEventArgs(link));
            }

            return true;
        }

        /// <summary>
        /// Represents the method that will handle the LinkRemoved event. This event is raised when a link is removed.
        /// </summary>
        public static event EventHandler<LinkEventArgs> LinkRemoved;

        /// <summary>
        /// Removes the link.
        /// </summary>
        /// <param name="link">the link to be removed.</param>
        /// <returns>true if the link is removed; false if not.</returns>
        public static bool RemoveLink(OrgLink link)
        {
            if (Model.RemoveLink(link) == false) {
                return false;
            }

            if (LinkRemoved != null) {
                LinkRemoved(null, new LinkEventArgs(link));
            }

            return true;
        }

        /// <summary>
        /// Shows the complex.
        /// </summary>
        /// <param name="pane">the pane that asks; it is not notified.</param>
        /// <param name="complex">the complex to be shown.</param>
        public static void ShowComplex(IMediable pane, OrgComplex complex)
        {
            // With no pane subscribed to ComplexShowing there is nobody to show it.
            if (ComplexShowing == null) {
                return;
            }

            foreach (EventHandler<ComplexEventArgs> item in ComplexShowing.GetInvocationList()) {
                // A handler is skipped when its target object is the asking pane, so a pane does
                // not redisplay the complex it just asked to show. Handlers that are lambdas or
                // static methods have some other target and are always called.
                if (item.Target == pane) {
                    continue;
                }

                item(null, new ComplexEventArgs(complex));
            }
        }

        /// <summary>
        /// To generate random numbers.
        /// </summary>
        public static Random Random = new Random();

        /// <summary>
        /// The function-key blocks are read through the main form on every access, so a pane can
        /// only fill them after MainForm is set.
        /// </summary>
        public static FunctionBlock NoneF {
            get {
                return MainForm.FunctionLine.NoneF;
            }
        }

        public static FunctionBlock ShiftF {
            get {
                return MainForm.FunctionLine.ShiftF;
            }
        }

        public static FunctionBlock ControlF {
            get {
                return MainForm.FunctionLine.ControlF;
            }
        }

        /// <summary>
        /// The number of undoable commands.
        /// </summary>
        private static int undoableCommands = 0;

        /// <summary>
        /// The queue of commands.
        /// </summary>
        private static List<Command> commands = new List<Command>();

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="command">The command.</param>
        public static bool Do(Command command)
        {
            // A command whose Do returns false is never recorded, so it cannot be undone and the
            // redo tail stays intact.
            if (command.Do()) {
                // A new command that succeeds discards every redoable command after the cursor.
                // For example, with 5 commands and 3 undoable, entries 3 and 4 are removed before
                // the new one is added at index 3.
                if (undoableCommands < commands.Count) {
                    commands.RemoveRange(undoableCommands, commands.Count - undoableCommands);
                }

                commands.Add(command);
                ++undoableCommands;

                MainForm.CommandLine.CommandText = "Done: " + command.Text;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Undoes a command.
        /// </summary>
        public static void Undo()
        {
            // The cursor undoableCommands counts the commands before the redo point. Undo needs at
            // least one of them and a cursor still inside the list.
            if (undoableCommands <= 0 || commands.Count < undoableCommands) {
                return;
            }

            Command command = commands[undoableCommands - 1];
            // The cursor moves back only if Undo succeeds, but the status line reports "Undone"
            // either way.
            if (command.Undo()) {
                --undoableCommands;
            }

            MainForm.CommandLine.CommandText = "Undone: " + command.Text;
        }

        /// <summary>
        /// Redoes a command.
        /// </summary>
        public static void Redo()
        {
            // Redo replays the command just past the cursor; when the cursor is at the end there
            // is nothing to redo.
            if (undoableCommands >= commands.Count) {
                return;
            }

            Command command = commands[undoableCommands];
            // A failed redo leaves the cursor in place, so the same command will be tried again on
            // the next Redo.
            if (command.Do()) {
                ++undoableCommands;
            }

            MainForm.CommandLine.CommandText = "Redone: " + command.Text;
        }

        /// <summary>
        /// Shows an error message box.
        /// </summary>
        /// <param name="ex">An exception to be reported.</param>
        public static void Error(Exception ex)
        {
            // The main form is used as the owner so the box stays over it; if MainForm is still
            // null the box has no owner.
            MessageBox.Show(
                MainForm,
                ex.Message,
                "Error",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows a confirmation message box.
        /// </summary>
        /// <param name="message">A message to be reported.</param>
        public static bool Confirm(string message)
        {
            // Only OK counts as confirmation. Cancel and closing the box both return false.
            return MessageBox.Show(
                MainForm,
                message,
                "Confirmation",
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question) == DialogResult.OK;
        }
    }

    /// <summary>
    /// Data for complex events.
    /// </summary>
    public class ComplexEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the complex.
        /// </summary>
        public OrgComplex Complex { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexEventArgs" /> class.
        /// </summary>
        /// <param name="complex">The complex.</param>
        public ComplexEventArgs(OrgComplex complex)
        {
            Complex = complex;
        }
    }

    /// <summary>
    /// Data for link events.
    /// </summary>
    public class LinkEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the link.
        /// </summary>
        public OrgLink Link { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkEventArgs" /> class.
        /// </summary>
        /// <param name="link">The link.</param>
        public LinkEventArgs(OrgLink link)
        {
            Link = link;
        }
    }

    /// <summary>
    /// Data for modify complex events.
    /// </summary>
    public class ModifyComplexEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the complex.
        /// </summary>
        public OrgComplex Complex { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the referent.
        /// </summary>
        public string Referent { get; set; }

        /// <summary>
        /// Gets or sets the picture.
        /// </summary>
        public byte[] Picture { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModifyComplexEventArgs" /> class.
        /// </summary>
        /// <param name="complex">The complex.</param>
        /// <param name="name">The name.</param>
        /// <param name="referent">The referent.</param>
        /// <param name="picture">The picture.</param>
        public ModifyComplexEventArgs(OrgComplex complex, string name, string referent, byte[] picture)
        {
            Complex = complex;
            Name = name;
            Referent = referent;
            Picture = picture;
        }
    }

    /// <summary>
    /// Data for complex in the clipboard.
    /// </summary>
    public class OrgComplexData
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the referent.
        /// </summary>
        public string Referent { get; set; }

        /// <summary>
        /// Gets or sets the picture.
        /// </summary>
        public byte[] Picture { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrgComplexData" /> class.
        /// </summary>
        public OrgComplexData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OrgComplexData" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="referent">The referent.</param>
        /// <param name="picture">The picture.</param>
        public OrgComplexData(string name, string referent, byte[] picture)
        {
            Name = name;
            Referent = referent;
            Picture = picture;
        }
    }
}
