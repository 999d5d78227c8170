/*
 * Builds a change record for an entity by comparing an old and a new snapshot property by property
 * through reflection. ComputeRevision calls ComputeRevisionItems for the field-level differences,
 * then picks the action, user and time. No old snapshot gives Init with every compared property
 * listed. A newly set IsDeleted flag gives Delete, and anything else gives Update. Properties
 * named RecordingTime or marked with NoVisionAttribute are left out, and Revision with its nested
 * RevisionItem only carries the result.
 */
using CalbeTia.Core.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CalbeTia.Core
{
    public class Revision
    {
        public string UserId { get; set; }
        public DateTime RecordingTime { get; set; }
        public IList<RevisionItem> RevisionItems { get; set; }

        public RevisionActions RevisionAction { get; set; } = RevisionActions.Unknown;

        public enum RevisionActions
        {
            Unknown=1,
            Init=2,
            Update=3,
            Delete=4

        }
        public class RevisionItem
        {
            public string FiledName { get; set; }
            public object OldFieldValue { get; set; }
            public object NewFiledValue { get; set; }

            public string Description { get; set; }
        }
    }
    /// <summary>
    /// Marks a public instance property that ComputeRevisionItems leaves out of the comparison.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property,AllowMultiple =false,Inherited =true)]
    public class NoVisionAttribute : Attribute
    {
    }

    internal static class RevisionHistoryHelper
    {
        internal static IList<Revision.RevisionItem> ComputeRevisionItems<TEntity>(TEntity oldEntity, TEntity newEntity) where TEntity : IEntityRevisionHistory
        {
            if (newEntity == null)
                throw new ArgumentNullException(nameof(newEntity));
            // Properties come from TEntity, the static type argument, so properties declared only
            // on a runtime subclass are never compared.
            var properties = typeof(TEntity).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(prop => prop.Name != "RecordingTime").Where(prop=>prop.GetCustomAttribute<NoVisionAttribute>()==null );

            // With no old snapshot every selected property becomes an item with a null old value
            // and a fixed description, even when its new value is null.
            if (oldEntity == null)
                return properties.Select(prop =>
                {
                    var value = prop.GetValue(newEntity);
                    return new Revision.RevisionItem { FiledName = prop.Name, NewFiledValue = value, OldFieldValue = null, Description = "初始记录" };
                }).ToList();

            List<Revision.RevisionItem> changes = new List<Revision.RevisionItem>();
            foreach (var prop in properties)
            {
                var oldValue = prop.GetValue(oldEntity);
                var newValue = prop.GetValue(newEntity);

                // Both values null counts as unchanged, so no item is added.
                if (oldValue != null || newValue != null)
                {
                    if (oldValue == null && newValue != null)
                    {
                        changes.Add(new Revision.RevisionItem { FiledName = prop.Name, OldFieldValue = oldValue, NewFiledValue = newValue, Description = $"null -> {newValue}" });

                    }
                    else if (!(oldValue).Equals(newValue))
                    {
                        changes.Add(new Revision.RevisionItem { FiledName = prop.Name, OldFieldValue = oldValue, NewFiledValue = newValue, Description = $"{oldValue} -> {newValue}" });
                    }

                }
            }
            return changes;


        }
        public static Revision ComputeRevision<TBaseEntity>(TBaseEntity oldEntity, TBaseEntity newEntity) where TBaseEntity : BaseEntity, IEntityRevisionHistory
        {
            if (newEntity == null)
                throw new ArgumentNullException(nameof(newEntity));
            var revisionItems = ComputeRevisionItems(oldEntity, newEntity);

            Revision revision = null;
            if (oldEntity == null)
            {
                revision = new Revision() { UserId = newEntity.CreateUserId, RecordingTime = newEntity.CreateTime, RevisionItems = revisionItems ,RevisionAction= Revision.RevisionActions.Init};

            }
            else
            {
                // Delete is chosen only when the flag flips from false to true; changing an
                // already deleted entity is recorded as Update.
                if (newEntity.IsDeleted && !oldEntity.IsDeleted)
                {
                    // When DeleteTime is null, the entity's RecordingTime is used as the revision
                    // time.
                    revision = new Revision() { UserId = newEntity.DeleteUserId, RecordingTime=newEntity.DeleteTime??newEntity.RecordingTime, RevisionItems = revisionItems ,RevisionAction=Revision.RevisionActions.Delete};


                }
                else
                {
                    revision = new Revision() { UserId = newEntity.ModityUserId, RecordingTime = newEntity.ModityTime ?? newEntity.RecordingTime, RevisionItems = revisionItems , RevisionAction=Revision.RevisionActions.Update};
                }
            }


            return revision;
        }
    }
}
