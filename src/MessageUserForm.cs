/*
 * Recipient picker dialog. The radio group chooses users, user groups or customers, and InitData
 * loads that list, renames its key and label columns to No and Name, and has SetDataSource put a
 * boolean Select column first. Rows are pre-ticked when their _Key value appears in
 * _SelectedRecord, so callers must set Key and SelectedRecord before the form loads. On OK the
 * unticked rows are deleted from the bound table and the chosen type is stored, so the caller
 * reads ReturnValue and GetSendListType after a DialogResult of OK.
 */
using System;
using System.Windows.Forms;
using System.Data;
using DevExpress.XtraGrid.Views.Grid;

namespace MessageManager
{
    public class MessageUserForm : DevExpress.XtraEditors.XtraForm
    {
        private DataTable _DataSource = null;
        private string _user = "";
        /// <summary>
        /// Rows chosen earlier; each loaded row whose _Key value matches one of these starts
        /// ticked.
        /// </summary>
        private DataTable _SelectedRecord = null;
        /// <summary>
        /// Column name looked up in both the loaded list and _SelectedRecord, and written unquoted
        /// into a DataTable filter expression.
        /// </summary>
        private string _Key = "";
        /// <summary>
        /// When true, OK refuses to close until at least one row is ticked.
        /// </summary>
        private bool _IsCheckSelectRecord = true;
        /// <summary>
        /// Assigned only on a successful OK, so after Cancel it keeps its default, User.
        /// </summary>
        private SendListType _SendListType;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraGrid.GridControl dgMain;
        private DevExpress.XtraGrid.Views.Grid.GridView gvMain;
        private DevExpress.XtraEditors.SimpleButton buttonRegent1;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.CheckEdit chkSelectAll;
        private DevExpress.XtraEditors.RadioGroup rdgType;

        public SendListType GetSendListType
        {
            get { return _SendListType; }
        }

        public bool IsCheckSelectRecord
        {
            set { _IsCheckSelectRecord = value; }
        }

        public string Key
        {
            set { _Key = value; }
        }

        /// <summary>
        /// The grid's own bound table, so after OK it holds only the ticked rows and after Cancel
        /// it still holds every row.
        /// </summary>
        public DataTable ReturnValue
        {
            get { return (DataTable)dgMain.DataSource; }
        }

        public DataTable SelectedRecord
        {
            set { _SelectedRecord = value; }
        }

        public MessageUserForm(DataTable dt, string user)
        {
            InitializeComponent();
            _DataSource = dt;
            _user = user;
        }

        private void GridSetting()
        {
            // Needs the Select, No and Name columns, which exist only after InitData, so this must
            // run after it.
            gvMain.Columns["Select"].Caption = "选择";
            gvMain.Columns["No"].Caption = "编号";
            gvMain.Columns["Name"].Caption = "名称";
            gvMain.BestFitColumns();
        }

        private void SetDataSource(DataTable dt)
        {
            if (dt == null) return;
            // Each call gets a fresh table from InitData; adding Select twice to one table would
            // throw a duplicate column error.
            dt.Columns.Add("Select", typeof(bool));
            dt.Columns["Select"].SetOrdinal(0);

            DataRow drSelect;
            foreach (DataRow dr in dt.Rows)
            {
                if (!string.IsNullOrEmpty(_Key) && _SelectedRecord != null)
                {
                    // Compares as strings, with apostrophes doubled so the literal stays valid: a
                    // value O'Brien becomes the filter "No = 'O''Brien'" when _Key is No.
                    drSelect = Utility.GetDataRowByDataTableSelect(_SelectedRecord, string.Format("{0} = '{1}'", _Key, dr[_Key].ToString().Replace("'", "''")));
                    dr["Select"] = drSelect != null;
                }
                else
                {
                    // A definite false rather than DBNull, so the checkbox and the "Select = 1"
                    // test in btnOk_Click see a real value.
                    dr["Select"] = false;
                }
            }
        }

