// Stand-in for the host's Dynamicweb.Data namespace: runs the library's SQL on the PostgreSQL
// database that stands in for the host's SQL Server database (see schema.sql and start-db.sh).
using Npgsql;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;

namespace Dynamicweb.Data
{
    /// <summary>
    /// Builds a command from SQL fragments, turning each {n} into a command parameter. A list
    /// argument that is not a string becomes a list of parameters, as an IN clause needs.
    /// </summary>
    public class CommandBuilder
    {
        private readonly StringBuilder sql = new StringBuilder();
        private readonly List<object> parameters = new List<object>();

        public static CommandBuilder Create(string sql, params object[] args)
        {
            CommandBuilder builder = new CommandBuilder();
            builder.Add(sql, args);
            return builder;
        }

        public void Add(string sql, params object[] args)
        {
            this.sql.AppendLine(Regex.Replace(sql, @"\{(\d+)\}", match => AddParameter(args[int.Parse(match.Groups[1].Value)])));
        }

        private string AddParameter(object value)
        {
            if (value is IEnumerable list && !(value is string))
            {
                List<string> names = new List<string>();
                foreach (object item in list)
                {
                    names.Add(AddParameter(item));
                }

                return string.Join(", ", names);
            }

            parameters.Add(value);
            return "$" + parameters.Count;
        }

        internal NpgsqlCommand CreateCommand(NpgsqlConnection connection)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql.ToString(), connection);
            foreach (object value in parameters)
            {
                command.Parameters.Add(new NpgsqlParameter { Value = value });
            }

            return command;
        }
    }

    public static class Database
    {
        /// <summary>
        /// Read from BULKDATAEDIT_DATABASE; the default is the database that stubs/start-db.sh makes.
        /// </summary>
        private static string ConnectionString
        {
            get
            {
                return Environment.GetEnvironmentVariable("BULKDATAEDIT_DATABASE") ??
                    "Host=localhost;Username=bulkdataedit;Password=bulkdataedit;Database=bulkdataedit;Search Path=dbo";
            }
        }

        /// <summary>
        /// The reader closes its connection when it is disposed.
        /// </summary>
        public static IDataReader CreateDataReader(CommandBuilder commandBuilder)
        {
            NpgsqlConnection connection = new NpgsqlConnection(ConnectionString);
            connection.Open();
            return commandBuilder.CreateCommand(connection).ExecuteReader(CommandBehavior.CloseConnection);
        }

        public static IDataReader CreateDataReader(string sql)
        {
            return CreateDataReader(CommandBuilder.Create(sql));
        }

        public static int ExecuteNonQuery(CommandBuilder commandBuilder)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                return commandBuilder.CreateCommand(connection).ExecuteNonQuery();
            }
        }
    }
}
