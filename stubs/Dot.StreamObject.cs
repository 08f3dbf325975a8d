// Stand-in for Dot.StreamObject, the maker's data layer, which no registry serves: entities mapped by
// [AttributeMapping] are read and written by reflection on SQLite (Mono.Data.Sqlite).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeMapping : Attribute
    {
        public string TableName { get; set; } = "";
        public string ColumnName { get; set; } = "";
        public string Name { get; set; } = "";
    }

    public class EntityObject
    {
        public bool Verified { get; set; }
    }

    /// <summary>A row of named values: "" for a name it does not hold.</summary>
    public class VContexts : Dictionary<string, string>
    {
        public VContexts() : base(StringComparer.OrdinalIgnoreCase) { }
        public new string this[string Name]
        {
            get { return TryGetValue(Name, out string Value) ? Value : ""; }
            set { base[Name] = value ?? ""; }
        }
        public string getValue(string Name) { return this[Name]; }
        public int getInteger(string Name) { return int.TryParse(this[Name], out int Value) ? Value : 0; }
        public bool getBoolean(string Name) { return this[Name] == "YES"; }
    }

    public class CriteriaRetrieve
    {
        internal Type EntityType;
        internal Condition Where = new Condition();
        internal List<string> Orders = new List<string>();
        public int Top { get; set; }
        public CriteriaRetrieve(Type EntityType) { this.EntityType = EntityType; }
        public Condition NewCondition() { return Where = new Condition(); }
        public void OrderBy(string Column, bool Ascending) { Orders.Add(Mapping.Quote(Column) + (Ascending ? " ASC" : " DESC")); }
    }

    /// <summary>Terms AND together; child conditions OR together, and AND with the terms.</summary>
    public class Condition
    {
        private List<string[]> Terms = new List<string[]>();
        private List<Condition> Children = new List<Condition>();
        public void Equals(string Column, string Data) { Add(Column, "=", Data, Data); }
        public void GreaterThan(string Column, string Data) { Add(Column, ">", Data, Data); }
        public void LessThan(string Column, string Data) { Add(Column, "<", Data, Data); }
        public void Expression(string Column, string Data) { Add(Column, "LIKE", Data, "%" + Data + "%"); }
        public Condition NewCondition() { Condition Child = new Condition(); Children.Add(Child); return Child; }
        private void Add(string Column, string Operator, string Data, string Value)
        {
            if (!string.IsNullOrEmpty(Column) && !string.IsNullOrEmpty(Data)) Terms.Add(new[] { Column, Operator, Value });
        }
        internal string Sql(List<object> Parameters)
        {
            List<string> Parts = Terms.Select(t => Mapping.Quote(t[0]) + " " + t[1] + " " + Mapping.Parameter(Parameters, t[2])).ToList();
            List<string> Ors = Children.Select(c => c.Sql(Parameters)).Where(s => s != "").ToList();
            if (Ors.Count > 0) Parts.Add("((" + string.Join(") OR (", Ors) + "))");
            return string.Join(" AND ", Parts);
        }
    }

    internal static class Mapping
    {
        public static List<KeyValuePair<PropertyInfo, AttributeMapping>> Columns(Type EntityType)
        {
            return EntityType.GetProperties().Select(p => new KeyValuePair<PropertyInfo, AttributeMapping>(p, p.GetCustomAttribute<AttributeMapping>()))
                .Where(m => m.Value != null).ToList();
        }
        public static string Table(Type EntityType) { return Columns(EntityType)[0].Value.TableName; }
        public static string Quote(string Column)
        {
            return string.Join(".", Column.Trim().Split('.').Select(s => "\"" + s.Replace("\"", "\"\"") + "\""));
        }
        public static string Parameter(List<object> Parameters, object Value)
        {
            Parameters.Add(Value);
            return "@p" + (Parameters.Count - 1);
        }
    }

    public class StreamContext : IDisposable
    {
        private SqliteConnection Connection;
        private SqliteTransaction Transaction;

        public StreamContext(string DbName)
        {
            Connection = new SqliteConnection("Data Source=" + DbName);
            Connection.Open();
        }

        /// <summary>While true, what is written stays in one transaction until Commit or RollBack.</summary>
        public bool Writeable
        {
            get { return Transaction != null; }
            set { if (value && Transaction == null) Transaction = Connection.BeginTransaction(); }
        }
        public void Commit() { Transaction?.Commit(); Transaction = null; }
        public void RollBack() { Transaction?.Rollback(); Transaction = null; }
        public void Close() { RollBack(); Connection.Close(); }
        public void Dispose() { Close(); }

        internal void Read(string Sql, IEnumerable<object> Parameters, int Top, Action<SqliteDataReader> Row)
        {
            using (SqliteCommand Command = this.Command(Sql, Parameters))
            using (SqliteDataReader Reader = Command.ExecuteReader())
            {
                for (int n = 0; (Top <= 0 || n < Top) && Reader.Read(); n++) Row(Reader);
            }
        }

        /// <summary>The rows of a query, each by column name.</summary>
        public List<VContexts> Query(string Sql, params object[] Parameters)
        {
            List<VContexts> Rows = new List<VContexts>();
            Read(Sql, Parameters, 0, r =>
            {
                VContexts Row = new VContexts();
                for (int i = 0; i < r.FieldCount; i++) Row[r.GetName(i)] = Convert.ToString(r.GetValue(i), CultureInfo.InvariantCulture);
                Rows.Add(Row);
            });
            return Rows;
        }

        private SqliteCommand Command(string Sql, IEnumerable<object> Parameters)
        {
            SqliteCommand Command = Connection.CreateCommand();
            Command.CommandText = Sql;
            Command.Transaction = Transaction;
            int i = 0;
            foreach (object Value in Parameters) Command.Parameters.AddWithValue("@p" + i++, Value);
            return Command;
        }

        private void Execute(string Sql, List<object> Parameters)
        {
            using (SqliteCommand Command = this.Command(Sql, Parameters)) Command.ExecuteNonQuery();
        }

        /// <summary>The primary key columns of a table.</summary>
        public List<string> Keys(string TableName)
        {
            return Query("PRAGMA table_info(" + Mapping.Quote(TableName) + ")").Where(c => c.getInteger("pk") > 0).Select(c => c["name"]).ToList();
        }

        private string KeyWhere(EntityObject Entity, List<object> Parameters)
        {
            var Columns = Mapping.Columns(Entity.GetType());
            return string.Join(" AND ", Keys(Mapping.Table(Entity.GetType())).Select(k => Mapping.Quote(k) + " = "
                + Mapping.Parameter(Parameters, Columns.First(m => m.Value.ColumnName == k).Key.GetValue(Entity))));
        }

        private List<EntityObject> Retrieve(Type EntityType, string Where, List<object> Parameters, List<string> Orders, int Top)
        {
            var Columns = Mapping.Columns(EntityType);
            string Sql = "SELECT " + string.Join(", ", Columns.Select(m => Mapping.Quote(m.Value.ColumnName))) + " FROM " + Mapping.Quote(Mapping.Table(EntityType))
                + (Where == "" ? "" : " WHERE " + Where) + (Orders.Count == 0 ? "" : " ORDER BY " + string.Join(", ", Orders)) + (Top > 0 ? " LIMIT " + Top : "");
            List<EntityObject> Entitys = new List<EntityObject>();
            Read(Sql, Parameters, 0, r =>
            {
                EntityObject Entity = (EntityObject)Activator.CreateInstance(EntityType);
                for (int i = 0; i < Columns.Count; i++)
                {
                    if (!r.IsDBNull(i)) Columns[i].Key.SetValue(Entity, Convert.ChangeType(r.GetValue(i), Columns[i].Key.PropertyType, CultureInfo.InvariantCulture));
                }
                Entity.Verified = true;
                Entitys.Add(Entity);
            });
            return Entitys;
        }

        public List<T> RetrieveEntitys<T>(CriteriaRetrieve Criteria)
        {
            List<object> Parameters = new List<object>();
            return Retrieve(Criteria.EntityType, Criteria.Where.Sql(Parameters), Parameters, Criteria.Orders, Criteria.Top).Cast<T>().ToList();
        }

        public EntityObject RetrieveEntity(CriteriaRetrieve Criteria)
        {
            return RetrieveEntitys<EntityObject>(Criteria).FirstOrDefault();
        }

        /// <summary>Fills the entity from its row, found by its primary key, and marks it Verified.</summary>
        public void RetrieveEntity(EntityObject Entity)
        {
            List<object> Parameters = new List<object>();
            EntityObject Found = Retrieve(Entity.GetType(), KeyWhere(Entity, Parameters), Parameters, new List<string>(), 1).FirstOrDefault();
            if (Found == null) return;
            foreach (var m in Mapping.Columns(Entity.GetType())) m.Key.SetValue(Entity, m.Key.GetValue(Found));
            Entity.Verified = true;
        }

        /// <summary>Inserts an entity that is not Verified, else updates its row by its primary key.</summary>
        public void SaveChanges(EntityObject Entity)
        {
            var Columns = Mapping.Columns(Entity.GetType());
            List<object> Parameters = new List<object>();
            List<string> Names = Columns.Select(m => Mapping.Quote(m.Value.ColumnName)).ToList();
            List<string> Values = Columns.Select(m => Mapping.Parameter(Parameters, m.Key.GetValue(Entity))).ToList();
            string Table = Mapping.Quote(Mapping.Table(Entity.GetType()));
            if (Entity.Verified)
                Execute("UPDATE " + Table + " SET " + string.Join(", ", Names.Select((n, i) => n + " = " + Values[i])) + " WHERE " + KeyWhere(Entity, Parameters), Parameters);
            else
                Execute("INSERT INTO " + Table + " (" + string.Join(", ", Names) + ") VALUES (" + string.Join(", ", Values) + ")", Parameters);
            Entity.Verified = true;
        }

        public void DeleteEntity(EntityObject Entity)
        {
            List<object> Parameters = new List<object>();
            Execute("DELETE FROM " + Mapping.Quote(Mapping.Table(Entity.GetType())) + " WHERE " + KeyWhere(Entity, Parameters), Parameters);
            Entity.Verified = false;
        }
    }

    /// <summary>The rows of an SQL statement, read one after another, at most Top (0 = all).</summary>
    public class QueryRows
    {
        private StreamContext Trans;
        private List<object[]> Rows = new List<object[]>();
        private int Position;
        public QueryRows(StreamContext Trans) { this.Trans = Trans; }
        public string CommandText { get; set; } = "";
        public int Top { get; set; }
        public void Open()
        {
            Rows.Clear();
            Position = 0;
            Trans.Read(CommandText, new object[0], Top, r => { object[] Row = new object[r.FieldCount]; r.GetValues(Row); Rows.Add(Row); });
        }
        public bool EOF { get { return Position >= Rows.Count; } }
        public object this[int Index] { get { return Rows[Position][Index]; } }
        public void MoveNext() { Position++; }
        public void Close() { Rows.Clear(); }
    }

    /// <summary>A result set handed to callers: declared columns and rows of values, each with its PK_DATA.</summary>
    public class Wxf
    {
        public List<AttributeMapping> Columns = new List<AttributeMapping>();
        public List<Dictionary<string, object>> Rows = new List<Dictionary<string, object>>();
        private Dictionary<string, object> Row;
        public void XDeclareStart() { Columns.Clear(); }
        public void XDeclare(AttributeMapping Column) { Columns.Add(Column); }
        public void XDeclareFinal() { Rows.Clear(); }
        public void AddNew() { Row = new Dictionary<string, object>(); }
        public object this[string Name] { set { Row[Name] = value; } }
        public string PK_DATA { set { Row["PK_DATA"] = value; } }
        public void Update() { Rows.Add(Row); }
    }

    public static class ZZTrace
    {
        public static bool IXLELIN_DEBUG_LOG;
        public static void Debug(string File, string Message) { if (IXLELIN_DEBUG_LOG) Console.Error.WriteLine(File + ": " + Message); }
        public static void Error(string File, object Message) { Console.Error.WriteLine(File + ": " + Message); }
    }
}
