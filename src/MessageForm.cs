using System;
using System.Data;
using System.Windows.Forms;

namespace MessageManager
{
    /// <summary>
    /// Message screen: lists the user's messages and marks the listed ones read and tipped.
    /// </summary>
    public class MessageForm : DevExpress.XtraEditors.XtraForm
    {
        private string _User = "";

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraGrid.GridControl dgMain;
        private DevExpress.XtraGrid.Views.Grid.GridView gvMain;

        public MessageForm(string user)
        {
            InitializeComponent();
            _User = user;
        }

        private void MessageForm_Load(object sender, EventArgs e)
        {
            InitSectionData();
            GridSetting();
        }

        /// <summary>
        /// Needs the columns of the list, so it must run after the data is bound.
        /// </summary>
        private void GridSetting()
        {
            gvMain.Columns["SendTime"].Caption = "时间";
            gvMain.Columns["SendUser"].Caption = "发送人";
            gvMain.Columns["MsgText"].Caption = "内容";
            gvMain.Columns["BillNo"].Caption = "单据号";
            gvMain.Columns["Readed"].Caption = "已读";
            gvMain.BestFitColumns();
        }

        /// <summary>
        /// Called from the polling thread as well as from the UI thread.
        /// </summary>
        public void InvokeInitSectionData()
        {
            if (this.InvokeRequired)
            {
                // Invoke, not BeginInvoke, so the caller waits until the list is reloaded and
                // marked.
                this.Invoke(new MethodInvoker(InitSectionData));
            }
            else
            {
                InitSectionData();
            }
        }

        /// <summary>
        /// Loads the user's messages, then marks them read and tipped so that the reminder stops.
        /// </summary>
        private void InitSectionData()
        {
            // No filter is added here, unlike the bill screen, so the list is not limited to one
            // bill.
            DataTable table = Torvoza.Message.Agent.Message.Read(_User, Utility.GetFilterDataSet().Tables[0]);
            dgMain.DataSource = table;

            // Runs on every load, so opening or refreshing the screen marks the whole list again.
            Torvoza.Message.Agent.Message.UpdateReaded(_User, table);
            Torvoza.Message.Agent.Message.UpdateTiped(_User, table);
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
            ((System.ComponentModel.ISupportInitialize)(this.dgMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvMain)).BeginInit();
            this.SuspendLayout();
            // 
            // dgMain
            // 
            this.dgMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgMain.MainView = this.gvMain;
            this.dgMain.Name = "dgMain";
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
            // MessageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 360);
            this.Controls.Add(this.dgMain);
            this.Name = "MessageForm";
            this.Text = "消息";
            this.Load += new System.EventHandler(this.MessageForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvMain)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
