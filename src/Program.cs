/*
 * Starts the application with Form2 as its main window, after hooking a handler that shows any
 * unhandled UI-thread exception's full text in an error box.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace MessageManager
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Subscribed before Application.Run so exceptions thrown during the message loop reach
            // this handler.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

            Application.Run(new Form2());
        }

        /// <summary>
        /// 处理UI线程异常
        /// </summary>
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
