/*
 * Builds the migration wizard window in its constructor and holds the wizard's working state in
 * fields. A registry value under HKEY_CLASSES_ROOT can set outputFolder, and that folder is the
 * base for every icon file loaded into folderImageList and largeIcons. The order in which images
 * are added fixes the indices that the ImageGetter delegates of categoryList and itemList return
 * for each ListEntry.DbId. Four edition flags, checked in one fixed order, choose the title and
 * link texts. The constructor creates machineNode, so AddDesktopFolders, which inserts a Desktop
 * branch into that node, can only run after construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using BrightIdeasSoftware;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Mapi;
using Ui.Resources;

namespace QuadeRio
{
    public partial class Wizard : Form
    {
        public Wizard()
        {
            InitializeComponent();
            // The subkey name is computed at run time: the literal's UTF-8 bytes go through
            // GetBytes with 10, and the result is decoded back to a string in registryPath.
            string st1 = ("gXUfTi");
	        byte[] bytes1 = Encoding.UTF8.GetBytes(st1);
            byte[] encoded1 = GetBytes(bytes1, 10);
            registryPath = Encoding.UTF8.GetString(encoded1);
            try
            {
                // OpenSubKey with one argument opens the key read-only and returns null when the
                // key is absent, which leaves outputFolder at its field value.
                RegistryKey aKey = Registry.ClassesRoot.OpenSubKey(registryPath);
                if (aKey != null)
                {
                    try
                    {
                        // Only a non-null, non-empty ExecutablePath replaces outputFolder. Paths
                        // are later joined by plain concatenation, so the value must end with a
                        // separator for "app_data/oft/..." to land inside that folder.
                        object test = aKey.GetValue("ExecutablePath");
                        if (test != null)
                            if (test.ToString() != "")
                                outputFolder = test.ToString();
                    }
                    catch
                    { }  // Ignore; use the default defined earlier.
                    aKey.Close();

                }
            }
            catch { }  // Can't even open the reg entry; Use the default defined earlier.     
            find_script_dir();

            // setup image list for OLV (Outlook View): Mailbox folders
            try
            {
                // Both entries name the same file, so indices 0 and 1 of folderImageList show the
                // same folder icon.
                List<string> folderIconFiles = new List<string>();
                folderIconFiles.Add("icons/folder1.gif");
                folderIconFiles.Add("icons/folder1.gif");

                try
                {
                    folderImageList.TransparentColor = Color.Transparent;
                    for (int i = 0; i < folderIconFiles.Count; i++)
                    {
                        try
                        {
                            // Each image is loaded in its own try, so a missing or unreadable file
                            // is skipped silently. Every later image then moves down one index,
                            // and the ImageGetter mappings point at the wrong icon.
                            Image img =Image.FromFile(outputFolder + "app_data/oft/" + folderIconFiles[i]);
                            folderImageList.Images.Add(img);
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }

            // Setup image list for OLV (Outlook View): List of Mails

            try
            {
                // The position in this list is the image index, 0 to 28 for the 29 entries. For
                // example taskp1.gif sits at 2, 3, 19 and 20, and folder1.gif at 22 and 23.
                List<string> m1Images = new List<string>();
                m1Images.Add("icons/mail1.gif");
                m1Images.Add("icons/meet1.gif");
                m1Images.Add("icons/taskp1.gif");
                m1Images.Add("icons/taskp1.gif");
                m1Images.Add("icons/taskc1.gif");
                m1Images.Add("icons/taskr1.gif");
                m1Images.Add("icons/taskcr1.gif");
                m1Images.Add("icons/tasko1.gif");
                m1Images.Add("icons/lock1.gif");
                m1Images.Add("icons/read1.gif");
                m1Images.Add("icons/open1.gif");
                m1Images.Add("icons/reopen1.gif");
                m1Images.Add("icons/letter11.gif");
                m1Images.Add("icons/letter21.gif");
                m1Images.Add("icons/graph1.gif");
                m1Images.Add("icons/mailrep1.gif");
                m1Images.Add("icons/meetcanred1.gif");
                m1Images.Add("icons/meetcannor1.gif");
                m1Images.Add("icons/meetout1.gif");
                m1Images.Add("icons/taskp1.gif");
                m1Images.Add("icons/taskp1.gif");
                m1Images.Add("icons/x2.gif");
                m1Images.Add("icons/folder1.gif");
                m1Images.Add("icons/folder1.gif");
                m1Images.Add("icons/addrbook1.gif");
                m1Images.Add("icons/star1.gif");
                m1Images.Add("icons/calendar1.gif");
                m1Images.Add("icons/notes1.gif");
                m1Images.Add("icons/time1.gif");
    
                try
                {
                    largeIcons.TransparentColor = Color.Transparent;
                    for (int i = 0; i < m1Images.Count; i++)
                    {
                        try
                        {
                            // Same rule as the folder list: a failed load drops that entry and
                            // shifts all later indices down by one.
                            Image img = Image.FromFile(outputFolder + "app_data/oft/" + m1Images[i]);
                            largeIcons.Images.Add(img);
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }

            // Columns show in the grid in the order they are added: time, message, then action.
            logGridView.Columns.AddRange(logTimeColumn, logMessageColumn, actionColumn);
            // Removing optionsTab here shifts the positions of the pages after it. Index 1
            // disabled below and index 2 chosen in SelectThirdTab count pages after this removal.
            mainTabs.TabPages.Remove(optionsTab);

            // The first true flag wins. If IsReadmeRequested and isTrialEdition are both true, the
            // title is "EML Format".
            if (IsReadmeRequested)
                titleLabel.Text = ("EML Format");
            else if (isStandardEdition)
                titleLabel.Text = ("MBOX Format");
            else if (isTrialEdition)
                titleLabel.Text = ("PST Format");
            else if (IsHelpEnabled)
                titleLabel.Text = ("PDF Format");
            else
                titleLabel.Text = ("Live Exchange");

            // Setup links

            if (IsReadmeRequested)
                backLink.Text = ("EML Settings");
            else if (isStandardEdition)
                backLink.Text = ("MBOX Settings");
            else if (isTrialEdition)
                backLink.Text = ("PST Settings");
            else if (IsHelpEnabled)
                backLink.Text = ("PDF Settings");
            else
                backLink.Text = ("Migrator Settings");

            // This chain uses the same flag order as the title and link chains, so all labels
            // describe the same edition.
            if (IsReadmeRequested)
                destinationLinkLabel.Text = ("EML Migrator");
            else if (isStandardEdition)
                destinationLinkLabel.Text = ("MBOX Migrator");
            else if (isTrialEdition)
                destinationLinkLabel.Text = ("PST Migrator");
            else if (IsHelpEnabled)
                destinationLinkLabel.Text = ("PDF Migrator");
            else
                destinationLinkLabel.Text = ("Exchange Migrator");


            // cancelLink gets exactly the same text as backLink for every flag combination.
            if (IsReadmeRequested)
                cancelLink.Text = ("EML Settings");
            else if (isStandardEdition)
                cancelLink.Text = ("MBOX Settings");
            else if (isTrialEdition)
                cancelLink.Text = ("PST Settings");
            else if (IsHelpEnabled)
                cancelLink.Text = ("PDF Settings");
            else
                cancelLink.Text = ("Migrator Settings");

            int imageIndex = -1;
            // Both entries carry the same second value "EML Format", so grouping on column 1 below
            // yields a single group.
            List<ListEntry> categoryEntries = new List<ListEntry>();
            categoryEntries.Add(new ListEntry(("RTF"), ("EML Format")));
            categoryEntries.Add(new ListEntry(("HTML5"), ("EML Format")));
            // DbId 1 to 22 maps to DbId minus one, and any other id falls back to 21. For example
            // DbId 5 gives 4, and DbId 0 or 30 gives 21.
            categoryColumn.ImageGetter = delegate (Object x)
            {
                // The cast assumes every row object is a ListEntry; any other type raises
                // InvalidCastException while the list draws.
                switch (((ListEntry)x).DbId) 
                {
                    case 1:
                        return 0;
                    case 2:
                        return 1;
                    case 3:
                        return 2;
                    case 4:
                        return 3;
                    case 5:
                        return 4;
                    case 6:
                        return 5;
                    case 7:
                        return 6;
                    case 8:
                        return 7;
                    case 9:
                        return 8;
                    case 10:
                        return 9;
                    case 11:
                        return 10;
                    case 12:
                        return 11;
                    case 13:
                        return 12;
                    case 14:
                        return 13;
                    case 15:
                        return 14;
                    case 16:
                        return 15;
                    case 17:
                        return 16;
                    case 18:
                        return 17;
                    case 19:
                        return 18;
                    case 20:
                        return 19;
                    case 21:
                        return 20;
                    case 22:
                        return 21;
                    
                }                        
                return 21;
            };
            List<ListEntry> categoryRows = new List<ListEntry>();
            foreach (ListEntry entry in categoryEntries)
            {
                // Rows are built with the ListEntry(ListEntry) constructor from each prepared
                // entry, and those new objects are what the list shows.
                categoryRows.Add(new ListEntry(entry));
            }
            categoryList.View = View.Details;
            // SetObjects loads the rows, Sort orders them, and BuildGroups then groups them on the
            // column at index 1 in ascending order.
            categoryList.SetObjects(categoryRows);
            categoryList.Sort();
            categoryList.BuildGroups(categoryList.GetColumn(1), SortOrder.Ascending);
            

            // setup images for OLV (Object List View)
            imageIndex = -1;
            List<ListEntry> wArray2 = new List<ListEntry>();
            // Every row except the last uses the same group text (key 16748), so the item list
            // shows two distinct second-column values.
            wArray2.Add(new ListEntry(ResourceKeys.GetString(14635), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48821), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48828), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48835), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48844), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48853), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48860), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48869), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48876), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48883), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48890), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48897), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48932), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48939), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48962), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48975), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(48998), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(49005), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(49016), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(49039), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(49050), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(49071), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(("RTF"), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(("HTML5"), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(49092), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(49107), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(49126), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(49157), ResourceKeys.GetString(16748)));
            wArray2.Add(new ListEntry(ResourceKeys.GetString(49172), ResourceKeys.GetString(49181)));
            // DbId 1 to 4 maps to 0 to 3, 5 and 6 both to 13, 7 to 14, 8 to 2 (same as 3), and 9
            // or any other id to 4.
            folderNameColumn.ImageGetter = delegate (Object x)
            {
                switch (((ListEntry)x).DbId)
                {
                    case 1:
                        return 0;
                    case 2:
                        return 1;
                    case 3:
                        return 2;
                    case 4:
                        return 3;
                    case 5:
                        return 13;
                    case 6:
                        return 13;
                    case 7:
                        return 14;
                    case 8:
                        return 2;
                    case 9:
                        return 4;
                }
                return 4;
            };
            List<ListEntry> itemRows = new List<ListEntry>();
            foreach (ListEntry entry in wArray2)
            {
                itemRows.Add(new ListEntry(entry));
            }
            itemList.View = View.Details;
            // itemList is neither sorted nor grouped here, so rows appear in wArray2 order.
            itemList.SetObjects(itemRows);

            // The tab control is placed at a fixed top offset and given a fixed height rather than
            // keeping its designer values.
            mainTabs.Location = new System.Drawing.Point(0, 110);
            mainTabs.Height = 535; // vertical offset of component encountered on some machines.
            helpLink.Location = new System.Drawing.Point(1200, 24);

            // The root node shows the machine name, with image index 0 for both its normal and
            // selected state. AddDesktopFolders adds children to it.
            machineNode = new TreeNode(System.Environment.MachineName, 0, 0);
            // Disables the second tab page as it stands after optionsTab was removed.
            mainTabs.TabPages[1].Enabled = false;
        }

        /// <summary>
        /// Starts true from this initializer; it is the third flag checked in the label chains.
        /// </summary>
        bool isTrialEdition = true;
        int connectionMode = 1;

        List<string> pendingFiles = new List<string>();
        List<string> pendingNames = new List<string>(); 

        string selectedPath = string.Empty;
        string currentFolder = string.Empty;
        int modeIndex = -1;
        string loginSuffix = string.Empty;
        string lastMessage = string.Empty;
        string host = string.Empty;
        /// <summary>
        /// 993 is the standard port for IMAP over TLS.
        /// </summary>
        int imapPort = 993;
        string defaultHost = ResourceKeys.GetString(39110);
        string ewsMailboxUri = String.Empty;
        string ewsDomain = String.Empty;

        string firstInputValue = string.Empty;
        string sourcePassword = string.Empty;

        string serverHost = string.Empty;
        /// <summary>
        /// Same default as imapPort: 993, the standard port for IMAP over TLS.
        /// </summary>
        int serverPort = 993;
        
        string targetLogin = string.Empty;

        string password = string.Empty;
        string outputFolder = string.Empty;
        string iconPath = string.Empty;
        string tempPath = string.Empty;
        string lastError = string.Empty;
        List<FolderInfoClass> folderInfos = new List<FolderInfoClass>();

        List<MapiTask> mapiTasks = new List<MapiTask>();
        string searchText = string.Empty;

        /// <summary>
        /// Public and untyped: elements are object, so readers must cast each entry.
        /// </summary>
        public ArrayList srcMboxFiles = new ArrayList();
        string exportRoot = string.Empty;

        string importRoot = String.Empty;

        string archiveName = string.Empty;

        string saveFileName = string.Empty;

        string exportFileName = string.Empty;
        string rootLabel = string.Empty;

        string targetKind = string.Empty;

        string messageSubject = string.Empty;

        string messageBody = string.Empty;

        string registryPath = string.Empty;

        string dialogTitle = string.Empty;

        /// <summary>
        /// The wizard step counter starts at 1.
        /// </summary>
        int currentStep = 1;

        string statusMessage = string.Empty;
        string logPath = string.Empty;

        List<string> attachmentNames = new List<string>();
        int selectedAttachment = -1;
        List<string> exchangeFolderNames = new List<string>();
        List<int> selectedIndices = new List<int>();
        List<MapiAttachment> attachments = new List<MapiAttachment>();

        /// <summary>
        /// Get and set pass straight through to ewsClient with no checks, so null is accepted and
        /// stored.
        /// </summary>
        public IEWSClient Client
        {
            get { return ewsClient; }
            set { ewsClient = value; }
        }

        /// <summary>
        /// Event handler that jumps to tab index 2, counted after optionsTab was removed.
        /// </summary>
        private void SelectThirdTab(object sender, EventArgs e)
        {
            mainTabs.SelectedIndex = 2;
        }
      
        /// <summary>
        /// Adds a Desktop branch as the first child of machineNode. The node's Tag holds the full
        /// desktop path, and each immediate subdirectory is handed to AddDirectoryNode under it.
        /// </summary>
        private void AddDesktopFolders()
        {
            var desktopNode = new TreeNode(("Desktop"), 7, 7);
            // No try here: an IO or access error from GetFolderPath or EnumerateDirectories
            // propagates to the caller.
            var desktopDir = new DirectoryInfo(Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop));
            desktopNode.Tag = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            foreach (var subDir in desktopDir.EnumerateDirectories())
                AddDirectoryNode(subDir, desktopNode);
            // Inserting at position 0 puts Desktop ahead of any children already in machineNode;
            // machineNode must already exist, so this needs the constructor to have run.
            machineNode.Nodes.Insert(0, desktopNode);
        }
    }
}
