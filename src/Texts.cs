/*
 * The program's named texts and small shared types: Strings, GlobalData and TheForm.rApp for
 * src/Wizard.FillTree.cs and src/Wizard.DocumentExports.cs, Lang with its Statement() extension
 * for src/Wizard.FolderTree.cs, the rows of the two object lists (ListEntry), and the delegate types the form marshals with.
 * Unlike the ResourceKeys lookups these are named texts, so they hold plain words.
 */
using System.Windows.Forms;

namespace QuadeRio
{
    public static class Strings
    {
        public const string OPENSTOREFAILMSG = "The mailbox store could not be opened.";
        public const string CONNERRBEFORELOGIN = "The mailbox ";
        public const string CONNERRBEFORELOGIN2 = " could not be read with these credentials.";
        public const string CONNERROREXIT = "Could not connect or sign in to the server.";
        public const string IF_INBOX = "INBOX";
        public const string SEPERATOR = "/";
    }

    public static class GlobalData
    {
        public static string Inbox = "Inbox";
        public static string MAILBOXS = "Mailboxes";
    }

    /// <summary>
    /// The application's named message lookup: GetString gives the text kept under a name, or
    /// the name and its number when none is kept.
    /// </summary>
    public static class TheForm
    {
        public static readonly AppTexts rApp = new AppTexts();

        public class AppTexts
        {
            public string GetString(string name, int id)
            {
                switch (name)
                {
                    case "Openning":
                        return "Opening the output folder...";
                    case "MissWord":
                        return "Microsoft Word is not installed on this computer.";
                }
                return name + " (" + id + ")";
            }
        }
    }

    /// <summary>
    /// One row of categoryList or itemList: Name shows in column 0 and Group in column 1.
    /// </summary>
    public class ListEntry
    {
        public string Name { get; set; }
        public string Group { get; set; }
        public int DbId { get; set; }

        public ListEntry(string name, string group)
        {
            Name = name;
            Group = group;
        }

        public ListEntry(ListEntry copy)
        {
            Name = copy.Name;
            Group = copy.Group;
            DbId = copy.DbId;
        }
    }

    public class FolderInfoClass
    {
    }

    public delegate void AddTreeNodeDelegate(TreeNode treeNodes, string strSource, int iImage, int yImage);
    public delegate void RenameTreeNodeDelegate(TreeNode treeNode, string nodeText, string fullPath);
    public delegate void CallbackDelegate();
    public delegate void HideButtonDelegate();
    public delegate void ResetFormDelegate();
    public delegate void ResetRefreshStateDelegate();
    public delegate void StartOffice365WorkerDelegate();
    public delegate void StartExchangeWorkerDelegate();
    public delegate void StartWorkerAction();
    public delegate void SetFolderNameAction(string folderName);
}

namespace ExchangeMigratorWizard
{
    public enum Lang
    {
        _Exchange_is_Completed,
        _Lotus_Notes_Completed,
        _THis_Report_is_not_save,
        _Notepad,
        _Select_1_attachment_to_display,
        _You_can_not_close,
        _The_Wizard_has_not_been_completed,
        Inbox
    }
}

namespace DataModelingTemp.Controllers
{
    using ExchangeMigratorWizard;

    public static class LangStatements
    {
        public static string Statement(this Lang text)
        {
            switch (text)
            {
                case Lang._Exchange_is_Completed:
                    return "The Exchange export is completed.";
                case Lang._Lotus_Notes_Completed:
                    return "The Lotus Notes export is completed.";
                case Lang._THis_Report_is_not_save:
                    return "This report is not saved in the trial version.";
                case Lang._Notepad:
                    return "notepad.exe";
                case Lang._Select_1_attachment_to_display:
                    return "Select one attachment to display.";
                case Lang._You_can_not_close:
                    return "You cannot close the wizard while it is working.";
                case Lang._The_Wizard_has_not_been_completed:
                    return "The wizard has not been completed. Exit anyway?";
            }
            return "Inbox";
        }
    }
}
