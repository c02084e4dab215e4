using System;
using System.Configuration;
using System.Windows.Forms;

namespace MessageManager
{
    /// <summary>
    /// Main window: polls the configured user's messages and the shop's online retail orders, and
    /// opens the message screens.
    /// </summary>
    public class Form2 : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// This screen's own module id, key field and module name, passed with a bill's messages.
        /// </summary>
        private const string _ModuleID = "MessageManager";
        private const string _KeyField = "BillNo";
        private const string _ModuleName = "消息管理";

        private MessageCenter _MessageCenter;
        private MessageRetailOrder _MessageRetailOrder;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblCount;
        private System.Windows.Forms.TextBox txtBillNo;
        private DevExpress.XtraEditors.SimpleButton btnMessage;
        private DevExpress.XtraEditors.SimpleButton btnBillMessage;
        private DevExpress.XtraEditors.SimpleButton btnUnRead;

        public Form2()
        {
            InitializeComponent();

            // A missing Interval key gives 0, as Convert.ToInt32 turns null into 0; a value that
            // isn't a whole number throws here and the window is never built.
            _MessageCenter = new MessageCenter(ConfigurationManager.AppSettings["User"],
                Convert.ToInt32(ConfigurationManager.AppSettings["Interval"]),
                ConfigurationManager.AppSettings["UserName"]);
            _MessageCenter.ParentForm = this;
            _MessageCenter.NewMessageComming += new EventHandler<MessageEventArgs>(MessageCenter_NewMessageComming);
            _MessageCenter.ReadMessage += new EventHandler<MessageEventArgs>(MessageCenter_ReadMessage);
            _MessageRetailOrder = new MessageRetailOrder();
        }

        /// <summary>
        /// The polls start once the message loop runs, so that their reports come back to this
        /// thread.
        /// </summary>
        private void Form2_Load(object sender, EventArgs e)
        {
            _MessageCenter.StarReceive();
            _MessageRetailOrder.StartRemind();
        }

        /// <summary>
        /// Raised on the polling thread.
        /// </summary>
        private void MessageCenter_NewMessageComming(object sender, MessageEventArgs e)
        {
            // BeginInvoke lets the polling thread go on without waiting for the UI; it needs the
            // window handle, which is why the polls start in Load.
            this.BeginInvoke(new MethodInvoker(delegate
            {
                lblCount.Text = string.Format("新消息：{0}", e.UnReadCount);
            }));
        }

        /// <summary>
        /// Sets the label directly, unlike the handler above, so this event must be raised on the
        /// UI thread.
        /// </summary>
        private void MessageCenter_ReadMessage(object sender, MessageEventArgs e)
        {
            lblCount.Text = "";
        }

        private void btnMessage_Click(object sender, EventArgs e)
        {
            _MessageCenter.OpenMessageForm();
        }

        private void btnBillMessage_Click(object sender, EventArgs e)
        {
            // The bill number goes as typed; an empty box is not checked here.
            _MessageCenter.OpenBillMessageForm(txtBillNo.Text, _ModuleID, _KeyField, _ModuleName);
        }

        private void btnUnRead_Click(object sender, EventArgs e)
        {
            Utility.ShowMessage(_MessageCenter.GetUnReadMessage(), "");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblCount = new System.Windows.Forms.Label();
            this.txtBillNo = new System.Windows.Forms.TextBox();
            this.btnMessage = new DevExpress.XtraEditors.SimpleButton();
            this.btnBillMessage = new DevExpress.XtraEditors.SimpleButton();
            this.btnUnRead = new DevExpress.XtraEditors.SimpleButton();
            this.SuspendLayout();
            // 
            // lblCount
            // 
            this.lblCount.ForeColor = System.Drawing.Color.Red;
            this.lblCount.Location = new System.Drawing.Point(12, 12);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(300, 20);
            this.lblCount.TabIndex = 0;
            // 
            // btnMessage
            // 
            this.btnMessage.Location = new System.Drawing.Point(12, 42);
            this.btnMessage.Name = "btnMessage";
            this.btnMessage.Size = new System.Drawing.Size(90, 30);
            this.btnMessage.TabIndex = 1;
            this.btnMessage.Text = "消息";
            this.btnMessage.Click += new System.EventHandler(this.btnMessage_Click);
            // 
            // txtBillNo
            // 
            this.txtBillNo.Location = new System.Drawing.Point(12, 86);
            this.txtBillNo.Name = "txtBillNo";
            this.txtBillNo.Size = new System.Drawing.Size(120, 21);
            this.txtBillNo.TabIndex = 2;
            // 
            // btnBillMessage
            // 
            this.btnBillMessage.Location = new System.Drawing.Point(142, 82);
            this.btnBillMessage.Name = "btnBillMessage";
            this.btnBillMessage.Size = new System.Drawing.Size(90, 30);
            this.btnBillMessage.TabIndex = 3;
            this.btnBillMessage.Text = "单据消息";
            this.btnBillMessage.Click += new System.EventHandler(this.btnBillMessage_Click);
            // 
            // btnUnRead
            // 
            this.btnUnRead.Location = new System.Drawing.Point(12, 122);
            this.btnUnRead.Name = "btnUnRead";
            this.btnUnRead.Size = new System.Drawing.Size(90, 30);
            this.btnUnRead.TabIndex = 4;
            this.btnUnRead.Text = "未读消息";
            this.btnUnRead.Click += new System.EventHandler(this.btnUnRead_Click);
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(330, 170);
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.btnMessage);
            this.Controls.Add(this.txtBillNo);
            this.Controls.Add(this.btnBillMessage);
            this.Controls.Add(this.btnUnRead);
            this.Name = "Form2";
            this.Text = "消息管理";
            this.Load += new System.EventHandler(this.Form2_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
