/*
 * Handles one record from table PROJTBM, keyed by PROJ_NO, and holds the entity class that carries
 * it. Process opens a writable StreamContext, gives it to the model object and initializes the
 * model before base.Process runs; an exception rolls the context back, and the finally block
 * closes it. OnInit must come first, since it copies the database name, event arguments, view
 * status and logon id from the view. Each handler passes the view's entity to the model, writes
 * the result back only on success, and always hands the returned exceptions to the view.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;


using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
    #region UI
    public class UID02118AUI : BaseAction
    {
        /// <summary>
        /// Tag passed as the source name to every ZZTrace call in this class.
        /// </summary>
        private const string ZFILE_NAME = "UID02118AC";
        private const string IXLELIN_EDITION = "MIN";
        /// <summary>
        /// Shared by OnRetrieve and OnUserDef, so a UDEF_CODE set by one call stays in place until
        /// the next call overwrites it.
        /// </summary>
        private XEventArgs _XEventArgs = new XEventArgs();
        private UID02118AM _UID02118AM = new UID02118AM();
        private WebLookup objWebLookup = new WebLookup();
        private WebOption objWebOption = new WebOption();
        /// <summary>
        /// Only the ACTIVETAB branch of OnRetrieve writes to this panel, setting its VIEW_STATUS
        /// from the saved panel state.
        /// </summary>
        private WebCellsPanel oWebWxfPanel = new WebCellsPanel();
        private Ixlelin.Framework.ZZCaptions _Captions = new Ixlelin.Framework.ZZCaptions();
        /// <summary>
        /// View object holding the entity, saved panel state, event status and stage, and the
        /// exception list; every handler reads and writes through it.
        /// </summary>
        private UID02118AV _UID02118AV = new UID02118AV();

        public UID02118AUI() : base() { }

        /// <summary>
        /// cDefined_Code chooses how the key is prepared before Retrieves. LOOKUP, PICKUP and
        /// ACTIVETAB each have a branch, and any other code, such as the "NEXT" sent by OnDelete,
        /// passes the view's entity unchanged.
        /// </summary>
        public override void OnRetrieve(string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;

            UID02118AE oEntity = _UID02118AV.Entity;

            // LOOKUP puts the search text and column into Data for the model. It also saves them
            // in ZZPanels under "UID02118A", which is where ACTIVETAB reads them back.
            if (cDefined_Code == "LOOKUP")
            {
                if (_UID02118AV.ZZWebOption != "")
                {
                    // The ZZLOOKUP_ANY_COLUMN marker expands to two qualified columns, each led by
                    // ';'. The panel store keeps the marker rather than the expanded list, so a
                    // restored lookup expands it again on the next LOOKUP.
                    if (_UID02118AV.ZZWebOption == "ZZLOOKUP_ANY_COLUMN")
                    {
                        string lookup;
                        lookup = ";PROJTBM.PROJ_NO";
                        lookup += ";PROJTBM.PROJ_NAME01";
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02118AV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = lookup;
                        _UID02118AV.ZZPanels["UID02118A", "lookup"] = _UID02118AV.ZZLookup;
                        _UID02118AV.ZZPanels["UID02118A", "column"] = "ZZLOOKUP_ANY_COLUMN";
                    }
                    else
                    {
                        _XEventArgs.Data["LOOKUP_DATA"] = _UID02118AV.ZZLookup;
                        _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02118AV.ZZWebOption;
                        _UID02118AV.ZZPanels["UID02118A", "lookup"] = _UID02118AV.ZZLookup;
                        _UID02118AV.ZZPanels["UID02118A", "column"] = _UID02118AV.ZZWebOption;
                    }
                }
                else
                {
                    // With no option set, the search falls back to the PROJ_NO column, and that
                    // column is also saved for ACTIVETAB.
                    _XEventArgs.Data["LOOKUP_DATA"] = _UID02118AV.ZZLookup;
                    _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "PROJ_NO";
                    _UID02118AV.ZZPanels["UID02118A", "lookup"] = _UID02118AV.ZZLookup;
                    _UID02118AV.ZZPanels["UID02118A", "column"] = "PROJ_NO";
                }
            }
            else if (cDefined_Code == "PICKUP")
            {
                // ZZEventOpts holds name=value pairs split on '|' and '=', with DecodeBase64 set.
                // Only the PROJ_NO pair is copied into the entity, and PK_DATA below builds a pair
                // of that same form.
                Spliter oSpliter = new Spliter(_UID02118AV.ZZEventOpts);
                oSpliter.Separator = '|';
                oSpliter.Separatorb = '=';
                oSpliter.DecodeBase64 = true;
                oSpliter.Split();
                oEntity.PROJ_NO = oSpliter["PROJ_NO"];
            }
            else if (cDefined_Code == "ACTIVETAB")
            {
                // ACTIVETAB restores the lookup text, column, stage, view status and key from the
                // panel store, so the retrieve repeats the earlier one.
                _UID02118AV.ZZLookup = _UID02118AV.ZZPanels["UID02118A", "lookup"];
                _UID02118AV.ZZWebOption = _UID02118AV.ZZPanels["UID02118A", "column"];
                _UID02118AV.ZZEventStage = _UID02118AV.ZZPanels["UID02118A", "stage"];
                oWebWxfPanel.VIEW_STATUS = _UID02118AV.ZZPanels.getVContexts("UID02118A", "view_status");
                oEntity.PROJ_NO = _UID02118AV.ZZPanels["UID02118A", "XPROJ_NO"];
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE1 ");

            // The result's DATA_STATUS_CODE starts as "Unproven" on a new entity, and the checks
            // below act only on "Verified".
            UID02118AE Result = _UID02118AM.Retrieves(_XEventArgs, oEntity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + Result.DATA_STATUS_CODE);

            foreach (LogisticException logistic in Result.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + logistic.Name + " - " + logistic.Logistic + " - " + logistic.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + Result.Exceptions.Count);

            ZZTrace.Debug(ZFILE_NAME, Result.PROJ_NO);

            // Both branches act the same way. A Verified result replaces the view's entity and
            // copies the event status and stage; any other result leaves the previous entity on
            // screen.
            if (cDefined_Code == "LOOKUP")
            {
                if (Result.DATA_STATUS_CODE == "Verified")
                {
                    _UID02118AV.Entity = Result;
                    _UID02118AV.ZZVIEW_STATUS_CODE = _UID02118AV.ZZEventStatus;
                    _UID02118AV.ZZVIEW_STAGEU_CODE = _UID02118AV.ZZEventStage;
                }
            }
            else
            {
                if (Result.DATA_STATUS_CODE == "Verified")
                {
                    _UID02118AV.Entity = Result;
                    _UID02118AV.ZZVIEW_STATUS_CODE = _UID02118AV.ZZEventStatus;
                    _UID02118AV.ZZVIEW_STAGEU_CODE = _UID02118AV.ZZEventStage;
                }
            }

            // Runs whether or not the entity was replaced, so errors reach the view even from a
            // retrieve that failed.
            _UID02118AV.Exceptions = Result.Exceptions;
        }

        /// <summary>
        /// Commits and replaces the view's entity only when Default returns no exceptions;
        /// otherwise the view keeps its entity and shows the errors.
        /// </summary>
        public override void OnDefault()
        {
            UID02118AE Result = _UID02118AM.Default(_UID02118AV.Entity);

            if (Result.Exceptions.Count == 0)
            {
                base.Trans.Commit();
                _UID02118AV.Entity = Result;
                _UID02118AV.ZZVIEW_STATUS_CODE = _UID02118AV.ZZEventStatus;
                _UID02118AV.ZZVIEW_STAGEU_CODE = _UID02118AV.ZZEventStage;
            }

            _UID02118AV.Exceptions = Result.Exceptions;
        }

        /// <summary>
        /// Same rule as OnDefault: any exception skips the commit and keeps the edited entity in
        /// the view. The exceptions are traced one by one before that check.
        /// </summary>
        public override void OnUpdate()
        {
            UID02118AE Result = _UID02118AM.Update(_UID02118AV.Entity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + Result.DATA_STATUS_CODE);

            foreach (LogisticException logistic in Result.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + logistic.Name + " - " + logistic.Logistic + " - " + logistic.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + Result.Exceptions.Count);

            if (Result.Exceptions.Count == 0)
            {
                base.Trans.Commit();
                _UID02118AV.Entity = Result;
                _UID02118AV.ZZVIEW_STATUS_CODE = _UID02118AV.ZZEventStatus;
                _UID02118AV.ZZVIEW_STAGEU_CODE = _UID02118AV.ZZEventStage;
            }

            _UID02118AV.Exceptions = Result.Exceptions;
        }

        /// <summary>
        /// Insert path with the same commit-on-zero-exceptions rule as OnUpdate.
        /// </summary>
        public override void OnAddNew()
        {
            UID02118AE Result = _UID02118AM.AddNew(_UID02118AV.Entity);

            ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + Result.DATA_STATUS_CODE);

            foreach (LogisticException logistic in Result.Exceptions)
            {
                ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + logistic.Name + " - " + logistic.Logistic + " - " + logistic.Refx);
            }

            ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + Result.Exceptions.Count);

            if (Result.Exceptions.Count == 0)
            {
                base.Trans.Commit();
                _UID02118AV.Entity = Result;
                _UID02118AV.ZZVIEW_STATUS_CODE = _UID02118AV.ZZEventStatus;
                _UID02118AV.ZZVIEW_STAGEU_CODE = _UID02118AV.ZZEventStage;
            }

            _UID02118AV.Exceptions = Result.Exceptions;
        }

        public override void OnDelete()
        {
            // After a clean delete, OnRetrieve("NEXT") runs with the view's entity, which still
            // holds the deleted key, and that entity is replaced only if the retrieve comes back
            // Verified.
            UID02118AE Result = _UID02118AM.Delete(_UID02118AV.Entity);

            if (Result.Exceptions.Count == 0)
            {
                base.Trans.Commit();
                OnRetrieve("NEXT");
                _UID02118AV.ZZVIEW_STATUS_CODE = _UID02118AV.ZZEventStatus;
                _UID02118AV.ZZVIEW_STAGEU_CODE = _UID02118AV.ZZEventStage;
            }

            // This replaces the exception list that the inner OnRetrieve set, so only errors from
            // Delete reach the view.
            _UID02118AV.Exceptions = Result.Exceptions;
        }

        /// <summary>
        /// Fills the shared event arguments with the action, the defined code, the current view
        /// status and the sender name before UserDefine runs. Unlike the other write handlers, it
        /// does not call Trans.Commit.
        /// </summary>
        public override void OnUserDef(string cAction_Code, string cDefined_Code)
        {
            _XEventArgs.UDEF_CODE = cDefined_Code;
            _XEventArgs.Events = cAction_Code;
            _XEventArgs.STATUS_CODE = _UID02118AV.ZZVIEW_STATUS_CODE;
            _XEventArgs.Sender = "UID02118A";
            UID02118AE Result = _UID02118AM.UserDefine(_XEventArgs, _UID02118AV.Entity);

            if (Result.Exceptions.Count == 0)
            {
                _UID02118AV.Entity = Result;
                _UID02118AV.ZZVIEW_STATUS_CODE = _UID02118AV.ZZEventStatus;
                _UID02118AV.ZZVIEW_STAGEU_CODE = _UID02118AV.ZZEventStage;
                ZZTrace.Debug(ZFILE_NAME, cAction_Code + "," + cDefined_Code);
            }

            _UID02118AV.Exceptions = Result.Exceptions;
        }

        public override void Process()
        {
            try
            {
                // The context has to exist and be handed to the model before Initialize and
                // base.Process, because the handlers commit through base.Trans.
                base.Trans = new StreamContext(base.DbName);
                base.Trans.Writeable = true;
                _UID02118AM.Trans = base.Trans;
                _UID02118AM.ZZLiveBlock = _UID02118AV.ZZLiveBlock;
                _UID02118AM.Initialize();
                base.Process();
                ZZTrace.Debug(ZFILE_NAME, "Process");
            }
            catch (LogisticException ex)
            {
                _UID02118AV.Exceptions.Add(ex);
                ZZTrace.Error(ZFILE_NAME, ex);
                try { base.Trans.RollBack(); } catch (Exception x) { ZZTrace.Error(ZFILE_NAME, x); }
            }
            catch (Exception ex)
            {
                ZZTrace.Error(ZFILE_NAME, ex);
                try { base.Trans.RollBack(); } catch (Exception) { }
            }
            finally
            {
                // Closes the context in every path through the method, after a commit or a
                // rollback.
                base.Trans.Close();
                ZZTrace.Debug(ZFILE_NAME, "Finally");
            }
        }

        /// <summary>
        /// The view must initialize from the HttpContext first, since the next lines read DbName,
        /// ZZEventArgs, the status code and the logon id from it; setValue comes last.
        /// </summary>
        public override void OnInit(HttpContext objHttpContext)
        {
            _UID02118AV.OnInit(objHttpContext);
            base.DbName = _UID02118AV.DbName;
            base.ZZEventArgs = _UID02118AV.ZZEventArgs;
            base.ZZVIEW_STATUS_CODE = _UID02118AV.ZZVIEW_STATUS_CODE;
            _UID02118AM.ZZLOGON_ID = _UID02118AV.ZZLOGON_ID;
            _UID02118AV.setValue();
        }

        public override void Render(HtmlTextWriter objTextWriter)
        {
            // getValue runs before Render so the view draws its current values.
            _UID02118AV.getValue();
            _UID02118AV.Render(objTextWriter);
        }
    }
    #endregion UI

    #region Entity
    /// <summary>
    /// Record for one PROJTBM row. AttributeMapping ties PROJ_NO and PROJ_NAME01 to their columns;
    /// the other members carry status, security and audit values and the exceptions.
    /// </summary>
    public class UID02118AE : EntityObject
    {
        private string _PROJ_NO = "";
        private string _PROJ_NAME01 = "";
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "PROJ_NO")]
        public string PROJ_NO
        {
            get { return _PROJ_NO; }
            set { _PROJ_NO = value; }
        }
        [AttributeMapping(TableName = "PROJTBM", ColumnName = "PROJ_NAME01")]
        public string PROJ_NAME01
        {
            get { return _PROJ_NAME01; }
            set { _PROJ_NAME01 = value; }
        }
        /// <summary>
        /// Public field holding a fresh list for each entity. The handlers treat Count == 0 as
        /// success.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();
        public string DATA_STATUS_CODE
        {
            get { return _DATA_STATUS_CODE; }
            set { _DATA_STATUS_CODE = value; }
        }

        private string _DATA_ATVT_CODE = "";
        public string DATA_ATVT_CODE
        {
            get { return _DATA_ATVT_CODE; }
            set { _DATA_ATVT_CODE = value; }
        }


        /// <summary>
        /// Retrieve results count as found only once this value changes from "Unproven" to
        /// "Verified".
        /// </summary>
        private string _DATA_STATUS_CODE = "Unproven";

        private string _ATVT_CODE = "";


        private string _P_DATA = "";


        private Wxf _Wxf = new Wxf();


        public string ATVT_CODE
        {
            get { return _ATVT_CODE; }
            set { _ATVT_CODE = value; }
        }


        public string P_DATA
        {
            get { return _P_DATA; }
            set { _P_DATA = value; }
        }

        public Wxf Wxf
        {
            get { return _Wxf; }
            set { _Wxf = value; }
        }

        /// <summary>
        /// Built fresh on each read from the current key. For example, PROJ_NO "P01" gives the
        /// Base64 form of the text "PROJ_NO=P01".
        /// </summary>
        public string PK_DATA
        {
            get
            {
                return ZZGeneral.Base64Encoder("PROJ_NO=" + PROJ_NO);
            }
        }
        private string _USECURITY_CODE1 = "";
        private string _USECURITY_CODE2 = "";
        private string _USECURITY_CODE3 = "";
        private string _USECURITY_CODE4 = "";
        private string _USECURITY_CODE5 = "";
        private string _USECURITY_CODE6 = "";
        /// <summary>
        /// Starts at 50 unless a caller sets it.
        /// </summary>
        private int _USECURITY_RIGHT = 50;
        public string USECURITY_CODE1
        {
            get { return _USECURITY_CODE1; }
            set { _USECURITY_CODE1 = value; }
        }
        public string USECURITY_CODE2
        {
            get { return _USECURITY_CODE2; }
            set { _USECURITY_CODE2 = value; }
        }
        public string USECURITY_CODE3
        {
            get { return _USECURITY_CODE3; }
            set { _USECURITY_CODE3 = value; }
        }
        public string USECURITY_CODE4
        {
            get { return _USECURITY_CODE4; }
            set { _USECURITY_CODE4 = value; }
        }
        public string USECURITY_CODE5
        {
            get { return _USECURITY_CODE5; }
            set { _USECURITY_CODE5 = value; }
        }
        public string USECURITY_CODE6
        {
            get { return _USECURITY_CODE6; }
            set { _USECURITY_CODE6 = value; }
        }
        public int USECURITY_RIGHT
        {
            get { return _USECURITY_RIGHT; }
            set { _USECURITY_RIGHT = value; }
        }
        /// <summary>
        /// The add and change audit values, dates included, are kept as plain strings that start
        /// empty.
        /// </summary>
        private string _UZADD_DATE = "";
        private string _UZADD_USER = "";
        private string _UZCHG_DATE = "";
        private string _UZCHG_USER = "";
        public string UZADD_DATE
        {
            get { return _UZADD_DATE; }
            set { _UZADD_DATE = value; }
        }
        public string UZADD_USER
        {
            get { return _UZADD_USER; }
            set { _UZADD_USER = value; }
        }
        public string UZCHG_DATE
        {
            get { return _UZCHG_DATE; }
            set { _UZCHG_DATE = value; }
        }
        public string UZCHG_USER
        {
            get { return _UZCHG_USER; }
            set { _UZCHG_USER = value; }
        }
    }
    #endregion

}
