/*
 * Fills the folder tree from a mail server, one node per folder labelled with its name and message
 * count. AddFolderNodes walks Exchange or IMAP folders recursively and passes each label to
 * BuildFolderPath. FillTreeUsingOtherMethods does one flat pass through a MailBee IMAP session.
 * Both check cancelRequested before each folder, so a stop takes effect between folders.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Imap;
using MailBee.ImapMail;

namespace QuadeRio
{
	public partial class Wizard : Form
	{
		private void AddFolderNodes(string sOwner, TreeNode nodeParent, ImapClient imap, IEWSClient ewsClient, ExchangeFolderInfoCollection folderColl)
		{
			try
			{
				// modeIndex picks the source: the listed values use ewsClient and folderColl, and
				// every other value uses imap and sOwner.
				switch (modeIndex)
				{
					case 5:
					case 6:
					case 41:
					case 74:
					case 75:
						{
							foreach (ExchangeFolderInfo item in folderColl)
							{
								try
								{
									if (cancelRequested)
									{
										break;
									}
									int icon = 0;
									string text = item.DisplayName + " (" + item.TotalCount + ")";
									BuildFolderPath(text, ref nodeParent, ref icon, item.Uri);
									// Each folder's subfolders are fetched and added beneath
									// currentTreeNode as it stands after BuildFolderPath.
									ExchangeFolderInfoCollection exchangeFolderInfoCollection = ewsClient.ListSubFolders(item);
									AddFolderNodes(string.Empty, currentTreeNode, imap, ewsClient, exchangeFolderInfoCollection);
								}
								catch
								{
								}
							}
							break;
						}
					default:
						{
							ImapFolderInfoCollection imapFolderInfoCollection = imap.ListFolders(sOwner, true);
							foreach (ImapFolderInfo item2 in imapFolderInfoCollection)
							{
								try
								{
									if (cancelRequested)
									{
										break;
									}
									int icon = 0;
									ImapFolderInfo folderInfo = imap.GetFolderInfo(item2.Name);
									string label = folderInfo.Name + " (" + folderInfo.TotalMessageCount + ")";
									string fullLabel = label;
									// A count of -1 is dropped only from the shown label: "Drafts
									// (-1)" shows as "Drafts", while fullLabel still passes "Drafts
									// (-1)".
									label = label.Replace(" (-1)", "");
									BuildFolderPath(label, ref nodeParent, ref icon, fullLabel);
									// The folder's full name becomes sOwner, so the next level
									// lists only this folder's children.
									AddFolderNodes(item2.Name, nodeParent, imap, ewsClient, null);
								}
								catch
								{
								}
							}
							break;
						}
				}
			}
			catch
			{
			}
		}

		public void FillTreeUsingOtherMethods()
		{
			if (connectionMode != 1)
			{
				return;
			}
			MailBee.ImapMail.Imap imap = null;
			try
			{
				imap = new MailBee.ImapMail.Imap();
				if (imap.Connect(host, imapPort))
				{
					if (!imap.Login(firstInputValue, sourcePassword))
					{
						imap.Disconnect();
						return;
					}
					// Invoke runs AddTreeNode on folderTree's thread, and the next lines then read
					// currentTreeNode as the new parent.
					folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), null, Environment.MachineName, 24, 24);
					TreeNode node = currentTreeNode;
					folderTree.Invoke(new AddTreeNodeDelegate(AddTreeNode), node, lastMessage, 0, 0);
					node = currentTreeNode;
					node.Tag = lastMessage;
					node = currentTreeNode;
					node.Tag = lastMessage;
					FolderCollection folderCollection = imap.DownloadFolders();
					int count = folderCollection.Count;
					int num = 0;
					IEnumerator enumerator = folderCollection.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							Folder folder = (Folder)enumerator.Current;
							try
							{
								if (cancelRequested)
								{
									break;
								}
								int icon = 0;
								int messageCount = 0;
								// A folder that cannot be selected keeps a count of 0 and is still
								// added.
								try
								{
									if (imap.SelectFolder(folder.Name))
									{
										messageCount = imap.MessageCount;
									}
								}
								catch
								{
								}
								string text = folder.Name + " (" + messageCount + ")";
								string text2 = text;
								text = text.Replace(" (-1)", "");
								BuildFolderPath(text, ref node, ref icon, text2);
								num++;
							}
							catch
							{
							}
						}
					}
					finally
					{
						IDisposable disposable = enumerator as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
					// The session closes after the loop, whether the loop finished or was
					// cancelled.
					bool bSuccess = imap.Disconnect();
					ResetForm();
				}
			}
			catch
			{
				// A failure after connecting closes the session and resets the form as well.
				try { imap.Disconnect(); } catch { }
				ResetForm();
			}
		}
	}
}
