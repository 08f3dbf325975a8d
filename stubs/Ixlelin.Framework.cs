// Stand-in for Ixlelin.Framework, the maker's platform services, which no registry serves: sessions, rights,
// settings, defaults, captions, query definitions and custom fields, read from the tables of stubs/sql/framework.sql.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;

namespace Ixlelin.Framework
{
    /// <summary>The defaults set for a screen's columns (table ZZDEFAULT).</summary>
    public class ZZDefault : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public string getDefault(string COLUMN_NAME, string Value)
        {
            List<VContexts> Rows = Trans.Query("SELECT DEFAULT_VALUE FROM ZZDEFAULT WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1", UID_CODE, COLUMN_NAME);
            return Rows.Count > 0 ? Rows[0]["DEFAULT_VALUE"] : Value;
        }
    }

    /// <summary>The session's data rights: its security codes (ACCESS_AUTH). The conditions restrict nothing.</summary>
    public class ZZDataPermission : BLogic
    {
        public string TABLE_NAME { get; set; } = "";
        public VContexts ACCESS_AUTH { get; private set; } = new VContexts();
        public void DataAccessRight() { ACCESS_AUTH = XLiveManagement.Session(Trans, ZZLiveBlock); }
        public void AccessCondition(Condition objCondition) { }
        public void UpdateCondition(Condition objCondition) { }
        public void DeleteCondition(Condition objCondition) { }
    }

    /// <summary>A logon's rights on a screen (table ZZDOCS_RIGHT): ACCESS, ADDNEW, UPDATE, DELETE, SECURITY_CODE.</summary>
    public class ZZDocsPermission : BLogic
    {
        public bool AccessRight(string UID_CODE, string LOGON_ID, string RIGHT_CODE)
        {
            return Trans.Query("SELECT 1 FROM ZZDOCS_RIGHT WHERE UID_CODE = @p0 AND LOGON_ID = @p1 AND RIGHT_CODE = @p2", UID_CODE, LOGON_ID, RIGHT_CODE).Count > 0;
        }
    }

    /// <summary>The settings (table ZZSETTING); "YES" is true.</summary>
    public class ZZSetting : BLogic
    {
        public bool getBoolean(string SETTING_CODE, string Default)
        {
            List<VContexts> Rows = Trans.Query("SELECT SETTING_VALUE FROM ZZSETTING WHERE SETTING_CODE = @p0", SETTING_CODE);
            return (Rows.Count > 0 ? Rows[0]["SETTING_VALUE"] : Default) == "YES";
        }
    }

    /// <summary>The screens' captions (table ZZCAPTION); a label without one reads as itself.</summary>
    public class ZZCaptions
    {
        private Dictionary<string, string> Captions = new Dictionary<string, string>();
        public string DbName { get; set; } = "";
        public void LoadCaption()
        {
            using (StreamContext Trans = new StreamContext(DbName))
            {
                Captions = Trans.Query("SELECT UID_CODE, LABEL_ID, CAPTION FROM ZZCAPTION").ToDictionary(r => r["UID_CODE"] + "/" + r["LABEL_ID"], r => r["CAPTION"]);
            }
        }
        public string Caption(string UID_CODE, string LABEL_ID)
        {
            return Captions.TryGetValue(UID_CODE + "/" + LABEL_ID, out string Text) ? Text : LABEL_ID;
        }
    }

    /// <summary>Loads a query definition (table ZZUSQL) into a ZZQLite, at most Restrict rows.</summary>
    public class ZZSQLStatement : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public int Restrict { get; set; }
        public ZZQLite oZZQLite { get; private set; }
        public void Process(string USQL_CODE)
        {
            List<VContexts> Rows = Trans.Query("SELECT SQL_TEXT FROM ZZUSQL WHERE USQL_CODE = @p0", USQL_CODE);
            oZZQLite = new ZZQLite(Rows.Count > 0 ? Rows[0]["SQL_TEXT"] : "", Restrict);
        }
    }

    /// <summary>A "SELECT columns FROM ..." statement, its select list, and the where clauses added to it.</summary>
    public class ZZQLite
    {
        private string Statement;
        private int Restrict;
        private List<string> Wheres = new List<string>();
        public List<AttributeMapping> AttributeMappings { get; } = new List<AttributeMapping>();
        public string SQLStatement { get; private set; } = "";

        internal ZZQLite(string Statement, int Restrict)
        {
            this.Statement = Statement;
            this.Restrict = Restrict;
            string Select = Regex.Match(Statement, @"^\s*SELECT\s+(.*?)\s+FROM\s", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups[1].Value;
            foreach (string Column in Select.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()))
            {
                int Dot = Column.LastIndexOf('.');
                string Name = Column.Substring(Dot + 1);
                AttributeMappings.Add(new AttributeMapping { TableName = Dot > 0 ? Column.Substring(0, Dot) : "", ColumnName = Name, Name = Name });
            }
        }

        /// <summary>The rows where any of the ';'-separated columns contains Value (with mode "", there is one column).</summary>
        public void AddXWhereClause(string Mode, string Columns, string Value)
        {
            List<string> Terms = Columns.Split(';').Where(c => c.Trim() != "")
                .Select(c => Mapping.Quote(c) + " LIKE '%" + Value.Replace("'", "''") + "%'").ToList();
            if (Value != "" && Terms.Count > 0) Wheres.Add("(" + string.Join(" OR ", Terms) + ")");
        }

        public void Make()
        {
            SQLStatement = Statement + (Wheres.Count > 0 ? " WHERE " + string.Join(" AND ", Wheres) : "")
                + " ORDER BY 1" + (Restrict > 0 ? " LIMIT " + Restrict : "");
        }
    }

    /// <summary>A column's definition: PK_COLUMN_BIT is true for a primary key column.</summary>
    public class ZZCOLUMN : BLogic
    {
        public bool PK_COLUMN_BIT { get; private set; }
        public void getDefault(string TABLE_NAME, string COLUMN_NAME) { PK_COLUMN_BIT = Trans.Keys(TABLE_NAME).Contains(COLUMN_NAME); }
    }

    /// <summary>The logged-on sessions (table ZZSESSION), by live block.</summary>
    public class XLiveManagement
    {
        private static XLiveManagement Instance = new XLiveManagement();
        public static XLiveManagement getInstance() { return Instance; }
        public string DbName { get; set; } = "";
        public VContexts this[string ZZLiveBlock]
        {
            get { using (StreamContext Trans = new StreamContext(DbName)) return Session(Trans, ZZLiveBlock); }
        }
        internal static VContexts Session(StreamContext Trans, string ZZLiveBlock)
        {
            return Trans.Query("SELECT * FROM ZZSESSION WHERE LIVE_BLOCK = @p0", ZZLiveBlock).FirstOrDefault() ?? new VContexts();
        }
    }

    /// <summary>A screen's custom fields (table ZZCDF), in their order.</summary>
    public class ZZCDF : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public List<VContexts> ZZCDFS { get; private set; } = new List<VContexts>();
        public void Process() { ZZCDFS = Trans.Query("SELECT * FROM ZZCDF WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE); }
    }

    public class ZZHDKeyLib : BLogic { }

    public class XOption : BLogic
    {
        public string UID_CODE { get; set; } = "";
    }

    /// <summary>Dependencies between a screen's fields: none are defined.</summary>
    public class XDepend : BLogic
    {
        public string UID_CODE { get; set; } = "";
        public List<VContexts> Depends { get; } = new List<VContexts>();
        public void Process() { }
    }

    /// <summary>The buttons of the ';'-separated button sets in BTNS_CODE (table ZZBTNS).</summary>
    public class ZZBTNS : BLogic
    {
        public string BTNS_CODE { get; set; } = "";
        public string UID_CODE { get; set; } = "";
        public string BTN_CLASS_CODE { get; set; } = "";
        public string DATA_STATUS_CODE { get; set; } = "";
        public string VIEW_STAGEU_CODE { get; set; } = "";
        public WebBTNS XWebBTNS { get; } = new WebBTNS();
        public void Process()
        {
            XWebBTNS.Clear();
            foreach (string Code in BTNS_CODE.Split(';').Where(c => c != ""))
            {
                XWebBTNS.AddRange(Trans.Query("SELECT * FROM ZZBTNS WHERE BTNS_CODE = @p0 ORDER BY ORDINAL", Code));
            }
        }
    }
}
