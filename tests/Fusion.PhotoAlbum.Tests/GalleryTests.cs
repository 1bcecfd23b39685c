/*
 * Runs the gallery page on the live site against albums and photos made through the module's API,
 * with names tagged per run so leftovers from earlier runs can't match. Each test picks albums
 * either by a random module id with no stored selection or by writing the module's
 * "SelectedAlbums" setting first, then reads the gallery script's values out of the HTML with
 * string and regex checks. The trial test backdates the stored first use for the "localhost" host,
 * and then restarts the site twice through AfterRestart: once to see the expired gallery and once
 * to bring back the live trial.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using DotNetNuke.Entities.Modules;
using Xunit;

namespace Fusion.PhotoAlbum.Tests
{
    /// <summary>The gallery, as a visitor opens it on the running site.</summary>
    public class GalleryTests
    {
        [Fact]
        public void GalleryShowsTheActiveAlbumsWithTheirPhotosButNotTheInactiveOne()
        {
            // Eight hex characters from a new GUID keep this run's album names apart from those
            // left by earlier runs, since albums stay on the site.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            int alps = Site.AddAlbum("Alps " + tag, true);
            Site.AddPhoto(alps, "Matterhorn " + tag, "North face");
            Site.AddPhoto(alps, "Eiger " + tag, "Mist");
            // An inactive album with the same tag, which must not reach the page.
            Site.AddAlbum("Hidden " + tag, false);

            // A module of its own, so that no selection stored for another one applies.
            string page = Site.Get("/Default.aspx?mid=" + new Random().Next(1000, 1000000));

            Assert.Contains("Your evaluation will expire in 14 days for domain: 127.0.0.1:8080", page);
            Assert.Matches("<a [^>]*href=\"/Default.aspx\\?ctl=ModuleSettings&amp;mid=\\d+\">Module Settings</a>", page);
            Assert.Contains("title: 'Alps " + tag + "'", page);
            Assert.Contains("title: 'Matterhorn " + tag + "'", page);
            Assert.Contains("description: 'Mist'", page);
            Assert.DoesNotContain("Hidden " + tag, page);
            // The album has no cover: it is given no path, rather than a folder with no file name.
            Assert.Contains("src: '', srct: '', title: 'Alps " + tag + "'", page);
            // The photo's source is taken only where srct is not empty, which skips the album
            // entry and its empty paths.
            string image = Regex.Match(page, "src: '([^']+)', srct: '[^']+', title: 'Matterhorn " + tag).Groups[1].Value;
            // Fetching that path checks that it serves a real JPEG and not an error page.
            Assert.Equal("image/jpeg", Site.GetResponse(image).Content.Headers.ContentType.MediaType);
        }

        [Fact]
        public void SelectedAlbumsLimitTheGalleryAndUnknownIdsAreIgnored()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            Site.AddAlbum("Alps " + tag, true);
            int beach = Site.AddAlbum("Beach " + tag, true);
            // Module 2 gets the Beach album, an id no album should have, and a trailing comma, so
            // the stored list must ignore both the unknown id and the empty item.
            ModuleController.Instance.UpdateModuleSetting(2, "SelectedAlbums", beach + ",999999,");

            string page = Site.Get("/Default.aspx?mid=2");

            Assert.Contains("title: 'Beach " + tag + "'", page);
            Assert.DoesNotContain("Alps " + tag, page);
        }

        [Fact]
        public void PhotoIdsStayUniqueWhenAnAlbumHoldsMoreThanTenPhotos()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            int many = Site.AddAlbum("Many " + tag, true);
            // Eleven small images go in one multipart upload, under form names f0 to f10, so the
            // album passes ten photos.
            var photos = Enumerable.Range(0, 11).Select(i => Tuple.Create("f" + i, i + ".jpg", Site.Jpeg(40, 30))).ToArray();
            Assert.True(Site.Upload("SaveFileImage", new Dictionary<string, string> { { "AlbumId", many.ToString() }, { "FileId", "" }, { "Title", "" }, { "Description", "" } }, photos).Value<bool>("OK"));
            int next = Site.AddAlbum("Next " + tag, true);
            Site.AddPhoto(next, "Next " + tag, "");
            int moduleId = new Random().Next(1000, 1000000);
            // A random module id keeps the selection from applying to any other test's module.
            ModuleController.Instance.UpdateModuleSetting(moduleId, "SelectedAlbums", many + "," + next + ",");

            // Every "ID: n" on the page is collected. Albums and photos both count.
            var ids = Regex.Matches(Site.Get("/Default.aspx?mid=" + moduleId), "\\bID: (\\d+)").Cast<Match>().Select(m => m.Groups[1].Value).ToList();

            // The 14 entries are the 11 photos, the second album's one photo and the two albums.
            Assert.Equal(14, ids.Count);
            Assert.Equal(ids.Count, ids.Distinct().Count());
        }

        /// <summary>
        /// Moves the trial's stored first use for the host "localhost" more than 14 days back (never
        /// forward), and restarts the site so that its cached trial state is read again.
        /// </summary>
        [Fact]
        public void ExpiredTrialHidesTheGallery()
        {
            string trial = "/usr/share/ZalneLix.LS/trial/fusion.photoalbum_localhost.trial";
            DateTime back = DateTime.UtcNow.AddDays(-15);
            // The file is rewritten only when it is missing or when its stored date is later than
            // 15 days ago, so a date already further back is kept.
            if (!File.Exists(trial) || DateTime.Parse(File.ReadAllText(trial).Trim()).ToUniversalTime() > back)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(trial));
                // The "o" format writes a round-trip timestamp that DateTime.Parse reads back
                // above.
                File.WriteAllText(trial, back.ToString("o"));
            }
            try
            {
                // The localhost address uses the backdated trial file, so after the restart that
                // host must report expiry and render no gallery call.
                string page = AfterRestart("http://localhost:8080/Default.aspx", "Evaluation has expired for domain: localhost:8080");
                Assert.DoesNotContain("nanogallery2(", page);
            }
            finally
            {
                AfterRestart("http://127.0.0.1:8080/Default.aspx", "Your evaluation will expire in");
            }
        }

        private static string AfterRestart(string url, string expected)
        {
            // A new write time on web.config makes ASP.NET restart the application, which drops
            // any trial state it has cached.
            File.SetLastWriteTimeUtc(Path.Combine(Site.Folder, "web.config"), DateTime.UtcNow);
            string page = "";
            // The page is polled up to 60 times, half a second apart, so the restart gets about 30
            // seconds before the assertion fails.
            for (int i = 0; i < 60 && !page.Contains(expected); i++)
            {
                Thread.Sleep(500);
                page = new System.Net.WebClient().DownloadString(url);
            }
            Assert.Contains(expected, page);
            return page;
        }
    }
}
