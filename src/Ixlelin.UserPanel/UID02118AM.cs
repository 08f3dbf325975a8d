/*
 * Business logic for one project master record screen, backed by the PROJTBM table. It validates
 * and defaults entries, lists rows through a stored query, steps between single records and
 * inserts, updates and deletes them. Initialize copies the inherited Trans, ZZLiveBlock and
 * ZZLOGON_ID into every helper and computes data access rights, so it has to run before the other
 * operations. Search, Retrieves, AddNew, Update and Delete each begin with a document permission
 * check on screen code UID02118A. Failures are reported by appending LogisticException items to
 * the entity's Exceptions and returning that same entity, not by throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dot.StreamObject;

using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Ixlelin.Entity;


namespace Ixlelin.UserPanel
{
    /// <summary>
    /// Trans, ZZLiveBlock and ZZLOGON_ID are used throughout but not declared in this class. Every
    /// operation takes a UID02118AE, changes it in place and returns it, so callers read results
    /// and errors from the returned object.
    /// </summary>
    public class UID02118AM : BLogic
    {
        /// <summary>
        /// Used as the source tag for the ZZTrace.Debug output in Retrieves.
        /// </summary>
        private const string ZFILE_NAME = "UID02118AM";
        private const string IXLELIN_EDITION = "MIN";

        /// <summary>
        /// Update and Delete replace these fields with new criteria on every call. Retrieves keeps
        /// its criteria in a local variable but writes its condition into objCondition.
        /// </summary>
        private CriteriaRetrieve objRetrieveEntity;
        private List<EntityObject> objEntityContainer;
        private Condition objCondition;

        /// <summary>
        /// The constructor gives this helper its screen code, and Default reads per-field default
        /// values through it.
        /// </summary>
        private ZZDefault objDefault = new ZZDefault();

        /// <summary>
        /// Bound to PROJTBM. It computes row-level access in Initialize, narrows the query
        /// conditions in Retrieves, Update and Delete, and supplies the security codes stamped on
        /// new rows.
        /// </summary>
        private ZZDataPermission _DataPermission = new ZZDataPermission();
        private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
        private ZZSetting _Setting = new ZZSetting();

        private XConvert _Convert = new XConvert();

        /// <summary>
        /// This screen code matches the one used in the permission checks and in the Search
        /// statement setup.
        /// </summary>
        public UID02118AM() { objDefault.UID_CODE="UID02118A"; }

        /// <summary>
        /// Each helper gets the same transaction and logon values, so reads and writes through any
        /// of them share one transaction. DataAccessRight runs only after TABLE_NAME and ZZLOGON_ID
        /// are assigned. AddNew calls it again before reading ACCESS_AUTH.
        /// </summary>
        public void Initialize()
        {
            objDefault.ZZLiveBlock = ZZLiveBlock;
            objDefault.Trans = Trans;
            objDefault.ZZLOGON_ID = ZZLOGON_ID;

            _Convert.ZZLiveBlock = ZZLiveBlock;
            _Convert.Trans = Trans;

            _DataPermission.ZZLiveBlock = ZZLiveBlock;
            _DataPermission.Trans = Trans;
            _DataPermission.TABLE_NAME = "PROJTBM";
            _DataPermission.ZZLOGON_ID = ZZLOGON_ID;
            _DataPermission.DataAccessRight();

            _DocsPermission.ZZLiveBlock = ZZLiveBlock;
            _DocsPermission.Trans = Trans;

            _Setting.ZZLOGON_ID = ZZLOGON_ID;
            _Setting.Trans = Trans;
        }

        /// <summary>
        /// PROJ_NO is trimmed in place before the emptiness check. For example, "  " becomes "" and
        /// gets a DataMiss exception. Both checks always run, so one call can add two exceptions,
        /// one for PROJ_NO and one for PROJ_NAME01.
        /// </summary>
        public UID02118AE Verify(UID02118AE _Entity)
        {
            _Entity.PROJ_NO = _Entity.PROJ_NO.Trim();

            if (Util.IsNullOrEmpty(_Entity.PROJ_NO))
            {
                _Entity.Exceptions.Add(new LogisticException("PROJ_NO", "DataMiss", ""));
            }

            if (Util.IsNullOrEmpty(_Entity.PROJ_NAME01))
            {
                _Entity.Exceptions.Add(new LogisticException("PROJ_NAME01", "DataMiss", ""));
            }

            return _Entity;
        }
        /// <summary>
        /// Each entity is verified in place, and the returned list holds the same objects in the
        /// input order. An empty input gives an empty list.
        /// </summary>
        public List<UID02118AE> Verify(List<UID02118AE> _Entitys)
        {
            List<UID02118AE> _Entitys1 = new List<UID02118AE>();

            foreach (UID02118AE m_UID02118AE in _Entitys)
            {
                _Entitys1.Add(Verify(m_UID02118AE));
            }

            return _Entitys1;
        }

        /// <summary>
        /// Each of the two fields is passed to getDefault together with its current value, and the
        /// result replaces that value. The lookup uses the screen code set in the constructor.
        /// </summary>
        public UID02118AE Default(UID02118AE _Entity)
        {
            _Entity.PROJ_NO = objDefault.getDefault("PROJ_NO", _Entity.PROJ_NO);

            _Entity.PROJ_NAME01 = objDefault.getDefault("PROJ_NAME01", _Entity.PROJ_NAME01);

            return _Entity;
        }
        /// <summary>
        /// Applies the single-entity Default to each item and returns the same objects in order.
        /// </summary>
        public List<UID02118AE> Default(List<UID02118AE> _Entitys)
        {
            List<UID02118AE> _Entitys1 = new List<UID02118AE>();

            foreach (UID02118AE m_UID02118AE in _Entitys)
            {
                _Entitys1.Add(Default(m_UID02118AE));
            }

            return _Entitys1;
        }

        /// <summary>
        /// Builds a grid result from the stored statement QID02118A plus up to three caller
        /// filters. Each row is tagged with an encoded primary-key string so the row can be
        /// identified later.
        /// </summary>
        public UID02118AE Search(XEventArgs objEventArgs, UID02118AE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02118A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02118A", "NotAccessRight", ""));
                return _Entity;
            }

            //-------------------------------------------------------------
            // 외부에서 제공된 SQL 코드를 실행을 시킬 준비를 함.(예 별도의 SQL이 있을 경우...
            //-------------------------------------------------------------
            ZZSQLStatement objZZSQLStatement = new ZZSQLStatement();
            objZZSQLStatement.Trans = Trans;
            objZZSQLStatement.UID_CODE = "UID02118A";
            objZZSQLStatement.ZZLiveBlock = ZZLiveBlock;
            // The limit is one row more than requested. For example, Top 50 gives Restrict 51, and
            // the row reader below also uses that value.
            objZZSQLStatement.Restrict = objEventArgs.Top + 1;
            objZZSQLStatement.Process("QID02118A");

            //-----------------------------------------------------
            // 들어온 값에 범위 조회 및 관계식 처리를 하도록 함.
            //-----------------------------------------------------
            ZZQLite objZZQLite = objZZSQLStatement.oZZQLite;
            // Each pair of event data entries Tn and Vn is added as a where clause. Make builds
            // the final SQL text from the loaded statement and these clauses.
            objZZQLite.AddXWhereClause("", objEventArgs.Data["T1"], objEventArgs.Data["V1"]);
            objZZQLite.AddXWhereClause("", objEventArgs.Data["T2"], objEventArgs.Data["V2"]);
            objZZQLite.AddXWhereClause("", objEventArgs.Data["T3"], objEventArgs.Data["V3"]);
            objZZQLite.Make();

            QueryRows q = new QueryRows(Trans);
            q.CommandText = objZZQLite.SQLStatement;
            q.Top = objZZSQLStatement.Restrict;
            q.Open();

            // Columns are declared in AttributeMappings order before any row is added, and all
            // declaration happens between XDeclareStart and XDeclareFinal.
            Wxf x = new Wxf();
            x.XDeclareStart();
            foreach (AttributeMapping m_AttributeMapping in objZZQLite.AttributeMappings)
            {
                x.XDeclare(m_AttributeMapping);
            }
            x.XDeclareFinal();

            ZZCOLUMN objZZCOLUMN = new ZZCOLUMN();
            objZZCOLUMN.Trans = Trans;

            // Values are read by position i while the mappings are walked in order, so the query's
            // select order must line up with AttributeMappings.
            while (!q.EOF)
            {
                string PK_DATA = "";
                x.AddNew();
                int i = 0;
                foreach (AttributeMapping m_AttributeMapping in objZZQLite.AttributeMappings)
                {
                    object oValue = q[i];
                    x[m_AttributeMapping.Name] = oValue;
                    // Loads metadata for this table and column on every row, and PK_COLUMN_BIT
                    // then marks whether the column is part of the primary key.
                    objZZCOLUMN.getDefault(m_AttributeMapping.TableName, m_AttributeMapping.ColumnName);
                    if (objZZCOLUMN.PK_COLUMN_BIT)
                    {
                        // Key parts are joined with "|". Each part is the Base64 form of
                        // "COLUMN=value". For example, a key column PROJ_NO holding P01
                        // contributes Base64Encoder("PROJ_NO=P01"), and a second key column adds
                        // "|" and its own part. A row with no key columns keeps an empty PK_DATA.
                        if (PK_DATA != "")
                        {
                            PK_DATA += "|";
                        }

                        PK_DATA += ZZGeneral.Base64Encoder(m_AttributeMapping.ColumnName + "=" + oValue);
                    }
                    i++;
                }
                x.PK_DATA = PK_DATA;
                x.Update();
                q.MoveNext();
            }

            // The reader is closed only after every row has been copied into x.
            q.Close();

            //-----------------------------------------------------
            // 얻어진 DataSet를 전달할 수 있게 처리를 함.
            //-----------------------------------------------------
            _Entity.Wxf = x;

            return _Entity;
        }

        /// <summary>
        /// Single-record navigation. UDEF_CODE chooses the filter and sort, the query runs with
        /// data-permission limits, and the first returned row fills the entity. An empty result is
        /// turned into a status or exception that depends on the code.
        /// </summary>
        public UID02118AE Retrieves(XEventArgs objEventArgs, UID02118AE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02118A", ZZLOGON_ID, "ACCESS"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02118A", "NotAccessRight", ""));
                return _Entity;
            }

            CriteriaRetrieve objRetrieveEntity = new CriteriaRetrieve(typeof(PROJTBMEntity));
            objRetrieveEntity.Top = objEventArgs.Top;
            objCondition = objRetrieveEntity.NewCondition();

            // The user setting ZZOrderByAsc, defaulting to "YES", flips every direction below.
            // With bAsc false, FIRST sorts descending and so returns the largest PROJ_NO.
            bool bAsc = _Setting.getBoolean("ZZOrderByAsc", "YES");

            switch (objEventArgs.UDEF_CODE)
            {
                // FIRST and LAST add no filter and differ only in sort direction. The first row of
                // the sorted result is the one used.
                case "FIRST":
                    if (bAsc)
                    {
                        objRetrieveEntity.OrderBy("PROJ_NO", true);
                    }
                    else
                    {
                        objRetrieveEntity.OrderBy("PROJ_NO", false);
                    }
                    break;
                case "LAST":
                    if (bAsc)
                    {
                        objRetrieveEntity.OrderBy("PROJ_NO", false);
                    }
                    else
                    {
                        objRetrieveEntity.OrderBy("PROJ_NO", true);
                    }
                    break;
                // A non-empty P_DATA replaces PROJ_NO as the starting key. For example, ascending
                // with PROJ_NO "P05" and an empty P_DATA becomes PROJ_NO > 'P05', sorted
                // ascending, so the first row is the next key. The strict comparison excludes the
                // current record.
                case "NEXT":
                    if (_Entity.P_DATA == "")
                    {
                        if (bAsc)
                        {
                            objCondition.GreaterThan("PROJ_NO", _Entity.PROJ_NO);
                        }
                        else
                        {
                            objCondition.LessThan("PROJ_NO", _Entity.PROJ_NO);
                        }
                    }
                    else
                    {
                        if (bAsc)
                        {
                            objCondition.GreaterThan("PROJ_NO", _Entity.P_DATA);
                        }
                        else
                        {
                            objCondition.LessThan("PROJ_NO", _Entity.P_DATA);
                        }
                    }

                    objRetrieveEntity.OrderBy("PROJ_NO", bAsc);
                    break;
                // The sort is reversed so that the nearest smaller key comes first. For example,
                // ascending from P05 becomes PROJ_NO < 'P05', sorted descending, which returns P04
                // before P03.
                case "PREV":
                    if (bAsc)
                    {
                        objCondition.LessThan("PROJ_NO", _Entity.PROJ_NO);
                        objRetrieveEntity.OrderBy("PROJ_NO", false);
                    }
                    else
                    {
                        objCondition.GreaterThan("PROJ_NO", _Entity.PROJ_NO);
                        objRetrieveEntity.OrderBy("PROJ_NO", true);
                    }
                    break;
                // No filter is added, so the first record in the configured order is loaded if any
                // exist.
                case "CANCEL":
                    objRetrieveEntity.OrderBy("PROJ_NO", bAsc);
                    break;
                case "LOOKUP"://LOOKUP기능 : 다른조건 추가시 이쪽으로 추가
                    //현재 확장자가 있는 TABLE과 같이 LOOKUP_COLUMN_NAME에 ABC_NAME01;DEF_DESC와 같이 2개이상 쓰기로 함.
                    ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_COLUMN_NAME...[" + objEventArgs.Data["LOOKUP_COLUMN_NAME"]);
                    ZZTrace.Debug(ZFILE_NAME, "...LOOKUP_DATA...[" + objEventArgs.Data["LOOKUP_DATA"]);

                    // LOOKUP_DATA is held in a variable and applied unchanged to every column
                    // named in LOOKUP_COLUMN_NAME.
                    string LOOKUP_COLUMN_NAME = objEventArgs.Data["LOOKUP_COLUMN_NAME"];
                    string LOOKUP_DATA = objEventArgs.Data["LOOKUP_DATA"];//like 다른값 사용을 위해 변수로 사용함.

                    // A ";" is appended before splitting, and every element of the split gets an
                    // Expression with LOOKUP_DATA. When event data has more than one entry, each
                    // expression goes into its own sub-condition from NewCondition. Otherwise it
                    // is added straight to objCondition.
                    LOOKUP_COLUMN_NAME = LOOKUP_COLUMN_NAME + ";";
                    string[] sArray = LOOKUP_COLUMN_NAME.Split(';');
                    for (int i=0;i<sArray.Length;i++)
                    {
                        string LOOKUP_COLUMN_NAME_ = sArray[i];
                        if(objEventArgs.Data.Count > 1)
                        {
                            Condition oC = objCondition.NewCondition();
                            oC.Expression(LOOKUP_COLUMN_NAME_, LOOKUP_DATA);
                        }
                        else
                            objCondition.Expression(LOOKUP_COLUMN_NAME_, LOOKUP_DATA);

                    }
                    objRetrieveEntity.OrderBy("PROJ_NO", bAsc);
                    break;

                // ACTIVETAB and the default case both match PROJ_NO exactly when it is non-empty.
                // An empty PROJ_NO leaves the query unfiltered, sorted by key.
                case "ACTIVETAB":
                    if (_Entity.PROJ_NO != "")
                    {
                        objCondition.Equals("PROJ_NO", _Entity.PROJ_NO);
                    }

                    objRetrieveEntity.OrderBy("PROJ_NO", bAsc);
                    break;
                default:
                    if (_Entity.PROJ_NO != "")
                    {
                        objCondition.Equals("PROJ_NO", _Entity.PROJ_NO);
                    }
                    objRetrieveEntity.OrderBy("PROJ_NO", bAsc);
                    break;
            }

            //-------------------------------------------------------------
            // 데이타 엑세스 권한분석은 반드시 해주어야 한다.
            //-------------------------------------------------------------
            _DataPermission.AccessCondition(objCondition);

            // The query runs with objCondition as extended by the access-permission step above,
            // and Top is taken from the event arguments.
            List<PROJTBMEntity> m_PROJTBMEntitys = Trans.RetrieveEntitys<PROJTBMEntity>(objRetrieveEntity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...[" + m_PROJTBMEntitys.Count);

            //-------------------------------------------------------------
            // "NEXT", "PREV" 조회 요차 후 문제점 해결위한 코드
            //-------------------------------------------------------------
            if (m_PROJTBMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "NEXT")
            {
                // Empty results are mapped by code and return early: NEXT gives DataEOF, PREV
                // gives DataBOF, and FIRST or LAST gives DataBlank. Empty LOOKUP and ACTIVETAB
                // results fall through and leave the entity as it came in.
                _Entity.Exceptions.Add(new LogisticException("PROJ_NO", "DataEOF", "DataEOF"));
                return _Entity;
            }
            else if (m_PROJTBMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "PREV")
            {
                _Entity.Exceptions.Add(new LogisticException("PROJ_NO", "DataBOF", "DataBOF"));
                return _Entity;
            }
            else if (m_PROJTBMEntitys.Count == 0 && (objEventArgs.UDEF_CODE == "FIRST" || objEventArgs.UDEF_CODE == "LAST"))
            {
                _Entity.Exceptions.Add(new LogisticException("PROJ_NO", "DataBlank", "DataBlank"));
                return _Entity;
            }
            else if (m_PROJTBMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "LOOKUP")
            {

            }
            else if (m_PROJTBMEntitys.Count == 0 && objEventArgs.UDEF_CODE == "ACTIVETAB")//화면 강제이동 시 값 넘기도록
            {

            }
            else
            {
                // For the remaining codes, an empty result marks the entity Verified only for
                // CANCEL. Any other code returns it unchanged.
                if (m_PROJTBMEntitys.Count == 0)
                {
                    //메뉴호출 
                    if (objEventArgs.UDEF_CODE == "CANCEL")
                    {
                        _Entity.DATA_STATUS_CODE = "Verified";
                    }

                }
                else
                {
                    // Only the first row is used, because the sort and filter chosen above put the
                    // target record first.
                    PROJTBMEntity m_PROJTBMEntity = m_PROJTBMEntitys[0];

                    Dot.StreamObject.ZZTrace.IXLELIN_DEBUG_LOG = true;

                    _Entity.PROJ_NO = m_PROJTBMEntity.PROJ_NO;
                    _Entity.PROJ_NAME01 = m_PROJTBMEntity.PROJ_NAME01;
                    // Audit timestamps are turned into strings through XConvert, and the security
                    // codes are copied as stored.
                    _Entity.UZADD_DATE = _Convert.ToDateTimeString(m_PROJTBMEntity.ZADD_DATE);
                    _Entity.UZADD_USER = m_PROJTBMEntity.ZADD_USER;
                    _Entity.UZCHG_DATE = _Convert.ToDateTimeString(m_PROJTBMEntity.ZCHG_DATE);
                    _Entity.UZCHG_USER = m_PROJTBMEntity.ZCHG_USER;
                    _Entity.USECURITY_CODE1 = m_PROJTBMEntity.ZSECURITY_CODE1;
                    _Entity.USECURITY_CODE2 = m_PROJTBMEntity.ZSECURITY_CODE2;
                    _Entity.USECURITY_CODE3 = m_PROJTBMEntity.ZSECURITY_CODE3;
                    _Entity.USECURITY_CODE4 = m_PROJTBMEntity.ZSECURITY_CODE4;
                    _Entity.USECURITY_CODE5 = m_PROJTBMEntity.ZSECURITY_CODE5;
                    _Entity.USECURITY_CODE6 = m_PROJTBMEntity.ZSECURITY_CODE6;
                    _Entity.DATA_STATUS_CODE = "Verified";
                }
                 
            }

            return _Entity;
        }

        /// <summary>
        /// Inserts a new row. The steps run in order: add-permission check, Verify, duplicate-key
        /// check, audit and security stamping, then save. Any failure returns before the save.
        /// </summary>
        public UID02118AE AddNew(UID02118AE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02118A", ZZLOGON_ID, "ADDNEW"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02118A", "NotAddnewRight", ""));
                return _Entity;
            }

            // ATVT_CODE is set before Verify, so the returned entity carries it even when
            // validation fails.
            _Entity.ATVT_CODE = "ADDNEW";

            _Entity = Verify(_Entity);

            if (_Entity.Exceptions.Count > 0)
            {
                return _Entity;
            }

            PROJTBMEntity m_PROJTBMEntity = new PROJTBMEntity();

            ZZHDKeyLib objZZHDKeyLib = new ZZHDKeyLib();
            objZZHDKeyLib.Trans = Trans;

            m_PROJTBMEntity.PROJ_NO = _Entity.PROJ_NO;
            // Loads by the PROJ_NO key into the same object. Verified true means a row already
            // exists, which is reported as DataExist with the key as the message.
            Trans.RetrieveEntity(m_PROJTBMEntity);

            if (m_PROJTBMEntity.Verified)
            {
                _Entity.Exceptions.Add(new LogisticException("PROJ_NO", "DataExist", _Entity.PROJ_NO));
                return _Entity;
            }

            m_PROJTBMEntity.ZADD_DATE = DateTime.Now;
            m_PROJTBMEntity.ZADD_USER = ZZLOGON_ID;

            // Recomputes ACCESS_AUTH for PROJTBM immediately before its values are copied onto the
            // new row.
            _DataPermission.TABLE_NAME = "PROJTBM";
            _DataPermission.DataAccessRight();

            // Security codes 1 to 6 and the integer SECURITY_RIGHT come from the current user's
            // access settings, not from the caller's entity.
            m_PROJTBMEntity.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
            m_PROJTBMEntity.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
            m_PROJTBMEntity.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
            m_PROJTBMEntity.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
            m_PROJTBMEntity.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
            m_PROJTBMEntity.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
            m_PROJTBMEntity.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");
 
            _Entity.UZADD_DATE = _Convert.ToDateTimeString(m_PROJTBMEntity.ZADD_DATE);
            _Entity.UZADD_USER = m_PROJTBMEntity.ZADD_USER;
            // ZCHG_DATE and ZCHG_USER are not assigned in this method, so the entity gets whatever
            // the new PROJTBMEntity holds for them.
            _Entity.UZCHG_DATE = _Convert.ToDateTimeString(m_PROJTBMEntity.ZCHG_DATE);
            _Entity.UZCHG_USER = m_PROJTBMEntity.ZCHG_USER;
            _Entity.USECURITY_CODE1 = m_PROJTBMEntity.ZSECURITY_CODE1;
            _Entity.USECURITY_CODE2 = m_PROJTBMEntity.ZSECURITY_CODE2;
            _Entity.USECURITY_CODE3 = m_PROJTBMEntity.ZSECURITY_CODE3;
            _Entity.USECURITY_CODE4 = m_PROJTBMEntity.ZSECURITY_CODE4;
            _Entity.USECURITY_CODE5 = m_PROJTBMEntity.ZSECURITY_CODE5;
            _Entity.USECURITY_CODE6 = m_PROJTBMEntity.ZSECURITY_CODE6;

            // The key and name are copied onto the row just before the save, after the duplicate
            // check has passed.
            m_PROJTBMEntity.PROJ_NO = _Entity.PROJ_NO;  
            m_PROJTBMEntity.PROJ_NAME01 = _Entity.PROJ_NAME01;

            // DATA_STATUS_CODE becomes Verified only after SaveChanges returns.
            Trans.SaveChanges(m_PROJTBMEntity);
            _Entity.DATA_STATUS_CODE = "Verified";
            return _Entity;
        }

        /// <summary>
        /// Updates the name of an existing row. Any exception from the empty-key check or Verify
        /// stops the method before database access.
        /// </summary>
        public UID02118AE Update(UID02118AE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02118A", ZZLOGON_ID, "UPDATE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02118A", "NotUpdateRight", ""));
                return _Entity;
            }

            _Entity.ATVT_CODE = "UPDATE";
 
            if (_Entity.PROJ_NO == "")
            {
                _Entity.Exceptions.Add(new LogisticException("PROJ_NO", "DataMiss", ""));//업데이트 넣을때 가끔빈값으로 들어옴
            }

            _Entity = Verify(_Entity);


            if (_Entity.Exceptions.Count > 0)
            {
                return _Entity;
            }



            // New criteria match PROJ_NO exactly and are then extended by UpdateCondition. A null
            // or unverified result is reported as DataNotFd, and nothing is saved.
            objRetrieveEntity = new CriteriaRetrieve(typeof(PROJTBMEntity));
            objCondition = objRetrieveEntity.NewCondition();

            objCondition.Equals("PROJ_NO", _Entity.PROJ_NO);

            //-------------------------------------------------------------
            // 데이타 엑세스 권한분석은 반드시 해주어야 한다.
            //-------------------------------------------------------------
            _DataPermission.UpdateCondition(objCondition);

            EntityObject objEntityObject = Trans.RetrieveEntity(objRetrieveEntity);

            if (objEntityObject != null)
            {
                PROJTBMEntity m_PROJTBMEntity = (PROJTBMEntity)objEntityObject;

                if (m_PROJTBMEntity.Verified)
                {
                    // Change audit fields are stamped before SaveChanges. The entity is then
                    // refreshed from the saved row, so the caller sees the stored add and change
                    // metadata.
                    m_PROJTBMEntity.ZCHG_DATE = DateTime.Now;
                    m_PROJTBMEntity.ZCHG_USER = ZZLOGON_ID;

                    m_PROJTBMEntity.PROJ_NO = _Entity.PROJ_NO;

                    m_PROJTBMEntity.PROJ_NAME01 = _Entity.PROJ_NAME01;

                    Trans.SaveChanges(m_PROJTBMEntity);

                    _Entity.UZADD_DATE = _Convert.ToDateTimeString(m_PROJTBMEntity.ZADD_DATE);
                    _Entity.UZADD_USER = m_PROJTBMEntity.ZADD_USER;
                    _Entity.UZCHG_DATE = _Convert.ToDateTimeString(m_PROJTBMEntity.ZCHG_DATE);
                    _Entity.UZCHG_USER = m_PROJTBMEntity.ZCHG_USER;
                    _Entity.USECURITY_CODE1 = m_PROJTBMEntity.ZSECURITY_CODE1;
                    _Entity.USECURITY_CODE2 = m_PROJTBMEntity.ZSECURITY_CODE2;
                    _Entity.USECURITY_CODE3 = m_PROJTBMEntity.ZSECURITY_CODE3;
                    _Entity.USECURITY_CODE4 = m_PROJTBMEntity.ZSECURITY_CODE4;
                    _Entity.USECURITY_CODE5 = m_PROJTBMEntity.ZSECURITY_CODE5;
                    _Entity.USECURITY_CODE6 = m_PROJTBMEntity.ZSECURITY_CODE6;
                    _Entity.DATA_STATUS_CODE = "Verified";
                }
                else
                {
                    _Entity.Exceptions.Add(new LogisticException("PROJ_NO", "DataNotFd", ""));
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException("PROJ_NO", "DataNotFd", ""));
            }

            return _Entity;
        }
        /// <summary>
        /// An empty key returns DataMiss without calling Verify. The lookup uses the key plus
        /// DeleteCondition, and a missing or unverified row gives DataNotFd. A successful delete
        /// leaves DATA_STATUS_CODE untouched.
        /// </summary>
        public UID02118AE Delete(UID02118AE _Entity)
        {
            if (!_DocsPermission.AccessRight("UID02118A", ZZLOGON_ID, "DELETE"))
            {
                _Entity.Exceptions.Add(new LogisticException("UID02118A", "NotDeleteRight", ""));
                return _Entity;
            }

            _Entity.ATVT_CODE = "DELETE";
 
            if (_Entity.PROJ_NO == "")
            {
                _Entity.Exceptions.Add(new LogisticException("PROJ_NO", "DataMiss", ""));
                return _Entity;
            }
 

            objRetrieveEntity = new CriteriaRetrieve(typeof(PROJTBMEntity));
            objCondition = objRetrieveEntity.NewCondition();

            objCondition.Equals("PROJ_NO", _Entity.PROJ_NO);

            //-------------------------------------------------------------
            // 데이타 엑세스 권한분석은 반드시 해주어야 한다.
            //-------------------------------------------------------------
            _DataPermission.DeleteCondition(objCondition);

            EntityObject objEntityObject = Trans.RetrieveEntity(objRetrieveEntity);

            if (objEntityObject != null)
            {
                if (objEntityObject.Verified)
                {
                    Trans.DeleteEntity(objEntityObject);
                }
                else
                {
                    _Entity.Exceptions.Add(new LogisticException("PROJ_NO", "DataNotFd", ""));
                    return _Entity;
                }
            }
            else
            {
                _Entity.Exceptions.Add(new LogisticException("PROJ_NO", "DataNotFd", ""));
            }

            return _Entity;
        }
        /// <summary>
        /// Returns the entity unchanged.
        /// </summary>
        public UID02118AE UserDefine(XEventArgs cMethod, UID02118AE _Entity)
        {
            //확장사용자 코드부는 여기에 추가 한다.
            //'-------------------------------------------------------------------------
            //'확장사용자 영역
            //'-------------------------------------------------------------------------

            return _Entity;
        }
    }
}
