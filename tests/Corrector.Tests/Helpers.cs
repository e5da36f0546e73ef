/*
 * Builds history files and opens them in a shown Form1 for the tests. History writes sample
 * records and a trailer byte for byte in the record layout, and Inspector reaches Form1's private
 * fields and handlers by reflection and answers the modal dialogs they open. Parallel runs are
 * turned off because Answer scans the application's open forms, so dialogs from tests running at
 * once would mix.
 */
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Corrector.Tests
{
    using System;
    using System.Data;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Writes history files as the station does: 36-byte records, then the 28-byte trailer.
    /// </summary>
    static class History
    {
        // Load order differs from date order, and two stamps come twice.
        public static readonly (DateTime When, uint Dir, float Rain)[] Rows =
        {
            (Utc(1, 10, 0), 4, 1.0f), (Utc(1, 10, 30), 5, 1.5f), (Utc(2, 9, 0), 20, 1.2f),
            (Utc(1, 10, 30), 8, 2.0f), (Utc(3, 12, 0), 15, 2.5f), (Utc(2, 9, 0), 3, 2.4f),
        };

        /// <summary>
        /// Every sample stamp falls in one fixed month and is made as UTC, so expected local values
        /// come from ToLocalTime.
        /// </summary>
        public static DateTime Utc(int day, int hour, int minute)
        {
            return new DateTime(2026, 3, day, hour, minute, 0, DateTimeKind.Utc);
        }

        public static uint Stamp(DateTime utc)
        {
            // Seconds from the epoch of the record timestamp field, truncated to uint, which is
            // how that field is stored.
            return (uint)(utc - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        public static string TempPath(string name)
        {
            // Each call makes a fresh directory, so tests can reuse names such as history.dat
            // without clashing.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        public static void Record(BinaryWriter w, DateTime when, uint dir, float rain)
        {
            // Eight 4-byte fields and two 2-byte humidities make the 36-byte record in
            // CRecord.record order; only the stamp, direction and rain vary.
            w.Write(7u);
            w.Write(Stamp(when));
            w.Write(1013.5f);
            w.Write(10f);
            w.Write(dir);
            w.Write(rain);
            w.Write(21.5f);
            w.Write(5.0f);
            w.Write((ushort)45);
            w.Write((ushort)80);
        }

        /// <summary>Writes Rows to a new file; the trailer holds numOfRows rows (all by default).</summary>
        public static string Write(int numOfRows = -1)
        {
            string path = TempPath("history.dat");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                foreach (var row in Rows)
                    Record(w, row.When, row.Dir, row.Rain);
                // The trailer follows in CRecord.info order: seven 4-byte fields, 28 bytes in all.
                w.Write(11u);
                w.Write(0.5f);
                w.Write(2.0f);
                w.Write(22u);
                // Passing a count other than six lets a test make the trailer disagree with the
                // records.
                w.Write(numOfRows < 0 ? (uint)Rows.Length : (uint)numOfRows);
                w.Write(Stamp(Rows[0].When));
                w.Write(Stamp(Rows[Rows.Length - 1].When));
            }
            return path;
        }
    }

    /// <summary>
    /// The real Form1, shown, with its private parts reached by name.
    /// </summary>
    sealed class Inspector : IDisposable
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        public readonly Form1 Form = new Form1();

        public Inspector(string file = null)
        {
            // The form is shown before any file loads, so its controls are live when the tests
            // read or click them.
            this.Form.Show();
            if (file != null)
                this.Call("LoadFile", file);
        }

        /// <summary>
        /// Get looks through public and non-public instance fields, while Call finds only
        /// non-public methods; an exception thrown inside the method arrives wrapped in
        /// TargetInvocationException.
        /// </summary>
        public T Get<T>(string field) { return (T)typeof(Form1).GetField(field, Private | BindingFlags.Public).GetValue(this.Form); }
        public object Call(string method, params object[] args) { return typeof(Form1).GetMethod(method, Private).Invoke(this.Form, args); }
        public string Label(string name) { return this.Get<Control>(name).Text.Trim(); }
        /// <summary>
        /// PerformClick raises the item's Click event and runs the same handler as a menu click.
        /// </summary>
        public void Click(string item) { this.Get<ToolStripItem>(item).PerformClick(); }
        public DataTable History { get { return this.Get<DataTable>("history"); } }
        public BindingSource Source { get { return this.Get<BindingSource>("source"); } }
        public DataGridView Grid { get { return this.Get<DataGridView>("grid"); } }
        /// <summary>
        /// Maps a displayed row back to its table row through the bound DataRowView, so tests can
        /// compare rows by reference.
        /// </summary>
        public DataRow GridRow(int index) { return ((DataRowView)this.Grid.Rows[index].DataBoundItem).Row; }

        /// <summary>Presses Enter in a text box, through its KeyPress event.</summary>
        public void Enter(string textBox, string text)
        {
            TextBox box = this.Get<TextBox>(textBox);
            box.Text = text;
            // OnKeyPress is protected, so it is invoked by reflection with a carriage return,
            // which acts as the Enter key.
            typeof(Control).GetMethod("OnKeyPress", Private).Invoke(box, new object[] { new KeyPressEventArgs('\r') });
        }

        public void Dispose() { this.Form.Dispose(); }

        /// <summary>
        /// Runs action and closes the first modal window it opens with answer; returns that
        /// window's message, or null when none opened.
        /// </summary>
        public static string Answer(Action action, DialogResult answer = DialogResult.OK)
        {
            string text = null;
            using (var timer = new Timer { Interval = 50 })
            {
                // While action waits inside a modal dialog's message loop, this tick still runs on
                // the UI thread and can find the dialog among the open forms.
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms)
                    {
                        if (f.Modal)
                        {
                            timer.Stop();
                            // Message boxes keep their text in a private msgbox_text field; any
                            // other modal form gives its title instead.
                            FieldInfo message = f.GetType().GetField("msgbox_text", Private);
                            text = message == null ? f.Text : (string)message.GetValue(f);
                            // Setting DialogResult closes the modal form and lets action go on;
                            // because the timer stops first, only the first dialog is answered.
                            f.DialogResult = answer;
                            return;
                        }
                    }
                };
                timer.Start();
                action();
            }
            // Stays null if no modal form appeared before action returned.
            return text;
        }
    }
}
