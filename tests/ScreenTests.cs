using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using Torvoza.Common;
using Xunit;
using Store = Torvoza.Message.Agent.Message;

namespace MessageManager.Tests
{
    /// <summary>The screens and polls, driven as a user drives them, then the branches that they rest on.</summary>
    public class ScreenTests : Ui
    {
        [Fact]
        public void StartShowsForm2ThatPollsAndShowsUiErrorsInABox()
        {
            Start();
            Func<string> errorBox = null;
            Action check = OnOpen<Form2>(main =>
            {
                WriteStore(Deal("A1", "T001"));
                Assert.True(Pump(() => Find<Label>(main, "lblCount").Text == "新消息：1"
                    && Open<ReminderForm>() != null && Open<ReminderForm>().Message == "您有1条新消息，请查收！"));
                errorBox = OnMessageBox();
                Form failing = new Form();
                failing.Load += delegate { throw new InvalidOperationException("boom"); };
                failing.Show();
                Assert.True(Pump(() => errorBox() != null));
                main.Close();
            });
            typeof(Form2).Assembly.GetType("MessageManager.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            check();
            Assert.Contains("boom", errorBox());
        }

        [Fact]
        public void PollRaisesTheCountAndReusesTheReminder()
        {
            Start(Deal("A1", "P2"), Deal("A2", "P2"), Deal("A3", "P2", true));
            int raised = 0;
            MessageCenter center = new MessageCenter("P2", 1, "");
            center.NewMessageComming += (s, e) => raised = e.UnReadCount;
            center.StarReceive();
            Assert.True(Pump(() => Open<ReminderForm>() != null));
            ReminderForm reminder = Open<ReminderForm>();
            Assert.Equal(2, raised);
            Assert.Equal("您有2条新消息，请查收！", reminder.Message);

            WriteStore(Deal("A1", "P2"), Deal("A2", "P2"), Deal("A3", "P2"));
            Assert.True(Pump(() => reminder.Message == "您有3条新消息，请查收！"));
            Assert.Single(Application.OpenForms.OfType<ReminderForm>());
        }

        [Fact]
        public void ReminderTextOpensTheMessageScreenAndTheCloseLabelCloses()
        {
            Start(Deal("A1", "P3"));
            MessageCenter center = new MessageCenter("P3", 1, "");
            MessageEventArgs read = null;
            center.ReadMessage += (s, e) => read = e;
            center.OpenReminderForm(1);
            Click(Find<Label>(Open<ReminderForm>(), "lblMessage"));
            Assert.True(read.Handled);
            Assert.NotNull(Open<MessageForm>());
            Assert.Null(Open<ReminderForm>());

            center.OpenReminderForm(1);
            Click(Find<Label>(Open<ReminderForm>(), "btnClose"));
            Assert.Null(Open<ReminderForm>());
        }

        [Fact]
        public void MessageScreenListsAndMarksTheMessagesAndRefreshesOnEachPoll()
        {
            Start(Deal("A1", "P4"), Deal("A2", "P4"), Deal("B1", "Q4"));
            MessageCenter center = new MessageCenter("P4", 1, "");
            center.OpenMessageForm();
            DataTable list = (DataTable)Find<GridControl>(Open<MessageForm>(), "dgMain").DataSource;
            Assert.Equal(new[] { "text A1", "text A2" }, list.Rows.Cast<DataRow>().Select(r => r["MsgText"]));
            Assert.Equal(0, Store.GetUnTipedMessageCount("P4"));

            WriteStore(Deal("A1", "P4", true), Deal("A2", "P4", true), Deal("A3", "P4"));
            center.ShopReminderForm = false;
            center.StarReceive();
            GridControl grid = Find<GridControl>(Open<MessageForm>(), "dgMain");
            Assert.True(Pump(() => grid.Rows.Count == 3));
            center.OpenMessageForm();
            Assert.Single(Application.OpenForms.OfType<MessageForm>());
        }

        [Fact]
        public void BillMessageToAGroupReachesEachMemberOnThatBill()
        {
            Start(User("P5"), User("Q5", "G5"), User("R5", "G5"), User("S5", "G6"),
                "<Group><GroupID>G5</GroupID><GroupName>A</GroupName></Group><Group><GroupID>G6</GroupID><GroupName>B</GroupName></Group>");
            Action check = OnOpen<BillMessageForm>(bill =>
            {
                Assert.Equal("模块 - B5", bill.Text);
                Func<string> refused = OnMessageBox();
                Find<Button>(bill, "btnSend").PerformClick();
                Assert.Equal("请选择收件人", refused());

                Action picked = OnOpen<MessageUserForm>(picker =>
                {
                    Find<DevExpress.XtraEditors.RadioGroup>(picker, "rdgType").SelectedIndex = 1;
                    picker.ReturnValue.Select("No = 'G5'")[0]["Select"] = true;
                    Find<Button>(picker, "simpleButton1").PerformClick();
                });
                Find<Button>(bill, "btnReceiver").PerformClick();
                picked();
                Assert.Equal("A", Find<TextBox>(bill, "txtReceiver").Text);
                Find<TextBox>(bill, "txtMsgText").Text = "到货了";
                Find<Button>(bill, "btnSend").PerformClick();
                bill.Close();
            });
            new MessageCenter("P5", 1, "发件人").OpenBillMessageForm("B5", "M5", "BillNo", "模块");
            check();
            Assert.Equal(new[] { 1, 1, 0 }, new[] { "Q5", "R5", "S5" }.Select(Store.GetUnTipedMessageCount));

            DataTable list = null;
            check = OnOpen<BillMessageForm>(bill =>
            {
                list = (DataTable)Find<GridControl>(bill, "dgMain").DataSource;
                bill.Close();
            });
            new MessageCenter("Q5", 1, "").OpenBillMessageForm("B5", "M5", "BillNo", "模块");
            check();
            Assert.Equal("到货了", list.Rows.Cast<DataRow>().Single()["MsgText"]);
        }

        [Fact]
        public void UnreadTextIsReturnedOnceAndMarkedReadAndTipped()
        {
            Start(Deal("A1", "P6"), Deal("A2", "P6"), Deal("A3", "P6", true), Deal("B1", "Q6"));
            MessageCenter center = new MessageCenter("P6", 1, "");
            Assert.Equal("\r\ntext A1\r\ntext A2", center.GetUnReadMessage());
            Assert.Equal(0, Store.GetUnTipedMessageCount("P6"));
            Assert.Equal(1, Store.GetUnTipedMessageCount("Q6"));
            Assert.Equal("", center.GetUnReadMessage());
        }

        [Fact]
        public void PickerPrechecksSelectsAllAndKeepsTheCheckedRowsOnOk()
        {
            Start(User("P7"), User("Q7"), User("R7"));
            DataTable chosen = new DataTable();
            chosen.Columns.Add("No");
            chosen.Rows.Add("Q7");
            MessageUserForm picker = new MessageUserForm(null, "P7");
            picker.Key = "No";
            picker.SelectedRecord = chosen;
            picker.Show();
            DataTable rows = picker.ReturnValue;
            Assert.Equal(new[] { false, true, false }, rows.Rows.Cast<DataRow>().Select(r => (bool)r["Select"]));

            Find<CheckBox>(picker, "chkSelectAll").Checked = true;
            Assert.All(rows.Rows.Cast<DataRow>(), r => Assert.True((bool)r["Select"]));

            rows.Rows[0]["Select"] = false;
            Find<Button>(picker, "simpleButton1").PerformClick();
            Assert.Equal(DialogResult.OK, picker.DialogResult);
            Assert.Equal(new[] { "Q7", "R7" }, picker.ReturnValue.Rows.Cast<DataRow>().Select(r => r["No"]));
            Assert.Equal(SendListType.User, picker.GetSendListType);
        }

        [Fact]
        public void PickerRefusesAnEmptyOrUncheckedListAndCancelKeepsEveryRow()
        {
            Start(User("P7"), User("Q7"));
            MessageUserForm picker = new MessageUserForm(null, "P7");
            picker.Show();
            Func<string> refused = OnMessageBox();
            Find<Button>(picker, "simpleButton1").PerformClick();
            Assert.Equal("请选择记录", refused());

            Find<Button>(picker, "btnCancel").PerformClick();
            Assert.Equal(DialogResult.Cancel, picker.DialogResult);
            Assert.Equal(2, picker.ReturnValue.Rows.Count);

            Find<DevExpress.XtraEditors.RadioGroup>(picker, "rdgType").SelectedIndex = 1;
            refused = OnMessageBox();
            Find<Button>(picker, "simpleButton1").PerformClick();
            Assert.Equal("没有记录", refused());
        }

        [Fact]
        public void RetailPollShowsTheNoticeAndReplacesItOnlyForANewCount()
        {
            Start(RetailReminder("1"), Order("R1"), Order("R2"));
            new MessageRetailOrder().StartRemind();
            Assert.True(Pump(() => Open<MessageRetailOrderForm>() != null));
            MessageRetailOrderForm first = Open<MessageRetailOrderForm>();
            Assert.Equal(2, first.Count);

            new MessageRetailOrder().StartRemind();
            Pump(() => false, 1500);
            Assert.Same(first, Open<MessageRetailOrderForm>());

            WriteStore(RetailReminder("1"), Order("R1"), Order("R2"), Order("R3"));
            new MessageRetailOrder().StartRemind();
            Assert.True(Pump(() => Open<MessageRetailOrderForm>() != first));
            Assert.Equal(3, Open<MessageRetailOrderForm>().Count);
        }

        [Fact]
        public void RetailPollIsQuietWithoutTheOptionAndLogsErrors()
        {
            Start(RetailReminder("0"), Order("R1"));
            new MessageRetailOrder().StartRemind();
            Pump(() => false, 1500);
            Assert.Null(Open<MessageRetailOrderForm>());

            WriteStore(RetailReminder("1"), Order("R1"), "<Option><Name>KS_RemindTime</Name><Value>x</Value></Option>");
            GlobalObject.IsOffline = true;
            MessageRetailOrder offline = new MessageRetailOrder();
            GlobalObject.IsOffline = false;
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TextLog.txt");
            File.Delete(log);
            offline.StartRemind();
            Assert.True(Pump(() => File.Exists(log) && File.ReadAllText(log).Contains("FormatException")));
            Assert.Null(Open<MessageRetailOrderForm>());
        }

        [Fact]
        public void NoticeShowsTheCountAndOpensTheDeliveryScreenOnlyOnce()
        {
            MessageRetailOrderForm notice = new MessageRetailOrderForm(3);
            notice.Show();
            Assert.Equal("您还有3张线上订单需要处理\r\n", Find<Label>(notice, "lblMessage").Text);
            Find<Button>(notice, "btnCaption").PerformClick();
            Assert.NotNull(Application.OpenForms["DeliveryForRetailOrderForm"]);
            Assert.True(notice.IsDisposed);

            notice = new MessageRetailOrderForm(1);
            notice.Show();
            Find<Button>(notice, "btnCaption").PerformClick();
            Assert.Single(Application.OpenForms.Cast<Form>(), f => f.Name == "DeliveryForRetailOrderForm");
            Assert.True(notice.IsDisposed);
        }
    }
}
