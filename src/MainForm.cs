/*
 * Runs the application's main window and its startup. Main first settles licensing, then shows a
 * splash form on a second thread, waits until that form exists, and runs MainForm on the calling
 * thread. MainForm_Load closes the splash through the shared static s_splash. Toolbar and menu
 * clicks are mostly passed to m_mainContainerControl, usually as ExecuteAction with an ActionCode.
 * invalidateActions then copies the container's state back into the enabled and checked flags of
 * the bar items. It runs after every project, mode or action change the container reports. The
 * container's layout is loaded by LoadVision in the constructor and saved by SaveVision when the
 * form closes.
 */
#region Using Directives

using System;
using System.Threading;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;

using Quest.LogReader.SqlServer;
using Quest.LogReader.SqlServer.PL;
using Quest.LogReader.SqlServer.Utility;
using Quest.LogReader.SqlServer.UI;
using Quest.LogReader.SqlServer.UI.Templates;
using Quest.LogReader.SqlServer.UI.Dialogs;
using Quest.LogReader.SqlServer.Enterprise.License;

#endregion

namespace Quest.LogReader.SqlServer.Enterprise
{
	/// <summary>
	/// Главное приложение.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{

		#region Members

		/// <summary>
		/// Holds one BarCheckItem per mode, built in initializeToolbar; invalidateActions walks
		/// this list to tick the item whose Tag is the container's current mode.
		/// </summary>
		private ArrayList m_modeButtons = new ArrayList();
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.BarButtonItem m_btnNewProject;
		private DevExpress.XtraBars.BarSubItem m_btnFile;
		private DevExpress.XtraBars.BarButtonItem m_btnExit;
		private DevExpress.XtraBars.BarSubItem m_btnHelp;
		private DevExpress.XtraBars.BarButtonItem m_btn_About;
		private DevExpress.XtraBars.BarStaticItem m_btnFindText;
		private DevExpress.XtraBars.BarEditItem m_txtKeyWord;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
		private DevExpress.XtraBars.BarButtonItem m_btnGo;
		private DevExpress.XtraBars.BarButtonItem m_btnStop;
		private DevExpress.XtraBars.BarButtonItem m_btnClearSearch;
		private DevExpress.XtraBars.Bar m_barStatus;
		internal DevExpress.XtraBars.BarStaticItem m_lblStatus;
		private DevExpress.XtraBars.BarStaticItem m_lblServer;
		private MainContainerControlEnterprise m_mainContainerControl;
		private DevExpress.XtraBars.BarButtonItem m_btnView;
		private DevExpress.XtraBars.BarSubItem m_btnTools;
		private DevExpress.XtraBars.BarSubItem m_btnViewMenu;
		private DevExpress.XtraBars.BarCheckItem m_btnShowMenu;
		private DevExpress.XtraBars.BarButtonItem btnHelp;
		private DevExpress.XtraBars.BarCheckItem m_btnFilter;
		private DevExpress.XtraBars.BarButtonItem m_btnInstallAgent;
		private DevExpress.XtraBars.BarButtonItem m_btnExport;
		private DevExpress.XtraBars.Bar m_barStandard;
		private DevExpress.XtraBars.Bar m_barMenu;
		private DevExpress.XtraBars.BarManager m_toolsManager;
		private System.Windows.Forms.ImageList m_toolsImages;
		private DevExpress.XtraBars.BarCheckItem m_btnFavorites;
		private DevExpress.XtraBars.BarButtonItem m_btnOptions;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit2;
		private DevExpress.XtraBars.BarEditItem m_boxFindText;
		private DevExpress.XtraBars.BarButtonItem m_btnFindTextStart;
		private DevExpress.XtraBars.BarButtonItem m_btnRefresh;
		private DevExpress.XtraBars.BarCheckItem m_btnGrouping;
		private DevExpress.XtraBars.BarButtonItem m_btnLicense;
		private DevExpress.XtraBars.BarButtonItem m_btnRestoreTable;
		private DevExpress.XtraBars.BarButtonItem m_btnTraceStart;
		private DevExpress.XtraBars.BarButtonItem m_btnTraceStop;
		private DevExpress.Utils.ToolTipController m_toolTip;
		private DevExpress.XtraBars.BarButtonItem m_btnPrint;
		private DevExpress.XtraBars.BarButtonItem m_btnExportTo;
		private DevExpress.XtraBars.PopupMenu m_popupExportTo;
		private DevExpress.XtraBars.BarButtonItem m_btnCreateTableView;
		private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
		private DevExpress.XtraBars.BarButtonItem m_btnFeedback;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The thread that runs showSplashScreen.
		/// </summary>
		private static Thread s_thread;
		/// <summary>
		/// Written once by the splash thread before s_splashReady is set; read on the UI thread by
		/// MainForm_Load to close the splash.
		/// </summary>
		private static FrmSplashScreen s_splash;
		// Set by the splash thread once s_splash holds its form; Main waits for it.
		private static ManualResetEvent s_splashReady = new ManualResetEvent(false);

		#endregion

		#region Constructors

		/// <summary>
		/// Создание главного приложения.
		/// </summary>
		public MainForm()
		{
			InitializeComponent();

			this.Text = Settings.AppName;

			Quest.LogReader.SqlServer.UI.Templates.Form.SetDefaults(this);
			// Restores the container's saved layout; MainForm_Closing writes it back with
			// SaveVision.
			m_mainContainerControl.LoadVision();

			// Runs before the hint loop below, so the per-mode items it adds and the visibility it
			// gives the restore and license items are already in place when hints are set.
			initializeToolbar();

			// Visible items get a hint made from their caption when they have none. For example,
			// "&Options..." becomes "Options". Items whose visibility is not Always have their
			// hint cleared.
			for(int i = 0; i < m_toolsManager.Items.Count; i++)
			{
				if(m_toolsManager.Items[i].Visibility == BarItemVisibility.Always)
				{
					if(m_toolsManager.Items[i].Hint == string.Empty)
						m_toolsManager.Items[i].Hint = m_toolsManager.Items[i].Caption.Replace("&","").Replace("...","").Trim();
				}
				else
				{
					m_toolsManager.Items[i].Hint = string.Empty;
				}
			}
		}

