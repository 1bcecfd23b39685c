/*
 * Drives the site served from build/site over HTTP. It fetches pages, calls the module's API with
 * JSON or multipart bodies, and posts WebForms pages back with their current form state. Album and
 * photo helpers build on Upload and Api, and both of those unwrap the API's doubly encoded JSON
 * through Answer. PostBack scrapes inputs and selects from a fetched page, applies the caller's
 * changes and posts the result. ExceptionLog reads the site's exception file so tests can compare
 * its text before and after.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fusion.PhotoAlbum.Tests
{
    /// <summary>
    /// Talks to the site that ./run.sh serves, as a browser or a script would.
    /// </summary>
    public static class Site
    {
        public const string Url = "http://127.0.0.1:8080";
        /// <summary>
        /// The site folder is five levels above the test output directory, under build/site.
        /// </summary>
        public static readonly string Folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../build/site"));

        /// <summary>
        /// One client with a 90 second timeout serves all gets and API calls. The long timeout
        /// allows for a site that is still starting.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(90) };

        public static string Get(string path)
        {
            // GetStringAsync is awaited synchronously through Result, and it throws on any status
            // that isn't success, so an error page fails the test.
            return client.GetStringAsync(Url + path).Result;
        }

        public static HttpResponseMessage GetResponse(string path)
        {
            return client.GetAsync(Url + path).Result;
        }

        /// <summary>The controller answers with the JSON text it serialized, itself sent as a JSON string.</summary>
        public static JToken Api(string action, object body)
        {
            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return Answer(client.PostAsync(Url + "/DesktopModules/Fusion.PhotoAlbum/API/PhotoAlbum/" + action, content).Result);
        }

        public static JToken Upload(string action, Dictionary<string, string> fields, params Tuple<string, string, byte[]>[] files)
        {
            var content = new MultipartFormDataContent();
            foreach (var field in fields)
            {
                content.Add(new StringContent(field.Value), field.Key);
            }
            foreach (var file in files)
            {
                // Each tuple holds the form field name, the file name and the bytes.
                content.Add(new ByteArrayContent(file.Item3), file.Item1, file.Item2);
            }
            return Answer(client.PostAsync(Url + "/DesktopModules/Fusion.PhotoAlbum/API/PhotoAlbum/" + action, content).Result);
        }

        private static JToken Answer(HttpResponseMessage response)
        {
            // A failed status fails the test with the response body as the message.
            Assert.True(response.IsSuccessStatusCode, response.Content.ReadAsStringAsync().Result);
            // The body is a JSON string whose contents are JSON, so it is parsed twice. For
            // example, "{\"OK\":true}" first becomes the text {"OK":true}, and then the object.
            return JToken.Parse(JToken.Parse(response.Content.ReadAsStringAsync().Result).Value<string>());
        }

        public static byte[] Jpeg(int width, int height)
        {
            // The image is a solid colour at the given size, saved as JPEG.
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.SteelBlue);
                }
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        public static int AddAlbum(string name, bool active)
        {
            // The active flag goes as "True" or "False", from bool.ToString.
            var answer = Upload("SaveFileAlbum", new Dictionary<string, string> { { "AlbumId", "" }, { "AlbumName", name }, { "IsActive", active.ToString() } });
            Assert.True(answer.Value<bool>("OK"));
            // The new id is found by searching the album list for the name, so names must be
            // unique. First throws if the album isn't there.
            return Albums().First(a => a.Value<string>("AlbumName") == name).Value<int>("AlbumId");
        }

        public static JArray Albums()
        {
            return (JArray)Api("GetAlbumDefinitions", new { AlbumId = 0 });
        }

        public static void AddPhoto(int albumId, string title, string description)
        {
            var answer = Upload("SaveFileImage", new Dictionary<string, string> { { "AlbumId", albumId.ToString() }, { "FileId", "" }, { "Title", title }, { "Description", description } },
                Tuple.Create("file", title + ".jpg", Jpeg(640, 480)));
            Assert.True(answer.Value<bool>("OK"), answer.ToString());
        }

        /// <summary>
        /// Posts a page's form back as a browser would: every field with its current value, changed
        /// by the given ones (a null value leaves a field out, as an unticked box), through the control
        /// whose name is target.
        /// </summary>
        public static string PostBack(string path, string page, string target, Dictionary<string, string> changes)
        {
            var fields = new Dictionary<string, string>();
            // Each input tag is read. A missing type counts as text, and submit buttons are left
            // out so that only the chosen target acts.
            foreach (Match input in Regex.Matches(page, "<input[^>]*>"))
            {
                string name = Attribute(input.Value, "name");
                string type = Attribute(input.Value, "type") ?? "text";
                // A checkbox is kept only if "checked" appears anywhere in its tag.
                if (name != null && (type != "checkbox" || input.Value.Contains("checked")) && type != "submit")
                {
                    fields[name] = Attribute(input.Value, "value") ?? "";
                }
            }
            foreach (Match select in Regex.Matches(page, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // The selected option can have its selected attribute before or after its value,
                // and the two alternatives capture into different groups. If no option is
                // selected, both groups are empty and the field is posted empty.
                var chosen = Regex.Match(select.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected");
                fields[WebUtility.HtmlDecode(select.Groups[1].Value)] = WebUtility.HtmlDecode(chosen.Groups[1].Success ? chosen.Groups[1].Value : chosen.Groups[2].Value);
            }
            // The target is set before the changes, so a caller can still override it. An empty
            // target, as CheckKey uses, leaves the click to a posted button field.
            fields["__EVENTTARGET"] = target;
            foreach (var change in changes)
            {
                if (change.Value == null)
                {
                    fields.Remove(change.Key);
                }
                else
                {
                    fields[change.Key] = change.Value;
                }
            }
            var handler = new HttpClientHandler { AllowAutoRedirect = true };
            using (var postClient = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(90) })
            {
                // The response is read whatever its status, so a test checks the returned page
                // itself.
                var response = postClient.PostAsync(Url + path, new FormUrlEncodedContent(fields)).Result;
                return response.Content.ReadAsStringAsync().Result;
            }
        }

        private static string Attribute(string tag, string name)
        {
            // The leading whitespace stops a longer attribute such as data-name from matching
            // "name". Attribute values are HTML-decoded, and a missing attribute gives null.
            var match = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
        }

        public static string ExceptionLog
        {
            get
            {
                string file = Path.Combine(Folder, "App_Data", "exceptions.log");
                // A missing log reads as empty text, so before-and-after comparisons still work on
                // a site that has never logged an exception.
                return File.Exists(file) ? File.ReadAllText(file) : "";
            }
        }
    }
}
