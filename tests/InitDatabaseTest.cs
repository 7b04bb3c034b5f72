/*
 * Runs InitDatabase's private Start twice in a fresh working directory. It then reads the local
 * SQLite file directly to check the five tables, their text defaults, and that the settings table
 * holds exactly one seeded row.
 */
using System;
using System.IO;
using System.Reflection;
using Bootstraps;
using Models;
using Mono.Data.Sqlite;
using Xunit;

namespace Tests
{
    public class InitDatabaseTest
    {
        /// <summary>
        /// Start takes no parameters, hence the null argument list; the new instance is dropped
        /// after the call.
        /// </summary>
        private static void Start()
        {
            // As the scene does: the engine calls the private Start.
            typeof(InitDatabase).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new InitDatabase(), null);
        }

        /// <summary>
        /// Returns the first column of the first row; also used below to run INSERTs, whose result
        /// is ignored.
        /// </summary>
        private static object Scalar(SqliteConnection connection, string sql)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            return command.ExecuteScalar();
        }

        [Fact]
        public void StartCreatesTablesWithDefaultsAndSeedsSettingsOnce()
        {
            var previous = Environment.CurrentDirectory;
            // The database file name is relative, so a new working directory gives an empty
            // database; finally restores the old one for later tests.
            Environment.CurrentDirectory = Laravel.NewFolder();
            try
            {
                Start();
                // The second call must neither fail on existing tables nor seed settings again, as
                // the count of 1 below checks.
                Start();
                using (var connection = new SqliteConnection("Data Source=" + SqLiteHelp.DatabaseFile))
                {
                    connection.Open();
                    Assert.Equal(5L, Scalar(connection, "SELECT count(*) FROM sqlite_master WHERE type = 'table' " +
                        "AND name IN ('projects', 'modules', 'fields', 'relations', 'settings')"));
                    Scalar(connection, "INSERT INTO modules (name) VALUES ('BlogPost')");
                    Assert.Equal("UnBuild", Scalar(connection, "SELECT build FROM modules"));
                    Scalar(connection, "INSERT INTO projects (name) VALUES ('Blog')");
                    // In SQLite, || with NULL yields NULL, so getting "UnBuild" shows build
                    // defaults to "UnBuild" and src to an empty string.
                    Assert.Equal("UnBuild", Scalar(connection, "SELECT build || src FROM projects"));

                    Assert.Equal(1L, Scalar(connection, "SELECT count(*) FROM settings"));
                    Assert.Equal("Laravel AllForMiddle", Scalar(connection,
                        "SELECT program_language || ' ' || module_relation_type FROM settings"));
                    var defaultFields = (string) Scalar(connection, "SELECT default_fields FROM settings");
                    foreach (var name in new[] { "id", "status", "admin_remark", "timestamps", "deleted_at" })
                        Assert.Contains("\"name\":\"" + name + "\"", defaultFields);
                    // 12 is SoftDelete's position in Field.TypeEnum, counting Primary as 0,
                    // because enums serialise as numbers.
                    Assert.Contains("\"type\":12", defaultFields);
                }
            }
            finally
            {
                Environment.CurrentDirectory = previous;
            }
        }
    }
}
