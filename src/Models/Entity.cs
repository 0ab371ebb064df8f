/*
 * Base for stored records whose string key, in column id, is filled with a fresh lowercase GUID
 * when an instance is made.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DB.Models
{
    /// <inheritdoc />
    /// <summary>
    ///     Abstract entity to be able to use EntityFramework type data.
    /// </summary>
    /// <remarks>
    ///     This class will set the ID property with a new guid if it has not been supplied.
    /// </remarks>
    [Serializable]
    public abstract class Entity : IEntity
    {
        public Entity()
        {
            // ID is still empty when the constructor runs, so every new instance gets a GUID; a
            // value set later replaces it.
            if (String.IsNullOrEmpty(ID))
            {
                ID = Guid.NewGuid().ToString().ToLower();
            }
        }

        [Key]
        [Column("id")]
        public string ID { get; set; }
    }
}
