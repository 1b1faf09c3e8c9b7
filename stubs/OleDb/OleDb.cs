// Stand-in for the Jet 4.0 and ACE 12.0 OLE DB providers (Excel workbooks), which Mono does not
// implement: "SELECT * FROM [Name$]" reads sheet Name of the workbook in Data Source through
// ExcelDataReader, with the first row as the column names (HDR=Yes); a column that mixes types
// comes as text, as IMEX=1 asks. As the providers do, Open refuses a workbook whose format is not
// the one that Extended Properties names ("Excel 8.0": .xls, "Excel 12.0 Xml": .xlsx). Only the
// members that DataCommon.getDTexcel calls are here.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ExcelDataReader;

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        internal readonly string FilePath;
        readonly string format;

        public OleDbConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            FilePath = (string)builder["Data Source"];
            format = ((string)builder["Extended Properties"]).Split(';')[0];
        }

        public void Open()
        {
            if (!File.Exists(FilePath))
                throw new FileNotFoundException("Could not find file '" + FilePath + "'.", FilePath);
            byte[] head = new byte[2];
            using (var stream = File.OpenRead(FilePath))
                stream.Read(head, 0, 2);
            bool zip = head[0] == 'P' && head[1] == 'K';
            if (zip != (format == "Excel 12.0 Xml"))
                throw new InvalidOperationException("External table is not in the expected format.");
        }

        public void Close() { }

        public void Dispose() { }
    }

    public class OleDbCommand
    {
        internal readonly string CommandText;
        internal readonly OleDbConnection Connection;

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }
    }

    public class OleDbDataAdapter : IDisposable
    {
        public OleDbCommand SelectCommand { get; set; }

        public int Fill(DataTable dataTable)
        {
            string sheet = Regex.Match(SelectCommand.CommandText, @"FROM\s+\[(.*)\$\]", RegexOptions.IgnoreCase).Groups[1].Value;
            var rows = new List<object[]>();
            using (var stream = File.Open(SelectCommand.Connection.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                while (reader.Name != sheet)
                    if (!reader.NextResult())
                        throw new InvalidOperationException("'" + sheet + "$' is not a valid name: no such sheet in " + SelectCommand.Connection.FilePath + ".");
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    for (int i = 0; i < row.Length; i++)
                        row[i] = reader.GetValue(i) ?? DBNull.Value;
                    if (row.Any(v => v != DBNull.Value))
                        rows.Add(row);
                }
            }
            if (rows.Count == 0)
                return 0;
            for (int i = 0; i < rows[0].Length; i++)
            {
                var types = rows.Skip(1).Select(r => r[i]).Where(v => v != DBNull.Value).Select(v => v.GetType()).Distinct().ToList();
                string name = rows[0][i] == DBNull.Value ? "F" + (i + 1) : rows[0][i].ToString();
                dataTable.Columns.Add(name, types.Count == 1 ? types[0] : typeof(string));
            }
            foreach (var row in rows.Skip(1))
                dataTable.Rows.Add(row.Select((v, i) => v == DBNull.Value || dataTable.Columns[i].DataType != typeof(string) ? v : v.ToString()).ToArray());
            return rows.Count - 1;
        }

        public void Dispose() { }
    }
}
