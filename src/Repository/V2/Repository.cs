/*
 * Generic Entity Framework repository over one DbSet of a BraberiaContext. Its methods build
 * queries or stage changes on the shared context, and none calls SaveChanges, so whoever owns the
 * context must save. Find returns the query unexecuted, so it runs when enumerated.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace DB.Repository.V2
{
    public class Repository<TEntity> : IRepository<TEntity> where TEntity : class
    {
        protected readonly BraberiaContext _context;
        protected DbSet<TEntity> _entities;

        public Repository(BraberiaContext context)
        {
            _context = context;
            _entities = _context.Set<TEntity>();
        }

        public virtual TEntity Get(int Id)
        {
            // DbSet.Find checks entities the context already tracks before querying, and returns
            // null when no row has that key.
            return _entities.Find(Id);
        }

        public virtual IEnumerable<TEntity> GetAll()
        {
            return _entities.ToList();
        }

        public virtual IEnumerable<TEntity> Find(Expression<Func<TEntity, bool>> predicate)
        {
            return _entities.Where(predicate);
        }

        public virtual int Count(Expression<Func<TEntity, bool>> predicate)
        {
            return _entities.Where(predicate).Count();
        }

        public virtual void Add(TEntity entity)
        {
            _entities.Add(entity);
        }

        public virtual void AddRange(IEnumerable<TEntity> entities)
        {
            _entities.AddRange(entities);
        }

        public virtual void Remove(TEntity entity)
        {
            _entities.Remove(entity);
        }

        public virtual void RemoveRange(IEnumerable<TEntity> entities)
        {
            _entities.RemoveRange(entities);
        }

        public void Update(TEntity entity)
        {
            // Attach followed by marking the entry Modified makes the next save write every column
            // without reading the row first.
            _entities.Attach(entity);
            _context.Entry(entity).State = EntityState.Modified;
        }
    }
}
