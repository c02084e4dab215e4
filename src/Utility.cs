/*
 * Static helpers for the forms: first-match row lookup, null-tolerant conversions, a message box
 * with a default title, building filter tables of ID/Data string pairs, joining a column into one
 * string, and creating the empty Message and MessageDeal schema.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace MessageManager
{
    class Utility
    {
        /// <summary>
        /// Returns the first row matching a DataTable filter expression, or null when none match;
        /// an invalid expression throws.
        /// </summary>
        public static DataRow GetDataRowByDataTableSelect(DataTable dt, string selectString)
        {
            DataRow[] drs = dt.Select(selectString);
            if (drs.Length > 0)
            {
                return drs[0];
            }
            else
            {
                return null;
            }
        }

        public static void ShowMessage(string text, string caption)
        {
            if (string.IsNullOrEmpty(caption))
            {
                // An empty or null caption falls back to a default title.
                caption = "提示信息";
            }
            XtraMessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static bool ToBoolean(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return false;
            }
            // Null and DBNull give false; otherwise Convert.ToBoolean accepts bools, nonzero
            // numbers and "True"/"False" text, and throws on other strings.
            return Convert.ToBoolean(value);
        }

        public static string ToString(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return "";
            }
            // Null and DBNull become an empty string; other values are trimmed.
            return value.ToString().Trim();
        }

        public static bool IsHasRow(DataTable dt)
        {
            if (dt == null)
            {
                return false;
            }
            else if (dt.Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        public static DataSet GetFilterDataSet()
        {
            DataSet newds = new DataSet();
            DataTable newSource = new DataTable();
            newds.Tables.Add(newSource);

            newSource.Columns.Add("ID", typeof(string));
            newSource.Columns.Add("Data", typeof(string));
            return newds;
        }

        public static void AddFilter(string id, object data, DataTable dtFilter)
        {
            DataRow newrow = dtFilter.NewRow();
            dtFilter.Rows.Add(newrow);
            newrow["ID"] = id;
            // Both columns are string typed, so a number passed in is stored as text, e.g. 0
            // becomes "0".
            newrow["Data"] = data;
        }

        public static string StringConnecter(DataTable dt, string fieldName, string separator)
        {
            string returnValue = "";
            if (dt == null)
            {
                return "";
            }
            else
            {
                string value;
                foreach (DataRow item in dt.Rows)
                {
                    value = ToString(item[fieldName]);
                    // Values are trimmed, and the separator is skipped while the result is still
                    // empty, so leading empty values vanish: "", "b", "c" joined with "," gives
                    // "b,c". Later empties remain: "a", "", "b" gives "a,,b".
                    returnValue += returnValue == "" ? value : separator + value;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Two tables with no relation between them; both have an ID column.
        /// </summary>
        public static DataSet CreateDatasource()
        {
            DataSet ds = new DataSet();
            DataTable dtMsg = new DataTable("Message");
            DataTable dtMsgDeal = new DataTable("MessageDeal");

            ds.Tables.Add(dtMsg);
            ds.Tables.Add(dtMsgDeal);

            dtMsg.Columns.Add("ID", typeof(string));
            dtMsg.Columns.Add("SendTime", typeof(DateTime));
            dtMsg.Columns.Add("MsgType", typeof(string));
            dtMsg.Columns.Add("SendUser", typeof(string));
            dtMsg.Columns.Add("MsgText", typeof(string));
            dtMsg.Columns.Add("ModuleID", typeof(string));
            dtMsg.Columns.Add("BillPrimaryKey", typeof(string));
            dtMsg.Columns.Add("BillNo", typeof(string));
            dtMsg.Columns.Add("GroupMsg", typeof(long));

            dtMsgDeal.Columns.Add("ID", typeof(string));
            dtMsgDeal.Columns.Add("ReceiveUser", typeof(string));
            dtMsgDeal.Columns.Add("Tiped", typeof(bool));
            dtMsgDeal.Columns.Add("Readed", typeof(bool));

            return ds;
        }
    }
}
