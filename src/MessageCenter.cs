using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Torvoza.Common;
using Torvoza.Message.Agent;
using System.Threading;

namespace MessageManager
{
    /// <summary>
    /// Polls the user's untipped message count on a background worker and surfaces it as an event,
    /// a reminder popup and a refresh of an open message screen.
    /// </summary>
    public class MessageCenter
    {
        private BackgroundWorker _BackWorkerReceive = new BackgroundWorker();
        private string _User = "";
        private string _UserName = "";
        /// <summary>
        /// Poll interval in seconds; the constructor keeps this default of 20 unless a positive
        /// interval is passed.
        /// </summary>
        private int _Interval = 20;
        private Form _ParentForm = null;
        private bool _ShopReminderForm = true;
        /// <summary>
        /// 提醒框
        /// </summary>
        public bool ShopReminderForm
        {
            set { _ShopReminderForm = value; }
        }
        /// <summary>
        /// 父窗口
        /// </summary>
        public Form ParentForm
        {
            set { _ParentForm = value; }
        }

        public MessageCenter(string user,int interval,string userName)
        {
            _BackWorkerReceive.WorkerReportsProgress = true;
            _BackWorkerReceive.DoWork += new DoWorkEventHandler(_BackWorkerReceive_DoWork);
            _BackWorkerReceive.ProgressChanged += new ProgressChangedEventHandler(_BackWorkerReceive_ProgressChanged);
            _User=user;
            _UserName = userName;
            if(interval>0)
            {
                _Interval=interval;
            }
        }

        /// <summary>
        /// Runs on the thread that started the worker, so the reminder form is created on that
        /// thread rather than the polling thread.
        /// </summary>
        void _BackWorkerReceive_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (_ShopReminderForm)
                OpenReminderForm(e.ProgressPercentage);
        }

        /// <summary>
        /// 消息监听
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _BackWorkerReceive_DoWork(object sender, DoWorkEventArgs e)
        {
            while (!_BackWorkerReceive.CancellationPending)
            {
                try
                {
                    // Looked up by the form's Name, which must equal the class name for an open
                    // MessageForm to be found.
                    MessageForm frm = (MessageForm)Application.OpenForms[typeof(MessageForm).Name];
                    
                    int count=Torvoza.Message.Agent.Message.GetUnTipedMessageCount(_User);
                    if(count>0)
                    {
                        // Raised on the worker thread, so handlers must marshal to the UI
                        // themselves; the sender is null.
                        OnNewMessageComming(count);
                        // The count travels as the progress percentage, which here is just a
                        // carrier for the number and is not limited to 0..100.
                        _BackWorkerReceive.ReportProgress(count);
                    }
                    if(frm!=null)
                    {
                        // Refreshes an open message screen on every pass, even when the count is
                        // zero.
                        frm.InvokeInitSectionData();
                    }
                }
                catch
                { }
                // Seconds to milliseconds, for example 20 * 1000 = 20000; cancellation is only
                // checked after this sleep.
                Thread.Sleep(_Interval * 1000);
            }
        }

        public void StarReceive()
        {
            // Calling this again while polling is running does nothing.
            if(!_BackWorkerReceive.IsBusy)
            {
                _BackWorkerReceive.RunWorkerAsync();
            }
        }

        public void OpenMessageForm()
        {
            MessageForm frm = (MessageForm)Application.OpenForms[typeof(MessageForm).Name];
            if(frm!=null)
            {
                frm.InvokeInitSectionData();
                frm.Activate();
            }
            else
            {
                frm = new MessageForm(_User);
                frm.Show();
            }
        }

        /// <summary>
        /// Opens modally, so the caller is blocked until the bill message screen closes.
        /// </summary>
        public void OpenBillMessageForm(string billNo, string moduleID,string keyField, string moduleName)
        {
            BillMessageForm frm;

            frm = new BillMessageForm(_User);
            frm.BillNo = billNo;
            frm.ModuleID = moduleID;
            frm.BillPrimaryKey = keyField;
            frm.ModuleName = moduleName;
            frm.UserName = this._UserName;
            frm.ShowDialog();
        }

        /// <summary>
        /// 打开提醒框
        /// </summary>
         public void OpenReminderForm(int unReadCount)
         {
             // Reuses an open reminder so repeated polls update its text instead of stacking
             // popups.
             ReminderForm frm = (ReminderForm)Application.OpenForms[typeof(ReminderForm).Name];
             if(frm!=null)
             {
                 frm.Message = string.Format("您有{0}条新消息，请查收！", unReadCount.ToString());
                frm.Activate();
             }
             else
             {
                 frm = new ReminderForm();
                 frm.ReadMessage += ReminderForm_ReadMessage;
                 frm.Message = string.Format("您有{0}条新消息，请查收！", unReadCount.ToString());
                 frm.Show(_ParentForm);
             }
         }

         /// <summary>
         /// Opening the message screen comes first; ReadMessage is then raised with Handled set to
         /// true and a null sender.
         /// </summary>
         void ReminderForm_ReadMessage(object sender, MessageEventArgs e)
         {
             OpenMessageForm();
            OnReadMessage(true);
         }

        public event EventHandler<MessageEventArgs> NewMessageComming;

        private void OnNewMessageComming(int unReadCount)
        {
            EventHandler<MessageEventArgs> comming = NewMessageComming;
            MessageEventArgs e = new MessageEventArgs();
            e.UnReadCount = unReadCount;
            if (comming != null)
                comming(null, e);
        }

        /// <summary>
        /// 阅读消息事件
        /// </summary>
        public event EventHandler<MessageEventArgs> ReadMessage;

        /// <summary>
        /// 阅读消息事件
        /// </summary>
        /// <param name="handled"></param>
        private void OnReadMessage(bool handled)
        {
            EventHandler<MessageEventArgs> reader = ReadMessage;
            MessageEventArgs e = new MessageEventArgs();
            e.Handled = handled;
            if (reader != null)
                reader(null, e);
        }

        /// <summary>
        /// 获取未读消息
        /// </summary>
        /// <returns></returns>
        public string GetUnReadMessage()
        {
            DataTable table;
            DataSet dsFilter;
            string msgText = "";

            dsFilter = Utility.GetFilterDataSet();
            Utility.AddFilter("Readed", 0, dsFilter.Tables[0]);
             // Reads the user's messages matching the Readed = 0 filter, marks them as read and,
             // when any rows came back, as tipped.
             table= Torvoza.Message.Agent.Message.Read(_User, dsFilter.Tables[0]);

             Torvoza.Message.Agent.Message.UpdateReaded(_User, table);

            if (table != null && table.Rows.Count > 0)
            {
                Torvoza.Message.Agent.Message.UpdateTiped(_User, table);
            }

            // Lines are joined with a leading CRLF, so a non-empty result starts with a line break
            // and no rows gives "".
            foreach (DataRow row in table.Rows)
            {
                msgText = msgText + "\r\n" + Utility.ToString(row["MsgText"]);
            }
            return msgText;
        }
    }

    public class MessageEventArgs : EventArgs
    {
        private int _UnReadCount = 0;
        private bool _Handled = false;

        public int UnReadCount
        {
            get { return _UnReadCount; }
            set { _UnReadCount = value; }
        }

        public bool Handled
        {
            get { return _Handled; }
            set { _Handled = value; }
        }
    }
}
