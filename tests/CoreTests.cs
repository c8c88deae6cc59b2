/*
 * Tests, through the static mediator, that the main window shows its title, panes and console,
 * that a saved model loads back and bad files fail to load, and that undo and redo keep commands
 * in order. Each test puts a main form and a fresh MemoryModel on the mediator through
 * Fixture.Start. The first test builds its own form and sets the mediator's form back to null at
 * the end, so the next Fixture.Start builds a new one instead of reusing a disposed form. Tests
 * share this static state and run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Ixvetra.Tests
{
    public class CoreTests
    {
        [Fact]
        public void StartShowsTitledWindowWithTreeAndTablePanes()
        {
            // Start clears the panes that earlier tests registered; the form and model it leaves
            // on the mediator are then replaced below.
            Fixture.Start();
            MainForm form = new MainForm();
            // The form goes on the mediator before the model is set, so setting the model retitles
            // this form, as the saved-model test also shows.
            Mediator.MainForm = form;
            Mediator.Model = new MemoryModel("unnamed.klm");
            form.Show();
            // Single throws unless the form holds exactly one split container; the tree pane sits
            // in Panel1 and the table pane in Panel2.
            SplitContainer split = form.Controls.OfType<SplitContainer>().Single();
            Control left = split.Panel1.Controls[0], right = split.Panel2.Controls[0];
            try
            {
                Assert.Equal("Ixvetra - unnamed.klm", form.Text);
                Assert.IsType<TreePane>(left);
                Assert.IsType<TablePane>(right);
                // The console opens with the title line, then the about text.
                Assert.StartsWith("Ixvetra - unnamed.klm" + Environment.NewLine + AboutBox.Info, form.ConsoleBox.Text);

                // When a box closes, Mono selects the split container again, which leaves the pane
                // that keeps the focus: the pane is entered again and binds its keys.
                right.Focus();
                // The plain function key at index 2 stays unbound until DoEvents lets the pane's
                // Enter run, which binds its keys.
                form.ActiveControl = split;
                Assert.Null(form.FunctionLine.NoneF[2]);
                Application.DoEvents();
                Assert.NotNull(form.FunctionLine.NoneF[2]);
                Assert.True(right.ContainsFocus);

                // New [Alt+F5] puts a fresh model on the mediator and in the title.
                Mediator.Model = new MemoryModel("other.klm");
                // AltF is zero-based, so index 4 is Alt+F5. It replaces the model named other.klm
                // with a fresh unnamed.klm and updates the title.
                form.FunctionLine.AltF[4].Call();
                Assert.Equal("unnamed.klm", Mediator.Model.GetName());
                Assert.Equal("Ixvetra - unnamed.klm", form.Text);

                // The console [Alt+F11] opens and closes also while no pane holds the focus.
                form.ActiveControl = form.CommandLine;
                // The first call opens the console and the second closes it; a visible split
                // container shows that the panes came back.
                form.FunctionLine.AltF[10].Call();
                form.FunctionLine.AltF[10].Call();
                Assert.True(split.Visible);
            }
            finally
            {
                // The panes and the form are taken off the static mediator even if an assertion
                // failed, so later tests start without them.
                Mediator.Panes.Remove((IMediable)left);
                Mediator.Panes.Remove((IMediable)right);
                form.Dispose();
                Mediator.MainForm = null;
            }
        }

        [Fact]
        public void SavedModelLoadsBackWithComplexesAndLinks()
        {
            MemoryModel model = Fixture.Start();
            Fixture.Link(model, "dog", "has", "tail");
            // Sets dog's referent and picture, which the saved file must carry.
            model.ModifyComplex(model.FindComplex("dog"), null, "an animal", new byte[] { 1, 2, 3 });
            // A Guid name keeps the temporary file apart from others, and the finally block
            // deletes it.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".klm");
            try
            {
                model.Save(file);
                MemoryModel loaded = MemoryModel.Load(file);
                Mediator.Model = loaded;

                // Only the file name appears in the title, not the folder path.
                Assert.Equal("Ixvetra - " + Path.GetFileName(file), Mediator.MainForm.Text);
                // The mask "*", capped at 10, lists complexes in the order they were added.
                Assert.Equal(new[] { "dog", "has", "tail" }, loaded.FindComplexes("*", 10).Select(i => i.Name));
                OrgComplex dog = loaded.FindComplex("dog");
                Assert.Equal("an animal", dog.Referent);
                Assert.Equal(new byte[] { 1, 2, 3 }, dog.Picture);
                Assert.Equal(new[] { "tail" }, loaded.FindResistors(dog, loaded.FindComplex("has")).Select(i => i.Resistor.Name));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void BadFilesFailToLoad()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".klm");
            try
            {
                // A root with no Model element is rejected with this exact message.
                File.WriteAllText(file, "<Ixvetra><Other/></Ixvetra>");
                Assert.Equal("File has not model.", Assert.Throws<Exception>(() => MemoryModel.Load(file)).Message);

                // Links refer to elements by index. Resistor 1 points past the only element, index
                // 0, so loading throws.
                File.WriteAllText(file, "<Ixvetra><Model><Elements><Element><Name>a</Name></Element></Elements>"
                    + "<Links><Link><Actor>0</Actor><Ingress>0</Ingress><Resistor>1</Resistor></Link></Links></Model></Ixvetra>");
                Assert.Throws<ArgumentOutOfRangeException>(() => MemoryModel.Load(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void UndoAndRedoOfAnAddedComplexAndLinkKeepTheSameComplex()
        {
            MemoryModel model = Fixture.Start();
            OrgLink wheel = Fixture.Link(model, "bike", "has", "wheel");
            CommandLine line = Mediator.MainForm.CommandLine;
            AddComplexCommand bell = new AddComplexCommand("bell", null, null);
            Assert.True(Mediator.Do(bell));
            // Bell's Complex is only used after Do has run the command that creates it.
            Assert.True(Mediator.Do(new AddLinkCommand(new OrgLink(wheel.Actor, wheel.Ingress, bell.Complex))));
            Assert.Equal("Done: Add link 'bike (has) bell'", line.CommandText);

            // Undo runs in reverse order, so the link goes first and then the complex, which
            // leaves only the wheel link.
            Mediator.Undo();
            Mediator.Undo();
            Assert.Equal("Undone: Add complex 'bell'", line.CommandText);
            Assert.Null(model.FindComplex("bell"));
            Assert.Single(model.links);

            // The redone link refers to the redone complex, so the model saves and loads back with it.
            Mediator.Redo();
            Mediator.Redo();
            Assert.Equal("Redone: Add link 'bike (has) bell'", line.CommandText);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".klm");
            try
            {
                model.Save(file);
                MemoryModel loaded = MemoryModel.Load(file);
                // Resistors come back in the order they were linked.
                Assert.Equal(new[] { "wheel", "bell" }, loaded.FindResistors(loaded.FindComplex("bike"), loaded.FindComplex("has")).Select(i => i.Resistor.Name));
            }
            finally
            {
                File.Delete(file);
            }

            // A new command after an undo drops the redo tail.
            Mediator.Undo();
            Assert.True(Mediator.Do(new AddLinkCommand(new OrgLink(wheel.Actor, wheel.Ingress, Fixture.Complex(model, "door")))));
            Mediator.Redo();
            Assert.Equal("Done: Add link 'bike (has) door'", line.CommandText);
            Assert.Equal(new[] { "wheel", "door" }, model.links.Select(i => i.Resistor.Name));
        }
    }
}
