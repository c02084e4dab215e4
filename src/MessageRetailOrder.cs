using System;
using System.ComponentModel;
using Torvoza.Eip;
using Torvoza.Common;
using Torvoza.Fgs.Agent;
using System.Threading;
using System.Windows.Forms;
using System.Media;
using System.IO;

namespace MessageManager
{
    /// <summary>
    /// Polls the shop's unhandled online retail order count, plays the configured sound and shows a
    /// slide-in notice.
    /// </summary>
    public class MessageRetailOrder
    {
        private bool initializeFlag = false;

        private bool right_KS2_RetailOrderSend = false;                                 //如果无此权限，不提示线上未处理

        /// <summary>
        /// Minutes between polls; the sleep converts it, for example 1 * 60 * 1000 = 60000 ms.
        /// </summary>
        private int option_KS_RemindTime = 1;                                            //提示的时间间隔(分钟)

        private string option_RetaliOrdersSoundPlayer = string.Empty;                    //收到订单后播放提示音
       
        private bool channelOption_Cust_AutoMessageAllChannelRetailOrder =false ;        //是否开启全渠道的未处理提醒

        private BackgroundWorker bw = new BackgroundWorker();                            //用于后续的异步处理

        /// <summary>
        /// 构造函数
        /// </summary>
        public MessageRetailOrder()
        {
            //初始化
            if (!GlobalObject.IsOffline && GlobalObject.VersionMode == VersionMode.GradeOnline)
            {
                // Options and rights load only when online in GradeOnline mode; otherwise the
                // worker loads them later, once that state holds.
                if (!initializeFlag) Initialize();
            }
            
            //启动BackgroundWorker线程提醒
            bw.WorkerReportsProgress = true;
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Initialize()
        {
            //启用兼容模式
            Torvoza.Eip.AccessRightManager.IsCompatibleMode = true;

            //实例变量赋值
            right_KS2_RetailOrderSend = AccessRightManager.IsHaveRightByUIModule("KS2_RetailOrderSend");

            // Convert.ToInt32 throws on a non-numeric option, which in the worker is caught and
            // logged and leaves the flag unset.
            option_KS_RemindTime = Convert.ToInt32(CacheManager.GetOption("KS_RemindTime", "1"));

            option_RetaliOrdersSoundPlayer = CacheManager.GetOption("RetaliOrdersSoundPlayer");

            // Reminders are on only when this customer option for the shop is exactly "1".
            channelOption_Cust_AutoMessageAllChannelRetailOrder = Torvoza.Fgs.Agent.ChannelOptionsSet.GetCustomerOptionData(Torvoza.Common.GlobalObject.ShopID, "Cust_AutoMessageAllChannelRetailOrder") == "1";

            // Set last, so a failure part way through makes the next poll retry the whole load.
            initializeFlag = true;
        }

        /// <summary>
        /// 启动提醒线程
        /// </summary>
        public void StartRemind()
        {
            if (!bw.IsBusy)
            {
                bw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// 渲染进度改变消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The count is passed as UserState; the percentage argument is always 1.
            ShowMessageCount((int)e.UserState);
        }

        /// <summary>
        /// 监听线程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // The loop never ends and checks no cancellation, so it runs as long as the process
            // does.
            while (true)
            {
                //联机状态
                if (!GlobalObject.IsOffline && GlobalObject.VersionMode == VersionMode.GradeOnline)
                {
                    try
                    {
                        //初始化
                       if (!initializeFlag) Initialize();

                       if (channelOption_Cust_AutoMessageAllChannelRetailOrder)
                       {
                           //有权限
                           if (right_KS2_RetailOrderSend)
                           {
                               //得到门店未处理线上订单数量
                               int count = KS2_RefuseOrder.GetRetailOrder(GlobalObject.ShopID);

                               //此门店有未处理的线上单号
                               if (count > 0)
                               {
                                   //判断提醒语音文件是否为空
                                   if (!string.IsNullOrEmpty(option_RetaliOrdersSoundPlayer))
                                   {
                                       // The option is appended to the startup path with no
                                       // separator, so it must begin with one.
                                       string soundFilePath = Application.StartupPath + option_RetaliOrdersSoundPlayer;

                                       //判断文件是否存在
                                       if (File.Exists(soundFilePath))
                                       {
                                           SoundPlayer sp = new SoundPlayer(soundFilePath);
                                           // Play is asynchronous, so the sound does not delay the
                                           // report below.
                                           sp.Play();
                                       }
                                   }

                                   // Reported even when the sound is missing or empty.
                                   bw.ReportProgress(1, count);
                               }
                           }
                       }

                   }
                   catch (Exception ex)
                   {
                       // Errors are logged, and the loop still sleeps and polls again.
                       GenericCommon.WriteTextLog(ex.ToString());
                   }
                }
                //睡眠option_KS_RemindTime个时间间隔
                System.Threading.Thread.Sleep(option_KS_RemindTime * 60 * 1000);
            }

        }
        /// <summary>
        /// 通过读取WinForm对象，显示或者更新窗体
        /// 1.从未处理到全部处理完毕，关闭重新显示
        /// 2.发送状态改变，特别是其它门店发送，该门店会继续有未处理数据，该情况下消失重新出现Winform
        /// </summary>
        /// <param name="count"></param>
        private void ShowMessageCount(int count)
        {
            //得到form
            MessageRetailOrderForm frmMessageRetailOrderForm = GetCurrentMessageRetailOrderForm();
            if (frmMessageRetailOrderForm != null)
            {
                //数量相等则停止处理
                if (frmMessageRetailOrderForm.Count == count) return;

                // A changed count replaces the notice, so it closes (with its hide animation) and
                // reappears with the new number.
                frmMessageRetailOrderForm.Close();
                frmMessageRetailOrderForm.Dispose();
                frmMessageRetailOrderForm = null;
            }

            new MessageRetailOrderForm(count).Show();
        
        }

        private void AsyncCallBackMethod(IAsyncResult ar)
        {
            MessageReatailOrder d = (MessageReatailOrder)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
            d.EndInvoke(ar);
        }

        /// <summary>
        ///  MessageRetailOrderForm窗体是否已经打开
        /// </summary>
        /// <returns>已打开的窗体，没打开则返回null</returns>
        private MessageRetailOrderForm GetCurrentMessageRetailOrderForm()
        {
            // Finds the first open form of this type whatever its Name.
            foreach(Form form in Application.OpenForms)
            {
                MessageRetailOrderForm frmMessageRetailOrderForm = form as MessageRetailOrderForm;
                if(frmMessageRetailOrderForm != null) return frmMessageRetailOrderForm;
            }

            return null;
        }

        #region 提醒消息用结构

        // Update Message
        private delegate void MessageReatailOrder(int count);

        #endregion
    }
}
