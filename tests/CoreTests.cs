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
            Fixture.Start();
            MainForm form = new MainForm();
            Mediator.MainForm = form;
            Mediator.Model = new MemoryModel("unnamed.klm");
            form.Show();
            try
            {
                Assert.Equal("Ixvetra - unnamed.klm", form.Text);
                SplitContainer split = form.Controls.OfType<SplitContainer>().Single();
                Control left = split.Panel1.Controls[0], right = split.Panel2.Controls[0];
                Assert.IsType<TreePane>(left);
                Assert.IsType<TablePane>(right);
                Assert.StartsWith("Ixvetra - unnamed.klm" + Environment.NewLine + AboutBox.Info, form.ConsoleBox.Text);

                // New [Alt+F5] puts a fresh model on the mediator and in the title.
                Mediator.Model = new MemoryModel("other.klm");
                form.FunctionLine.AltF[4].Call();
                Assert.Equal("unnamed.klm", Mediator.Model.GetName());
                Assert.Equal("Ixvetra - unnamed.klm", form.Text);

                Mediator.Panes.Remove((IMediable)left);
                Mediator.Panes.Remove((IMediable)right);
            }
            finally
            {
                form.Dispose();
                Mediator.MainForm = null;
            }
        }

        [Fact]
        public void SavedModelLoadsBackWithComplexesAndLinks()
        {
            MemoryModel model = Fixture.Start();
            Fixture.Link(model, "dog", "has", "tail");
            model.ModifyComplex(model.FindComplex("dog"), null, "an animal", new byte[] { 1, 2, 3 });
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".klm");
            try
            {
                model.Save(file);
                MemoryModel loaded = MemoryModel.Load(file);
                Mediator.Model = loaded;

                Assert.Equal("Ixvetra - " + Path.GetFileName(file), Mediator.MainForm.Text);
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
                File.WriteAllText(file, "<Ixvetra><Other/></Ixvetra>");
                Assert.Equal("File has not model.", Assert.Throws<Exception>(() => MemoryModel.Load(file)).Message);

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
        public void UndoAndRedoOfAnAddedLink()
        {
            MemoryModel model = Fixture.Start();
            OrgLink link = new OrgLink(Fixture.Complex(model, "car"), Fixture.Complex(model, "has"), Fixture.Complex(model, "wheel"));
            CommandLine line = Mediator.MainForm.CommandLine;

            Assert.True(Mediator.Do(new AddLinkCommand(link)));
            Assert.Equal("Done: Add link 'car (has) wheel'", line.CommandText);
            Assert.Single(model.links);

            Mediator.Undo();
            Assert.Equal("Undone: Add link 'car (has) wheel'", line.CommandText);
            Assert.Empty(model.links);

            Mediator.Redo();
            Assert.Equal("Redone: Add link 'car (has) wheel'", line.CommandText);
            Assert.Single(model.links);

            // A new command after an undo drops the redo tail.
            Mediator.Undo();
            OrgLink other = new OrgLink(link.Actor, link.Ingress, Fixture.Complex(model, "door"));
            Assert.True(Mediator.Do(new AddLinkCommand(other)));
            Mediator.Redo();
            Assert.Equal("Done: Add link 'car (has) door'", line.CommandText);
            Assert.Equal(new[] { "door" }, model.links.Select(i => i.Resistor.Name));
        }
    }
}
