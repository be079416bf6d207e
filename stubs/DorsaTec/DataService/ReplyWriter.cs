// Stand-in for the terminal's data server (part of DorsaTec.DataService): the binary table form of
// indicator value replies. Layout: Int64 length of what follows; then each table: Int64 length of
// the rest of the table, name (BinaryWriter string), Int16 byte count of the column list, each
// column's name and type byte, then the rows, each starting with the code as a string and then
// every other column's value in its type. Missing numbers are sent as the type's MaxValue, a
// missing date as empty text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DorsaTec.DataService
{
    public class ReplyWriter
    {
        public const byte TypeDateTime = 5;
        public const byte TypeDouble = 7;
        public const byte TypeInt = 9;
        public const byte TypeString = 12;

        /// <summary>A table to send: name, columns (name and type) and rows (code first).</summary>
        public class Table
        {
            public string Name;
            public readonly List<KeyValuePair<string, byte>> Columns = new List<KeyValuePair<string, byte>>();
            public readonly List<object[]> Rows = new List<object[]>();

            public Table(string name, string codeColumn)
            {
                Name = name;
                Columns.Add(new KeyValuePair<string, byte>(codeColumn, TypeString));
            }
        }

        public static byte[] Write(IEnumerable<Table> tables)
        {
            using (var body = new MemoryStream())
            {
                foreach (Table table in tables)
                {
                    byte[] bytes = TableBytes(table);
                    body.Write(BitConverter.GetBytes((long)bytes.Length), 0, 8);
                    body.Write(bytes, 0, bytes.Length);
                }
                using (var all = new MemoryStream())
                {
                    all.Write(BitConverter.GetBytes(body.Length), 0, 8);
                    body.WriteTo(all);
                    return all.ToArray();
                }
            }
        }

        private static byte[] TableBytes(Table table)
        {
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms, Encoding.UTF8))
            {
                w.Write(table.Name ?? string.Empty);
                byte[] header;
                using (var hs = new MemoryStream())
                using (var hw = new BinaryWriter(hs, Encoding.UTF8))
                {
                    foreach (var column in table.Columns)
                    {
                        hw.Write(column.Key);
                        hw.Write(column.Value);
                    }
                    hw.Flush();
                    header = hs.ToArray();
                }
                w.Write((short)header.Length);
                w.Write(header);
                foreach (object[] row in table.Rows)
                {
                    w.Write(Convert.ToString(row[0]) ?? string.Empty);
                    for (int i = 1; i < table.Columns.Count; i++)
                        WriteValue(w, table.Columns[i].Value, i < row.Length ? row[i] : null);
                }
                w.Flush();
                return ms.ToArray();
            }
        }

        private static void WriteValue(BinaryWriter w, byte type, object value)
        {
            switch (type)
            {
                case TypeDouble:
                    double d = value is double ? (double)value : double.NaN;
                    w.Write(double.IsNaN(d) || double.IsInfinity(d) ? double.MaxValue : d);
                    break;
                case TypeInt:
                    double n = value is double ? (double)value : value is int ? (int)value : double.NaN;
                    w.Write(double.IsNaN(n) || n > int.MaxValue || n < int.MinValue ? int.MaxValue : (int)Math.Round(n));
                    break;
                case TypeDateTime:
                    w.Write(value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd") : string.Empty);
                    break;
                default:
                    w.Write(value == null ? string.Empty : Convert.ToString(value, DataStore.Inv));
                    break;
            }
        }
    }
}
