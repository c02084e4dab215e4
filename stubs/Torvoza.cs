// Stand-in for the ERP's client libraries (Torvoza.*) and the servers behind them, which can't be
// had here. Their data is one store: a DataSet kept as an XML file whose path is the setting
// "MessageStore". Every call reads the file anew and writes its changes back.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Torvoza
{
    /// <summary>The store file shared by the stand-ins, with its tables and their typed columns.</summary>
    internal static class Store
    {
        private static readonly string[] Schema =
        {
            "Message:ID,SendTime:DateTime,MsgType,SendUser,MsgText,ModuleID,BillPrimaryKey,BillNo,GroupMsg:Int64",
            "MessageDeal:ID,ReceiveUser,Tiped:Boolean,Readed:Boolean",
            "User:UserNo,UserName,GroupID,Customer_ID",
            "Group:GroupID,GroupName",
            "Customer:Customer_ID,Abbrev,IsAgent:Boolean,IsEditRight:Boolean,Shutout:Boolean",
            "Option:Name,Value",
            "UIRight:UIModule",
            "CustomerOption:ShopID,Name,Value",
            "RetailOrder:BillNo,ShopID,IsOnline:Boolean,Handled:Boolean"
        };

        private static readonly object _Lock = new object();

        /// <summary>A path relative to the program's folder, or as set.</summary>
        public static string PathOf(string fileName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }

        public static DataSet Read()
        {
            lock (_Lock)
            {
                DataSet ds = new DataSet("MessageStore");
                foreach (string table in Schema)
                {
                    string[] parts = table.Split(':');
                    DataTable dt = ds.Tables.Add(parts[0]);
                    foreach (string column in table.Substring(parts[0].Length + 1).Split(','))
                    {
                        string[] nameType = column.Split(':');
                        dt.Columns.Add(nameType[0], nameType.Length > 1 ? Type.GetType("System." + nameType[1]) : typeof(string));
                    }
                }
                ds.ReadXml(PathOf(ConfigurationManager.AppSettings["MessageStore"]), XmlReadMode.IgnoreSchema);
                return ds;
            }
        }

        public static void Write(DataSet ds)
        {
            lock (_Lock)
            {
                ds.WriteXml(PathOf(ConfigurationManager.AppSettings["MessageStore"]), XmlWriteMode.IgnoreSchema);
            }
        }

        /// <summary>
        /// Keeps the rows whose column ID equals Data for each row of the filter; an ID that is not a
        /// column of the table is passed over.
        /// </summary>
        public static DataTable Filter(DataTable table, DataTable filter)
        {
            if (filter == null) return table;
            foreach (DataRow condition in filter.Rows)
            {
                DataColumn column = table.Columns[(string)condition["ID"]];
                if (column == null) continue;
                string data = condition["Data"].ToString();
                object value = column.DataType == typeof(bool) && (data == "0" || data == "1")
                    ? data == "1"
                    : Convert.ChangeType(data, column.DataType);
                foreach (DataRow row in table.Select().Where(r => !value.Equals(r[column])))
                {
                    table.Rows.Remove(row);
                }
            }
            return table;
        }
    }
}

namespace Torvoza.Common
{
    public enum VersionMode
    {
        GradeOnline
    }

    public static class GlobalObject
    {
        public static bool IsOffline = bool.Parse(ConfigurationManager.AppSettings["IsOffline"] ?? "false");
        public static VersionMode VersionMode = (VersionMode)Enum.Parse(typeof(VersionMode), ConfigurationManager.AppSettings["VersionMode"] ?? "GradeOnline");
        public static string ShopID = ConfigurationManager.AppSettings["ShopID"];
    }

    public static class CacheManager
    {
        public static string GetOption(string name, string defaultValue)
        {
            DataRow row = Store.Read().Tables["Option"].Select().FirstOrDefault(r => (string)r["Name"] == name);
            return row != null ? row["Value"].ToString() : defaultValue ?? "";
        }

        public static string GetOption(string name)
        {
            return GetOption(name, null);
        }
    }

    public static class GenericCommon
    {
        public static void WriteTextLog(string text)
        {
            File.AppendAllText(Store.PathOf("TextLog.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine);
        }
    }
}

namespace Torvoza.Eip
{
    public static class AccessRightManager
    {
        public static bool IsCompatibleMode { get; set; }

        public static bool IsHaveRightByUIModule(string module)
        {
            return Store.Read().Tables["UIRight"].Select().Any(r => (string)r["UIModule"] == module);
        }
    }

    public static class BusinessCommon
    {
        /// <summary>Creates the form through its constructor that takes argTypes and shows it owned by owner.</summary>
        public static Form OpenFormByCheckPlugin(Type formType, Type[] argTypes, object[] args, Form owner, bool showDialog)
        {
            Form form = (Form)formType.GetConstructor(argTypes).Invoke(args);
            if (showDialog)
                form.ShowDialog(owner);
            else
                form.Show(owner);
            return form;
        }
    }

