/*
 * Holds one row of the PROJTBM table as a plain data object derived from EntityObject: a project
 * number and name, add and change stamps (a date and a user each), six security code strings and
 * an integer security right. Each public property reads and writes one private backing field with
 * no validation or side effects. Its AttributeMapping attribute pairs it with the PROJTBM column
 * of the same name. Properties can be set in any order.
 */
using System;

using Dot.StreamObject;

namespace Ixlelin.Entity
{
    /// <summary>
    /// PROJTBM 專案基本資料: one project.
    /// </summary>
    public class PROJTBMEntity : EntityObject
    {
        /// <summary>
        /// Every string field starts as an empty string, so a new instance reads "" rather than
        /// null until a value is assigned; the setters accept null, so null can still replace that
        /// default.
        /// </summary>
        private string _PROJ_NO = "";
        private string _PROJ_NAME01 = "";
        /// <summary>
        /// DateTime fields have no initializer, so an unset date reads as DateTime.MinValue.
        /// </summary>
        private DateTime _ZADD_DATE;
        private string _ZADD_USER = "";
        private DateTime _ZCHG_DATE;
        private string _ZCHG_USER = "";
        private string _ZSECURITY_CODE1 = "";
        private string _ZSECURITY_CODE2 = "";
        private string _ZSECURITY_CODE3 = "";
        private string _ZSECURITY_CODE4 = "";
        private string _ZSECURITY_CODE5 = "";
        private string _ZSECURITY_CODE6 = "";
        /// <summary>
        /// Left at the int default of 0 until set.
        /// </summary>
        private int _ZSECURITY_RIGHT;
        /// <summary>
        /// Each mapping gives the table and column as literal strings, so renaming a property
        /// leaves them unchanged; they must be edited separately.
        /// </summary>
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "PROJ_NO")]
        public string PROJ_NO
        {
            // Getter and setter pass the field straight through, and every property below follows
            // the same pattern.
            get { return _PROJ_NO; }
            set { _PROJ_NO = value; }
        }
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "PROJ_NAME01")]
        public string PROJ_NAME01
        {
            get { return _PROJ_NAME01; }
            set { _PROJ_NAME01 = value; }
        }
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "ZADD_DATE")]
        public DateTime ZADD_DATE
        {
            get { return _ZADD_DATE; }
            set { _ZADD_DATE = value; }
        }
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "ZADD_USER")]
        public string ZADD_USER
        {
            get { return _ZADD_USER; }
            set { _ZADD_USER = value; }
        }
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "ZCHG_DATE")]
        public DateTime ZCHG_DATE
        {
            get { return _ZCHG_DATE; }
            set { _ZCHG_DATE = value; }
        }
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "ZCHG_USER")]
        public string ZCHG_USER
        {
            get { return _ZCHG_USER; }
            set { _ZCHG_USER = value; }
        }
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "ZSECURITY_CODE1")]
        public string ZSECURITY_CODE1
        {
            get { return _ZSECURITY_CODE1; }
            set { _ZSECURITY_CODE1 = value; }
        }
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "ZSECURITY_CODE2")]
        public string ZSECURITY_CODE2
        {
            get { return _ZSECURITY_CODE2; }
            set { _ZSECURITY_CODE2 = value; }
        }
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "ZSECURITY_CODE3")]
        public string ZSECURITY_CODE3
        {
            get { return _ZSECURITY_CODE3; }
            set { _ZSECURITY_CODE3 = value; }
        }
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "ZSECURITY_CODE4")]
        public string ZSECURITY_CODE4
        {
            get { return _ZSECURITY_CODE4; }
            set { _ZSECURITY_CODE4 = value; }
        }
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "ZSECURITY_CODE5")]
        public string ZSECURITY_CODE5
        {
            get { return _ZSECURITY_CODE5; }
            set { _ZSECURITY_CODE5 = value; }
        }
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "ZSECURITY_CODE6")]
        public string ZSECURITY_CODE6
        {
            get { return _ZSECURITY_CODE6; }
            set { _ZSECURITY_CODE6 = value; }
        }
        /// <summary>
        /// The only integer property, stored and returned as given with no range check.
        /// </summary>
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "ZSECURITY_RIGHT")]
        public int ZSECURITY_RIGHT
        {
            get { return _ZSECURITY_RIGHT; }
            set { _ZSECURITY_RIGHT = value; }
        }
    }
}
