/*
 * End-to-end tests that drive the running web app over HTTP through WebSession: sign-in and
 * password change, access rules, gallery search and paging, the map, timeline and flash views,
 * downloads, the two script services and the 404 page. xUnit builds the Gallery fixture once for
 * the class and shares it with every test. It makes an administrator in role 1 and a viewer in a
 * new role, adds a folder and a subfolder through FolderTree.asmx, then writes eleven images into
 * the folder and one into the subfolder. A random Tag starts every login, folder and file name,
 * which keeps one run's rows apart from earlier ones in the same database. Tests read the
 * fixture's ids through g and create extra users where they need a fresh state.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Web.Tests
{
    // Sign-in, the gallery (Default.aspx and its routes), downloads, FolderTree.asmx / Thumbnails.asmx and the 404 page
    // of the running app (start-web.sh lorroria_web). The fixture makes its own users, a folder with a subfolder and
    // images, written the way ImageService writes them (file in the folder, rows in the image tables).
    public class GalleryTests : IClassFixture<GalleryTests.Gallery>
    {
        /// <summary>
        /// Prefix of the posted names of controls inside the content placeholder; field names and
        /// event targets are built as P + control id, e.g. P + "lbSearch".
        /// </summary>
        const string P = "ctl00$contentPlaceHolder$";
        /// <summary>
        /// The one password every user from NewUser starts with; it is stored as Md5(Pw) and used
        /// by SignedIn.
        /// </summary>
        const string Pw = "Gallery4";
        // A 16x12 red JPEG: the picture and both of its thumbnails.
        static readonly byte[] Jpeg = Convert.FromBase64String("/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDAA0JCgsKCA0LCgsODg0PEyAVExISEyccHhcgLikxMC4pLSwzOko+MzZGNywtQFdBRkxOUlNSMj5aYVpQYEpRUk//2wBDAQ4ODhMREyYVFSZPNS01T09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT09PT0//wAARCAAMABADASIAAhEBAxEB/8QAFQABAQAAAAAAAAAAAAAAAAAAAAX/xAAUEAEAAAAAAAAAAAAAAAAAAAAA/8QAFQEBAQAAAAAAAAAAAAAAAAAABQb/xAAUEQEAAAAAAAAAAAAAAAAAAAAA/9oADAMBAAIRAxEAPwCEAOWL/9k=");
        readonly Gallery g;

        public GalleryTests(Gallery gallery) { g = gallery; }

        /// <summary>
        /// One instance is shared by all tests, so its users, folders and image ids are common
        /// state; it has no cleanup, and a test that changes an image changes it for the others.
        /// </summary>
        public class Gallery
        {
            /// <summary>
            /// "g" plus the first 8 hex digits of a new Guid, e.g. "g1a2b3c4d"; the SQL in the
            /// constructor finds the new folder by this name, so it has to be unique.
            /// </summary>
            public readonly string Tag = "g" + Guid.NewGuid().ToString("N").Substring(0, 8);
            /// <summary>
            /// Logins are Tag + "a" and Tag + "v"; SubName is reused by the test that adds a folder
            /// with a duplicate name.
            /// </summary>
            public readonly string Admin, Viewer, SubName;
            public readonly int Folder;
            /// <summary>
            /// Ids[i] is the image named Tag_NN.jpg with NN = i + 1, so Ids[0] is _01.jpg and
            /// Ids[10] is _11.jpg.
            /// </summary>
            public readonly int[] Ids = new int[11];
            public readonly int SubImage;

            public Gallery()
            {
                Admin = Tag + "a"; Viewer = Tag + "v"; SubName = Tag + "sub";
                // Role 1 stands for the administrators here and in the sign-in tests.
                NewUser(Admin, 1, false);
                // A new non-default role of type 'U', its id read with last_insert_id in the same
                // batch; the viewer is in this role only, so its rights are just the two granted
                // at the end.
                int role = Convert.ToInt32(WebSession.Scalar("insert into roles (role_name, role_type, is_default) values (@p0, 'U', 0); select last_insert_id()", Tag + "r"));
                NewUser(Viewer, role, false);
                // The folders are made through the service, so the app writes the folder rows and
                // paths itself; any reply other than "ok" fails the fixture.
                var web = SignedIn(Admin);
                Assert.Equal("ok", Call(web, "FolderTree.asmx/AddFolder", "{\"parent\":\"root\",\"name\":\"" + Tag + "\"}"));
                // Picks the folder whose full path ends in Tag after the last backslash; the C#
                // '\\\\' reaches MySQL as the literal '\\', which is one backslash.
                Folder = Convert.ToInt32(WebSession.Scalar("select folder_id from folders where substring_index(folder_fullpath, '\\\\', -1) = @p0", Tag));
                // A child folder names its parent by folder id as text, where the top level uses
                // "root".
                Assert.Equal("ok", Call(web, "FolderTree.asmx/AddFolder", "{\"parent\":\"" + Folder + "\",\"name\":\"" + SubName + "\"}"));
                // At this point the subfolder is the new folder's only child, so the lookup by
                // parent returns it.
                int sub = Convert.ToInt32(WebSession.Scalar("select folder_id from folders where parent_folder_id = @p0", Folder));
                // Only image 1 gets coordinates and a date taken, which the map and timeline
                // checks read; only image 2 gets rating 3 and the search word Tag + "zebra". The
                // others get empty strings, 0 and null.
                for (int i = 0; i < Ids.Length; i++)
                    Ids[i] = AddImage(Folder, Tag + "_" + (i + 1).ToString("00") + ".jpg", i == 0 ? "48.8584" : "", i == 0 ? "2.2945" : "",
                        i == 1 ? 3 : 0, i == 0 ? (DateTime?)new DateTime(2020, 5, 1, 10, 20, 30) : null, i == 1 ? Tag + "zebra" : "");
                // This image appears only when subfolders are shown, which takes the count from 11
                // to 12.
                SubImage = AddImage(sub, Tag + "_sub.jpg", "", "", 0, null, "");
                // The viewers may see and preview the folder, not download from it.
                WebSession.Scalar("insert into role_permissions (role_id, permission_id) select @p0, id from permissions where permission_code in (@p1, @p2)",
                    role, "folder.view." + Folder, "folder.preview." + Folder);
            }

            /// <summary>
            /// Saves the JPEG on disk at the folder's path, inserts the images row to get the id,
            /// then one batch fills the log, metadata, attribute, full-text and thumbnail tables
            /// for that id. lat and lon are strings, so an empty string means no location, and
            /// taken may be null.
            /// </summary>
            static int AddImage(int folder, string name, string lat, string lon, int rating, DateTime? taken, string words)
            {
                // The stored location is the folder's full path, a backslash and the file name.
                string location = (string)WebSession.Scalar("select folder_fullpath from folders where folder_id = @p0", folder) + "\\" + name;
                // The file is written at the same path with forward slashes, so the folder paths
                // must be reachable from the machine running the tests.
                File.WriteAllBytes(location.Replace('\\', '/'), Jpeg);
                int id = Convert.ToInt32(WebSession.Scalar("insert into images (folder_id, img_loc, img_state, video_status) values (@p0, @p1, 'online', ''); select last_insert_id()", folder, location));
                // Positional parameters: @p0 id, @p1 date taken, @p2 and @p3 latitude and
                // longitude, @p4 rating (stored in Urgency), @p5 the file name, a space and the
                // words, @p6 the JPEG used for both thumbnails, @p7 its length. The 16 by 12 size
                // matches the image.
                WebSession.Scalar(@"insert into imagelog (img_id, added_to_dbg, view_cnt, last_data_update, file_last_modified) values (@p0, now(), 0, now(), now());
                    insert into imagestdmetadata (img_id, width, height, date_taken) values (@p0, 16, 12, @p1);
                    insert into imagesgpsmetadata (img_id, Latitude, Longitude) values (@p0, @p2, @p3);
                    insert into imagesiptcmetadata (img_id, Urgency) values (@p0, @p4);
                    insert into stdattrs (img_id) values (@p0);
                    insert into textattrs (img_id) values (@p0);
                    insert into fulltextsearch (img_id, text) values (@p0, @p5);
                    insert into imagethumbs (img_id, small_thumb, large_thumb, small_thumb_size, large_thumb_size) values (@p0, @p6, @p6, @p7, @p7)",
                    id, taken, lat, lon, rating, name + " " + words, Jpeg, Jpeg.Length);
                return id;
            }
        }

        /// <summary>
        /// Inserts an active user whose login is also the display name, with password hash Md5(Pw)
        /// and the temporary flag that forces a new password. It then links the users_key returned
        /// by last_insert_id to the role.
        /// </summary>
        static int NewUser(string login, int role, bool temporary)
        {
            int key = Convert.ToInt32(WebSession.Scalar("insert into users (users_id, users_pw, users_name, users_email, users_active, users_temp_password) values (@p0, @p1, @p0, @p2, 1, @p3); select last_insert_id()",
                login, Md5(Pw), login + "@example.test", temporary));
            WebSession.Scalar("insert into role_users (role_id, user_key) values (@p0, @p1)", role, key);
            return key;
        }

        /// <summary>
        /// BitConverter form of the MD5 of the UTF-8 text: uppercase hex pairs joined by hyphens,
        /// 47 characters for the 16 bytes.
        /// </summary>
        static string Md5(string text) => BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text)));

        /// <summary>
        /// Signs in with Pw and fails the test unless the final address after redirects ends in
        /// /Default.aspx.
        /// </summary>
        static WebSession SignedIn(string login)
        {
            var web = new WebSession();
            Assert.EndsWith("/Default.aspx", web.SignIn(login, Pw).RequestMessage.RequestUri.AbsolutePath);
            return web;
        }

        // Calls a ScriptService method with a JSON body and returns its "d".
        static string Call(WebSession web, string method, string json)
        {
            var response = web.Client.PostAsync("/" + method, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            string body = response.Content.ReadAsStringAsync().Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // A string result arrives as {"d":"..."}: Substring(6, Length - 8) drops the
            // 6-character prefix and the closing quote and brace, and Regex.Unescape undoes
            // backslash escapes. Any other body is returned whole.
            return body.StartsWith("{\"d\":\"") ? Regex.Unescape(body.Substring(6, body.Length - 8)) : body;
        }

        // Chooses a folder in the tree: the script fills hdnSelectedFolder and posts lbSearch.
        void Choose(WebSession web, string url, int folder)
        {
            // Loads the page first, as a browser would, then posts back from it.
            web.Get(url);
            web.PostBack(url, "__EVENTTARGET", P + "lbSearch", P + "hdnSelectedFolder", folder.ToString());
        }

        /// <summary>
        /// Matches the tail of a thumbnail address in the page, e.g. Thumb(2, 57) gives
        /// "thumb=2&amp;id=57'"; the closing quote keeps id 5 from matching id 57.
        /// </summary>
        static string Thumb(int size, int id) => "thumb=" + size + "&id=" + id + "'";

        [Fact]
        public void SignIn_WrongPasswordOnce_ForcedNewPassword_ThenSignOut()
        {
            string login = g.Tag + "t";
            // A temporary password sends this user to NewPassword.aspx after a correct sign-in.
            NewUser(login, 1, true);
            var web = new WebSession();
            web.SignIn(login, "wrong");
            Assert.Contains("Wrong user name or password.", web.Html);
            Assert.EndsWith("/NewPassword.aspx", web.SignIn(login, Pw).RequestMessage.RequestUri.AbsolutePath);
            web.PostBack("/NewPassword.aspx", P + "txtPassword", "New4444", P + "txtPasswordRepeat", "Other444", "__EVENTTARGET", P + "lbSavePassword");
            Assert.Contains("Passwords don't match", web.Html);
            var saved = web.PostBack("/NewPassword.aspx", P + "txtPassword", "New4444", P + "txtPasswordRepeat", "New4444", "__EVENTTARGET", P + "lbSavePassword");
            Assert.EndsWith("/Login.aspx", saved.RequestMessage.RequestUri.AbsolutePath);
            // Saving clears users_temp_password, so the next sign-in with the new password reaches
            // Default.aspx.
            Assert.Equal(0, Convert.ToInt32(WebSession.Scalar("select users_temp_password from users where users_id = @p0", login)));

            Assert.EndsWith("/Default.aspx", web.SignIn(login, "New4444").RequestMessage.RequestUri.AbsolutePath);
            var signedOut = web.PostBack("/Default.aspx", "__EVENTTARGET", "ctl00$lbLogout");
            Assert.EndsWith("/Login.aspx", signedOut.RequestMessage.RequestUri.AbsolutePath);
            // A session that never signed in is sent to the login page with a ReturnUrl; the
            // signed-out one is checked by path only.
            Assert.Contains("Login.aspx?ReturnUrl", new WebSession().Get("/gallery").RequestMessage.RequestUri.PathAndQuery);
            Assert.EndsWith("/Login.aspx", web.Get("/gallery").RequestMessage.RequestUri.AbsolutePath);
        }

        [Fact]
        public void AccessRules_AdminPagesNeedAnAdministrator_ATemporaryPasswordOnlyReachesNewPassword()
        {
            // Users.aspx redirects a signed-in viewer to the login page instead of showing it.
            Assert.Contains("/Login.aspx?ReturnUrl=", SignedIn(g.Viewer).Get("/Users.aspx").RequestMessage.RequestUri.PathAndQuery);
            string login = g.Tag + "p";
            NewUser(login, 1, true);
            var web = new WebSession();
            web.SignIn(login, Pw);
            // Even in role 1, a user with a temporary password is sent to NewPassword.aspx from
            // the gallery.
            Assert.EndsWith("/NewPassword.aspx", web.Get("/gallery").RequestMessage.RequestUri.AbsolutePath);
        }

        [Fact]
        public void SignIn_BySessionIdFromTheSessionsTable()
        {
            string sid = g.Tag + "session";
            // A sessions row tied to the admin's users_key; ?sessionid= with that id signs in a
            // new client, shown by the logout link, while the same id with an extra "x" ends on
            // the login page.
            WebSession.Scalar("insert into sessions (sessionId, start_time, user_key) select @p0, now(), users_key from users where users_id = @p1", sid, g.Admin);
            var web = new WebSession();
            Assert.Equal(HttpStatusCode.OK, web.Get("/?sessionid=" + sid).StatusCode);
            Assert.Contains("ctl00_lbLogout", web.Html);
            Assert.EndsWith("/Login.aspx", new WebSession().Get("/?sessionid=" + sid + "x").RequestMessage.RequestUri.AbsolutePath);

            // A viewer's session signs in without the administration pages.
            WebSession.Scalar("insert into sessions (sessionId, start_time, user_key) select @p0, now(), users_key from users where users_id = @p1", sid + "v", g.Viewer);
            var viewer = new WebSession();
            viewer.Get("/?sessionid=" + sid + "v");
            Assert.Contains("/Login.aspx?ReturnUrl=", viewer.Get("/Users.aspx").RequestMessage.RequestUri.PathAndQuery);
        }

        [Fact]
        public void Gallery_ChoosesAFolder_Subfolders_Thumbs_Search_Rating_Sort_AndPages()
        {
            var web = SignedIn(g.Admin);
            Assert.Contains(g.Tag, Call(web, "FolderTree.asmx/GetSubfolders", "{\"root\":\"root\"}"));
            Choose(web, "/gallery", g.Folder);
            // Only the folder's own eleven images count; the subfolder image's large thumbnail is
            // absent until subfolders are shown.
            Assert.Contains("11 images found", web.Html);
            Assert.Contains(Thumb(2, g.Ids[0]), web.Html);
            Assert.DoesNotContain(Thumb(2, g.SubImage), web.Html);
            web.PostBack("/gallery", "__EVENTTARGET", P + "lbShowSubfolder");
            Assert.Contains("12 images found", web.Html);
            web.PostBack("/gallery", "__EVENTTARGET", P + "lbSmallThumbs");
            Assert.Contains(Thumb(1, g.SubImage), web.Html);
            // The search word exists only on image 2, so one result comes back.
            web.PostBack("/gallery", "__EVENTTARGET", P + "lbSearch", P + "txtGlobalSearch", g.Tag + "zebra");
            Assert.Contains("1 result returned", web.Html);
            Assert.Contains(Thumb(1, g.Ids[1]), web.Html);
            // After clearing the search, rating filter 2 still leaves one result, since image 2 is
            // the only image with a rating above 0.
            web.PostBack("/gallery", "__EVENTTARGET", P + "lbClear", P + "hdnRatingSearch", "2");
            Assert.Contains("1 result returned", web.Html);
            // Subfolders hidden and rating off; sort 3, order 1 and 10 per page must put image 1
            // before image 10 and push image 11 to the second page.
            web.PostBack("/gallery", "__EVENTTARGET", P + "lbHideSubfolder", P + "hdnRatingSearch", "0");
            web.PostBack("/gallery", "__EVENTTARGET", P + "ddlSort", P + "ddlSort", "3");
            web.PostBack("/gallery", "__EVENTTARGET", P + "ddlSortOrder", P + "ddlSortOrder", "1");
            web.PostBack("/gallery", "__EVENTTARGET", P + "ddlResultsPerPage", P + "ddlResultsPerPage", "10");
            Assert.True(web.Html.IndexOf(Thumb(1, g.Ids[0])) < web.Html.IndexOf(Thumb(1, g.Ids[9])));
            Assert.DoesNotContain(Thumb(1, g.Ids[10]), web.Html);
            // Page link 2 shows image 11 and no longer image 1.
            web.PostBack("/gallery", "__EVENTTARGET", P + "pgnSearchResults$lnk2");
            Assert.Contains(Thumb(1, g.Ids[10]), web.Html);
            Assert.DoesNotContain(Thumb(1, g.Ids[0]), web.Html);
        }

        [Fact]
        public void Views_MapTimelineWallCurveAndBackground_ByTheirRoutes()
        {
            var web = SignedIn(g.Admin);
            Choose(web, "/map", g.Folder);
            // Image 1 is the only one with coordinates, so it is the first entry of the locations
            // array.
            Assert.Contains("var locations = [{\"id\":" + g.Ids[0] + ",\"lat\":48.8584,\"long\":2.2945", web.Html);
            Choose(web, "/timeline", g.Folder);
            // The timeline writes the date taken as comma-separated parts without zero padding.
            Assert.Contains("\"startDate\":\"2020,5,1, 10,20,30\"", web.Html);
            foreach (var view in new[] { "wall", "curve" })
            {
                Choose(web, "/" + view, g.Folder);
                // Reads the /files/flash_ folder from the page; its index.html must carry the
                // title wall, or carousel for the curve view, and its images.xml a gallery
                // element.
                string flash = Regex.Match(web.Html, "src=\"(/files/flash_[^\"]+)/index.html\"").Groups[1].Value;
                Assert.Contains("<title>" + (view == "wall" ? "wall" : "carousel"), web.Client.GetStringAsync(flash + "/index.html").Result);
                Assert.Contains("<gallery", web.Client.GetStringAsync(flash + "/xml/images.xml").Result);
            }
            Choose(web, "/background", g.Folder);
            Assert.Contains("var imageIds = [", web.Html);
            Assert.Contains("/Background/Images", web.Html);
        }

        [Fact]
        public void Download_ButtonAndDownloadPage_WithAndWithoutFolderPermission()
        {
            var web = SignedIn(g.Admin);
            Choose(web, "/", g.Folder);
            // The download postback names the image in dwnldButtonId and returns the file under
            // its stored name with the full JPEG length.
            var file = web.PostBack("/", "__EVENTTARGET", P + "lbDownloadFile", P + "dwnldButtonId", g.Ids[0].ToString());
            Assert.Equal(g.Tag + "_01.jpg", file.Content.Headers.ContentDisposition.FileName.Trim('"'));
            Assert.Equal(Jpeg.Length, file.Content.Headers.ContentLength);
            // Both thumbnail sizes, preview, SI and the plain id each return a JPEG for image 1.
            foreach (var query in new[] { "thumb=1&id=", "thumb=2&id=", "preview=1&id=", "SI=1&id=", "id=" })
                Assert.Equal("image/jpeg", web.Get("/Download.aspx?" + query + g.Ids[0]).Content.Headers.ContentType.MediaType);
            // An id that doesn't exist with SI=1 returns a file named error_download_SI.gif.
            Assert.Equal("error_download_SI.gif", web.Get("/Download.aspx?SI=1&id=999999999").Content.Headers.ContentDisposition.FileName.Trim('"'));
            // With no large thumbnail stored, thumb=2 returns a PNG; no other test uses image 5.
            WebSession.Scalar("update imagethumbs set large_thumb = null where img_id = @p0", g.Ids[4]);
            Assert.Equal("image/png", web.Get("/Download.aspx?thumb=2&id=" + g.Ids[4]).Content.Headers.ContentType.MediaType);

            var viewer = SignedIn(g.Viewer);
            Assert.Equal(HttpStatusCode.OK, viewer.Get("/Download.aspx?preview=1&id=" + g.Ids[0]).StatusCode);
            Assert.Equal(HttpStatusCode.OK, viewer.Get("/Download.aspx?thumb=1&id=" + g.Ids[0]).StatusCode);
            // The viewer's view and preview rights cover previews and thumbnails, but a full
            // download is 403 with the Unauthorized page, both here and through the postback
            // below.
            Assert.Equal(HttpStatusCode.Forbidden, viewer.Get("/Download.aspx?id=" + g.Ids[0]).StatusCode);
            Assert.Contains("<h1>Unauthorized</h1>", viewer.Html);
            Choose(viewer, "/", g.Folder);
            Assert.Equal(HttpStatusCode.Forbidden, viewer.PostBack("/", "__EVENTTARGET", P + "lbDownloadFile", P + "dwnldButtonId", g.Ids[0].ToString()).StatusCode);
        }

        [Fact]
        public void Services_FolderTreeAndThumbnails()
        {
            var web = SignedIn(g.Admin);
            // The subfolder already exists, so AddFolder returns this message instead of "ok".
            Assert.Equal("Folder with this name already exists at this level.", Call(web, "FolderTree.asmx/AddFolder", "{\"parent\":\"" + g.Folder + "\",\"name\":\"" + g.SubName + "\"}"));
            Assert.Contains("\"Name\":\"" + g.SubName + "\"", Call(web, "FolderTree.asmx/GetSubfolders", "{\"root\":\"" + g.Folder + "\"}"));
            // The small thumbnail is served as /files/<id>.jpg and the large one as
            // /files/l<id>.jpg; the served file has the JPEG's length.
            string small = Call(web, "Thumbnails.asmx/GetSmallThumbnail", "{\"id\":\"" + g.Ids[2] + "\"}");
            Assert.Equal("/files/" + g.Ids[2] + ".jpg", small);
            Assert.Equal(Jpeg.Length, web.Client.GetByteArrayAsync(small).Result.Length);
            Assert.Equal("/files/l" + g.Ids[2] + ".jpg", Call(web, "Thumbnails.asmx/GetLargeThumbnail", "{\"id\":\"" + g.Ids[2] + "\"}"));
            string data = Convert.ToBase64String(Jpeg);
            // Change goes by the declared type: text/plain is refused even with JPEG data, and
            // image/jpeg succeeds for the admin. The viewer, with only view and preview rights,
            // gets the permission message.
            Assert.Equal("Received file is not of any known image type.", Call(web, "Thumbnails.asmx/Change", "{\"id\":\"" + g.Ids[2] + "\",\"type\":\"text/plain\",\"data\":\"" + data + "\"}"));
            Assert.Equal("success", Call(web, "Thumbnails.asmx/Change", "{\"id\":\"" + g.Ids[2] + "\",\"type\":\"image/jpeg\",\"data\":\"" + data + "\"}"));
            Assert.Equal("You have no permission for this action in current folder.", Call(SignedIn(g.Viewer), "Thumbnails.asmx/Change", "{\"id\":\"" + g.Ids[2] + "\",\"type\":\"image/jpeg\",\"data\":\"" + data + "\"}"));

            // A user of a role without rights in the folder gets no thumbnails.
            int role = Convert.ToInt32(WebSession.Scalar("insert into roles (role_name, role_type, is_default) values (@p0, 'U', 0); select last_insert_id()", g.Tag + "n"));
            // This role is granted no permissions, so both thumbnail calls return an empty string.
            NewUser(g.Tag + "n", role, false);
            var other = SignedIn(g.Tag + "n");
            Assert.Equal("", Call(other, "Thumbnails.asmx/GetSmallThumbnail", "{\"id\":\"" + g.Ids[2] + "\"}"));
            Assert.Equal("", Call(other, "Thumbnails.asmx/GetLargeThumbnail", "{\"id\":\"" + g.Ids[2] + "\"}"));
        }

        [Fact]
        public void NotFoundPage_AndVersionInfo()
        {
            var web = SignedIn(g.Admin);
            // An empty id answers 404 with the not-found page; the error page itself also answers
            // 404, even without a sign-in.
            Assert.Equal(HttpStatusCode.NotFound, web.Get("/Download.aspx?id=").StatusCode);
            Assert.Contains("<h1>Page not found</h1>", web.Html);
            Assert.Equal(HttpStatusCode.NotFound, new WebSession().Get("/errors/Error404.aspx").StatusCode);
            web.Get("/");
            // The footer shows the highest pgm_version in appinfo.
            Assert.Contains("LorroRia ver.: " + WebSession.Scalar("select max(pgm_version) from appinfo"), web.Html);
            Assert.Contains("Database schema ver.: ", web.Html);
        }
    }
}
