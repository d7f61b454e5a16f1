/*
 * Declares the state of a Windows Forms tool: a main window with folder trees, tabs, a preview
 * browser, progress controls and a string-keyed metadata cache; a search window that builds a tree
 * of result nodes; a labelled info panel control; and a static store for the active profile.
 * MainForm and InfoPanelControl keep static references, so any code in the process can reach one
 * shared window or panel without passing it around. The kernel32 import and its flag constants let
 * the window set the thread's execution state through Win32.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

public static class TreeNodeExtensions {
}

public class MainForm : Form {
    /// <summary>
    /// Flags for SetThreadExecutionState, combined with bitwise OR: ContinuousFlag |
    /// SystemRequiredFlag gives 0x80000001, which holds the system awake until another call with
    /// ContinuousFlag changes it, while the other flags without ContinuousFlag only reset the idle
    /// timer once.
    /// </summary>
    public const uint ContinuousFlag = 0x80000000;
    public const uint SystemRequiredFlag = 0x00000001;
    public const uint DisplayRequiredFlag = 0x00000002;
    public const uint AwayModeRequiredFlag = 0x00000040;

    public string StatusText;

    /// <summary>
    /// Static, so every MainForm and any class in the process share one reference, holding whatever
    /// was last assigned.
    /// </summary>
    internal static PromptForm Theme;
    internal static MainForm Instance;
    FileSearchForm searchForm;

    int processedCount, totalCount;
    readonly int pageSize;
    int selectedIndex;
    List<string> pendingFiles;
    TreeNode selectedNode;
    readonly string basePath;
    readonly string tempPath;
    readonly string outputPath;
    List<string> recentFiles;
    string currentFile;
    int pageIndex, pageCount;
    string currentFolder;
    int retryCount;
    bool isBusy, isCancelled;
    readonly bool readOnlyMode;
    bool isClosing;
    /// <summary>
    /// A second lock object beside cacheLock; readonly means the object a lock statement uses can't
    /// be reassigned while a thread holds it.
    /// </summary>
    readonly object syncRoot;
    /// <summary>
    /// Readonly fixes only the dictionary reference; entries can still be added and removed, and
    /// Dictionary is not thread-safe, so access from several threads needs a lock.
    /// </summary>
    readonly
        Dictionary<string, CacheEntry> cache;

    const int MaxTitleLength = 80;
    const int MaxPreviewSize = 2000000;
    const string LazyNodeKey = "__lazy__";
    /// <summary>
    /// Written with its namespace because System.Threading, also imported, has its own Timer and
    /// the short name would be ambiguous. A Forms timer raises Tick on the UI thread, so its
    /// handlers may touch controls directly.
    /// </summary>
    System.Windows.Forms.Timer refreshTimer;
    readonly bool autoRefresh;
    readonly object cacheLock;
    /// <summary>
    /// Not readonly: a CancellationTokenSource can't be reset after Cancel, so a new scan needs a
    /// fresh instance.
    /// </summary>
    CancellationTokenSource scanCancellation;
    readonly System.Windows.Forms.Timer statusTimer;
    InfoPanelControl infoPanel;
    IContainer components;
    FileSystemWatcher folderWatcher;
    Panel panel1;
    Panel panel2;
    TabControl tabControl1;
    TabPage tabPage1;
    TabPage tabPage2;
    TabPage tabPage3;
    TabPage tabPage4;
    TreeView treeView1;
    Panel panel3;
    Panel panel4;
    ViewSettings viewSettings1;
    FlowLayoutPanel flowLayoutPanel1;
    Panel panel5, panel6, panel7;
    TreeView treeView2;
    public Label TitleLabel, SubtitleLabel, PathLabel, CountLabel;
    Panel panel8, panel9;
    Label label1;
    Panel panel10;
    Label label2;
    Panel panel11, panel12;
    Label label3;
    Panel panel13;
    Label label4;
    Panel panel14, panel15;
    public Label StatusLabel;
    Label label5, label6;
    public Label ErrorLabel;
    Panel panel16, panel17;
    /// <summary>
    /// BackgroundWorker runs DoWork on a thread-pool thread and raises ProgressChanged and
    /// RunWorkerCompleted on the thread that started it, which is where controls such as
    /// progressBar1 may be updated.
    /// </summary>
    BackgroundWorker backgroundWorker1;
    public Label ProgressLabel;
    BackgroundWorker backgroundWorker2;
    Panel panel18, panel19;
    TableLayoutPanel tableLayoutPanel1;
    Label label7, label8, label9;
    Panel panel20, panel21;
    public WebBrowser PreviewBrowser;
    ProgressBar progressBar1;
    Panel panel22;

    /// <summary>
    /// The return value is the previous execution state, or zero if the call failed.
    /// </summary>
    [DllImport("kernel32.dll")]
    public static extern uint SetThreadExecutionState(uint esFlags);

    public List<string> FileList { get; set; }

    public MainForm() {
        Instance = this;
        InitializeComponent();
    }

    private void InitializeComponent() {
        this.components = new Container();
        this.tabControl1 = new TabControl();
        this.tabPage1 = new TabPage();
        this.tabPage2 = new TabPage();
        this.tabPage3 = new TabPage();
        this.tabPage4 = new TabPage();
        this.treeView1 = new TreeView();
        this.treeView2 = new TreeView();
        this.PreviewBrowser = new WebBrowser();
        this.viewSettings1 = new ViewSettings();
        this.infoPanel = new InfoPanelControl();
        this.progressBar1 = new ProgressBar();
        this.ProgressLabel = new Label();
        this.TitleLabel = new Label();
        this.SubtitleLabel = new Label();
        this.PathLabel = new Label();
        this.CountLabel = new Label();
        this.StatusLabel = new Label();
        this.ErrorLabel = new Label();
        this.SuspendLayout();
        //
        // tabControl1
        //
        this.tabControl1.Controls.AddRange(new Control[] { this.tabPage1, this.tabPage2, this.tabPage3, this.tabPage4 });
        this.tabControl1.Dock = DockStyle.Fill;
        this.tabPage1.Text = "Folders";
        this.tabPage1.Controls.Add(this.treeView1);
        this.tabPage2.Text = "Results";
        this.tabPage2.Controls.Add(this.treeView2);
        this.tabPage3.Text = "Preview";
        this.tabPage3.Controls.Add(this.PreviewBrowser);
        this.tabPage4.Text = "View";
        this.tabPage4.Controls.Add(this.viewSettings1);
        this.treeView1.Dock = DockStyle.Fill;
        this.treeView2.Dock = DockStyle.Fill;
        this.PreviewBrowser.Dock = DockStyle.Fill;
        this.viewSettings1.Dock = DockStyle.Fill;
        //
        // infoPanel
        //
        this.infoPanel.Dock = DockStyle.Right;
        this.infoPanel.Width = 200;
        //
        // the strip of labels and progress controls along the bottom edge
        //
        this.progressBar1.Dock = DockStyle.Bottom;
        foreach (Label label in new[] { this.TitleLabel, this.SubtitleLabel, this.PathLabel, this.CountLabel, this.StatusLabel, this.ErrorLabel, this.ProgressLabel }) {
            label.Dock = DockStyle.Bottom;
            label.Height = 20;
        }
        this.TitleLabel.Text = "Title";
        this.SubtitleLabel.Text = "Subtitle";
        this.PathLabel.Text = "Path";
        this.CountLabel.Text = "0 files";
        this.StatusLabel.Text = "Ready";
        this.ErrorLabel.Text = "No errors";
        this.ProgressLabel.Text = "Progress";
        //
        // MainForm
        //
        this.ClientSize = new Size(900, 640);
        this.Controls.Add(this.tabControl1);
        this.Controls.Add(this.infoPanel);
        this.Controls.AddRange(new Control[] { this.TitleLabel, this.SubtitleLabel, this.PathLabel, this.CountLabel, this.StatusLabel, this.ErrorLabel, this.ProgressLabel, this.progressBar1 });
        this.Text = "Security";
        this.ResumeLayout(false);
    }

    private sealed class SearchFilter {
        public string Pattern { get; set; }
        public HashSet<string> ExcludedNames { get; }

    }
    private sealed class FolderNode {
        public string Label { get; set; }
        public int Depth { get; set; }
    }
    private sealed class ScanResult {
        public string Path { get; set; }
        public int Count { get; set; }
        public List<string> Matches { get; set; }
        public Exception Error { get; set; }
    }

    private sealed class PageRange {
        public int StartIndex { get; set; }
        public int EndIndex { get; set; }
        public List<string> Items { get; set; }
    }

    private sealed class ProgressState{
        public int Completed { get; set; }
        public int Total { get; set; }
        public int Skipped { get; set; }
        public int Failed { get; set; }
        public int Retried { get; set; }
        public Exception LastError { get; set; }
    }

    private sealed class ManifestData{
        public string Title { get ; set ; }
        public string Author { get; set; }
        public string Publisher { get; set; }
        public string Version { get; set; }
        public string Description { get; set; }
        public string Language { get; set; }
        public string Category { get; set; }
        public string Keywords { get; set; }
        public string Url { get; set; }
        public string Notes { get; set; }
    }

    private sealed class CacheEntry{
        public string Key { get; set; }
        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }

        public ManifestData Manifest  {
            get;
            set;
        }

        public string Checksum  {
            get; set;
        }
    }
}

public class FileSearchForm : Form {
    const int BatchSize = 50;
    public string SearchText;
    /// <summary>
    /// Static, so one value applies to every FileSearchForm in the process.
    /// </summary>
    public static bool ConfirmOnExit;
    List<string> fileList;
    bool isSearching, isCancelled, includeSubfolders, matchCase;

    readonly object syncRoot;
    CancellationTokenSource searchCancellation;
    int resultCount;
    bool hasResults;
    string currentFolder;
    List<ResultNode> results;
    readonly ToolTip toolTip;
    readonly int maxResults;
    IContainer components;
    RadioButton radioButton1;
    Panel panel1;
    TreeView treeView1;
    Panel panel2;
    Button button1;
    TextBox textBox1;
    Button button2;
    RadioButton radioButton2;
    Panel panel3;
    Label label1, label2;
    Panel panel4;
    Panel panel5;
    ProgressBar progressBar1;
    BackgroundWorker backgroundWorker1;
    Panel panel6;
    Label label3, label4, label5, label6, label7;
    Panel panel7, panel8, panel9;

    public List<string> SelectedFiles { get; set; }

    /// <summary>
    /// Recursive: Children holds further ResultNode objects, so results form a tree of folders and
    /// files of any depth.
    /// </summary>
    public sealed class ResultNode{
        public string Name { get; set;}
        public string Path { get; set; }
        public bool IsFolder { get; set; }
        public List<ResultNode> Children { get; set; }
    }

    private sealed class OptionPair{
        public ScanOptions Options { get; set; }
        public ExportOptions Display { get; set; }
    }

}

public class InfoPanelControl : UserControl {
    /// <summary>
    /// Static readonly rather than const because Color is a struct and C# allows const only for
    /// built-in types.
    /// </summary>
    private static readonly Color successColor = Color.FromArgb(76, 175, 80), errorColor = Color.FromArgb(244, 67, 54);

    /// <summary>
    /// Static, so one panel reference and one text value are shared by every InfoPanelControl.
    /// </summary>
    static InfoPanelControl sharedInstance;
    static string sharedText;
    IContainer components;
    Label label1;
    Panel panel1;
    Label label2;
    Label label3;
    Label label4;

    /// <summary>
    /// Category groups each of these properties under a Custom Props heading in the designer's
    /// property grid.
    /// </summary>
    [Category("Custom Props")]
    public string Title { get; set; }
    [Category("Custom Props")]
    public string Subtitle { get; set; }
    [Category("Custom Props")]
    public string Prefix { get; set; }
    [Category("Custom Props")]
    public string Suffix { get; set; }
    [Category("Custom Props")]
    public string Hint { get; set; }
    [Category("Custom Props")]
    public string HelpText { get; set; }
    [Category("Custom Props")] public string ErrorText { get; set; }
    [Category("Custom Props")] public string FooterText{ get; set; }
    [Category("Custom Props")] public string Caption{ get; set; }
    [Category("Custom Props")] public string Tooltip{ get; set; }
    [Category("Custom Props")] public string IconName{ get; set; }
    [Category("Custom Props")] public string Unit{ get; set; }
}

public static class ProfileStore {
    /// <summary>
    /// Static auto-property: one profile name for the whole process, null until something assigns
    /// it.
    /// </summary>
    public static string ActiveProfile { get; set; }
}
