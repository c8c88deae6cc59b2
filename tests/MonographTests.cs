/*
 * Tests the Monograph pane's graph view: naming a new complex, expanding and collapsing
 * neighbours, linking with a chosen arrow, unlinking with undo, renaming, grouping, and the
 * Taxonomy text. Each test starts a fresh model and registers a new pane, so mediator calls such
 * as ShowComplex and Undo reach its view. Private commands are invoked by reflection with the
 * arguments the pane's handlers would pass. Edges are compared as sorted text, where "mammal<-
 * (is) --dog" is the edge of the link dog (is) mammal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixvetra.Monograph;
using Postfuse;
using Xunit;
using IngressEdge = Ixvetra.Bigraph.IngressEdge;

namespace Ixvetra.Tests
{
    /// <summary>
    /// The Monograph pane's jobs (G1 to G4) and the Taxonomy box, through the pane's own classes.
    /// The pane's commands are private and reached as its mouse and key handlers reach them.
    /// </summary>
    public class MonographTests
    {
        static ComplexNode Node(GraphView view, string name)
        {
            // Returns null when no node shows that name, which the collapse test relies on.
            return view.Items.Find<ComplexNode>(i => i.Complex.Name == name);
        }

        [Fact]
        public void InsertAndANameShowANewComplexButAnEmptyNameNone()
        {
            MemoryModel model = Fixture.Start();
            MonographPane pane = Fixture.Add(new MonographPane());
            GraphView view = Fixture.View(pane);
            // CmdNew opens a combo box for the name. Enter on empty text adds neither a complex
            // nor a node.
            Fixture.Call(pane, "CmdNew");
            ComboBox box = view.Controls.OfType<DynamicSourceComboBox>().First();
            Fixture.Key(box, Keys.Enter);
            Assert.Null(model.FindComplex(""));
            Assert.Empty(view.Items.FindAll<ComplexNode>(i => true));
            // The same box is used again: "cat" adds the complex and a focused node, and the count
            // of one shows that the empty attempt left nothing behind.
            Fixture.Call(pane, "CmdNew");
            box.Text = "cat";
            Fixture.Key(box, Keys.Enter);
            Assert.NotNull(model.FindComplex("cat"));
            Assert.True(Node(view, "cat").Focused);
            Assert.Single(view.Items.FindAll<ComplexNode>(i => true));
        }

        [Fact]
        public void ExpandShowsNeighboursWithOneEdgeEachAndCollapseTakesThemAway()
        {
            MemoryModel model = Fixture.Start();
            Fixture.Link(model, "dog", "is", "mammal");
            Fixture.Link(model, "owner", "has", "dog");
            Fixture.Link(model, "mammal", "is", "animal");
            MonographPane pane = Fixture.Add(new MonographPane());
            GraphView view = Fixture.View(pane);
            Mediator.ShowComplex(null, model.FindComplex("dog"));
            ComplexNode dog = Node(view, "dog");
            // A second Expand adds no duplicate edges.
            dog.Expand();
            dog.Expand();
            Assert.Equal(new[] { "mammal<- (is) --dog", "owner-- (has) ->dog" }, Fixture.Edges(view));
            Assert.True(dog.Expanded);

            // Collapse removes the neighbours and their edges, leaving dog alone.
            dog.Collapse();
            Assert.Single(view.Items.FindAll<ComplexNode>(i => true));
            Assert.Empty(Fixture.Edges(view));

            // An expanded neighbour with other edges keeps its node and its edge to this one.
            dog.Expand();
            Node(view, "mammal").Expand();
            dog.Collapse();
            Assert.Null(Node(view, "owner"));
            Assert.Equal(new[] { "animal<- (is) --mammal", "mammal<- (is) --dog" }, Fixture.Edges(view));
        }

        [Fact]
        public void LinkingWithTheChosenArrowAddsTheLinkAndItsEdgeAndUnlinkingRemovesBoth()
        {
            MemoryModel model = Fixture.Start();
            Fixture.Link(model, "dog", "is", "mammal");
            OrgComplex cat = Fixture.Complex(model, "cat");
            MonographPane pane = Fixture.Add(new MonographPane());
            GraphView view = Fixture.View(pane);
            Mediator.ShowComplex(null, model.FindComplex("dog"));
            Mediator.ShowComplex(null, cat);
            Node(view, "dog").Expand();
            IngressEdge isEdge = view.Items.Find<IngressEdge>(i => true);

            // No arrow chosen yet: dragging adds no link.
            Fixture.Call(pane, "CmdLink", Node(view, "cat"), Node(view, "mammal"));
            Assert.Empty(model.FindLinkedComplexes(cat, true, true, null, 10));

            // The edge mammal <-(is)- dog gives the arrow "<is"; a second click turns it to ">is".
            Fixture.Call(pane, "CmdSelectArrowFromEdge", isEdge);
            Fixture.Call(pane, "CmdSelectArrowFromEdge", isEdge);
            Fixture.Call(pane, "CmdLink", Node(view, "cat"), Node(view, "mammal"));
            Assert.Equal("mammal", model.FindLinkedComplexes(cat, true, false, null, 10).Single().Name);
            IngressEdge edge = IngressEdge.Find(view, Node(view, "cat"), Node(view, "mammal"), model.FindComplex("is"));
            Assert.Equal("cat-- (is) ->mammal", edge.ToString());

            // CmdRemove on the edge unlinks the complexes and drops the edge.
            Fixture.Call(pane, "CmdRemove", edge);
            Assert.Empty(model.FindLinkedComplexes(cat, true, true, null, 10));
            Assert.Null(IngressEdge.Find(view, Node(view, "cat"), Node(view, "mammal"), model.FindComplex("is")));

            // Undo restores both the link and the edge; the edge is looked up here with the nodes
            // in the other order.
            Mediator.Undo();
            Assert.Single(model.FindLinkedComplexes(cat, true, false, null, 10));
            Assert.NotNull(IngressEdge.Find(view, Node(view, "mammal"), Node(view, "cat"), model.FindComplex("is")));
        }

        [Fact]
        public void RenamingThroughTheLawChangesTheNameUnlessItIsTaken()
        {
            MemoryModel model = Fixture.Start();
            Fixture.Link(model, "dog", "is", "mammal");
            MonographPane pane = Fixture.Add(new MonographPane());
            GraphView view = Fixture.View(pane);
            Mediator.ShowComplex(null, model.FindComplex("dog"));
            ComplexNode dog = Node(view, "dog");

            // CmdRename opens a ValidationTextBox. "mammal" is already taken, so Enter leaves the
            // name as dog.
            Fixture.Call(pane, "CmdRename", dog);
            TextBox box = view.Controls.OfType<ValidationTextBox>().First();
            box.Text = "mammal";
            Fixture.Key(box, Keys.Enter);
            Assert.Equal("dog", dog.Complex.Name);

            // A free name is accepted, and the old name no longer finds a complex.
            Fixture.Call(pane, "CmdRename", dog);
            box.Text = "hound";
            Fixture.Key(box, Keys.Enter);
            Assert.Equal("hound", dog.Complex.Name);
            Assert.Null(model.FindComplex("dog"));
        }

        [Fact]
        public void DoubleClickOnEmptySpaceMakesAGroupThatTakesADroppedNode()
        {
            MemoryModel model = Fixture.Start();
            OrgComplex dog = Fixture.Complex(model, "dog");
            MonographPane pane = Fixture.Add(new MonographPane());
            GraphView view = Fixture.View(pane);
            Mediator.ShowComplex(null, dog);
            // OnMouseDoubleClick is protected, so it is invoked by reflection. Clicking empty
            // space at (5, 5) puts a group there with X equal to 5.
            typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 5, 5, 0) });
            GroupNode group = view.Items.Find<GroupNode>(i => true);
            Assert.Equal(5f, group.X);

            // Linking a node to a group moves the node into the group.
            Fixture.Call(pane, "CmdLink", Node(view, "dog"), group);
            Assert.Same(Node(view, "dog"), group.Nodes.Single());
        }

        [Fact]
        public void TaxonomyFollowsEachArrowOnceRoundACycle()
        {
            // The three is links form a cycle a, b, c, a.
            MemoryModel model = Fixture.Start();
            Fixture.Link(model, "a", "is", "b");
            Fixture.Link(model, "b", "is", "c");
            Fixture.Link(model, "c", "is", "a");
            Fixture.Link(model, "a", "has", "x");
            string n = Environment.NewLine;
            // From a, ">is" follows b then c and stops before coming back to a, and "<is" goes the
            // other way through c then b. Each level indents two more spaces, and each arrow's
            // section ends with a blank line.
            Assert.Equal(">is" + n + "  b" + n + "    c" + n + n + "<is" + n + "  c" + n + "    b" + n + n + ">has" + n + "  x" + n + n,
                TaxonomyBox.GetText(model.FindComplex("a")));
        }
    }
}
