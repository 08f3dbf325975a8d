/*
 * Drives one screen for a project record: OnInit reads the request's status values, builds the
 * form (two project fields, custom fields, permission-gated captions, a hidden box), the quick
 * lookup and a 15-row grid, then initialises the window. setValue and getValue copy between the
 * on-screen controls and the shared UID02118AE entity. Render builds the toolbars, turns the
 * lookup option and text into a grid filter, writes the view codes back into the status store and
 * renders the window. OnInit must run before Render, because it creates Trans, sets DbName and
 * adds the panels, form and grid that Render later uses.
 */
using System;
using System.Web;
using System.Collections.Generic;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
	/// <summary>
	/// UID02118A 專案基本資料
	/// </summary>
	public class UID02118AV
	{
    /// <summary>
    /// Used as the source name for the ZZTrace calls in OnInit and Render.
    /// </summary>
    private const string ZFILE_NAME = "UID02118AV";
    /// <summary>
    /// Passed to the grid as its ZZMUKI_EDITION in OnInit.
    /// </summary>
    private const string IXLELIN_EDITION="MIN";
    /// <summary>
    /// Created only in OnInit, so it is null until OnInit runs.
    /// </summary>
    private XForm oXForm;
    /// <summary>
    /// Created in OnInit from DbName and handed to the converter, permission check, dbTab, window,
    /// lookup, dependencies, toolbars and grid, so they all share one StreamContext.
    /// </summary>
    private StreamContext Trans;
    
    /// <summary>
    /// OnInit replaces this instance with the panels built by dbTab, so anything written to it, or
    /// set through ZZPanels, before OnInit is lost.
    /// </summary>
    private WebPanels objWebPanels = new WebPanels();
    private XEventArgs objXEventArgs = new XEventArgs();
      
    private ZZDocsPermission _DocsPermission = new ZZDocsPermission();
    /// <summary>
    /// Bound to the HttpContext in OnInit and read there for the event and view values. setValue
    /// reads IsPostBack from it, and Render writes the view codes back into it before handing it to
    /// the window.
    /// </summary>
    private XStatus _STATUS_DATA = new XStatus();
    private WebLookup _WebLookup = new WebLookup();  
    private WebOption _WebOption = new WebOption();  
    private Window oWindow = new Window();
    private WebBTNS objWebBTNS = new WebBTNS();
    private WebCellsPanel _WebCellsPanel = new WebCellsPanel();
    private WebTextBox objPROJTBM_PROJ_NO = new WebTextBox();
    private WebTextBox objPROJTBM_PROJ_NAME01 = new WebTextBox();

    /// <summary>
    /// The six security captions reach the form only when the SECURITY_CODE access check in OnInit
    /// passes, but getValue fills their text either way.
    /// </summary>
    private WebCaption	objPROJTBM_USECURITY_CODE1 = new WebCaption();
    private WebCaption	objPROJTBM_USECURITY_CODE2 = new WebCaption();
    private WebCaption	objPROJTBM_USECURITY_CODE3 = new WebCaption();
    private WebCaption	objPROJTBM_USECURITY_CODE4 = new WebCaption();
    private WebCaption	objPROJTBM_USECURITY_CODE5 = new WebCaption();
    private WebCaption	objPROJTBM_USECURITY_CODE6 = new WebCaption();

    /// <summary>
    /// Audit captions, filled by getValue and added to the form under the same access check as the
    /// security captions.
    /// </summary>
    private WebCaption	objPROJTBM_UZADD_DATE = new WebCaption();
    private WebCaption	objPROJTBM_UZADD_USER = new WebCaption();
    private WebCaption	objPROJTBM_UZCHG_DATE = new WebCaption();
    private WebCaption	objPROJTBM_UZCHG_USER = new WebCaption();
    private WebCaption	objPROJTBM_USECURITY_RIGHT = new WebCaption();
    private WebCaption	objPROJTBM_USTAGE_CODE = new WebCaption();

    /// <summary>
    /// Added to the form in every case with status HIDDEN and Index 102002, which falls between
    /// PROJ_NO (102000) and PROJ_NAME01 (103000).
    /// </summary>
    private WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();
    private WebCaption	objPROJTBM_XUID_CODE = new WebCaption();

    /// <summary>
    /// Holds one control for each custom-field record read in OnInit, in record order.
    /// </summary>
    private List<AComponent> _ZZCDFComponents = new List<AComponent>();
 
    /// <summary>
    /// Handed to the window in Render, so any entries added before Render are passed to
    /// oWindow.Render.
    /// </summary>
    public List<LogisticException> Exceptions = new List<LogisticException>();
    
    
    private string _ATVT_CODE = "";	  				
    private string UID_CODE = "UID02118A";			
    private string _DbName = "";					
	  private string _DATA_STATUS_CODE="NONE";	
	  private string _LOGON_LANG = "";				

    //存放在 XStatus 的參數
    private string _ZZLiveBlock = "";
    /// <summary>
    /// These backing fields are loaded from _STATUS_DATA in OnInit through the properties at the
    /// end of the class.
    /// </summary>
    private string _ZZEventOpts = "";
    private string _ZZVIEW_STATUS_CODE = "";
    private string _ZZVIEW_STAGEU_CODE = "";
    
    private string _ZZEventStatus = "";
    private string _ZZEventStage = "";
    private string _ZZEventArgs = "";
    private string _ZZLOGON_ID = "";

    private XConvert _Convert = new XConvert();
    private ZZCaptions _Captions = new ZZCaptions();
			
    /// <summary>
    /// Shared by setValue, getValue and Render, which reads its DATA_STATUS_CODE for the button
    /// sets and its PK_DATA for the grid pointer.
    /// </summary>
    private UID02118AE _UID02118AEntity = new UID02118AE();

    
    public UID02118AV()
    {
    }
    


    /// <summary>
    /// Copies the two editable text boxes into the entity. On a request where the IsPostBack entry
    /// is empty, a non-empty lnk_PROJTBM_PROJ_NO request value replaces the box value. For example,
    /// with lnk_PROJTBM_PROJ_NO=P001 the entity gets "P001" whatever the box holds.
    /// </summary>
    public void setValue()								
    {
      _UID02118AEntity.PROJ_NO = _Convert.ToString(objPROJTBM_PROJ_NO.Text);
      if (_STATUS_DATA["IsPostBack"] == "")
      {
        if (ZZGeneral.XRequest("lnk_PROJTBM_PROJ_NO") != "") _UID02118AEntity.PROJ_NO = ZZGeneral.XRequest("lnk_PROJTBM_PROJ_NO");
      }
      // PROJ_NAME01 always comes from its text box; the request parameter only affects PROJ_NO.
      _UID02118AEntity.PROJ_NAME01 = _Convert.ToString(objPROJTBM_PROJ_NAME01.Text);
    }
    
    /// <summary>
    /// Copies entity values into the controls and also stores PROJ_NO under the panel key XPROJ_NO.
    /// The security and audit captions get text even when the access check kept them off the form.
    /// </summary>
    public void getValue()								
    {															
      objWebPanels["UID02118A", "XPROJ_NO"] = _Convert.ToString(_UID02118AEntity.PROJ_NO);
      objPROJTBM_PROJ_NO.Text = _Convert.ToString(_UID02118AEntity.PROJ_NO);
      objPROJTBM_PROJ_NAME01.Text = _Convert.ToString(_UID02118AEntity.PROJ_NAME01);

      objPROJTBM_USECURITY_CODE1.Text = _UID02118AEntity.USECURITY_CODE1;
      objPROJTBM_USECURITY_CODE2.Text = _UID02118AEntity.USECURITY_CODE2;
      objPROJTBM_USECURITY_CODE3.Text = _UID02118AEntity.USECURITY_CODE3;
      objPROJTBM_USECURITY_CODE4.Text = _UID02118AEntity.USECURITY_CODE4;
      objPROJTBM_USECURITY_CODE5.Text = _UID02118AEntity.USECURITY_CODE5;
      objPROJTBM_USECURITY_CODE6.Text = _UID02118AEntity.USECURITY_CODE6;
      
      // This is the only value here converted with ToString instead of being assigned directly or
      // passed through _Convert.
      objPROJTBM_USECURITY_RIGHT.Text = _UID02118AEntity.USECURITY_RIGHT.ToString();
      
      objPROJTBM_UZADD_DATE.Text = _UID02118AEntity.UZADD_DATE;
      objPROJTBM_UZADD_USER.Text = _UID02118AEntity.UZADD_USER;
      objPROJTBM_UZCHG_DATE.Text = _UID02118AEntity.UZCHG_DATE;
      objPROJTBM_UZCHG_USER.Text = _UID02118AEntity.UZCHG_USER;
    }

    public void OnInit(HttpContext objHttpContext)
    {                  
      // Sets the screen code again before it is written to the status store and used to key
      // captions, dbTab, XDepend, ZZCDF and the form.
      UID_CODE = "UID02118A";
      DbName = ZZGeneral.DbName();
      // The status store must be bound to the context before any of the reads below. The two codes
      // written here identify this screen and its query within the store.
      _STATUS_DATA.OnInit(objHttpContext);                
      _STATUS_DATA["ZZXUID_CODE"] = UID_CODE;
      _STATUS_DATA["ZZUSQL_CODE"] = "QID02118A";  
      ZZEventOpts = _STATUS_DATA["ZZEventOpts"];
      ZZLiveBlock = _STATUS_DATA["ZZLiveBlock"];
			LOGON_LANG = _STATUS_DATA["LOGON_LANG"];			
      ZZEventStatus = _STATUS_DATA["ZZEventStatus"];      
      ZZEventStage = _STATUS_DATA["ZZEventStage"];      
      ZZEventArgs = _STATUS_DATA["ZZEventArgs"];

	  ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
      ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];

      Trans = new StreamContext(DbName);

      ZZTrace.Debug(ZFILE_NAME, "...123456...---" + ZZLiveBlock);

      XLiveManagement mgr = XLiveManagement.getInstance();
      mgr.DbName = DbName;
      // The logon id is fetched from the live-block manager under the ZZLiveBlock key read from
      // the status store above.
      ZZLOGON_ID = mgr[ZZLiveBlock].getValue("LOGON_ID");

	  // The language from the status store takes priority; the live block supplies it only when
	  // the store had none.
	  if (LOGON_LANG == "") LOGON_LANG = mgr[ZZLiveBlock].getValue("LOGON_LANG");   

      _Convert.ZZLiveBlock = ZZLiveBlock;
      _Convert.Trans = Trans;        
      _Captions = new ZZCaptions();
      _Captions.DbName = DbName;
      
	  _DocsPermission.Trans = Trans;
      
	  dbTab objdbTab = new dbTab();
      objdbTab.UID_CODE = UID_CODE;
      objdbTab.Trans = Trans;
      objdbTab.Create();                  
      // dbTab.Create builds the panels from UID_CODE and Trans; the result becomes the shared
      // panel set that is added to the window.
      objWebPanels = objdbTab.Panels;

      oWindow.AddPanels(objWebPanels);        
      oWindow.Trans = Trans;
      oWindow.ZZLiveBlock = ZZLiveBlock;
      oWindow.LOGON_LANG = LOGON_LANG;

      ZZSetting objZZSetting = new ZZSetting();
      objZZSetting.Trans = Trans;
      
      _Captions.LoadCaption();

    	//啟動 Quick_Option 框
      _WebOption.Name = "Txt_Quick_Field";
			_WebOption.STATUS_CODE = "VIEW";
    	_WebOption.VIEW_STATUS_CODE = "VIEW";
    	  

			// The setting defaults to YES. When it is true, an any-column entry is added first and
			// the option box is switched to HIDDEN.
			bool LOOKUP_ANY_COLUMN = objZZSetting.getBoolean("ZZLOOKUP_ANY_COLUMN","YES");
			if (LOOKUP_ANY_COLUMN) 
			{
				_WebOption.Add("ZZLOOKUP_ANY_COLUMN", _Captions.Caption(UID_CODE, "lbl_ZZLOOKUP_ANY_COLUMN"));					
		    //隱藏 Quick_Field
		    _WebOption.STATUS_CODE = "HIDDEN";
		    _WebOption.VIEW_STAGEU_CODE = "HIDDEN";		
			}

      
		  // These option values are the column names that Render passes to AddXWhereClause when
		  // one of them is picked.
		  _WebOption.Add("PROJTBM.PROJ_NO", _Captions.Caption(UID_CODE, "lbl_PROJ_NO"));	
		  _WebOption.Add("PROJTBM.PROJ_NAME01", _Captions.Caption(UID_CODE, "lbl_PROJ_NAME01"));	  

      // The lookup carries the option list, so the option and lookup text read in Render come from
      // the same control pair.
      _WebLookup.UGET_CODE = "QDD02118A";
      _WebLookup.Trans = Trans;
      _WebLookup.DbName = DbName;
      _WebLookup.XWebOption = _WebOption;
      oWindow.AddLookUp(_WebLookup);        
      
      XOption objXOption = new XOption();
      objXOption.UID_CODE = UID_CODE;
      objXOption.Trans = Trans;

      //XDepend 相依
      XDepend objXDepend = new XDepend();
      objXDepend.UID_CODE = UID_CODE;	  
      objXDepend.Trans = Trans;
	  	
      ZZCDF objZZCDF = new ZZCDF();
      objZZCDF.UID_CODE = UID_CODE;	  
      objZZCDF.Trans = Trans;
	  
      oXForm = new XForm();
      oXForm.UID_CODE = UID_CODE;	
      oXForm.DbName = DbName;
      
      // PROJ_NO has STATUS_CODE ADDNEW only, while PROJ_NAME01 below lists ADDNEW,UPDATE. Both are
      // compulsory; their Index values 102000 and 103000 are what the custom fields' ORDINAL
      // values sit alongside.
      objPROJTBM_PROJ_NO.Name = "Txt_PROJTBM_PROJ_NO";
      objPROJTBM_PROJ_NO.OnBlurEvents = "";
      objPROJTBM_PROJ_NO.Length = 18;
      objPROJTBM_PROJ_NO.Height = 0;
      objPROJTBM_PROJ_NO.Decimal_Point = 0;
		
      objPROJTBM_PROJ_NO.STATUS_CODE = "ADDNEW";
      objPROJTBM_PROJ_NO.Compulsory = true;
      objPROJTBM_PROJ_NO.Caption = _Captions.Caption(UID_CODE, "lbl_PROJ_NO");
      objPROJTBM_PROJ_NO.COLSPAN = 1;
      objPROJTBM_PROJ_NO.ROWSPAN = 1;
      objPROJTBM_PROJ_NO.Index = 102000;
      objPROJTBM_PROJ_NO.NEW_LINE = true ;
      objPROJTBM_PROJ_NO.NEW_CELL = true ;
      objPROJTBM_PROJ_NO.LINE_REVEAL = false;
      oXForm.AddObject(objPROJTBM_PROJ_NO);

      objPROJTBM_PROJ_NAME01.Name = "Txt_PROJTBM_PROJ_NAME01";
      objPROJTBM_PROJ_NAME01.OnBlurEvents = "";
      objPROJTBM_PROJ_NAME01.Length = 40;
      objPROJTBM_PROJ_NAME01.Height = 0;
      objPROJTBM_PROJ_NAME01.Decimal_Point = 0;
		
      objPROJTBM_PROJ_NAME01.STATUS_CODE = "ADDNEW,UPDATE";
      objPROJTBM_PROJ_NAME01.Compulsory = true;
      objPROJTBM_PROJ_NAME01.Caption = _Captions.Caption(UID_CODE, "lbl_PROJ_NAME01");
      objPROJTBM_PROJ_NAME01.COLSPAN = 1;
      objPROJTBM_PROJ_NAME01.ROWSPAN = 1;
      objPROJTBM_PROJ_NAME01.Index = 103000;
      objPROJTBM_PROJ_NAME01.NEW_LINE = true ;
      objPROJTBM_PROJ_NAME01.NEW_CELL = true ;
      objPROJTBM_PROJ_NAME01.LINE_REVEAL = false;
      oXForm.AddObject(objPROJTBM_PROJ_NAME01);
      
      // Process loads the custom-field records. Each record becomes a control chosen by
      // CDF_TP_CODE: D gives a date box, L a check box, N a float box, and any other code a text
      // box. For example, type N with CDF_CODE AMT yields a WebFloatBox named Txt_CDF_AMT.
      objZZCDF.Process();
      foreach(VContexts objRecord in objZZCDF.ZZCDFS)
      {
        AComponent objX;
				if (objRecord.getValue("CDF_TP_CODE") == "D") {
					objX = new WebDateBox(); } else
				if (objRecord.getValue("CDF_TP_CODE") == "L") {
					objX = new WebCheckBox(); } else
				if (objRecord.getValue("CDF_TP_CODE") == "N") {
					objX = new WebFloatBox(); } else {
					objX = new WebTextBox(); }
				
        objX.Name = "Txt_CDF_" + objRecord.getValue("CDF_CODE");
				objX.Length =  objRecord.getInteger("CDF_LENGTH");
				objX.Height = 1;
				objX.Decimal_Point=  objRecord.getInteger("DECIMAL_POINT");
				
				objX.STATUS_CODE = objRecord.getValue("STATUS_CODE");
				// A field is compulsory exactly when its column is not nullable.
				objX.Compulsory = !objRecord.getBoolean("COLUMN_NULLABLE");
				// A non-empty LABEL_ID is looked up as a caption; otherwise the record's
				// CDF_NAME01 is shown as is.
				if (objRecord.getValue("LABEL_ID") != "") {
					objX.Caption = _Captions.Caption(UID_CODE, objRecord.getValue("LABEL_ID")); }
				else {
					objX.Caption = objRecord.getValue("CDF_NAME01"); }
				objX.COLSPAN = 1;
				objX.ROWSPAN = 1;
				// Index comes from ORDINAL, the same property the fixed fields set to 102000,
				// 102002 and 103000.
				objX.Index = objRecord.getInteger("ORDINAL");
				objX.NEW_LINE = true;
				objX.NEW_CELL = true;
				objX.LINE_REVEAL = false;				
				_ZZCDFComponents.Add(objX);
				oXForm.AddObject(objX);
      }
			
      // Security, stage and audit captions are attached with AuthObject only when the logon id
      // passes the SECURITY_CODE access check. NEW_LINE is set true on codes 1, 3 and 5 and left
      // at its default on 2, 4 and 6.
      if (_DocsPermission.AccessRight(UID_CODE, ZZLOGON_ID, "SECURITY_CODE")) 
      {
        objPROJTBM_USECURITY_CODE1.NEW_LINE = true;
        objPROJTBM_USECURITY_CODE1.Name = "Txt_PROJTBM_USECURITY_CODE1";
        objPROJTBM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE1");
        oXForm.AuthObject(objPROJTBM_USECURITY_CODE1);
        
        objPROJTBM_USECURITY_CODE2.Name = "Txt_PROJTBM_USECURITY_CODE2";
        objPROJTBM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE2");
        oXForm.AuthObject(objPROJTBM_USECURITY_CODE2);
        
        objPROJTBM_USECURITY_CODE3.NEW_LINE = true;
        objPROJTBM_USECURITY_CODE3.Name = "Txt_PROJTBM_USECURITY_CODE3";
        objPROJTBM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE3");
        oXForm.AuthObject(objPROJTBM_USECURITY_CODE3);
        
        objPROJTBM_USECURITY_CODE4.Name = "Txt_PROJTBM_USECURITY_CODE4";
        objPROJTBM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE4");
        oXForm.AuthObject(objPROJTBM_USECURITY_CODE4);
        
        objPROJTBM_USECURITY_CODE5.NEW_LINE = true;
        objPROJTBM_USECURITY_CODE5.Name = "Txt_PROJTBM_USECURITY_CODE5";
        objPROJTBM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE5");
        oXForm.AuthObject(objPROJTBM_USECURITY_CODE5);
        
        objPROJTBM_USECURITY_CODE6.Name = "Txt_PROJTBM_USECURITY_CODE6";
        objPROJTBM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_CODE6");
        oXForm.AuthObject(objPROJTBM_USECURITY_CODE6);
        

        objPROJTBM_USECURITY_RIGHT.NEW_LINE = true;
        objPROJTBM_USECURITY_RIGHT.Name = "Txt_PROJTBM_USECURITY_RIGHT";
        objPROJTBM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE, "lbl_USECURITY_RIGHT");
        oXForm.AuthObject(objPROJTBM_USECURITY_RIGHT);

        // NEW_LINE false keeps the stage caption on the same line as USECURITY_RIGHT; its text is
        // set in Render from ZZVIEW_STAGEU_CODE.
        objPROJTBM_USTAGE_CODE.NEW_LINE = false;
        objPROJTBM_USTAGE_CODE.Name = "Txt_PROJTBM_USTAGE_CODE";
        objPROJTBM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_USTAGE_CODE");
        oXForm.AuthObject(objPROJTBM_USTAGE_CODE);
        

        objPROJTBM_UZADD_DATE.NEW_LINE = true;
        objPROJTBM_UZADD_DATE.Name = "Txt_PROJTBM_UZADD_DATE";
        objPROJTBM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_DATE");
        oXForm.AuthObject(objPROJTBM_UZADD_DATE);
        
        objPROJTBM_UZADD_USER.Name = "Txt_PROJTBM_UZADD_USER";
        objPROJTBM_UZADD_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZADD_USER");
        oXForm.AuthObject(objPROJTBM_UZADD_USER);
        
        objPROJTBM_UZCHG_DATE.NEW_LINE = true;
        objPROJTBM_UZCHG_DATE.Name = "Txt_PROJTBM_UZCHG_DATE";
        objPROJTBM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_DATE");
        oXForm.AuthObject(objPROJTBM_UZCHG_DATE);
        
        objPROJTBM_UZCHG_USER.Name = "Txt_PROJTBM_UZCHG_USER";
        objPROJTBM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE, "lbl_UZCHG_USER");
        oXForm.AuthObject(objPROJTBM_UZCHG_USER);
      }

      objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE";
      objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_UXDIR_CODE");		
      objDATA_VFS_UXDIR_CODE.NEW_CELL = true ;
      objDATA_VFS_UXDIR_CODE.NEW_LINE = true ;
      objDATA_VFS_UXDIR_CODE.Index = 102002;
      objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";
      oXForm.AddObject(objDATA_VFS_UXDIR_CODE);

      
      // Unlike the captions above, this one is attached without the access check, and its text is
      // fixed to the screen code.
      objPROJTBM_XUID_CODE.NEW_LINE = true;
      objPROJTBM_XUID_CODE.Name = "Txt_PROJTBM_XUID_CODE";
      objPROJTBM_XUID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl_XUID_CODE");
      objPROJTBM_XUID_CODE.Text = "UID02118A";
      oXForm.AuthObject(objPROJTBM_XUID_CODE);			
      // The returned caption is not stored.
      _Captions.Caption(UID_CODE, "lbl_XUID_CODE");
      
      			
      // Dependencies are added after every form object, and the form is added to the window only
      // once it is complete.
      objXDepend.Process();      
      oXForm.AddXDepend(objXDepend.Depends);  
      oWindow.AddWebForm(oXForm);        
                          
      // The grid uses query code QID02118A, the same value written to ZZUSQL_CODE in the status
      // store, and shows 15 rows per page.
      _WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;
      _WebCellsPanel.Name = "Wxf";
      _WebCellsPanel.UID_CODE = UID_CODE;
      _WebCellsPanel.USQL_CODE = "QID02118A";				
      _WebCellsPanel.STATUS_CODE = "VIEW";
			_WebCellsPanel.IsRender = true;
      _WebCellsPanel.DbName = DbName;
			_WebCellsPanel.PageSize = 15;

      _WebCellsPanel.OnInit(objHttpContext);	      
			_WebCellsPanel.WxfLook_Up = true;
      // The grid is added to the window only when it has a query code.
      if (_WebCellsPanel.USQL_CODE != "") {
       	oWindow.AddWxfPanel(_WebCellsPanel);}
      
      oWindow.DbName = DbName;
      // The window is initialised last, after its panels, lookup, form and grid have been added.
      oWindow.OnInit(objHttpContext);         		
    }
    
    
    public void Render(System.Web.UI.HtmlTextWriter objTextWriter)
    {
			// The grid's view status and the current view stage are stored in the shared panels
			// before the toolbars are built.
			objWebPanels.setValue("UID02118A", "view_status", _WebCellsPanel.VIEW_STATUS);
      objWebPanels["UID02118A", "stage"] = ZZVIEW_STAGEU_CODE;
      
      dbToolbar objToolBar = new dbToolbar();
      objToolBar.BTNS_CODE = "BASIC;";
      objToolBar.UID_CODE = UID_CODE;
      objToolBar.Trans = Trans;
      objToolBar.DATA_STATUS_CODE = _UID02118AEntity.DATA_STATUS_CODE;
      objToolBar.Process();
      objWebBTNS = objToolBar.XWebBTNS;
      
        
      ZZBTNS objPushButton = new ZZBTNS();
      objPushButton.BTNS_CODE = "UID02118A_FUNS;Basic_VFS";			
      objPushButton.UID_CODE = UID_CODE;
      objPushButton.BTN_CLASS_CODE = "FUNS";
      objPushButton.Trans = Trans;
      objPushButton.DATA_STATUS_CODE = _UID02118AEntity.DATA_STATUS_CODE;		

      objPushButton.Process();
        
      ZZBTNS objPrintButton = new ZZBTNS();
      objPrintButton.BTNS_CODE = "ADVANCE;UID02118A";			
      objPrintButton.UID_CODE = UID_CODE;
      objPrintButton.BTN_CLASS_CODE = "PRINT";
      objPrintButton.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
      objPrintButton.Trans = Trans;
      objPrintButton.DATA_STATUS_CODE = _UID02118AEntity.DATA_STATUS_CODE;		

      objPrintButton.Process();

      oWindow.AddToolBar(objWebBTNS);			
      
      // The view codes are written back to the status store so the next request's OnInit reads
      // them again.
      objPROJTBM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE;
      _STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;      
      _STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;
      oWindow.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
      oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;			
      
      _WebCellsPanel.Trans = Trans;
      _WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
      _WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
      
      _WebCellsPanel.ZZEventArgs = ZZEventArgs;		      
			// The grid pointer is set to the entity key that getValue and setValue work with.
			_WebCellsPanel.Pointer_Value = _UID02118AEntity.PK_DATA;
      if (_WebCellsPanel.USQL_CODE != "")
      {
        // A filter is added only when both the option and the lookup text are non-empty. Option
        // text containing ';' is used as a column list, the any-column entry searches both project
        // columns, and any other value is treated as one column. For example, option
        // PROJTBM.PROJ_NAME01 with text "north" calls AddXWhereClause("", "PROJTBM.PROJ_NAME01",
        // "north").
        if (_WebOption.Text != "" && _WebLookup.Text != "")
        {
          // Each column name is prefixed with ';', giving ";PROJTBM.PROJ_NO;PROJTBM.PROJ_NAME01".
          string _XMASTER_COLUMNS = "";
		      _XMASTER_COLUMNS += ";PROJTBM.PROJ_NO";				      
		      _XMASTER_COLUMNS += ";PROJTBM.PROJ_NAME01";
		      
		      // The chosen option is written through ZZTrace.Error, not Debug.
		      ZZTrace.Error(ZFILE_NAME, "lookup_xxxxxx"+ _WebOption.Text);
		      if (_WebOption.Text.IndexOf(";") >= 0 )
		      {		      
            _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", _WebOption.Text, _WebLookup.Text);
          }
          else if (_WebOption.Text == "ZZLOOKUP_ANY_COLUMN")
          {            
            _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", _XMASTER_COLUMNS, _WebLookup.Text);
          }
          else
          {            
            _WebCellsPanel.AddXWhereClause("", _WebOption.Text, _WebLookup.Text);
          }
        }
      }
      // The grid must run Process after its pointer, view codes and any where clause have been
      // set.
      _WebCellsPanel.Process();        
      
      // The window receives the updated status store, a fixed screen code, an empty template,
      // Trans and the exception list before rendering.
      oWindow.WindowsStatus = _STATUS_DATA;
    	oWindow.UID_CODE = "UID02118A";
      oWindow.Template = "";
      oWindow.Trans = Trans;            
      oWindow.Exceptions = Exceptions;      
      oWindow.Render(objTextWriter);
    }

    
    /// <summary>
    /// Replacing the entity changes what getValue shows and what setValue fills, and what Render
    /// reads for its status code and grid pointer.
    /// </summary>
    public UID02118AE Entity
    {
      get { return _UID02118AEntity; }
      set { _UID02118AEntity = value; }
    }
    
    /// <summary>
    /// Text set here before Render, together with ZZWebOption, decides whether and how the grid is
    /// filtered.
    /// </summary>
    public string ZZLookup
    {
      get { return _WebLookup.Text; }
      set { _WebLookup.Text = value; }
    }

    /// <summary>
    /// Holds the selected option value, such as PROJTBM.PROJ_NO or ZZLOOKUP_ANY_COLUMN, that Render
    /// tests.
    /// </summary>
    public string ZZWebOption
    {
      get { return _WebOption.Text; }
      set { _WebOption.Text = value; }
    }
    
    /// <summary>
    /// OnInit overwrites this with dbTab's panels, so a value set earlier does not survive.
    /// </summary>
    public WebPanels ZZPanels
    {
      get { return objWebPanels; }
      set { objWebPanels = value; }
    }
    
		/// <summary>
		/// OnInit assigns this from ZZGeneral.DbName(), replacing any value set before it.
		/// </summary>
		public string DbName
		{
			get { return _DbName; }
			set { _DbName = value; }
		}
		
		/// <summary>
		/// Loaded from the status store in OnInit and used as the key into the live-block manager
		/// and by the converter and window.
		/// </summary>
		public string ZZLiveBlock
		{
			get { return _ZZLiveBlock; }
			set { _ZZLiveBlock = value; }
		}

    
		/// <summary>
		/// Filled in OnInit from the live block and used for the SECURITY_CODE access check.
		/// </summary>
		public string ZZLOGON_ID
		{
			get { return _ZZLOGON_ID; }
			set { _ZZLOGON_ID = value; }
		}		


		public string ZZEventOpts
		{
			get { return _ZZEventOpts; }
			set { _ZZEventOpts = value; }
		}
		/// <summary>
		/// Read from the status store in OnInit and written back in Render, where it also goes to
		/// the window and grid.
		/// </summary>
		public string ZZVIEW_STATUS_CODE
		{
			get { return _ZZVIEW_STATUS_CODE; }
			set { _ZZVIEW_STATUS_CODE = value; }
		}
		
		/// <summary>
		/// Shown as the stage caption's text and passed to the print buttons, window and grid in
		/// Render.
		/// </summary>
		public string ZZVIEW_STAGEU_CODE
		{
			get { return _ZZVIEW_STAGEU_CODE; }
			set { _ZZVIEW_STAGEU_CODE = value; }
		}
		
		
		public string ZZEventStatus
		{
			get { return _ZZEventStatus; }
			set { _ZZEventStatus = value; }
		}
		
		public string ZZEventStage
		{
			get { return _ZZEventStage; }
			set { _ZZEventStage = value; }
		}
		
		
		public string ZZEventArgs
		{
			get { return _ZZEventArgs; }
			set { _ZZEventArgs = value; }
		}
		
		public string LOGON_LANG
		{
			get { return _LOGON_LANG; }
			set { _LOGON_LANG = value; }
		}

		public string ATVT_CODE
		{
			get { return _ATVT_CODE; }
			set { _ATVT_CODE = value; }
		}

	  /// <summary>
	  /// Starts as NONE. Render builds its button sets from the entity's DATA_STATUS_CODE rather
	  /// than from this property.
	  /// </summary>
	  public string DATA_STATUS_CODE
	  {
	    get { return _DATA_STATUS_CODE; }
	    set { _DATA_STATUS_CODE = value; }
	  }
      
	}
}
