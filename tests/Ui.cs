using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MessageManager.Tests
{
    /// <summary>
    /// Drives the screens on the test's thread: writes the store file, pumps the message loop and
    /// closes every form at the end of a test.
    /// </summary>
    public abstract class Ui : IDisposable
    {
        /// <summary>
        /// Begins a test as the program runs: the polls report back to this thread's message loop
        /// (not to the test framework's context, which would wait for them to end), and the store
        /// file holds these elements.
        /// </summary>
        protected static void Start(params string[] elements)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            WriteStore(elements);
        }

        /// <summary>Writes the store file that the program's setting names, holding these elements.</summary>
        protected static void WriteStore(params string[] elements)
        {
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestStore.xml"),
                "<MessageStore>" + string.Concat(elements) + "</MessageStore>");
        }

        /// <summary>A message for the user, already read and tipped or not.</summary>
        protected static string Deal(string id, string user, bool tiped = false)
        {
            return string.Format("<Message><ID>{0}</ID><SendTime>2026-12-01T09:00:00</SendTime><SendUser>X</SendUser><MsgText>text {0}</MsgText><GroupMsg>0</GroupMsg></Message>" +
                "<MessageDeal><ID>{0}</ID><ReceiveUser>{1}</ReceiveUser><Tiped>{2}</Tiped><Readed>{2}</Readed></MessageDeal>", id, user, tiped ? "true" : "false");
        }

        protected static string User(string no, string group = "")
        {
            return string.Format("<User><UserNo>{0}</UserNo><UserName>name {0}</UserName><GroupID>{1}</GroupID></User>", no, group);
        }

        /// <summary>The right, and the customer option with this value, of the configured shop S01.</summary>
        protected static string RetailReminder(string option)
        {
            return "<UIRight><UIModule>KS2_RetailOrderSend</UIModule></UIRight><CustomerOption><ShopID>S01</ShopID>" +
                "<Name>Cust_AutoMessageAllChannelRetailOrder</Name><Value>" + option + "</Value></CustomerOption>";
        }

        protected static string Order(string billNo)
        {
            return "<RetailOrder><BillNo>" + billNo + "</BillNo><ShopID>S01</ShopID><IsOnline>true</IsOnline><Handled>false</Handled></RetailOrder>";
        }

        /// <summary>Runs the message loop until the condition holds or five seconds pass.</summary>
        protected static bool Pump(Func<bool> until, int milliseconds = 5000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!until() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return until();
        }

        protected static T Open<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().FirstOrDefault(f => !f.IsDisposed);
        }

        protected static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        protected static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Runs the action on the first shown form of type T from inside the message loop, so that
        /// a modal screen can be driven; the returned action rethrows what it threw.
        /// </summary>
        protected static Action OnOpen<T>(Action<T> action, Func<T, bool> match = null) where T : Form
        {
            Exception error = null;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)));
                if (form == null) return;
                timer.Stop();
                try { action(form); }
                catch (Exception ex) { error = ex; form.Close(); }
            };
            timer.Start();
            return delegate { if (error != null) throw error; };
        }

        /// <summary>Closes the next message box and returns its text once it has shown.</summary>
        protected static Func<string> OnMessageBox()
        {
            string text = null;
            OnOpen<Form>(box =>
            {
                text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                box.Close();
            }, f => f.GetType().Name == "MessageBoxForm");
            return () => text;
        }

        public void Dispose()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Close();
                form.Dispose();
            }
            Application.DoEvents();
        }
    }
}
