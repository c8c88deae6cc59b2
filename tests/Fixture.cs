using System.Collections.Generic;
using System.Windows.Forms;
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
    }
}
