/*
 * Base class of stored records: each new instance gets a lowercase GUID string as its key, which
 * the database stores as given in column id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DB.Entity
{
    public class Entity
    {
        public Entity()
        {
            if (String.IsNullOrEmpty(this.ID))
            {
                this.ID = Guid.NewGuid().ToString().ToLower();
            }
        }

        [Column("id")]
        [Key, DatabaseGenerated(DatabaseGeneratedOption.None)]
        public string ID { get; set; }
    }
}
