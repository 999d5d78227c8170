/*
 * Root of the entity hierarchy: gives every entity a string Id and marks it as an IAggregateRoot
 * for repositories.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using CalbeTia.Core.Repository;

namespace CalbeTia.Core.Entities
{
    /// <summary>
    /// Classe baseEntity
    /// </summary>
    public abstract class Entity : IAggregateRoot
    {
        public virtual string Id { get; set; }

        public Entity()
        {
        }
    }
}
