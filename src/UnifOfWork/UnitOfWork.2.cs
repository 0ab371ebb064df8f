using System;
using System.Data.Entity.Infrastructure;
using DB.Context;

namespace DB.UnifOfWork
{
    public abstract class UnitOfWork : IUnitOfWork
    {
        protected BraberiaContext _context { get; private set; }

        public UnitOfWork(BraberiaContext context)
        {
            _context = context;
        }

        public virtual int Complete()
        {
            var saveFailed = false;
            var count = 10;
            int result;
            do
            {
                saveFailed = false;
                count--;

                try
                {
                    result = _context.SaveChanges();
                }
                catch (DbUpdateConcurrencyException ex)
                {
                    saveFailed = TrySaving(ex);
                    continue;
                }
                return result;
            } while (saveFailed && count > 0);
            return 0;
        }

        private static bool TrySaving(DbUpdateConcurrencyException ex)
        {
            var ret = true;
            foreach (var entry in ex.Entries)
            {
                try
                {
                    var databaseValues = entry.GetDatabaseValues();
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
                }
            }

            return ret;
        }

        public virtual void Dispose()
        {
            _context.Dispose();
        }
    }
}
