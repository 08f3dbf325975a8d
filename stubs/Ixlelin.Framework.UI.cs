// Stand-in for Ixlelin.Framework.UI, the maker's page framework, which no registry serves: a screen's action,
// components, toolbar, lookup and grid, rendered as one plain HTML form (no script) and read back from the request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;

namespace Ixlelin.Framework.UI
{
    /// <summary>A screen's action. The page runtime calls OnInit, Process and Render; Process runs the event in ZZEventArgs.</summary>
    public abstract class BaseAction
    {
        public StreamContext Trans { get; set; }
        public string DbName { get; set; } = "";
        public string ZZEventArgs { get; set; } = "";
        public string ZZVIEW_STATUS_CODE { get; set; } = "";
        public abstract void OnInit(HttpContext objHttpContext);
        public abstract void Render(HtmlTextWriter objTextWriter);
        public abstract void OnRetrieve(string cDefined_Code);
        public abstract void OnDefault();
        public abstract void OnAddNew();
        public abstract void OnUpdate();
        public abstract void OnDelete();
        public abstract void OnUserDef(string cAction_Code, string cDefined_Code);

        public virtual void Process()
        {
            int i = ZZEventArgs.IndexOf(':');
            string Action = i < 0 ? ZZEventArgs : ZZEventArgs.Substring(0, i);
            string Code = i < 0 ? "" : ZZEventArgs.Substring(i + 1);
            switch (Action)
            {
                case "": OnRetrieve(""); break;
                case "RETRIEVE": OnRetrieve(Code); break;
                case "DEFAULT": OnDefault(); break;
                case "ADDNEW": OnAddNew(); break;
                case "UPDATE": OnUpdate(); break;
                case "DELETE": OnDelete(); break;
                default: OnUserDef(Action, Code); break;
            }
        }
    }

    /// <summary>The page's status values, set here or else read from the request.</summary>
    public class XStatus
    {
        private HttpContext Context;
        private VContexts Values = new VContexts();
        public void OnInit(HttpContext objHttpContext) { Context = objHttpContext; }
        public string this[string Name]
        {
            get { return Values.ContainsKey(Name) ? Values[Name] : Context?.Request[Name] ?? ""; }
            set { Values[Name] = value; }
        }
    }

    /// <summary>Values kept per screen (UID) across posts.</summary>
    public class WebPanels
    {
        internal Dictionary<string, object> Values = new Dictionary<string, object>();
        public string this[string UID_CODE, string Name]
        {
            get { return Values.TryGetValue(UID_CODE + "." + Name, out object Value) ? Value as string ?? "" : ""; }
            set { Values[UID_CODE + "." + Name] = value ?? ""; }
        }
        public void setValue(string UID_CODE, string Name, VContexts Value) { Values[UID_CODE + "." + Name] = Value; }
        public VContexts getVContexts(string UID_CODE, string Name)
        {
            return Values.TryGetValue(UID_CODE + "." + Name, out object Value) ? Value as VContexts ?? new VContexts() : new VContexts();
        }
    }

