/*
 * Drives the running web app over HTTP to check image upload through the MVC handler and the
 * WebForms page, several /api endpoints and PDF report generation, then checks the database or
 * files on disk for the outcome. Each test seeds its own rows through Insert, which runs SQL via
 * WebSession.Scalar and returns the new row id. Each test signs in through SignedIn, which creates
 * a user for the wanted role on first use. Rows, folders and logins carry the per-instance id as a
 * prefix, so tests do not see one another's data. PostFiles and PostJson send multipart and JSON
 * bodies, and PostFiles also stores the response in the session's Html.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Web.Tests
{
    // Image upload (MVC and WebForms), the /api services and the PDF report of the running app (start-web.sh lorroria_web).
    public class UploadReportTests
    {
        /// <summary>
        /// Base64 text of the small JPEG sent for every .jpg name; callers turn it into bytes with
        /// Convert.FromBase64String before each post.
        /// </summary>
        internal const string Jpeg = "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDABQODxIPDRQSEBIXFRQYHjIhHhwcHj0sLiQySUBMS0dARkVQWnNiUFVtVkVGZIhlbXd7gYKBTmCNl4x9lnN+gXz/2wBDARUXFx4aHjshITt8U0ZTfHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHz/wAARCAAMABADASIAAhEBAxEB/8QAFQABAQAAAAAAAAAAAAAAAAAAAAX/xAAUEAEAAAAAAAAAAAAAAAAAAAAA/8QAFQEBAQAAAAAAAAAAAAAAAAAABQb/xAAUEQEAAAAAAAAAAAAAAAAAAAAA/9oADAMBAAIRAxEAPwCkAmiz/9k=";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own id: "u" plus eight
        /// hex digits, nine characters in all, which the temp-file check in the first test relies
        /// on.
        /// </summary>
        readonly string id = "u" + Guid.NewGuid().ToString("N").Substring(0, 8);

        [Fact]
        public void MvcUpload_AddsSeveralFiles_AndReportsTheUnsupportedOne()
        {
            var web = SignedIn(1);
            int folder = NewFolder();
            web.Get("/Upload/Index/" + folder);
            // The upload page must post its form to the handler for this same folder.
            Assert.Contains("action=\"/Upload/Handle/" + folder + "\"", web.Html);

            // Two JPEGs and one text file go in one request, and the handler answers with JSON
            // listing each file.
            var json = PostFiles(web, "/Upload/Handle/" + folder, "files[]", "a.jpg", "b.jpg", "notes.txt");
            // Each stored image appears as a Download.aspx URL with its numeric id, so exactly two
            // matches means both JPEGs were stored and the text file was not.
            Assert.Equal(2, Regex.Matches(json, "\"url\":\"/Download.aspx\\?id=\\d+\"").Count);
            // The text file was sent as the eight ASCII bytes "not jpeg", hence size 8, and it is
            // reported with length 0 and an error instead of a URL.
            Assert.Contains("{\"name\":\"notes.txt\",\"length\":0,\"size\":8,\"error\":\"Could not process image\"", json);
            Assert.Equal(2L, WebSession.Scalar("select count(*) from images where folder_id = @p0", folder));

            // The uploaded file's temporary copy is removed.
            web.Client.PostAsync("/Upload/Handle/" + folder, new MultipartFormDataContent { { new StringContent(id), "files[]", "notes.txt" } }).Wait();
            // Length is checked first, so only files of exactly that size are read.
            Assert.DoesNotContain(Directory.GetFiles(Path.GetTempPath()), f => new FileInfo(f).Length == id.Length && File.ReadAllText(f) == id);
        }

        [Fact]
        public void MvcUpload_RefusesAFolderWithoutUploadPermission()
        {
            // The new role gets no permission rows, so its user has no upload right on the folder.
            var web = SignedIn(Insert("insert into roles (role_name, role_type, is_default) values (@p0, 'U', 0)", id));
            int folder = NewFolder();
            web.Get("/Upload/Index/" + folder);
            Assert.Contains("You are not allowed to add images to this folder", web.Html);

            PostFiles(web, "/Upload/Handle/" + folder, "files[]", "a.jpg");
            // PostFiles stored the response in Html, and HttpClient follows the redirect, so a
            // refused upload ends on the login page.
            Assert.Contains("Login.aspx", web.Html);
            Assert.Equal(0L, WebSession.Scalar("select count(*) from images where folder_id = @p0", folder));
        }

        [Fact]
        public void WebFormsUpload_AddsTheFilesOfTheMultiFileUpload()
        {
            var web = SignedIn(1);
            int folder = NewFolder();
            web.Get("/Upload.aspx?folderId=" + folder);
            Assert.Contains("Add files to", web.Html);

            var form = new MultipartFormDataContent();
            // Copies each hidden input, such as the WebForms state fields, into the multipart body
            // with HTML entities decoded; the pattern only matches tags where name comes before
            // value.
            foreach (Match m in Regex.Matches(web.Html, "<input type=\"hidden\" name=\"([^\"]+)\"[^>]*value=\"([^\"]*)\""))
                form.Add(new StringContent(WebUtility.HtmlDecode(m.Groups[2].Value)), m.Groups[1].Value);
            // Names containing $ are the server-side control names of the multi-file upload
            // control; the folder id goes into its hidden field.
            form.Add(new StringContent(folder.ToString()), "uplNewFiles$hdnFolderId");
            // Both files share one field name, as a browser sends a multi-file input.
            form.Add(new ByteArrayContent(Convert.FromBase64String(Jpeg)), "uplNewFiles$fuNewFiles", "a.jpg");
            form.Add(new ByteArrayContent(Convert.FromBase64String(Jpeg)), "uplNewFiles$fuNewFiles", "b.jpg");
            // Sending the button's name and value is what makes WebForms run the add-files click
            // handler.
            form.Add(new StringContent("Add files"), "uplNewFiles$btnAddFiles");
            var html = web.Client.PostAsync("/Upload.aspx?folderId=" + folder, form).Result.Content.ReadAsStringAsync().Result;

            Assert.Contains("Total: 2. Added: 2. Failed: 0", html);
            Assert.Equal(2L, WebSession.Scalar("select count(*) from images where folder_id = @p0", folder));
        }

        [Fact]
        public void VirtualSets_ListTheGroupsWithOnlyTheSetsTheRoleMayView()
        {
            int role = Insert("insert into roles (role_name, role_type, is_default) values (@p0, 'U', 0)", id);
            int group = Insert("insert into bucket_groups (name) values (@p0)", id + "group");
            int seen = Insert("insert into buckets (name, bucket_grp_id) values (@p0, @p1)", id + "seen", group);
            Insert("insert into buckets (name, bucket_grp_id) values (@p0, @p1)", id + "hidden", group);
            // Builds a set-level permission from the 'set.view' folder permission row: code
            // "set.view." plus the bucket id, type 'S', and that row's id as folder_permission_id.
            int permission = Insert("insert into permissions (permission_code, permission_type, set_id, folder_permission_id) " +
                "select concat('set.view.', @p0), 'S', @p0, id from folder_permissions where folder_permission_code = 'set.view'", seen);
            Insert("insert into role_permissions (role_id, permission_id) values (@p0, @p1)", role, permission);

            var web = SignedIn(role);
            // The full list and the single-group endpoint must filter the sets the same way.
            foreach (var url in new[] { "/api/virtualsets", "/api/virtualsets/" + group })
            {
                web.Get(url);
                // The group comes back with type "g" and the permitted bucket as its first set.
                Assert.Contains("{\"id\":" + group + ",\"name\":\"" + id + "group\",\"type\":\"g\",\"sets\":[{\"id\":" + seen + ",\"name\":\"" + id + "seen\"", web.Html);
                Assert.DoesNotContain(id + "hidden", web.Html);
            }
            // The superadmin sees the bucket that the user role may not.
            var admin = SignedIn(1);
            admin.Get("/api/virtualsets");
            Assert.Contains(id + "hidden", admin.Html);
        }

        [Fact]
        public void CustomMetadata_GivesTheDefinitionsAndTheImagesValues()
        {
            var web = SignedIn(1);
            // NewFolder is evaluated as an argument, so the image gets a fresh folder of its own.
            int image = Insert("insert into images (folder_id, img_loc, img_state) values (@p0, @p1, 'online')", NewFolder(), "\\tmp\\" + id + ".jpg");
            int definition = Insert("insert into custom_metadata_definition (label) values (@p0)", id + "label");
            Insert("insert into imagescustommetadata (img_id, custom_metadata_definition_id, data_value) values (@p0, @p1, 'a value')", image, definition);

            web.Get("/api/custommetadata/" + image);
            Assert.Contains("{\"id\":" + definition + ",\"label\":\"" + id + "label\"", web.Html);
            Assert.Contains("\"dataValue\":\"a value\"", web.Html);
            // An id 100000 above the new image is expected not to exist, so the endpoint must
            // answer 404.
            Assert.Equal(HttpStatusCode.NotFound, web.Get("/api/custommetadata/" + (image + 100000)).StatusCode);
        }

        [Fact]
        public void VideoRetry_PutsTheVideoBackToUnprocessed()
        {
            var web = SignedIn(1);
            int folder = NewFolder();
            // The video row starts with video_status 'failed'; the photo row leaves that column
            // unset.
            int video = Insert("insert into images (folder_id, img_loc, img_state, video_status) values (@p0, @p1, 'online', 'failed')", folder, "\\tmp\\" + id + ".mp4");
            int photo = Insert("insert into images (folder_id, img_loc, img_state) values (@p0, @p1, 'online')", folder, "\\tmp\\" + id + ".jpg");

            Assert.Equal("{\"status\":\"ok\"}", PostJson(web, "/api/video/retry", "{\"Id\":" + video + "}"));
            Assert.Equal("unprocessed", WebSession.Scalar("select video_status from images where img_id = @p0", video));
            // Retrying a row that is not a video must be refused with a message.
            Assert.Contains("not a video file", PostJson(web, "/api/video/retry", "{\"Id\":" + photo + "}"));
        }

        [Fact]
        public void Background_GroupsTheImagesByZoneAndColoursTheZones()
        {
            var web = SignedIn(1);
            // Uploaded images have real files; their ids come back in upload order.
            int[] images = Upload(web, 2);
            int map = Insert("insert into map (name) values (@p0)", id + "map");
            // One statement adds two zones, both tied to the new map through the shared @p1.
            Insert("insert into zone (zone_name, map_id) values (@p0, @p1), (@p2, @p1)", id + "high", map, id + "low");
            // An image without metadata rows but its zone and speed.
            int bare = Insert("insert into images (folder_id, img_loc, img_state) values (@p0, @p1, 'online')", NewFolder(), "\\tmp\\" + id + ".jpg");
            Insert("insert into zone (zone_name, map_id) values (@p0, @p1)", id + "bare", map);
            // Definitions are looked up by these exact labels: 'Zone' ties an image to a zone
            // name, and the request's Criteria names 'GroupSpeed'.
            int zone = Insert("insert into custom_metadata_definition (label) values ('Zone')");
            int speed = Insert("insert into custom_metadata_definition (label) values ('GroupSpeed')");
            // By position @p0 and @p1 are the uploaded images, @p2 and @p3 the two definitions,
            // @p4 and @p5 the zone names, @p6 and @p7 the bare image and its zone; so the first
            // image sits in the high zone at 95, the second in the low zone at 40, the bare one in
            // its own zone at 60.
            Insert("insert into imagescustommetadata (img_id, custom_metadata_definition_id, data_value) values " +
                "(@p0, @p2, @p4), (@p0, @p3, '95'), (@p1, @p2, @p5), (@p1, @p3, '40'), (@p6, @p2, @p7), (@p6, @p3, '60')",
                images[0], images[1], zone, speed, id + "high", id + "low", bare, id + "bare");

            var json = PostJson(web, "/api/ImageForBackground/idarray", "{\"IdArray\":[" + images[0] + "," + images[1] + "," + bare + "],\"Criteria\":\"GroupSpeed\"}");
            Assert.Contains("\"name\":\"" + id + "map\"", json);
            // The lazy .*? ties each zone name to the nearest following colour and value: 95 is
            // expected as Red, 40 as Cyan.
            Assert.Matches("\"name\":\"" + id + "high\".*?\"zoneColor\":\"Red\",\"criteriaValue\":95", json);
            Assert.Matches("\"name\":\"" + id + "low\".*?\"zoneColor\":\"Cyan\",\"criteriaValue\":40", json);
            // For the bare image's zone only the value is checked, not a colour.
            Assert.Matches("\"name\":\"" + id + "bare\".*?\"criteriaValue\":60", json);

            // The background page must call this same endpoint.
            web.Get("/Background/Images");
            Assert.Contains("/api/ImageForBackground/idarray", web.Html);
        }

        [Fact]
        public void Pdf_RendersTheReportInline_AndSavesItByPath()
        {
            var web = SignedIn(1);
            web.Get("/PDF/Generate");
            // The GET page embeds a sample request whose first image id is 19.
            Assert.Contains("\"ImagesIds\":[{\"Id\":19", web.Html);

            int image = Upload(web, 1)[0];
            // The label contains an underscore, which the rendered table is expected to show as a
            // space.
            int definition = Insert("insert into custom_metadata_definition (label) values (@p0)", id + "_field");
            Insert("insert into imagescustommetadata (img_id, custom_metadata_definition_id, data_value) values (@p0, @p1, 'custom value')", image, definition);
            string save = Path.Combine(Path.GetTempPath(), id + ".pdf");
            // "{save}" is a plain placeholder, not interpolation; each post below replaces it with
            // an empty string or a path.
            string request = "{\"ImagesIds\":[{\"Id\":" + image + "}],\"CustomIds\":[" + definition + "],\"ImageInfoSpecification\":{\"ShowWidth\":true}," +
                "\"Settings\":{\"Font\":{\"FontFamily\":1},\"Template\":1,\"TableTextLayout\":true,\"SaveFileByPath\":\"{save}\"}," +
                "\"Header\":{\"Text\":{\"Text\":\"report header\",\"Position\":1},\"PageNumbers\":{\"Position\":2}},\"Footer\":{\"Text\":{\"Text\":\"report footer\"}}}";

            // With no save path the PDF comes back in the response body, marked inline.
            var inline = web.Client.PostAsync("/PDF/Generate", new StringContent(request.Replace("{save}", ""), Encoding.UTF8, "application/json")).Result;
            Assert.Equal("application/pdf", inline.Content.Headers.ContentType.MediaType);
            Assert.StartsWith("inline", inline.Content.Headers.ContentDisposition.ToString());
            // Every PDF starts with the four ASCII bytes "%PDF".
            Assert.Equal("%PDF", Encoding.ASCII.GetString(inline.Content.ReadAsByteArrayAsync().Result, 0, 4));

            // With a path only the 200 status is checked here; the PDF itself is read from disk.
            var saved = web.Client.PostAsync("/PDF/Generate", new StringContent(request.Replace("{save}", save), Encoding.UTF8, "application/json")).Result;
            Assert.Equal(HttpStatusCode.OK, saved.StatusCode);
            Assert.Equal("%PDF", Encoding.ASCII.GetString(File.ReadAllBytes(save), 0, 4));
            // Template 1 is expected to leave its intermediate HTML in the temp folder as
            // Report_template2.html.
            string html = File.ReadAllText(Path.Combine(Path.GetTempPath(), "Report_template2.html"));
            Assert.Contains("a.jpg", html);
            // The label id + "_field" shows as id + " field" in a header cell next to its value.
            Assert.Contains("<th>" + id + " field</th><td>custom value</td>", html);
            Assert.Matches("<img src=\"[^\"]*/files/tempDownload/a[^\"]*.jpg\"", html);
            File.Delete(save);

            // A path outside the temp folder is refused; an id missing from the database is left out.
            string outside = "/var/lib/lorroria/mail/" + id + ".pdf";
            Assert.Equal(HttpStatusCode.BadRequest, web.Client.PostAsync("/PDF/Generate", new StringContent(request.Replace("{save}", outside), Encoding.UTF8, "application/json")).Result.StatusCode);
            Assert.False(File.Exists(outside));
            // The replacement puts an unknown id before the real one, so [{"Id":42}] becomes
            // [{"Id":999999999},{"Id":42}], and a PDF must still come back.
            var missing = web.Client.PostAsync("/PDF/Generate", new StringContent(request.Replace("{save}", "").Replace("[{\"Id\":", "[{\"Id\":999999999},{\"Id\":"), Encoding.UTF8, "application/json")).Result;
            Assert.Equal("%PDF", Encoding.ASCII.GetString(missing.Content.ReadAsByteArrayAsync().Result, 0, 4));
        }

        [Fact]
        public void Pdf_RendersAnEmptyReport_AndRefusesToShutDownAnUnknownConverter()
        {
            var web = SignedIn(1);
            // No images, an empty Font object and template 0.
            var empty = web.Client.PostAsync("/PDF/Generate", new StringContent(
                "{\"ImagesIds\":[],\"Settings\":{\"Font\":{},\"Template\":0}}", Encoding.UTF8, "application/json")).Result;
            Assert.Equal("%PDF", Encoding.ASCII.GetString(empty.Content.ReadAsByteArrayAsync().Result, 0, 4));

            // An unrecognised converter name must be refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, web.Client.PostAsync("/PDF/ShutDown?converter=doc", new StringContent("")).Result.StatusCode);
        }

        // A user of the given role (1 = superadmin), signed in.
        WebSession SignedIn(int role)
        {
            // One login per role kind per test: the superadmin gets id + "admin", any other role
            // id + "user".
            string login = id + (role == 1 ? "admin" : "user");
            // count(*) comes back as a boxed long, so it is compared with 0L; Equals with an int 0
            // would never match. When the login exists, creation and the role link are skipped.
            if (WebSession.Scalar("select count(*) from users where users_id = @p0", login).Equals(0L))
            {
                // The stored password is the MD5 of the test password in BitConverter form,
                // uppercase hex pairs joined by hyphens.
                string md5 = BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("Pass6666")));
                // users_name reuses @p0, so the display name equals the login.
                int user = Insert("insert into users (users_id, users_pw, users_name, users_email, users_active, users_temp_password) values (@p0, @p1, @p0, @p2, 1, 0)",
                    login, md5, login + "@localhost");
                // user_key takes the new numeric row id, not the login.
                Insert("insert into role_users (role_id, user_key) values (@p0, @p1)", role, user);
            }
            var web = new WebSession();
            web.SignIn(login, "Pass6666");
            return web;
        }

        // A folder row with its directory under the images root.
        int NewFolder()
        {
            string name = id + Guid.NewGuid().ToString("N").Substring(0, 4);
            // The directory is made on disk before the row is written; the row stores the same
            // path with backslashes.
            Directory.CreateDirectory("/var/lib/lorroria/images/" + name);
            return Insert("insert into folders (folder_fullpath, folder_state) values (@p0, 'online')", "\\var\\lib\\lorroria\\images\\" + name);
        }

        // Uploads count JPEGs (a.jpg, b.jpg, ...) into a new folder through /Upload/Handle; returns their image ids.
        int[] Upload(WebSession web, int count)
        {
            // Names come from char arithmetic, so count 2 gives a.jpg and b.jpg.
            var json = PostFiles(web, "/Upload/Handle/" + NewFolder(), "files[]", Enumerable.Range(0, count).Select(i => (char)('a' + i) + ".jpg").ToArray());
            // Ids are read from the Download URLs in response order; a file that fails adds none,
            // so the array can be shorter than count.
            return Regex.Matches(json, "\"url\":\"/Download.aspx\\?id=(\\d+)\"").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
        }

        // Posts the files as multipart under field; a .jpg gets the test JPEG, anything else the text "not jpeg".
        static string PostFiles(WebSession web, string url, string field, params string[] names)
        {
            var form = new MultipartFormDataContent();
            foreach (var name in names)
                form.Add(new ByteArrayContent(name.EndsWith(".jpg") ? Convert.FromBase64String(Jpeg) : Encoding.ASCII.GetBytes("not jpeg")), field, name);
            // Assigning Html lets later assertions on the page see this response, including a
            // redirect target.
            return web.Html = web.Client.PostAsync(url, form).Result.Content.ReadAsStringAsync().Result;
        }

        static string PostJson(WebSession web, string url, string json)
        {
            // Unlike PostFiles, this leaves Html unchanged.
            return web.Client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
        }

        static int Insert(string sql, params object[] values)
        {
            // The appended select makes ExecuteScalar return the new id; for a multi-row insert
            // MySQL reports the first row's id, and Convert.ToInt32 narrows the unsigned result.
            return Convert.ToInt32(WebSession.Scalar(sql + "; select last_insert_id()", values));
        }
    }
}
