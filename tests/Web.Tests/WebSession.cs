/*
 * Acts as a minimal browser for the running app: one HttpClient with a cookie container carries
 * the sign-in cookie across requests, and Html holds the body of the last page read. Get and
 * PostBack refresh Html, and PostBack rebuilds a WebForms post from it, so a page must be fetched
 * before it is posted back. Scalar runs SQL directly against the app's database for seeding and
 * checks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

namespace Web.Tests
{
    // A browser for the running app (start-web.sh lorroria_web): keeps the cookies and posts pages back with their hidden fields.
    public class WebSession
    {
        public const string Root = "http://127.0.0.1:8080";
        public const string Db = "Server=127.0.0.1;Database=lorroria_web;User ID=lorroria;Password=lorroria;SslMode=None";
        public readonly HttpClient Client;
        /// <summary>
        /// Body of the last response read by Get or PostBack, or assigned by a caller.
        /// </summary>
        public string Html;

        public WebSession()
        {
            // Relative URLs resolve against Root, and the cookie container keeps the sign-in
            // across calls.
            Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new System.Uri(Root) };
        }

        public HttpResponseMessage Get(string url)
        {
            var response = Client.GetAsync(url).Result;
            // Html is replaced even when the status is an error.
            Html = response.Content.ReadAsStringAsync().Result;
            return response;
        }

        // Posts the page last read back to url with its hidden fields, its text inputs' values and the given fields.
        public HttpResponseMessage PostBack(string url, params string[] nameValues)
        {
            var fields = new Dictionary<string, string>();
            // Only input tags typed hidden or text are scraped; name and value are matched
            // separately inside the tag, so their order does not matter.
            foreach (Match m in Regex.Matches(Html, "<input[^>]*type=\"(hidden|text)\"[^>]*>"))
            {
                var name = Regex.Match(m.Value, "name=\"([^\"]+)\"");
                if (name.Success)
                    fields[name.Groups[1].Value] = WebUtility.HtmlDecode(Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value);
            }
            // nameValues is read as name, value pairs that override scraped fields; an odd count
            // throws on the missing last value.
            for (int i = 0; i < nameValues.Length; i += 2)
                fields[nameValues[i]] = nameValues[i + 1];
            var response = Client.PostAsync(url, new FormUrlEncodedContent(fields)).Result;
            Html = response.Content.ReadAsStringAsync().Result;
            return response;
        }

        // Signs in on Login.aspx; returns the page it lands on.
        public HttpResponseMessage SignIn(string user, string password)
        {
            // The GET loads the page whose hidden state fields PostBack replays.
            Get("/Login.aspx");
            // The button's name and value tell WebForms which control posted the form.
            return PostBack("/Login.aspx", "ctl00$contentPlaceHolder$lgnForm$UserName", user, "ctl00$contentPlaceHolder$lgnForm$Password", password,
                "ctl00$contentPlaceHolder$lgnForm$LoginButton", "Log In");
        }

        public static object Scalar(string sql, params object[] values)
        {
            // A fresh connection per call, closed by the using block.
            using (var connection = new MySqlConnection(Db))
            {
                connection.Open();
                var command = new MySqlCommand(sql, connection);
                // Values bind to @p0, @p1 and so on by position, which is how the SQL refers to
                // them.
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                // Returns the first column of the first row returned, or null when no rows come
                // back.
                return command.ExecuteScalar();
            }
        }
    }
}
