using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads data tables from CSV text assets. The first row holds the field names. Dictionary tables
/// keep the key in the first column (headed "key"); string tables are "key,value".
/// Cells may be quoted to hold commas, newlines and doubled quotes. An empty unquoted cell is null
/// for a string field and the default for any other; a quoted empty cell is an empty string.
/// </summary>
public static class CSVLoader {
    const string keyColumn = "key";

    public static Dictionary<string, T> LoadDictionary<T> (string path) {
        var rows = Parse (Resources.Load<TextAsset> (path).text);
        var result = new Dictionary<string, T> ();
        for (int i = 1; i < rows.Count; i++) {
            var row = rows[i];
            if (typeof (T) == typeof (string))
                result.Add (row[0], (T) (object) (row.Count > 1 ? row[1] : null));
            else
                result.Add (row[0], ReadRow<T> (rows[0], row, 1));
        }
        return result;
    }

    public static List<T> LoadList<T> (string path) {
        var rows = Parse (Resources.Load<TextAsset> (path).text);
        var result = new List<T> ();
        for (int i = 1; i < rows.Count; i++) {
            result.Add (ReadRow<T> (rows[0], rows[i], 0));
        }
        return result;
    }

    public static string ToCSV<T> (Dictionary<string, T> table) {
        var fields = typeof (T).GetFields (BindingFlags.Public | BindingFlags.Instance);
        var text = new StringBuilder (keyColumn);
        if (typeof (T) == typeof (string))
            text.Append (",value");
        foreach (var field in fields)
            text.Append (',').Append (field.Name);
        text.Append ('\n');

        foreach (var pair in table) {
            text.Append (Format (pair.Key));
            if (typeof (T) == typeof (string))
                text.Append (',').Append (Format (pair.Value));
            foreach (var field in fields)
                text.Append (',').Append (Format (field.GetValue (pair.Value)));
            text.Append ('\n');
        }
        return text.ToString ();
    }

    static T ReadRow<T> (List<string> header, List<string> row, int firstColumn) {
        // Boxed, so that fields of a struct can be set by reflection.
        object result = Activator.CreateInstance (typeof (T));
        for (int c = firstColumn; c < header.Count && c < row.Count; c++) {
            var field = typeof (T).GetField (header[c], BindingFlags.Public | BindingFlags.Instance);
            if (field == null)
                continue;
            string cell = row[c];
            if (field.FieldType == typeof (string))
                field.SetValue (result, cell);
            else if (!string.IsNullOrEmpty (cell))
                field.SetValue (result, Convert.ChangeType (cell, field.FieldType, CultureInfo.InvariantCulture));
        }
        return (T) result;
    }

    static string Format (object value) {
        if (value == null)
            return string.Empty;
        string text = value is bool ? ((bool) value ? "true" : "false") : Convert.ToString (value, CultureInfo.InvariantCulture);
        if (text.Length == 0 || text.IndexOfAny (new[] { ',', '"', '\n', '\r' }) >= 0)
            return "\"" + text.Replace ("\"", "\"\"") + "\"";
        return text;
    }

    // Rows of cells; an empty unquoted cell is null. Blank lines are skipped.
    static List<List<string>> Parse (string text) {
        var rows = new List<List<string>> ();
        var row = new List<string> ();
        var cell = new StringBuilder ();
        bool inQuotes = false, quoted = false;

        Action endCell = () => {
            row.Add (cell.Length == 0 && !quoted ? null : cell.ToString ());
            cell.Length = 0;
            quoted = false;
        };
        Action endRow = () => {
            endCell ();
            if (row.Count > 1 || row[0] != null)
                rows.Add (row);
            row = new List<string> ();
        };

        for (int i = 0; i < text.Length; i++) {
            char c = text[i];
            if (inQuotes) {
                if (c != '"')
                    cell.Append (c);
                else if (i + 1 < text.Length && text[i + 1] == '"')
                    cell.Append (text[++i]);
                else
                    inQuotes = false;
            } else if (c == '"') {
                inQuotes = quoted = true;
            } else if (c == ',') {
                endCell ();
            } else if (c == '\n' || c == '\r') {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    i++;
                endRow ();
            } else {
                cell.Append (c);
            }
        }
        endRow ();
        return rows;
    }
}
