/*
 * Borderless, 70% opaque popup in the bottom-right corner of the primary screen's working area,
 * showing one message text. Clicking the text raises ReadMessage and then closes the popup; the
 * small close label only closes it and shows a border while hovered.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MessageManager
{
    public class ReminderForm : DevExpress.XtraEditors.XtraForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label btnClose;
        private System.Windows.Forms.Label lblMessage;

        /// <summary>
        /// Raised with a null sender and an empty MessageEventArgs, so handlers cannot tell which
        /// popup fired it.
        /// </summary>
        public event EventHandler<MessageEventArgs> ReadMessage;
        public string Message
        {
            get { return this.lblMessage.Text; }
            set { this.lblMessage.Text = value; }
        }

        public ReminderForm()
        {
            InitializeComponent();

            this.btnClose.Click += new EventHandler(btnClose_Click);
            this.btnClose.MouseEnter += new EventHandler(btnClose_MouseEnter);
            this.btnClose.MouseLeave+=new EventHandler(btnClose_MouseLeave);
        }

        private void btnClose_MouseLeave(object sender, EventArgs e)
        {
            this.btnClose.BorderStyle = BorderStyle.None;
        }

        private void btnClose_MouseEnter(object sender, EventArgs e)
        {
            this.btnClose.BorderStyle = BorderStyle.FixedSingle;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void MsgForm_Load(object sender, EventArgs e)
        {
            // Errors from setting opacity or position are swallowed so the popup still appears.
            try
            {
                this.Opacity = 0.7;
                // 255 and 161 equal the ClientSize, which puts the form flush against the working
                // area's bottom-right edge.
                int x = Screen.PrimaryScreen.WorkingArea.Size.Width-255;
                int y = Screen.PrimaryScreen.WorkingArea.Size.Height-161;
                this.SetDesktopLocation(x, y);
            }
            catch (Exception)
            {
            }
        }

        private void OnReadMessage()
        {
            // Copied to a local so a handler removed between the check and the call cannot cause a
            // null invocation.
            EventHandler<MessageEventArgs> handler = ReadMessage;
            MessageEventArgs e = new MessageEventArgs();
            if (handler != null)
            {
                handler(null, e);
            }
        }

        private void lblMessage_Click(object sender, EventArgs e)
        {
            // Raised before Close so handlers run while the popup is still open.
            OnReadMessage();
            this.Close();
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
            this.btnClose = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Image = global::MessageManager.Properties.Resources.quit;
            this.btnClose.Location = new System.Drawing.Point(234, 4);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(16, 16);
            this.btnClose.TabIndex = 0;
            // 
            // lblMessage
            // 
            this.lblMessage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblMessage.ForeColor = System.Drawing.Color.Blue;
            this.lblMessage.Location = new System.Drawing.Point(7, 25);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(243, 127);
            this.lblMessage.TabIndex = 1;
            this.lblMessage.Click += new System.EventHandler(this.lblMessage_Click);
            // 
            // ReminderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(255, 161);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ReminderForm";
            this.ShowInTaskbar = false;
            this.Text = "MsgForm";
            this.Load += new System.EventHandler(this.MsgForm_Load);
            this.ResumeLayout(false);
        }
    }
}
