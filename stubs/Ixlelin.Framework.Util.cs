// Stand-in for Ixlelin.Framework.Util, the maker's helpers, which no registry serves.
using System;
using System.Configuration;
using System.Text;
using System.Web;
using Dot.StreamObject;
using Ixlelin.Framework.Business;

namespace Ixlelin.Framework.Util
{
    public static class Util
    {
        public static bool IsNullOrEmpty(string Value) { return string.IsNullOrEmpty(Value); }
    }

    public class XConvert : BLogic
    {
        public string ToString(string Value) { return Value ?? ""; }
        public string ToDateTimeString(DateTime Value) { return Value == DateTime.MinValue ? "" : Value.ToString("yyyy-MM-dd HH:mm:ss"); }
    }

    /// <summary>Splits "a|b" on Separator, Base64-decodes each part when asked, and reads "name=value" (Separatorb).</summary>
    public class Spliter
    {
        private string Source;
        private VContexts Values = new VContexts();
        public Spliter(string Source) { this.Source = Source ?? ""; }
        public char Separator { get; set; } = '|';
        public char Separatorb { get; set; } = '=';
        public bool DecodeBase64 { get; set; }
        public void Split()
        {
            foreach (string Part in Source.Split(Separator))
            {
                string Pair = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(Part)) : Part;
                int i = Pair.IndexOf(Separatorb);
                if (i > 0) Values[Pair.Substring(0, i)] = Pair.Substring(i + 1);
            }
        }
        public string this[string Name] { get { return Values[Name]; } }
    }

    public static class ZZGeneral
    {
        public static string Base64Encoder(string Value) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(Value)); }
        public static string XRequest(string Name) { return HttpContext.Current?.Request[Name] ?? ""; }
        /// <summary>appSettings DbName of the program's config file (System.Web's own config system does not read it under Mono).</summary>
        public static string DbName()
        {
            return ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["DbName"]?.Value ?? "";
        }
    }
}
