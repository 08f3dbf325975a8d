// Stand-in for the Ixlelin page runtime: a small HttpListener host. For each request of UID02118A.aspx it builds
// an HttpContext from the query and the posted form, and runs OnInit, Process and Render of a new UID02118AUI.
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.UI;
using Ixlelin.Framework.Util;
using Ixlelin.UserPanel;
using Mono.Data.Sqlite;

namespace Ixlelin.Host
{
    public static class Program
    {
        public static void Main()
        {
            string Url = ConfigurationManager.AppSettings["Url"];
            if (!File.Exists(ZZGeneral.DbName())) CreateDatabase(ZZGeneral.DbName());
            HttpListener Listener = new HttpListener();
            Listener.Prefixes.Add(Url);
            Listener.Start();
            Console.WriteLine("UID02118A: " + Url + "UID02118A.aspx?ZZLiveBlock=LB-ADMIN");
            while (true)
            {
                HttpListenerContext Context = Listener.GetContext();
                string Body = new StreamReader(Context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                bool Found = Context.Request.Url.AbsolutePath.EndsWith("/UID02118A.aspx", StringComparison.OrdinalIgnoreCase);
                byte[] Html = Encoding.UTF8.GetBytes(Found ? Page(Context.Request.Url.ToString(), Body) : "Not found");
                Context.Response.StatusCode = Found ? 200 : 404;
                Context.Response.ContentType = "text/html; charset=utf-8";
                Context.Response.OutputStream.Write(Html, 0, Html.Length);
                Context.Response.Close();
            }
        }

        /// <summary>Creates the database from the SQL scripts beside the program: the framework's, then the module's.</summary>
        public static void CreateDatabase(string DbName)
        {
            using (SqliteConnection Connection = new SqliteConnection("Data Source=" + DbName))
            {
                Connection.Open();
                foreach (string Script in new[] { "framework.sql", "UID02118A.sql" })
                {
                    using (SqliteCommand Command = Connection.CreateCommand())
                    {
                        Command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", Script));
                        Command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>The page for one request: the URL's query and the posted form body, joined with '&amp;'.</summary>
        public static string Page(string Url, string Body)
        {
            Uri Address = new Uri(Url);
            string Query = string.Join("&", new[] { Address.Query.TrimStart('?'), Body }.Where(s => s != ""));
            StringWriter Writer = new StringWriter();
            HttpContext Context = new HttpContext(new HttpRequest("", Address.GetLeftPart(UriPartial.Path), Query), new HttpResponse(Writer));
            HttpContext.Current = Context;
            UID02118AUI Action = new UID02118AUI();
            Action.OnInit(Context);
            Action.Process();
            Action.Render(new HtmlTextWriter(Writer));
            return Writer.ToString();
        }
    }
}
