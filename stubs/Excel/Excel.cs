// Replacement of ExcelDataReader 2 (namespace Excel): hands on to the served ExcelDataReader 3.6.0 and builds the DataSet itself.
using System;
using System.Data;
using System.IO;
using System.Text;

namespace Excel
{
    public static class ExcelReaderFactory
    {
        static ExcelReaderFactory() { Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); }

        /// <summary>
        /// Only the Open XML (xlsx) reader is offered here; ExcelDataReader's factory also has
        /// CreateBinaryReader for xls files.
        /// </summary>
        public static IExcelDataReader CreateOpenXmlReader(Stream stream) =>
            new Reader(ExcelDataReader.ExcelReaderFactory.CreateOpenXmlReader(stream));
    }

    public interface IExcelDataReader : IDisposable
    {
        DataSet AsDataSet();
    }

    class Reader : IExcelDataReader
    {
        readonly ExcelDataReader.IExcelDataReader inner;
        public Reader(ExcelDataReader.IExcelDataReader inner) { this.inner = inner; }
        public void Dispose() => inner.Dispose();

        // One table per sheet (named as the sheet), columns Column0..N, every row as read.
        public DataSet AsDataSet()
        {
            var set = new DataSet();
            inner.Reset();
            do
            {
                var table = new DataTable(inner.Name);
                while (inner.Read())
                {
                    while (table.Columns.Count < inner.FieldCount) table.Columns.Add("Column" + table.Columns.Count, typeof(object));
                    var row = table.NewRow();
                    for (int c = 0; c < inner.FieldCount; c++) row[c] = inner.GetValue(c) ?? DBNull.Value;
                    table.Rows.Add(row);
                }
                set.Tables.Add(table);
            } while (inner.NextResult());
            return set;
        }
    }
}
