using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using DBScript;

namespace Tests.Web
{
    /// <summary>A browser on the site that test.sh started: cookies kept, redirects not followed.</summary>
    public class Site
    {
        public static readonly string Url = Environment.GetEnvironmentVariable("EBLOG_URL") ?? "http://127.0.0.1:8090";
        public static readonly string Root = Environment.GetEnvironmentVariable("EBLOG_SITE");
        readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
        public HttpResponseMessage Last;

        public string Location { get { return Last.Headers.Location == null ? null : Last.Headers.Location.ToString(); } }

        public string Get(string path)
        {
            Last = http.GetAsync(Url + path).Result;
            return Last.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Posts name/value pairs as a plain form.</summary>
        public string Post(string path, params string[] fields)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < fields.Length; i += 2) pairs.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            Last = http.PostAsync(Url + path, new FormUrlEncodedContent(pairs)).Result;
            return Last.Content.ReadAsStringAsync().Result;
        }

        /// <summary>GETs the page, then posts its form back with its hidden fields and the given ones.</summary>
        public string PostBack(string path, params string[] fields)
        {
            var all = new List<string>();
            foreach (Match m in Regex.Matches(Get(path), "name=\"(__[A-Z]+)\" id=\"__[A-Z]+\" value=\"([^\"]*)\""))
            {
                all.Add(m.Groups[1].Value);
                all.Add(WebUtility.HtmlDecode(m.Groups[2].Value));
            }
            all.AddRange(fields);
            return Post(path, all.ToArray());
        }

        public Site LogIn()
        {
            PostBack("/Admin/Login.aspx", "admin_username", "admin", "admin_password", "admin123", "admin_safecode", "eblogkey", "btnLogin", "x");
            return this;
        }

        /// <summary>First column of the first row, read from the site's database.</summary>
        public static string Scalar(string sql)
        {
            return Convert.ToString(new SQLiteHelper("Data Source=" + Root + "/App_Data/eblog.db").ExecuteQueryScalar(sql));
        }
    }
}
