/*
 * Generic repository contract for reference-type entities. It offers lookup by integer id,
 * listing, filtering and counting by an expression predicate, single and bulk add and remove, and
 * update.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace DB.Repository.V2
{
    public interface IRepository<TEntity> where TEntity : class
    {
        TEntity Get(int Id);

        IEnumerable<TEntity> GetAll();

        IEnumerable<TEntity> Find(Expression<Func<TEntity, bool>> predicate);
        int Count(Expression<Func<TEntity, bool>> predicate);

        void Add(TEntity entity);
        void AddRange(IEnumerable<TEntity> entities);

        void Remove(TEntity entity);
        void RemoveRange(IEnumerable<TEntity> entities);

        void Update(TEntity entity);
    }
}
