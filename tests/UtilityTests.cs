using System;
using System.Data;
using Xunit;

namespace MessageManager.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void FilterSetHoldsIdDataPairsAsText()
        {
            DataTable filter = Utility.GetFilterDataSet().Tables[0];
            Utility.AddFilter("Readed", 0, filter);
            Utility.AddFilter("BillNo", "B1", filter);

            Assert.Equal(2, filter.Rows.Count);
            Assert.Equal("Readed", filter.Rows[0]["ID"]);
            Assert.Equal("0", filter.Rows[0]["Data"]);
            Assert.Equal("B1", filter.Rows[1]["Data"]);
        }

        [Fact]
        public void SelectGivesTheFirstMatchOrNull()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("No", typeof(string));
            dt.Rows.Add("a");
            dt.Rows.Add("b");
            dt.Rows.Add("b");

            Assert.Same(dt.Rows[1], Utility.GetDataRowByDataTableSelect(dt, "No = 'b'"));
            Assert.Null(Utility.GetDataRowByDataTableSelect(dt, "No = 'c'"));
        }

        [Fact]
        public void ConversionsTreatNullAndDbNullAsEmpty()
        {
            Assert.False(Utility.ToBoolean(null));
            Assert.False(Utility.ToBoolean(DBNull.Value));
            Assert.True(Utility.ToBoolean(true));
            Assert.True(Utility.ToBoolean("True"));
            Assert.Throws<FormatException>(() => Utility.ToBoolean("1"));

            Assert.Equal("", Utility.ToString(null));
            Assert.Equal("", Utility.ToString(DBNull.Value));
            Assert.Equal("a b", Utility.ToString("  a b "));
        }

        [Fact]
        public void StringConnecterSkipsOnlyLeadingEmptyValues()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Name", typeof(string));
            dt.Rows.Add("");
            dt.Rows.Add("a");
            dt.Rows.Add("b");
            Assert.Equal("a,b", Utility.StringConnecter(dt, "Name", ","));

            dt.Rows[0]["Name"] = "a";
            dt.Rows[1]["Name"] = "";
            Assert.Equal("a,,b", Utility.StringConnecter(dt, "Name", ","));
            Assert.Equal("", Utility.StringConnecter(null, "Name", ","));
        }
    }
}
