/*
 * Shows a survey page with two question grids, a check tab and a rate tab, and collects the
 * answers into an XML string. Both grids are filled from one in-memory question table and show
 * PageSize rows at a time. The paging state (PageIndex, startIndex, TotalRecords) is shared by
 * every grid and is reset when the selected tab changes. Before a grid is rebound, GetAnswers
 * walks its generated rows and records the checked checkboxes and radio buttons into QueAns,
 * keeping one entry per category and question. btnCheck_Click unlocks and selects the rate tab,
 * and btnRate_Click serializes everything collected so far into strXML.
 */
using ZaltatecIT.ExceptionHelper;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.CommonShared;
using MobileSupervisor.View.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmSurvey.xaml
    /// </summary>
    public partial class frmSurvey : Page, IBillView
    {

        /// <summary>
        /// Presenter built with this page as its IBillView; every bill lookup in the page goes
        /// through it.
        /// </summary>
        private BillPresenter billPresenter;

        /// <summary>
        /// Backing field for objLoginType; the getter fills it lazily so it is never read as null.
        /// </summary>
        private LoginType _logintype;

        /// <summary>
        /// Set in the constructor from Application.Current.Properties. If that entry is missing,
        /// the cast yields null and the next get creates an empty LoginType instead.
        /// </summary>
        public LoginType objLoginType
        {
            get
            {
                if (_logintype == null)
                {
                    _logintype = new LoginType();
                }
                return _logintype;
            }
            set
            {
                _logintype = value;
            }
        }

        /// <summary>
        /// Paging state shared by every grid: PageIndex is the 1-based page number, startIndex is
        /// the first row of the current slice, and TotalRecords is the row count of the table last
        /// sliced. BillID is passed to each presenter call.
        /// </summary>
        private int PageIndex { get; set; }
        private int TotalRecords { get; set; }
        private int startIndex { get; set; }
        private int BillID { get; set; }

        /// <summary>
        /// Full tables kept between page changes so that the Get*DataTable methods can cut a new
        /// slice without calling the presenter again.
        /// </summary>
        private DataTable dtLocation { get; set; }
        private DataTable dtDrops { get; set; }
        private DataTable dtCommodity { get; set; }
        private DataTable dtLanes { get; set; }
        private DataTable dtCheck { get; set; }
        private DataTable dtRate { get; set; }
        /// <summary>
        /// Filled by GetXML with the serialized answers; it stays empty until the rate button is
        /// pressed.
        /// </summary>
        private string strXML { get; set; }
        /// <summary>
        /// Accumulates QuestionAnswer entries from both grids across rebinds and tab changes.
        /// QuestionAnswer.Set keeps it free of duplicates per category and question.
        /// </summary>
        ArrayList QueAns = new ArrayList();
        ArrayList ChkQueAns = new ArrayList();

        /// <summary>
        /// Passed to the presenter as the page size so a single call returns up to 1000 rows, which
        /// are then paged locally in slices of PageSize.
        /// </summary>
        private readonly int MaxPageSize = 1000;
        /// <summary>
        /// Number of rows shown per grid page; every slicing and paging calculation uses it.
        /// </summary>
        private int PageSize = 3;

        /// <summary>
        /// Wires up the presenter and login info, locks the tabs so that only the check tab can be
        /// used, resets paging and binds the grids. The header panel's back button navigates back
        /// when history allows.
        /// </summary>
        public frmSurvey()
        {
            InitializeComponent();
            billPresenter = new BillPresenter(this);
            // Reads the login object stored application-wide, presumably at sign-in; the property
            // getter covers a missing entry.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];

            // Only the check tab starts enabled; btnCheck_Click later disables it and enables the
            // rate tab, which enforces the check-then-rate order.
            tiOpen.IsEnabled = false;
            tiCheck.IsEnabled = true;
            tiRate.IsEnabled = false;

            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;

            BillID = 0;
            strXML = "";

            // At this point neither grid has items, so the GetAnswers step inside BindCheckData
            // and BindRateData is skipped on the first bind.
            DisplayBillHeader();
            BindFlagsData();
            BindCheckData();
            BindRateData();

            headerFreightBillPnl.OnButtonClick += new WindowHeaderPanel.ClickOnButton(headerFreightBillPnl_OnButtonClick);
        }

        /// <summary>
        /// Refreshes the header, flags and check grid, then returns to the first tab. Because the
        /// rate grid is not rebound here, its answers stay in QueAns until the next rate bind.
        /// </summary>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            DisplayBillHeader();
            BindFlagsData();
            BindCheckData();
            // Changing the selected index raises tcSurvey_SelectionChanged, which resets paging
            // when the selection actually changes.
            tcSurvey.SelectedIndex = 0;
        }

        private void headerFreightBillPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            DataRowView rw = e.Row.Item as DataRowView;
        }

        /// <summary>
        /// Resets paging to the first page whenever the active tab changes, then rebinds that tab's
        /// grid if a bill is set.
        /// </summary>
        private void tcSurvey_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that also bubbles up from selectors inside the
            // tabs, such as the DataGrids. Without this check, selecting a grid row would reset
            // paging and trigger a rebind.
            if (e.OriginalSource != sender)
            {
                return;
            }
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;

            // UpdateStatusAndBind runs only when BillID is not zero; the constructor sets it to 0
            // and nothing shown assigns it afterwards.
            if (BillID != 0)
                UpdateStatusAndBind((sender as TabControl).SelectedIndex);
        }

        /// <summary>
        /// Steps one page back and rebinds the active tab. Exceptions from the data and service
        /// layers show their own message, while any other exception gets the class and method name
        /// added.
        /// </summary>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            string ErrorMessage = string.Empty;
            try
            {
                PageIndex = PageIndex - 1;
                // Clamps the start at 0. Example with PageSize 3: startIndex 6 goes to 3, and
                // startIndex 3 goes to 0 because 3 is not greater than 3.
                if (startIndex > PageSize)
                {
                    startIndex = startIndex - PageSize;
                }
                else
                {
                    startIndex = 0;
                }

                UpdateStatusAndBind(tcSurvey.SelectedIndex);
            }
            catch (DataLayerCustomException ex)
            {
                MsgBox(ex.Message, "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Message, "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                // Builds a message naming the view, class and method, so a generic failure can be
                // traced to this handler.
                ErrorMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrev_Click Errormessage: " + ex.Message;
                MsgBox(ErrorMessage, "MobileSupervisor", false, false);
            }


        }

        /// <summary>
        /// Steps one page forward and rebinds the active tab, using the TotalRecords value left by
        /// the last slice.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string ErrorMessage = string.Empty;
            try
            {
                PageIndex = PageIndex + 1;
                // With 8 rows and PageSize 3, startIndex moves 0 to 3 to 6. From 6, 6+3 is not
                // less than 8, so the else branch applies.
                if (startIndex + PageSize < TotalRecords)
                {
                    startIndex = startIndex + PageSize;
                }
                else
                {
                    // Snaps to the start of the last partial page through integer division: (8 /
                    // 3) * 3 = 2 * 3 = 6, so repeated clicks stay on rows 6 and 7.
                    startIndex = (TotalRecords / PageSize) * PageSize;
                }
                UpdateStatusAndBind(tcSurvey.SelectedIndex);
            }
            catch (DataLayerCustomException ex)
            {
                MsgBox(ex.Message, "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Message, "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                ErrorMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNext_Click Errormessage: " + ex.Message;
                MsgBox(ErrorMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Maps a tab index to its binder: 0 is the check grid and 1 is the rate grid. Any other
        /// index does nothing.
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
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the fixed question table of eight rows. The first column, ID, is what GetAnswers
        /// later reads as the question id.
        /// </summary>
        private DataTable GetDataTable()
        {
            DataTable dtTble = new DataTable();
            dtTble.Columns.Add("ID");
            dtTble.Columns.Add("Place");
            dtTble.Columns.Add("Desc");
            dtTble.Columns.Add("RadioButton");
            dtTble.Rows.Add(new object[] { "001", "Strip", "Poison Detected", "" });
            dtTble.Rows.Add(new object[] { "002", "Wilmington NC", "Misload", "" });
            dtTble.Rows.Add(new object[] { "003", "Hickory", "Cut Time", "" });
            dtTble.Rows.Add(new object[] { "004", "Asheville", "Missed Weigh", "" });
            dtTble.Rows.Add(new object[] { "005", "Aberdeen", "Hot Freight", "" });
            dtTble.Rows.Add(new object[] { "006", "Raleigh", "Close", "" });
            dtTble.Rows.Add(new object[] { "007", "Charlotte Hub", "Cut Time", "" });
            dtTble.Rows.Add(new object[] { "008", "Charlotte Proper", "Material Conflict", "" });
            return dtTble;
        }

        /// <summary>
        /// Copies the current page of dtCheck into a new three-column table. dtCheck must already
        /// be filled, which BindCheckData does first, and TotalRecords is updated as a side effect.
        /// </summary>
        private DataTable GetCheckDataTable()
        {
            DataTable dtTble = new DataTable();
            dtTble.Columns.Add("ID");
            dtTble.Columns.Add("Place");
            dtTble.Columns.Add("Desc");

            // TotalRecords is recomputed here, so btnNext_Click always sees the size of the table
            // sliced most recently.
            TotalRecords = dtCheck.Rows.Count;
            int EndIndex = 0;
            // EndIndex is exclusive. Example with 8 rows and PageSize 3: startIndex 3 gives
            // EndIndex 6 (rows 3 to 5), and startIndex 6 gives EndIndex 8 (rows 6 and 7).
            if (startIndex + PageSize < TotalRecords)
            {
                EndIndex = startIndex + PageSize;
            }
            else
            {
                EndIndex = TotalRecords;
            }

            // ImportRow copies values only into columns whose names exist in dtTble, so the
            // source's RadioButton column is dropped from the slice.
            for (int i = startIndex; i < EndIndex; i++)
            {
                dtTble.ImportRow(dtCheck.Rows[i]);
            }

            return dtTble;
        }

        /// <summary>
        /// Same slicing as GetCheckDataTable but over dtDrops, keeping only the five listed columns
        /// and updating TotalRecords.
        /// </summary>
        private DataTable GetDropsDataTable()
        {
            DataTable dtTble = new DataTable();
            dtTble.Columns.Add("LOCATIONDISPLAY");
            dtTble.Columns.Add("TRAILERNUMBER");
            dtTble.Columns.Add("FLAGS");
            dtTble.Columns.Add("LOADDEFINITION");
            dtTble.Columns.Add("CUTTIME");

            TotalRecords = dtDrops.Rows.Count;
            int EndIndex = 0;
            if (startIndex + PageSize < TotalRecords)
            {
                EndIndex = startIndex + PageSize;
            }
            else
            {
                EndIndex = TotalRecords;
            }

            for (int i = startIndex; i < EndIndex; i++)
            {
                dtTble.ImportRow(dtDrops.Rows[i]);
            }
            return dtTble;
        }

        /// <summary>
        /// Same slicing over dtLocation with four columns; dtLocation must be loaded by
        /// BindLocationData first.
        /// </summary>
        private DataTable GetLocationDataTable()
        {
            DataTable dtTble = new DataTable();
            dtTble.Columns.Add("LOCATIONDISPLAY");
            dtTble.Columns.Add("TRAILERNUMBER");
            dtTble.Columns.Add("BILSTATUS");
            dtTble.Columns.Add("HANDLINGUNITS");

            TotalRecords = dtLocation.Rows.Count;
            int EndIndex = 0;
            if (startIndex + PageSize < TotalRecords)
            {
                EndIndex = startIndex + PageSize;
            }
            else
            {
                EndIndex = TotalRecords;
            }

            for (int i = startIndex; i < EndIndex; i++)
            {
                dtTble.ImportRow(dtLocation.Rows[i]);
            }
            return dtTble;
        }
        /// <summary>
        /// Same slicing over dtCommodity; it is called from BindCommodityData after a successful
        /// load.
        /// </summary>
        private DataTable GetCommodityDataTable()
        {
            DataTable dtTble = new DataTable();
            dtTble.Columns.Add("COMMODITYPIECES");
            dtTble.Columns.Add("COMMODITYTYPE");
            dtTble.Columns.Add("HAZMATCODE");
            dtTble.Columns.Add("PACKAGECODE");
            dtTble.Columns.Add("DESCRIPTION");
            dtTble.Columns.Add("WEIGHT");

            TotalRecords = dtCommodity.Rows.Count;
            int EndIndex = 0;
            if (startIndex + PageSize < TotalRecords)
            {
                EndIndex = startIndex + PageSize;
            }
            else
            {
                EndIndex = TotalRecords;
            }

            for (int i = startIndex; i < EndIndex; i++)
            {
                dtTble.ImportRow(dtCommodity.Rows[i]);
            }
            return dtTble;
        }


        /// <summary>
        /// Same slicing over dtLanes with its single destination-name column.
        /// </summary>
        private DataTable GetLanesDataTable()
        {
            DataTable dtTble = new DataTable();
            dtTble.Columns.Add("DESTDSPNAME");

            TotalRecords = dtLanes.Rows.Count;
            int EndIndex = 0;
            if (startIndex + PageSize < TotalRecords)
            {
                EndIndex = startIndex + PageSize;
            }
            else
            {
                EndIndex = TotalRecords;
            }

            for (int i = startIndex; i < EndIndex; i++)
            {
                dtTble.ImportRow(dtLanes.Rows[i]);
            }
            return dtTble;
        }


        /// <summary>
        /// Loads the bill's inventory locations into dtLocation and shows the error description for
        /// the code returned in the first row. It stores the table without binding any grid.
        /// </summary>
        private void BindLocationData()
        {
            string ErrorMessage = string.Empty;
            try
            {
                string errorCode = string.Empty;
                int Totalrecordcount = 0;
                // Requests page 1 with up to MaxPageSize rows sorted by ID ascending for BillID.
                // errorCode and Totalrecordcount are filled by reference.
                dtLocation = billPresenter.getBillInventoryLocation(ref errorCode, 1, MaxPageSize, "ID", "ASC", ref Totalrecordcount, BillID);

                if (dtLocation != null)
                {
                    // Any errorCode other than "N" treats row 0 as an error row and matches its
                    // CODE column against three known codes; other codes show nothing.
                    if (errorCode != "N")
                    {
                        if (dtLocation.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtLocation.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtLocation.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false, false);
                        }
                    }
                }
            }
            catch (DataLayerCustomException ex)
            {
                MsgBox(ex.Message, "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Message, "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                ErrorMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindLocationData Errormessage: " + ex.Message;
                MsgBox(ErrorMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Rebinds the check grid to the current page. Answers from the rows currently shown are
        /// harvested first, because replacing ItemsSource discards the generated rows that hold the
        /// user's choices.
        /// </summary>
        private void BindCheckData()
        {
            string ErrorMessage = string.Empty;
            try
            {
                // HasItems is false on the first bind, so nothing is harvested before the grid has
                // ever shown rows.
                if (dgCheck.HasItems)
                {
                    GetAnswers(dgCheck);
                }

                string errorCode = string.Empty;
                // Rebuilds dtCheck from the fixed question table on every bind. Only the slice
                // position, not the data, carries over between pages.
                dtCheck = GetDataTable();

                if (dtCheck != null)
                {
                    // Binds the sliced page and passes PageSize, PageIndex and the TotalRecords
                    // just computed to CommonMethods.SetPagination along with this tab's next and
                    // previous buttons.
                    dgCheck.ItemsSource = GetCheckDataTable().DefaultView;
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrevious);
                }
                else if (dtDrops.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtDrops.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtDrops.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (DataLayerCustomException ex)
            {
                MsgBox(ex.Message, "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Message, "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                ErrorMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindCheckData Errormessage: " + ex.Message;
                MsgBox(ErrorMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Rebinds the rate grid in the same order as BindCheckData: it harvests the visible
        /// answers, reloads the data and binds the current slice.
        /// </summary>
        private void BindRateData()
        {
            string ErrorMessage = string.Empty;
            try
            {
                // Harvesting before the rebind keeps radio choices on the rate page being left;
                // QuestionAnswer.Set overwrites any earlier answer for the same question.
                if (dgRate.HasItems)
                {
                    GetAnswers(dgRate);
                }

                string errorCode = string.Empty;
                dtRate = GetDataTable();

                if (dtRate != null)
                {
                    // The rate grid is filled from the dtCheck slice, so both tabs show the same
                    // question IDs and share the paging position.
                    dgRate.ItemsSource = GetCheckDataTable().DefaultView;
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextRate, btnPreviousRate);
                }
                else if (dtDrops.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtDrops.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtDrops.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false, false);
                }

            }
            catch (DataLayerCustomException ex)
            {
                MsgBox(ex.Message, "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Message, "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                ErrorMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindDropAssignData Errormessage: " + ex.Message;
                MsgBox(ErrorMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Loads the bill's commodity lines and binds the current slice to dgvCommodity, or shows
        /// the described error when errorCode is not "N".
        /// </summary>
        private void BindCommodityData()
        {
            string ErrorMessage = string.Empty;
            try
            {
                string errorCode = string.Empty;
                int Totalrecordcount = 0;
                // Same presenter paging arguments as BindLocationData: page 1, up to 1000 rows, ID
                // ascending.
                dtCommodity = billPresenter.getBillProperties(ref errorCode, 1, MaxPageSize, "ID", "ASC", ref Totalrecordcount, BillID);

                if (dtCommodity != null)
                {
                    // "N" is the only errorCode that leads to binding; any other value is looked
                    // up through the CODE column of row 0.
                    if (errorCode == "N")
                    {
                        dgvCommodity.ItemsSource = GetCommodityDataTable().DefaultView;
                        CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextCom, btnPrevCom);
                    }
                    else
                    {
                        if (dtCommodity.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtCommodity.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtCommodity.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false, false);
                        }
                    }
                }
            }
            catch (DataLayerCustomException ex)
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                ErrorMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindCommodityData Errormessage: " + ex.Message;
                MsgBox(ErrorMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Fetches the bill's flags and uses them only to report an error code. Success is
        /// errorCode "N" with a non-null table.
        /// </summary>
        private void BindFlagsData()
        {
            string ErrorMessage = string.Empty;
            try
            {
                string errorCode = string.Empty;
                DataTable dt = billPresenter.getBillFlags(ref errorCode, BillID);

                // With a null table, reading dt.Rows throws, and the general catch below reports
                // it with the method name.
                if (dt == null || errorCode != "N")
                {
                    if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false, false);
                    }
                }
            }
            catch (DataLayerCustomException ex)
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                ErrorMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindFlagsData Errormessage: " + ex.Message;
                MsgBox(ErrorMessage, "MobileSupervisor", false, false);
            }
        }


        private void DisplayBillHeader()
        {

        }
        /// <summary>
        /// Maps a single-letter status to its display word; null or unknown letters give an empty
        /// string.
        /// </summary>
        private string GetBillStatus(string status)
        {
            if (status == "P")
            {
                return "Pending";
            }
            else if (status == "A")
            {
                return "Active";
            }
            else if (status == "I")
            {
                return "Inactive";
            }
            else if (status == "H")
            {
                return "Held";
            }
            else if (status == "C")
            {
                return "Closed";
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Walks the whole visual subtree under myVisual depth-first and records the checked radio
        /// button's rating for QueID in QueAns under category "RATE". For example, rbGood checked
        /// in row "003" calls Set with "RATE", "003", "3".
        /// </summary>
        public void AddRateQueAns(Visual myVisual, string QueID)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(myVisual); i++)
            {
                Visual childVisual = (Visual)VisualTreeHelper.GetChild(myVisual, i);
                // Matches on the exact runtime type name, so a control derived from RadioButton
                // under another type name is not read.
                if (childVisual.GetType().Name == "RadioButton")
                {
                    if (((RadioButton)childVisual).IsChecked.Value)
                    {
                        string rbName = ((RadioButton)childVisual).Name;
                        // Button names map to ratings 1 to 5. A checked radio button with any
                        // other name is skipped.
                        if (rbName == "rbVeryPoor")
                        {
                            QuestionAnswer.Set(QueAns, "RATE", QueID, "1"); //Very Poor
                        }
                        else if (rbName == "rbPoor")
                        {
                            QuestionAnswer.Set(QueAns, "RATE", QueID, "2"); //Poor
                        }
                        else if (rbName == "rbGood")
                        {
                            QuestionAnswer.Set(QueAns, "RATE", QueID, "3"); //Good
                        }
                        else if (rbName == "rbVeryGood")
                        {
                            QuestionAnswer.Set(QueAns, "RATE", QueID, "4"); //Very Good
                        }
                        else if (rbName == "rbExcellent")
                        {
                            QuestionAnswer.Set(QueAns, "RATE", QueID, "5"); //Excellent
                        }
                    }
                }
                // Recurses into every child, including radio buttons, so nested templates at any
                // depth are searched.
                AddRateQueAns(childVisual, QueID);
            }
        }
        /// <summary>
        /// Reads the user's answers from every generated row of dg into QueAns. Column 3 holds
        /// rating radio buttons and column 4 holds a checkbox, both keyed by the row's first value
        /// as the question id.
        /// </summary>
        public void GetAnswers(DataGrid dg)
        {
            // Only rows whose containers exist are visited; GetDataGridRows skips items whose row
            // has not been generated.
            foreach (System.Windows.Controls.DataGridRow dr in GetDataGridRows(dg))
            {
                DataGridCellsPresenter dgcp = FindVisualChild<DataGridCellsPresenter>(dr);

                string QueID = string.Empty;
                // The question id is the first item of the bound DataRow, which is the ID column
                // of the question table.
                QueID = ((DataRowView)dr.DataContext).Row.ItemArray[0].ToString();
                // Cells are fetched by column position, so reordering the grid's columns changes
                // what is read. ContainerFromIndex returns null when a cell does not exist, which
                // the checks below skip.
                DataGridCell cell = (DataGridCell)dgcp.ItemContainerGenerator.ContainerFromIndex(3);
                DataGridCell cellchk = (DataGridCell)dgcp.ItemContainerGenerator.ContainerFromIndex(4);

                if (cell != null)
                {
                    if (QueID != string.Empty)
                    {
                        AddRateQueAns(cell, QueID);
                    }
                }
                if (cellchk != null)
                {
                    if (QueID != string.Empty)
                    {
                        // The cell content is cast directly to CheckBox; a checked box is stored
                        // as "1" and an unchecked box as "0" under category "CHECK".
                        int chk = ((CheckBox)cellchk.Content).IsChecked.Value ? 1 : 0;
                        QuestionAnswer.Set(QueAns, "CHECK", QueID, chk.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// Serializes all collected answers, from both categories, into strXML through a
        /// QuestionAnswerHeader wrapper.
        /// </summary>
        private void GetXML()
        {
            QuestionAnswerHeader hlrHeader = new QuestionAnswerHeader();
            // ToArray copies the current QueAns entries, so answers collected later need another
            // GetXML call to appear.
            hlrHeader.Items = QueAns.ToArray();
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(QuestionAnswerHeader));

            XmlWriterSettings settings = new XmlWriterSettings();
            // The writer targets a StringWriter, so the text is held as a .NET string and the XML
            // declaration names the StringWriter's UTF-16 encoding.
            settings.Encoding = new UnicodeEncoding(false, false); // no BOM in a .NET string
            settings.Indent = false;
            settings.OmitXmlDeclaration = false;
            using (StringWriter sw = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(sw, settings))
                {
                    xmlSerializer.Serialize(xmlWriter, hlrHeader);
                }
                // The XmlWriter has to be disposed first, which flushes it, before the
                // StringWriter holds the complete document.
                strXML = sw.ToString();
            }
        }

        /// <summary>
        /// Lazily yields the row containers for the grid's items. A null ItemsSource yields
        /// nothing.
        /// </summary>
        public IEnumerable<System.Windows.Controls.DataGridRow> GetDataGridRows(System.Windows.Controls.DataGrid grid)
        {
            var itemsSource = grid.ItemsSource;
            if (itemsSource == null) yield break;
            foreach (var item in itemsSource)
            {
                // ContainerFromItem returns null for items without a generated row, so those items
                // are left out rather than yielded as null.
                var row = grid.ItemContainerGenerator.ContainerFromItem(item) as System.Windows.Controls.DataGridRow;
                if (row != null) yield return row;
            }
        }

        /// <summary>
        /// Depth-first search returning the first descendant of type childItem, or null when none
        /// exists. It checks each child before descending into it.
        /// </summary>
        childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                // A match at a shallower child is returned before its siblings' subtrees are
                // searched.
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
        /// Moves the user from the check tab to the rate tab and disables the check tab, so the
        /// check step cannot be reopened from the tabs.
        /// </summary>
        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            tiCheck.IsEnabled = false;
            tiRate.IsEnabled = true;
            // Selecting the tab raises tcSurvey_SelectionChanged, which resets paging to page 1
            // before the explicit rebind below.
            tiRate.IsSelected = true;
            UpdateStatusAndBind(1);
            // Harvesting dgCheck after the rate rebind still works, because dgCheck's ItemsSource
            // and rows are left untouched by BindRateData.
            GetAnswers(dgCheck);
        }

        /// <summary>
        /// Shows a modal alert and returns its dialog result. OkButton relabels OK as "YES", Cancel
        /// is always labelled "NO" and is hidden unless DisplayCancelButton is set, and any
        /// exception gives false.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                frmAlertPopUp MsgBox = new frmAlertPopUp(DialogMsg, Title);
                MsgBox.Topmost = true;
                if (OkButton)
                {
                    MsgBox.BtnOKText = "YES";
                }
                // The cancel label is set on every call even when the button is then hidden, so
                // only its visibility depends on DisplayCancelButton.
                MsgBox.BtnCancelText = "NO";
                if (!DisplayCancelButton)
                {
                    MsgBox.DisplayCancel = Visibility.Hidden;
                }

                // ShowDialog blocks until the popup closes; reading .Value on a null result throws
                // and falls into the catch, which returns false.
                bool? ret = MsgBox.ShowDialog();
                return ret.Value;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Collects the rate grid's visible answers and then serializes everything in QueAns, check
        /// answers included, into strXML.
        /// </summary>
        private void btnRate_Click(object sender, RoutedEventArgs e)
        {
            GetAnswers(dgRate);
            GetXML();
        }
    }
    #region Export XML

    /// <summary>
    /// One answer record serialized by XmlSerializer. Its three public fields become child elements
    /// named Catagory, Question and Answer.
    /// </summary>
    public class QuestionAnswer
    {
        public string Catagory;
        public string Question;
        public string Answer;
        // An explicit constructor is required
        // so you should create one.
        public QuestionAnswer()
        {
            this.Catagory = null;
            this.Question = null;
            this.Answer = null;
        }

        /// <summary>
        /// Category is "CHECK" or "RATE" in this page's calls, que is the row ID, and ans is the
        /// chosen value as text.
        /// </summary>
        public QuestionAnswer(string catgry, string que, string ans)
        {
            this.Catagory = catgry;
            this.Question = que;
            this.Answer = ans;
        }

        /// <summary>
        /// Keeps one answer per category and question in answers: an earlier entry for the same
        /// category and question is replaced in place, else the answer is added.
        /// </summary>
        public static void Set(ArrayList answers, string catgry, string que, string ans)
        {
            QuestionAnswer answer = new QuestionAnswer(catgry, que, ans);
            for (int i = 0; i < answers.Count; i++)
            {
                QuestionAnswer earlier = (QuestionAnswer)answers[i];
                // Entries are matched on both category and question. For example, an existing
                // ("CHECK", "001", "0") is replaced by Set("CHECK", "001", "1"), but Set("RATE",
                // "001", "4") adds a new entry.
                if (earlier.Catagory == catgry && earlier.Question == que)
                {
                    answers[i] = answer;
                    return;
                }
            }
            answers.Add(answer);
        }
    }

    /// <summary>
    /// Root object for serialization; it holds the answers as an untyped array so that
    /// ArrayList.ToArray can be assigned directly.
    /// </summary>
    public class QuestionAnswerHeader
    {
        /// <summary>
        /// Each array item is written as a QuestionAnswer element directly under the root with no
        /// wrapping array element, and this type mapping lets the serializer handle the
        /// object-typed array.
        /// </summary>
        [System.Xml.Serialization.XmlElement("QuestionAnswer", typeof(QuestionAnswer))]
        public object[] Items;
    }

    #endregion
}
