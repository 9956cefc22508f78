using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuadeRio;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Wizard.Tests
{
    /// <summary>
    /// Runs the real Wizard form on a UI thread with a message loop, as Program.Main does, and
    /// lets a test act on it as a user would. Every message box that appears is recorded and
    /// closed with the result OK.
    /// </summary>
    public sealed class WizardHost : IDisposable
    {
        static readonly object gate = new object();
        static Control ui;
        static readonly List<string> shown = new List<string>();

        /// <summary>The answer given to the message boxes that appear next: OK, or Yes to a question.</summary>
        public static DialogResult Answer = DialogResult.OK;

        public QuadeRio.Wizard Form { get; private set; }

        public WizardHost()
        {
            StartUiThread();
            lock (shown) shown.Clear();
            Answer = DialogResult.OK;
            Form = Ui(() => { var f = new QuadeRio.Wizard(); f.Show(); return f; });
            Thread.Sleep(300);
        }

        static void StartUiThread()
        {
            lock (gate)
            {
                if (ui != null)
                    return;
                var ready = new ManualResetEvent(false);
                var thread = new Thread(() =>
                {
                    ui = new Control();
                    ui.CreateControl();
                    var closer = new System.Windows.Forms.Timer { Interval = 150 };
                    closer.Tick += (s, e) => AnswerDialogs();
                    closer.Start();
                    ready.Set();
                    Application.Run();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                ready.WaitOne();
            }
        }

        static readonly FieldInfo messageText = typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic)?.GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Records and answers every open message box, on whichever thread owns it.</summary>
        static void AnswerDialogs()
        {
            foreach (Form f in new List<Form>(EnumerateForms()))
            {
                if (f.GetType().Name != "MessageBoxForm" || f.Tag as string == "answered")
                    continue;
                f.Tag = "answered";
                lock (shown)
                    shown.Add((string)messageText.GetValue(f));
                f.BeginInvoke(new Action(() => f.DialogResult = Answer));
            }
        }

        static IEnumerable<Form> EnumerateForms()
        {
            var list = new List<Form>();
            foreach (Form f in Application.OpenForms)
                list.Add(f);
            return list;
        }

        public T Ui<T>(Func<T> f)
        {
            return (T)ui.Invoke(f);
        }

        public void Ui(Action a)
        {
            ui.Invoke(a);
        }

        /// <summary>A private member of the form, read on the UI thread.</summary>
        public T Get<T>(string name)
        {
            return Ui(() => (T)Member(name));
        }

        object Member(string name)
        {
            var t = typeof(QuadeRio.Wizard);
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null)
                return f.GetValue(Form);
            return t.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Form);
        }

        /// <summary>A control of the form, to be used inside <see cref="Ui"/>.</summary>
        public T C<T>(string name) where T : class
        {
            return (T)Member(name);
        }

        /// <summary>Clicks a button, link or menu item the way a user does.</summary>
        public void Click(string name)
        {
            Ui(() =>
            {
                var target = Member(name);
                if (target is Button b) b.PerformClick();
                else if (target is ToolStripItem item) item.PerformClick();
                else Raise((Control)target, "OnClick", EventArgs.Empty);
            });
        }

        /// <summary>Opens the target drop-down and clicks a row of it, as a user picks a target.</summary>
        public void PickTarget(int row)
        {
            Ui(() =>
            {
                Raise(C<Control>("fileTypeComboBox"), "OnClick", EventArgs.Empty);
                var list = C<BrightIdeasSoftware.ObjectListView>("itemList");
                list.SelectedIndex = row;
                Raise(list, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            });
        }

        static void Raise(Control control, string method, EventArgs args)
        {
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null).Invoke(control, new object[] { args });
        }

        /// <summary>Ticks the folder-tree nodes whose label starts with one of the names.</summary>
        public void Tick(params string[] names)
        {
            Ui(() => Tick(C<TreeView>("folderTree").Nodes, names));
        }

        static void Tick(TreeNodeCollection nodes, string[] names)
        {
            foreach (TreeNode n in nodes)
            {
                if (Array.Exists(names, name => n.Text.StartsWith(name + " (")))
                    n.Checked = true;
                Tick(n.Nodes, names);
            }
        }

        public string[] Dialogs
        {
            get { lock (shown) return shown.ToArray(); }
        }

        /// <summary>Waits until the condition, checked on the UI thread, holds.</summary>
        public bool WaitFor(Func<bool> condition, int seconds = 60)
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
            {
                if (Ui(condition))
                    return true;
                Thread.Sleep(200);
            }
            return false;
        }

        public bool WaitForDialog(string text, int seconds = 60)
        {
            return WaitFor(() => Array.Exists(Dialogs, d => d != null && d.Contains(text)), seconds);
        }

        public void Dispose()
        {
            Ui(() =>
            {
                Form.Hide();
                Form.Dispose();
            });
        }
    }
}