		#endregion

		#region Public Properties

		#endregion

		#region Public Methods

		#endregion

		#region Protected Methods

		/// <summary>
		/// Очистка ресурсов.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Designer-built layout: three bars (standard toolbar, main menu, status bar), all items
		/// and their click handlers, and the container's events. The item Ids given here run up to
		/// 69, and MaxItemId is 70.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.m_toolsManager = new DevExpress.XtraBars.BarManager(this.components);
			this.m_barStandard = new DevExpress.XtraBars.Bar();
			this.m_btnNewProject = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnPrint = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnShowMenu = new DevExpress.XtraBars.BarCheckItem();
			this.m_btnFavorites = new DevExpress.XtraBars.BarCheckItem();
			this.m_btnRefresh = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnTraceStart = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnTraceStop = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnExport = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnRestoreTable = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnCreateTableView = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnFilter = new DevExpress.XtraBars.BarCheckItem();
			this.m_btnGrouping = new DevExpress.XtraBars.BarCheckItem();
			this.m_boxFindText = new DevExpress.XtraBars.BarEditItem();
			this.repositoryItemTextEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this.m_btnFindTextStart = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnExportTo = new DevExpress.XtraBars.BarButtonItem();
			this.m_popupExportTo = new DevExpress.XtraBars.PopupMenu(this.components);
			this.m_barMenu = new DevExpress.XtraBars.Bar();
			this.m_btnFile = new DevExpress.XtraBars.BarSubItem();
			this.m_btnExit = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnViewMenu = new DevExpress.XtraBars.BarSubItem();
			this.m_btnTools = new DevExpress.XtraBars.BarSubItem();
			this.m_btnInstallAgent = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnOptions = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnHelp = new DevExpress.XtraBars.BarSubItem();
			this.btnHelp = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnLicense = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnFeedback = new DevExpress.XtraBars.BarButtonItem();
			this.m_btn_About = new DevExpress.XtraBars.BarButtonItem();
			this.m_barStatus = new DevExpress.XtraBars.Bar();
			this.m_lblStatus = new DevExpress.XtraBars.BarStaticItem();
			this.m_lblServer = new DevExpress.XtraBars.BarStaticItem();
			this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.m_toolsImages = new System.Windows.Forms.ImageList(this.components);
			this.m_btnFindText = new DevExpress.XtraBars.BarStaticItem();
			this.m_txtKeyWord = new DevExpress.XtraBars.BarEditItem();
			this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this.m_btnGo = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnStop = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnClearSearch = new DevExpress.XtraBars.BarButtonItem();
			this.m_btnView = new DevExpress.XtraBars.BarButtonItem();
			this.m_toolTip = new DevExpress.Utils.ToolTipController(this.components);
			this.m_mainContainerControl = new MainContainerControlEnterprise();
			((System.ComponentModel.ISupportInitialize)(this.m_toolsManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_popupExportTo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
			this.SuspendLayout();
			// 
			// m_toolsManager
			// 
			this.m_toolsManager.AllowCustomization = false;
			this.m_toolsManager.AllowMoveBarOnToolbar = false;
			this.m_toolsManager.AllowQuickCustomization = false;
			this.m_toolsManager.AllowShowToolbarsPopup = false;
			this.m_toolsManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.m_barStandard,
            this.m_barMenu,
            this.m_barStatus});
			this.m_toolsManager.Categories.AddRange(new DevExpress.XtraBars.BarManagerCategory[] {
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("m_toolsManager.Categories"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("m_toolsManager.Categories1"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("m_toolsManager.Categories2"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("m_toolsManager.Categories3"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("m_toolsManager.Categories4"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("m_toolsManager.Categories5"))),
            ((DevExpress.XtraBars.BarManagerCategory)(resources.GetObject("m_toolsManager.Categories6")))});
			this.m_toolsManager.Controller = this.barAndDockingController1;
			this.m_toolsManager.DockControls.Add(this.barDockControlTop);
			this.m_toolsManager.DockControls.Add(this.barDockControlBottom);
			this.m_toolsManager.DockControls.Add(this.barDockControlLeft);
			this.m_toolsManager.DockControls.Add(this.barDockControlRight);
			this.m_toolsManager.Form = this;
			this.m_toolsManager.Images = this.m_toolsImages;
			this.m_toolsManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.m_btnNewProject,
            this.m_btnFile,
            this.m_btnExit,
            this.m_btnHelp,
            this.m_btn_About,
            this.m_btnFindText,
            this.m_txtKeyWord,
            this.m_btnGo,
            this.m_btnStop,
            this.m_btnClearSearch,
            this.m_lblStatus,
            this.m_lblServer,
            this.m_btnView,
            this.m_btnTools,
            this.m_btnViewMenu,
            this.m_btnShowMenu,
            this.btnHelp,
            this.m_btnFilter,
            this.m_btnInstallAgent,
            this.m_btnExport,
            this.m_btnFavorites,
            this.m_btnOptions,
            this.m_boxFindText,
            this.m_btnFindTextStart,
            this.m_btnRefresh,
            this.m_btnGrouping,
            this.m_btnLicense,
            this.m_btnRestoreTable,
            this.m_btnTraceStart,
            this.m_btnTraceStop,
            this.m_btnPrint,
            this.m_btnExportTo,
            this.m_btnCreateTableView,
            this.m_btnFeedback});
			this.m_toolsManager.MainMenu = this.m_barMenu;
			this.m_toolsManager.MaxItemId = 70;
			this.m_toolsManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1,
            this.repositoryItemTextEdit2});
			this.m_toolsManager.ShowFullMenus = true;
			this.m_toolsManager.ShowShortcutInScreenTips = false;
			this.m_toolsManager.StatusBar = this.m_barStatus;
			this.m_toolsManager.ToolTipController = this.m_toolTip;
			// 
			// m_barStandard
			// 
			this.m_barStandard.BarName = "Standard";
			this.m_barStandard.DockCol = 0;
			this.m_barStandard.DockRow = 1;
			this.m_barStandard.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.m_barStandard.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnNewProject),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnPrint, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnShowMenu, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnFavorites),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnRefresh, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnTraceStart),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnTraceStop),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnExport, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnRestoreTable),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnCreateTableView),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnFilter, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnGrouping),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.m_boxFindText, "", true, true, true, 135),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnFindTextStart),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.m_btnExportTo, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
			this.m_barStandard.OptionsBar.DrawDragBorder = false;
			this.m_barStandard.OptionsBar.MultiLine = true;
			this.m_barStandard.OptionsBar.UseWholeRow = true;
			resources.ApplyResources(this.m_barStandard, "m_barStandard");
			// 
			// m_btnNewProject
			// 
			resources.ApplyResources(this.m_btnNewProject, "m_btnNewProject");
			this.m_btnNewProject.CategoryGuid = new System.Guid("3f4a8444-e1ba-40a3-ae82-77b72ba1d632");
			this.m_btnNewProject.Id = 22;
			this.m_btnNewProject.ImageIndex = 16;
			this.m_btnNewProject.Name = "m_btnNewProject";
			this.m_btnNewProject.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnNewProject_ItemClick);
			// 
			// m_btnPrint
			// 
			resources.ApplyResources(this.m_btnPrint, "m_btnPrint");
			this.m_btnPrint.CategoryGuid = new System.Guid("3f4a8444-e1ba-40a3-ae82-77b72ba1d632");
			this.m_btnPrint.Id = 66;
			this.m_btnPrint.ImageIndex = 17;
			this.m_btnPrint.Name = "m_btnPrint";
			this.m_btnPrint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnPrint_ItemClick);
			// 
			// m_btnShowMenu
			// 
			resources.ApplyResources(this.m_btnShowMenu, "m_btnShowMenu");
			this.m_btnShowMenu.CategoryGuid = new System.Guid("407513a7-9812-46e4-bc94-5905fd2e3b58");
			this.m_btnShowMenu.Checked = true;
			this.m_btnShowMenu.Id = 49;
			this.m_btnShowMenu.ImageIndex = 4;
			this.m_btnShowMenu.Name = "m_btnShowMenu";
			this.m_btnShowMenu.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnShowMenu_ItemClick);
			// 
			// m_btnFavorites
			// 
			resources.ApplyResources(this.m_btnFavorites, "m_btnFavorites");
			this.m_btnFavorites.CategoryGuid = new System.Guid("407513a7-9812-46e4-bc94-5905fd2e3b58");
			this.m_btnFavorites.Id = 55;
			this.m_btnFavorites.ImageIndex = 9;
			this.m_btnFavorites.Name = "m_btnFavorites";
			this.m_btnFavorites.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnFavorites_ItemClick);
			// 
			// m_btnRefresh
			// 
			resources.ApplyResources(this.m_btnRefresh, "m_btnRefresh");
			this.m_btnRefresh.CategoryGuid = new System.Guid("407513a7-9812-46e4-bc94-5905fd2e3b58");
			this.m_btnRefresh.Id = 60;
			this.m_btnRefresh.ImageIndex = 10;
			this.m_btnRefresh.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F5);
			this.m_btnRefresh.Name = "m_btnRefresh";
			this.m_btnRefresh.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnRefresh_ItemClick);
			// 
			// m_btnTraceStart
			// 
			resources.ApplyResources(this.m_btnTraceStart, "m_btnTraceStart");
			this.m_btnTraceStart.Id = 64;
			this.m_btnTraceStart.ImageIndex = 13;
			this.m_btnTraceStart.Name = "m_btnTraceStart";
			this.m_btnTraceStart.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnTraceStart_ItemClick);
			// 
			// m_btnTraceStop
			// 
			resources.ApplyResources(this.m_btnTraceStop, "m_btnTraceStop");
			this.m_btnTraceStop.Id = 65;
			this.m_btnTraceStop.ImageIndex = 14;
			this.m_btnTraceStop.Name = "m_btnTraceStop";
			this.m_btnTraceStop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnTraceStop_ItemClick);
			// 
			// m_btnExport
			// 
			resources.ApplyResources(this.m_btnExport, "m_btnExport");
			this.m_btnExport.CategoryGuid = new System.Guid("966728c9-50a7-46b2-945d-03573b67e74f");
			this.m_btnExport.Id = 54;
			this.m_btnExport.ImageIndex = 7;
			this.m_btnExport.Name = "m_btnExport";
			this.m_btnExport.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnExport_ItemClick);
			// 
			// m_btnRestoreTable
			// 
			resources.ApplyResources(this.m_btnRestoreTable, "m_btnRestoreTable");
			this.m_btnRestoreTable.Id = 63;
			this.m_btnRestoreTable.ImageIndex = 12;
			this.m_btnRestoreTable.Name = "m_btnRestoreTable";
			this.m_btnRestoreTable.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			this.m_btnRestoreTable.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnRestoreTable_ItemClick);
			// 
			// m_btnCreateTableView
			// 
			resources.ApplyResources(this.m_btnCreateTableView, "m_btnCreateTableView");
			this.m_btnCreateTableView.Glyph = ((System.Drawing.Image)(resources.GetObject("m_btnCreateTableView.Glyph")));
			this.m_btnCreateTableView.Id = 68;
			this.m_btnCreateTableView.Name = "m_btnCreateTableView";
			this.m_btnCreateTableView.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnCreateTableView_ItemClick);
			// 
			// m_btnFilter
			// 
			resources.ApplyResources(this.m_btnFilter, "m_btnFilter");
			this.m_btnFilter.CategoryGuid = new System.Guid("407513a7-9812-46e4-bc94-5905fd2e3b58");
			this.m_btnFilter.Id = 52;
			this.m_btnFilter.ImageIndex = 6;
			this.m_btnFilter.Name = "m_btnFilter";
			this.m_btnFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnFilter_ItemClick);
			// 
			// m_btnGrouping
			// 
			resources.ApplyResources(this.m_btnGrouping, "m_btnGrouping");
			this.m_btnGrouping.Id = 61;
			this.m_btnGrouping.ImageIndex = 11;
			this.m_btnGrouping.Name = "m_btnGrouping";
			this.m_btnGrouping.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnGrouping_ItemClick);
			// 
			// m_boxFindText
			// 
			resources.ApplyResources(this.m_boxFindText, "m_boxFindText");
			this.m_boxFindText.Edit = this.repositoryItemTextEdit2;
			this.m_boxFindText.Id = 57;
			this.m_boxFindText.ImageIndex = 1;
			this.m_boxFindText.Name = "m_boxFindText";
			this.m_boxFindText.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.m_boxFindText.EditValueChanged += new System.EventHandler(this.m_boxFindText_EditValueChanged);
			// 
			// repositoryItemTextEdit2
			// 
			resources.ApplyResources(this.repositoryItemTextEdit2, "repositoryItemTextEdit2");
			this.repositoryItemTextEdit2.Name = "repositoryItemTextEdit2";
			// 
			// m_btnFindTextStart
			// 
			resources.ApplyResources(this.m_btnFindTextStart, "m_btnFindTextStart");
			this.m_btnFindTextStart.Id = 58;
			this.m_btnFindTextStart.Name = "m_btnFindTextStart";
			this.m_btnFindTextStart.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnFindTextStart_ItemClick);
			// 
			// m_btnExportTo
			// 
			this.m_btnExportTo.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
			resources.ApplyResources(this.m_btnExportTo, "m_btnExportTo");
			this.m_btnExportTo.CategoryGuid = new System.Guid("3f4a8444-e1ba-40a3-ae82-77b72ba1d632");
			this.m_btnExportTo.DropDownControl = this.m_popupExportTo;
			this.m_btnExportTo.Id = 67;
			this.m_btnExportTo.Name = "m_btnExportTo";
			this.m_btnExportTo.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.m_btnExportTo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnExportTo_ItemClick);
			// 
			// m_popupExportTo
			// 
			this.m_popupExportTo.Manager = this.m_toolsManager;
			this.m_popupExportTo.Name = "m_popupExportTo";
			// 
			// m_barMenu
			// 
			this.m_barMenu.BarName = "Main Menu";
			this.m_barMenu.DockCol = 0;
			this.m_barMenu.DockRow = 0;
			this.m_barMenu.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.m_barMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnFile),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnViewMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnTools),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnHelp)});
			this.m_barMenu.OptionsBar.DrawDragBorder = false;
			this.m_barMenu.OptionsBar.UseWholeRow = true;
			resources.ApplyResources(this.m_barMenu, "m_barMenu");
			// 
			// m_btnFile
			// 
			resources.ApplyResources(this.m_btnFile, "m_btnFile");
			this.m_btnFile.CategoryGuid = new System.Guid("3f4a8444-e1ba-40a3-ae82-77b72ba1d632");
			this.m_btnFile.Id = 23;
			this.m_btnFile.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnNewProject),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnPrint, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnExit, true)});
			this.m_btnFile.Name = "m_btnFile";
			this.m_btnFile.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInRuntime;
			// 
			// m_btnExit
			// 
			resources.ApplyResources(this.m_btnExit, "m_btnExit");
			this.m_btnExit.CategoryGuid = new System.Guid("3f4a8444-e1ba-40a3-ae82-77b72ba1d632");
			this.m_btnExit.Id = 25;
			this.m_btnExit.Name = "m_btnExit";
			this.m_btnExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnExit_ItemClick);
			// 
			// m_btnViewMenu
			// 
			resources.ApplyResources(this.m_btnViewMenu, "m_btnViewMenu");
			this.m_btnViewMenu.CategoryGuid = new System.Guid("407513a7-9812-46e4-bc94-5905fd2e3b58");
			this.m_btnViewMenu.Id = 48;
			this.m_btnViewMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnShowMenu),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnFavorites),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnFilter, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnRefresh, true)});
			this.m_btnViewMenu.Name = "m_btnViewMenu";
			this.m_btnViewMenu.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInRuntime;
			// 
			// m_btnTools
			// 
			resources.ApplyResources(this.m_btnTools, "m_btnTools");
			this.m_btnTools.CategoryGuid = new System.Guid("966728c9-50a7-46b2-945d-03573b67e74f");
			this.m_btnTools.Id = 47;
			this.m_btnTools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnInstallAgent),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnExport, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnRestoreTable),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnCreateTableView),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnOptions, true)});
			this.m_btnTools.Name = "m_btnTools";
			this.m_btnTools.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInRuntime;
			// 
			// m_btnInstallAgent
			// 
			resources.ApplyResources(this.m_btnInstallAgent, "m_btnInstallAgent");
			this.m_btnInstallAgent.CategoryGuid = new System.Guid("966728c9-50a7-46b2-945d-03573b67e74f");
			this.m_btnInstallAgent.Id = 53;
			this.m_btnInstallAgent.ImageIndex = 15;
			this.m_btnInstallAgent.Name = "m_btnInstallAgent";
			this.m_btnInstallAgent.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnInstallAgent_ItemClick);
			// 
			// m_btnOptions
			// 
			resources.ApplyResources(this.m_btnOptions, "m_btnOptions");
			this.m_btnOptions.CategoryGuid = new System.Guid("966728c9-50a7-46b2-945d-03573b67e74f");
			this.m_btnOptions.Id = 56;
			this.m_btnOptions.ImageIndex = 8;
			this.m_btnOptions.Name = "m_btnOptions";
			this.m_btnOptions.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnOptions_ItemClick);
			// 
			// m_btnHelp
			// 
			resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
			this.m_btnHelp.CategoryGuid = new System.Guid("0f8c6bbf-2f4d-4134-842b-02cc31203d61");
			this.m_btnHelp.Id = 28;
			this.m_btnHelp.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btnHelp),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btnLicense),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.None, false, this.m_btnFeedback, false),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_btn_About)});
			this.m_btnHelp.Name = "m_btnHelp";
			this.m_btnHelp.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInRuntime;
			// 
			// btnHelp
			// 
			resources.ApplyResources(this.btnHelp, "btnHelp");
			this.btnHelp.CategoryGuid = new System.Guid("0f8c6bbf-2f4d-4134-842b-02cc31203d61");
			this.btnHelp.Id = 50;
			this.btnHelp.ImageIndex = 5;
			this.btnHelp.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F1);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btnHelp_ItemClick);
			// 
			// m_btnLicense
			// 
			resources.ApplyResources(this.m_btnLicense, "m_btnLicense");
			this.m_btnLicense.CategoryGuid = new System.Guid("0f8c6bbf-2f4d-4134-842b-02cc31203d61");
			this.m_btnLicense.Id = 62;
			this.m_btnLicense.Name = "m_btnLicense";
			this.m_btnLicense.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnLicense_ItemClick);
			// 
			// m_btnFeedback
			// 
			resources.ApplyResources(this.m_btnFeedback, "m_btnFeedback");
			this.m_btnFeedback.Id = 69;
			this.m_btnFeedback.Name = "m_btnFeedback";
			this.m_btnFeedback.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btnFeedback_ItemClick);
			// 
			// m_btn_About
			// 
			resources.ApplyResources(this.m_btn_About, "m_btn_About");
			this.m_btn_About.CategoryGuid = new System.Guid("0f8c6bbf-2f4d-4134-842b-02cc31203d61");
			this.m_btn_About.Id = 29;
			this.m_btn_About.Name = "m_btn_About";
			this.m_btn_About.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.m_btn_About_ItemClick);
			// 
			// m_barStatus
			// 
			this.m_barStatus.BarName = "Status";
			this.m_barStatus.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
			this.m_barStatus.DockCol = 0;
			this.m_barStatus.DockRow = 0;
			this.m_barStatus.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			this.m_barStatus.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.m_lblStatus),
            new DevExpress.XtraBars.LinkPersistInfo(this.m_lblServer)});
			this.m_barStatus.OptionsBar.AllowQuickCustomization = false;
			this.m_barStatus.OptionsBar.DrawDragBorder = false;
			this.m_barStatus.OptionsBar.UseWholeRow = true;
			resources.ApplyResources(this.m_barStatus, "m_barStatus");
			// 
			// m_lblStatus
			// 
			this.m_lblStatus.AutoSize = DevExpress.XtraBars.BarStaticItemSize.None;
			this.m_lblStatus.CategoryGuid = new System.Guid("3c9539aa-bbcb-4eda-b455-569cac470fe8");
			this.m_lblStatus.Id = 40;
			this.m_lblStatus.Name = "m_lblStatus";
			this.m_lblStatus.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.m_lblStatus.TextAlignment = System.Drawing.StringAlignment.Near;
			this.m_lblStatus.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInRuntime;
			this.m_lblStatus.Width = 200;
			// 
			// m_lblServer
			// 
			this.m_lblServer.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
			this.m_lblServer.CategoryGuid = new System.Guid("3c9539aa-bbcb-4eda-b455-569cac470fe8");
			this.m_lblServer.Id = 41;
			this.m_lblServer.Name = "m_lblServer";
			this.m_lblServer.TextAlignment = System.Drawing.StringAlignment.Near;
			this.m_lblServer.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInRuntime;
			this.m_lblServer.Width = 32;
			// 
			// barAndDockingController1
			// 
			this.barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
			// 
			// barDockControlTop
			// 
			this.m_toolTip.SetSuperTip(this.barDockControlTop, null);
			// 
			// barDockControlBottom
			// 
			this.m_toolTip.SetSuperTip(this.barDockControlBottom, null);
			// 
			// barDockControlLeft
			// 
			this.m_toolTip.SetSuperTip(this.barDockControlLeft, null);
			// 
			// barDockControlRight
			// 
			this.m_toolTip.SetSuperTip(this.barDockControlRight, null);
			// 
			// m_toolsImages
			// 
			this.m_toolsImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolsImages.ImageStream")));
			this.m_toolsImages.TransparentColor = System.Drawing.Color.Teal;
			this.m_toolsImages.Images.SetKeyName(0, "");
			this.m_toolsImages.Images.SetKeyName(1, "");
			this.m_toolsImages.Images.SetKeyName(2, "");
			this.m_toolsImages.Images.SetKeyName(3, "");
			this.m_toolsImages.Images.SetKeyName(4, "");
			this.m_toolsImages.Images.SetKeyName(5, "");
			this.m_toolsImages.Images.SetKeyName(6, "filter.png");
			this.m_toolsImages.Images.SetKeyName(7, "undoredo_wiz2.ico");
			this.m_toolsImages.Images.SetKeyName(8, "");
			this.m_toolsImages.Images.SetKeyName(9, "");
			this.m_toolsImages.Images.SetKeyName(10, "refresh.png");
			this.m_toolsImages.Images.SetKeyName(11, "group.png");
			this.m_toolsImages.Images.SetKeyName(12, "restore_table.png");
			this.m_toolsImages.Images.SetKeyName(13, "trace_start.bmp");
			this.m_toolsImages.Images.SetKeyName(14, "trace_stop.bmp");
			this.m_toolsImages.Images.SetKeyName(15, "service.ico");
			this.m_toolsImages.Images.SetKeyName(16, "readlogfile.bmp");
			this.m_toolsImages.Images.SetKeyName(17, "print.ico");
			this.m_toolsImages.Images.SetKeyName(18, "database_yellow.bmp");
			// 
			// m_btnFindText
			// 
			this.m_btnFindText.Border = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			resources.ApplyResources(this.m_btnFindText, "m_btnFindText");
			this.m_btnFindText.CategoryGuid = new System.Guid("9dbf1e3f-6ac5-4858-8953-b9d842099734");
			this.m_btnFindText.Id = 32;
			this.m_btnFindText.ImageIndex = 1;
			this.m_btnFindText.Name = "m_btnFindText";
			this.m_btnFindText.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.m_btnFindText.TextAlignment = System.Drawing.StringAlignment.Near;
			// 
			// m_txtKeyWord
			// 
			resources.ApplyResources(this.m_txtKeyWord, "m_txtKeyWord");
			this.m_txtKeyWord.CategoryGuid = new System.Guid("9dbf1e3f-6ac5-4858-8953-b9d842099734");
			this.m_txtKeyWord.Edit = this.repositoryItemTextEdit1;
			this.m_txtKeyWord.Id = 33;
			this.m_txtKeyWord.Name = "m_txtKeyWord";
			// 
			// repositoryItemTextEdit1
			// 
			resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
			this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
			// 
			// m_btnGo
			// 
			resources.ApplyResources(this.m_btnGo, "m_btnGo");
			this.m_btnGo.CategoryGuid = new System.Guid("9dbf1e3f-6ac5-4858-8953-b9d842099734");
			this.m_btnGo.Id = 34;
			this.m_btnGo.Name = "m_btnGo";
			// 
			// m_btnStop
			// 
			resources.ApplyResources(this.m_btnStop, "m_btnStop");
			this.m_btnStop.CategoryGuid = new System.Guid("9dbf1e3f-6ac5-4858-8953-b9d842099734");
			this.m_btnStop.Id = 37;
			this.m_btnStop.Name = "m_btnStop";
			// 
			// m_btnClearSearch
			// 
			resources.ApplyResources(this.m_btnClearSearch, "m_btnClearSearch");
			this.m_btnClearSearch.CategoryGuid = new System.Guid("9dbf1e3f-6ac5-4858-8953-b9d842099734");
			this.m_btnClearSearch.Id = 38;
			this.m_btnClearSearch.Name = "m_btnClearSearch";
			// 
			// m_btnView
			// 
			resources.ApplyResources(this.m_btnView, "m_btnView");
			this.m_btnView.Id = 46;
			this.m_btnView.Name = "m_btnView";
			// 
			// m_toolTip
			// 
			this.m_toolTip.ToolTipType = DevExpress.Utils.ToolTipType.Standard;
			// 
			// m_mainContainerControl
			// 
			resources.ApplyResources(this.m_mainContainerControl, "m_mainContainerControl");
			this.m_mainContainerControl.Name = "m_mainContainerControl";
			this.m_mainContainerControl.ShowFilter = false;
			this.m_mainContainerControl.ShowGrouping = false;
			this.m_toolTip.SetSuperTip(this.m_mainContainerControl, null);
			this.m_mainContainerControl.InternalResize += new System.EventHandler(this.m_mainContainerControl_InternalResize);
			this.m_mainContainerControl.ModeChanged += new System.EventHandler(this.m_mainContainerControl_ModeChanged);
			this.m_mainContainerControl.ProjectChanged += new System.EventHandler(this.m_mainContainerControl_ProjectChanged);
			this.m_mainContainerControl.ActionsChanged += new System.EventHandler(this.m_mainContainerControl_ActionsChanged);
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_mainContainerControl);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "MainForm";
			this.m_toolTip.SetSuperTip(this, null);
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.m_toolsManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_popupExportTo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Main

		/// <summary>
		/// Runs on s_thread, so the splash form belongs to that thread. Any call into it from the
		/// UI thread must go through Invoke, as MainForm_Load does.
		/// </summary>
		private static void showSplashScreen()
		{
			s_splash = new FrmSplashScreen();
			// Signals only after s_splash is assigned, so Main can go on and MainForm_Load will
			// find a non-null form.
			s_splashReady.Set();
			s_splash.ShowThis();
		}


		/// <summary>
		/// Точка входа приложения.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			try
			{
				// License checking in Settings stays off unless the license file path below is
				// taken.
				Settings.AllowCheckLicense = false;

				// The file-based license is needed only when LSLicense does not report a valid
				// state.
				if(LSLicense.LicenseState.Valid != LSLicense.CheckState())
				{
					// Loops until a license file reads successfully and is not expired. Each
					// failure shows LicenseRequest, and the loop then tries the file again.
					while(true)
					{
						if((LicenseCheck.CurrentLicense.ReadFromFile()) && (!LicenseCheck.CurrentLicense.IsExpired))
							break;

						using(LicenseRequest frm = new LicenseRequest())
						{
							frm.ShowInTaskbar = true;
							// Any result other than OK leaves Main without ever creating the main
							// window, so the application ends.
							if (DialogResult.OK != frm.ShowDialog())
								return;
						}
					}
					// Copies the accepted license's serial, site and registration text into
					// Settings. The license menu item is shown only when AllowCheckLicense is
					// true.
					Settings.AllowCheckLicense = true;
					Settings.LicenseKey = LicenseCheck.CurrentLicense.Serial;
					Settings.LicenseSite = LicenseCheck.CurrentLicense.Site;
					Settings.LicenseText = LicenseCheck.CurrentLicense.RegistrationLineText;
				}


				// Set before any DevExpress form is created, so the splash and the main window
				// both use the 3D style.
				new DevExpress.LookAndFeel.DefaultLookAndFeel().LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;

				s_thread = new Thread(showSplashScreen);
				s_thread.Start();
				// MainForm_Load closes the splash through s_splash, so the main window is built only
				// once the splash thread has made its form.
				s_splashReady.WaitOne();

				// Blocks on this thread's message loop until the main form closes.
				Application.Run(new MainForm());

			}
			catch(Exception ex)
			{
				// Exceptions thrown during startup or while the message loop runs end up here, go
				// to the log, and Main returns.
				Settings.WriteLog(ex,true);
			}
		}


		#endregion

		#region Event Handlers


		/// <summary>
		/// Keeps the status label 14 pixels narrower than the container's menu pane. For example, a
		/// MenuWidth of 214 gives 200, the width the designer starts with.
		/// </summary>
		private void resizeStatusBar()
		{
			this.m_lblStatus.Width = m_mainContainerControl.MenuWidth - 14;
		}

		/// <summary>
		/// Pulls every toolbar state from the container in one pass. Call it after anything that
		/// may change the project, the mode, the filter, grouping or menu visibility. Favorites can
		/// only be toggled while the menu is shown.
		/// </summary>
		private void invalidateActions()
		{
			this.m_btnShowMenu.Checked = m_mainContainerControl.ShowMenu;
			this.m_btnFavorites.Checked = m_mainContainerControl.ShowFavorites;
			this.m_btnFavorites.Enabled = m_mainContainerControl.ShowMenu;
			this.m_btnFilter.Enabled = m_mainContainerControl.HasFilter;
			this.m_btnFilter.Checked = m_mainContainerControl.ShowFilter;
			this.m_btnGrouping.Enabled = m_mainContainerControl.HasGrouping;
			this.m_btnGrouping.Checked = m_mainContainerControl.ShowGrouping;
			this.m_btnRefresh.Enabled = m_mainContainerControl.ValidateAction(ActionCode.RefreshData);
			this.m_boxFindText.Enabled = m_mainContainerControl.CanFindText;
			this.m_btnFindTextStart.Enabled = m_mainContainerControl.CanFindText;
			this.m_btnExport.Enabled = m_mainContainerControl.ValidateAction(ActionCode.ExportToFile);
			this.m_btnRestoreTable.Enabled = m_mainContainerControl.ValidateAction(ActionCode.RestoreDeletedTable);
			this.m_btnCreateTableView.Enabled = m_mainContainerControl.ValidateAction(ActionCode.CreateTableView);
			this.m_btnTraceStart.Enabled = m_mainContainerControl.ValidateAction(ActionCode.TraceStart);
			this.m_btnTraceStop.Enabled = m_mainContainerControl.ValidateAction(ActionCode.TraceStop);
			this.m_btnPrint.Enabled = m_mainContainerControl.ValidateAction(ActionCode.PrintAction);
			this.m_btnExportTo.Enabled = m_mainContainerControl.ValidateAction(ActionCode.ExportToAction);
			

			// The check uses reference equality between RealMode and the item's Tag, so exactly
			// the item built for the current mode handler is ticked.
			foreach(BarCheckItem item in m_modeButtons)
				item.Checked = m_mainContainerControl.RealMode == item.Tag;
		}


		private void initializeToolbar()
		{
			// Restore and license items are hidden unless the corresponding Settings flag allows
			// them. The constructor's hint loop then clears their hints when hidden.
			if(Settings.AllowRecoverTable)
				this.m_btnRestoreTable.Visibility = BarItemVisibility.Always;
			else
				this.m_btnRestoreTable.Visibility = BarItemVisibility.Never;

			if(Settings.AllowCheckLicense)
				this.m_btnLicense.Visibility = BarItemVisibility.Always;
			else
				this.m_btnLicense.Visibility = BarItemVisibility.Never;

			// Adds one check item per mode to both the bar manager and the View menu, tagged with
			// its handler, so that modeButton_ItemClick can switch to it.
			foreach(IModeHandler mode in m_mainContainerControl.Modes)
			{
				BarCheckItem item = new BarCheckItem();
				item.Caption = mode.Caption;
				item.Tag = mode;
				item.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.modeButton_ItemClick);
				m_toolsManager.Items.Add(item);
				m_btnViewMenu.AddItem(item);
				m_modeButtons.Add(item);
			}

			// The container fills the Export To drop-down button and its popup menu.
			m_mainContainerControl.InitializeExportToItems(m_btnExportTo, m_popupExportTo);
		}


		
		#endregion


		private void m_btnNewProject_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			m_mainContainerControl.ExecuteAction(ActionCode.CreateNewProject);
		}

		private void m_btn_About_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			m_mainContainerControl.ExecuteAction(ActionCode.ShowAboutBox);
		}

		private void btnHelp_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			m_mainContainerControl.ShowHelp();
		}

		private void m_btnExit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			Close();
		}

		private void m_btnShowMenu_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// The toggle is followed by invalidateActions, so the check mark and the Favorites
			// item's enabled state follow the container's new value.
			m_mainContainerControl.ShowMenu = !m_mainContainerControl.ShowMenu;
			invalidateActions();
		}

		private void m_btnFavorites_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			m_mainContainerControl.ShowFavorites = !m_mainContainerControl.ShowFavorites;
			invalidateActions();
		}

		private void m_btnFilter_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// The toggle happens only when the container has a filter. The states are refreshed
			// either way, which also resets the check mark the click flipped.
			if( m_mainContainerControl.HasFilter )
				m_mainContainerControl.ShowFilter = !m_mainContainerControl.ShowFilter;
			invalidateActions();
		}

		private void m_btnGrouping_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if( m_mainContainerControl.HasGrouping )
				m_mainContainerControl.ShowGrouping = !m_mainContainerControl.ShowGrouping;
			invalidateActions();
		}

		private void m_btnInstallAgent_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			m_mainContainerControl.ExecuteAction(ActionCode.InstallQuestAgent);
		}

		private void m_btnExport_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			m_mainContainerControl.ExecuteAction(ActionCode.ExportToFile);
		}

		private void m_btnRestoreTable_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			m_mainContainerControl.ExecuteAction(ActionCode.RestoreDeletedTable);
		}

		private void modeButton_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// The Tag set in initializeToolbar selects the mode. This handler itself does not
			// refresh the check marks.
			if(e.Item.Tag is IModeHandler)
				m_mainContainerControl.RealMode = (IModeHandler)e.Item.Tag;
		}

		private void m_btnOptions_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			using(OptionsForm frm = new OptionsForm())
				frm.ShowDialog(this);
		}


		/// <summary>
		/// Text typed into the search box refreshes the action states.
		/// </summary>
		private void m_boxFindText_EditValueChanged(object sender, System.EventArgs e)
		{
			invalidateActions();
		}

		private void m_btnFindTextStart_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// The search runs only for non-blank text and is trimmed first. For example, "  abc "
			// searches for "abc"; text made only of spaces does nothing.
			if(m_boxFindText.EditValue != null)
				if(m_boxFindText.EditValue.ToString().Trim() != string.Empty)
					m_mainContainerControl.FindText(m_boxFindText.EditValue.ToString().Trim());
		}

		private void m_btnRefresh_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			m_mainContainerControl.ExecuteAction(ActionCode.RefreshData);
		}

	
		private void m_btnLicense_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			using(LicenseRequest frm = new LicenseRequest())
			{
				frm.ShowInTaskbar = false;
				// The license fields below are copied back to Settings whatever result the dialog
				// returns.
				frm.ShowDialog(this);

				Settings.LicenseKey = LicenseCheck.CurrentLicense.Serial;
				Settings.LicenseSite = LicenseCheck.CurrentLicense.Site;
				Settings.LicenseText = LicenseCheck.CurrentLicense.RegistrationLineText;
			}
		}

		private void m_btnTraceStart_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			m_mainContainerControl.ExecuteAction(ActionCode.TraceStart);
		}

		private void m_btnTraceStop_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			m_mainContainerControl.ExecuteAction(ActionCode.TraceStop);
		}

		private void m_btnPrint_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			m_mainContainerControl.ExecuteAction(ActionCode.PrintAction);
		}

		private void m_btnExportTo_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			m_mainContainerControl.ExecuteAction(ActionCode.ExportToAction);
		}

		private void m_btnCreateTableView_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			m_mainContainerControl.ExecuteAction(ActionCode.CreateTableView);
		}

		private void m_btnFeedback_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			using(FeedbackDialog frm = new FeedbackDialog())
				frm.ShowDialog(this);
		}

		private void m_mainContainerControl_InternalResize(object sender, System.EventArgs e)
		{
			resizeStatusBar();
		}

		private void m_mainContainerControl_ProjectChanged(object sender, System.EventArgs e)
		{
			// The status caption names the load mode, server and database, joined with a single
			// space and a four-space gap. A load mode other than the three listed leaves the
			// caption unchanged; having no LogReader clears it.
			if(m_mainContainerControl.LogReader != null)
				switch(m_mainContainerControl.LogReader.LoadParameters.LoadMode)
				{
					case LogLoadMode.DataBase :
						m_lblServer.Caption = Settings.GetString("Text_Server") + " " + m_mainContainerControl.LogReader.Server + "    " + Settings.GetString("Text_Database") + " " + m_mainContainerControl.LogReader.Database;
						break;
					case LogLoadMode.OfflineLog :
						m_lblServer.Caption = Settings.GetString("Text_Offline") + " " + m_mainContainerControl.LogReader.Server + "    " + Settings.GetString("Text_Database") + " " + m_mainContainerControl.LogReader.Database;
						break;
					case LogLoadMode.BackupLog :
						m_lblServer.Caption = Settings.GetString("Text_Backup") + " " + m_mainContainerControl.LogReader.Server + "    " + Settings.GetString("Text_Database") + " " + m_mainContainerControl.LogReader.Database;
						break;
				}
			else
				m_lblServer.Caption = string.Empty;

			invalidateActions();
		}

		private void m_mainContainerControl_ModeChanged(object sender, System.EventArgs e)
		{
			invalidateActions();
		}
 
		private void m_mainContainerControl_ActionsChanged(object sender, System.EventArgs e)
		{
			invalidateActions();
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			// Brings the main window forward before the splash disappears.
			Activate();

			// Invoke marshals the close onto the splash's own thread, which created that form.
			s_splash.Invoke(new EventHandler(s_splash.Close), new object[] { null, EventArgs.Empty });
			invalidateActions();
		}

		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Saves the layout that the constructor loaded with LoadVision.
			m_mainContainerControl.SaveVision();
		}

	}
}