        private void InitData()
        {
            DataTable dtData = null;
            // Radio item order must match the SendListType order: index 0 User, 1 UserGroup, 2
            // Customer.
            if (rdgType.SelectedIndex == (int)SendListType.User)//按用户
            {
                dtData = Torvoza.Message.Agent.Right.Find(null);
                dtData.Columns["UserNo"].ColumnName = "No";
                dtData.Columns["UserName"].ColumnName = "Name";
            }
            else if (rdgType.SelectedIndex == (int)SendListType.UserGroup)//按用户组
            {
                DataSet ds = Utility.GetFilterDataSet();
                Utility.AddFilter("Readed", 0, ds.Tables[0]);
                dtData = Torvoza.Message.Agent.RightGroup.Find(ds);
                dtData.Columns["GroupID"].ColumnName = "No";
                dtData.Columns["GroupName"].ColumnName = "Name";
            }
            else if (rdgType.SelectedIndex == (int)SendListType.Customer)//按渠道
            {
                DataSet ds = Utility.GetFilterDataSet();
                Utility.AddFilter("__UserNo", _user, ds.Tables[0]);
                Utility.AddFilter("IsAgent", "1", ds.Tables[0]);
                Utility.AddFilter("IsEditRight", "0", ds.Tables[0]);
                Utility.AddFilter("Shutout", "0", ds.Tables[0]);
                dtData = Torvoza.Message.Agent.Message.CustomerFind(ds).Tables[0];

                // Walks backwards so RemoveAt does not shift columns not yet visited; only
                // Customer_ID and Abbrev survive.
                for (int i = dtData.Columns.Count - 1; i >= 0; i--)
                {
                    if (dtData.Columns[i].ColumnName != "Customer_ID" && dtData.Columns[i].ColumnName != "Abbrev")
                    {
                        dtData.Columns.RemoveAt(i);
                    }
                }

                dtData.Columns["Customer_ID"].ColumnName = "No";
                dtData.Columns["Abbrev"].ColumnName = "Name";
            }
            SetDataSource(dtData);
            // Bound after Select is added, so the grid shows the checkbox column.
            dgMain.DataSource = dtData;
        }

        private void MultiSelectForm_Load(object sender, EventArgs e)
        {
            InitData();
            GridSetting();

            // The designer makes the view read-only; here only the Select column becomes editable.
            gvMain.OptionsBehavior.Editable = true;
            foreach (DevExpress.XtraGrid.Columns.GridColumn item in gvMain.Columns)
            {
                if (item.FieldName == "Select")
                {
                    item.OptionsColumn.AllowEdit = true;
                }
                else
                {
                    item.OptionsColumn.AllowEdit = false;
                }
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            DataTable dt = (DataTable)dgMain.DataSource;
            DataRow dr = null;

            if (dt == null || gvMain.RowCount == 0)
            {
                Utility.ShowMessage("没有记录", "");
            }
            else if (_IsCheckSelectRecord && Utility.GetDataRowByDataTableSelect(dt, "Select = 1") == null)
            {
                Utility.ShowMessage("请选择记录", "");
                dgMain.Focus();
            }
            else
            {
                // Walks backwards because each removal shifts later rows; rows whose Select is
                // DBNull count as unticked through ToBoolean.
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    dr = dt.Rows[i];
                    if (!Utility.ToBoolean(dr["Select"]))
                    {
                        dt.Rows.Remove(dr);
                    }
                }
                // This cast relies on the same item-to-enum order as InitData.
                _SendListType = (SendListType)rdgType.SelectedIndex;
                this.DialogResult = DialogResult.OK;
            }
        }

        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            DataTable dt = (DataTable)dgMain.DataSource;
            if (Utility.IsHasRow(dt))
            {
                foreach (DataRow item in dt.Rows)
                {
                    // Sets every row of the bound table, not just visible ones, and unticking the
                    // box clears them all.
                    item["Select"] = chkSelectAll.Checked;
                }
            }
        }

        private void rdgType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloads a fresh table, so ticks made by hand are lost and rebuilt from
            // _SelectedRecord.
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

