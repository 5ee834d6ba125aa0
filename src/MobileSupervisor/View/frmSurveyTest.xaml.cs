/*
 * Runs a supervisor page with two modes picked by radio buttons: a survey with Check and Rate
 * tabs, and a manifest grid. The survey grids page through a fixed eight-row question table, and
 * the manifest grid pages through rows fetched once from ManifestPresenter. All grids share one
 * set of paging fields (PageIndex, startIndex, TotalRecords), so they must be reset whenever the
 * visible grid changes. Before a grid is rebound, the answers in its current rows are captured
 * into QueAns or ManifestQueAns, because the rebind discards the rows on screen. The save buttons
 * serialize those lists into strXML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ZaltatecIT.MobileSupervisor.Presenters;
using System.Data;
using MobileSupervisor.View.Controls;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using ZaltatecIT.ExceptionHelper;
using System;
using System.Windows.Input;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using MobileSupervisor.View.CommonShared;
using System.Xml.Serialization;
using System.Text;
using System.IO;
using System.Windows.Media;
using System.Xml;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

namespace MobileSupervisor.View
{
    public partial class frmSurveyTest : Page, IBillView, IManifestView
    {
        /// <summary>
        /// Creates a LoginType on first read if none is stored. If the constructor stores null from
        /// the application properties, the next read replaces it with a new instance.
        /// </summary>
        public LoginType objLoginType
        {
            get
            {
                if (this._logintype == null)
                {
                    this._logintype = new LoginType();
                }
                return this._logintype;
            }
            set { this._logintype = value; }
        }
        /// <summary>
        /// Both presenters are built in the constructor with this page as their view, before any
        /// Bind method runs.
        /// </summary>
        BillPresenter billPresenter;
        ManifestPresenter manifestPresenter;
        LoginType _logintype;
        /// <summary>
        /// One-based page number passed to CommonMethods.SetPagination; the Next and Previous
        /// handlers step it by one.
        /// </summary>
        private int PageIndex { get; set; }
        /// <summary>
        /// Set as a side effect by each Get*DataTable method from its source table's row count, so
        /// it holds the count of the table sliced most recently, whichever grid that was.
        /// </summary>
        private int TotalRecords { get; set; }
        /// <summary>
        /// Zero-based index of the first source row on the current page, shared by every paged
        /// grid.
        /// </summary>
        private int startIndex { get; set; }
        /// <summary>
        /// Set to 0 in the constructor and passed to the bill presenter queries.
        /// </summary>
        private int BillID { get; set; }
        private DataTable dtLocation { get; set; }
        private DataTable dtDrops { get; set; }
        private DataTable dtCommodity { get; set; }
        private DataTable dtLanes { get; set; }
        private DataTable dtCheck { get; set; }
        private DataTable dtRate { get; set; }
        private DataTable dtManifest { get; set; }
        /// <summary>
        /// Holds the output of whichever of GetXML or GetManifestXML ran last; each call overwrites
        /// it.
        /// </summary>
        private string strXML { get; set; }
        /// <summary>
        /// Survey answers stored through QuestionAnswer.Set under a kind ("RATE" or "CHECK") and a
        /// question ID. They outlive page changes because the grids are rebuilt from a fresh table
        /// on each bind.
        /// </summary>
        ArrayList QueAns = new ArrayList();
        ArrayList ChkQueAns = new ArrayList();
        /// <summary>
        /// QuestionAnswerManifest entries that GetManifestAnswers keeps at one per BillID,
        /// replacing an entry when its flags change.
        /// </summary>
        ArrayList ManifestQueAns = new ArrayList();
        /// <summary>
        /// Row limit requested from the presenters in a single fetch; paging is then done locally
        /// by slicing the result.
        /// </summary>
        private int MaxPageSize = 1000;
        /// <summary>
        /// Rows per grid page. The eight survey questions give pages of 3, 3 and 2 rows, starting
        /// at indexes 0, 3 and 6.
        /// </summary>
        private int PageSize = 3;
        /// <summary>
        /// Builds the presenters, resets paging and binds every grid once. Only the Check tab
        /// starts enabled; btnCheck_Click later unlocks Rate.
        /// </summary>
        public frmSurveyTest()
        {
            InitializeComponent();
            billPresenter = new BillPresenter(this);
            manifestPresenter = new ManifestPresenter(this);
            objLoginType = ((LoginType)Application.Current.Properties["objLoginType"]);
            // Rate stays disabled until the Check answers are submitted, which sets the order in
            // which the user works through the tabs.
            tiOpen.IsEnabled = false;
            tiCheck.IsEnabled = true;
            tiRate.IsEnabled = false;
            // Paging must be reset before the Bind calls below, because they slice their tables
            // using these fields.
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            BillID = 0;
            strXML = "";
            DisplayBillHeader();
            BindFlagsData();
            BindCheckData();
            BindRateData();
            BindManifestData();
            // The header panel's button navigates back; see headerFreightBillPnl_OnButtonClick.
            headerFreightBillPnl.OnButtonClick += new MobileSupervisor.View.Controls.WindowHeaderPanel.ClickOnButton(headerFreightBillPnl_OnButtonClick);
            string logPath = string.Empty;
        }
        #region Private Functions

        /// <summary>
        /// Rebinds the header, flags and Check grid without resetting paging. Setting SelectedIndex
        /// to 0 raises tcSurvey_SelectionChanged only if another tab was selected, and that handler
        /// resets paging and rebinds again.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            DisplayBillHeader();
            BindFlagsData();
            BindCheckData();
            tcSurvey.SelectedIndex = 0;
        }

        /// <summary>
        /// Goes back only when navigation history exists, so a page opened without history ignores
        /// the click.
        /// </summary>
        private void headerFreightBillPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            DataRowView dr = e.Row.Item as DataRowView;
            if (dr != null)
            {
                DataRow row = dr.Row;
            }
        }

        /// <summary>
        /// Every tab switch restarts paging at the first page. The newly selected grid is rebound
        /// once the page has loaded; selection events raised by the grids inside are ignored.
        /// </summary>
        private void tcSurvey_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != sender)
                return;
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            if (IsLoaded)
            {
                // Index 0 rebinds the Check grid and 1 the Rate grid; UpdateStatusAndBind ignores
                // any other index.
                UpdateStatusAndBind(((TabControl)sender).SelectedIndex);
            }

        }

        /// <summary>
        /// Moves the selected survey tab back one page. The branch keeps startIndex from going
        /// below zero: 6 becomes 3, and 3 or less becomes 0.
        /// </summary>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            string logPath = string.Empty;
            string Message = string.Empty;
            try
            {
                PageIndex = PageIndex - 1;
                if (startIndex > PageSize)
                    startIndex = startIndex - PageSize;
                else
                    startIndex = 0;
                UpdateStatusAndBind(tcSurvey.SelectedIndex);
            }

            catch (DataLayerCustomException)
            {
                MsgBox(Message, "MobileSupervisor");

            }
            catch (ServiceLayerCustomException)
            {
                MsgBox(Message, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                // Builds a message naming the view, class and method, followed by the exception
                // text.
                Message = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " MethodName:btnPrev_Click" + " Errormessage: " + ex.Message;
                MsgBox(Message, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Moves the selected survey tab forward one page. With 8 rows, startIndex 3 becomes 6
        /// because 6 &lt; 8. From 6, 9 is not below 8, so it becomes (8 / 3) * 3 = 6 and the last
        /// page stays in place. PageIndex still increases by one either way.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string logPath = string.Empty;
            string Message = string.Empty;
            try
            {
                PageIndex = PageIndex + 1;
                if ((startIndex + PageSize) < TotalRecords)
                    startIndex = startIndex + PageSize;
                else
                    startIndex = (TotalRecords / PageSize) * PageSize;
                UpdateStatusAndBind(tcSurvey.SelectedIndex);
            }
            catch (DataLayerCustomException)
            {
                MsgBox(Message, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException)
            {
                MsgBox(Message, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                Message = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " MethodName:btnNext_Click" + " Errormessage: " + ex.Message;
                MsgBox(Message, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Same stepping as btnPrev_Click, but it rebinds the manifest grid, which captures the
        /// current page's flags before it replaces the rows.
        /// </summary>
        private void btnPrevManifest_Click(object sender, RoutedEventArgs e)
        {
            string logPath = string.Empty;
            string Message = string.Empty;
            try
            {
                PageIndex = PageIndex - 1;
                if (startIndex > PageSize)
                    startIndex = startIndex - PageSize;
                else
                    startIndex = 0;
                BindManifestData();
            }
            catch (DataLayerCustomException dlEx)
            {
                Message = dlEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException sEx)
            {
                Message = sEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                Message = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " MethodName:btnPrevManifest_Click" + " Errormessage: " + ex.Message;
                MsgBox(Message, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Same stepping as btnNext_Click, applied to the manifest grid through BindManifestData.
        /// </summary>
        private void btnNextManifest_Click(object sender, RoutedEventArgs e)
        {
            string logPath = string.Empty;
            string Message = string.Empty;
            try
            {
                PageIndex = PageIndex + 1;
                if ((startIndex + PageSize) < TotalRecords)
                    startIndex = startIndex + PageSize;
                else
                    startIndex = (TotalRecords / PageSize) * PageSize;
                BindManifestData();
            }
            catch (DataLayerCustomException dlEx)
            {
                Message = dlEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException sEx)
            {
                Message = sEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                Message = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " MethodName:btnNextManifest_Click" + " Errormessage: " + ex.Message;
                MsgBox(Message, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Maps a tab index to its bind method: 0 is Check and 1 is Rate.
        /// </summary>
        private void UpdateStatusAndBind(int tabIndex)
        {
            switch (tabIndex)
            {
                case 0:
                    BindCheckData();
                    break;
                case 1:
                    BindRateData();
                    break;
            }
        }

        /// <summary>
        /// Returns the fixed eight-question survey table. The ID column comes first because
        /// GetAnswers reads ItemArray[0] as the question ID ("001" to "008"), so a change of column
        /// order changes the answer keys.
        /// </summary>
        private DataTable GetDataTable()
        {
            DataTable tempdt = new DataTable();
            tempdt.Columns.Add("ID");
            tempdt.Columns.Add("Place");
            tempdt.Columns.Add("Desc");
            tempdt.Columns.Add("RadioButton");
            tempdt.Rows.Add("001", "Strip", "Poison Detected", "");
            tempdt.Rows.Add("002", "Wilmington NC", "Misload", "");
            tempdt.Rows.Add("003", "Hickory", "Cut Time", "");
            tempdt.Rows.Add("004", "Asheville", "Missed Weigh", "");
            tempdt.Rows.Add("005", "Aberdeen", "Hot Freight", "");
            tempdt.Rows.Add("006", "Raleigh", "Close", "");
            tempdt.Rows.Add("007", "Charlotte Hub", "Cut Time", "");
            tempdt.Rows.Add("008", "Charlotte Proper", "Material Conflict", "");
            return tempdt;
        }

        /// <summary>
        /// Copies the rows of the current page from dtCheck into a new three-column table.
        /// ImportRow keeps only the columns named here, so RadioButton is dropped. It also sets
        /// TotalRecords, so callers must call this before SetPagination.
        /// </summary>
        private DataTable GetCheckDataTable()
        {
            TotalRecords = dtCheck.Rows.Count;
            DataTable tempdt = new DataTable();
            tempdt.Columns.Add("ID");
            tempdt.Columns.Add("Place");
            tempdt.Columns.Add("Desc");

            // Example: startIndex 6, PageSize 3 and TotalRecords 8 give endIndex 8, so rows 6 and
            // 7 are copied.
            int endIndex = 0;
            if (startIndex + PageSize < TotalRecords)
                endIndex = (startIndex + PageSize);
            else
                endIndex = TotalRecords;
            for (int i = startIndex; i < endIndex; i++)
            {
                tempdt.ImportRow(dtCheck.Rows[i]);
            }

            return tempdt;
        }

        /// <summary>
        /// Slices the current page of dtManifest into the column layout the manifest grid expects,
        /// after first writing the saved flags back so that a page the user returns to shows
        /// earlier choices.
        /// </summary>
        private DataTable GetManifDataTable()
        {
            TotalRecords = dtManifest.Rows.Count;
            DataTable tempdt = new DataTable();
            tempdt.Columns.Add("ID");
            tempdt.Columns.Add("BILLNUMBER");
            tempdt.Columns.Add("DSPNAME");
            tempdt.Columns.Add("DOOR");
            tempdt.Columns.Add("FLAGDISPLAY");
            tempdt.Columns.Add("TOTALPIECESLOADED");
            tempdt.Columns.Add("TOTALWEIGHTLOADED");
            tempdt.Columns.Add("ISLEAVEONBOARD");
            tempdt.Columns.Add("ISLOCKED");
            tempdt.Columns.Add("NA");
            tempdt.Columns.Add("RBTEXT");
            int endIndex = 0;
            if (startIndex + PageSize < TotalRecords)
                endIndex = (startIndex + PageSize);
            else
                endIndex = TotalRecords;

            // Must run before the loop so the copied rows carry the saved flags rather than the
            // values just fetched.
            RestoreManifestAnswers();
            // Tracks the row index in the new table, because i counts rows in the source table.
            int rowcnt = 0;
            for (int i = startIndex; i < endIndex; i++)
            {
                tempdt.ImportRow(dtManifest.Rows[i]);
                // Reformats the weight with the N0 pattern, so 12345 becomes "12,345" under a
                // culture that uses comma group separators.
                tempdt.Rows[rowcnt]["TOTALWEIGHTLOADED"] = tempdt.Rows[rowcnt]["TOTALWEIGHTLOADED"] != null ? string.Format("{0:N0}", Convert.ToInt32(tempdt.Rows[rowcnt]["TOTALWEIGHTLOADED"])) : string.Empty;
                rowcnt++;
            }

            return tempdt;
        }

        /// <summary>
        /// Same page slicing over the drops table, keeping its five display columns.
        /// </summary>
        private DataTable GetDropsDataTable()
        {
            TotalRecords = dtDrops.Rows.Count;
            DataTable tempdt = new DataTable();
            tempdt.Columns.Add("LOCATIONDISPLAY");
            tempdt.Columns.Add("TRAILERNUMBER");
            tempdt.Columns.Add("FLAGS");
            tempdt.Columns.Add("LOADDEFINITION");
            tempdt.Columns.Add("CUTTIME");
            int endIndex = 0;
            if (startIndex + PageSize < TotalRecords)
                endIndex = (startIndex + PageSize);
            else
                endIndex = TotalRecords;
            for (int i = startIndex; i < endIndex; i++)
            {
                tempdt.ImportRow(dtDrops.Rows[i]);
            }
            return tempdt;
        }

        /// <summary>
        /// Same page slicing over the location table, keeping its four display columns.
        /// </summary>
        private DataTable GetLocationDataTable()
        {
            TotalRecords = dtLocation.Rows.Count;
            DataTable tempdt = new DataTable();
            tempdt.Columns.Add("LOCATIONDISPLAY");
            tempdt.Columns.Add("TRAILERNUMBER");
            tempdt.Columns.Add("BILSTATUS");
            tempdt.Columns.Add("HANDLINGUNITS");
            int endIndex = 0;
            if (startIndex + PageSize < TotalRecords)
                endIndex = (startIndex + PageSize);
            else
                endIndex = TotalRecords;
            for (int i = startIndex; i < endIndex; i++)
            {
                tempdt.ImportRow(dtLocation.Rows[i]);
            }
            return tempdt;
        }

        /// <summary>
        /// Same page slicing over the commodity table, keeping its six display columns.
        /// </summary>
        private DataTable GetCommodityDataTable()
        {
            TotalRecords = dtCommodity.Rows.Count;
            DataTable tempdt = new DataTable();
            tempdt.Columns.Add("COMMODITYPIECES");
            tempdt.Columns.Add("COMMODITYTYPE");
            tempdt.Columns.Add("HAZMATCODE");
            tempdt.Columns.Add("PACKAGECODE");
            tempdt.Columns.Add("DESCRIPTION");
            tempdt.Columns.Add("WEIGHT");
            int endIndex = 0;
            if (startIndex + PageSize < TotalRecords)
                endIndex = (startIndex + PageSize);
            else
                endIndex = TotalRecords;
            for (int i = startIndex; i < endIndex; i++)
            {
                tempdt.ImportRow(dtCommodity.Rows[i]);
            }
            return tempdt;
        }

        /// <summary>
        /// Same page slicing over the lanes table, keeping only the destination name.
        /// </summary>
        private DataTable GetLanesDataTable()
        {
            TotalRecords = dtLanes.Rows.Count;
            DataTable tempdt = new DataTable();
            tempdt.Columns.Add("DESTDSPNAME");
            int endIndex = 0;
            if (startIndex + PageSize < TotalRecords)
                endIndex = (startIndex + PageSize);
            else
                endIndex = TotalRecords;
            for (int i = startIndex; i < endIndex; i++)
            {
                tempdt.ImportRow(dtLanes.Rows[i]);
            }
            return tempdt;

        }

        /// <summary>
        /// Fetches up to MaxPageSize inventory-location rows for BillID into dtLocation without
        /// binding a grid. Error "N" means success. Otherwise the first row's CODE is matched
        /// against three error codes, and any other code shows no message.
        /// </summary>
        private void BindLocationData()
        {
            string logPath = string.Empty;
            string Message = string.Empty;
            try
            {
                string Error = string.Empty;
                int cnt = 0;
                dtLocation = billPresenter.getBillInventoryLocation(ref Error, 1, MaxPageSize, "ID", "ASC", ref cnt, BillID);
                if (dtLocation == null || Error != "N")
                {
                    if (dtLocation.Rows[0]["CODE"].ToString() == "FMA0003")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                    else if (dtLocation.Rows[0]["CODE"].ToString() == "FMA9999")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                    else if (dtLocation.Rows[0]["CODE"].ToString() == "FMA0007")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor");
                }
            }
            catch (DataLayerCustomException dlEx)
            {
                Message = dlEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");

            }
            catch (ServiceLayerCustomException sEx)
            {
                Message = sEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                Message = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " MethodName:BindLocationData" + " Errormessage: " + ex.Message;
                MsgBox(Message, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Rebinds the Check grid. Answers on the rows currently shown are captured first, because
        /// replacing ItemsSource discards those rows and their checked state. The question table is
        /// rebuilt on every call, so answers live only in QueAns.
        /// </summary>
        private void BindCheckData()
        {
            string logPath = string.Empty;
            string Message = string.Empty;
            try
            {
                if (dgCheck.HasItems)
                {
                    GetAnswers(dgCheck);
                }

                string Error = string.Empty;
                int cnt = 0;
                dtCheck = GetDataTable();
                if (dtCheck != null)
                {
                    dgCheck.ItemsSource = GetCheckDataTable().DefaultView;
                    // SetPagination receives the TotalRecords value that GetCheckDataTable has
                    // just computed.
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrevious);
                }
                else
                {
                    if (dtDrops.Rows[0]["CODE"].ToString() == "FMA0003")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                    else if (dtDrops.Rows[0]["CODE"].ToString() == "FMA9999")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                    else if (dtDrops.Rows[0]["CODE"].ToString() == "FMA0007")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor");
                }

            }
            catch (DataLayerCustomException dlEx)
            {
                Message = dlEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");

            }
            catch (ServiceLayerCustomException sEx)
            {
                Message = sEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                Message = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " MethodName:BindCheckData" + " Errormessage: " + ex.Message;
                MsgBox(Message, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Rebinds the Rate grid in the same order as BindCheckData: capture the rows shown,
        /// rebuild the questions, slice, then update the Rate tab's paging buttons.
        /// </summary>
        private void BindRateData()
        {
            string logPath = string.Empty;
            string Message = string.Empty;
            try
            {
                if (dgRate.HasItems)
                {
                    GetAnswers(dgRate);
                }

                string Error = string.Empty;
                int cnt = 0;
                dtRate = GetDataTable();
                if (dtRate != null)
                {
                    dgRate.ItemsSource = GetCheckDataTable().DefaultView;
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextRate, btnPreviousRate);
                }
                else
                {
                    if (dtDrops.Rows[0]["CODE"].ToString() == "FMA0003")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                    else if (dtDrops.Rows[0]["CODE"].ToString() == "FMA9999")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                    else if (dtDrops.Rows[0]["CODE"].ToString() == "FMA0007")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor");
                }

            }
            catch (DataLayerCustomException dlEx)
            {
                Message = dlEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");

            }
            catch (ServiceLayerCustomException sEx)
            {
                Message = sEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                Message = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " MethodName:BindDropAssignData" + " Errormessage: " + ex.Message;
                MsgBox(Message, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Captures the manifest grid's flags, then fetches the manifest again, normalizes its flag
        /// columns, slices the current page and updates the paging buttons. Each call replaces
        /// dtManifest, so the flags the user has changed survive only through ManifestQueAns.
        /// </summary>
        private void BindManifestData()
        {
            string logPath = string.Empty;
            string Message = string.Empty;
            try
            {
                if (dgManifest.HasItems)
                {
                    GetManifestAnswers(dgManifest);
                }

                string Error = string.Empty;
                int cnt = 0;
                // The final two arguments are fixed values passed to the presenter as they stand.
                dtManifest = manifestPresenter.GetManifestDetails(ref Error, 1, MaxPageSize, "ID", "ASC", ref cnt, 24, "L");
                // FormatManifestDataTable and RestoreManifestAnswers write to NA, so the column
                // has to exist before either runs.
                dtManifest.Columns.Add("NA");
                if (dtManifest != null && Error == "N")
                {
                    FormatManifestDataTable();
                    dgManifest.ItemsSource = GetManifDataTable().DefaultView;
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest);
                    // The Save button is visible only while the Next button is disabled, so the
                    // user saves from the page where Next is unavailable.
                    btnSaveManifest.Visibility = btnNextManifest.IsEnabled ? Visibility.Hidden : Visibility.Visible;
                }
                else
                {
                    if (dtDrops.Rows[0]["CODE"].ToString() == "FMA0003")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                    else if (dtDrops.Rows[0]["CODE"].ToString() == "FMA9999")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                    else if (dtDrops.Rows[0]["CODE"].ToString() == "FMA0007")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor");
                }

            }
            catch (DataLayerCustomException dlEx)
            {
                Message = dlEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");

            }
            catch (ServiceLayerCustomException sEx)
            {
                Message = sEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                Message = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " MethodName:BindDropAssignData" + " Errormessage: " + ex.Message;
                MsgBox(Message, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Fetches the bill's commodity rows for BillID and binds the current page to the commodity
        /// grid with its own paging buttons. Error "N" means success.
        /// </summary>
        private void BindCommodityData()
        {
            string logPath = string.Empty;
            string Message = string.Empty;
            try
            {
                string Error = string.Empty;
                int cnt = 0;
                dtCommodity = billPresenter.getBillProperties(ref Error, 1, MaxPageSize, "ID", "ASC", ref cnt, BillID);
                if (dtCommodity != null && Error == "N")
                {
                    dgvCommodity.ItemsSource = GetCommodityDataTable().DefaultView;
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextCom, btnPrevCom);
                }
                else
                {
                    if (dtCommodity.Rows[0]["CODE"].ToString() == "FMA0003")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                    else if (dtCommodity.Rows[0]["CODE"].ToString() == "FMA9999")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                    else if (dtCommodity.Rows[0]["CODE"].ToString() == "FMA0007")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor");
                }
            }
            catch (DataLayerCustomException dlEx)
            {
                Message = dlEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");

            }
            catch (ServiceLayerCustomException sEx)
            {
                Message = sEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                Message = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " MethodName:BindCommodityData" + " Errormessage: " + ex.Message;
                MsgBox(Message, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Fetches the flags for BillID only to check for an error. The table is not bound here,
        /// and only three known codes produce a message.
        /// </summary>
        private void BindFlagsData()
        {
            string logPath = string.Empty;
            string Message = string.Empty;
            try
            {
                string Error = string.Empty;
                DataTable dt = billPresenter.getBillFlags(ref Error, BillID);

                if (dt == null || Error != "N")
                {
                    if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor");
                }
            }
            catch (DataLayerCustomException dlEx)
            {
                Message = dlEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");

            }
            catch (ServiceLayerCustomException sEx)
            {
                Message = sEx.Errormessage.ToString();
                MsgBox(Message, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                Message = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " MethodName:BindFlagsData" + " Errormessage: " + ex.Message;
                MsgBox(Message, "MobileSupervisor");
            }
        }

        private void DisplayBillHeader()
        {
        }

        /// <summary>
        /// Maps a one-letter status code to its label. Any other value, including null, gives an
        /// empty string.
        /// </summary>
        private string GetBillStatus(string status)
        {
            if (status == "P")
                return "Pending";
            else if (status == "A")
                return "Active";
            else if (status == "I")
                return "Inactive";
            else if (status == "H")
                return "Held";
            else if (status == "C")
                return "Closed";
            else
                return string.Empty;
        }

        /// <summary>
        /// Walks the whole visual tree under myVisual depth first. For each checked RadioButton it
        /// stores a score from 1 (rbVeryPoor) to 5 (rbExcellent) under "RATE" for QueID. Buttons
        /// are matched by exact type name and element name, so a renamed or subclassed button
        /// records nothing.
        /// </summary>
        public void AddRateQueAns(Visual myVisual, string QueID)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(myVisual); i++)
            {
                Visual childVisual = (Visual)VisualTreeHelper.GetChild(myVisual, i);
                if (childVisual.GetType().Name == "RadioButton")
                {
                    if (((RadioButton)childVisual).IsChecked.Value)
                    {
                        string QueNo = ((RadioButton)childVisual).Name;
                        if (QueNo == "rbVeryPoor")
                            QuestionAnswer.Set(QueAns, "RATE", QueID, "1");
                        else if (QueNo == "rbPoor")
                            QuestionAnswer.Set(QueAns, "RATE", QueID, "2");
                        else if (QueNo == "rbGood")
                            QuestionAnswer.Set(QueAns, "RATE", QueID, "3");
                        else if (QueNo == "rbVeryGood")
                            QuestionAnswer.Set(QueAns, "RATE", QueID, "4");
                        else if (QueNo == "rbExcellent")
                            QuestionAnswer.Set(QueAns, "RATE", QueID, "5");
                    }
                }
                // Recurses into every child, including the radio buttons themselves, so buttons
                // nested at any depth in the cell are found.
                AddRateQueAns(childVisual, QueID);
            }
        }

        /// <summary>
        /// Records one RATE answer and one CHECK answer per visible row in QueAns. A later answer
        /// for the same question replaces the entry from an earlier call.
        /// </summary>
        public void GetAnswers(DataGrid dg)
        {
            foreach (DataGridRow row in GetDataGridRows(dg))
            {
                // Each row's cells sit inside a DataGridCellsPresenter, found by searching the
                // row's visual tree.
                var presenter = FindVisualChild<DataGridCellsPresenter>(row);
                string QueID = string.Empty;
                QueID = ((DataRowView)row.DataContext).Row.ItemArray[0].ToString();
                // Cell indexes 3 and 4 are fixed to the grid's column layout: column 3 holds the
                // rating buttons and column 4 the checkbox. Reordering the columns breaks this.
                DataGridCell cls1 = (DataGridCell)(presenter.ItemContainerGenerator.ContainerFromIndex(3));
                DataGridCell cls2 = (DataGridCell)(presenter.ItemContainerGenerator.ContainerFromIndex(4));
                if (cls1 != null && QueID != string.Empty)
                {
                    AddRateQueAns(cls1, QueID);
                }
                if (cls2 != null && QueID != string.Empty)
                {
                    // Records the checkbox as "1" when it is checked and "0" when it is not.
                    int i = ((CheckBox)cls2.Content).IsChecked.Value ? 1 : 0;
                    QuestionAnswer.Set(QueAns, "CHECK", QueID, i.ToString());
                }
            }
        }

        /// <summary>
        /// Reads the leave-on-board, lock and NA values from each generated row's bound data and
        /// upserts one entry per bill into ManifestQueAns. The local BillID hides the field of the
        /// same name.
        /// </summary>
        public void GetManifestAnswers(DataGrid dg)
        {
            foreach (DataGridRow row in GetDataGridRows(dg))
            {
                string BillID = string.Empty;
                string lobValue = string.Empty;
                string lockValue = string.Empty;
                string naValue = string.Empty;
                string specialValue = "False";
                BillID = ((DataRowView)row.DataContext).Row.ItemArray[0].ToString();
                lobValue = ((DataRowView)row.DataContext).Row["ISLEAVEONBOARD"].ToString();
                lockValue = ((DataRowView)row.DataContext).Row["ISLOCKED"].ToString();
                naValue = ((DataRowView)row.DataContext).Row["NA"].ToString();
                // A row with all three flags "False" is saved with NA "True". For example,
                // False/False/False is stored as False/False/True.
                if ((lobValue == "False") && (lockValue == "False") && (naValue == "False"))
                {
                    lobValue = "False";
                    lockValue = "False";
                    naValue = "True";
                    specialValue = "False";
                }

                // A new bill is appended. A known bill is replaced only when its flags differ, by
                // removing it and appending again, so the list ends up ordered by last change.
                if (IsBillIDExist(BillID) == false)
                {
                    ManifestQueAns.Add(new QuestionAnswerManifest(BillID, lobValue, lockValue, naValue, specialValue));
                }
                else
                {
                    QuestionAnswerManifest qam = new QuestionAnswerManifest(BillID, lobValue, lockValue, naValue, specialValue);
                    if (IsArrayObjectSame(BillID, lobValue, lockValue, naValue) == false)
                    {
                        int index = GetIndexWithBillID(BillID);
                        ManifestQueAns.RemoveAt(index);
                        ManifestQueAns.Add(new QuestionAnswerManifest(BillID, lobValue, lockValue, naValue, specialValue));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the stored flag strings back into dtManifest for every bill that has an entry in
        /// ManifestQueAns. Rows for bills without an entry keep their fetched values.
        /// </summary>
        public void RestoreManifestAnswers()
        {
            foreach (DataRow dr in dtManifest.Rows)
            {
                string BillID = dr["ID"].ToString();
                if (IsBillIDExist(BillID) == true)
                {
                    int index = GetIndexWithBillID(BillID);
                    QuestionAnswerManifest qam = (QuestionAnswerManifest)ManifestQueAns[index];
                    dr["ISLEAVEONBOARD"] = qam.LOB;
                    dr["ISLOCKED"] = qam.Lock;
                    dr["NA"] = qam.NA;
                }
            }
        }

        /// <summary>
        /// Serializes every collected survey answer into strXML with an XML declaration and no
        /// indentation. Because the writer targets a StringWriter, the encoding set here does not
        /// alter the string that is produced.
        /// </summary>
        private void GetXML()
        {
            QuestionAnswerHeader qah = new QuestionAnswerHeader();
            qah.Items = QueAns.ToArray();
            XmlSerializer xsz = new XmlSerializer(typeof(QuestionAnswerHeader));
            XmlWriterSettings xws = new XmlWriterSettings();
            xws.Encoding = new UnicodeEncoding(false, false);
            xws.Indent = false;
            xws.OmitXmlDeclaration = false;
            using (StringWriter textWriter = new StringWriter())
            {
                using (XmlWriter xw = XmlWriter.Create(textWriter, xws))
                {
                    xsz.Serialize(xw, qah);
                }
                strXML = textWriter.ToString();
            }
        }

        /// <summary>
        /// Serializes the manifest answers into strXML. The empty prefix mapping stops the
        /// serializer from adding the xsi and xsd namespace declarations.
        /// </summary>
        private void GetManifestXML()
        {
            QuestionAnswerHeaderManifest qam = new QuestionAnswerHeaderManifest();
            qam.Items = ManifestQueAns.ToArray();
            XmlSerializer xsz = new XmlSerializer(typeof(QuestionAnswerHeaderManifest));
            XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();
            xsn.Add("", "");  //<< remove namespaces  
            XmlWriterSettings xws = new XmlWriterSettings();
            xws.Encoding = new UnicodeEncoding(false, false);
            xws.Indent = false;
            xws.OmitXmlDeclaration = true;
            using (StringWriter textWriter = new StringWriter())
            {
                using (XmlWriter xw = XmlWriter.Create(textWriter, xws))
                {
                    xsz.Serialize(xw, qam, xsn);
                }
                // The writer's declaration is suppressed and this fixed one is prepended instead,
                // so the result has a version but no encoding attribute.
                strXML = "<?xml version='1.0' ?>" + textWriter.ToString();
            }
        }

        /// <summary>
        /// Lazily yields the row containers the grid has generated. Items whose rows are not
        /// realized, for example rows virtualized off screen, are skipped, and nothing is yielded
        /// when ItemsSource is null.
        /// </summary>
        public IEnumerable<DataGridRow> GetDataGridRows(DataGrid grid)
        {
            var itemsSource = grid.ItemsSource;
            if (null == itemsSource) yield break;
            foreach (var item in itemsSource)
            {
                var row = grid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                if (null != row) yield return row;
            }
        }

        /// <summary>
        /// Depth-first, pre-order search returning the first descendant of type childItem, or null
        /// when the tree holds none.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Locks the Check tab, then unlocks, selects and binds the Rate tab. Selecting Rate also
        /// raises tcSurvey_SelectionChanged, which resets paging. The Check answers are read
        /// afterwards, which still works because dgCheck is not rebound by this handler.
        /// </summary>
        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            tiCheck.IsEnabled = false;
            tiRate.IsEnabled = true;
            tiRate.IsSelected = true;
            UpdateStatusAndBind(1);
            GetAnswers(dgCheck);
        }

        /// <summary>
        /// Captures the answers on the Rate page shown, then serializes every answer collected so
        /// far into strXML.
        /// </summary>
        private void btnRate_Click(object sender, RoutedEventArgs e)
        {
            GetAnswers(dgRate);
            GetXML();
        }

        private DataTable GetManifestDataTable()
        {
            DataTable tempdt = new DataTable();
            tempdt.Columns.Add("ID");
            tempdt.Columns.Add("BILLNUMBER");
            tempdt.Columns.Add("DSPNAME");
            tempdt.Columns.Add("DOOR");
            tempdt.Columns.Add("FLAGDISPLAY");
            tempdt.Columns.Add("TOTALPIECESLOADED");
            tempdt.Columns.Add("TOTALWEIGHTLOADED");
            tempdt.Columns.Add("ISLEAVEONBOARD");
            tempdt.Columns.Add("ISLOCKED");
            tempdt.Columns.Add("NA");
            tempdt.Columns.Add("RBTEXT");
            return tempdt;
        }

        /// <summary>
        /// Handles both mode radio buttons. It resets the shared paging, rebinds all three grids so
        /// each starts on its first page, and shows either the survey tabs or the manifest panel
        /// depending on which button is checked.
        /// </summary>
        private void rbFreightSurvey_Click(object sender, RoutedEventArgs e)
        {
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            BindCheckData();
            BindRateData();
            BindManifestData();
            tcSurvey.Visibility = (rbSurvey.IsChecked.Value ? Visibility.Visible : Visibility.Hidden);
            stkPnlManifest.Visibility = (rbFreight.IsChecked.Value ? Visibility.Visible : Visibility.Hidden);
        }

        /// <summary>
        /// The page shown is captured first, because its changes reach ManifestQueAns only when the
        /// grid is rebound or read here.
        /// </summary>
        private void btnSaveManifest_Click(object sender, RoutedEventArgs e)
        {
            GetManifestAnswers(dgManifest);
            GetManifestXML();
        }

        /// <summary>
        /// Returns true when any entry in ManifestQueAns has this BillID.
        /// </summary>
        private bool IsBillIDExist(string BillID)
        {
            IEnumerable<QuestionAnswerManifest> result = (from QuestionAnswerManifest QAM in ManifestQueAns where QAM.BillID == BillID select QAM);
            if ((result.Any()) && (result.Count() > 0))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns true when an entry matches the BillID and all three flags. The special value is
        /// not compared.
        /// </summary>
        private bool IsArrayObjectSame(string BillID, string LOBValue, string LockValue, string NAValue)
        {
            IEnumerable<QuestionAnswerManifest> result = (from QuestionAnswerManifest QAM in ManifestQueAns where QAM.BillID == BillID && QAM.LOB == LOBValue && QAM.Lock == LockValue && QAM.NA == NAValue select QAM);
            if ((result.Any()) && (result.Count() > 0))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the list index of the only entry for BillID, or -1 when there is none or more
        /// than one.
        /// </summary>
        private int GetIndexWithBillID(string BillID)
        {
            IEnumerable<QuestionAnswerManifest> result = (from QuestionAnswerManifest QAM in ManifestQueAns where QAM.BillID == BillID select QAM);
            if ((result.Any()) && (result.Count() == 1))
                return ManifestQueAns.IndexOf(result.ElementAt(0));
            else
                return -1;
        }

        /// <summary>
        /// Shows a modal, topmost alert and returns its dialog result. The OK caption becomes "YES"
        /// only when OkButton is set, and Cancel is hidden unless DisplayCancelButton is set. Any
        /// exception, including a null dialog result, returns false.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                frmAlertPopUp objMsg = new frmAlertPopUp(DialogMsg, Title);
                objMsg.Topmost = true;
                if (OkButton)
                {
                    objMsg.BtnOKText = "YES";
                }
                objMsg.BtnCancelText = "NO";
                if (DisplayCancelButton == false)
                {
                    objMsg.DisplayCancel = Visibility.Hidden;
                }
                var result = objMsg.ShowDialog();
                return result.Value;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Turns the fetched flag values into booleans: "Y" or "True" becomes true and anything
        /// else false. NA is then true only when both flags are false; for example, LOB "Y" with
        /// lock "N" gives true, false and NA false.
        /// </summary>
        private void FormatManifestDataTable()
        {
            foreach (DataRow dr in dtManifest.Rows)
            {
                dr["ISLEAVEONBOARD"] = (dr["ISLEAVEONBOARD"] != null && (dr["ISLEAVEONBOARD"].ToString() == "Y"
                                                                        || dr["ISLEAVEONBOARD"].ToString() == "True")) ? true : false;
                dr["ISLOCKED"] = (dr["ISLOCKED"] != null && (dr["ISLOCKED"].ToString() == "Y"
                                                                        || dr["ISLOCKED"].ToString() == "True")) ? true : false;
                // Reads the values just written, so it compares their "False" text form rather
                // than the fetched codes.
                dr["NA"] = (dr["ISLEAVEONBOARD"].ToString() == "False" && dr["ISLOCKED"].ToString() == "False") ? true : false;
            }
        }
        #endregion


    }
}
