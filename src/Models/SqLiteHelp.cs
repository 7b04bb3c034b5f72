/*
 * Opens the local SQLite file when constructed and keeps that one connection for later calls.
 * CreateTable turns a column map into a CREATE TABLE statement, with optional text defaults, and
 * does nothing when the table already exists. Insert adds one row with every value bound as a
 * parameter. CloseSqlConnection ends the connection and belongs after the other calls.
 */
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

namespace Models
{
    /// <summary>
    /// Keeps the connection to the local SQLite file in the working directory.
    /// </summary>
    public class SqLiteHelp
    {
        /// <summary>
        /// A relative path, so the file lands in the working directory current when the constructor
        /// runs; InitDatabaseTest switches directory to use a fresh file.
        /// </summary>
        public const string DatabaseFile = "local.sqlite";

        public enum FieldTypeEnum
        {
            Primary,
            Integer,
            String,
            Text,
            // JSON text
            Array
        }

        /// <summary>
        /// Array stores JSON, so it maps to TEXT like Text; Primary becomes SQLite's auto-increment
        /// integer key.
        /// </summary>
        private static readonly Dictionary<FieldTypeEnum, string> ColumnTypes = new Dictionary<FieldTypeEnum, string>
        {
            { FieldTypeEnum.Primary, "INTEGER PRIMARY KEY AUTOINCREMENT" },
            { FieldTypeEnum.Integer, "INTEGER" },
            { FieldTypeEnum.String, "VARCHAR(255)" },
            { FieldTypeEnum.Text, "TEXT" },
            { FieldTypeEnum.Array, "TEXT" },
        };

        private readonly SqliteConnection _connection;

        public SqLiteHelp()
        {
            _connection = new SqliteConnection("Data Source=" + DatabaseFile);
            _connection.Open();
        }

        /**
         * 创建表，表已存在时返回 null
         */
        public SqliteDataReader CreateTable(string name, Dictionary<string, FieldTypeEnum> columns,
            Dictionary<string, string> constraints)
        {
            var exists = _connection.CreateCommand();
            exists.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = @name";
            exists.Parameters.AddWithValue("@name", name);
            // A null result tells the caller the table was already there; InitDatabaseTest expects
            // two starts to leave one seeded settings row.
            if (System.Convert.ToInt32(exists.ExecuteScalar()) > 0) return null;

            // A DEFAULT cannot be a parameter, so each one is written as a quoted literal.
            var create = _connection.CreateCommand();
            // For example, columns id as Primary and build as String, with constraint build to
            // UnBuild, give "CREATE TABLE t (id INTEGER PRIMARY KEY AUTOINCREMENT, build
            // VARCHAR(255) DEFAULT 'UnBuild')"; a quote inside a default is doubled.
            create.CommandText = "CREATE TABLE " + name + " (" + string.Join(", ", columns.Select(c =>
                c.Key + " " + ColumnTypes[c.Value] +
                (constraints.ContainsKey(c.Key) ? " DEFAULT '" + constraints[c.Key].Replace("'", "''") + "'" : ""))) + ")";
            return create.ExecuteReader();
        }

        /**
         * 插入一行
         */
        public void Insert(string table, Dictionary<string, string> values)
        {
            var insert = _connection.CreateCommand();
            insert.CommandText = "INSERT INTO " + table + " (" + string.Join(", ", values.Keys) + ") VALUES (" +
                                 string.Join(", ", values.Keys.Select(k => "@" + k)) + ")";
            // Each parameter is named after its column key, matching the placeholders built above.
            foreach (var value in values) insert.Parameters.AddWithValue("@" + value.Key, value.Value);
            insert.ExecuteNonQuery();
        }

        public void CloseSqlConnection()
        {
            _connection.Close();
        }
    }
}
