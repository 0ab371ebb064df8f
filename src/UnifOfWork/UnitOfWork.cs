/*
 * Saves all pending changes of one context in a single call, retrying when Entity Framework
 * reports a concurrency conflict. The unit of work owns the context: repositories must share it
 * for Complete to save their changes, and Dispose releases it.
 */
using DB;
using System;
using System.Data.Entity.Infrastructure;

namespace DB.UnifOfWork
{
    public abstract class UnitOfWork : IUnitOfWork
    {
        protected BraberiaContext _context { get; private set; }
        public UnitOfWork(BraberiaContext context)
        {
            this._context = context;
        }

        //https://msdn.microsoft.com/en-us/library/jj592904(v=vs.113).aspx
        public virtual int Complete()
        {
            // Allows up to 10 SaveChanges attempts; attempts drops before each try, so after the
            // tenth conflict it reaches 0 and the method returns 0. Other exceptions propagate to
            // the caller.
            var saveFailed = false;
            var attempts = 10;

            do
            {
                saveFailed = false;
                attempts--;

                try
                {
                    return this._context.SaveChanges();
                }
                catch (DbUpdateConcurrencyException ex)
                {
                    saveFailed = TrySaving(ex);
                }
            }
            while (saveFailed && attempts > 0);

            return 0;
        }

        /// <summary>
        /// Copies current database values into the conflicting entries' original values, so the
        /// next save writes the client's values over them; the result is true, so a conflict
        /// always leads to another try while attempts remain. An entry that cannot be resolved
        /// ends the save with its exception.
        /// </summary>
        private static bool TrySaving(DbUpdateConcurrencyException ex)
        {
            foreach (var entry in ex.Entries)
            {
                try
                {
                    var databaseValues = entry.GetDatabaseValues();

                    // A null result means the row no longer exists, so the entry is reloaded
                    // instead.
                    if (databaseValues == null)
                    {
                        entry.Reload();
                    }
                    else
                    {
                        entry.OriginalValues.SetValues(databaseValues);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error during resolving DbUpdateConcurrencyExceptions: " + e.Message);
                    throw;
                }
            }
            return true;
        }

        public virtual void Dispose()
        {
            this._context.Dispose();
        }
    }


}