    /// <summary>Plain stand-in for the ERP's delivery screen for online retail orders.</summary>
    public class DeliveryForRetailOrderForm : Form
    {
        public DeliveryForRetailOrderForm(bool retailOrder)
        {
            Name = "DeliveryForRetailOrderForm";
            Text = "线上订单配送（替身）";
        }
    }
}

namespace Torvoza.Fgs.Agent
{
    public static class ChannelOptionsSet
    {
        public static string GetCustomerOptionData(string shopID, string name)
        {
            DataRow row = Store.Read().Tables["CustomerOption"].Select()
                .FirstOrDefault(r => (string)r["ShopID"] == shopID && (string)r["Name"] == name);
            return row != null ? row["Value"].ToString() : "";
        }
    }

    public static class KS2_RefuseOrder
    {
        /// <summary>The count of the shop's unhandled online retail orders.</summary>
        public static int GetRetailOrder(string shopID)
        {
            return Store.Read().Tables["RetailOrder"].Select()
                .Count(r => (string)r["ShopID"] == shopID && (bool)r["IsOnline"] && !(bool)r["Handled"]);
        }
    }
}

namespace Torvoza.Message.Agent
{
    public static class Message
    {
        /// <summary>The user's messages, with the columns of Message and MessageDeal, filtered, oldest first.</summary>
        public static DataTable Read(string user, DataTable filter)
        {
            DataSet ds = Store.Read();
            DataTable result = ds.Tables["Message"].Clone();
            foreach (DataColumn column in ds.Tables["MessageDeal"].Columns)
            {
                if (!result.Columns.Contains(column.ColumnName)) result.Columns.Add(column.ColumnName, column.DataType);
            }
            foreach (DataRow deal in ds.Tables["MessageDeal"].Select().Where(r => (string)r["ReceiveUser"] == user))
            {
                foreach (DataRow message in ds.Tables["Message"].Select().Where(r => (string)r["ID"] == (string)deal["ID"]))
                {
                    DataRow row = result.NewRow();
                    foreach (DataColumn column in result.Columns)
                    {
                        row[column] = message.Table.Columns.Contains(column.ColumnName) ? message[column.ColumnName] : deal[column.ColumnName];
                    }
                    result.Rows.Add(row);
                }
            }
            result.DefaultView.Sort = "SendTime";
            return Store.Filter(result.DefaultView.ToTable(), filter);
        }

        public static void UpdateReaded(string user, DataTable table)
        {
            SetDealFlag(user, table, "Readed");
        }

        public static void UpdateTiped(string user, DataTable table)
        {
            SetDealFlag(user, table, "Tiped");
        }

        private static void SetDealFlag(string user, DataTable table, string flag)
        {
            DataSet ds = Store.Read();
            HashSet<string> ids = new HashSet<string>(table.Rows.Cast<DataRow>().Select(r => r["ID"].ToString()));
            foreach (DataRow deal in ds.Tables["MessageDeal"].Rows)
            {
                if ((string)deal["ReceiveUser"] == user && ids.Contains((string)deal["ID"])) deal[flag] = true;
            }
            Store.Write(ds);
        }

        public static int GetUnTipedMessageCount(string user)
        {
            return Store.Read().Tables["MessageDeal"].Select().Count(r => (string)r["ReceiveUser"] == user && !(bool)r["Tiped"]);
        }

        /// <summary>
        /// Stores a message set. Where GroupMsg is 1 (a user group) or 2 (a sales channel), each
        /// receiver names a group or a channel and is stored as one row for each user in it.
        /// </summary>
        public static void Send(DataSet message)
        {
            DataSet ds = Store.Read();
            DataTable users = ds.Tables["User"];
            foreach (DataRow row in message.Tables["Message"].Rows)
            {
                ds.Tables["Message"].Rows.Add(row.ItemArray);
                long groupMsg = row["GroupMsg"] == DBNull.Value ? 0 : (long)row["GroupMsg"];
                foreach (DataRow deal in message.Tables["MessageDeal"].Select().Where(d => (string)d["ID"] == (string)row["ID"]))
                {
                    string receiver = (string)deal["ReceiveUser"];
                    IEnumerable<string> receivers = groupMsg == 1 ? users.Select().Where(u => (string)u["GroupID"] == receiver).Select(u => (string)u["UserNo"])
                        : groupMsg == 2 ? users.Select().Where(u => (string)u["Customer_ID"] == receiver).Select(u => (string)u["UserNo"])
                        : new[] { receiver };
                    foreach (string user in receivers)
                    {
                        ds.Tables["MessageDeal"].Rows.Add(deal["ID"], user, deal["Tiped"], deal["Readed"]);
                    }
                }
            }
            Store.Write(ds);
        }

        /// <summary>A set whose first table holds the sales channels.</summary>
        public static DataSet CustomerFind(DataSet filter)
        {
            DataSet result = new DataSet();
            result.Tables.Add(Store.Filter(Store.Read().Tables["Customer"].Copy(), filter.Tables[0]));
            return result;
        }
    }

    public static class Right
    {
        /// <summary>The users, with UserNo and UserName.</summary>
        public static DataTable Find(DataSet filter)
        {
            return Store.Filter(Store.Read().Tables["User"].DefaultView.ToTable(false, "UserNo", "UserName"), filter == null ? null : filter.Tables[0]);
        }
    }

    public static class RightGroup
    {
        public static DataTable Find(DataSet filter)
        {
            return Store.Filter(Store.Read().Tables["Group"].Copy(), filter == null ? null : filter.Tables[0]);
        }
    }
}
