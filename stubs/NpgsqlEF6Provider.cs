/*
 * Stand-in for the Entity Framework 6 provider of Npgsql, which no package registry here serves.
 * It hands SQL generation on to the SQLite EF6 provider and turns each generated SQLiteCommand
 * into an NpgsqlCommand: bracket-quoted names become double-quoted ones, and the parameters keep
 * their names, types and values. Only what this library uses is covered: queries, inserts,
 * updates and deletes against an existing database.
 */
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.Text.RegularExpressions;

namespace Npgsql
{
    public class NpgsqlConnectionFactory : IDbConnectionFactory
    {
        public DbConnection CreateConnection(string nameOrConnectionString)
        {
            return new NpgsqlConnection(nameOrConnectionString);
        }
    }

    public class NpgsqlServices : DbProviderServices
    {
        public static NpgsqlServices Instance { get; } = new NpgsqlServices();

        private static readonly DbProviderServices SqlGenerator =
            (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            using (var sqliteCommand = SqlGenerator.CreateCommandDefinition(providerManifest, commandTree).CreateCommand())
            {
                var command = new NpgsqlCommand(ToPostgresSql(sqliteCommand.CommandText));
                foreach (SQLiteParameter parameter in sqliteCommand.Parameters)
                {
                    command.Parameters.Add(new NpgsqlParameter(parameter.ParameterName, parameter.Value ?? DBNull.Value)
                    {
                        DbType = parameter.DbType,
                        Direction = parameter.Direction,
                        IsNullable = parameter.IsNullable
                    });
                }
                return CreateCommandDefinition(command);
            }
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            using (var sqliteConnection = new SQLiteConnection("Data Source=:memory:"))
            {
                return SqlGenerator.GetProviderManifestToken(sqliteConnection);
            }
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return SqlGenerator.GetProviderManifest(manifestToken);
        }

        /// <summary>
        /// Rewrites [name] to "name" outside string literals; the rest of the SQL is common to both.
        /// </summary>
        private static string ToPostgresSql(string sql)
        {
            return Regex.Replace(sql, @"'(?:[^']|'')*'|\[([^\]]*)\]",
                match => match.Groups[1].Success ? "\"" + match.Groups[1].Value + "\"" : match.Value);
        }
    }
}
