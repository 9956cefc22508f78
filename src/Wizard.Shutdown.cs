/*
 * Disposes the form's components, warns while the worker thread runs or else offers to end
 * matching processes, shows the second tab, and lets the tree draw its own nodes. Only
 * ConfirmAndKillProcesses reads shared state: workerThread.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using BrightIdeasSoftware;
using Chilkat;
using NReco.PdfGenerator;
using Ui.Resources;

namespace QuadeRio
{
	public partial class Wizard : Form
	{
		protected override void Dispose(bool disposing)
		{
			// Components are released only on an explicit Dispose, and only if created.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void ConfirmAndKillProcesses(object sender, EventArgs e)
		{
			try
			{
				bool workerRunning = false;
				if (this.workerThread != null)
				{
					try
					{
						if (this.workerThread.IsAlive)
						{
							// The thread runs on while the warning is shown, since suspending it
							// could stop it inside a lock the UI needs; workerRunning then skips the kill
							// prompt.
							workerRunning = true;
							string text = ResourceKeys.GetString(8202);
							MessageBoxButtons buttons = MessageBoxButtons.OK;
							DialogResult dialogResult = MessageBox.Show(text, this.dialogTitle, buttons, MessageBoxIcon.Exclamation);
						}
					}
					catch
					{
						// If the warning throws, the kill prompt is shown instead.
						workerRunning = false;
					}
				}
				if (!workerRunning)
				{
					string text = ResourceKeys.GetString(8378);
					MessageBoxButtons buttons = MessageBoxButtons.YesNo;
					DialogResult dialogResult = MessageBox.Show(text, this.dialogTitle, buttons, MessageBoxIcon.Question);
					if (dialogResult == DialogResult.Yes)
					{
						Process[] processes = Process.GetProcesses();
						foreach (Process process in processes)
						{
							// Matching uses the lowercased process name; a failed Kill is skipped
							// and the loop goes on.
							if (process.ProcessName.ToLower().Contains(ResourceKeys.GetString(8419)))
							{
								try { process.Kill(); } catch { }
							}
							process.Dispose();
						}
					}
				}
			}
			catch
			{
			}
		}

		private void ShowSecondPage(object sender, EventArgs e)
		{
			this.mainTabs.SelectedIndex = 1;
			this.categoryList.Visible = false;
			this.browseButton.Enabled = false;
			this.backButton.Enabled = true;
		}

		private void OnDrawTreeNode(object sender, DrawTreeNodeEventArgs e)
		{
			e.DrawDefault = true;
		}
	}
}