        /// <summary>
        /// The form's CancelButton is buttonRegent1, which has zero height, so Esc closes the
        /// dialog with Cancel through an invisible button.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgMain = new DevExpress.XtraGrid.GridControl();
            this.gvMain = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.buttonRegent1 = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.chkSelectAll = new DevExpress.XtraEditors.CheckEdit();
            this.rdgType = new DevExpress.XtraEditors.RadioGroup();
            ((System.ComponentModel.ISupportInitialize)(this.dgMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSelectAll.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdgType.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // dgMain
            // 
            this.dgMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgMain.EmbeddedNavigator.Name = "";
            this.dgMain.Location = new System.Drawing.Point(0, 41);
            this.dgMain.MainView = this.gvMain;
            this.dgMain.Name = "dgMain";
            this.dgMain.Size = new System.Drawing.Size(570, 320);
            this.dgMain.TabIndex = 0;
            this.dgMain.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvMain});
            // 
            // gvMain
            // 
            this.gvMain.Appearance.FooterPanel.Font = new System.Drawing.Font("Tahoma", 10F);
            this.gvMain.Appearance.FooterPanel.ForeColor = System.Drawing.Color.Red;
            this.gvMain.Appearance.FooterPanel.Options.UseFont = true;
            this.gvMain.Appearance.FooterPanel.Options.UseForeColor = true;
            this.gvMain.Appearance.GroupFooter.BackColor = System.Drawing.Color.White;
            this.gvMain.Appearance.GroupFooter.BorderColor = System.Drawing.Color.White;
            this.gvMain.Appearance.GroupFooter.ForeColor = System.Drawing.Color.White;
            this.gvMain.Appearance.GroupFooter.Options.UseBackColor = true;
            this.gvMain.Appearance.GroupFooter.Options.UseBorderColor = true;
            this.gvMain.Appearance.GroupFooter.Options.UseForeColor = true;
            this.gvMain.GridControl = this.dgMain;
            this.gvMain.Name = "gvMain";
            this.gvMain.OptionsBehavior.AllowIncrementalSearch = true;
            this.gvMain.OptionsBehavior.Editable = false;
            this.gvMain.OptionsView.ColumnAutoWidth = false;
            this.gvMain.OptionsView.ShowFooter = true;
            this.gvMain.OptionsView.ShowGroupPanel = false;
            // 
            // buttonRegent1
            // 
            this.buttonRegent1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(64)))));
            this.buttonRegent1.Appearance.Options.UseForeColor = true;
            this.buttonRegent1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonRegent1.Location = new System.Drawing.Point(26, 339);
            this.buttonRegent1.Name = "buttonRegent1";
            this.buttonRegent1.Size = new System.Drawing.Size(47, 0);
            this.buttonRegent1.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(489, 367);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(73, 30);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // simpleButton1
            // 
            this.simpleButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton1.Location = new System.Drawing.Point(410, 367);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(73, 30);
            this.simpleButton1.TabIndex = 3;
            this.simpleButton1.Text = "确定(&O)";
            this.simpleButton1.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkSelectAll.Location = new System.Drawing.Point(12, 374);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.Properties.AutoWidth = true;
            this.chkSelectAll.Properties.Caption = "选择全部";
            this.chkSelectAll.Size = new System.Drawing.Size(71, 19);
            this.chkSelectAll.TabIndex = 10;
            this.chkSelectAll.CheckedChanged += new System.EventHandler(this.chkSelectAll_CheckedChanged);
            // 
            // rdgType
            // 
            this.rdgType.Location = new System.Drawing.Point(8, 10);
            this.rdgType.Name = "rdgType";
            this.rdgType.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.rdgType.Properties.Appearance.Options.UseBackColor = true;
            this.rdgType.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "按用户"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "按用户组"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(null, "按渠道")});
            this.rdgType.Size = new System.Drawing.Size(261, 22);
            this.rdgType.TabIndex = 11;
            this.rdgType.SelectedIndexChanged += new System.EventHandler(this.rdgType_SelectedIndexChanged);
            // 
            // MessageUserForm
            // 
            this.CancelButton = this.buttonRegent1;
            this.ClientSize = new System.Drawing.Size(570, 403);
            this.Controls.Add(this.rdgType);
            this.Controls.Add(this.chkSelectAll);
            this.Controls.Add(this.simpleButton1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.dgMain);
            this.Controls.Add(this.buttonRegent1);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "MessageUserForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "收件人";
            this.Load += new System.EventHandler(this.MultiSelectForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkSelectAll.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rdgType.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// 发送时收件人选择类型
    /// </summary>
    public enum SendListType
    {
        /// <summary>
        /// 按用户
        /// </summary>
        User,
        /// <summary>
        /// 按用户组
        /// </summary>
        UserGroup,
        /// <summary>
        /// 按渠道
        /// </summary>
        Customer
    }
}
