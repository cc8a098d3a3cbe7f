/*
 * Keeps key/value settings in a two-column DataTable backed by the file named in
 * LOCALSETTINGS_FILENAME, in the application base directory. The file is read once, when the
 * shared instance is first used. Reads look up the key with DataTable.Select, and a missing key is
 * added with an empty value. The typed GetValue overloads convert the text with Convert.ChangeType
 * and fall back to default(T) or the given default when the value is empty. Changes stay in memory
 * until Save writes all rows, sorted by key.
 */
using System;
using System.Data;
using System.IO;

namespace EVDANO.Common.LocalConfig
{
    public class LocalSettings
    {
        public static string LOCALSETTINGS_FILENAME = "LocalSettings.xml";
        private static LocalSettings _Current = null;

        public static LocalSettings Current
        {
            get
            {
                // The constructor fixes the path at this point, so LOCALSETTINGS_FILENAME must be
                // set before the first access.
                if (_Current == null)
                    _Current = new LocalSettings();

                return _Current;
            }
        }

        private string path = "";

        private LocalSettings()
        {
            path = Path.Combine(
                    AppDomain.CurrentDomain.BaseDirectory, LOCALSETTINGS_FILENAME);
            Settings = new DataTable();
            Settings.TableName = "LocalSettings";
            Settings.Columns.Add("key");
            Settings.Columns.Add("value");

            if (File.Exists(path))
            {
                // Without the file the table starts empty, and Save creates the file.
                Settings.ReadXml(path);
            }
        }

        private DataTable Settings
        {
            get;
            set;
        }

        public void Save()
        {
            // Sorting the default view and copying it with ToTable writes the rows in key order
            // without reordering the rows in Settings.
            Settings.DefaultView.Sort = "key asc";
            Settings.DefaultView.ToTable().WriteXml(path);
        }

        public void SetValue(string key, object value)
        {
            // Single quotes are doubled to escape them in the filter expression, so the key it's
            // is matched as the filter 'it''s'.
            DataRow[] rows = Settings.Select(string.Format("key='{0}'", key?.Replace("'", "''")));
            if (rows.Length == 0)
            {
                Settings.Rows.Add(key, value);
            }
            else
            {
                // Only the first matching row is updated, and column 1 is the value.
                rows[0][1] = value;
            }
        }

        public T GetValue<T>(string key)
        {
            T result = default(T);
            string value = GetValue(key);
            if (!string.IsNullOrEmpty(value))
            {
                // Example: "42" with T int gives 42; text that cannot be converted throws
                // FormatException or InvalidCastException.
                result = (T)Convert.ChangeType(value, typeof(T));
            }
            return result;
        }

        public T GetValue<T>(string key, T defaultValue)
        {
            T result = default(T);
            string value = GetValue(key);
            if (!string.IsNullOrEmpty(value))
            {
                result = (T)Convert.ChangeType(value, typeof(T));
            }
            else
            {
                return defaultValue;
            }
            return result;
        }

        public string GetValue(string key, string defaultValue)
        {
            string value = GetValue(key);
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }
            else
            {
                return defaultValue;
            }
        }

        public string GetValue(string key)
        {
            DataRow[] rows = Settings.Select(string.Format("key='{0}'", key?.Replace("'", "''")));
            if (rows.Length == 0)
            {
                // Any read of a missing key adds that key to the table, so it appears in the file
                // at the next Save.
                SetValue(key, "");
                return "";
            }

            object value = rows[0][1];
            // A row read from a file without a value element holds DBNull rather than null, and
            // DBNull's ToString gives an empty string.
            if (value != null)
            {
                return value.ToString();
            }

            return "";
        }
    }
}
