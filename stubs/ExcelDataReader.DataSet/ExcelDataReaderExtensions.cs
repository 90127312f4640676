// Stand-in for ExcelDataReader.DataSet (not served): AsDataSet over the served ExcelDataReader. Each sheet
// becomes a DataTable: ReadHeaderRow may first move the reader on, then the header row gives the column
// names when UseHeaderRow is set (else, and for an empty title, the prefix and the column number);
// FilterRow keeps or drops each data row, and MaxRows (0 for no limit) caps the rows kept. Cells keep the
// reader's values in columns of type object (the callers ask for UseColumnDataType = false).
using System;
using System.Data;

namespace ExcelDataReader
{
    public class ExcelDataSetConfiguration
    {
        public bool UseColumnDataType { get; set; } = true;
        public Func<IExcelDataReader, ExcelDataTableConfiguration> ConfigureDataTable { get; set; }
    }

    public class ExcelDataTableConfiguration
    {
        public string EmptyColumnNamePrefix { get; set; } = "Column";
        public bool UseHeaderRow { get; set; }
        public Action<IExcelDataReader> ReadHeaderRow { get; set; }
        public Func<IExcelDataReader, bool> FilterRow { get; set; }
        public int MaxRows { get; set; }
    }

    public static class ExcelDataReaderExtensions
    {
        public static DataSet AsDataSet(this IExcelDataReader self, ExcelDataSetConfiguration configuration = null)
        {
            configuration ??= new ExcelDataSetConfiguration();
            self.Reset();
            var result = new DataSet();
            do
            {
                var tableConfiguration = configuration.ConfigureDataTable?.Invoke(self) ?? new ExcelDataTableConfiguration();
                result.Tables.Add(AsDataTable(self, tableConfiguration));
            }
            while (self.NextResult());
            return result;
        }

        private static DataTable AsDataTable(IExcelDataReader self, ExcelDataTableConfiguration configuration)
        {
            var table = new DataTable(self.Name);
            ReadHeader(self, configuration, table);
            while (self.Read() && (configuration.MaxRows <= 0 || table.Rows.Count < configuration.MaxRows))
            {
                if (configuration.FilterRow != null && !configuration.FilterRow(self)) continue;
                for (int i = table.Columns.Count; i < self.FieldCount; i++) AddColumn(table, configuration, i, null);
                var row = table.NewRow();
                for (int i = 0; i < self.FieldCount; i++) row[i] = self.GetValue(i) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            return table;
        }

        private static void ReadHeader(IExcelDataReader self, ExcelDataTableConfiguration configuration, DataTable table)
        {
            configuration.ReadHeaderRow?.Invoke(self);
            if (!configuration.UseHeaderRow || !self.Read()) return;
            for (int i = 0; i < self.FieldCount; i++) AddColumn(table, configuration, i, Convert.ToString(self.GetValue(i)));
        }

        private static void AddColumn(DataTable table, ExcelDataTableConfiguration configuration, int index, string title)
        {
            string baseName = string.IsNullOrWhiteSpace(title) ? configuration.EmptyColumnNamePrefix + index : title, name = baseName;
            for (int n = 2; table.Columns.Contains(name); n++) name = baseName + "_" + n;
            table.Columns.Add(name, typeof(object));
        }
    }
}
