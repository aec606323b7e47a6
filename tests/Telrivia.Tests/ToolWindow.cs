using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Telrivia.SmaPri.Driver.Config;

namespace Telrivia.Tests
{
    /// <summary>
    /// Opens the settings tool's MainWindow on a UI thread of its own, as the tool opens it,
    /// answers its message boxes and hands modal dialogs to the test.
    /// </summary>
    internal sealed class ToolWindow : IDisposable
    {
        private readonly Thread mThread;
        private readonly ManualResetEvent mShown = new ManualResetEvent(false);
        private readonly Queue<Action<Form>> mDialogHandlers = new Queue<Action<Form>>();
        private MainWindow mWindow;
        private Exception mError;

        /// <summary>The texts of the message boxes shown, in order.</summary>
        public readonly List<string> Messages = new List<string>();

        /// <summary>The answer given to message boxes.</summary>
        public DialogResult Answer = DialogResult.OK;

        public ToolWindow(ServiceHostProcess host, string userName = null)
        {
            Environment.SetEnvironmentVariable("TELRIVIA_SERVICE_HOST_PORT", host.ControlPort.ToString());
            mThread = new Thread(() =>
            {
                try
                {
                    if (userName != null)
                    {
                        Thread.CurrentPrincipal = new WindowsPrincipal(new WindowsIdentity(userName));
                    }
                    mWindow = new MainWindow();
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                    timer.Tick += (sender, e) => Watch();
                    timer.Start();
                    mWindow.Shown += (sender, e) => mShown.Set();
                    Application.Run(mWindow);
                }
                catch (Exception ex)
                {
                    mError = ex;
                    mShown.Set();
                }
            });
            mThread.SetApartmentState(ApartmentState.STA);
            mThread.Start();
            mShown.WaitOne(30000);
            if (mError != null)
            {
                throw new InvalidOperationException("the window did not open", mError);
            }
        }

        private void Watch()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form.GetType().Name == "MessageBoxForm")
                {
                    Messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                    form.DialogResult = Answer;
                }
                else if (form != mWindow && form.Modal && form.Visible && mDialogHandlers.Count > 0 && form.Tag == null)
                {
                    form.Tag = "handled";
                    Action<Form> handler = mDialogHandlers.Dequeue();
                    form.BeginInvoke(new Action(() => handler(form)));
                }
            }
        }

        /// <summary>Queues what to do with the next modal dialog that opens.</summary>
        public void OnDialog(Action<Form> handler)
        {
            mDialogHandlers.Enqueue(handler);
        }

        /// <summary>A control of the window (or of a dialog) by its field name.</summary>
        public static T Control<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        public T Control<T>(string name)
        {
            return Control<T>(mWindow, name);
        }

        /// <summary>Runs an action on the UI thread.</summary>
        public T Do<T>(Func<MainWindow, T> action)
        {
            return (T)mWindow.Invoke(new Func<T>(() => action(mWindow)));
        }

        public void Do(Action<MainWindow> action)
        {
            Do<object>(w => { action(w); return null; });
        }

        public string Text(string name)
        {
            return Do(w => Control<Control>(name).Text);
        }

        public void Click(string buttonName)
        {
            Do(w => Control<Button>(buttonName).PerformClick());
        }

        /// <summary>Picks an item of a combo box as a user would (SelectionChangeCommitted follows).</summary>
        public void Choose(string comboName, string itemText)
        {
            Do(w =>
            {
                ComboBox combo = Control<ComboBox>(comboName);
                foreach (object item in combo.Items)
                {
                    if (item.ToString() == itemText)
                    {
                        combo.SelectedItem = item;
                    }
                }
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(combo, new object[] { EventArgs.Empty });
            });
        }

        /// <summary>Raises a control's event as the user's action would (e.g. OnClick, OnTextUpdate).</summary>
        public static void Raise(Control control, string method)
        {
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(EventArgs) }, null)
                .Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>Waits until a control's text is the expected one (the window refreshes each second).</summary>
        public string WaitForText(string name, string expected)
        {
            string text = null;
            for (int i = 0; i < 50 && (text = Text(name)) != expected; i++)
            {
                Thread.Sleep(100);
            }
            return text;
        }

        public void Dispose()
        {
            try
            {
                mWindow.Invoke(new Action(() => mWindow.Close()));
            }
            catch (Exception)
            {
            }
            mThread.Join(10000);
        }
    }
}
