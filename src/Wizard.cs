/*
 * Holds all the state of the wizard form: flags, counters, paths, open sessions to the Domino,
 * IMAP, Exchange, PST and MBOX endpoints, worker threads, and every control that makes up its
 * menus, tree, lists, tabs, progress area and log grid. Every instance field starts at its type's
 * default (false, 0 or null), except the two public string lists, which are created empty along
 * with the form. The certificate validation callback is static, so one value is shared by every
 * Wizard in the process rather than held per window.
 */
namespace QuadeRio
{
    using System;
    using System.Threading;
    using System.Net.Security;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.ComponentModel;

    public partial class Wizard : System.Windows.Forms.Form
    {
        #region Private variables

        private bool IsHelpEnabled;
        private bool IsReadmeRequested;
        private bool isStandardEdition;
        private int connectionState;
        private bool isLoginChecked;
        private bool folderMode;
        /// <summary>
        /// Arrays of Aspose contacts, null until assigned; an array's length is fixed once created,
        /// so adding contacts means building a new array.
        /// </summary>
        private Aspose.Email.PersonalInfo.Contact[] contactsToExport;
        private Aspose.Email.PersonalInfo.Contact[] contactsImported;
        // IMAp Client Object
        private Chilkat.Imap imapClient;
        private string[] folderNames;
        private string[] mailboxNames;
        private string[] selectedFiles;
        /// <summary>
        /// Aspose writer for the mboxrd variant of mbox, in which a body line starting with "From "
        /// gets an extra "&gt;" so it is not read as the start of a new message; null until a
        /// writer is opened.
        /// </summary>
        private Aspose.Email.Storage.Mbox.MboxrdStorageWriter mboxWriter;
        private bool isMboxMode;
        public bool blSuccessAuth;
        /// <summary>
        /// Raw Thread handles, null until a thread is started; unlike the BackgroundWorker fields,
        /// code on these threads must marshal back (for example with Control.Invoke) before
        /// touching any control on this form.
        /// </summary>
        private Thread exportThread;
        private bool isPaused;
        private TreeNode currentTreeNode;
        /// <summary>
        /// Plain 32-bit counters that start at zero; they are signed, so values above 2,147,483,647
        /// would wrap to negative.
        /// </summary>
        private int totalItems;
        private bool isTreeLoaded;
        private int currentIndex;
        private string currentFolderPath;
        private int errorCount;
        private int successCount;
        private int currentStep2;
        /// <summary>
        /// Aspose PersonalStorage object for a PST file; isPstOpen is a separate flag, and nothing
        /// here ties the two together.
        /// </summary>
        private Aspose.Email.Storage.Pst.PersonalStorage pstStorage;
        private bool isPstOpen;
        public bool blNsfURL;

        //Domino Objects

        private Domino.NotesSession notesSession;
        /// <summary>
        /// Handles from the Domino COM interop library; they stay null until a Notes session is
        /// opened and a database is obtained from it.
        /// </summary>
        private Domino.NotesDatabase primaryNotesDb;
        private Domino.NotesDatabase newDatabase;
        private Domino.NotesDatabase archiveNotesDb;

        private string notesServerName;
        private string notesUserName;
        private string exchangeFolderPath;
        /// <summary>
        /// Exchange mailbox and folder descriptors from Aspose, null until filled in from a
        /// connected client.
        /// </summary>
        private Aspose.Email.Clients.Exchange.ExchangeMailboxInfo exchangeMailbox;
        private Aspose.Email.Clients.Exchange.ExchangeFolderInfo exchangeFolder;
        /// <summary>
        /// SautinSoft UseOffice converter instance, null until created.
        /// </summary>
        private SautinSoft.UseOffice officeConverter;

        /// <summary>
        /// Created by the field initializer, which runs before the constructor body, so this list
        /// is never null unless something replaces it; being public, outside code can do that.
        /// </summary>
        public List<string> ListSelectedPath = new List<string>();

        /// <summary>
        /// Same initialization rule as ListSelectedPath: empty at construction, not null.
        /// </summary>
        public List<string> ListSelectedTags = new List<string>();
        private int filenameFormat;
        private int exportMode;
        public string strSourceDirectory;
        private bool isDirectoryScanned;
        private Thread workerThread;
        private string lastStatusText;
        private Thread mailWorkerThread;
        private TreeNode machineNode;
        private bool hasPremiumEdition;
        private bool cancelRequested;
        private bool isIncludeAttachments;
        private bool includeOptionalFields;
        private int retryCount;
        private bool isSelectAll;
        private TreeNode rootTreeNode;

