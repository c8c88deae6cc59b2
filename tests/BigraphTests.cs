/*
 * Drives the Bigraph pane the way a user would, through its graph view: Show adds a pane and then
 * shows each named complex through the Mediator, Node looks a node up again by its complex's name,
 * and Mouse passes a MouseEventArgs to the view's handler named by the caller. Each test starts
 * from a fresh model from Fixture.Start, builds links in it, and checks the view through the edge
 * strings from Fixture.Edges, and the model through FindLinkedComplexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixvetra.Bigraph;
using Postfuse;
using Xunit;

namespace Ixvetra.Tests
{
    /// <summary>
    /// The Bigraph pane's jobs (H1, H2) through the pane's own classes on its graph view. The
    /// pane's commands are private and reached as its mouse and key handlers reach them.
    /// </summary>
    public class BigraphTests
    {
        /// <summary>
        /// Node positions are floats, so callers pass them as they are and the point is truncated
        /// here, e.g. a stub at 100.0, 200.0 is pressed at 100, 200.
        /// </summary>
        static void Mouse(Control control, string method, MouseButtons button, int clicks, float x, float y)
        {
            Fixture.Call(control, method, new MouseEventArgs(button, clicks, (int)x, (int)y, 0));
        }

        static ComplexNode Node(GraphView view, string name)
        {
            return view.Items.Find<ComplexNode>(i => i.Complex.Name == name);
        }

        /// <summary>
        /// The pane is added before any complex is shown, and the complexes are shown in the order
        /// given.
        /// </summary>
        static BigraphPane Show(MemoryModel model, params string[] names)
        {
            BigraphPane pane = Fixture.Add(new BigraphPane());
            foreach (string name in names)
                Mediator.ShowComplex(null, model.FindComplex(name));
            return pane;
        }

        [Fact]
        public void ExpandingAComplexAddsAStubPerArrowAndAStubTheComplexesItReaches()
        {
            MemoryModel model = Fixture.Start();
            Fixture.Link(model, "dog", "has", "tail");
            Fixture.Link(model, "dog", "has", "leg");
            Fixture.Link(model, "dog", "is", "mammal");
            Fixture.Link(model, "owner", "has", "dog");
            GraphView view = Fixture.View(Show(model, "dog"));

            // The two "has" arrows from dog to tail and leg share one stub, so dog gets three
            // edges, not four: outgoing has, outgoing is, and incoming has from owner.
            Node(view, "dog").Expand();
            Assert.Equal(new[] { "dog-- (has) ->[dog (has)]", "dog-- (is) ->[dog (is)]", "dog<- (has) --[(has)dog]" }, Fixture.Edges(view));
            Assert.True(Node(view, "dog").Expanded);

            StubNode has = view.Items.Find<StubNode>(i => i.ToString() == "[dog (has)]");
            has.Expand();
            // Only edges whose text starts with "[" come from a stub, which leaves out dog's own
            // three edges.
            Assert.Equal(new[] { "[dog (has)]--leg", "[dog (has)]--tail" }, Fixture.Edges(view).Where(i => i.StartsWith("[")));
            Assert.True(has.Expanded);
        }

        [Fact]
        public void AStubDraggedOntoAComplexAddsItsLinksAndARightDoubleClickOnTheEdgeRemovesThem()
        {
            MemoryModel model = Fixture.Start();
            Fixture.Link(model, "dog", "has", "tail");
            Fixture.Complex(model, "cat");
            GraphView view = Fixture.View(Show(model, "dog", "cat"));
            Node(view, "dog").Expand();
            StubNode stub = view.Items.Find<StubNode>(i => true);
            ComplexNode cat = Node(view, "cat");
            // Moving cat to 300, 200 at 40 by 20 puts it 200 to the right of the stub, on the same
            // height, so a press and release at the two centres hit one node each.
            stub.X = 100; stub.Y = 200;
            cat.X = 300; cat.Y = 200; cat.Width = 40; cat.Height = 20;
            OrgComplex dog = model.FindComplex("dog");

            Mouse(view, "OnMouseDown", MouseButtons.Left, 1, stub.X, stub.Y);
            // No move comes between press and release, so this is a press on the stub and a
            // release on cat.
            Mouse(view, "OnMouseUp", MouseButtons.Left, 1, cat.X, cat.Y);
            Assert.Contains("cat", model.FindLinkedComplexes(dog, true, false, null, 10).Select(i => i.Name));
            Assert.Contains("[dog (has)]--cat", Fixture.Edges(view));

            // Undo must take the link out of both the model and the view, and Redo must bring the
            // edge back, so the double-click below has an edge to hit.
            Mediator.Undo();
            Assert.DoesNotContain("cat", model.FindLinkedComplexes(dog, true, false, null, 10).Select(i => i.Name));
            Assert.DoesNotContain("[dog (has)]--cat", Fixture.Edges(view));

            Mediator.Redo();
            Assert.Contains("[dog (has)]--cat", Fixture.Edges(view));
            // At 200, 200 the point lies halfway along the straight line from the stub's centre to
            // cat's, which the edge between them follows.
            Mouse(view, "OnMouseDoubleClick", MouseButtons.Right, 2, 200, 200);
            Assert.DoesNotContain("cat", model.FindLinkedComplexes(dog, true, false, null, 10).Select(i => i.Name));
            Assert.DoesNotContain("[dog (has)]--cat", Fixture.Edges(view));
            Assert.True(cat.Focused);
        }

        [Fact]
        public void ComplexesDraggedOntoComplexesMakeStubsThatMergeAndHidingTheMergedOneSplitsIt()
        {
            MemoryModel model = Fixture.Start();
            foreach (string name in new[] { "dog", "cat", "has" })
                Fixture.Complex(model, name);
            BigraphPane pane = Show(model, "dog", "cat", "has");
            GraphView view = Fixture.View(pane);
            // CmdLink is private, so it is found by reflection and called with the node dragged
            // from first and the node dropped on second.
            MethodInfo link = typeof(BigraphPane).GetMethod("CmdLink", BindingFlags.NonPublic | BindingFlags.Instance);
            link.Invoke(pane, new object[] { Node(view, "has"), Node(view, "dog") });
            link.Invoke(pane, new object[] { Node(view, "has"), Node(view, "cat") });
            string[] apart = { "cat<- (has) --[(has)cat]", "dog<- (has) --[(has)dog]" };
            Assert.Equal(apart, Fixture.Edges(view));

            List<StubNode> stubs = view.Items.FindAll<StubNode>(i => true);
            // Linking the two "has" stubs makes them one merged stub that holds both, so only one
            // StubNode is left on the view.
            link.Invoke(pane, new object[] { stubs[0], stubs[1] });
            StubNode merged = view.Items.FindAll<StubNode>(i => true).Single();
            Assert.True(merged.Merged);
            Assert.Equal(2, merged.Stubs.Count);

            merged.Focused = true;
            // Delete on the focused merged stub splits it, so the edges read the same as before
            // the merge.
            Fixture.Key(view, Keys.Delete);
            Assert.Equal(apart, Fixture.Edges(view));
            Assert.Equal(2, view.Items.FindAll<StubNode>(i => !i.Merged).Count);
        }
    }
}
