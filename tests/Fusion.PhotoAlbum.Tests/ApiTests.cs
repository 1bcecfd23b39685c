/*
 * Exercises the album and photo endpoints of the running site over HTTP. Each test calls an action
 * through Site.Api or Site.Upload, then reads the stored state back through Site.Albums or the
 * GetImages action and checks it. Every album name carries a new GUID, so a test finds exactly its
 * own album even when the database still holds rows from earlier runs. Photos is the shared read
 * path for an album's photos, and it also pins the page count that the listing reports.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fusion.PhotoAlbum.Tests
{
    /// <summary>The album and photo Web API, over HTTP on the running site.</summary>
    public class ApiTests
    {
        /// <summary>
        /// Asserts the page count before returning the Photos array, so each caller states how many
        /// pages it expects; an empty album must report 0 pages, not 1.
        /// </summary>
        private static JArray Photos(int albumId, int totalPages)
        {
            var answer = Site.Api("GetImages", new { AlbumId = albumId });
            Assert.Equal(totalPages, answer.Value<int>("TotalPages"));
            return (JArray)answer["Photos"];
        }

        [Fact]
        public void AlbumsAreAddedEditedListedByNameAndDeleted()
        {
            Assert.Equal("Hello World", Site.Api("HelloWorld", new { }).Value<string>());
            string name = "Album " + Guid.NewGuid();
            // AlbumId 0 asks for a new album. The answer carries no id, so the id is then found
            // through the unique name.
            Assert.True(Site.Api("AddAlbum", new { AlbumId = 0, AlbumName = name, IsActive = true }).Value<bool>("OK"));
            int id = Site.Albums().Single(a => a.Value<string>("AlbumName") == name).Value<int>("AlbumId");

            // Sending the found id to the same action updates that album instead of adding a
            // second one.
            Assert.True(Site.Api("AddAlbum", new { AlbumId = id, AlbumName = name + " renamed", IsActive = false }).Value<bool>("OK"));
            var albums = Site.Albums();
            var album = albums.Single(a => a.Value<int>("AlbumId") == id);
            Assert.Equal(name + " renamed", album.Value<string>("AlbumName"));
            Assert.False(album.Value<bool>("IsActive"));
            var names = albums.Select(a => a.Value<string>("AlbumName")).ToList();
            // Compares the listing with its own names sorted by the default string comparer, so
            // the server must already return albums in that order.
            Assert.Equal(names.OrderBy(n => n), names);

            Assert.True(Site.Api("DeleteAlbumDefinition", new { AlbumId = id }).Value<bool>("OK"));
            // Deleting an id that does not exist must still answer OK.
            Assert.True(Site.Api("DeleteAlbumDefinition", new { AlbumId = 999999 }).Value<bool>("OK"));
            Assert.DoesNotContain(Site.Albums(), a => a.Value<int>("AlbumId") == id);
        }

        [Fact]
        public void AlbumCoverIsSavedScaledToItsFullScreenAndThumbnailSizes()
        {
            string name = "Cover " + Guid.NewGuid();
            // An empty AlbumId in the form stands for a new album; the cover is a 1000x500 JPEG.
            var answer = Site.Upload("SaveFileAlbum", new Dictionary<string, string> { { "AlbumId", "" }, { "AlbumName", name }, { "IsActive", "true" } },
                Tuple.Create("albumFileInput", "cover.jpg", Site.Jpeg(1000, 500)));
            Assert.True(answer.Value<bool>("OK"));

            var album = Site.Albums().Single(a => a.Value<string>("AlbumName") == name);
            Assert.Equal(album.Value<string>("Filename"), album.Value<string>("ThumbFilename"));
            using (var thumbnail = new Bitmap(Site.GetResponse(album.Value<string>("PathThumbFilename")).Content.ReadAsStreamAsync().Result))
            {
                // The 1000x500 cover keeps its 2:1 ratio, so the thumbnail comes out 200 wide by
                // 100 high.
                Assert.Equal(new Size(200, 100), thumbnail.Size);
            }
            using (var full = new Bitmap(Site.GetResponse(album.Value<string>("PathFilename")).Content.ReadAsStreamAsync().Result))
            {
                // At full-screen size the same ratio gives 400 by 200.
                Assert.Equal(200, full.Height);
                Assert.Equal(400, full.Width);
            }
        }

        [Fact]
        public void PhotosAreUploadedListedEditedAndDeleted()
        {
            int albumId = Site.AddAlbum("Photos " + Guid.NewGuid(), true);
            // A new album has no photos and reports zero pages.
            Assert.Empty(Photos(albumId, 0));

            // Two files go in one upload. The form's Title is expected only on the first photo,
            // and the second gets an empty title, as checked below.
            var answer = Site.Upload("SaveFileImage", new Dictionary<string, string> { { "AlbumId", albumId.ToString() }, { "FileId", "" }, { "Title", "First" }, { "Description", "One" } },
                Tuple.Create("a", "a.jpg", Site.Jpeg(300, 300)), Tuple.Create("b", "b.jpg", Site.Jpeg(300, 300)));
            Assert.True(answer.Value<bool>("OK"));
            var photos = Photos(albumId, 1);
            Assert.Equal(new[] { "First", "" }, photos.Select(p => p.Value<string>("Title")));
            // Each thumbnail path ends with that photo's own file name.
            Assert.All(photos, p => Assert.EndsWith(p.Value<string>("Filename"), p.Value<string>("PathThumbFilename")));
            Assert.True(Site.GetResponse(photos[1].Value<string>("PathFilename")).IsSuccessStatusCode);

            int fileId = photos[0].Value<int>("FileId");
            // A non-empty FileId with no file parts edits that photo's text in place. The answer
            // is not checked here; the listing is.
            Site.Upload("SaveFileImage", new Dictionary<string, string> { { "AlbumId", albumId.ToString() }, { "FileId", fileId.ToString() }, { "Title", "Edited" }, { "Description", "Two" } });
            Assert.Equal("Edited", Photos(albumId, 1)[0].Value<string>("Title"));

            Assert.True(Site.Api("DeleteImage", new { FileId = fileId }).Value<bool>("OK"));
            // The album still reports one page after the delete, because one photo is left.
            Assert.DoesNotContain(Photos(albumId, 1), p => p.Value<int>("FileId") == fileId);
        }

        [Fact]
        public void DisallowedFileTypeIsRefusedAndNoPhotoIsStored()
        {
            int albumId = Site.AddAlbum("Refused " + Guid.NewGuid(), true);
            // The refusal must come from the .exe name alone, and the message names the extension
            // with its dot.
            var answer = Site.Upload("SaveFileImage", new Dictionary<string, string> { { "AlbumId", albumId.ToString() }, { "FileId", "" }, { "Title", "Notes" }, { "Description", "" } },
                Tuple.Create("file", "notes.exe", new byte[] { 77, 90 }));

            Assert.False(answer.Value<bool>("OK"));
            Assert.Equal("File type not allowed: .exe", answer.Value<string>("Message"));
            // Nothing is stored: the album still lists no photos and zero pages.
            Assert.Empty(Photos(albumId, 0));
        }
    }
}
