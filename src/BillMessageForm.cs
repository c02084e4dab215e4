using System;
using System.Data;
using System.Windows.Forms;

namespace MessageManager
{
    /// <summary>
    /// Bill message screen: lists the user's messages on one bill and sends a new one to the
    /// recipients picked with MessageUserForm.
    /// </summary>
    public class BillMessageForm : DevExpress.XtraEditors.XtraForm
    {
        private string _User = "";
        private string _BillNo = "";
        private string _ModuleID = "";
        private string _BillPrimaryKey = "";
        private string _ModuleName = "";
        private string _UserName = "";
        /// <summary>
        /// The recipients chosen last time, with the No and Name columns.
        /// </summary>
        private DataTable _Receivers = null;
        private SendListType _SendListType;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraGrid.GridControl dgMain;
        private DevExpress.XtraGrid.Views.Grid.GridView gvMain;
        private System.Windows.Forms.Label lblSender;
        private DevExpress.XtraEditors.SimpleButton btnReceiver;
        private System.Windows.Forms.TextBox txtReceiver;
        private System.Windows.Forms.TextBox txtMsgText;
        private DevExpress.XtraEditors.SimpleButton btnSend;

        public string BillNo
        {
            set { _BillNo = value; }
        }

        public string ModuleID
        {
            set { _ModuleID = value; }
        }

        public string BillPrimaryKey
        {
            set { _BillPrimaryKey = value; }
        }

        public string ModuleName
        {
            set { _ModuleName = value; }
        }

        public string UserName
        {
            set { _UserName = value; }
        }

        public BillMessageForm(string user)
        {
            InitializeComponent();
            _User = user;
        }

        /// <summary>
        /// The bill properties are write-only and read only here, so they must be set before the
        /// form is shown; a later change reaches neither the title, the sender label nor the
        /// filter.
        /// </summary>
        private void BillMessageForm_Load(object sender, EventArgs e)
        {
            this.Text = string.Format("{0} - {1}", _ModuleName, _BillNo);
            lblSender.Text = "发件人：" + _UserName;
            InitData();
            // The grid has these columns only after InitData binds the list, so the captions must
            // follow it.
            gvMain.Columns["SendTime"].Caption = "时间";
            gvMain.Columns["SendUser"].Caption = "发送人";
            gvMain.Columns["MsgText"].Caption = "内容";
            gvMain.BestFitColumns();
        }

        /// <summary>
        /// Lists the user's messages on this bill.
        /// </summary>
        private void InitData()
        {
            DataSet dsFilter = Utility.GetFilterDataSet();
            Utility.AddFilter("BillNo", _BillNo, dsFilter.Tables[0]);
            Utility.AddFilter("ModuleID", _ModuleID, dsFilter.Tables[0]);
            dgMain.DataSource = Torvoza.Message.Agent.Message.Read(_User, dsFilter.Tables[0]);
        }

        private void btnReceiver_Click(object sender, EventArgs e)
        {
            using (MessageUserForm frm = new MessageUserForm(null, _User))
            {
                frm.Key = "No";
                // The last choice goes back in, which is null before the first pick.
                frm.SelectedRecord = _Receivers;
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    // Recipients and list type change together and only on OK, so a cancel keeps
                    // the earlier choice and the list type sent always comes from the same pick as
                    // the recipients.
                    _Receivers = frm.ReturnValue;
                    _SendListType = frm.GetSendListType;
                    txtReceiver.Text = Utility.StringConnecter(_Receivers, "Name", ",");
                }
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // Also stops a send before the first pick, while _Receivers is still null.
            if (!Utility.IsHasRow(_Receivers))
            {
                Utility.ShowMessage("请选择收件人", "");
                return;
            }

            DataSet ds = Utility.CreateDatasource();
            // The one id joins the Message row to every MessageDeal row.
            string id = Guid.NewGuid().ToString();
            // Values go in by position, so their order must follow the Message table's columns.
            ds.Tables["Message"].Rows.Add(id, DateTime.Now, _ModuleName, _User, txtMsgText.Text,
                _ModuleID, _BillPrimaryKey, _BillNo, (long)_SendListType);
            foreach (DataRow item in _Receivers.Rows)
            {
                ds.Tables["MessageDeal"].Rows.Add(id, item["No"], false, false);
            }
            Torvoza.Message.Agent.Message.Send(ds);

            // Recipients are kept for the next send; the reload shows the new message.
            txtMsgText.Text = "";
            InitData();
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
            this.dgMain = new DevExpress.XtraGrid.GridControl();
            this.gvMain = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.lblSender = new System.Windows.Forms.Label();
            this.btnReceiver = new DevExpress.XtraEditors.SimpleButton();
            this.txtReceiver = new System.Windows.Forms.TextBox();
            this.txtMsgText = new System.Windows.Forms.TextBox();
            this.btnSend = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.dgMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvMain)).BeginInit();
            this.SuspendLayout();
            // 
            // dgMain
            // 
            this.dgMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgMain.Location = new System.Drawing.Point(0, 0);
            this.dgMain.MainView = this.gvMain;
            this.dgMain.Name = "dgMain";
            this.dgMain.Size = new System.Drawing.Size(570, 230);
            this.dgMain.TabIndex = 0;
            this.dgMain.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvMain});
            // 
            // gvMain
            // 
            this.gvMain.GridControl = this.dgMain;
            this.gvMain.Name = "gvMain";
            this.gvMain.OptionsBehavior.Editable = false;
            this.gvMain.OptionsView.ShowGroupPanel = false;
            // 
            // lblSender
            // 
            this.lblSender.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSender.Location = new System.Drawing.Point(8, 240);
            this.lblSender.Name = "lblSender";
            this.lblSender.Size = new System.Drawing.Size(200, 20);
            this.lblSender.TabIndex = 1;
            // 
            // btnReceiver
            // 
            this.btnReceiver.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnReceiver.Location = new System.Drawing.Point(8, 264);
            this.btnReceiver.Name = "btnReceiver";
            this.btnReceiver.Size = new System.Drawing.Size(73, 24);
            this.btnReceiver.TabIndex = 2;
            this.btnReceiver.Text = "收件人";
            this.btnReceiver.Click += new System.EventHandler(this.btnReceiver_Click);
            // 
            // txtReceiver
            // 
            this.txtReceiver.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtReceiver.Location = new System.Drawing.Point(87, 266);
            this.txtReceiver.Name = "txtReceiver";
            this.txtReceiver.ReadOnly = true;
            this.txtReceiver.Size = new System.Drawing.Size(475, 21);
            this.txtReceiver.TabIndex = 3;
            // 
            // txtMsgText
            // 
            this.txtMsgText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMsgText.Location = new System.Drawing.Point(8, 294);
            this.txtMsgText.Multiline = true;
            this.txtMsgText.Name = "txtMsgText";
            this.txtMsgText.Size = new System.Drawing.Size(554, 66);
            this.txtMsgText.TabIndex = 4;
            // 
            // btnSend
            // 
            this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSend.Location = new System.Drawing.Point(489, 367);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(73, 30);
            this.btnSend.TabIndex = 5;
            this.btnSend.Text = "发送";
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // BillMessageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(570, 403);
            this.Controls.Add(this.dgMain);
            this.Controls.Add(this.lblSender);
            this.Controls.Add(this.btnReceiver);
            this.Controls.Add(this.txtReceiver);
            this.Controls.Add(this.txtMsgText);
            this.Controls.Add(this.btnSend);
            this.Name = "BillMessageForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.BillMessageForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvMain)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
