/*
 * Holds the program's core database. Each table is kept in memory as a DataTable and stored as one
 * XML file (schema and rows) in the database folder under the user's application data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using Kies.Interface.Database;

namespace Kies.Common.DBManager
{
    public class DBManager : IDBManager
    {
        private readonly string _databaseFolder;
        private readonly Dictionary<string, DataTable> _tables = new Dictionary<string, DataTable>();

        public DBManager()
        {
            _databaseFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Quavilor", "SUABnR", "Database");
            Directory.CreateDirectory(_databaseFolder);
        }

        /// <summary>
        /// Returns the table of the given name, read from its file the first time. A table that
        /// has no file yet is created empty and written at once.
        /// </summary>
        public DataTable OpenTable(string name)
        {
            lock (_tables)
            {
                DataTable table;
                if (!_tables.TryGetValue(name, out table))
                {
                    table = new DataTable(name);
                    string file = Path.Combine(_databaseFolder, name + ".xml");
                    if (File.Exists(file))
                    {
                        table.ReadXml(file);
                    }
                    else
                    {
                        SaveTable(table);
                    }
                    _tables.Add(name, table);
                }
                return table;
            }
        }

        /// <summary>
        /// Writes the table, schema and rows, to its file.
        /// </summary>
        public void SaveTable(DataTable table)
        {
            lock (_tables)
            {
                table.WriteXml(Path.Combine(_databaseFolder, table.TableName + ".xml"), XmlWriteMode.WriteSchema);
            }
        }
    }
}
