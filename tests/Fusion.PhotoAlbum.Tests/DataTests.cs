/*
 * Checks the data layer directly against the database the site uses. It covers procedure naming,
 * the repository's insert, read, update and delete cycle, the fallback of global settings, licence
 * domains stored encrypted, and the paging procedure for photos. GUIDs keep each test's rows apart
 * from leftover data. The repository and licence tests remove what they add, while the settings
 * and paging tests leave their rows behind.
 */
using System;
using System.Linq;
using Fusion.PhotoAlbum.Components;
using Fusion.PhotoAlbum.Components.Licensing;
using Fusion.PhotoAlbum.Entities;
using Xunit;

namespace Fusion.PhotoAlbum.Tests
{
    /// <summary>The data rules the jobs rest on, through the module's repositories and MariaDB.</summary>
    public class DataTests
    {
        [Fact]
        public void ProcedureNamesTakeTheOwnerAndQualifierWithTheirSeparators()
        {
            // web.config gives databaseOwner "photoalbum" and objectQualifier "dnn".
            Assert.Equal("photoalbum.dnn_GetPhotos", new PhotoRepository().BuildAdoProcedureName("GetPhotos"));
        }

        [Fact]
        public void RepositoryInsertsGetsUpdatesAndDeletesWithTheGeneratedKeySetBack()
        {
            var repository = new PhotoAlbumRepository();
            var album = new PhotoAlbumInfo { AlbumName = "Repo " + Guid.NewGuid(), IsActive = true };
            repository.InsertItem(album);
            // InsertItem must write the generated key back into the same object, because every
            // later step uses that id.
            Assert.True(album.AlbumId > 0);

            album.AlbumName += " renamed";
            album.IsActive = false;
            repository.UpdateItem(album);
            var stored = repository.GetItem(album.AlbumId);
            Assert.Equal(album.AlbumName, stored.AlbumName);
            Assert.False(stored.IsActive);
            Assert.Contains(repository.GetItems(), a => a.AlbumId == album.AlbumId);

            repository.DeleteItem(album.AlbumId);
            // After the delete, GetItem gives null rather than throwing.
            Assert.Null(repository.GetItem(album.AlbumId));
        }

        [Fact]
        public void GlobalSettingsFallBackToTheConstsDefaultsThenNull()
        {
            // A setting that was never stored falls back to its Consts default, here 200; a name
            // with no default gives null.
            Assert.Equal("200", GlobalSettingsController.GetSettingValue(Consts._c_Sett_ThumbnailHeight));
            Assert.Null(GlobalSettingsController.GetSettingValue("NoSuchSetting"));

            string name = "Test_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // Setting the same name twice must overwrite the first value, so the read gives the
            // last one.
            GlobalSettingsController.SetSettingValue(name, "1");
            GlobalSettingsController.SetSettingValue(name, "2");
            Assert.Equal("2", GlobalSettingsController.GetSettingValue(name));
        }

        [Fact]
        public void LicenceDomainsAreStoredEncryptedAndReadBack()
        {
            var controller = new FusionPA_LicenseDomainsController();
            string domain = "roundtrip-" + Guid.NewGuid().ToString("N") + ".example";
            // With EncryptInput set, the stored Domain and DomainStatus must differ from the plain
            // text, while the Decrypted properties give the plain values back.
            controller.Add(new FusionPA_LicenseDomainsInfo { EncryptInput = true, Domain = domain, DomainStatus = "NotRegistered", LastCheck = "12/14/2026 9:00:00 AM" });
            try
            {
                var stored = controller.GetAll().Single(d => d.DecryptedDomain == domain);
                Assert.NotEqual(domain, stored.Domain);
                Assert.NotEqual("NotRegistered", stored.DomainStatus);
                Assert.Equal("NotRegistered", stored.DecryptedDomainDomainStatus);
                Assert.Equal("12/14/2026 9:00:00 AM", stored.DecryptedDomainLastCheck);
            }
            finally
            {
                // Deletes every matching row, not just one, so duplicates are cleared too.
                foreach (var row in controller.GetAll().Where(d => d.DecryptedDomain == domain))
                {
                    controller.Delete(row.DomainLicId);
                }
            }
        }

        [Fact]
        public void PhotoProcedurePagesOneAlbumAndCountsAllItsRows()
        {
            var album = new PhotoAlbumInfo { AlbumName = "Paging " + Guid.NewGuid(), IsActive = true };
            new PhotoAlbumRepository().InsertItem(album);
            var photos = new PhotoRepository();
            foreach (string title in new[] { "b", "a", "c" })
            {
                // RowNumber 99 is set to show that the procedure numbers rows itself instead of
                // keeping the given value.
                photos.InsertItem(new PhotoInfo { AlbumId = album.AlbumId, Title = title, Description = "", Filename = title + ".jpg", DateAdded = DateTime.Now, RowNumber = 99 });
            }

            // Sort DATA with page size 1000 returns every row in insertion order (b, a, c), and
            // each row carries the album's full count of 3.
            var all = photos.GetAll(0, "DATA", 1000, "", "", "LIKE", "", album.AlbumId);
            Assert.Equal(new[] { "b", "a", "c" }, all.Select(p => p.Title));
            Assert.All(all, p => Assert.Equal(3, p.TotalRows));

            // Sorted by Title with pages of 2, page 0 holds a and b, and page 1 holds only c,
            // numbered 3 across the whole result.
            var second = photos.GetAll(1, "Title", 2, "", "", "LIKE", "", album.AlbumId).Single();
            Assert.Equal("c", second.Title);
            Assert.Equal(3, second.RowNumber);

            // Filtering on column Title with value a and operator = leaves the single row titled
            // a.
            Assert.Equal("a", photos.GetAll(0, "DATA", 1000, "Title", "a", "=", "", album.AlbumId).Single().Title);
            // A sort name that carries SQL and an unknown filter column must still return all 3
            // rows rather than fail.
            Assert.Equal(3, photos.GetAll(0, "Title`; DROP TABLE x; --", 1000, "No Such Column", "a", "=", "", album.AlbumId).Count);
        }
    }
}
