/*
 * Tests RevisionHistoryHelper.ComputeRevision on a small Doc entity, comparing an old and a new
 * copy. With no old record the test expects Init, credited to CreateUserId. When fields change it
 * expects Update, credited to ModityUserId and listing only the changed fields. When IsDeleted
 * turns true it expects Delete, credited to DeleteUserId. Fields marked NoVision and RecordingTime
 * are expected never to be listed.
 */
using CalbeTia.Core.Entities;
using System;
using System.Linq;
using Xunit;

namespace CalbeTia.Core.Tests
{
    public class RevisionHistoryTests
    {
        public class Doc : BaseEntity, IEntityRevisionHistory
        {
            public string Title { get; set; }

            [NoVision]
            public string Secret { get; set; }

            public int HistorySN { get; set; }

            public DateTime RecordingTime { get; set; }

            /// <summary>
            /// MemberwiseClone gives a shallow copy, so the new Doc starts equal to the old one and
            /// only reassigned properties differ.
            /// </summary>
            public Doc Copy()
            {
                return (Doc)MemberwiseClone();
            }
        }

        private static Doc NewDoc()
        {
            // Each user id field gets a distinct value, so the asserts can tell which one the
            // revision took.
            return new Doc { Id = "1", Title = "old", Secret = "s", CreateUserId = "creator", ModityUserId = "editor", DeleteUserId = "remover" };
        }

        [Fact]
        public void NoOldRecordGivesInitWithEveryVisibleField()
        {
            var doc = NewDoc();

            var revision = RevisionHistoryHelper.ComputeRevision(null, doc);

            Assert.Equal(Revision.RevisionActions.Init, revision.RevisionAction);
            Assert.Equal("creator", revision.UserId);
            var names = revision.RevisionItems.Select(i => i.FiledName).ToList();
            Assert.Contains("Title", names);
            Assert.DoesNotContain("Secret", names);
            // RecordingTime is left out even though the Doc carries it.
            Assert.DoesNotContain("RecordingTime", names);
        }

        [Fact]
        public void ChangedFieldsGiveUpdateWithOnlyThoseFields()
        {
            var oldDoc = NewDoc();
            var newDoc = oldDoc.Copy();
            newDoc.Title = "new";
            newDoc.Secret = "changed";
            // Secret and RecordingTime change as well, yet the single expected item is Title.
            newDoc.RecordingTime = DateTime.Now.AddDays(1);

            var revision = RevisionHistoryHelper.ComputeRevision(oldDoc, newDoc);

            Assert.Equal(Revision.RevisionActions.Update, revision.RevisionAction);
            Assert.Equal("editor", revision.UserId);
            var item = Assert.Single(revision.RevisionItems);
            Assert.Equal<(string, object, object)>(("Title", "old", "new"), (item.FiledName, item.OldFieldValue, item.NewFiledValue));
        }

        [Fact]
        public void IsDeletedTurningTrueGivesDelete()
        {
            var oldDoc = NewDoc();
            var newDoc = oldDoc.Copy();
            newDoc.IsDeleted = true;

            var revision = RevisionHistoryHelper.ComputeRevision(oldDoc, newDoc);

            Assert.Equal(Revision.RevisionActions.Delete, revision.RevisionAction);
            // IsDeleted is the only change, and it is credited to the deleting user rather than
            // the editor.
            Assert.Equal("remover", revision.UserId);
            Assert.Equal("IsDeleted", Assert.Single(revision.RevisionItems).FiledName);
        }
    }
}
