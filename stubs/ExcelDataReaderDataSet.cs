// Stand-in for the package ExcelDataReader.DataSet (AsDataSet), which the package registry does not
// serve; the reader itself is the served ExcelDataReader package.
using System.Data;

namespace ExcelDataReader
{
    public static class ExcelDataReaderDataSetExtensions
    {
        /// <summary>
        /// Reads every sheet into a table of its own, one row per sheet row, with no header row.
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader reader)
        {
            var dataSet = new DataSet();
            do
            {
                var table = dataSet.Tables.Add(reader.Name);
                for (int i = 0; i < reader.FieldCount; i++)
                    table.Columns.Add("Column" + i, typeof(object));
                while (reader.Read())
                {
                    var row = table.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[i] = reader.GetValue(i) ?? System.DBNull.Value;
                    table.Rows.Add(row);
                }
            }
            while (reader.NextResult());
            return dataSet;
        }
    }
}