    /// <summary>The tabs of a screen: one panel, its own.</summary>
    public class dbTab : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public WebPanels Panels { get; private set; } = new WebPanels();
        public void Create() { Panels = new WebPanels(); }
    }

    /// <summary>Toolbar buttons, each a row of ZZBTNS: CAPTION, EVENT_ARGS, EVENT_STATUS, STATUS_CODE.</summary>
    public class WebBTNS : List<VContexts> { }

    public class dbToolbar : ZZBTNS { }

    public class AComponent
    {
        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public string Caption { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public int Length { get; set; }
        public int Height { get; set; }
        public int Decimal_Point { get; set; }
        public bool Compulsory { get; set; }
        public int COLSPAN { get; set; }
        public int ROWSPAN { get; set; }
        public int Index { get; set; }
        public bool NEW_LINE { get; set; }
        public bool NEW_CELL { get; set; }
        public bool LINE_REVEAL { get; set; }
        internal virtual string InputType { get { return "text"; } }
    }

    public class WebTextBox : AComponent
    {
        public string OnBlurEvents { get; set; } = "";
    }
    public class WebCaption : AComponent { }
    public class WebHideBox : AComponent { }
    public class WebDateBox : AComponent
    {
        internal override string InputType { get { return "date"; } }
    }
    public class WebCheckBox : AComponent
    {
        internal override string InputType { get { return "checkbox"; } }
    }
    public class WebFloatBox : AComponent
    {
        internal override string InputType { get { return "number"; } }
    }

    public class XForm
    {
        internal List<AComponent> Objects = new List<AComponent>();
        internal List<AComponent> AuthObjects = new List<AComponent>();
        public string UID_CODE { get; set; } = "";
        public string DbName { get; set; } = "";
        public void AddObject(AComponent Component) { Objects.Add(Component); }
        public void AuthObject(AComponent Component) { AuthObjects.Add(Component); }
        public void AddXDepend(List<VContexts> Depends) { }
    }

    /// <summary>A choice of values; Text is the chosen one, else the first.</summary>
    public class WebOption
    {
        internal List<string[]> Options = new List<string[]>();
        private string _Text = "";
        public string Name { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public void Add(string Value, string Caption) { Options.Add(new[] { Value, Caption }); }
        public string Text
        {
            get { return _Text != "" ? _Text : Options.Count > 0 ? Options[0][0] : ""; }
            set { _Text = value ?? ""; }
        }
    }

    public class WebLookup : BLogic
    {
        internal const string NAME = "ZZLookup";
        public string UGET_CODE { get; set; } = "";
        public string DbName { get; set; } = "";
        public string Text { get; set; } = "";
        public WebOption XWebOption { get; set; }
    }

    /// <summary>The grid: runs USQL_CODE's query with its where clauses, PageSize rows, each with its PK_DATA.</summary>
    public class WebCellsPanel : BLogic
    {
        private List<string[]> Wheres = new List<string[]>();
        internal Wxf Wxf = new Wxf();
        internal ZZCaptions Captions = new ZZCaptions();
        public string ZZMUKI_EDITION { get; set; } = "";
        public string Name { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string USQL_CODE { get; set; } = "";
        public string STATUS_CODE { get; set; } = "";
        public bool IsRender { get; set; }
        public string DbName { get; set; } = "";
        public int PageSize { get; set; }
        public bool WxfLook_Up { get; set; }
        public VContexts VIEW_STATUS { get; set; } = new VContexts();
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public string ZZEventArgs { get; set; } = "";
        public string Pointer_Value { get; set; } = "";

        /// <summary>The grid keeps no posted state: it always shows its first page.</summary>
        public void OnInit(HttpContext objHttpContext) { }

        public void AddXWhereClause(string Mode, string Columns, string Value) { Wheres.Add(new[] { Mode, Columns, Value }); }

        public void Process()
        {
            ZZSQLStatement Statement = new ZZSQLStatement { Trans = Trans, UID_CODE = UID_CODE, Restrict = PageSize };
            Statement.Process(USQL_CODE);
            ZZQLite Lite = Statement.oZZQLite;
            foreach (string[] Where in Wheres) Lite.AddXWhereClause(Where[0], Where[1], Where[2]);
            Lite.Make();
            QueryRows q = new QueryRows(Trans) { CommandText = Lite.SQLStatement, Top = PageSize };
            q.Open();
            Wxf.XDeclareStart();
            Lite.AttributeMappings.ForEach(Wxf.XDeclare);
            Wxf.XDeclareFinal();
            ZZCOLUMN Column = new ZZCOLUMN { Trans = Trans };
            for (; !q.EOF; q.MoveNext())
            {
                List<string> Keys = new List<string>();
                Wxf.AddNew();
                for (int i = 0; i < Lite.AttributeMappings.Count; i++)
                {
                    AttributeMapping m = Lite.AttributeMappings[i];
                    Wxf[m.Name] = q[i];
                    Column.getDefault(m.TableName, m.ColumnName);
                    if (Column.PK_COLUMN_BIT) Keys.Add(Util.ZZGeneral.Base64Encoder(m.ColumnName + "=" + q[i]));
                }
                Wxf.PK_DATA = string.Join("|", Keys);
                Wxf.Update();
            }
            q.Close();
            Captions.DbName = DbName;
            Captions.LoadCaption();
        }
    }

    /// <summary>The page: status values, toolbar, lookup, messages, form and grid in one form; read back in OnInit.</summary>
    public class Window : BLogic
    {
        private List<WebPanels> Panels = new List<WebPanels>();
        private List<WebLookup> Lookups = new List<WebLookup>();
        private List<XForm> Forms = new List<XForm>();
        private List<WebCellsPanel> Grids = new List<WebCellsPanel>();
        private WebBTNS ToolBar = new WebBTNS();
        public string LOGON_LANG { get; set; } = "";
        public string DbName { get; set; } = "";
        public string VIEW_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string Template { get; set; } = "";
        public XStatus WindowsStatus { get; set; } = new XStatus();
        public List<LogisticException> Exceptions { get; set; } = new List<LogisticException>();
        public void AddPanels(WebPanels objWebPanels) { Panels.Add(objWebPanels); }
        public void AddLookUp(WebLookup objWebLookup) { Lookups.Add(objWebLookup); }
        public void AddWebForm(XForm objXForm) { Forms.Add(objXForm); }
        public void AddWxfPanel(WebCellsPanel objWebCellsPanel) { Grids.Add(objWebCellsPanel); }
        public void AddToolBar(WebBTNS objWebBTNS) { ToolBar = objWebBTNS; }

        public void OnInit(HttpContext objHttpContext)
        {
            HttpRequest Request = objHttpContext.Request;
            foreach (AComponent Component in Forms.SelectMany(f => f.Objects).Where(c => Request[c.Name] != null)) Component.Text = Request[Component.Name];
            foreach (WebLookup Lookup in Lookups)
            {
                Lookup.Text = Request[WebLookup.NAME] ?? "";
                Lookup.XWebOption.Text = Request[Lookup.XWebOption.Name];
            }
            foreach (string Key in Request.QueryString.AllKeys.Where(k => k != null && k.StartsWith("ZZPANEL.")))
            {
                Panels.ForEach(p => p.Values[Key.Substring(8)] = Request.QueryString[Key]);
            }
        }

        private static string E(string Text) { return HttpUtility.HtmlEncode(Text ?? ""); }
        private static string Hidden(string Name, string Value) { return "<input type=\"hidden\" name=\"" + E(Name) + "\" value=\"" + E(Value) + "\">"; }
        private string Button(string Args, string Status, string Opts, string Caption)
        {
            string Action = UID_CODE + ".aspx?ZZEventStatus=" + HttpUtility.UrlEncode(Status) + (Opts == "" ? "" : "&ZZEventOpts=" + HttpUtility.UrlEncode(Opts));
            return "<button type=\"submit\" name=\"ZZEventArgs\" value=\"" + E(Args) + "\" formaction=\"" + E(Action) + "\">" + E(Caption) + "</button>";
        }
        private string StatusFields()
        {
            return Hidden("ZZLiveBlock", WindowsStatus["ZZLiveBlock"]) + Hidden("LOGON_LANG", LOGON_LANG)
                + Hidden("ZZVIEW_STATUS_CODE", WindowsStatus["ZZVIEW_STATUS_CODE"]) + Hidden("ZZVIEW_STAGEU_CODE", WindowsStatus["ZZVIEW_STAGEU_CODE"])
                + string.Concat(Panels.SelectMany(p => p.Values).Where(v => v.Value is string).Select(v => Hidden("ZZPANEL." + v.Key, (string)v.Value)))
                + Hidden("IsPostBack", "YES") + "\n";
        }
        private string Input(AComponent c)
        {
            bool Editable = VIEW_STATUS_CODE != "" && c.STATUS_CODE.Split(',').Contains(VIEW_STATUS_CODE);
            return "<tr><th><label for=\"" + E(c.Name) + "\">" + E(c.Caption) + "</label></th><td><input type=\"" + c.InputType + "\" id=\"" + E(c.Name)
                + "\" name=\"" + E(c.Name) + "\" value=\"" + E(c.Text) + "\"" + (c.Length > 0 ? " maxlength=\"" + c.Length + "\"" : "") + (c is WebFloatBox ? " step=\"any\"" : "") + (Editable ? "" : " readonly") + "></td></tr>\n";
        }

        public void Render(HtmlTextWriter objTextWriter)
        {
            objTextWriter.Write("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + E(UID_CODE) + "</title>"
                + "<style>.current{background:#ffd}[readonly]{background:#eee}</style></head><body>\n");
            // The new form starts empty: its button sends the status values only.
            foreach (VContexts b in ToolBar.Where(b => b["EVENT_ARGS"] == "DEFAULT"))
            {
                objTextWriter.Write("<form method=\"post\" action=\"" + E(UID_CODE) + ".aspx\">" + StatusFields() + Button("DEFAULT", b["EVENT_STATUS"], "", b["CAPTION"]) + "</form>\n");
            }
            objTextWriter.Write("<form method=\"post\" action=\"" + E(UID_CODE) + ".aspx\">" + StatusFields() + "<p class=\"toolbar\">");
            foreach (VContexts b in ToolBar.Where(b => b["EVENT_ARGS"] != "DEFAULT" && (b["STATUS_CODE"] == "" || b["STATUS_CODE"].Split(',').Contains(VIEW_STATUS_CODE))))
            {
                objTextWriter.Write(Button(b["EVENT_ARGS"] == "SAVE" ? VIEW_STATUS_CODE : b["EVENT_ARGS"], b["EVENT_STATUS"], "", b["CAPTION"]));
            }
            objTextWriter.Write("</p>\n");
            foreach (WebLookup Lookup in Lookups)
            {
                WebOption o = Lookup.XWebOption;
                objTextWriter.Write("<p class=\"lookup\">" + (o.STATUS_CODE == "HIDDEN" ? Hidden(o.Name, o.Text) : "<select name=\"" + E(o.Name) + "\">"
                    + string.Concat(o.Options.Select(v => "<option value=\"" + E(v[0]) + "\"" + (v[0] == o.Text ? " selected" : "") + ">" + E(v[1]) + "</option>")) + "</select>")
                    + "<input type=\"text\" name=\"" + WebLookup.NAME + "\" value=\"" + E(Lookup.Text) + "\">" + Button("RETRIEVE:LOOKUP", "VIEW", "", "Lookup") + "</p>\n");
            }
            objTextWriter.Write("<ul class=\"exceptions\">" + string.Concat(Exceptions.Select(x => "<li>" + E(x.Name) + ": " + E(x.Logistic) + " " + E(x.Refx) + "</li>")) + "</ul>\n");
            foreach (XForm Form in Forms)
            {
                List<AComponent> Objects = Form.Objects.OrderBy(c => c.Index).ToList();
                Func<AComponent, bool> IsHidden = c => c is WebHideBox || c.STATUS_CODE == "HIDDEN";
                objTextWriter.Write(string.Concat(Objects.Where(IsHidden).Select(c => Hidden(c.Name, c.Text))) + "<table class=\"form\">\n"
                    + string.Concat(Objects.Where(c => !IsHidden(c)).Select(Input))
                    + string.Concat(Form.AuthObjects.Select(c => "<tr><th>" + E(c.Caption) + "</th><td id=\"" + E(c.Name) + "\">" + E(c.Text) + "</td></tr>\n")) + "</table>\n");
            }
            foreach (WebCellsPanel Grid in Grids.Where(g => g.IsRender))
            {
                objTextWriter.Write("<table class=\"grid\" id=\"" + E(Grid.Name) + "\"><tr><th></th>"
                    + string.Concat(Grid.Wxf.Columns.Select(c => "<th>" + E(Grid.Captions.Caption(Grid.UID_CODE, "lbl_" + c.ColumnName)) + "</th>")) + "</tr>\n");
                foreach (Dictionary<string, object> Row in Grid.Wxf.Rows)
                {
                    string PK_DATA = (string)Row["PK_DATA"];
                    objTextWriter.Write("<tr" + (PK_DATA == Grid.Pointer_Value ? " class=\"current\"" : "") + "><td>" + Button("RETRIEVE:PICKUP", "VIEW", PK_DATA, "›") + "</td>"
                        + string.Concat(Grid.Wxf.Columns.Select(c => "<td>" + E(Convert.ToString(Row[c.Name])) + "</td>")) + "</tr>\n");
                }
                objTextWriter.Write("</table>\n");
            }
            objTextWriter.Write("</form></body></html>\n");
        }
    }
}
