/*
 * Drives screen UID02118A the way the page host does, through Program.Page, against a database
 * rebuilt by Reset at the start of each fact. Open requests the page for a live block. Press finds
 * a button by its caption, gathers its form's inputs and selected options, overrides some fields
 * and posts them to the button's formaction, with the button's value as ZZEventArgs. Value and
 * Table read results back from the HTML and the tables. Search skips the page and calls UID02118AM
 * directly. Parallel runs are disabled because every fact deletes and rebuilds the one file named
 * by the DbName setting.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Ixlelin.Host;
using Ixlelin.UserPanel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UID02118A.Tests
{
    /// <summary>The screen's jobs, run as the page host runs them: a page is requested, a button pressed with the form's fields.</summary>
    public class UID02118ATests
    {
        /// <summary>
        /// Three seed projects stamped by SEED with code HQ: "bridge" matches P001 and P003 and
        /// "tunnel" matches only P002, which the lookup and search facts rely on.
        /// </summary>
        private const string PROJECTS = "INSERT INTO PROJTBM (PROJ_NO, PROJ_NAME01, ZADD_DATE, ZADD_USER, ZSECURITY_CODE1) VALUES "
            + "('P001', 'Harbour bridge', '2026-01-02 03:04:05', 'SEED', 'HQ'), ('P002', 'City tunnel', '2026-01-02 03:04:05', 'SEED', 'HQ'), "
            + "('P003', 'River bridge', '2026-01-02 03:04:05', 'SEED', 'HQ');";

        /// <summary>
        /// An empty Sql leaves only the schema from Program.CreateDatabase; facts append their own
        /// INSERT statements to PROJECTS to seed settings, defaults or custom fields.
        /// </summary>
        private static void Reset(string Sql = PROJECTS)
        {
            // File.Delete does nothing when the file does not exist, so the first run needs no
            // existing database.
            File.Delete(ZZGeneral.DbName());
            Program.CreateDatabase(ZZGeneral.DbName());
            if (Sql != "") Rows(Sql);
        }

        private static List<VContexts> Rows(string Sql)
        {
            // Each call gets its own StreamContext, disposed once the rows are returned; seed
            // inserts go through here too.
            using (StreamContext Trans = new StreamContext(ZZGeneral.DbName())) return Trans.Query(Sql);
        }

        private static string Open(string ZZLiveBlock = "LB-ADMIN", string Query = "")
        {
            // Query is appended as is, so it must begin with "&"; the empty body is what Press
            // replaces with posted fields.
            return Program.Page("http://127.0.0.1:8118/UID02118A.aspx?ZZLiveBlock=" + ZZLiveBlock + Query, "");
        }

        /// <summary>Presses the button shown as Caption: posts its form's fields (some changed) to its formaction.</summary>
        private static string Press(string Html, string Caption, params string[] Fields)
        {
            // Matches value, formaction, '>', the escaped caption, then '<'. A caption may carry
            // markup: "›</button></td><td>P003" selects the › button whose row's next cell is
            // P003.
            Match Button = Regex.Match(Html, "value=\"([^\"]*)\" formaction=\"([^\"]*)\">" + Regex.Escape(Caption) + "<");
            Assert.True(Button.Success, Caption);
            // The enclosing form runs from the last "<form" before the button to the first
            // "</form>" after it.
            int Start = Html.LastIndexOf("<form", Button.Index);
            string Form = Html.Substring(Start, Html.IndexOf("</form>", Button.Index) - Start);
            Dictionary<string, string> Values = new Dictionary<string, string>();
            // Only inputs whose name attribute comes before their value attribute are collected;
            // values are HTML-decoded because the page encodes them.
            foreach (Match m in Regex.Matches(Form, "<input [^>]*name=\"([^\"]*)\" value=\"([^\"]*)\"")) Values[m.Groups[1].Value] = D(m.Groups[2].Value);
            // The lazy match takes the first option marked selected after each select tag.
            foreach (Match m in Regex.Matches(Form, "<select name=\"([^\"]*)\">.*?<option value=\"([^\"]*)\" selected")) Values[m.Groups[1].Value] = D(m.Groups[2].Value);
            // Fields are name, value pairs that replace or add to what the form held.
            for (int i = 0; i < Fields.Length; i += 2) Values[Fields[i]] = Fields[i + 1];
            // Set last, so the pressed button's value wins over any field of the same name.
            Values["ZZEventArgs"] = D(Button.Groups[1].Value);
            string Body = string.Join("&", Values.Select(v => HttpUtility.UrlEncode(v.Key) + "=" + HttpUtility.UrlEncode(v.Value)));
            // formaction is relative and HTML-encoded in the page, so it is decoded before joining
            // it to the host.
            return Program.Page("http://127.0.0.1:8118/" + D(Button.Groups[2].Value), Body);
        }

        private static string D(string Text) { return HttpUtility.HtmlDecode(Text); }

        private static string Value(string Html, string Name)
        {
            // Only the first field with that name counts; when none matches, the failed group's
            // Value is "", so a missing field reads as empty.
            return D(Regex.Match(Html, "name=\"" + Regex.Escape(Name) + "\" value=\"([^\"]*)\"").Groups[1].Value);
        }

        private static string ProjectNo(string Html) { return Value(Html, "Txt_PROJTBM_PROJ_NO"); }

        /// <summary>
        /// With the seed rows this gives "P001=Harbour bridge;P002=City tunnel;P003=River bridge",
        /// compared before and after refused changes.
        /// </summary>
        private static string Table() { return string.Join(";", Rows("SELECT PROJ_NO, PROJ_NAME01 FROM PROJTBM ORDER BY PROJ_NO").Select(r => r["PROJ_NO"] + "=" + r["PROJ_NAME01"])); }

        [Fact]
        public void OpenShowsCaptionsToolbarLookupAndTheFirstProject()
        {
            Reset();
            string Html = Open();
            Assert.Contains(">Project No.</label>", Html);
            Assert.Contains(">Project Name</label>", Html);
            Assert.Contains(">First</button>", Html);
            Assert.Contains("name=\"ZZLookup\"", Html);
            Assert.Equal("P001", ProjectNo(Html));
            Assert.Equal("Harbour bridge", Value(Html, "Txt_PROJTBM_PROJ_NAME01"));

            // With no rows the captions still render but the key field is empty.
            Reset("");
            Html = Open();
            Assert.Contains(">Project No.</label>", Html);
            Assert.Equal("", ProjectNo(Html));
        }

        [Fact]
        public void BrowseFirstNextPrevLastCancelAndTheEndsOfData()
        {
            Reset();
            string Html = Press(Open(), "First");
            Assert.Equal("P001", ProjectNo(Html));
            Assert.Contains("id=\"Txt_PROJTBM_UZADD_USER\">SEED<", Html);
            Assert.Contains("id=\"Txt_PROJTBM_UZADD_DATE\">2026-01-02 03:04:05<", Html);
            Html = Press(Html, "Next");
            Assert.Equal("P002", ProjectNo(Html));
            Assert.Equal("City tunnel", Value(Html, "Txt_PROJTBM_PROJ_NAME01"));
            Assert.Equal("P001", ProjectNo(Press(Html, "Prev")));
            Html = Press(Html, "Last");
            Assert.Equal("P003", ProjectNo(Html));
            // Next past the last row reports DataEOF and keeps P003 shown; Prev before the first
            // reports DataBOF.
            Html = Press(Html, "Next");
            Assert.Contains("PROJ_NO: DataEOF", Html);
            Assert.Equal("P003", ProjectNo(Html));
            Html = Press(Press(Html, "First"), "Prev");
            Assert.Contains("PROJ_NO: DataBOF", Html);
            Assert.Equal("P001", ProjectNo(Html));
            Assert.Equal("P001", ProjectNo(Press(Press(Html, "Last"), "Cancel")));

            // First on an empty table reports DataBlank.
            Reset("");
            Assert.Contains("PROJ_NO: DataBlank", Press(Open(), "First"));
        }

        [Fact]
        public void OrderSettingTurnsBrowsingRoundAndTheLinkOpensItsProject()
        {
            // ZZOrderByAsc set to NO turns browsing round: First gives P003, Next P002. The
            // lnk_PROJTBM_PROJ_NO parameter opens P002 directly.
            Reset(PROJECTS + "INSERT INTO ZZSETTING VALUES ('ZZOrderByAsc', 'NO');");
            string Html = Press(Open(), "First");
            Assert.Equal("P003", ProjectNo(Html));
            Assert.Equal("P002", ProjectNo(Press(Html, "Next")));
            Assert.Equal("P002", ProjectNo(Open("LB-ADMIN", "&lnk_PROJTBM_PROJ_NO=P002")));
        }

        [Fact]
        public void AddNewStoresTheProjectWithAuditAndSecurity()
        {
            Reset();
            string Form = Press(Open(), "New");
            Assert.Equal("", ProjectNo(Form));
            // In New mode the key field is editable; compare the readonly key asserted in Edit
            // mode.
            Assert.DoesNotContain("name=\"Txt_PROJTBM_PROJ_NO\" value=\"\" maxlength=\"18\" readonly", Form);
            string Html = Press(Form, "Save", "Txt_PROJTBM_PROJ_NO", "P010", "Txt_PROJTBM_PROJ_NAME01", "Dam");
            Assert.Contains("<ul class=\"exceptions\"></ul>", Html);
            Assert.Equal("P010", ProjectNo(Html));
            Assert.Contains("id=\"Txt_PROJTBM_UZADD_USER\">ADMIN<", Html);
            VContexts Row = Rows("SELECT * FROM PROJTBM WHERE PROJ_NO = 'P010'").Single();
            Assert.Equal("Dam", Row["PROJ_NAME01"]);
            Assert.Equal("ADMIN", Row["ZADD_USER"]);
            Assert.NotEqual("", Row["ZADD_DATE"]);
            // The security codes and right come from the ADMIN session, giving "HQ TW IT 50".
            Assert.Equal("HQ TW IT 50", Row["ZSECURITY_CODE1"] + " " + Row["ZSECURITY_CODE2"] + " " + Row["ZSECURITY_CODE3"] + " " + Row["ZSECURITY_RIGHT"]);
        }

        [Fact]
        public void AddNewRefusesAMissingFieldAndAnExistingNumber()
        {
            Reset();
            string Before = Table();
            string Form = Press(Open(), "New");
            // Each save posts the same New form. A blank name gives DataMiss, a key of one space
            // also counts as missing, and the existing P002 gives DataExist.
            Assert.Contains("PROJ_NAME01: DataMiss", Press(Form, "Save", "Txt_PROJTBM_PROJ_NO", "P011", "Txt_PROJTBM_PROJ_NAME01", ""));
            Assert.Contains("PROJ_NO: DataMiss", Press(Form, "Save", "Txt_PROJTBM_PROJ_NO", " ", "Txt_PROJTBM_PROJ_NAME01", "Dam"));
            Assert.Contains("PROJ_NO: DataExist P002", Press(Form, "Save", "Txt_PROJTBM_PROJ_NO", "P002", "Txt_PROJTBM_PROJ_NAME01", "Dam"));
            Assert.Equal(Before, Table());
        }

        [Fact]
        public void EditStoresTheNameWithTheChange()
        {
            Reset();
            string Form = Press(Press(Open(), "Next"), "Edit");
            Assert.Equal("P002", ProjectNo(Form));
            Assert.Contains("name=\"Txt_PROJTBM_PROJ_NO\" value=\"P002\" maxlength=\"18\" readonly", Form);
            // Only the name is overridden; the readonly key is posted as rendered.
            string Html = Press(Form, "Save", "Txt_PROJTBM_PROJ_NAME01", "Metro tunnel");
            Assert.Equal("Metro tunnel", Value(Html, "Txt_PROJTBM_PROJ_NAME01"));
            VContexts Row = Rows("SELECT * FROM PROJTBM WHERE PROJ_NO = 'P002'").Single();
            // ZCHG_USER becomes ADMIN while ZADD_USER keeps SEED.
            Assert.Equal("Metro tunnel ADMIN SEED", Row["PROJ_NAME01"] + " " + Row["ZCHG_USER"] + " " + Row["ZADD_USER"]);
            Assert.Contains("id=\"Txt_PROJTBM_UZCHG_USER\">ADMIN<", Html);
        }

        [Fact]
        public void DeleteRemovesTheProjectAndShowsTheNext()
        {
            Reset();
            // Deleting P002 leaves the page on P003.
            string Html = Press(Press(Open(), "Next"), "Delete");
            Assert.Equal("P001=Harbour bridge;P003=River bridge", Table());
            Assert.Equal("P003", ProjectNo(Html));
        }

        [Fact]
        public void NewFillsTheDefaults()
        {
            // A ZZDEFAULT row for this screen and PROJ_NAME01 fills the New form; the key gets no
            // default.
            Reset(PROJECTS + "INSERT INTO ZZDEFAULT VALUES ('UID02118A', 'PROJ_NAME01', 'New project');");
            string Html = Press(Open(), "New");
            Assert.Equal("New project", Value(Html, "Txt_PROJTBM_PROJ_NAME01"));
            Assert.Equal("", ProjectNo(Html));
        }

        [Fact]
        public void RightsRefuseWhatTheLogonDoesNotHold()
        {
            Reset();
            string Before = Table();
            // LB-GUEST can view P001 but not the audit fields, and each of New, Edit and Delete is
            // refused with its Not…Right exception, leaving the table unchanged.
            string Html = Open("LB-GUEST");
            Assert.Equal("P001", ProjectNo(Html));
            Assert.DoesNotContain("Txt_PROJTBM_UZADD_USER", Html);
            Assert.Contains("UID02118A: NotAddnewRight", Press(Press(Html, "New"), "Save", "Txt_PROJTBM_PROJ_NO", "P012", "Txt_PROJTBM_PROJ_NAME01", "Dam"));
            Assert.Contains("UID02118A: NotUpdateRight", Press(Press(Html, "Edit"), "Save", "Txt_PROJTBM_PROJ_NAME01", "Renamed"));
            Assert.Contains("UID02118A: NotDeleteRight", Press(Html, "Delete"));
            Assert.Equal(Before, Table());

            // LB-NOBODY lacks access, so First shows NotAccessRight and no project.
            Html = Press(Open("LB-NOBODY"), "First");
            Assert.Contains("UID02118A: NotAccessRight", Html);
            Assert.Equal("", ProjectNo(Html));
        }

        [Fact]
        public void LookupFindsByAnyColumnNarrowsTheGridAndReturnsToTheTab()
        {
            Reset();
            // With any-column lookup, "tunnel" matches only P002; the grid is narrowed to it and
            // marks it as the current row.
            string Html = Press(Open(), "Lookup", "ZZLookup", "tunnel");
            Assert.Equal("P002", ProjectNo(Html));
            Assert.Contains("<td>P002</td><td>City tunnel</td>", Html);
            Assert.DoesNotContain("<td>P001</td>", Html);
            Assert.Contains("<tr class=\"current\">", Html);

            Html = Press(Html, "Edit");
            Assert.Equal("P002", ProjectNo(Html));
            // The lookup text survives the Edit round trip in ZZLookup.
            Assert.Equal("tunnel", Value(Html, "ZZLookup"));

            // A lookup matching nothing shows P001 with its name.
            Html = Press(Press(Html, "Cancel"), "Lookup", "ZZLookup", "nowhere");
            Assert.Equal("P001", ProjectNo(Html));
            Assert.Equal("Harbour bridge", Value(Html, "Txt_PROJTBM_PROJ_NAME01"));
        }

        [Fact]
        public void LookupSearchesTheChosenColumnOnly()
        {
            // ZZLOOKUP_ANY_COLUMN set to NO adds the Txt_Quick_Field column choice. "River" in
            // PROJ_NAME01 finds P003; in PROJ_NO it finds nothing, so P001 shows and P003 is
            // absent from the grid.
            Reset(PROJECTS + "INSERT INTO ZZSETTING VALUES ('ZZLOOKUP_ANY_COLUMN', 'NO');");
            string Html = Open();
            Assert.Contains("<option value=\"PROJTBM.PROJ_NAME01\">Project Name</option>", Html);
            Assert.Equal("P003", ProjectNo(Press(Html, "Lookup", "Txt_Quick_Field", "PROJTBM.PROJ_NAME01", "ZZLookup", "River")));
            Html = Press(Html, "Lookup", "Txt_Quick_Field", "PROJTBM.PROJ_NO", "ZZLookup", "River");
            Assert.Equal("P001", ProjectNo(Html));
            Assert.DoesNotContain("<td>P003</td>", Html);
        }

        [Fact]
        public void PickingAGridRowShowsItsProject()
        {
            Reset();
            string Html = Press(Open(), "›</button></td><td>P003");
            Assert.Equal("P003", ProjectNo(Html));
            // Grid rows carry buttons valued RETRIEVE:PICKUP, and the row marked current is the
            // picked P003.
            Assert.Contains("<tr class=\"current\"><td><button type=\"submit\" name=\"ZZEventArgs\" value=\"RETRIEVE:PICKUP\"", Html);
            Assert.Contains("\">›</button></td><td>P003</td>", Html.Substring(Html.IndexOf("class=\"current\"")));
        }

        [Fact]
        public void CustomFieldsAppearOnTheForm()
        {
            // Custom field types C, D, L and N are expected to render as text, date, checkbox and
            // number inputs.
            Reset(PROJECTS + "INSERT INTO ZZCDF (UID_CODE, CDF_CODE, CDF_TP_CODE, CDF_NAME01, CDF_LENGTH, STATUS_CODE, ORDINAL) VALUES "
                + "('UID02118A', 'SITE', 'C', 'Site', 20, 'ADDNEW,UPDATE', 104000), ('UID02118A', 'START', 'D', 'Start date', 10, 'ADDNEW,UPDATE', 105000), "
                + "('UID02118A', 'DONE', 'L', 'Done', 1, 'ADDNEW,UPDATE', 106000), ('UID02118A', 'BUDGET', 'N', 'Budget', 12, 'ADDNEW,UPDATE', 107000);");
            string Html = Open();
            Assert.Contains(">Site</label></th><td><input type=\"text\" id=\"Txt_CDF_SITE\"", Html);
            Assert.Contains(">Start date</label></th><td><input type=\"date\" id=\"Txt_CDF_START\"", Html);
            Assert.Contains(">Done</label></th><td><input type=\"checkbox\" id=\"Txt_CDF_DONE\"", Html);
            Assert.Contains(">Budget</label></th><td><input type=\"number\" id=\"Txt_CDF_BUDGET\"", Html);
        }

        private static UID02118AE Search(string ZZLiveBlock, string LOGON_ID, params string[] Filters)
        {
            // The logic runs on its own connection; Initialize is called before Search, and
            // Filters are name, value pairs copied into Args.Data.
            using (StreamContext Trans = new StreamContext(ZZGeneral.DbName()))
            {
                UID02118AM Logic = new UID02118AM { Trans = Trans, ZZLiveBlock = ZZLiveBlock, ZZLOGON_ID = LOGON_ID };
                Logic.Initialize();
                XEventArgs Args = new XEventArgs { Top = 20 };
                for (int i = 0; i < Filters.Length; i += 2) Args.Data[Filters[i]] = Filters[i + 1];
                return Logic.Search(Args, new UID02118AE());
            }
        }

        [Fact]
        public void SearchListsTheFilteredProjectsWithTheirKeys()
        {
            // Nine more rows bring the table to twelve, under Top of 20, so an unfiltered ADMIN
            // search returns all 12.
            Reset(PROJECTS + "INSERT INTO PROJTBM (PROJ_NO, PROJ_NAME01) VALUES ('P004', 'Dam'), ('P005', 'Dam'), ('P006', 'Dam'), ('P007', 'Dam'), "
                + "('P008', 'Dam'), ('P009', 'Dam'), ('P010', 'Dam'), ('P011', 'Dam'), ('P012', 'Dam');");
            // T1 names the column and V1 the value; "bridge" in PROJ_NAME01 gives P001 and P003
            // for GUEST.
            UID02118AE Result = Search("LB-GUEST", "GUEST", "T1", "PROJTBM.PROJ_NAME01", "V1", "bridge");
            Assert.Empty(Result.Exceptions);
            Assert.Equal(new[] { "P001 Harbour bridge", "P003 River bridge" }, Result.Wxf.Rows.Select(r => r["PROJ_NO"] + " " + r["PROJ_NAME01"]));
            // PK_DATA holds '|'-separated Base64 "name=value" parts, so Spliter decodes them and
            // reads PROJ_NO.
            Spliter Key = new Spliter((string)Result.Wxf.Rows[1]["PK_DATA"]) { Separator = '|', Separatorb = '=', DecodeBase64 = true };
            Key.Split();
            Assert.Equal("P003", Key["PROJ_NO"]);

            Assert.Equal(12, Search("LB-ADMIN", "ADMIN").Wxf.Rows.Count);
            // LB-NOBODY gets exactly one exception, NotAccessRight.
            Assert.Equal("UID02118A: NotAccessRight", Search("LB-NOBODY", "NOBODY").Exceptions.Select(x => x.Name + ": " + x.Logistic).Single());
        }
    }
}
