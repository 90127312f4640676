// Stand-in for GenericParsing (not served): GenericParserAdapter reads a delimited text file into a DataSet.
// Fields are split on ColumnDelimiter; a field wrapped in TextQualifier ('\0' for none) may hold the
// delimiter, line breaks and the qualifier written twice. With FirstRowHasHeader the first row names the
// columns, else they are Column1, Column2 ...; MaxRows (0 or less for no limit) caps the data rows.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace GenericParsing
{
    public class GenericParserAdapter : IDisposable
    {
        private readonly TextReader reader;

        public GenericParserAdapter(string fileName)
        {
            reader = new StreamReader(fileName, Encoding.UTF8, true);
        }

        public char ColumnDelimiter { get; set; } = ',';
        public char TextQualifier { get; set; } = '"';
        public bool FirstRowHasHeader { get; set; }
        public int MaxRows { get; set; }

        public DataSet GetDataSet()
        {
            var table = new DataTable();
            List<string> row;
            if (FirstRowHasHeader && (row = ReadRow()) != null)
                foreach (var title in row) table.Columns.Add(UniqueName(table, title));
            while ((MaxRows <= 0 || table.Rows.Count < MaxRows) && (row = ReadRow()) != null)
            {
                while (table.Columns.Count < row.Count) table.Columns.Add(UniqueName(table, "Column" + (table.Columns.Count + 1)));
                table.Rows.Add(row.ToArray());
            }
            var result = new DataSet();
            result.Tables.Add(table);
            return result;
        }

        private static string UniqueName(DataTable table, string name)
        {
            string unique = name;
            for (int n = 2; table.Columns.Contains(unique); n++) unique = name + n;
            return unique;
        }

        /// <summary>The fields of the next record, or null at the end of the file.</summary>
        private List<string> ReadRow()
        {
            if (reader.Peek() < 0) return null;
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            int c;
            while ((c = reader.Read()) >= 0)
            {
                char ch = (char)c;
                if (quoted)
                {
                    if (ch != TextQualifier) field.Append(ch);
                    else if (reader.Peek() == TextQualifier) field.Append((char)reader.Read());
                    else quoted = false;
                }
                else if (TextQualifier != '\0' && ch == TextQualifier) quoted = true;
                else if (ch == ColumnDelimiter) { fields.Add(field.ToString()); field.Clear(); }
                else if (ch == '\n') break;
                else if (ch != '\r') field.Append(ch);
            }
            fields.Add(field.ToString());
            return fields;
        }

        public void Dispose() => reader.Dispose();
    }
}
