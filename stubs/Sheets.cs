// Stands in for the online balance spreadsheet service: sheets are read from local CSV copies under BalanceData/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace GoogleSpreadsheetsApi
{
    /// <summary>
    /// Reads <c>BalanceData/&lt;sheetId&gt;/&lt;sheetName&gt;.csv</c> next to the program into rows of T.
    /// </summary>
    public static class SheetReader
    {
        /// <summary>
        /// The header row names T's public fields (case-insensitive, unknown columns ignored); each
        /// cell is converted to its field's type with the invariant culture, an empty cell leaves the
        /// default. Null when sheetId is null or the file is missing.
        /// </summary>
        public static T[] Read<T>(string sheetId, string sheetName) where T : new()
        {
            if (sheetId == null || sheetName == null)
            {
                return null;
            }
            string path = Path.Combine(AppContext.BaseDirectory, "BalanceData", sheetId, sheetName + ".csv");
            if (!File.Exists(path))
            {
                return null;
            }

            var lines = File.ReadAllLines(path);
            var rows = new List<T>();
            FieldInfo[] columns = null;
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length == 0)
                {
                    continue;
                }
                var cells = SplitLine(lines[i]);
                if (columns == null)
                {
                    columns = new FieldInfo[cells.Count];
                    for (int c = 0; c < cells.Count; c++)
                    {
                        columns[c] = typeof(T).GetField(cells[c], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    }
                    continue;
                }

                object row = new T();
                for (int c = 0; c < cells.Count && c < columns.Length; c++)
                {
                    if (columns[c] == null || cells[c].Length == 0)
                    {
                        continue;
                    }
                    try
                    {
                        columns[c].SetValue(row, Convert(cells[c], columns[c].FieldType));
                    }
                    catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
                    {
                        throw new FormatException($"{path}, line {i + 1}: cannot read \"{cells[c]}\" as {columns[c].FieldType.Name} for {columns[c].Name}.", e);
                    }
                }
                rows.Add((T)row);
            }
            return rows.ToArray();
        }

        private static object Convert(string cell, Type type)
        {
            if (type == typeof(string))
            {
                return cell;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, cell, true);
            }
            if (type == typeof(bool))
            {
                if (cell == "1")
                {
                    return true;
                }
                if (cell == "0")
                {
                    return false;
                }
                return bool.Parse(cell);
            }
            return System.Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Splits one CSV line; a quoted cell may hold commas and doubled quotes.
        /// </summary>
        private static List<string> SplitLine(string line)
        {
            var cells = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else if (ch == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        cell.Append(ch);
                    }
                }
                else if (ch == '"')
                {
                    quoted = true;
                }
                else if (ch == ',')
                {
                    cells.Add(cell.ToString().Trim());
                    cell.Clear();
                }
                else
                {
                    cell.Append(ch);
                }
            }
            cells.Add(cell.ToString().Trim());
            return cells;
        }
    }
}

/// <summary>
/// The game's entry to the balance sheets.
/// </summary>
public static class LANRIDORCloud
{
    /// <summary>
    /// Rows of the sheet, or null when it cannot be found.
    /// </summary>
    public static T[] ReadSheet<T>(string sheetId, string sheetName) where T : new()
    {
        return GoogleSpreadsheetsApi.SheetReader.Read<T>(sheetId, sheetName);
    }
}
