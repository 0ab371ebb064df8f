/*
 * Base Entity Framework mapping class limited to Entity subclasses, adding nothing to the base
 * mapping.
 */
using System.Data.Entity.ModelConfiguration;

namespace DB
{
    public class MyEntityTypeConfiguration<TEntity> : EntityTypeConfiguration<TEntity> where
        TEntity : DB.Entity.Entity
    {
        public MyEntityTypeConfiguration()
        {

        }

    }
}