        /// <summary>
        /// Public counter, so code outside the form can read or overwrite it; starts at zero.
        /// </summary>
        public int iTotalCalendars;
        private bool isCalendarExport;
        private bool isContactExport;
        private bool isTaskExport;
        private Aspose.Email.MailMessage currentMailMessage;

        private Aspose.Email.Mapi.MapiMessage currentMapiMessage;

        private string currentSubject;

        private int currentMessageCount;
        #endregion

        #region Controls

        /// <summary>
        /// Container used by the Windows Forms designer pattern to track components such as timers,
        /// tray icons and image lists so they are disposed along with the form.
        /// </summary>
        private IContainer components;
        private MenuStrip mainMenu;
        private ToolStripMenuItem fileMenuItem;
        /// <summary>
        /// FileSystemWatcher events are raised on thread pool threads unless its
        /// SynchronizingObject is set to a control.
        /// </summary>
        private System.IO.FileSystemWatcher directoryWatcher;
        private ToolStrip mainToolStrip;
        private ToolStripButton browseButton;
        private ToolStripButton saveToolButton;
        private ToolStripButton exportToolButton;
        private ImageList smallImageList;
        private ImageList largeImageList;
        private ContextMenuStrip treeContextMenu;
        private ToolStripMenuItem treeExpandMenuItem;
        private ToolStripMenuItem treeCollapseMenuItem;
        private ToolStripMenuItem treeRefreshMenuItem;
        private ToolStripMenuItem treeDeleteMenuItem;
        private ContextMenuStrip listContextMenu;
        private ToolStripMenuItem listOpenMenuItem;
        private SaveFileDialog saveAttachmentDialog;
        /// <summary>
        /// A NotifyIcon that is not hidden or disposed before the process exits can linger in the
        /// notification area until the mouse passes over it.
        /// </summary>
        private NotifyIcon trayIcon;
        private ContextMenuStrip trayContextMenu;
        private ToolStripMenuItem trayShowMenuItem;
        private ToolStripMenuItem trayExitMenuItem;
        private ToolStripMenuItem trayAboutMenuItem;
        private SplitContainer mainSplitContainer;
        private TreeView folderTree;
        private StatusStrip statusBar;
        private ToolStripStatusLabel statusTextLabel;
        private ToolStripStatusLabel statusProgressLabel;
        private LinkLabel helpLink;
        private ToolStripSeparator menuSeparator1;
        private ToolStripSeparator menuSeparator2;
        private ImageList treeImageList;
        private ImageList listImageList;
        private ImageList toolbarImageList;
        private ToolStripSeparator toolbarSeparator;
        private FolderBrowserDialog folderBrowseDialog;
        private ToolStripMenuItem exportMenuItem;
        private ToolStripMenuItem importMenuItem;
        private ToolStripMenuItem helpMenuItem;
        private PictureBox logoPictureBox;
        private ToolStripButton backButton;
        /// <summary>
        /// BackgroundWorker raises ProgressChanged and RunWorkerCompleted through the
        /// synchronization context captured by RunWorkerAsync, so when started from the UI thread,
        /// those handlers can update controls directly.
        /// </summary>
        private BackgroundWorker exportWorker;
        private OpenFileDialog openFileDialog;
        private ImageList accountImageList;
        private ColumnHeader nameColumnHeader;
        private ColumnHeader sizeColumnHeader;
        private ColumnHeader dateColumnHeader;
        private ColumnHeader typeColumnHeader;
        private ColumnHeader pathColumnHeader;
        private ColumnHeader senderColumnHeader;
        private ColumnHeader recipientColumnHeader;
        private ColumnHeader subjectColumnHeader;
        private ColumnHeader sentColumnHeader;
        private ColumnHeader receivedColumnHeader;
        private ColumnHeader sizeKbColumnHeader;
        private ColumnHeader statusColumnHeader;
        private TabControl mainTabs;
        private TabPage listTabPage;
        private ListView attachmentList;
        private BackgroundWorker importWorker;
        private FolderBrowserDialog folderDialog;
        private OpenFileDialog importFileDialog;
        private SaveFileDialog saveDialog;
        private BackgroundWorker scanWorker;
        private Label sourceLabel;
        private LinkLabel backLink;
        private Label destinationLabel;
        private LinkLabel destinationLinkLabel;
        private Label serverLabel;
        private LinkLabel cancelLink;
        private Label titleLabel;
        private Label passwordLabel;
        private Label statusLabel;
        private ToolStripMenuItem toolsMenuItem;
        /// <summary>
        /// ObjectListView controls that fill rows from model objects through OLVColumn getters
        /// rather than through ListViewItem entries built by hand.
        /// </summary>
        private BrightIdeasSoftware.ObjectListView categoryList;
        private BrightIdeasSoftware.HeaderFormatStyle headerFormatStyle;
        private BrightIdeasSoftware.OLVColumn categoryColumn;
        private BrightIdeasSoftware.OLVColumn contactEmailColumn;
        private TabPage settingsTabPage;
        private Label hostLabel;
        private Label portLabel;
        private GroupBox filterGroup;
        private TextBox domainBox;
        private Label captionLabel;
        private TextBox optionalTextBox;
        private Label detailLabel;
        private GroupBox detailsGroup;
        private Label detailLabel2;
        private TextBox firstInputBox;
        private Label firstInputLabel;
        private TextBox filterTextBox;
        private Label loginDomainLabel;
        private Label loginHintLabel;
        private GroupBox actionGroup;
        private TextBox optionsTextBox;
        private Label optionsLabel;
        private Label optionsHintLabel;
        private Button browseSourceButton;
        private Button browseDestinationButton;
        private Button startButton;
        private Label connectionStatusLabel;
        private Button resetButton;
        private TabPage advancedTabPage;
        private Label filterLabel;
        private TextBox commentTextBox;
        private Label pathLabel;
        private TextBox accountBox;
        private Label accountLabel;
        private Panel advancedPanel;
        private Label betweenLabel;
        private CheckBox fromCheckBox;
        private Label endDateLabel;
        private TextBox fromTextBox;
        private CheckBox dateCheckBox;
        private TextBox toTextBox;
        /// <summary>
        /// Start and end pickers are independent controls, so nothing at the control level stops
        /// the end date from coming before the start date.
        /// </summary>
        private DateTimePicker startDatePicker;
        private TextBox subjectTextBox;
        private DateTimePicker endDatePicker;
        private CheckBox archiveCheckBox;
        private CheckBox attachmentCheckBox;
        private CheckBox advancedCheck;
        private Label targetPasswordLabel;
        private TextBox passwordBox;
        private Label nameLabel;
        private TextBox emailBox;
        private Button browseOutputButton;
        private Label folderLabel;
        private Label filenameFormatLabel;
        private Label remainingLabel;
        private ComboBox fileTypeComboBox;
        private ComboBox filenameFormatComboBox;
        private TextBox pathTextBox;
        private Label outputLabel;
        private GroupBox progressGroupBox;
        private ProgressBar progressBar;
        private Label percentLabel;
        private Label etaLabel;
        private Label busyLabel;
        private PictureBox previewPictureBox;
        private Label previewLabel;
        private Label versionLabel;
        private Button convertButton;
        private Label commentLabel;
        private ImageList mailIconImageList;
        private BrightIdeasSoftware.ObjectListView itemList;
        private BrightIdeasSoftware.OLVColumn folderNameColumn;
        private BrightIdeasSoftware.OLVColumn folderCountColumn;
        private ImageList folderImageList;
        private GroupBox actionGroupBox;
        private Button stopButton;
        private Label actionLabel;
        private ProgressBar actionProgressBar;
        private ImageList largeIcons;
        private CheckBox appendCheckBox;
        private CheckBox confirmCheck;
        private Label detailsLabel;
        private CheckBox dateStampCheckBox;
        private CheckBox deleteCheckBox;
        private Label dateStampLabel;
        private Label advancedLabel;
        private TabPage optionsTab;
        private DataGridViewTextBoxColumn logTimeColumn;
        private DataGridViewTextBoxColumn logMessageColumn;
        private DataGridViewButtonColumn actionColumn;
        private ContextMenuStrip cellMenu;
        private Panel logPanel;
        private GroupBox logGroupBox;
        /// <summary>
        /// Grid with a time column, a message column and a button column; a click on a button cell
        /// arrives through the grid's CellContentClick event, not through a Button.Click event.
        /// </summary>
        private DataGridView logGridView;
        private Panel buttonPanel;
        private Button clearLogButton;
        private Button saveLogButton;
        private ComboBox formatCombo;
        private CheckBox rememberCheckBox;
        private ToolStripMenuItem recentMenuItem;
        /// <summary>
        /// Aspose Exchange Web Services client interface, null until a client is created.
        /// </summary>
        private Aspose.Email.Clients.Exchange.WebService.IEWSClient ewsClient;
        /// <summary>
        /// Delegate with the standard (sender, certificate, chain, sslPolicyErrors) signature;
        /// returning true accepts the server certificate. Because the field is static, every Wizard
        /// instance sees the same value.
        /// </summary>
        private static RemoteCertificateValidationCallback certificateValidationCallback;

        #endregion
    }


}
