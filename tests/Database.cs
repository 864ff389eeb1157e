/*
 * Gives the database tests their connection settings and keys, names no other test uses, and a
 * direct ODBC query that reads stored rows without going through the classes under test. The query
 * lets a test count rows and look at their raw stored text, whether plain XML or ciphertext.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;

namespace ClassSerializersTests
{
    /// <summary>
    /// The local database that database/setup.sh creates, as the main form's connection string
    /// names it.
    /// </summary>
    internal static class Database
    {
        /// <summary>
        /// These three values equal the main form's default text box values, so tests that drive
        /// the form and tests that call the classes directly reach the same database and decrypt
        /// each other's rows.
        /// </summary>
        public const string ConnectionString = "Driver={MariaDB Unicode};Server=localhost;Database=ClassSerializers;Uid=classserializers;Pwd=classserializers;";
        public const string Key = "0123456789ABCDEF0123456789ABCDEF";
        public const string IV = "ABCDEF0123456789";

        public static string NewObjectName()
        {
            // The "N" format gives 32 hex digits with no hyphens. A fresh name keeps each test's
            // rows apart from other tests and from rows left by earlier runs.
            return "test-" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The stored contents of the rows with this name and type, newest first.
        /// </summary>
        public static List<string> Rows(string objectName, string objectType)
        {
            List<string> rows = new List<string>();
            using (OdbcConnection connection = new OdbcConnection(ConnectionString))
            {
                connection.Open();
                // ODBC binds the ? placeholders by position, not by name, so the two parameters
                // must be added in this order: name first, then type.
                OdbcCommand command = new OdbcCommand("select ObjectContentAsXML from SerializedObjects "
                    + "where ObjectName = ? and ObjectType = ? order by SavedDate desc", connection);
                command.Parameters.AddWithValue("@objectname", objectName);
                command.Parameters.AddWithValue("@objecttype", objectType);
                using (OdbcDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Column 0 is the only selected column, ObjectContentAsXML.
                        rows.Add(reader.GetString(0));
                    }
                }
            }
            // Empty when no row matches the name and type.
            return rows;
        }
    }
}
