/*
 * Runs the last step of the wizard for each kind of target: an Exchange mailbox over EWS, an IMAP
 * server through one of three client libraries, or a new PST file. Each method first prepares the
 * target folder. It creates the folder, or in delete mode removes it or leaves the path empty. It
 * then passes the open client or storage to ReadFolderStructure with a numeric mode, writes
 * checkpoint lines through WriteLogLine, resets the form and shows a summary built from resource
 * strings. Afterwards the log estmsc.txt in outputFolder is opened in Notepad if it exists, and
 * any error is shown in a message box before the form is reset.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MailBee.ImapMail;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Storage.Pst;
using Ui.Resources;
namespace QuadeRio
{
    public partial class Wizard
{
/// <summary>
/// Creates a subfolder under the Exchange mailbox root unless delete mode is on, then runs
/// ReadFolderStructure with mode 11, logs and reports; exportMode 21 picks between two pairs of
/// summary strings.
/// </summary>
private void RunExchangeFolderOperation()
	{
		try
		{
string strmf = string.Empty;
if(!deleteCheckBox.Checked) 
{ 
 
// The folder name is the path text plus firstInputValue, e.g. "Inbox" and "Backup" give
// "Inbox\Backup"; in delete mode it stays empty and no folder is created.
strmf = pathTextBox.Text.ToString()+"\\" + firstInputValue;}
else
{ 
	strmf = string.Empty;
}
// exchangeFolderPath and exchangeFolder are fields, set here before ReadFolderStructure is called,
// so they hold this run's target while it runs.
exchangeFolderPath = strmf;

IEWSClient exchangeClient = Client;
string rootUri = exchangeMailbox.RootUri;
if(!deleteCheckBox.Checked) exchangeFolder = exchangeClient.CreateFolder(rootUri, strmf);
// Called in delete mode too, with exchangeFolder left as it was.
ReadFolderStructure(11,null,null,"", "", "", null, null, null);
string strnewmessage ;
  if (isDirectoryScanned) 
 strnewmessage = ResourceKeys.GetString(18199); else strnewmessage = ResourceKeys.GetString(18238);
string strsavedname = pathTextBox.Text.Trim();
	try
 {
 string currcreatedf = string.Empty;
if(!deleteCheckBox.Checked) currcreatedf = "CHECKPOINT: CREATED FOLDER: " +pathTextBox.Text.Trim(); else currcreatedf = ResourceKeys.GetString(19477);
 {WriteLogLine(currcreatedf);}
	// The same isDirectoryScanned flag that chose the first summary text also picks the second log
	// line.
	if(isDirectoryScanned)
		{string[] args = new string[1];
args[0] = ResourceKeys.GetString(18059); 
WriteLogLine(string.Concat(args));}
	else
		{string[] args = new string[1];
args[0] = ResourceKeys.GetString(18114); 
WriteLogLine(string.Concat(args));}
		 }
		 catch{        
             }
if(deleteCheckBox.Checked)
{
  if (exportMode == 21)
 strnewmessage += ResourceKeys.GetString(21933);
 else
 strnewmessage += ResourceKeys.GetString(22105);
}
 else if (exportMode == 21)
 strnewmessage += ResourceKeys.GetString(22279) + strsavedname;
 else
 strnewmessage += ResourceKeys.GetString(22421) + strsavedname;

ResetForm();
	TopMostMessageBox.Show(strnewmessage, dialogTitle);
	// The extra notice appears only after the summary and only when isIncludeAttachments is set.
	if(isIncludeAttachments)
	{
		strnewmessage = ResourceKeys.GetString(19072);
		DialogResult dr = TopMostMessageBox.Show(strnewmessage, dialogTitle);
	}
	// The log path is plain concatenation, e.g. outputFolder "C:\Logs" gives "C:\Logs\estmsc.txt".
	string filepath1 = outputFolder + "\\estmsc.txt";
if( File.Exists(filepath1) ) 
{
   System.Diagnostics.Process notepadProcess = System.Diagnostics.Process.Start("notepad.exe", filepath1);
}

		}
		catch( Exception ex)
		{
			// An exception from folder creation or traversal skips the log lines and summary
			// entirely.
			MessageBox.Show( ex.Message );
			ResetForm();
			return;
		}

	}

/// <summary>
/// Same flow as RunExchangeFolderOperation but with ReadFolderStructure mode 23 and a single pair
/// of summary strings, with no exportMode check.
/// </summary>
private void RunExchangeSimpleOperation()
	{
		try
		{
	
string strmf = string.Empty;
if(!deleteCheckBox.Checked) 
{ 
strmf = pathTextBox.Text.ToString()+"\\" + firstInputValue;
}
else  strmf = string.Empty;
exchangeFolderPath = strmf;

IEWSClient exchangeClient = Client;
string rootUri = exchangeMailbox.RootUri;
if(!deleteCheckBox.Checked)
	exchangeFolder = exchangeClient.CreateFolder(rootUri, strmf);
ReadFolderStructure(23,null,null,"", "", "", null, null, null);
string strnewmessage ;
if (isDirectoryScanned)
 strnewmessage = ResourceKeys.GetString(18199); else strnewmessage = ResourceKeys.GetString(18238);
string strsavedname = pathTextBox.Text.Trim();
	 try
 {
 string currcreatedf = string.Empty;
if(!deleteCheckBox.Checked) currcreatedf = "CHECKPOINT: CREATED FOLDER: " +pathTextBox.Text.Trim(); else currcreatedf = ResourceKeys.GetString(19477);
 {WriteLogLine(currcreatedf);}
	if(isDirectoryScanned)
		{string[] args = new string[1];
args[0] = ResourceKeys.GetString(18059); 
WriteLogLine(string.Concat(args));}
	else
		{string[] args = new string[1];
args[0] = ResourceKeys.GetString(18114); 
WriteLogLine(string.Concat(args));}
	}
	catch
	{
	}

if(deleteCheckBox.Checked)
 strnewmessage += ResourceKeys.GetString(22565);
 else
 strnewmessage += ResourceKeys.GetString(22731) + strsavedname;
ResetForm();
	DialogResult dr1 = TopMostMessageBox.Show(strnewmessage, dialogTitle);
	if(isIncludeAttachments)
	{
		strnewmessage = ResourceKeys.GetString(19072);
		TopMostMessageBox.Show(strnewmessage, dialogTitle);
		
	}
	string filepath1 = outputFolder + "\\estmsc.txt";
if( File.Exists(filepath1) ) 
{
   System.Diagnostics.Process notepadProcess = System.Diagnostics.Process.Start("notepad.exe", filepath1);
}

		}
		catch( Exception ex)
		{
			MessageBox.Show( ex.Message );
			ResetForm();
			return;
		}

	}

/// <summary>
/// appendCheckBox selects Chilkat; otherwise connectionState 0 selects the Aspose client and any
/// other value MailBee. Each branch prepares the folder named bmx or targetFolder, then runs
/// ReadFolderStructure with mode 13.
/// </summary>
private void RunImapOperation()
	{
	try
	{
		try
		{
			if(appendCheckBox.Checked) 
			{
				Chilkat.Imap imap = null;
				

 // If the component cannot be built or unlocked, an error box is shown and the method returns
 // before any summary.
 try
 {
 imap = new Chilkat.Imap();
 imap.UnlockComponent("Anything for 30-day trial");
 }
 catch
 {
 
	MessageBoxButtons buttons1 = MessageBoxButtons.OK;
DialogResult result1 = MessageBox.Show("To use this version you require free or full license of Chilkat Email library V9.44.0; use MailKit/Legacy version for Gmail; if on snap it is fine.",dialogTitle, buttons1, MessageBoxIcon.Error);
return;
 }

    imap.Ssl = true; //  SSL for IMAP has traditionally been implemented
						//  on a dedicated port.  For example, the standard
						//  port for IMAP is  143 whereas the standard port
						//  for IMAP with SSL is 993.  If the server is
						//  using  SSL, the following line is required
						//  in order to vector the IMAP connection through SSL.

    imap.Port = serverPort;

    // A failed connect or login skips folder setup and traversal, yet the summary below is still
    // shown.
    bool bConnect = imap.Connect(serverHost);
	bool success = true;

	if (bConnect) 
	{
    success = imap.Login(targetLogin,password);

    if (success) 
	{
	string bmx;
	bmx = pathTextBox.Text.ToString();
	 try
 {
 if(!deleteCheckBox.Checked)
{
string mirrowfol;
mirrowfol = firstInputValue;
// With isLoginChecked, dots become underscores, so "john.doe" is appended as "john_doe".
if (isLoginChecked)
	{
	mirrowfol = mirrowfol.Replace('.','_');
	bmx = bmx + "\\" + mirrowfol; 
	}
	else
	bmx = bmx + "\\" + firstInputValue;
}

	// For modes 20, 25 and 28 the appended subfolder is dropped and the path text alone is the
	// target. In delete mode bmx is still the plain path text, which is deleted, then cleared.
	if (exportMode == 20 || exportMode == 25 || exportMode == 28) 
	{
		if (!deleteCheckBox.Checked)
			bmx = pathTextBox.Text.ToString();
		else
			{
				try
				{
					bool sucbm = imap.DeleteMailbox(bmx);
					}
					catch
{
}
				bmx = string.Empty;
			}
	}
	else
	{
		if (!deleteCheckBox.Checked)
			// create the new folder.
			success = imap.CreateMailbox(bmx);
		else
		{
			try
{
			imap.DeleteMailbox(bmx);
}
			catch
{
}
			bmx = string.Empty;
		}
	}
}
	 catch
	 {
	 }

// bmx is empty here in delete mode; the Chilkat client goes in the eighth argument and the other
// two client slots are null.
ReadFolderStructure(13,null,null,bmx, "", "", null, imap, null);

try
			{
    bool bDisconnect = imap.Disconnect();
									}
									 catch
{
}
	}
	}
	}
				else
{

string targetFolder;
targetFolder = pathTextBox.Text.ToString();
// iclientimap stays null unless connectionState is 0, while mailBeeImap is always constructed.
Aspose.Email.Clients.Imap.ImapClient iclientimap = null;

	MailBee.ImapMail.Imap mailBeeImap = new MailBee.ImapMail.Imap();

if( connectionState == 0 )
{
	iclientimap = new Aspose.Email.Clients.Imap.ImapClient(serverHost, serverPort, targetLogin, password);
	// 400000 milliseconds, about 6.7 minutes, for long transfers.
	iclientimap.Timeout = 400000;
	iclientimap.SecurityOptions = Aspose.Email.Clients.SecurityOptions.Auto;

 try
 {
  if(!deleteCheckBox.Checked)
{
string mirrowfol;
mirrowfol = firstInputValue;
if (isLoginChecked)
	{
	mirrowfol = mirrowfol.Replace('.','_');
	targetFolder = targetFolder + "\\" + mirrowfol; 
	}
	else
	targetFolder = targetFolder + "\\" + firstInputValue;
}

	if (exportMode == 20 || exportMode == 25 || exportMode == 28) 
	{
		if (!deleteCheckBox.Checked)
			targetFolder = pathTextBox.Text.ToString();
		else
		{
			try
			{
			iclientimap.DeleteFolder(targetFolder);
			}
			catch
			{
			}
			targetFolder = string.Empty;
		}
	}
	else
	{
		if (!deleteCheckBox.Checked)
		{
		 // Checking first means an existing folder is reused instead of created again.
		 if (!iclientimap.ExistFolder(targetFolder))
			iclientimap.CreateFolder(targetFolder);
		}
		else
		{
			try
{
		iclientimap.DeleteFolder(targetFolder);
}
	catch
{
}
			targetFolder = string.Empty;
		}
	}
}
	 catch
	 {
	 }
}
else
{
	 try
 {
mailBeeImap = new MailBee.ImapMail.Imap();
	
   // If connect or login fails, targetFolder keeps the bare path text and traversal still runs with an
   // unconnected client.
   if (mailBeeImap.Connect(serverHost, serverPort)) {
		if(mailBeeImap.Login(targetLogin,password))
		{
if(!deleteCheckBox.Checked)
{
string mirrowfol;
mirrowfol = firstInputValue;
if (isLoginChecked)
	{
	mirrowfol = mirrowfol.Replace('.','_');
	targetFolder = targetFolder + "\\" + mirrowfol; 
	}
	else
	targetFolder = targetFolder + "\\" + firstInputValue;
}

	if (exportMode == 20 || exportMode == 25 || exportMode == 28) 
	{
		if (!deleteCheckBox.Checked)
			targetFolder = pathTextBox.Text.ToString();
		else
		{
			try
			{
			bool sucbm = mailBeeImap.DeleteFolder(targetFolder);
}
	catch
{
}
			targetFolder = string.Empty;
		}
	}
	else
	{
		if (!deleteCheckBox.Checked)
		{
		 // A folder list filtered by targetFolder that comes back empty means the folder is absent, so
		 // only then is it created.
		 FolderCollection hereFolders = mailBeeImap.DownloadFolders(false, null, targetFolder);
		if (hereFolders.Count == 0) 
			mailBeeImap.CreateFolder(targetFolder);
		}
		else
		{
			try
{
			mailBeeImap.DeleteFolder(targetFolder);
}
	catch
{
}
			targetFolder = string.Empty;
		}
	}
		}
		
   }
 }
	 catch
	 {
	 }
}
	// Both client slots are passed; ReadFolderStructure receives the Aspose client or null, plus
	// the MailBee instance.
	ReadFolderStructure(13,null,null,targetFolder, "", "", iclientimap, null, mailBeeImap);
	try
			{
    // connectionState again decides which client is closed, mirroring the choice at setup.
    if(connectionState == 0 )
	{
			iclientimap.Dispose();
	}
	else
	{
	bool bDisconnect1 = mailBeeImap.Disconnect();
	}
									}
									 catch
{
}
}
}
		catch( Exception ex)
		{
			MessageBox.Show( ex.Message );
			ResetForm();
			return;
		}

	// Reached after any of the three branches, including a failed connection, unless an exception
	// returned earlier.
	string strnewmessage;
	if (isDirectoryScanned) strnewmessage = ResourceKeys.GetString(18199); else strnewmessage = ResourceKeys.GetString(18238);
	string strsavedname = pathTextBox.Text.Trim();
	 try
 {
 string currcreatedf = string.Empty;
 // In delete mode a resource string replaces the checkpoint text in the log.
 if(!deleteCheckBox.Checked) currcreatedf = "CHECKPOINT: CREATED FOLDER: " +pathTextBox.Text.Trim();
 else currcreatedf = ResourceKeys.GetString(19477);
 WriteLogLine(currcreatedf);
	if(isDirectoryScanned)
		{string[] args = new string[1];
args[0] = ResourceKeys.GetString(18059); 
WriteLogLine(string.Concat(args));}
	else
		{string[] args = new string[1];
args[0] = ResourceKeys.GetString(18114); 
WriteLogLine(string.Concat(args));}
 }
	 catch
	 {
	 }

	// Each exportMode among 17, 19, 20 and 24 to 28 adds its own text; any other value leaves only
	// the base message.
	if(deleteCheckBox.Checked)
	{
		if (exportMode == 17) strnewmessage += ResourceKeys.GetString(19514);
		else if (exportMode == 24) strnewmessage += ResourceKeys.GetString(19676);
		else if (exportMode == 19) strnewmessage += ResourceKeys.GetString(19842);
		else if (exportMode == 20) strnewmessage += ResourceKeys.GetString(20004);
		else if (exportMode == 25) strnewmessage += ResourceKeys.GetString(20176);
		else if (exportMode == 26) strnewmessage += ResourceKeys.GetString(20346);
		else if (exportMode == 27) strnewmessage += ResourceKeys.GetString(20528);
		else if (exportMode == 28) strnewmessage += ResourceKeys.GetString(20694);
	}
	else if (exportMode == 17) strnewmessage += ResourceKeys.GetString(20844) + strsavedname;
	else if (exportMode == 24) strnewmessage += ResourceKeys.GetString(20976) + strsavedname;
	else if (exportMode == 19) strnewmessage += ResourceKeys.GetString(21112) + strsavedname;
	else if (exportMode == 20) strnewmessage += ResourceKeys.GetString(21244) + strsavedname;
	else if (exportMode == 25) strnewmessage += ResourceKeys.GetString(21386) + strsavedname;
	else if (exportMode == 26) strnewmessage += ResourceKeys.GetString(21526) + strsavedname;
	else if (exportMode == 27) strnewmessage += ResourceKeys.GetString(21678) + strsavedname;
	else if (exportMode == 28) strnewmessage += ResourceKeys.GetString(21814) + strsavedname;

	// Here the log opens before the summary box, unlike the other methods.
	ResetForm();
	string filepath1 = outputFolder + "\\estmsc.txt";
if( File.Exists(filepath1) ) 
{
   System.Diagnostics.Process notepadProcess = System.Diagnostics.Process.Start("notepad.exe", filepath1);
}
 	DialogResult dr1 = TopMostMessageBox.Show(strnewmessage, dialogTitle);
	if(isIncludeAttachments)
	{
		strnewmessage = ResourceKeys.GetString(19072);
		DialogResult dr = TopMostMessageBox.Show(strnewmessage, dialogTitle);
	}
	}
		catch( Exception ex)
		{
			MessageBox.Show( ex.Message );
			ResetForm();
		}

	}

/// <summary>
/// Writes either into per-folder output (folderMode with date stamp) or into one new PST at the
/// path text, then reports the destination.
/// </summary>
private void RunPstOperation()
	{
		try
		{
		Exception failure = null;
		try
		{
			// In this mode no PST is created here and ReadFolderStructure gets a null root folder.
			if(folderMode && dateStampCheckBox.Checked)
			{
				ReadFolderStructure(0,null,null,"", "", "", null, null, null);
			}
			else
			{
				// Creates a Unicode PST and sets its display name to the save dialog's file name
				// before traversal starts at its root folder.
				pstStorage = PersonalStorage.Create(pathTextBox.Text.Trim(), FileFormatVersion.Unicode);
				pstStorage.Store.ChangeDisplayName(saveDialog.FileName);
				ReadFolderStructure(0,null,pstStorage.RootFolder,"", "", "", null, null, null);
			}
		}
		catch (Exception ex)
		{
			failure = ex;
		}
		// Errors from creation or traversal are caught above, so the storage is still disposed; the
		// error then goes to the outer catch, which shows it in place of the summary.
		try
		{
			if (pstStorage != null) pstStorage.Dispose();
		}
		catch
		{
		}
		if (failure != null) throw failure;

		string strallmessages;
if(isDirectoryScanned) strallmessages = ResourceKeys.GetString(18199); else strallmessages = ResourceKeys.GetString(18238);
string reportedPath = pathTextBox.Text.Trim();
// Keeps everything up to and including the last backslash, e.g. "C:\Out\mail.pst" becomes
// "C:\Out\".
if(folderMode && dateStampCheckBox.Checked)
{
int pathSlash;
  pathSlash = pathTextBox.Text.LastIndexOf('\\');
  if (pathSlash != -1)
{
reportedPath = pathTextBox.Text.Substring(0);
reportedPath = reportedPath.Remove(pathSlash+1);
}
}
strallmessages += ResourceKeys.GetString(18307) + reportedPath;
 try
 {
 string currcreatedf = "CHECKPOINT: CREATED FOLDER: " + reportedPath;
 WriteLogLine(currcreatedf);
	if(isDirectoryScanned)
		{string[] args = new string[1];
args[0] = ResourceKeys.GetString(18059); 
WriteLogLine(string.Concat(args));}
	else
		{string[] args = new string[1];
args[0] = ResourceKeys.GetString(18114); 
WriteLogLine(string.Concat(args));}
 }
	 catch
	 {
	 }
string strfolder = string.Empty;
// strfolder stays empty when the path has no backslash, so Directory.Exists below is false.
int folderSlash = pathTextBox.Text.LastIndexOf('\\');
if (folderSlash != -1)
{
strfolder = pathTextBox.Text.Substring(0);
strfolder = strfolder.Remove(folderSlash+1);
}
ResetForm();
 	TopMostMessageBox.Show(strallmessages, dialogTitle);
	if(isIncludeAttachments)
	{
		strallmessages = ResourceKeys.GetString(19072);
		DialogResult dr = TopMostMessageBox.Show(strallmessages, dialogTitle);
	}
	string filepath1 = outputFolder + "\\estmsc.txt";
if( File.Exists(filepath1) ) 
{
   System.Diagnostics.Process notepadProcess = System.Diagnostics.Process.Start("notepad.exe", filepath1);
}
if( Directory.Exists(strfolder) ) 
{
   System.Diagnostics.Process explorerProcess = System.Diagnostics.Process.Start("explorer.exe", strfolder);
}
		}
		catch( Exception ex)
		{
			MessageBox.Show( ex.Message );
			ResetForm();
		}

	}
}
}
