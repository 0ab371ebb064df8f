/*
 * Holds PostgreSQL connection settings, built from separate values or parsed from a
 * "pgsql:key=value;..." string, and turns them into an Npgsql connection string. Pool size, admin
 * and template databases and SSL mode have defaults that parsed keys or setters may replace.
 * Equals treats two instances as equal when all nine settings match.
 */
using System;
using Npgsql;

namespace DB.Data.Connection
{
	public class PostgresInfo : IPostgresInfo, IEquatable<PostgresInfo>
	{
		public string Database { get; private set; }

		public string Password { get; private set; }

		public string Host { get; private set; }

		public int Port { get; private set; }

		public string UserName { get; private set; }

		public int MaxPoolSize { get; set; } = 795;

		public string TemplateDatabase { get; set; } = "template1";

		public string AdminDatabase { get; set; } = "template1";

		public SslMode SslMode { get; set; } =  SslMode.Prefer;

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
			// For "pgsql:host=db;port=5432;dbname=app" the prefix must be pgsql, and the rest
			// gives Host db, Port 5432 and Database app.
			var connectionArr = pConnectionString.Split(new[] { ':' }, 2);

			if (connectionArr[0] != "pgsql")
			{
				throw (new NotSupportedException("Only Postgres is supported"));
			}

			var settings = connectionArr[1].Split(';');

			foreach (var setting in settings)
			{
				// A trailing ';' yields an empty setting, which is skipped.
				if (string.IsNullOrEmpty(setting))
				{
					continue;
				}

				var settingArr = setting.Split(new[] { '=' }, 2);
				var key = settingArr[0];
				var value = settingArr[1];
				// Keys are matched without regard to case, values are kept as written, and unknown
				// keys are ignored.
				switch (key.ToLower())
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
					case "max pool size":
						MaxPoolSize = int.Parse(value);
						break;
					case "ef template database":
						TemplateDatabase = value;
						break;
					case "ef admin database":
						AdminDatabase = value;
						break;
					case "ssl mode":
						// The value must match an SslMode member name, such as Require, in case as
						// well.
						SslMode = (SslMode)Enum.Parse(typeof(SslMode), value);
						break;
					default:
						break;
				}
			}
		}

		public string GetConnectionString()
		{
			var builder = new NpgsqlConnectionStringBuilder
			{
				Host = Host,
				Port = Port,
				Database = Database,
				Username = UserName,
				Password = Password,
				MaxPoolSize = MaxPoolSize,
				SslMode = SslMode,
				EntityAdminDatabase = AdminDatabase,
				EntityTemplateDatabase = TemplateDatabase
			};

			return builder.ConnectionString;
		}

		#region IEquatable

		public bool Equals(PostgresInfo pInfo)
		{
			// The same reference, or null, decides at once; otherwise each setting is compared in
			// turn.
			if (pInfo == this)
			{
				return true;
			}

			if (pInfo == null)
			{
				return false;
			}

			if (string.Equals(pInfo.Database, Database)
				&& string.Equals(pInfo.Host, Host)
				&& pInfo.MaxPoolSize.Equals(MaxPoolSize)
				&& string.Equals(pInfo.Password, Password)
				&& pInfo.Port.Equals(Port)
				&& string.Equals(pInfo.UserName, UserName)
				&& string.Equals(pInfo.AdminDatabase, AdminDatabase)
				&& pInfo.SslMode.Equals(SslMode)
				&& string.Equals(pInfo.TemplateDatabase, TemplateDatabase))
			{
				return true;
			}

			return false;
		}

		#endregion IEquatable
	}
}
