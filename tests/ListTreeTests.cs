using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Ixvetra.Tests
{
    public class ListTreeTests
    {
        static string[] Clauses(IEnumerable<ClauseNavigator> list)
        {
            return list.Select(i => i.Clause).ToArray();
        }

        static string[] Clauses(ListPane pane)
        {
            return pane.GridBox.Rows.Cast<DataGridViewRow>().Select(i => ((ClauseNavigator)i.DataBoundItem).Clause).ToArray();
        }

        static MemoryModel Zoo()
        {
            MemoryModel model = Fixture.Start();
            Fixture.Link(model, "dog", "has", "tail");
            Fixture.Link(model, "dog", "has", "leg");
            Fixture.Link(model, "cat", "has", "tail");
            Fixture.Link(model, "dog", "eats", "bone");
            return model;
        }

        [Fact]
        public void ListSearchesEntersAndUnlinks()
        {
            MemoryModel model = Zoo();
            ListPane pane = Fixture.Add(new ListPane());
            // The box starts with "*", which the pane lists on load.
            Assert.Equal(new[] { "dog", "has", "tail", "leg", "cat", "eats", "bone" }, Clauses(pane));

            pane.NavBox.Text = "dog (has)";
            Fixture.Call(pane, "textBox_KeyDown", pane.NavBox, new KeyEventArgs(Keys.Return));
            Assert.Equal(new[] { "tail", "leg" }, Clauses(pane));

            // Unlink [F8] on the first row removes that link only.
            pane.GridBox.CurrentCell = pane.GridBox.Rows[0].Cells[0];
            Fixture.Call(pane, "OnEnter", EventArgs.Empty);
            Mediator.MainForm.FunctionLine.ProcessKeyDown(pane, new KeyEventArgs(Keys.F8));
            Assert.Equal(new[] { "leg" }, Clauses(pane));
            Assert.DoesNotContain(model.FindResistors(model.FindComplex("dog"), model.FindComplex("has")), i => i.Resistor.Name == "tail");

            // Enter on a complex row goes into its link clauses.
            pane.NavBox.Text = "cat";
            Fixture.Call(pane, "textBox_KeyDown", pane.NavBox, new KeyEventArgs(Keys.Return));
            Assert.Equal(new[] { "cat (has)" }, Clauses(pane));
            pane.GridBox.CurrentCell = pane.GridBox.Rows[0].Cells[0];
            Fixture.Call(pane, "gridBox_KeyDown", pane.GridBox, new KeyEventArgs(Keys.Return));
            Assert.Equal(new[] { "tail" }, Clauses(pane));

            // A committed rename modifies the complex once the grid is done with the edit.
            ((ClauseNavigator)pane.GridBox.Rows[0].DataBoundItem).Clause = "brush";
            Fixture.Call(pane, "gridBox_CellValueChanged", pane.GridBox, new DataGridViewCellEventArgs(0, 0));
            Application.DoEvents();
            Assert.NotNull(model.FindComplex("brush"));
            Assert.Null(model.FindComplex("tail"));

            // With the focus in the pane, a search that finds nothing and then one that finds dog:
            // Delete [Ctrl+F8] follows the new current row.
            using (Form form = new Form())
            {
                form.Controls.Add(pane);
                form.Show();
                pane.NavBox.Focus();
                pane.NavBox.Text = "zebra";
                Fixture.Call(pane, "textBox_KeyDown", pane.NavBox, new KeyEventArgs(Keys.Return));
                Fixture.Call(pane, "OnEnter", EventArgs.Empty);
                Assert.False(Mediator.ControlF[7].Enabled);
                pane.NavBox.Text = "do?";
                Fixture.Call(pane, "textBox_KeyDown", pane.NavBox, new KeyEventArgs(Keys.Return));
                Assert.True(Mediator.ControlF[7].Enabled);
            }
        }

        [Fact]
        public void TreeBuildsExpandsAndAddsChildByLabelEdit()
        {
            MemoryModel model = Zoo();
            TreePane pane = Fixture.Add(new TreePane());
            TextBox box = pane.Controls.OfType<TextBox>().Single();
            TreeView tree = pane.Controls.OfType<TreeView>().Single();

            box.Text = "(has) tail";
            Fixture.Call(pane, "textBox_KeyDown", box, new KeyEventArgs(Keys.Return));
            tree.Nodes[0].Expand();
            Assert.Equal(new[] { "dog", "cat" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(i => i.Text));

            box.Text = "dog (has)";
            Fixture.Call(pane, "textBox_KeyDown", box, new KeyEventArgs(Keys.Return));
            ComplexTreeNode root = (ComplexTreeNode)tree.Nodes.Cast<TreeNode>().Single();
            Assert.Equal("dog", root.Text);
            root.Expand();
            Assert.Equal(new[] { "tail", "leg" }, root.Nodes.Cast<TreeNode>().Select(i => i.Text));
            // A leaf has nothing to load, so it holds no placeholder.
            Assert.Empty(root.Nodes[0].Nodes);

            // Add child [Ctrl+Insert], then the label edit makes the complex and the link.
            tree.SelectedNode = root;
            Fixture.Call(pane, "treeView_KeyDown", tree, new KeyEventArgs(Keys.Control | Keys.Insert));
            ComplexTreeNode added = (ComplexTreeNode)root.Nodes[2];
            Fixture.Call(tree, "OnAfterLabelEdit", new NodeLabelEditEventArgs(added, "paw"));
            OrgComplex paw = model.FindComplex("paw");
            Assert.True(paw == added.Complex);
            Assert.Single(model.FindResistors(root.Complex, model.FindComplex("has")), i => i.Resistor == paw);

            // Undo of the link takes its node away, redo brings it back once.
            Mediator.Undo();
            Assert.Equal(new[] { "tail", "leg" }, root.Nodes.Cast<TreeNode>().Select(i => i.Text));
            Mediator.Redo();
            Assert.Equal(new[] { "tail", "leg", "paw" }, root.Nodes.Cast<TreeNode>().Select(i => i.Text));
            // Remove [Delete] unlinks the selected child and takes its node away.
            tree.SelectedNode = root.Nodes[2];
            Fixture.Call(pane, "treeView_KeyDown", tree, new KeyEventArgs(Keys.Delete));
            Assert.Equal(new[] { "tail", "leg" }, root.Nodes.Cast<TreeNode>().Select(i => i.Text));
            Assert.DoesNotContain(model.FindResistors(root.Complex, model.FindComplex("has")), i => i.Resistor == paw);
            // A complex shown from another pane becomes the root along the same arrow.
            Mediator.ShowComplex(null, model.FindComplex("cat"));
            Assert.Equal("cat (has)", box.Text);
            Assert.Equal("cat", tree.Nodes.Cast<TreeNode>().Single().Text);
        }

        [Fact]
        public void TreePastesCopiesAndReorders()
        {
            MemoryModel model = Zoo();
            Fixture.Link(model, "tail", "has", "tuft");
            TreePane pane = Fixture.Add(new TreePane());
            TextBox box = pane.Controls.OfType<TextBox>().Single();
            TreeView tree = pane.Controls.OfType<TreeView>().Single();
            box.Text = "dog (has)";
            Fixture.Call(pane, "textBox_KeyDown", box, new KeyEventArgs(Keys.Return));
            TreeNode root = tree.Nodes[0];
            root.Expand();

            // Shift+Insert on tail, not yet expanded, pastes "name=referent" lines as linked
            // children; Ctrl+C then copies the names shown, not the placeholder of unloaded ones.
            // Before the paste tail shows no names, and Ctrl+C leaves the clipboard as it is.
            tree.SelectedNode = root.Nodes[0];
            Clipboard.SetText("fur=soft" + Environment.NewLine + "tuft");
            Fixture.Call(pane, "treeView_KeyDown", tree, new KeyEventArgs(Keys.Control | Keys.C));
            Fixture.Call(pane, "treeView_KeyDown", tree, new KeyEventArgs(Keys.Shift | Keys.Insert));
            Assert.Equal("soft", model.FindComplex("fur").Referent);
            Assert.Equal(new[] { "tuft", "fur" }, model.FindComplexes(new OrgStub(model.FindComplex("tail"), model.FindComplex("has"), true), null, 9).Select(i => i.Name));
            Fixture.Call(pane, "treeView_KeyDown", tree, new KeyEventArgs(Keys.Control | Keys.C));
            Assert.Equal("fur" + Environment.NewLine, Clipboard.GetText());
            root.Nodes[0].Expand();
            Assert.Equal(new[] { "fur", "tuft" }, root.Nodes[0].Nodes.Cast<TreeNode>().Select(i => i.Text));

            // Ctrl+Down moves the node and the complex in the model, and keeps the selection.
            Fixture.Call(pane, "treeView_KeyDown", tree, new KeyEventArgs(Keys.Control | Keys.Down));
            Assert.Equal(new[] { "leg", "tail" }, root.Nodes.Cast<TreeNode>().Select(i => i.Text));
            Assert.Equal("tail", tree.SelectedNode.Text);
            Assert.Equal(new[] { "leg", "tail" }, model.FindComplexes(new OrgStub(model.FindComplex("dog"), model.FindComplex("has"), true), null, 9).Select(i => i.Name));

            // Picture files on the clipboard are pasted with their bytes, whatever the case of the
            // extension.
            string file = Path.Combine(Path.GetTempPath(), "fox.PNG");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            Clipboard.SetFileDropList(new StringCollection { file });
            Fixture.Call(pane, "treeView_KeyDown", tree, new KeyEventArgs(Keys.Shift | Keys.Insert));
            Assert.Equal(new byte[] { 1, 2, 3 }, model.FindComplex("fox.PNG").Picture);
            File.Delete(file);
        }

        [Fact]
        public void LinkClauseParsesAndNavigatesEachBranch()
        {
            MemoryModel model = Zoo();
            LinkClauseNavigator nav = new LinkClauseNavigator(" dog ( has ) tail ");
            Assert.Equal(new[] { "dog", "has", "tail" }, new[] { nav.A, nav.N, nav.R });
            nav = new LinkClauseNavigator("dog");
            Assert.Equal(new[] { "dog", "", "" }, new[] { nav.A, nav.N, nav.R });

            // Actor and ingress known: the resistors, each row with its link.
            List<ClauseNavigator> rows = new LinkClauseNavigator("dog (has)").Navigate(model, 100);
            Assert.Equal(new[] { "tail", "leg" }, Clauses(rows));
            Assert.Equal("dog (has) tail", ((ComplexClauseNavigator)rows[0]).Link.ToString());
            // Ingress and resistor known: the actors.
            Assert.Equal(new[] { "dog", "cat" }, Clauses(new LinkClauseNavigator("(has) tail").Navigate(model, 100)));
            // Actor and resistor known: the ingresses.
            Assert.Equal(new[] { "eats" }, Clauses(new LinkClauseNavigator("dog () bone").Navigate(model, 100)));
            // Only the ingress known: the half clauses of its actors, as a complex offers "(has)".
            ClauseNavigator has = new ComplexClauseNavigator("has").Navigate(model, 100).Single();
            Assert.Equal("(has)", has.Clause);
            rows = has.Navigate(model, 100);
            Assert.Equal(new[] { "dog (has)", "cat (has)" }, Clauses(rows));
            Assert.True(((LinkClauseNavigator)rows[0]).IsHalf);

            // A part naming no complex filters the listed role as a mask, and count caps the rows.
            Assert.Equal(new[] { "leg" }, Clauses(new LinkClauseNavigator("dog (has) l?g").Navigate(model, 100)));
            Assert.Equal(new[] { "cat (has)" }, Clauses(new LinkClauseNavigator("a (has)").Navigate(model, 100)));
            Assert.Single(new LinkClauseNavigator("dog (has)").Navigate(model, 1));
            Assert.Empty(new LinkClauseNavigator("dog (likes)").Navigate(model, 100));
        }

        [Fact]
        public void WildcardMatchesOneAndAnyCharacters()
        {
            MemoryModel model = Fixture.Start();
            foreach (string name in new[] { "dog", "dig", "doge", "do", "cat" })
                Fixture.Complex(model, name);
            Func<string, string[]> find = mask => model.FindComplexes(mask, 100).Select(i => i.Name).ToArray();
            Assert.Equal(new[] { "dog", "dig" }, find("d?g"));
            Assert.Equal(new[] { "dog" }, find("dog"));
            Assert.Equal(new[] { "dog", "dig", "doge", "do" }, find("d*"));
            Assert.Equal(new[] { "dog", "dig" }, find("*g"));
            Assert.Equal(new[] { "doge" }, find("d*g?"));
            Assert.Empty(find("do?g"));
        }
    }
}
