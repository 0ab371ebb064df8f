/*
 * Holds PostgreSQL connection settings, given one by one or parsed from a pgsql-prefixed string,
 * and turns them into an Npgsql connection string.
 */
using System;
using System.Data.Entity.Infrastructure;
using Npgsql;

namespace DB.Context
{
    public class PostgresInfo : IPostgressInfo
    {
        public string Database { get; private set; }
        public string Password { get; private set; }
        public string Host { get; private set; }
        public int Port { get; private set; }
        public string UserName { get; private set; }

        public PostgresInfo(string pHost, int pPort, string pDatabase, string pUserName, string pPassword)
        {
            Host = pHost;
            Port = pPort;
            Database = pDatabase;
            UserName = pUserName;
            Password = pPassword;
        }

        /// <summary>
        /// Expects for example "pgsql:host=db;port=5432;dbname=app;user=u;password=p": the prefix
        /// is checked, then each option after the first colon is split at its first '=' and
        /// matched by key. Unknown keys are ignored, and missing ones leave null or 0.
        /// </summary>
        public PostgresInfo(string pConnectionString)
        {
            var parts = pConnectionString.Split(new[] { ':' }, 2);

            if (parts[0] != "pgsql")
                throw new NotSupportedException("Only Postgres is supported");

            var options = parts[1].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var option in options)
            {
                // Every option needs an '=', else keyValue[1] throws IndexOutOfRangeException; empty
                // options, as after a trailing ';', are dropped, and a value keeps any further '='.
                var keyValue = option.Split(new[] { '=' }, 2);

                string key = keyValue[0];
                string value = keyValue[1];

                switch (key)
                {
                    case "host":
                        Host = value;
                        break;
                    case "port":
                        // A non-numeric port throws FormatException.
                        Port = Int32.Parse(value);
                        break;
                    case "dbname":
                        Database = value;
                        break;
                    case "user":
                        UserName = value;
                        break;
                    case "password":
                        Password = value;
                        break;
                }
            }
        }

        public string GetConnectionString()
        {
            // SslMode.Prefer uses TLS when the server offers it and connects unencrypted
            // otherwise.
            var connectionString = new NpgsqlConnectionStringBuilder
            {
                Host = Host,
                Port = Port,
                Database = Database,
                Username = UserName,
                Password = Password,
                SslMode = SslMode.Prefer
            };

            return connectionString.ToString();
        }
    }
}
