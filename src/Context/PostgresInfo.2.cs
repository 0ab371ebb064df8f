using System;
using Npgsql;

namespace DB.Context
{
    public class PostgresInfo : IPostgressInfo, IDbInfo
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
        public PostgresInfo(string pConnectionString)
        {
            var parse = pConnectionString.Split(':');
            if (parse[0] != "pgsql")
            {
                throw new NotSupportedException("Only Postgres is supported");
            }
            var parts = parse[1].Split(';');
            foreach (var part in parts)
            {
                var split = part.Split('=');
                var id = split[0];
                var value = split[1];
                switch (id)
                {
                    case "host":
                        Host = value;
                        break;
                    case "port":
                        Port = int.Parse(value);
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
            return new NpgsqlConnectionStringBuilder()
            {
                Host = Host,
                Port = Port,
                Database = Database,
                Username = UserName,
                Password = Password,
                SslMode = SslMode.Prefer
            }.ConnectionString;
        }
    }
}
