/*
 * Fills in the module settings screen on the live site and posts it back as a browser would. The
 * screen's current values go back with each post, and only the edited fields change. One test then
 * checks that the values it saved show both in the gallery's script settings and back on the
 * screen. The other posts a non-numeric height and checks that nothing is saved and no exception
 * is logged. The default X size is a site-wide setting, not a per-module one, so the first test
 * puts it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Fusion.PhotoAlbum.Components;
using Xunit;

namespace Fusion.PhotoAlbum.Tests
{
    /// <summary>The settings screen, as an editor fills it in on the running site.</summary>
    public class SettingsTests
    {
        /// <summary>A ticked box of the album list posts its name with its value, as a browser does.</summary>
        private static KeyValuePair<string, string> CheckBoxOf(string page, string albumName)
        {
            // The match needs the box's name and a numeric value right before the album's label,
            // and the escaped name makes the tag's characters literal. If no box matches, both the
            // key and the value come back empty.
            var box = Regex.Match(page, "name=\"([^\"]+)\" value=\"(\\d+)\" /><label[^>]*>" + Regex.Escape(albumName) + "<");
            return new KeyValuePair<string, string>(box.Groups[1].Value, box.Groups[2].Value);
        }

        [Fact]
        public void SavedSettingsShowOnTheGalleryAndOnTheScreen()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            Site.AddAlbum("Alps " + tag, true);
            Site.AddAlbum("Beach " + tag, true);
            // A random module id starts the screen from its defaults: a height of 200 and the
            // current global X size.
            int moduleId = new Random().Next(1000, 1000000);
            string path = "/Default.aspx?ctl=ModuleSettings&mid=" + moduleId;
            string screen = Site.Get(path);
            Assert.Contains("value=\"200\" name=\"ModuleControl$_txtThumbnailHeight\"", screen);
            Assert.Contains("value=\"" + GlobalSettingsController.GetSettingValue(Consts._c_Sett_Default_X_Size) + "\" name=\"ModuleControl$_txtDefault_X_Size\"", screen);
            var beach = CheckBoxOf(screen, "Beach " + tag);
            try
            {
                string gallery = Site.PostBack(path, screen, "ModuleControl$lnkSave", new Dictionary<string, string>
                {
                    { "ModuleControl$_txtThumbnailHeight", "150" },
                    { "ModuleControl$_ddlGalleryLayout", "grid" },
                    { "ModuleControl$_txtDefault_X_Size", "500" },
                    { "ModuleControl$_chkDisplayLabel", null },
                    { beach.Key, beach.Value }
                });

                // The width shows 200 although no width field was among the changes.
                Assert.Contains("thumbnailWidth: 200,", gallery);
                Assert.Contains("thumbnailHeight: 150,", gallery);
                Assert.Contains("display: false,", gallery);
                Assert.Contains("title: 'Beach " + tag + "'", gallery);
                Assert.DoesNotContain("Alps " + tag, gallery);

                screen = Site.Get(path);
                Assert.Contains("value=\"150\" name=\"ModuleControl$_txtThumbnailHeight\"", screen);
                Assert.Contains("value=\"500\" name=\"ModuleControl$_txtDefault_X_Size\"", screen);
                Assert.Matches("<option selected=\"selected\" value=\"grid\">", screen);
                Assert.Matches("checked=\"checked\"[^>]*/><label[^>]*>Beach " + tag, screen);
                // The X size is read back from the global store, which shows it was saved
                // site-wide.
                Assert.Equal("500", GlobalSettingsController.GetSettingValue(Consts._c_Sett_Default_X_Size));
            }
            finally
            {
                // Puts the global X size back to 420 so later tests and screens don't see 500.
                GlobalSettingsController.SetSettingValue(Consts._c_Sett_Default_X_Size, "420");
            }
        }

        [Fact]
        public void TextThatIsNotAWholeNumberIsRefusedAndNothingIsSaved()
        {
            int moduleId = new Random().Next(1000, 1000000);
            string path = "/Default.aspx?ctl=ModuleSettings&mid=" + moduleId;
            string log = Site.ExceptionLog;
            string answer = Site.PostBack(path, Site.Get(path), "ModuleControl$lnkSave", new Dictionary<string, string>
            {
                { "ModuleControl$_txtThumbnailHeight", "abc" },
                { "ModuleControl$_ddlGalleryLayout", "grid" }
            });

            // The validator's span carries a style attribute and the whole-number message.
            Assert.Matches("<span[^>]*style=\"[^\"]*\">Please enter a whole number</span>", answer);
            // The gallery for the same module still has the default 'auto' width, which shows the
            // refused post saved nothing.
            Assert.Contains("thumbnailWidth: 'auto',", Site.Get("/Default.aspx?mid=" + moduleId));
            Assert.Equal(log, Site.ExceptionLog);
        }
    }
}
