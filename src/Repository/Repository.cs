/*
 * Generic repository over one DbSet of the given context. Reads run queries at once or on
 * enumeration, while Add, Remove and Update only change tracking state, which is written when the
 * context's SaveChanges runs, for example through UnitOfWork.Complete.
 */
using DB.Entity;
using log4net;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace DB.Repository
{
    public class Repository<TEntity> : IRepository<TEntity>
        where TEntity : Entity.Entity
    {
        protected readonly BraberiaContext _context;

        protected static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        protected DbSet<TEntity> _entities;

        public Repository(BraberiaContext context)
        {
            this._context = context;
            this._entities = _context.Set<TEntity>();
        }

        public virtual TEntity Get(string pID)
        {
            // Returns null when no row has the given ID.
            return _entities.Where(e => e.ID == pID).FirstOrDefault();
        }

        public virtual IEnumerable<TEntity> GetAll()
        {
            // Loads the whole table into memory.
            return _entities.ToList();
        }

        /// <summary>
        /// Returns a deferred query: it runs when enumerated, so the context must still be alive,
        /// and further LINQ on the result runs in memory.
        /// </summary>
        public virtual IEnumerable<TEntity> Find(System.Linq.Expressions.Expression<Func<TEntity, bool>> predicate)
        {
            return _entities.Where(predicate);
        }

        public virtual int Count(System.Linq.Expressions.Expression<Func<TEntity, bool>> predicate)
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
            // The entity must be tracked by this context; Entity Framework throws for one that is
            // not attached.
            _entities.Remove(entity);
        }

        public virtual void RemoveRange(IEnumerable<TEntity> entities)
        {
            _entities.RemoveRange(entities);
        }

        /// <summary>
        /// Faz a atualização da entidade que está sendo rastreada pelo contexto (para fins de Log)
        /// Caso a entidade não venha de um Select
        /// </summary>
        public void Update(TEntity entity)
        {
            // Attach throws if another instance with the same ID is already tracked; marking the
            // entry Modified makes the save write every mapped column.
            this._entities.Attach(entity);
            this._context.Entry(entity).State = EntityState.Modified;
        }
    }
}
