/*
 * A Windows Forms window loads a history file of timestamped weather readings through
 * eWS2300.CReader into a DataTable, shows the file's summary record and statistics, and lets the
 * user edit, search, filter and save the rows through CWriter. LoadFile builds a fresh table,
 * reads into it, binds it to the BindingSource and grid, then calls ComputeStatistics.
 * ComputeStatistics also fills the list of duplicated timestamps that the date-error menu items
 * walk through, and "Consolidate rainfall" changes the rain column and then reruns it.
 * DisplayBands stacks whichever bands the View menu has checked and gives the leftover height to
 * the grid.
 */
namespace Corrector
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using eWS2300;

    public class Form1 : Form
    {
        /// <summary>
        /// Vertical gap in pixels that DisplayBands leaves between two visible bands.
        /// </summary>
        private const int space = 4;
        /// <summary>
        /// Y position of the first band, just below the 24-pixel-high main menu.
        /// </summary>
        private const int firstLine = 27;
        /// <summary>
        /// Designer heights of the grid panel and the client area, recorded once in the
        /// constructor; DisplayBands measures all later grid heights from them.
        /// </summary>
        private int MinGridHeight = 0;
        private int MinClientHeight = 0;
        /// <summary>
        /// Wind direction names indexed by the 0..15 WindDir value. source_CurrentChanged shows the
        /// member name next to the direction times 22.5 degrees.
        /// </summary>
        private enum WindDirs { N = 0, NNE = 1, NE = 2, ENE = 3, E = 4, ESE = 5, SE = 6, SSE = 7, S = 8, SSO = 9, SO = 10, OSO = 11, O = 12, ONO = 13, NO = 14, NNO = 15 };
        /// <summary>
        /// Path of the loaded file; it is empty until a load succeeds and is reset to empty when
        /// one fails, and the backup command checks that it exists.
        /// </summary>
        private string fileName = string.Empty;
        /// <summary>
        /// Rows read from the file. Methods address columns by position (1 Date, 4 WindDir, 5
        /// AbsRain), so the column order set in formatDataTable must not change.
        /// </summary>
        private DataTable history = new DataTable();
        /// <summary>
        /// Summary record filled by CReader.read and passed back by ref to CWriter.write when
        /// saving.
        /// </summary>
        private CRecord.info info = new CRecord.info();
        /// <summary>
        /// Maps each timestamp to its rain increment over the previous row. Because Dictionary.Add
        /// throws on a key that is already present, it is how repeated timestamps are found.
        /// </summary>
        private Dictionary<DateTime, float> dicRelRain = new Dictionary<DateTime, float>();
        /// <summary>
        /// One entry for every row whose timestamp already appeared on an earlier row; the first
        /// occurrence is not listed.
        /// </summary>
        private List<dateErrorStruct> dateErrors = new List<dateErrorStruct>();
        /// <summary>
        /// Index into dateErrors of the error last jumped to; -1 means none yet, so "next" starts
        /// at the first entry.
        /// </summary>
        private int dateErrorsPt = -1;

        private System.ComponentModel.IContainer components = null;

        private TextBox tbDir;
        private OpenFileDialog opf1;
        private DataGridView grid;
        private GroupBox gbSummary;
        private Label lLast;
        private Label lFirst;
        private Label label2;
        private Label label1;
        private Label lRows;
        private Label label4;
        private Label lRain1;
        private Label label5;
        private MenuStrip MainMenu;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem openMenu;
        private ToolStripMenuItem backupMenu;
        private Label lRain2;
        private Label label3;
        private Label label7;
        private Label label6;
        private Label lUnk2;
        private Label lUnk1;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem summaryRecordMenu;
        private GroupBox gbStats;
        private ToolStripMenuItem statisticsMenu;
        private ToolStripMenuItem historyNameMenu;
        private ToolStripMenuItem dataGridMenu;
        private ToolStripMenuItem viewAllMenu;
        private ToolStripMenuItem gridOnlyMenu;
        private BindingSource source;
        private Panel pgrid;
        private BindingNavigator navigator;
        private ToolStripButton bindingNavigatorAddNewItem;
        private ToolStripLabel bindingNavigatorCountItem;
        private ToolStripButton bindingNavigatorDeleteItem;
        private ToolStripButton bindingNavigatorMoveFirstItem;
        private ToolStripButton bindingNavigatorMovePreviousItem;
        private ToolStripSeparator bindingNavigatorSeparator;
        private ToolStripTextBox bindingNavigatorPositionItem;
        private ToolStripSeparator bindingNavigatorSeparator1;
        private ToolStripButton bindingNavigatorMoveNextItem;
        private ToolStripButton bindingNavigatorMoveLastItem;
        private ToolStripSeparator bindingNavigatorSeparator2;
        private Label label8;
        private Label lDays;
        private Label lPointperDay;
        private Label label9;
        private Label lCycle;
        private Label label10;
        private ToolStripMenuItem SaveAsMenu;
        private SaveFileDialog sfd1;
        private Label lStatRain;
        private Label label11;
        private ToolStripMenuItem dataToolStripMenuItem;
        private ToolStripMenuItem consolidateRainfallMenu;
        private Label lComputedRain;
        private Label label12;
        private Label ldateError;
        private Label label13;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem gotoFirstDateErrorMenu;
        private ToolStripMenuItem gotoNextDateErrorMenu;
        private ToolStripMenuItem goToLastDateErrorMenu;
        private Label lWind;
        private Label label14;
        private ToolStripMenuItem recheckDatesMenu;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem unsortDataMenu;
        private Label label15;
        private Label label16;
        private TextBox tbSearch;
        public ComboBox cbFields;
        public StatusStrip statusStrip1;
        private Label label17;
        private TextBox tbFilter;
        private ToolStripMenuItem selectErrorsInGridMenu;
        private Panel panel1;
        private ToolStripMenuItem aboutToolStripMenuItem;

        /// <summary>
        /// InitializeComponent must come first, because the clear methods and DisplayBands use the
        /// controls it creates.
        /// </summary>
        public Form1()
        {
            this.InitializeComponent();
            this.ClearInfoBox();
            this.ClearStatistics();
            // These are captured before DisplayBands changes pgrid.Height, so each later resize
            // starts from the designer heights and does not accumulate.
            this.MinGridHeight = this.pgrid.Height;
            this.MinClientHeight = this.ClientSize.Height;
            this.DisplayBands();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: creates the controls and wires the grid's CellEndEdit, the menu Click
        /// handlers, the source's CurrentChanged and AddingNew, and the search and filter KeyPress
        /// handlers. The navigator is bound to the source, so its add button goes through
        /// source_AddingNew.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.tbDir = new TextBox();
            this.opf1 = new OpenFileDialog();
            this.grid = new DataGridView();
            this.gbSummary = new GroupBox();
            this.label7 = new Label();
            this.label6 = new Label();
            this.lUnk2 = new Label();
            this.lUnk1 = new Label();
            this.lRain2 = new Label();
            this.label3 = new Label();
            this.lRain1 = new Label();
            this.label5 = new Label();
            this.lRows = new Label();
            this.label4 = new Label();
            this.lLast = new Label();
            this.lFirst = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.MainMenu = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.openMenu = new ToolStripMenuItem();
            this.backupMenu = new ToolStripMenuItem();
            this.SaveAsMenu = new ToolStripMenuItem();
            this.viewToolStripMenuItem = new ToolStripMenuItem();
            this.historyNameMenu = new ToolStripMenuItem();
            this.summaryRecordMenu = new ToolStripMenuItem();
            this.statisticsMenu = new ToolStripMenuItem();
            this.dataGridMenu = new ToolStripMenuItem();
            this.viewAllMenu = new ToolStripMenuItem();
            this.gridOnlyMenu = new ToolStripMenuItem();
            this.dataToolStripMenuItem = new ToolStripMenuItem();
            this.consolidateRainfallMenu = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.gotoFirstDateErrorMenu = new ToolStripMenuItem();
            this.gotoNextDateErrorMenu = new ToolStripMenuItem();
            this.goToLastDateErrorMenu = new ToolStripMenuItem();
            this.selectErrorsInGridMenu = new ToolStripMenuItem();
            this.recheckDatesMenu = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.unsortDataMenu = new ToolStripMenuItem();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.gbStats = new GroupBox();
            this.lWind = new Label();
            this.label14 = new Label();
            this.ldateError = new Label();
            this.label13 = new Label();
            this.lComputedRain = new Label();
            this.label12 = new Label();
            this.lStatRain = new Label();
            this.label11 = new Label();
            this.lCycle = new Label();
            this.label10 = new Label();
            this.lPointperDay = new Label();
            this.label9 = new Label();
            this.lDays = new Label();
            this.label8 = new Label();
            this.statusStrip1 = new StatusStrip();
            this.source = new BindingSource(this.components);
            this.pgrid = new Panel();
            this.panel1 = new Panel();
            this.label15 = new Label();
            this.tbFilter = new TextBox();
            this.cbFields = new ComboBox();
            this.tbSearch = new TextBox();
            this.label16 = new Label();
            this.label17 = new Label();
            this.navigator = new BindingNavigator(this.components);
            this.bindingNavigatorAddNewItem = new ToolStripButton();
            this.bindingNavigatorCountItem = new ToolStripLabel();
            this.bindingNavigatorDeleteItem = new ToolStripButton();
            this.bindingNavigatorMoveFirstItem = new ToolStripButton();
            this.bindingNavigatorMovePreviousItem = new ToolStripButton();
            this.bindingNavigatorSeparator = new ToolStripSeparator();
            this.bindingNavigatorPositionItem = new ToolStripTextBox();
            this.bindingNavigatorSeparator1 = new ToolStripSeparator();
            this.bindingNavigatorMoveNextItem = new ToolStripButton();
            this.bindingNavigatorMoveLastItem = new ToolStripButton();
            this.bindingNavigatorSeparator2 = new ToolStripSeparator();
            this.sfd1 = new SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.gbSummary.SuspendLayout();
            this.MainMenu.SuspendLayout();
            this.gbStats.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.source)).BeginInit();
            this.pgrid.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navigator)).BeginInit();
            this.navigator.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbDir
            // 
            this.tbDir.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbDir.Location = new Point(6, 27);
            this.tbDir.Name = "tbDir";
            this.tbDir.ReadOnly = true;
            this.tbDir.Size = new Size(611, 20);
            this.tbDir.TabIndex = 0;
            // 
            // opf1
            // 
            this.opf1.DefaultExt = "dat";
            this.opf1.Filter = "History|*.dat|All|*.*";
            this.opf1.InitialDirectory = "C:\\HeavyWeather";
            this.opf1.SupportMultiDottedExtensions = true;
            this.opf1.Title = "Open Heavy Weather History";
            // 
            // grid
            // 
            this.grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.Location = new Point(0, 28);
            this.grid.Name = "grid";
            this.grid.Size = new Size(613, 190);
            this.grid.TabIndex = 2;
            this.grid.CellEndEdit += new DataGridViewCellEventHandler(this.grid_CellEndEdit);
            // 
            // gbSummary
            // 
            this.gbSummary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.gbSummary.Controls.Add(this.label7);
            this.gbSummary.Controls.Add(this.label6);
            this.gbSummary.Controls.Add(this.lUnk2);
            this.gbSummary.Controls.Add(this.lUnk1);
            this.gbSummary.Controls.Add(this.lRain2);
            this.gbSummary.Controls.Add(this.label3);
            this.gbSummary.Controls.Add(this.lRain1);
            this.gbSummary.Controls.Add(this.label5);
            this.gbSummary.Controls.Add(this.lRows);
            this.gbSummary.Controls.Add(this.label4);
            this.gbSummary.Controls.Add(this.lLast);
            this.gbSummary.Controls.Add(this.lFirst);
            this.gbSummary.Controls.Add(this.label2);
            this.gbSummary.Controls.Add(this.label1);
            this.gbSummary.Location = new Point(6, 50);
            this.gbSummary.Name = "gbSummary";
            this.gbSummary.Size = new Size(611, 80);
            this.gbSummary.TabIndex = 4;
            this.gbSummary.TabStop = false;
            this.gbSummary.Text = "Summary record";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(267, 61);
            this.label7.Name = "label7";
            this.label7.Size = new Size(59, 13);
            this.label7.TabIndex = 13;
            this.label7.Text = "Unknown2";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(267, 48);
            this.label6.Name = "label6";
            this.label6.Size = new Size(59, 13);
            this.label6.TabIndex = 12;
            this.label6.Text = "Unknown1";
            // 
            // lUnk2
            // 
            this.lUnk2.AutoSize = true;
            this.lUnk2.ForeColor = Color.FromArgb(128, 64, 64);
            this.lUnk2.Location = new Point(326, 61);
            this.lUnk2.Name = "lUnk2";
            this.lUnk2.Size = new Size(10, 13);
            this.lUnk2.TabIndex = 11;
            this.lUnk2.Text = "-";
            // 
            // lUnk1
            // 
            this.lUnk1.AutoSize = true;
            this.lUnk1.ForeColor = Color.FromArgb(128, 64, 64);
            this.lUnk1.Location = new Point(326, 48);
            this.lUnk1.Name = "lUnk1";
            this.lUnk1.Size = new Size(10, 13);
            this.lUnk1.TabIndex = 10;
            this.lUnk1.Text = "-";
            // 
            // lRain2
            // 
            this.lRain2.AutoSize = true;
            this.lRain2.ForeColor = Color.FromArgb(128, 64, 64);
            this.lRain2.Location = new Point(64, 61);
            this.lRain2.Name = "lRain2";
            this.lRain2.Size = new Size(10, 13);
            this.lRain2.TabIndex = 9;
            this.lRain2.Text = "-";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(7, 61);
            this.label3.Name = "label3";
            this.label3.Size = new Size(29, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "Rain";
            // 
            // lRain1
            // 
            this.lRain1.AutoSize = true;
            this.lRain1.ForeColor = Color.FromArgb(128, 64, 64);
            this.lRain1.Location = new Point(64, 48);
            this.lRain1.Name = "lRain1";
            this.lRain1.Size = new Size(10, 13);
            this.lRain1.TabIndex = 7;
            this.lRain1.Text = "-";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(7, 48);
            this.label5.Name = "label5";
            this.label5.Size = new Size(51, 13);
            this.label5.TabIndex = 6;
            this.label5.Text = "Total rain";
            // 
            // lRows
            // 
            this.lRows.AutoSize = true;
            this.lRows.ForeColor = Color.FromArgb(128, 64, 64);
            this.lRows.Location = new Point(326, 16);
            this.lRows.Name = "lRows";
            this.lRows.Size = new Size(10, 13);
            this.lRows.TabIndex = 5;
            this.lRows.Text = "-";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(267, 16);
            this.label4.Name = "label4";
            this.label4.Size = new Size(34, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Rows";
            // 
            // lLast
            // 
            this.lLast.AutoSize = true;
            this.lLast.ForeColor = Color.FromArgb(128, 64, 64);
            this.lLast.Location = new Point(64, 29);
            this.lLast.Name = "lLast";
            this.lLast.Size = new Size(10, 13);
            this.lLast.TabIndex = 3;
            this.lLast.Text = "-";
            // 
            // lFirst
            // 
            this.lFirst.AutoSize = true;
            this.lFirst.ForeColor = Color.FromArgb(128, 64, 64);
            this.lFirst.Location = new Point(64, 16);
            this.lFirst.Name = "lFirst";
            this.lFirst.Size = new Size(10, 13);
            this.lFirst.TabIndex = 2;
            this.lFirst.Text = "-";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(7, 29);
            this.label2.Name = "label2";
            this.label2.Size = new Size(27, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Last";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(7, 16);
            this.label1.Name = "label1";
            this.label1.Size = new Size(26, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "First";
            // 
            // MainMenu
            // 
            this.MainMenu.Items.AddRange(new ToolStripItem[] {
                this.fileToolStripMenuItem,
                this.viewToolStripMenuItem,
                this.dataToolStripMenuItem,
                this.aboutToolStripMenuItem});
            this.MainMenu.Location = new Point(0, 0);
            this.MainMenu.Name = "MainMenu";
            this.MainMenu.Size = new Size(622, 24);
            this.MainMenu.TabIndex = 6;
            this.MainMenu.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.openMenu,
                this.backupMenu,
                this.SaveAsMenu});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new Size(35, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // openMenu
            // 
            this.openMenu.Name = "openMenu";
            this.openMenu.ShortcutKeys = Keys.Control | Keys.O;
            this.openMenu.Size = new Size(161, 22);
            this.openMenu.Text = "&Open";
            this.openMenu.Click += new EventHandler(this.btnDir_Click);
            // 
            // backupMenu
            // 
            this.backupMenu.Name = "backupMenu";
            this.backupMenu.ShortcutKeys = Keys.Control | Keys.B;
            this.backupMenu.Size = new Size(161, 22);
            this.backupMenu.Text = "&Backup";
            this.backupMenu.Click += new EventHandler(this.btnBackup_Click);
            // 
            // SaveAsMenu
            // 
            this.SaveAsMenu.Name = "SaveAsMenu";
            this.SaveAsMenu.ShortcutKeys = Keys.Control | Keys.S;
            this.SaveAsMenu.Size = new Size(161, 22);
            this.SaveAsMenu.Text = "&Save as";
            this.SaveAsMenu.Click += new EventHandler(this.SaveAsMenu_Click);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.Checked = true;
            this.viewToolStripMenuItem.CheckOnClick = true;
            this.viewToolStripMenuItem.CheckState = CheckState.Checked;
            this.viewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.historyNameMenu,
                this.summaryRecordMenu,
                this.statisticsMenu,
                this.dataGridMenu,
                this.viewAllMenu,
                this.gridOnlyMenu});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.H;
            this.viewToolStripMenuItem.Size = new Size(41, 20);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // historyNameMenu
            // 
            this.historyNameMenu.Checked = true;
            this.historyNameMenu.CheckOnClick = true;
            this.historyNameMenu.CheckState = CheckState.Checked;
            this.historyNameMenu.Name = "historyNameMenu";
            this.historyNameMenu.ShortcutKeys = Keys.Control | Keys.H;
            this.historyNameMenu.Size = new Size(202, 22);
            this.historyNameMenu.Text = "&History name";
            this.historyNameMenu.Click += new EventHandler(this.ViewMenuItem_CheckedChanged);
            // 
            // summaryRecordMenu
            // 
            this.summaryRecordMenu.Checked = true;
            this.summaryRecordMenu.CheckOnClick = true;
            this.summaryRecordMenu.CheckState = CheckState.Checked;
            this.summaryRecordMenu.Name = "summaryRecordMenu";
            this.summaryRecordMenu.ShortcutKeys = Keys.Control | Keys.U;
            this.summaryRecordMenu.Size = new Size(202, 22);
            this.summaryRecordMenu.Text = "S&ummary record";
            this.summaryRecordMenu.Click += new EventHandler(this.ViewMenuItem_CheckedChanged);
            // 
            // statisticsMenu
            // 
            this.statisticsMenu.Checked = true;
            this.statisticsMenu.CheckOnClick = true;
            this.statisticsMenu.CheckState = CheckState.Checked;
            this.statisticsMenu.Name = "statisticsMenu";
            this.statisticsMenu.ShortcutKeys = Keys.Control | Keys.T;
            this.statisticsMenu.Size = new Size(202, 22);
            this.statisticsMenu.Text = "S&tatistics";
            this.statisticsMenu.Click += new EventHandler(this.ViewMenuItem_CheckedChanged);
            // 
            // dataGridMenu
            // 
            this.dataGridMenu.Checked = true;
            this.dataGridMenu.CheckOnClick = true;
            this.dataGridMenu.CheckState = CheckState.Checked;
            this.dataGridMenu.Name = "dataGridMenu";
            this.dataGridMenu.ShortcutKeys = Keys.Control | Keys.D;
            this.dataGridMenu.Size = new Size(202, 22);
            this.dataGridMenu.Text = "&Data grid";
            this.dataGridMenu.Click += new EventHandler(this.ViewMenuItem_CheckedChanged);
            // 
            // viewAllMenu
            // 
            this.viewAllMenu.Name = "viewAllMenu";
            this.viewAllMenu.ShortcutKeys = Keys.Control | Keys.V;
            this.viewAllMenu.Size = new Size(202, 22);
            this.viewAllMenu.Text = "&View all";
            this.viewAllMenu.Click += new EventHandler(this.viewAllMenu_Click);
            // 
            // gridOnlyMenu
            // 
            this.gridOnlyMenu.Name = "gridOnlyMenu";
            this.gridOnlyMenu.ShortcutKeys = Keys.Control | Keys.G;
            this.gridOnlyMenu.Size = new Size(202, 22);
            this.gridOnlyMenu.Text = "&Grid only";
            this.gridOnlyMenu.Click += new EventHandler(this.gridOnlyMenu_Click);
            // 
            // dataToolStripMenuItem
            // 
            this.dataToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.consolidateRainfallMenu,
                this.toolStripMenuItem1,
                this.gotoFirstDateErrorMenu,
                this.gotoNextDateErrorMenu,
                this.goToLastDateErrorMenu,
                this.selectErrorsInGridMenu,
                this.recheckDatesMenu,
                this.toolStripMenuItem2,
                this.unsortDataMenu});
            this.dataToolStripMenuItem.Name = "dataToolStripMenuItem";
            this.dataToolStripMenuItem.Size = new Size(42, 20);
            this.dataToolStripMenuItem.Text = "&Data";
            // 
            // consolidateRainfallMenu
            // 
            this.consolidateRainfallMenu.Name = "consolidateRainfallMenu";
            this.consolidateRainfallMenu.Size = new Size(227, 22);
            this.consolidateRainfallMenu.Text = "&Consolidate rainfall";
            this.consolidateRainfallMenu.Click += new EventHandler(this.consolidateRainfallMenu_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new Size(224, 6);
            // 
            // gotoFirstDateErrorMenu
            // 
            this.gotoFirstDateErrorMenu.Name = "gotoFirstDateErrorMenu";
            this.gotoFirstDateErrorMenu.ShortcutKeys = Keys.Control | Keys.F;
            this.gotoFirstDateErrorMenu.Size = new Size(227, 22);
            this.gotoFirstDateErrorMenu.Text = "Go to &first date error";
            this.gotoFirstDateErrorMenu.Click += new EventHandler(this.gotoFirstDateErrorMenu_Click);
            // 
            // gotoNextDateErrorMenu
            // 
            this.gotoNextDateErrorMenu.Name = "gotoNextDateErrorMenu";
            this.gotoNextDateErrorMenu.ShortcutKeys = Keys.Control | Keys.N;
            this.gotoNextDateErrorMenu.Size = new Size(227, 22);
            this.gotoNextDateErrorMenu.Text = "Go to &next date error";
            this.gotoNextDateErrorMenu.Click += new EventHandler(this.gotoNextDateErrorMenu_Click);
            // 
            // goToLastDateErrorMenu
            // 
            this.goToLastDateErrorMenu.Name = "goToLastDateErrorMenu";
            this.goToLastDateErrorMenu.ShortcutKeys = Keys.Control | Keys.L;
            this.goToLastDateErrorMenu.Size = new Size(227, 22);
            this.goToLastDateErrorMenu.Text = "Go to &last date error";
            this.goToLastDateErrorMenu.Click += new EventHandler(this.goToLastDateErrorMenu_Click);
            // 
            // selectErrorsInGridMenu
            // 
            this.selectErrorsInGridMenu.Name = "selectErrorsInGridMenu";
            this.selectErrorsInGridMenu.Size = new Size(227, 22);
            this.selectErrorsInGridMenu.Text = "Select errors in grid";
            this.selectErrorsInGridMenu.Click += new EventHandler(this.selectErrorsInGridMenu_Click);
            // 
            // recheckDatesMenu
            // 
            this.recheckDatesMenu.Name = "recheckDatesMenu";
            this.recheckDatesMenu.Size = new Size(227, 22);
            this.recheckDatesMenu.Text = "Re-check Dates";
            this.recheckDatesMenu.Click += new EventHandler(this.recheckDatesMenu_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new Size(224, 6);
            // 
            // unsortDataMenu
            // 
            this.unsortDataMenu.Name = "unsortDataMenu";
            this.unsortDataMenu.Size = new Size(227, 22);
            this.unsortDataMenu.Text = "Unsort data";
            this.unsortDataMenu.Click += new EventHandler(this.unsortDataMenu_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new Size(48, 20);
            this.aboutToolStripMenuItem.Text = "&About";
            this.aboutToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // gbStats
            // 
            this.gbStats.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.gbStats.Controls.Add(this.lWind);
            this.gbStats.Controls.Add(this.label14);
            this.gbStats.Controls.Add(this.ldateError);
            this.gbStats.Controls.Add(this.label13);
            this.gbStats.Controls.Add(this.lComputedRain);
            this.gbStats.Controls.Add(this.label12);
            this.gbStats.Controls.Add(this.lStatRain);
            this.gbStats.Controls.Add(this.label11);
            this.gbStats.Controls.Add(this.lCycle);
            this.gbStats.Controls.Add(this.label10);
            this.gbStats.Controls.Add(this.lPointperDay);
            this.gbStats.Controls.Add(this.label9);
            this.gbStats.Controls.Add(this.lDays);
            this.gbStats.Controls.Add(this.label8);
            this.gbStats.Location = new Point(6, 133);
            this.gbStats.Name = "gbStats";
            this.gbStats.Size = new Size(611, 61);
            this.gbStats.TabIndex = 7;
            this.gbStats.TabStop = false;
            this.gbStats.Text = "Statistics";
            // 
            // lWind
            // 
            this.lWind.AutoSize = true;
            this.lWind.ForeColor = Color.FromArgb(128, 64, 64);
            this.lWind.Location = new Point(478, 42);
            this.lWind.Name = "lWind";
            this.lWind.Size = new Size(10, 13);
            this.lWind.TabIndex = 13;
            this.lWind.Text = "-";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new Point(410, 42);
            this.label14.Name = "label14";
            this.label14.Size = new Size(62, 13);
            this.label14.TabIndex = 12;
            this.label14.Text = "Cursor wind";
            // 
            // ldateError
            // 
            this.ldateError.AutoSize = true;
            this.ldateError.ForeColor = Color.Red;
            this.ldateError.Location = new Point(326, 42);
            this.ldateError.Name = "ldateError";
            this.ldateError.Size = new Size(10, 13);
            this.ldateError.TabIndex = 11;
            this.ldateError.Text = "-";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(267, 42);
            this.label13.Name = "label13";
            this.label13.Size = new Size(59, 13);
            this.label13.TabIndex = 10;
            this.label13.Text = "Date errors";
            // 
            // lComputedRain
            // 
            this.lComputedRain.AutoSize = true;
            this.lComputedRain.ForeColor = Color.FromArgb(192, 64, 0);
            this.lComputedRain.Location = new Point(326, 29);
            this.lComputedRain.Name = "lComputedRain";
            this.lComputedRain.Size = new Size(10, 13);
            this.lComputedRain.TabIndex = 9;
            this.lComputedRain.Text = "-";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new Point(267, 29);
            this.label12.Name = "label12";
            this.label12.Size = new Size(59, 13);
            this.label12.TabIndex = 8;
            this.label12.Text = "Comp.Rain";
            // 
            // lStatRain
            // 
            this.lStatRain.AutoSize = true;
            this.lStatRain.ForeColor = Color.FromArgb(128, 64, 64);
            this.lStatRain.Location = new Point(326, 16);
            this.lStatRain.Name = "lStatRain";
            this.lStatRain.Size = new Size(10, 13);
            this.lStatRain.TabIndex = 7;
            this.lStatRain.Text = "-";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(267, 16);
            this.label11.Name = "label11";
            this.label11.Size = new Size(51, 13);
            this.label11.TabIndex = 6;
            this.label11.Text = "Total rain";
            // 
            // lCycle
            // 
            this.lCycle.AutoSize = true;
            this.lCycle.ForeColor = Color.FromArgb(128, 64, 64);
            this.lCycle.Location = new Point(64, 42);
            this.lCycle.Name = "lCycle";
            this.lCycle.Size = new Size(10, 13);
            this.lCycle.TabIndex = 5;
            this.lCycle.Text = "-";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(7, 42);
            this.label10.Name = "label10";
            this.label10.Size = new Size(33, 13);
            this.label10.TabIndex = 4;
            this.label10.Text = "Cycle";
            // 
            // lPointperDay
            // 
            this.lPointperDay.AutoSize = true;
            this.lPointperDay.ForeColor = Color.FromArgb(128, 64, 64);
            this.lPointperDay.Location = new Point(64, 29);
            this.lPointperDay.Name = "lPointperDay";
            this.lPointperDay.Size = new Size(10, 13);
            this.lPointperDay.TabIndex = 3;
            this.lPointperDay.Text = "-";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(7, 29);
            this.label9.Name = "label9";
            this.label9.Size = new Size(52, 13);
            this.label9.TabIndex = 2;
            this.label9.Text = "Data/day";
            // 
            // lDays
            // 
            this.lDays.AutoSize = true;
            this.lDays.ForeColor = Color.FromArgb(128, 64, 64);
            this.lDays.Location = new Point(64, 16);
            this.lDays.Name = "lDays";
            this.lDays.Size = new Size(10, 13);
            this.lDays.TabIndex = 1;
            this.lDays.Text = "-";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(7, 16);
            this.label8.Name = "label8";
            this.label8.Size = new Size(31, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "Days";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Location = new Point(0, 450);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(622, 22);
            this.statusStrip1.TabIndex = 8;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // source
            // 
            this.source.CurrentChanged += new EventHandler(this.source_CurrentChanged);
            this.source.AddingNew += new AddingNewEventHandler(this.source_AddingNew);
            // 
            // pgrid
            // 
            this.pgrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pgrid.Controls.Add(this.panel1);
            this.pgrid.Controls.Add(this.navigator);
            this.pgrid.Controls.Add(this.grid);
            this.pgrid.Location = new Point(4, 200);
            this.pgrid.Name = "pgrid";
            this.pgrid.Size = new Size(613, 247);
            this.pgrid.TabIndex = 9;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label15);
            this.panel1.Controls.Add(this.tbFilter);
            this.panel1.Controls.Add(this.cbFields);
            this.panel1.Controls.Add(this.tbSearch);
            this.panel1.Controls.Add(this.label16);
            this.panel1.Controls.Add(this.label17);
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Location = new Point(0, 220);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(613, 27);
            this.panel1.TabIndex = 15;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label15.Location = new Point(3, 6);
            this.label15.Name = "label15";
            this.label15.Size = new Size(51, 13);
            this.label15.TabIndex = 11;
            this.label15.Text = "Search in";
            // 
            // tbFilter
            // 
            this.tbFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tbFilter.Location = new Point(391, 4);
            this.tbFilter.Name = "tbFilter";
            this.tbFilter.Size = new Size(217, 18);
            this.tbFilter.TabIndex = 13;
            this.tbFilter.KeyPress += new KeyPressEventHandler(this.tbFilter_KeyPress);
            // 
            // cbFields
            // 
            this.cbFields.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFields.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.cbFields.FormattingEnabled = true;
            this.cbFields.Location = new Point(60, 3);
            this.cbFields.Name = "cbFields";
            this.cbFields.Size = new Size(135, 20);
            this.cbFields.TabIndex = 10;
            // 
            // tbSearch
            // 
            this.tbSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.tbSearch.Location = new Point(222, 4);
            this.tbSearch.Name = "tbSearch";
            this.tbSearch.Size = new Size(100, 18);
            this.tbSearch.TabIndex = 13;
            this.tbSearch.KeyPress += new KeyPressEventHandler(this.tbSearch_KeyPress);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label16.Location = new Point(202, 6);
            this.label16.Name = "label16";
            this.label16.Size = new Size(19, 13);
            this.label16.TabIndex = 12;
            this.label16.Text = "for";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.label17.Location = new Point(341, 6);
            this.label17.Name = "label17";
            this.label17.Size = new Size(44, 13);
            this.label17.TabIndex = 12;
            this.label17.Text = "Filter on";
            // 
            // navigator
            // 
            this.navigator.AddNewItem = this.bindingNavigatorAddNewItem;
            this.navigator.BindingSource = this.source;
            this.navigator.CountItem = this.bindingNavigatorCountItem;
            this.navigator.CountItemFormat = "of {0}";
            this.navigator.DeleteItem = this.bindingNavigatorDeleteItem;
            this.navigator.Items.AddRange(new ToolStripItem[] {
                this.bindingNavigatorMoveFirstItem,
                this.bindingNavigatorMovePreviousItem,
                this.bindingNavigatorSeparator,
                this.bindingNavigatorPositionItem,
                this.bindingNavigatorCountItem,
                this.bindingNavigatorSeparator1,
                this.bindingNavigatorMoveNextItem,
                this.bindingNavigatorMoveLastItem,
                this.bindingNavigatorSeparator2,
                this.bindingNavigatorAddNewItem,
                this.bindingNavigatorDeleteItem});
            this.navigator.Location = new Point(0, 0);
            this.navigator.MoveFirstItem = this.bindingNavigatorMoveFirstItem;
            this.navigator.MoveLastItem = this.bindingNavigatorMoveLastItem;
            this.navigator.MoveNextItem = this.bindingNavigatorMoveNextItem;
            this.navigator.MovePreviousItem = this.bindingNavigatorMovePreviousItem;
            this.navigator.Name = "navigator";
            this.navigator.PositionItem = this.bindingNavigatorPositionItem;
            this.navigator.Size = new Size(613, 25);
            this.navigator.TabIndex = 3;
            this.navigator.Text = "bindingNavigator1";
            // 
            // bindingNavigatorAddNewItem
            // 
            this.bindingNavigatorAddNewItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorAddNewItem.Image = ((Image)(resources.GetObject("bindingNavigatorAddNewItem.Image")));
            this.bindingNavigatorAddNewItem.Name = "bindingNavigatorAddNewItem";
            this.bindingNavigatorAddNewItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorAddNewItem.Size = new Size(23, 22);
            this.bindingNavigatorAddNewItem.Text = "Ajouter nouveau";
            // 
            // bindingNavigatorCountItem
            // 
            this.bindingNavigatorCountItem.Name = "bindingNavigatorCountItem";
            this.bindingNavigatorCountItem.Size = new Size(36, 22);
            this.bindingNavigatorCountItem.Text = "of {0}";
            this.bindingNavigatorCountItem.ToolTipText = "Nombre total d'éléments";
            // 
            // bindingNavigatorDeleteItem
            // 
            this.bindingNavigatorDeleteItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorDeleteItem.Image = ((Image)(resources.GetObject("bindingNavigatorDeleteItem.Image")));
            this.bindingNavigatorDeleteItem.Name = "bindingNavigatorDeleteItem";
            this.bindingNavigatorDeleteItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorDeleteItem.Size = new Size(23, 22);
            this.bindingNavigatorDeleteItem.Text = "Supprimer";
            // 
            // bindingNavigatorMoveFirstItem
            // 
            this.bindingNavigatorMoveFirstItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveFirstItem.Image = ((Image)(resources.GetObject("bindingNavigatorMoveFirstItem.Image")));
            this.bindingNavigatorMoveFirstItem.Name = "bindingNavigatorMoveFirstItem";
            this.bindingNavigatorMoveFirstItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveFirstItem.Size = new Size(23, 22);
            this.bindingNavigatorMoveFirstItem.Text = "Placer en premier";
            // 
            // bindingNavigatorMovePreviousItem
            // 
            this.bindingNavigatorMovePreviousItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMovePreviousItem.Image = ((Image)(resources.GetObject("bindingNavigatorMovePreviousItem.Image")));
            this.bindingNavigatorMovePreviousItem.Name = "bindingNavigatorMovePreviousItem";
            this.bindingNavigatorMovePreviousItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMovePreviousItem.Size = new Size(23, 22);
            this.bindingNavigatorMovePreviousItem.Text = "Déplacer vers le haut";
            // 
            // bindingNavigatorSeparator
            // 
            this.bindingNavigatorSeparator.Name = "bindingNavigatorSeparator";
            this.bindingNavigatorSeparator.Size = new Size(6, 25);
            // 
            // bindingNavigatorPositionItem
            // 
            this.bindingNavigatorPositionItem.AccessibleName = "Position";
            this.bindingNavigatorPositionItem.AutoSize = false;
            this.bindingNavigatorPositionItem.Name = "bindingNavigatorPositionItem";
            this.bindingNavigatorPositionItem.Size = new Size(50, 21);
            this.bindingNavigatorPositionItem.Text = "0";
            this.bindingNavigatorPositionItem.ToolTipText = "Position actuelle";
            // 
            // bindingNavigatorSeparator1
            // 
            this.bindingNavigatorSeparator1.Name = "bindingNavigatorSeparator1";
            this.bindingNavigatorSeparator1.Size = new Size(6, 25);
            // 
            // bindingNavigatorMoveNextItem
            // 
            this.bindingNavigatorMoveNextItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveNextItem.Image = ((Image)(resources.GetObject("bindingNavigatorMoveNextItem.Image")));
            this.bindingNavigatorMoveNextItem.Name = "bindingNavigatorMoveNextItem";
            this.bindingNavigatorMoveNextItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveNextItem.Size = new Size(23, 22);
            this.bindingNavigatorMoveNextItem.Text = "Déplacer vers le bas";
            // 
            // bindingNavigatorMoveLastItem
            // 
            this.bindingNavigatorMoveLastItem.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.bindingNavigatorMoveLastItem.Image = ((Image)(resources.GetObject("bindingNavigatorMoveLastItem.Image")));
            this.bindingNavigatorMoveLastItem.Name = "bindingNavigatorMoveLastItem";
            this.bindingNavigatorMoveLastItem.RightToLeftAutoMirrorImage = true;
            this.bindingNavigatorMoveLastItem.Size = new Size(23, 22);
            this.bindingNavigatorMoveLastItem.Text = "Placer en dernier";
            // 
            // bindingNavigatorSeparator2
            // 
            this.bindingNavigatorSeparator2.Name = "bindingNavigatorSeparator2";
            this.bindingNavigatorSeparator2.Size = new Size(6, 25);
            // 
            // sfd1
            // 
            this.sfd1.DefaultExt = "dat";
            this.sfd1.Filter = "History|*.dat|All|*.*";
            this.sfd1.InitialDirectory = "C:\\HeavyWeather";
            this.sfd1.SupportMultiDottedExtensions = true;
            this.sfd1.Title = "Save Heavy Wheater History";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(622, 472);
            this.Controls.Add(this.pgrid);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.gbStats);
            this.Controls.Add(this.gbSummary);
            this.Controls.Add(this.tbDir);
            this.Controls.Add(this.MainMenu);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.MainMenu;
            this.Name = "Form1";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "History Inspector";
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.gbSummary.ResumeLayout(false);
            this.gbSummary.PerformLayout();
            this.MainMenu.ResumeLayout(false);
            this.MainMenu.PerformLayout();
            this.gbStats.ResumeLayout(false);
            this.gbStats.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.source)).EndInit();
            this.pgrid.ResumeLayout(false);
            this.pgrid.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navigator)).EndInit();
            this.navigator.ResumeLayout(false);
            this.navigator.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Records a row whose timestamp is a duplicate: its index in table (file) order, the stamp
        /// and the row itself.
        /// </summary>
        private struct dateErrorStruct 
        {
            public int RowIndex;
            public DateTime Stamp;
            public DataRow Row;
            public dateErrorStruct(int rowIndex, DateTime stamp, DataRow row)
            {
                RowIndex = rowIndex;
                Stamp = stamp;
                Row = row;
            }
        }
        
        /// <summary>
        /// Open: after a file is chosen, both dialogs start in that file's folder next time.
        /// </summary>
        private void btnDir_Click(object sender, System.EventArgs e)
        {
            if (this.opf1.ShowDialog() == DialogResult.OK)
            {
                this.opf1.InitialDirectory = System.IO.Path.GetDirectoryName(this.opf1.FileName);
                this.sfd1.InitialDirectory = this.opf1.InitialDirectory;
                this.LoadFile(this.opf1.FileName);
            }
        }

        /// <summary>
        /// Adds the ten columns in the positional order the rest of the form relies on, sets the
        /// default view to sort by Date, and lists the column names in the search combo box.
        /// </summary>
        private void formatDataTable(DataTable dt)
        {
            //history file content
            dt.Columns.Add(new DataColumn("Unknown", System.Type.GetType("System.UInt32")));
            dt.Columns.Add(new DataColumn("Date", System.Type.GetType("System.DateTime")));
            dt.Columns.Add(new DataColumn("AbsPressure", System.Type.GetType("System.Single")));
            dt.Columns.Add(new DataColumn("WindSpeed", System.Type.GetType("System.Single")));
            dt.Columns.Add(new DataColumn("WindDir", System.Type.GetType("System.UInt32")));
            dt.Columns.Add(new DataColumn("AbsRain", System.Type.GetType("System.Single")));
            dt.Columns.Add(new DataColumn("InTemp", System.Type.GetType("System.Single")));
            dt.Columns.Add(new DataColumn("OutTemp", System.Type.GetType("System.Single")));
            dt.Columns.Add(new DataColumn("InHumidity", System.Type.GetType("System.UInt16")));
            dt.Columns.Add(new DataColumn("OutHumidity", System.Type.GetType("System.UInt16")));
            // Only the view is sorted; history.Rows keeps file order, and that is the order the
            // statistics, consolidation and save use.
            dt.DefaultView.Sort = "Date ASC";

            //search combobox
            this.cbFields.Items.Clear();
            foreach (DataColumn dc in dt.Columns)
            {
                this.cbFields.Items.Add(dc.ColumnName);
            }

        }

        /// <summary>
        /// Converts a summary-record stamp counted in seconds from an epoch 2208988800 seconds
        /// before 1970-01-01. The result is read as UTC and shown in local time, so 2208988800 +
        /// 86400 gives 1970-01-02 00:00 UTC in local time.
        /// </summary>
        private System.DateTime InfoRecordDateToDateTime(UInt32 dtime)
        {
            System.DateTime epoc = new System.DateTime(1970, 1, 1, 0, 0, 0);
            return epoc.AddSeconds(dtime - 2208988800).ToLocalTime();
        }

        /// <summary>
        /// Resets the search, filter, table, bindings and labels before reading, so a failed read
        /// never leaves rows from the previous file on screen.
        /// </summary>
        private void LoadFile(string fileName)
        {
            this.tbSearch.Text = "";
            this.tbFilter.Text = "";
            this.CreateNewTable();
            this.grid.DataSource = null;
            this.source.DataSource = null;
            this.ClearInfoBox();
            this.ClearStatistics();

            try
            {
                this.Wait();

                // Fills the new table and sets info; any exception goes to the catch below.
                eWS2300.CReader.read(fileName, this.history, out info);

                this.fileName = fileName;
                this.tbDir.Text = fileName;
                // The source is bound to the table before the grid is bound to the source, so the
                // grid sees the table's sorted default view.
                this.source.DataSource = this.history;
                this.grid.DataSource = this.source;
                // Column 0 is the Unknown column, sized to fit its contents.
                this.grid.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                this.DisplayInfoBox();
                this.ComputeStatistics();
            }
            catch (Exception ex)
            {
                // On any read error the form returns to the empty state, with no file name, no
                // binding and "-" labels.
                MessageBox.Show("Error: " + ex.Message);
                this.fileName = this.tbDir.Text = string.Empty;
                this.grid.DataSource = null;
                this.source.DataSource = null;
                this.ClearInfoBox();
                this.ClearStatistics();
            }
            finally
            {
                this.StopWait();
            }
        }

        /// <summary>
        /// Wait and StopWait do not nest: the first StopWait re-enables the form, even when an
        /// outer Wait is still running, as when LoadFile calls ComputeStatistics.
        /// </summary>
        private void StopWait()
        {
            this.Cursor = Cursors.Default;
            this.Enabled = true;
        }

        /// <summary>
        /// Disabling the whole form blocks all input while long work runs on the UI thread.
        /// </summary>
        private void Wait()
        {
            this.Cursor = Cursors.WaitCursor;
            this.Enabled = false;
        }

        /// <summary>
        /// Shows the summary record fields; the first and last stamps appear as a long date
        /// followed by a long time in local time.
        /// </summary>
        private void DisplayInfoBox()
        {
            this.lFirst.Text = this.InfoRecordDateToDateTime(info.firstTimestamp).ToLongDateString() + " " + this.InfoRecordDateToDateTime(info.firstTimestamp).ToLongTimeString();
            this.lLast.Text = this.InfoRecordDateToDateTime(info.lastTimestamp).ToLongDateString() + " " + this.InfoRecordDateToDateTime(info.lastTimestamp).ToLongTimeString();
            this.lRows.Text = info.numOfRows.ToString("### ### ###");
            this.lRain1.Text = info.rainfall1.ToString();
            this.lRain2.Text = info.rainfall2.ToString();
            this.lUnk1.Text = info.unknow1.ToString();
            this.lUnk2.Text = info.unknow2.ToString();
        }

        private void ClearInfoBox()
        {
            this.lFirst.Text = this.lLast.Text = this.lRows.Text = this.lRain1.Text = this.lRain2.Text = this.lUnk1.Text = this.lUnk2.Text = "-";
        }

        /// <summary>
        /// Each load gets a brand-new table, so the columns are added exactly once and no rows
        /// carry over from the last file.
        /// </summary>
        private void CreateNewTable()
        {
            this.history = new System.Data.DataTable("history");
            this.formatDataTable(this.history);
        }

        /// <summary>
        /// Copies the loaded file next to itself with a .bak extension, so C:\x\hist.dat goes to
        /// C:\x\hist.bak, asking before overwriting an existing backup.
        /// </summary>
        private void btnBackup_Click(object sender, System.EventArgs e)
        {
            if (!System.IO.File.Exists(this.fileName))
                return;

            this.Wait();

            try
            {
                string bakFile = System.IO.Path.ChangeExtension(this.fileName, ".bak");
                if (System.IO.File.Exists(bakFile))
                {
                    // Returning here still runs the finally block, so the cursor and form are
                    // restored.
                    if (System.Windows.Forms.MessageBox.Show("backup file already exists. Overwrite ?", "Warning", System.Windows.Forms.MessageBoxButtons.YesNo) != DialogResult.Yes)
                        return;
                }

                System.IO.File.Copy(this.fileName, bakFile, true);


            }
            finally
            {
                this.StopWait();
            }
        }

        /// <summary>
        /// Places each checked band from y = 27 downward with a 4-pixel gap. Unchecked bands are
        /// hidden and their space is added to the grid.
        /// </summary>
        private void DisplayBands()
        {
            int top = Form1.firstLine;

            // fileName
            if (this.historyNameMenu.Checked)
            {
                this.tbDir.Top = top;
                this.tbDir.Visible = true;
                top += tbDir.Height + Form1.space;
            }
            else
                this.tbDir.Visible = false;

            // Summary
            if (this.summaryRecordMenu.Checked)
            {
                this.gbSummary.Top = top;
                this.gbSummary.Visible = true;
                top += this.gbSummary.Height + Form1.space;
            }
            else
                this.gbSummary.Visible = false;

            // Statistics
            if (this.statisticsMenu.Checked)
            {
                this.gbStats.Top = top;
                this.gbStats.Visible = true;
                top += this.gbStats.Height + Form1.space;
            }
            else
                this.gbStats.Visible = false;

            // Grid
            if (this.dataGridMenu.Checked)
            {
                this.pgrid.Top = top;
                // The grid takes over the height of every hidden band plus its gap, and keeps what
                // the window gained or lost since it was built. Hiding the 80-pixel summary turns
                // a 247-pixel grid into 247 + 80 + 4 = 331.
                this.pgrid.Height = this.MinGridHeight + this.ClientSize.Height - this.MinClientHeight
                  + (this.historyNameMenu.Checked ? 0 : this.tbDir.Height + Form1.space)
                  + (this.summaryRecordMenu.Checked ? 0 : this.gbSummary.Height + Form1.space)
                  + (this.statisticsMenu.Checked ? 0 : this.gbStats.Height + Form1.space);
                this.pgrid.Visible = true;
                top += this.pgrid.Height + Form1.space;
            }
            else
                this.pgrid.Visible = false;

            // top is still 27 only when all four bands are hidden.
            if (top == Form1.firstLine)
            {
                System.Windows.Forms.MessageBox.Show("Dead zone...\nAren't you a bit too nihilistic ?");
            }
        }

        private void ClearStatistics()
        {
            this.lDays.Text = this.lPointperDay.Text = this.lCycle.Text = this.lStatRain.Text = this.lComputedRain.Text = this.ldateError.Text = this.lWind.Text = "-";
        }

        /// <summary>
        /// Derives the statistics from history.Rows in file order, not from the sorted or filtered
        /// view, and rebuilds the duplicate-timestamp list.
        /// </summary>
        private void ComputeStatistics()
        {
            this.Wait();

            try
            {
                this.ClearStatistics();

                if (this.history == null || this.history.Rows.Count < 1)
                    return;

                // days
                int nbrdays = 1;
                // Days are counted as changes of calendar date between consecutive rows, so dates
                // D1, D1, D2, D1 count as 3 days.
                DateTime firstDate = ((DateTime)this.history.Rows[0][1]).Date;
                foreach (DataRow row in this.history.Rows)
                {
                    DateTime d = ((DateTime)row[1]).Date;
                    if (d != firstDate)
                    {
                        nbrdays++;
                        firstDate = d;

                    }
                }
                this.lDays.Text = nbrdays.ToString("### ### ###");

                // Data / Day
                float perDay = (float)this.history.Rows.Count / (float)nbrdays;
                this.lPointperDay.Text = perDay.ToString("### ##0.0");

                // Cycle
                float spd = 86400 / perDay;
                float mpd = spd / 60;
                // With 288 rows over 1 day, perDay is 288, giving 86400 / 288 = 300 s, or 5
                // minutes, per reading.
                this.lCycle.Text = "1 data / " + spd.ToString("### ##0.0") + " s (" + mpd.ToString("### ##0.0") + " m)";

                // Rain & dates
                this.lStatRain.Text = ((float)this.history.Rows[this.history.Rows.Count - 1][5]).ToString("### ##0.0");
                // Total rain shown is the last row's AbsRain. Each row's offset is its AbsRain
                // minus the previous row's, so 1.0, 3.0, 2.5 give offsets 1.0, 2.0, -0.5 and a
                // computed total of 2.5.
                float base_rain = 0;
                float rain_total = 0;
                this.dicRelRain.Clear();
                this.dateErrors.Clear();
                this.dateErrorsPt = -1;

                int rowIdx = 0;
                foreach (DataRow row in this.history.Rows)
                {
                    float rain_offset = (float)row[5] - base_rain;
                    rain_total += rain_offset;
                    base_rain = (float)row[5];
                    try
                    {
                        // A repeated timestamp makes Add throw; stamps A, B, A record one error at
                        // row index 2 with stamp A.
                        this.dicRelRain.Add((DateTime)row[1], rain_offset);

                    }
                    catch (ArgumentException)
                    {
                        dateErrors.Add(new dateErrorStruct(rowIdx, (DateTime)row[1], row));
                    }
                    rowIdx++;
                }
                this.lComputedRain.Text = rain_total.ToString("### ##0.0");
                this.ldateError.Text = this.dateErrors.Count.ToString("### ###0");
            }
            finally
            {
                this.StopWait();
            }

        }

        /// <summary>
        /// Wired to Click. With CheckOnClick, the item's Checked state has already flipped when
        /// DisplayBands reads it.
        /// </summary>
        private void ViewMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            this.DisplayBands();
        }

        /// <summary>
        /// Checks all four bands and lays them out again.
        /// </summary>
        private void viewAllMenu_Click(object sender, EventArgs e)
        {
            this.dataGridMenu.Checked = this.statisticsMenu.Checked = this.summaryRecordMenu.Checked = this.historyNameMenu.Checked = true;
            this.DisplayBands();
        }

        /// <summary>
        /// Hides the three upper bands, so the grid panel moves to y = 27 and takes their heights.
        /// </summary>
        private void gridOnlyMenu_Click(object sender, EventArgs e)
        {
            this.statisticsMenu.Checked = this.summaryRecordMenu.Checked = this.historyNameMenu.Checked = false;
            this.dataGridMenu.Checked = true;
            this.DisplayBands();
        }

        /// <summary>
        /// Saves every row of history in table order, whatever the current sort or filter, after
        /// the user confirms a name.
        /// </summary>
        private void SaveAsMenu_Click(object sender, EventArgs e)
        {
            if (this.history == null || this.history.Rows.Count < 1)
                return;

            this.Wait();

            try
            {
                // The suggested name replaces the loaded file's extension, so hist.dat becomes
                // hist.new.dat.
                this.sfd1.FileName = System.IO.Path.ChangeExtension(this.tbDir.Text, ".new.dat");
                if (this.sfd1.ShowDialog() == DialogResult.OK)
                {
                    // info goes by ref, so the writer can assign to the form's summary record.
                    CWriter.write(this.sfd1.FileName, this.history, ref this.info);
                }

            }
            finally
            {
                this.StopWait();
            }
        }

        /// <summary>
        /// Resets an edited wind direction to 0 when it is above 15. This relies on grid column 4
        /// being WindDir, as it is when the grid generates its columns in table order.
        /// </summary>
        private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 4)
            {
                // e.RowIndex counts rows of the sorted, maybe filtered view, so the row is taken from the grid.
                DataRow row = ((DataRowView)this.grid.Rows[e.RowIndex].DataBoundItem).Row;
                if (((uint)row[4] < 0) || ((uint)row[4] > 15))
                {
                    MessageBox.Show("Invalid value. Must be 0..15");
                    row[4] = 0;

                }


            }
        }

        /// <summary>
        /// Walks the rows in table order, tracking the highest AbsRain seen so far, and raises any
        /// lower value to it so the series never decreases. For example, 1.0, 3.0, 2.5, 4.0 becomes
        /// 1.0, 3.0, 3.0, 4.0. The statistics are then computed again.
        /// </summary>
        private void consolidateRainfallMenu_Click(object sender, EventArgs e)
        {
            if (this.history == null)
                return;

            this.Wait();
            try
            {
                float rain = 0;
                for (int rowId = 0; rowId < history.Rows.Count; rowId++)
                {
                    // if new cycle...
                    if ((float)this.history.Rows[rowId][5] > rain)
                    {
                        rain = (float)this.history.Rows[rowId][5];
                    }

                    // Is there is a drop below the srue rain
                    if ((float)this.history.Rows[rowId][5] < rain)
                    {
                        this.history.Rows[rowId][5] = rain;
                    }
                }
                this.ComputeStatistics();
            }
            finally
            {
                this.StopWait();
            }
        }

        /// <summary>
        /// Find returns the first row in the current view with that Date. For a duplicated stamp
        /// this can be the earlier occurrence, and it returns -1 when the filter hides it.
        /// </summary>
        private void gotoFirstDateErrorMenu_Click(object sender, EventArgs e)
        {
            if (this.dateErrors.Count < 1)
                return;

            this.dateErrorsPt = 0;
            this.source.Position = this.source.Find("Date", this.dateErrors[this.dateErrorsPt].Stamp);

        }

        /// <summary>
        /// Moves forward one error and stops at the last one without wrapping; from -1 it goes to
        /// the first.
        /// </summary>
        private void gotoNextDateErrorMenu_Click(object sender, EventArgs e)
        {
            if (this.dateErrorsPt < this.dateErrors.Count - 1)
            {
                this.dateErrorsPt++;
                this.source.Position = this.source.Find("Date", this.dateErrors[this.dateErrorsPt].Stamp);

            }
        }

        private void goToLastDateErrorMenu_Click(object sender, EventArgs e)
        {
            if (this.dateErrors.Count < 1)
                return;

            this.dateErrorsPt = this.dateErrors.Count - 1;
            this.source.Position = this.source.Find("Date", this.dateErrors[this.dateErrorsPt].Stamp);

        }

        /// <summary>
        /// Shows the current row's wind as degrees plus a direction name, for example WindDir 4
        /// gives "90.00° E".
        /// </summary>
        private void source_CurrentChanged(object sender, EventArgs e)
        {
            this.lWind.Text = "-";
            if (this.source.Current == null)
                return;

            // A row whose WindDir is still empty fails the cast and keeps "-".
            try
            {
                DataRow row = ((DataRowView)this.source.Current).Row;
                UInt32 direction = (UInt32)row[4];
                this.lWind.Text = ((float)direction * 22.5f).ToString("##0.00") + "° " + Enum.GetName(typeof(WindDirs), (int)direction);

            }
            catch
            {
                this.lWind.Text = "-";
            }


        }

        /// <summary>
        /// Repeats only the rain-offset and duplicate-date pass of ComputeStatistics after edits.
        /// It updates just the computed-rain and date-error labels and resets the error pointer.
        /// </summary>
        private void recheckDatesMenu_Click(object sender, EventArgs e)
        {
            float base_rain = 0;
            float rain_total = 0;
            this.dicRelRain.Clear();
            this.dateErrors.Clear();
            this.dateErrorsPt = -1;

            int rowIdx = 0;
            foreach (DataRow row in this.history.Rows)
            {
                float rain_offset = (float)row[5] - base_rain;
                rain_total += rain_offset;
                base_rain = (float)row[5];
                try
                {
                    this.dicRelRain.Add((DateTime)row[1], rain_offset);

                }
                catch (ArgumentException)
                {
                    dateErrors.Add(new dateErrorStruct(rowIdx, (DateTime)row[1], row));
                }
                rowIdx++;
            }
            this.lComputedRain.Text = rain_total.ToString("### ##0.0");
            this.ldateError.Text = this.dateErrors.Count.ToString("### ###0");
        }

        /// <summary>
        /// With the Date sort removed, the grid shows rows in table order, the order the statistics
        /// and consolidation work in.
        /// </summary>
        private void unsortDataMenu_Click(object sender, EventArgs e)
        {
            this.history.DefaultView.Sort = "";
        }

        /// <summary>
        /// On Enter, moves to the first row in the view whose selected column equals the typed
        /// text; nothing happens until a field is chosen.
        /// </summary>
        private void tbSearch_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                if (this.cbFields.SelectedItem == null)
                    return;
                try
                {
                    this.source.Position = this.source.Find(this.cbFields.SelectedItem.ToString(), this.tbSearch.Text);
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    // Text that does not convert to the field's type matches no row.
                    this.source.Position = -1;
                }
            }
        }

        /// <summary>
        /// On Enter, a blank box removes the filter; otherwise the text is used as a row-filter
        /// expression over the column names, such as "WindDir = 4".
        /// </summary>
        private void tbFilter_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                if (this.tbFilter.Text.Trim() == "")
                    this.source.RemoveFilter();
                else
                {
                    try
                    {
                        // A malformed expression throws here and is only reported, leaving the
                        // previous filter in place.
                        this.source.Filter = this.tbFilter.Text;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error: " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Selects every grid row whose Date matches any recorded error stamp, so the first
        /// occurrence of each duplicated stamp is selected along with its repeats. The new-row
        /// placeholder has no bound item and is skipped.
        /// </summary>
        private void selectErrorsInGridMenu_Click(object sender, EventArgs e)
        {
            if (this.history == null)
                return;

            foreach (DataGridViewRow row in this.grid.Rows)
            {
                row.Selected = false;

                foreach (dateErrorStruct item in this.dateErrors)
                {
                    if (row.DataBoundItem != null)
                    {
                        if (item.Stamp == (DateTime)((DataRowView)row.DataBoundItem).Row[1])
                        {
                            row.Selected = true;
                            break;

                        }
                    }
                }

            }

        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("HW history inspector V 1.0\n©2008 Sample Author sample.author@mail.example\nRead/Write based on eWs2300 code\nExperimental software: use at your own risks!.");
        }

        /// <summary>
        /// Supplies a new row for the navigator's add button, with AbsRain set to the current
        /// maximum so the rain series does not drop at it, Date set to now, zero for the other
        /// readings, and Unknown copied from the last table row when there is one.
        /// </summary>
        private void source_AddingNew(object sender, AddingNewEventArgs e)
        {
            if (this.history == null)
                return;

            float rain = 0;
            foreach (DataRow row in this.history.Rows)
            {
                if ((float)row[5] > rain)
                    rain = (float)row[5];
            }
            // The row is created on the source's underlying view and returned through e.NewObject.
            DataRowView row1 = (DataRowView)((DataView)this.source.List).AddNew();
            row1[5] = rain;
            row1[1] = DateTime.Now;
            row1[4] = 0;
            row1[3] = 0;
            row1[2] = (float)0;
            row1[8] = (float)0;
            row1[6] = (float)0;
            row1[9] = (float)0;
            row1[7] = (float)0;

            if (this.history.Rows.Count > 0)
                row1[0] = this.history.Rows[this.history.Rows.Count-1][0];

            e.NewObject = row1;
            // Moves the cursor to the last position in the view.
            this.source.Position = this.source.Count-1;

        }
    }
}
