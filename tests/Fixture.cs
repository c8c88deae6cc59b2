using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixvetra.Bigraph;
using Postfuse;
using Xunit;

// The mediator is static: tests that share it must not run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixvetra.Tests
{
    /// <summary>
    /// Joins the program's classes as Program does: a MainForm on the mediator, then a model.
    /// Panes are registered as MainForm registers them, and unregistered by the next Start.
    /// </summary>
    static class Fixture
    {
        static List<IMediable> panes = new List<IMediable>();

        public static MemoryModel Start()
        {
            foreach (IMediable pane in panes)
                Mediator.Panes.Remove(pane);
            panes.Clear();
            if (Mediator.MainForm == null)
                Mediator.MainForm = new MainForm();
            MemoryModel model = new MemoryModel("test.klm");
            Mediator.Model = model;
            return model;
        }

        /// <summary>
        /// Registers a pane with the mediator and gives it a handle, as showing it in MainForm does.
        /// </summary>
        public static T Add<T>(T pane) where T : Control, IMediable
        {
            Mediator.Panes.Add(pane);
            panes.Add(pane);
            pane.CreateControl();
            return pane;
        }

        /// <summary>
        /// Adds the complexes of the names that the model doesn't hold yet, then the link.
        /// </summary>
        public static OrgLink Link(MemoryModel model, string actor, string ingress, string resistor)
        {
            OrgLink link = new OrgLink(Complex(model, actor), Complex(model, ingress), Complex(model, resistor));
            model.AddLink(link);
            return link;
        }

        public static OrgComplex Complex(MemoryModel model, string name)
        {
            return model.FindComplex(name) ?? model.AddComplex(name, "", null);
        }

        /// <summary>
        /// Calls a non-public instance method, as the object's own handlers would.
        /// </summary>
        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        /// <summary>
        /// Presses a key on a control, as the keyboard does.
        /// </summary>
        public static void Key(Control control, Keys keys)
        {
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new KeyEventArgs(keys) });
        }

        /// <summary>
        /// The graph view of a Monograph or Bigraph pane.
        /// </summary>
        public static GraphView View(Control pane)
        {
            return (GraphView)pane.Controls[0];
        }

        /// <summary>
        /// The edges of a graph view as text, sorted.
        /// </summary>
        public static List<string> Edges(GraphView view)
        {
            return view.Items.FindAll<IngressEdge>(i => true).ConvertAll(i => i.ToString()).OrderBy(i => i).ToList();
        }
    }
}
