using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Torvoza.Eip;

namespace MessageManager
{
    public partial class MessageRetailOrderForm : Form
    {
        #region 常量定义类

        //show the form from bottom to top. 
        private const Int32 AW_VER_NEGATIVE = 0x8;

        //hide(or shut down) the form in an animation. 
        private const Int32 AW_HIDE = 0x00010000;

        //activate the form in an animation. 
        private const Int32 AW_ACTIVE = 0x00020000;

        //show by create illusion that disply the form in mist 
        private const Int32 AW_BLEND = 0x00080000;

        #endregion

        /// <summary>
        /// Windows API used to slide the notice up and fade it in and out.
        /// </summary>
        [DllImport("user32")]
        private static extern bool AnimateWindow(IntPtr hwnd, int dwTime, int dwFlags);

        #region 成员变量
  
       //创建进度改变事件的对象
        private BackgroundWorker bw = new BackgroundWorker();

        /// <summary>
        /// 订单数量
        /// </summary>
        public int Count
        {
            get { return _Count; }
        }

        private int _Count = 0;

        /// <summary>
        /// Lets the timer close only a form that has finished loading and has not begun closing.
        /// </summary>
        private bool _FormOpen = false;              //判断窗体是否处于打开状态
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="count">线上订单数量</param>
        public MessageRetailOrderForm(int count)
        {
            InitializeComponent();

            _Count = count;
        }

        private void MessageRetailOrderForm_Load(object sender, EventArgs e)
        {
            _FormOpen = true;

            lblMessage.Text = string.Format("您还有{0}张线上订单需要处理", _Count) + "\r\n";

            this.TopMost = true;

            //得到屏幕宽度
            int width = Screen.PrimaryScreen.WorkingArea.Right - this.Width;

            //得到屏幕高度
            int height = Screen.PrimaryScreen.WorkingArea.Bottom - this.Height;

            Location = new Point(width, height);

            // Slides up from the bottom while fading in, over 1000 ms, and activates the window.
            AnimateWindow(this.Handle, 1000, AW_VER_NEGATIVE | AW_ACTIVE | AW_BLEND);
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCaption_Click(object sender, EventArgs e)
        {
            _FormOpen = false;

            // If the delivery screen is already open, it is activated rather than opened a second
            // time.
            foreach (Form form in Application.OpenForms)
            {
                if (form.Name == "DeliveryForRetailOrderForm") 
                {
                    form.Activate();
                    this.Close();
                    return;
                }
            }

            // Opens the delivery screen with the argument true, owned by the main form found by
            // the name SposMainForm.
            BusinessCommon.OpenFormByCheckPlugin(typeof(Torvoza.Eip.DeliveryForRetailOrderForm), new Type[] { typeof(bool) },
               new object[] { true }, Application.OpenForms["SposMainForm"], false);

            this.Close();
        }

        /// <summary>
        /// 关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MessageRetailOrderForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            _FormOpen = false;

            // Fades out over 800 ms before the window goes away.
            AnimateWindow(this.Handle, 800, AW_BLEND | AW_HIDE);
        }

        /// <summary>
        /// Ticks after 60000 ms (set in the designer), so the notice closes itself about a minute
        /// after it appears.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (_FormOpen)
            {
              this.Close();
            }
        }
    }
}
