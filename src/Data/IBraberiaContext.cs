/*
 * Contract for the shared context: Entity Framework tracking, sets and saving, plus raw SQL
 * execution and a scalar integer count query.
 */
using System;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace DB.Data
{
	public interface IBraberiaContext : IDisposable
	{
		EntityEntry<TEntity> Entry<TEntity>(TEntity entity) where TEntity : class;

		Microsoft.EntityFrameworkCore.DbSet<TEntity> Set<TEntity>() where TEntity : class;

		int SaveChanges();
		
		void RunSql(string pSql);
		
		int ExecuteSqlCommand(string sql, params object[] parameters);

		int CustomCountQuery(string v);
	}
}
