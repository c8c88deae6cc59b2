using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Ixvetra.Tests
{
    public class TableTests
    {
        /// <summary>
        /// car and bike are vehicles, wheel and door parts; car has both, bike only a wheel.
        /// </summary>
        static MemoryModel Vehicles()
        {
            MemoryModel model = Fixture.Start();
            Fixture.Link(model, "car", "is", "vehicle");
            Fixture.Link(model, "bike", "is", "vehicle");
            Fixture.Link(model, "wheel", "is", "part");
            Fixture.Link(model, "door", "is", "part");
            Fixture.Link(model, "car", "has", "wheel");
            Fixture.Link(model, "car", "has", "door");
            Fixture.Link(model, "bike", "has", "wheel");
            return model;
        }

        /// <summary>
        /// Types the table, column, row and cell queries and Enter; returns the grid.
        /// </summary>
        static DataGridView Query(TablePane pane, string table, string columns, string rows, string cell)
        {
            TextBox[] boxes = pane.Controls.OfType<TextBox>().ToArray();
            boxes[0].Text = table;
            boxes[1].Text = columns;
            boxes[2].Text = rows;
            boxes[3].Text = cell;
            Fixture.Key(boxes[3], Keys.Enter);
            return Grid(pane);
        }

        static DataGridView Grid(TablePane pane)
        {
            return pane.Controls.OfType<DataGridView>().Single();
        }

        /// <summary>
        /// The grid as text: the corner and column headers, then each row header and its cells.
        /// </summary>
        static string[] Shown(DataGridView grid)
        {
            return new[] { grid.TopLeftHeaderCell.Value + ": " + string.Join(" | ", grid.Columns.Cast<DataGridViewColumn>().Select(i => i.HeaderText)) }
                .Concat(grid.Rows.Cast<DataGridViewRow>().Select(r => r.HeaderCell.Value + ": " + string.Join(" | ", r.Cells.Cast<DataGridViewCell>().Select(i => i.FormattedValue))))
                .ToArray();
        }

        static bool Linked(MemoryModel model, string actor, string ingress, string resistor)
        {
            return model.links.Any(i => i.Actor.Name == actor && i.Ingress.Name == ingress && i.Resistor.Name == resistor);
        }

        [Fact]
        public void QueriesBuildTheGridAndAreRememberedForTheModel()
        {
            Vehicles();
            TablePane pane = Fixture.Add(new TablePane());
            DataGridView grid = Query(pane, "vehicle", "(is) part", "(is) @0", "@2 () @1");
            string[] expected = { "vehicle: wheel | door", "car: has | has", "bike: has | " };
            Assert.Equal(expected, Shown(grid));

            // A new Table pane on the same model opens with the same queries and grid.
            Assert.Equal(expected, Shown(Grid(Fixture.Add(new TablePane()))));
        }

        [Fact]
        public void EditingACellAddsAndRemovesThoseLinksUndoably()
        {
            MemoryModel model = Vehicles();
            Fixture.Complex(model, "likes");
            Fixture.Link(model, "bike", "needs", "wheel");
            TablePane pane = Fixture.Add(new TablePane());
            DataGridView grid = Query(pane, "vehicle", "(is) part", "(is) @0", "@2 () @1");
            Assert.Equal("has, needs", grid[0, 1].FormattedValue);

            // "likes" is added, "has" dropped, "needs" kept, and a name of no complex left out.
            grid.CurrentCell = grid[0, 1];
            grid.BeginEdit(false);
            grid.EditingControl.Text = "needs, likes, nosuch";
            grid.EndEdit();
            Assert.Equal("needs, likes", grid[0, 1].FormattedValue);
            Assert.True(Linked(model, "bike", "likes", "wheel"));
            Assert.False(Linked(model, "bike", "has", "wheel"));
            Assert.True(Linked(model, "bike", "needs", "wheel"));
            Assert.Equal(8, model.links.Count);

            Mediator.Undo();
            Mediator.Undo();
            Assert.False(Linked(model, "bike", "likes", "wheel"));
            Assert.True(Linked(model, "bike", "has", "wheel"));
            Assert.Equal(8, model.links.Count);
        }

        [Fact]
        public void RemoveUnlinksTheCellAndCopyTakesItsNames()
        {
            MemoryModel model = Vehicles();
            Fixture.Link(model, "car", "needs", "wheel");
            TablePane pane = Fixture.Add(new TablePane());
            DataGridView grid = Query(pane, "vehicle", "(is) part", "(is) @0", "@2 () @1");
            grid.CurrentCell = grid[0, 0];

            Fixture.Key(grid, Keys.Control | Keys.C);
            Assert.Equal("has" + System.Environment.NewLine + "needs" + System.Environment.NewLine, Clipboard.GetText());

            Fixture.Key(grid, Keys.Delete);
            Assert.Equal("", grid[0, 0].FormattedValue);
            // Copy of the empty cell leaves the clipboard as it is.
            Fixture.Key(grid, Keys.Control | Keys.C);
            Assert.Equal("has" + System.Environment.NewLine + "needs" + System.Environment.NewLine, Clipboard.GetText());
            Assert.False(Linked(model, "car", "has", "wheel"));
            Assert.False(Linked(model, "car", "needs", "wheel"));
            Assert.True(Linked(model, "car", "has", "door"));
        }

        [Fact]
        public void AComplexDeletedElsewhereLeavesTheGrid()
        {
            MemoryModel model = Vehicles();
            TablePane pane = Fixture.Add(new TablePane());
            DataGridView grid = Query(pane, "vehicle", "(is) part", "(is) @0", "@2 () @1");
            Mediator.DeleteComplex(model.FindComplex("bike"));
            // The grid is rebuilt once the event is done.
            Application.DoEvents();
            Assert.Equal(new[] { "vehicle: wheel | door", "car: has | has" }, Shown(grid));
        }

        [Fact]
        public void SpaceShowsTheRowComplexInTheOtherPane()
        {
            Vehicles();
            ListPane list = Fixture.Add(new ListPane());
            TablePane pane = Fixture.Add(new TablePane());
            DataGridView grid = Query(pane, "vehicle", "(is) part", "(is) @0", "@2 () @1");
            grid.CurrentCell = grid[1, 1];
            Fixture.Key(grid, Keys.Space);
            Assert.Equal("bike", list.NavBox.Text);
        }

        [Fact]
        public void ParametersRecurseFromTheTableAndOutOfRangeOnesAreNames()
        {
            MemoryModel model = Vehicles();
            Fixture.Link(model, "van", "is", "car");
            Fixture.Link(model, "bike", "likes", "@7");
            TablePane pane = Fixture.Add(new TablePane());

            // With '@' the rows walk down from the table depth first; without it the columns are
            // one flat search. "@7" is past the three arguments, so it names a complex.
            DataGridView grid = Query(pane, "vehicle", "(is) part", "(is) @0", "@2 () @7");
            Assert.Equal(new[] { "vehicle: wheel | door", "car:  | ", "van:  | ", "bike: likes | likes" }, Shown(grid));

            // A cycle of links ends the walk where it comes back to a complex already listed.
            Fixture.Link(model, "vehicle", "is", "van");
            grid = Query(pane, "vehicle", "(is) part", "(is) @0", "@2 () @7");
            Assert.Equal(new[] { "vehicle: wheel | door", "car:  | ", "van:  | ", "vehicle:  | ", "bike: likes | likes" }, Shown(grid));
        }
    }
}
