/*
 * Drives the real Form1 through Inspector: most tests load a file from History.Write, then click
 * menu items, type into boxes or edit the grid, and check labels, grid order and the table.
 * Dialogs are caught and answered by Inspector.Answer, and the text it returns is the message the
 * form showed. The six sample rows load out of date order and repeat two timestamps, so the
 * sorting, date-error and rainfall checks each have cases to find.
 */
namespace Corrector.Tests
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using eWS2300;
    using Xunit;

    /// <summary>
    /// What the program does, through the real Form1, its menu items and handlers.
    /// </summary>
    public class FormTests
    {
        /// <summary>
        /// Formats a UTC instant the way the date labels are expected to show it: converted to
        /// local time, long date then long time.
        /// </summary>
        static string Local(DateTime utc)
        {
            DateTime t = utc.ToLocalTime();
            return t.ToLongDateString() + " " + t.ToLongTimeString();
        }

        [Fact]
        public void OpenShowsRowsByDateTheTrailerAndStatistics()
        {
            using (var app = new Inspector(History.Write()))
            {
                // Date order: 1 March 10:00, 10:30, 10:30, 2 March 09:00, 09:00, 3 March 12:00.
                Assert.Equal(new uint[] { 4, 5, 8, 20, 3, 15 }, Enumerable.Range(0, 6).Select(i => (uint)app.GridRow(i)[4]));

                // lFirst and lLast show the trailer's stamps, which History.Write takes from the
                // first and last rows in load order, not from the earliest and latest rows.
                Assert.Equal(Local(History.Rows[0].When), app.Label("lFirst"));
                Assert.Equal(Local(History.Rows[5].When), app.Label("lLast"));
                Assert.Equal("6", app.Label("lRows"));
                Assert.Equal(0.5f.ToString(), app.Label("lRain1"));
                Assert.Equal("2", app.Label("lRain2"));
                Assert.Equal("11", app.Label("lUnk1"));
                Assert.Equal("22", app.Label("lUnk2"));

                // Days count date changes in load order: 1, 1, 2, 1, 3, 2 March.
                Assert.Equal("5", app.Label("lDays"));
                // Worked numbers: 6 rows over 5 counted days give 1.2 points per day, and 86 400 s
                // / 1.2 = 72 000 s, which is 1 200 minutes, the cycle the next line expects.
                Assert.Equal(1.2f.ToString("0.0"), app.Label("lPointperDay"));
                Assert.Equal("1 data / 72 000.0 s (1 200.0 m)", app.Label("lCycle"));
                // Both rainfall figures are expected to be 2.4, which is the rain of the last row
                // loaded.
                Assert.Equal(2.4f.ToString("0.0"), app.Label("lStatRain"));
                Assert.Equal(2.4f.ToString("0.0"), app.Label("lComputedRain"));
                // Two date errors are expected, one for each timestamp that appears twice (10:30
                // and 09:00).
                Assert.Equal("2", app.Label("ldateError"));
            }
        }

        [Fact]
        public void OpenOfAMissingFileShowsTheErrorAndClearsTheBoxes()
        {
            using (var app = new Inspector(History.Write()))
            {
                // LoadFile reports a missing path in a message box whose text begins with "Error:
                // ", and the summary labels fall back to dashes while the name box is emptied.
                string message = Inspector.Answer(() => app.Call("LoadFile", History.TempPath("missing.dat")));
                Assert.StartsWith("Error: ", message);
                Assert.Equal("-", app.Label("lRows"));
                Assert.Equal("-", app.Label("lDays"));
                Assert.Equal("", app.Label("tbDir"));
            }
        }

        [Fact]
        public void WindDirOutOfRangeIsResetOnTheEditedRowOnly()
        {
            using (var app = new Inspector(History.Write()))
            {
                // Grid row 2 is the file's fourth row (1 March 10:30, WindDir 8).
                DataRow edited = app.GridRow(2);
                // Edits column 4 (WindDir) of grid row 2 through its editing control; EndEdit runs
                // validation, so any message box that validation opens is returned.
                Func<string, string> edit = text =>
                {
                    app.Grid.CurrentCell = app.Grid[4, 2];
                    app.Grid.BeginEdit(true);
                    app.Grid.EditingControl.Text = text;
                    return Inspector.Answer(() => app.Grid.EndEdit());
                };
                // 30 is outside 0..15, so the form shows a warning; the table then holds 0 for
                // that row while every other row keeps its value.
                Assert.Equal("Invalid value. Must be 0..15", edit("30"));

                // Grid row 2 maps to table row 3 because the grid is sorted by date while the
                // table stays in load order.
                Assert.Same(app.History.Rows[3], edited);
                Assert.Equal(new uint[] { 4, 5, 20, 0, 15, 3 }, app.History.Rows.Cast<DataRow>().Select(r => (uint)r[4]));

                // A value inside 0..15 raises no dialog and is stored unchanged.
                Assert.Null(edit("12"));
                Assert.Equal(12u, edited[4]);
            }
        }

        [Fact]
        public void BackupCopiesBesideTheFileAndAsksBeforeOverwriting()
        {
            string path = History.Write();
            string bak = Path.ChangeExtension(path, ".bak");
            using (var app = new Inspector(path))
            {
                // No .bak exists yet, so no question is asked, and the copy matches the file byte
                // for byte.
                Assert.Null(Inspector.Answer(() => app.Click("backupMenu")));
                Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(bak));

                File.WriteAllText(bak, "older");
                // Answering No leaves the existing .bak as it was, and the form is enabled again
                // afterwards.
                Assert.Equal("backup file already exists. Overwrite ?", Inspector.Answer(() => app.Click("backupMenu"), DialogResult.No));
                Assert.Equal("older", File.ReadAllText(bak));
                Assert.True(app.Form.Enabled);
                Inspector.Answer(() => app.Click("backupMenu"), DialogResult.Yes);
                Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(bak));
            }
        }

        [Fact]
        public void SaveAsProposesNewDatAndWritesAFileThatOpensAgain()
        {
            string path = History.Write();
            using (var app = new Inspector(path))
            {
                // Cancelling the save dialog still leaves the proposed name in sfd1, which is the
                // file name with .new.dat in place of its extension; nothing is written.
                Inspector.Answer(() => app.Click("SaveAsMenu"), DialogResult.Cancel);
                string proposed = app.Get<SaveFileDialog>("sfd1").FileName;
                Assert.Equal(Path.ChangeExtension(path, ".new.dat"), proposed);
                Assert.False(File.Exists(proposed));

                CRecord.info info = app.Get<CRecord.info>("info");
                // Writes the form's table and trailer directly, then reopens the result in a
                // second form so its rows and labels can be compared.
                Assert.True(CWriter.write(proposed, app.History, ref info));
                using (var again = new Inspector(proposed))
                {
                    Assert.Equal(app.History.Rows.Cast<DataRow>().Select(r => r.ItemArray), again.History.Rows.Cast<DataRow>().Select(r => r.ItemArray));
                    foreach (string label in new[] { "lFirst", "lLast", "lRows", "lRain2", "lUnk1", "lUnk2" })
                        Assert.Equal(app.Label(label), again.Label(label));
                    // The reopened trailer's rainfall1 is expected to be 2.4 minus 2.0, the last
                    // loaded row's rain less the trailer's rainfall2.
                    Assert.Equal(2.4f - 2.0f, again.Get<CRecord.info>("info").rainfall1);
                }
            }
        }

        [Fact]
        public void ViewBandsStackAndGiveHiddenHeightToTheGrid()
        {
            using (var app = new Inspector())
            {
                Control name = app.Get<Control>("tbDir"), summary = app.Get<Control>("gbSummary"), stats = app.Get<Control>("gbStats"), grid = app.Get<Control>("pgrid");
                // freed is the summary box height plus a 4-pixel gap; hiding that box should move
                // the lower bands up by this amount and add it to the grid's height.
                int statsTop = stats.Top, gridTop = grid.Top, gridHeight = grid.Height, freed = summary.Height + 4;

                app.Click("summaryRecordMenu");
                Assert.False(summary.Visible);
                Assert.Equal(statsTop - freed, stats.Top);
                Assert.Equal(gridTop - freed, grid.Top);
                Assert.Equal(gridHeight + freed, grid.Height);

                app.Click("gridOnlyMenu");
                Assert.False(name.Visible || stats.Visible);
                // With only the grid shown, it starts at 27 and grows to keep its previous bottom
                // edge.
                Assert.Equal(27, grid.Top);
                Assert.Equal(gridHeight + gridTop - 27, grid.Height);

                // Hiding the grid as well would leave nothing on view; the form warns and hides it
                // anyway.
                Assert.Equal("Dead zone...\nAren't you a bit too nihilistic ?", Inspector.Answer(() => app.Click("dataGridMenu")));
                Assert.False(grid.Visible);

                app.Click("viewAllMenu");
                Assert.True(name.Visible && summary.Visible && stats.Visible && grid.Visible);
                // View all puts the grid back at its original top and height.
                Assert.Equal(gridTop, grid.Top);
                Assert.Equal(gridHeight, grid.Height);
            }
        }

        [Fact]
        public void ConsolidateRaisesRainDropsToTheRunningMaximum()
        {
            using (var app = new Inspector(History.Write()))
            {
                // Load-order rain 1.0, 1.5, 1.2, 2.0, 2.5, 2.4 becomes its running maximum, so 1.2
                // rises to 1.5 and 2.4 to 2.5, and both rain statistics follow to 2.5.
                app.Click("consolidateRainfallMenu");
                Assert.Equal(new[] { 1.0f, 1.5f, 1.5f, 2.0f, 2.5f, 2.5f }, app.History.Rows.Cast<DataRow>().Select(r => (float)r[5]));
                Assert.Equal(2.5f.ToString("0.0"), app.Label("lStatRain"));
                Assert.Equal(2.5f.ToString("0.0"), app.Label("lComputedRain"));
            }
        }

        [Fact]
        public void DateErrorsAreVisitedSelectedAndRechecked()
        {
            using (var app = new Inspector(History.Write()))
            {
                // View order: 1 March 10:00, 10:30, 10:30, 2 March 09:00, 09:00, 3 March 12:00.
                foreach (int expected in new[] { 1, 3, 3 })
                {
                    // A date error here is a repeated timestamp. In view order the first row of
                    // each pair sits at positions 1 and 3, and because no error follows 3, the
                    // cursor stays there.
                    app.Click("gotoNextDateErrorMenu");
                    Assert.Equal(expected, app.Source.Position);
                }
                app.Click("gotoFirstDateErrorMenu");
                Assert.Equal(1, app.Source.Position);
                app.Click("goToLastDateErrorMenu");
                Assert.Equal(3, app.Source.Position);

                // Selecting errors marks both rows of each repeated stamp, which are positions 1
                // through 4.
                app.Click("selectErrorsInGridMenu");
                Assert.Equal(new[] { false, true, true, true, true, false }, Enumerable.Range(0, 6).Select(i => app.Grid.Rows[i].Selected));

                // Moving the file's fourth row to another day removes the repeated 10:30, so a
                // recheck finds one error.
                app.History.Rows[3][1] = History.Utc(4, 8, 0).ToLocalTime();
                app.Click("recheckDatesMenu");
                Assert.Equal("1", app.Label("ldateError"));
            }
        }

        [Fact]
        public void SearchUnsortAndFilter()
        {
            using (var app = new Inspector(History.Write()))
            {
                // Searching WindDir for 20 moves the cursor to position 3, where that row sits in
                // date order; text that is not a number sends the cursor back to 0.
                app.Get<ComboBox>("cbFields").SelectedItem = "WindDir";
                app.Enter("tbSearch", "20");
                Assert.Equal(3, app.Source.Position);
                // Text that is no number matches no row, as a number that is not there does.
                app.Enter("tbSearch", "north");
                Assert.Equal(0, app.Source.Position);

                // After unsorting, the grid shows rows in table order.
                app.Click("unsortDataMenu");
                Assert.Equal(app.History.Rows.Cast<DataRow>(), Enumerable.Range(0, 6).Select(app.GridRow));

                // Filter text is applied on Enter. Only 20 and 15 exceed 10, shown in table order;
                // blank text removes the filter, and an unparsable expression reports an error and
                // keeps all six rows.
                app.Enter("tbFilter", "WindDir > 10");
                Assert.Equal(new uint[] { 20, 15 }, Enumerable.Range(0, app.Source.Count).Select(i => (uint)app.GridRow(i)[4]));
                app.Enter("tbFilter", " ");
                Assert.Equal(6, app.Source.Count);
                Assert.StartsWith("Error: ", Inspector.Answer(() => app.Enter("tbFilter", "Date > #noon#")));
                Assert.Equal(6, app.Source.Count);
            }
        }

        [Fact]
        public void CursorWindShowsAngleAndCompassPoint()
        {
            using (var app = new Inspector(History.Write()))
            {
                // Direction 5 × 22.5° = 112.50°, which is named ESE.
                app.Source.Position = 1;
                Assert.Equal("112.50° ESE", app.Label("lWind"));
                // 20 names no compass point.
                app.Source.Position = 3;
                // 20 × 22.5° = 450°, which is shown without a name.
                Assert.Equal("450.00°", app.Label("lWind"));
            }
        }

        [Fact]
        public void DeleteRemovesTheCurrentRowAndANewRowFollowsTheTable()
        {
            using (var app = new Inspector(History.Write()))
            {
                // Position 0 is the earliest row by date; deleting removes that same DataRow from
                // the table.
                app.Source.Position = 0;
                DataRow current = ((DataRowView)app.Source.Current).Row;
                app.Click("bindingNavigatorDeleteItem");
                Assert.Equal(5, app.History.Rows.Count);
                Assert.DoesNotContain(current, app.History.Rows.Cast<DataRow>());

                // Raised directly: Mono's own BindingSource.AddNew refuses the row that the handler adds.
                app.History.Rows[4][0] = 9u;
                var e = new AddingNewEventArgs();
                DateTime before = DateTime.Now;
                // The handler is expected to fill e.NewObject and move the cursor onto the new
                // row.
                app.Call("source_AddingNew", app.Source, e);
                var added = (DataRowView)e.NewObject;
                Assert.Same(added, app.Source.Current);
                // Leaving out the date at index 1, the new row carries the 9 set on the last table
                // row, 2.5 as its rain and zeros elsewhere; its date must fall between the two
                // clock reads.
                Assert.Equal(new object[] { 9u, 0f, 0f, 0u, 2.5f, 0f, 0f, (ushort)0, (ushort)0 }, added.Row.ItemArray.Where((v, i) => i != 1));
                Assert.InRange((DateTime)added[1], before, DateTime.Now);
            }
        }

        [Fact]
        public void AboutShowsTheAboutMessage()
        {
            // The About text is read from the modal box that the menu item opens.
            using (var app = new Inspector())
                Assert.StartsWith("HW history inspector V 1.0", Inspector.Answer(() => app.Click("aboutToolStripMenuItem")));
        }
    }
}
