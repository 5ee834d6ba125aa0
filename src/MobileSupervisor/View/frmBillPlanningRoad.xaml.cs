/*
 * Shows a paged grid of priority road bills fetched through BillPresenter, and lets the user page
 * through it, open a freight bill page and unlock manifest bills after confirming. Every fetch
 * follows the same path: ask a presenter for one page starting at startIndex + 1, keep the total
 * count it reports, copy the page into a table with fixed columns, then refresh the paging
 * controls. The paging state (PageIndex, startIndex, TotalRecords, PageSize) is a single set
 * shared by every grid on the page, so tab changes, radio buttons and unlocks reset it before
 * rebinding. A failed call comes back as a table whose first row holds CODE and HELPMESSAGE, and
 * MsgBox shows it in a modal popup.
 */
namespace MobileSupervisor.View
{
    #region Namespace

    using ZaltatecIT.ExceptionHelper;
    using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
    using ZaltatecIT.MobileSupervisor.Presenters;
    using MobileSupervisor.View.CommonShared;
    using MobileSupervisor.View.Controls;
    using System;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Interop;

    #endregion Namespace

    /// <summary>
    /// Interaction logic for frmBillPlanningRoad.xaml
    /// </summary>
    public partial class frmBillPlanningRoad : Page, IBillView, IManifestView
    {
        #region Variable Declaration

        /// <summary>
        /// Built in the constructor with this page as its view; all bill fetches below (road, city
        /// and attracted) go through it.
        /// </summary>
        private ZaltatecIT.MobileSupervisor.Presenters.BillPresenter billPresenter;

        /// <summary>
        /// Also bound to this page; the only call made on it here is the unlock of manifest bills.
        /// </summary>
        private ZaltatecIT.MobileSupervisor.Presenters.ManifestPresenter manifestPresenter;
        private ZaltatecIT.MobileSupervisor.Services.Entities.LoginType _logintype;

        /// <summary>
        /// Gets or sets objLoginType.
        /// </summary>
        public ZaltatecIT.MobileSupervisor.Services.Entities.LoginType objLoginType
        {
            // Creates an empty LoginType on first read when none was assigned, so callers never
            // get null from this getter, even if the constructor assigned null from the
            // application properties.
            get
            {
                if (_logintype == null)
                    _logintype = new ZaltatecIT.MobileSupervisor.Services.Entities.LoginType();
                return _logintype;
            }
            set
            {
                _logintype = value;
            }
        }

        /// <summary>
        /// The per-dataset record counters keep the total reported by the presenter; each
        /// Get...DataTable method copies its own counter into TotalRecords before it works out how
        /// many rows the current page holds.
        /// </summary>
        private int manifestrecCount { get; set; }

        private int flagsrecCount { get; set; }

        private int equipmentrecount { get; set; }

        private int destinationlobrecCount { get; set; }

        private int attractedrecCount { get; set; }

        private int billsumarryroadrecCount { get; set; }
        private int billsumarrycityrecCount { get; set; }

        /// <summary>
        /// Rows per page, shared by every grid and by the Prev/Next arithmetic.
        /// </summary>
        private int PageSize = 10;
        /// <summary>
        /// One-based page number, kept in step with startIndex, the zero-based row offset: page 3
        /// with 10 rows per page means startIndex 20.
        /// </summary>
        private int PageIndex { get; set; }
        private int TotalRecords { get; set; }
        private int startIndex { get; set; }
        private int BillID { get; set; }

        private DataTable dtLocation { get; set; }
        private DataTable dtBillSummaryRoad { get; set; }
        private DataTable dtBillSummaryCity { get; set; }
        private DataTable dtAttract { get; set; }
        private DataTable dtDrops { get; set; }
        private DataTable dtEquip { get; set; }

        private DataTable dtFlags { get; set; }

        private string UnMaskBillNo { get; set; }

        private string strBillStatus { get; set; }
        private string strBillCurrentId { get; set; }

        /// <summary>
        /// Hold the defination action whether it is load or store.
        /// </summary>
        private string strdefinitionaction
        {
            get;
            set;
        }

        private string strLoadFilter
        {
            get;
            set;
        }

        private int PageIndexEquip { get; set; }
        private int startIndexEquip { get; set; }
        private int TotalRecordsEquip { get; set; }

        private int PageIndexFlags { get; set; }
        private int startIndexFlags { get; set; }
        private int TotalRecordsFlags { get; set; }

        private int ManifestID { get; set; }
        private bool TrailerFlag { get; set; }
        private string SearchType { get; set; }
        private string SearchCode { get; set; }

        private DataTable dtManifest { get; set; }
        private DataTable dtHeader { get; set; }
        private DataTable dtManifestDestination { get; set; }

        private int attdoordefinitionid { get; set; }

        private string strLocationnumber { get; set; }
        private string strsublocshortdesc { get; set; }

        /// <summary>
        /// The setter discards the assigned value; nothing in this page reads a manifest number
        /// back.
        /// </summary>
        public string ManifestNumber
        {
            set { }
        }
        #endregion Variable Declaration

        #region Constructor

        public frmBillPlanningRoad()
        {
            // Must run first, because the next lines fill cmb and ResetPaging writes to lblOn and
            // lblTotalPg, all created by the markup.
            InitializeComponent();
            // Fixed list of flag names, added to cmb in this order; any code that reads the
            // selection by position depends on the order.
            cmb.Items.Add("Hazmat");
            cmb.Items.Add("Poison");
            cmb.Items.Add("Inhalation");
            cmb.Items.Add("Gold medal");
            cmb.Items.Add("Next Day");
            cmb.Items.Add("Priority");
            cmb.Items.Add("Appointment");
            cmb.Items.Add("Rail");
            cmb.Items.Add("Inspection");
            cmb.Items.Add("Consumable");
            cmb.Items.Add("Freezable");

            // Both presenters take this page as their view, so they have to be created before the
            // first bind below calls billPresenter.
            this.billPresenter = new ZaltatecIT.MobileSupervisor.Presenters.BillPresenter(this);
            this.manifestPresenter = new ZaltatecIT.MobileSupervisor.Presenters.ManifestPresenter(this);
            // Reads the login stored in the application-wide properties under "objLoginType"; if
            // that key is missing the cast yields null and the lazy getter later supplies an empty
            // LoginType.
            this.objLoginType = (ZaltatecIT.MobileSupervisor.Services.Entities.LoginType)System.Windows.Application.Current.Properties["objLoginType"];

            // Initialize variables
            this.PageIndex = 1;
            this.TotalRecords = 0;
            this.startIndex = 0;
            this.BillID = 0;

            // Sets page 1, offset 0 and both page labels to "1" before the first fetch, so the
            // opening request starts at row 1.
            ResetPaging();

            // Loads the first page during construction, so the road grid is already filled when
            // the page is first shown.
            BindPriorityBillDetailforRoad();

            // Hooks the header panel's button to back navigation.
            headerFreightBillPnl.OnButtonClick += new Controls.WindowHeaderPanel.ClickOnButton(headerFreightBillPnl_OnButtonClick);
        }

        #endregion Constructor

       

        #region Custom Methods

        /// <summary>
        /// Fetches one page of priority road bills and binds it to dgvRoad. On success it keeps the
        /// reported total in billsumarryroadrecCount, builds the display table and then refreshes
        /// the paging controls. An error row shows a popup, and every exception is caught here and
        /// shown rather than passed to the caller.
        /// </summary>
        private void BindPriorityBillDetailforRoad()
        {
            string strErrorMsg = string.Empty;
            try
            {
                string strResrmanag = string.Empty;
                int ProNumbercount = 0;
                // startIndex + 1 turns the zero-based offset into the first row to request, so
                // offset 20 asks for rows from 21 onward; PageSize limits the size of the page,
                // and ProNumbercount receives the total count by reference.
                dtBillSummaryRoad = this.billPresenter.getviewPriorityBillsRoad(ref strResrmanag, startIndex + 1, PageSize, "ID", "ASC", ref ProNumbercount, 0, 0, 9, "*", "*", "*", 0, "0001-01-01", "0001-01-01", "0001-01-01", "0001-01-01", "0001-01-01", "*", 0, "N");

                // Only a non-null table together with the flag "N" counts as success; any other
                // flag means the table carries an error row instead of bills.
                if (dtBillSummaryRoad != null && strResrmanag == "N")
                {
                    billsumarryroadrecCount = ProNumbercount;
                    // This has to run before SetPagination below, because
                    // GetPriorityBillDetailRoadDataTable is what copies billsumarryroadrecCount
                    // into TotalRecords, and the page labels and button states are worked out from
                    // that value.
                    dgvRoad.ItemsSource = GetPriorityBillDetailRoadDataTable().DefaultView;

                    this.brdPaging.Visibility = System.Windows.Visibility.Visible;

                    MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, this.btnNext, this.btnPrev, this.lblOn, this.lblTotalPg);
                }
                else
                {
                    // The first row's CODE picks the message: FMA0003 and FMA9999 show their
                    // ErrorCodes description, FMA0007 shows nothing, and any other code shows a
                    // generic text followed by HELPMESSAGE.
                    if (dtBillSummaryRoad.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                    }
                    else if (dtBillSummaryRoad.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                    }
                    else if (dtBillSummaryRoad.Rows[0]["CODE"].ToString() != "FMA0007")
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtBillSummaryRoad.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor");
                    }
                }
            }
            catch (DataLayerCustomException caughtExp)
            {
                // A data-layer message that contains "communication error" is replaced by the
                // NETWORKERROR description; any other data-layer message is shown as it is.
                if (caughtExp.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                else
                    MsgBox(caughtExp.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (ServiceLayerCustomException caughtExp)
            {
                MsgBox(caughtExp.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception caughtExp)
            {
                // The text shown for an unexpected exception combines the class name, a fixed
                // method label and the exception message.
                strErrorMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindAttractData Errormessage: " + caughtExp.Message;
                MsgBox(strErrorMsg, "MobileSupervisor");
            }
        }
        /// <summary>
        /// Fetches one page of the city bill summary with the same success and error handling as
        /// the road fetch, but only stores the count and updates the paging controls; the rows stay
        /// in dtBillSummaryCity for GetPriorityBillSummaryCityDataTable.
        /// </summary>
        private void BindPriorityBillSummaryforCity()
        {
            string strErrorMsg = string.Empty;
            try
            {
                string strResrmanag = string.Empty;
                int ProNumbercount = 0;
                // Uses the same startIndex + 1 and PageSize paging as the road call, together with
                // the fixed filter values this summary needs.
                dtBillSummaryCity = this.billPresenter.getviewPriorityBillsSummary(ref strResrmanag, startIndex + 1, PageSize, "ID", "ASC", ref ProNumbercount, 0, 0, 0, "C", "N");

                if (dtBillSummaryCity != null && strResrmanag == "N")
                {
                    billsumarrycityrecCount = ProNumbercount;
                    this.brdPaging.Visibility = System.Windows.Visibility.Visible;

                    MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, this.btnNext, this.btnPrev, this.lblOn, this.lblTotalPg);
                }
                else
                {
                    if (dtBillSummaryCity.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                    }
                    else if (dtBillSummaryCity.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                    }
                    else if (dtBillSummaryCity.Rows[0]["CODE"].ToString() != "FMA0007")
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtBillSummaryCity.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor");
                    }
                }
            }
            catch (DataLayerCustomException caughtExp)
            {
                if (caughtExp.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                else
                    MsgBox(caughtExp.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (ServiceLayerCustomException caughtExp)
            {
                MsgBox(caughtExp.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception caughtExp)
            {
                strErrorMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindAttractData Errormessage: " + caughtExp.Message;
                MsgBox(strErrorMsg, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Goes back only when the navigation history has an earlier page; otherwise the click does
        /// nothing.
        /// </summary>
        private void headerFreightBillPnl_OnButtonClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            DataRowView dataRow = e.Row.Item as DataRowView;
        }

        /// <summary>
        /// Switching tabs starts again at page 1 and offset 0 before rebinding, because the paging
        /// state is shared by every grid.
        /// </summary>
        private void tcBill_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.PageIndex = 1;
            this.TotalRecords = 0;
            this.startIndex = 0;

            UpdateStatusAndBind();
        }

        /// <summary>
        /// Steps back one page: PageIndex drops by one and startIndex by PageSize, with startIndex
        /// never going below 0.
        /// </summary>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            string strErrorMsg = string.Empty;
            try
            {
                this.PageIndex--;

                // Example with PageSize 10: offset 20 becomes 10, while offset 10 is not greater
                // than 10 and so becomes 0.
                if (startIndex > this.PageSize)
                    startIndex = startIndex - this.PageSize;
                else
                    startIndex = 0;

                UpdateStatusAndBind();
            }
            catch (DataLayerCustomException caughtExp)
            {
                if (caughtExp.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                else
                    MsgBox(caughtExp.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (ServiceLayerCustomException caughtExp)
            {
                MsgBox(caughtExp.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception caughtExp)
            {
                strErrorMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrev_Click Errormessage: " + caughtExp.Message;
                MsgBox(strErrorMsg, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Steps forward one page, then refetches through UpdateStatusAndBind; all exceptions end
        /// in a popup.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string strErrorMsg = string.Empty;
            try
            {
                this.PageIndex++;

                // Example with 25 records: offset 10 moves to 20 because 20 < 25; from 20, 30 is
                // not below 25, so the offset is set to (25 / 10) * 10 = 20 by integer division
                // and stays on the last page.
                if (startIndex + this.PageSize < TotalRecords)
                    startIndex = startIndex + this.PageSize;
                else
                    startIndex = (TotalRecords / this.PageSize) * this.PageSize;

                UpdateStatusAndBind();
            }
            catch (DataLayerCustomException caughtExp)
            {
                if (caughtExp.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                else
                    MsgBox(caughtExp.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (ServiceLayerCustomException caughtExp)
            {
                MsgBox(caughtExp.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception caughtExp)
            {
                strErrorMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNext_Click Errormessage: " + caughtExp.Message;
                MsgBox(strErrorMsg, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Opens the numeric keypad as a modal dialog; the text it returns is passed to
        /// UpdateFloorText through the UpdateSealText event.
        /// </summary>
        private void bdrKeyPad_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            NumericKeyPad key = new NumericKeyPad();
            key.UpdateSealText += new NumericKeyPad.DelUpdateSealText(this.UpdateFloorText);
            key.ShowDialog();
        }

        private void UpdateFloorText(string text)
        {
        }

        /// <summary>
        /// Every rebind triggered by paging or a tab change goes through here, and here it always
        /// refetches the road grid.
        /// </summary>
        private void UpdateStatusAndBind()
        {
            BindPriorityBillDetailforRoad();
        }
        /// <summary>
        /// Copies the rows of the current page into a table with the columns the road grid shows.
        /// It reads from row 0 of dtBillSummaryRoad, so it relies on the fetched table holding only
        /// the requested page.
        /// </summary>
        private DataTable GetPriorityBillDetailRoadDataTable()
        {
            DataTable dtPriority = new DataTable();
            dtPriority.Columns.Add("origFacility");
            dtPriority.Columns.Add("billNumber");
            dtPriority.Columns.Add("nextFacility");
            dtPriority.Columns.Add("destinationFacility");
            dtPriority.Columns.Add("locationDisplay");
            dtPriority.Columns.Add("Unit");
            dtPriority.Columns.Add("attractedLocationDisplay");
            dtPriority.Columns.Add("isLocked");
            dtPriority.Columns.Add("consigneeLine");
            dtPriority.Columns.Add("shipperLine");
            dtPriority.Columns.Add("Weight");
            dtPriority.Columns.Add("handlingUnits");
            dtPriority.Columns.Add("dueDate");
            dtPriority.Columns.Add("appointmentDate");
            dtPriority.Columns.Add("appointmentTime");
            dtPriority.Columns.Add("appointmentStatus");
            dtPriority.Columns.Add("arrivalDate");
            dtPriority.Columns.Add("arrivalTime");
            dtPriority.Columns.Add("flagDisplay");

            // Setting TotalRecords here is what later drives SetPagination.
            TotalRecords = this.billsumarryroadrecCount;
            int iCount = 0;
            // A full page takes PageSize rows; the last page takes the rest. Example: 25 records
            // on page 3 with offset 20 gives 20 + 10 < 25 false, so 25 - 2 * 10 = 5 rows.
            if (startIndex + this.PageSize < TotalRecords)
                iCount = this.PageSize;
            else
                iCount = TotalRecords - (PageIndex - 1) * this.PageSize;

            int iRowIndex = 0;
            for (int i = 0; i < iCount; i++)
            {
                // ImportRow copies the values of columns whose names match, so the column list
                // above decides which fields reach the grid.
                dtPriority.ImportRow(dtBillSummaryRoad.Rows[i]);

                iRowIndex++;
            }
            return dtPriority;
        }

        /// <summary>
        /// The local table has the same name as the dtBillSummaryCity property; inside this method
        /// the bare name means the new empty table, and this.dtBillSummaryCity is the fetched
        /// source.
        /// </summary>
        private DataTable GetPriorityBillSummaryCityDataTable()
        {
            DataTable dtBillSummaryCity = new DataTable();
            dtBillSummaryCity.Columns.Add("routeDescription");
            dtBillSummaryCity.Columns.Add("totalBillCount");
            dtBillSummaryCity.Columns.Add("priorityBillCount");
            dtBillSummaryCity.Columns.Add("goldMedalBillCount");
            dtBillSummaryCity.Columns.Add("superHotBillCount");
            dtBillSummaryCity.Columns.Add("deferredBillCount");
            dtBillSummaryCity.Columns.Add("Weight");
            dtBillSummaryCity.Columns.Add("roadCityFlag");

            // Uses the city counter and the same full-or-remainder page count as the road table.
            TotalRecords = this.billsumarrycityrecCount;
            int iCount = 0;
            if (startIndex + this.PageSize < TotalRecords)
                iCount = this.PageSize;
            else
                iCount = TotalRecords - (PageIndex - 1) * this.PageSize;

            int iRowIndex = 0;
            for (int i = 0; i < iCount; i++)
            {
                dtBillSummaryCity.ImportRow(this.dtBillSummaryCity.Rows[i]);
                iRowIndex++;
            }
            return dtBillSummaryCity;
        }
        /// <summary>
        /// Builds the attracted-bill page. Unlike the other builders, it rewrites the source rows
        /// of dtAttract in place before importing them, so the cached table holds the formatted
        /// values afterwards.
        /// </summary>
        private DataTable GetAttractDataTable()
        {
            DataTable dtAttracted = new DataTable();
            dtAttracted.Columns.Add("BILLID");
            dtAttracted.Columns.Add("BILLNUMBER");
            dtAttracted.Columns.Add("DESTINATIONFACILITYDISPLAYNAME");
            dtAttracted.Columns.Add("LOCATIONDISPLAY");
            dtAttracted.Columns.Add("FLAGDISPLAY");
            dtAttracted.Columns.Add("BILLSTATUS");
            dtAttracted.Columns.Add("UNITQUANTITY");
            dtAttracted.Columns.Add("TOTALHUSLOADED");
            dtAttracted.Columns.Add("TOTALPIECESLOADED");
            dtAttracted.Columns.Add("TOTALWEIGHTLOADED");
            dtAttracted.Columns.Add("TOTALHUSPENDING");
            dtAttracted.Columns.Add("ISLEAVEONBOARD");
            dtAttracted.Columns.Add("ISLOCKED");
            dtAttracted.Columns.Add("NA");
            dtAttracted.Columns.Add("RBTEXT");
            dtAttracted.Columns.Add("UNIT");
            dtAttracted.Columns.Add("LOCALMANIFESTSTATUSCODE");

            TotalRecords = this.attractedrecCount;
            int iCount = 0;
            if (startIndex + this.PageSize < TotalRecords)
                iCount = this.PageSize;
            else
                iCount = TotalRecords - (PageIndex - 1) * this.PageSize;

            int iRowIndex = 0;
            for (int i = 0; i < iCount; i++)
            {
                // Turns the "Y" lock flag into the text "True" and every other value into "False",
                // so the grid receives a boolean-style string.
                if (dtAttract.Rows[i]["ISLOCKED"].ToString() == "Y")
                    dtAttract.Rows[i]["ISLOCKED"] = "True";
                else
                    dtAttract.Rows[i]["ISLOCKED"] = "False";

                // Trims the bill number and puts a hyphen after the third character: "123456789"
                // becomes "123-456789".
                dtAttract.Rows[i]["BILLNUMBER"] = dtAttract.Rows[i]["BILLNUMBER"] != null ? dtAttract.Rows[i]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dtAttract.Rows[i]["BILLNUMBER"].ToString().Trim().Substring(3) : string.Empty;

                dtAttracted.ImportRow(dtAttract.Rows[i]);

                iRowIndex++;
            }
            return dtAttracted;
        }

        /// <summary>
        /// Fetches one page of bills attracted by the definition held in attdoordefinitionid, using
        /// the same paging, error-row and exception handling as the road fetch; on success it only
        /// stores attractedrecCount and refreshes the paging controls.
        /// </summary>
        private void BindAttractData()
        {
            string strErrorMsg = string.Empty;
            try
            {
                string strResrmanag = string.Empty;
                int ProNumbercount = 0;
                dtAttract = this.billPresenter.getBillsAttractedByDefinition(ref strResrmanag, startIndex + 1, PageSize, "ID", "ASC", ref ProNumbercount, this.attdoordefinitionid, 1);
              
                if (dtAttract != null && strResrmanag == "N")
                {
                    // Stores the count that GetAttractDataTable later copies into TotalRecords.
                    attractedrecCount = ProNumbercount;   
                    this.brdPaging.Visibility = System.Windows.Visibility.Visible;

                    MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, this.btnNext, this.btnPrev, this.lblOn, this.lblTotalPg);
                }
                else
                {
                    if (dtAttract.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                    }
                    else if (dtAttract.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                    }
                    else if (dtAttract.Rows[0]["CODE"].ToString() != "FMA0007")
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtAttract.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor");
                    }
                }
            }
            catch (DataLayerCustomException caughtExp)
            {
                if (caughtExp.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                else
                    MsgBox(caughtExp.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (ServiceLayerCustomException caughtExp)
            {
                MsgBox(caughtExp.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception caughtExp)
            {
                strErrorMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindAttractData Errormessage: " + caughtExp.Message;
                MsgBox(strErrorMsg, "MobileSupervisor");
            }
        }

        /// <summary>
        /// GetFlagsDataTable.
        /// </summary>
        /// <returns>dtFlags.</returns>
        private DataTable GetFlagsDataTable()
        {
            // Unlike the other builders, this one takes a slice of the whole this.dtFlags table,
            // from startIndex up to startIndex + PageSize or the end of the table, and counts the
            // total from that table's rows.
            DataTable dtFlags = new DataTable();
            dtFlags.Columns.Add("FLGCDESHORTDESCRIPTION");
            dtFlags.Columns.Add("FLAGCOUNT");

            TotalRecords = this.dtFlags.Rows.Count;
            int iCount = 0;
            if (startIndex + this.PageSize < TotalRecords)
                iCount = startIndex + this.PageSize;
            else
                iCount = TotalRecords;

            // Example: with 23 flag rows and offset 20, iCount is 23, so rows 20, 21 and 22 are
            // copied.
            for (int i = startIndex; i < iCount; i++)
            {
                dtFlags.ImportRow(this.dtFlags.Rows[i]);
            }

            return dtFlags;
        }

        private void GetBillCurrentManifest()
        {
        }

        /// <summary>
        /// Maps the one-letter status codes P, A, I, H and C to display words; any other value,
        /// null included, gives an empty string.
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

            return string.Empty;
        }

        private void txtManifestNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            MaskBillNo();
        }

        /// <summary>
        /// The bill number comes from the hyperlink's NavigateUri; the freight bill page is opened
        /// only when that text is not blank after trimming.
        /// </summary>
        private void hlnkFrightBill_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink link = e.OriginalSource as Hyperlink;

            if (link != null && link.NavigateUri != null)
            {
                string strBillNumber = string.Empty;
                strBillNumber = link.NavigateUri.ToString().Trim();

                if (strBillNumber != string.Empty)
                {
                    frmFreightBill objFrmFreightBill = new frmFreightBill(strBillNumber);
                    NavigationService.Navigate(objFrmFreightBill);
                }
            }
        }

        private void MaskBillNo()
        {
        }

        private void bdrKeyPad_Click(object sender, RoutedEventArgs e)
        {
            NumericKeyPad key = new NumericKeyPad();
            key.UpdateSealText += new NumericKeyPad.DelUpdateSealText(this.UpdateFloorText);
            key.ShowDialog();
        }

        private void rbManifest_Checked(object sender, RoutedEventArgs e)
        {
            LoadManifestData();
        }

        /// <summary>
        /// Each of the manifest, door and bay radio buttons ends up here.
        /// </summary>
        private void LoadManifestData()
        {
            ResetAll();
        }

        private void BindDestinationData()
        {
        }

        private void BindProNumberData()
        {
        }

        private void BindFlagData()
        {
        }

        private void BindEquipmentData()
        {
        }

        private void BindManifestDestinationData()
        {
        }

        private void GetDefinitionAction(string searchType)
        {
        }

        private void DisplayManifestHeader(string searchType)
        {
        }

        /// <summary>
        /// Clears ManifestID and both page labels but leaves PageIndex, startIndex and TotalRecords
        /// as they were, unlike ResetPaging.
        /// </summary>
        private void ResetAll()
        {
            ManifestID = 0;

            this.lblOn.Text = "1";
            this.lblTotalPg.Text = "1";
        }

        /// <summary>
        /// Resets the shared paging state to page 1, offset 0 and no records, and sets both page
        /// labels to "1".
        /// </summary>
        private void ResetPaging()
        {
            this.PageIndex = 1;
            this.TotalRecords = 0;
            this.startIndex = 0;

            this.lblOn.Text = "1";
            this.lblTotalPg.Text = "1";
        }

        private void MaskNos(string unMask)
        {
        }

        /// <summary>
        /// Builds the page of manifest bill rows from dtManifest, using manifestrecCount for the
        /// total.
        /// </summary>
        private DataTable GetProNumberDataTable()
        {
            DataTable dtProNumber = new DataTable();
            dtProNumber.Columns.Add("BILLNUMBER");
            dtProNumber.Columns.Add("SORTORDER");
            dtProNumber.Columns.Add("Pty");
            dtProNumber.Columns.Add("DESTINATIONDSPNAME");
            dtProNumber.Columns.Add("LOCATIONDISPLAY");
            dtProNumber.Columns.Add("FLAGDISPLAY");
            dtProNumber.Columns.Add("TOTALHUSLOADED");
            dtProNumber.Columns.Add("TOTALWEIGHTLOADED");
            dtProNumber.Columns.Add("BILLSTATUS");
            dtProNumber.Columns.Add("ISLOCKED");
            dtProNumber.Columns.Add("ISBLOCKED");
            dtProNumber.Columns.Add("ISLEAVEONBOARD");

            TotalRecords = this.manifestrecCount;
            int iCount = 0;
            if (startIndex + this.PageSize < TotalRecords)
                iCount = this.PageSize;
            else
                iCount = TotalRecords - (PageIndex - 1) * this.PageSize;

            int iRowIndex = 0;
            for (int i = 0; i < iCount; i++)
            {
                dtProNumber.ImportRow(dtManifest.Rows[i]);
                // The hyphen is put into the imported copy, not into dtManifest, so refetching is
                // not needed before formatting again; "123456789" shows as "123-456789".
                dtProNumber.Rows[iRowIndex]["BILLNUMBER"] = dtProNumber.Rows[iRowIndex]["BILLNUMBER"] != null ? dtProNumber.Rows[iRowIndex]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dtProNumber.Rows[iRowIndex]["BILLNUMBER"].ToString().Trim().Substring(3) : string.Empty;

                iRowIndex++;
            }
            return dtProNumber;
        }

        /// <summary>
        /// Same full-or-remainder page count as the other builders, using equipmentrecount and rows
        /// from dtEquip.
        /// </summary>
        private DataTable GetEquipmentDataTable()
        {
            DataTable dtEquipment = new DataTable();
            dtEquipment.Columns.Add("MISCEQUIPSHORTDESC");
            dtEquipment.Columns.Add("QUANTITY");

            TotalRecords = this.equipmentrecount;
            int iCount = 0;
            if (startIndex + this.PageSize < TotalRecords)
                iCount = this.PageSize;
            else
                iCount = TotalRecords - (PageIndex - 1) * this.PageSize;

            for (int i = 0; i < iCount; i++)
            {
                dtEquipment.ImportRow(dtEquip.Rows[i]);
            }
            return dtEquipment;
        }

        /// <summary>
        /// Same paging pattern, using destinationlobrecCount and rows from dtManifestDestination.
        /// </summary>
        private DataTable GetManifestDestinationDataTable()
        {
            DataTable dtmanifestcount = new DataTable();
            dtmanifestcount.Columns.Add("DESTINATIONDSPNAME");
            dtmanifestcount.Columns.Add("DESTCOUNT");
            dtmanifestcount.Columns.Add("TOTALHUSLOADED");
            dtmanifestcount.Columns.Add("TOTALWEIGHTLOADED");

            TotalRecords = this.destinationlobrecCount;
            int iCount = 0;
            if (startIndex + this.PageSize < TotalRecords)
                iCount = this.PageSize;
            else
                iCount = TotalRecords - (PageIndex - 1) * this.PageSize;

            for (int i = 0; i < iCount; i++)
            {
                dtmanifestcount.ImportRow(dtManifestDestination.Rows[i]);
            }
            return dtmanifestcount;
        }

        #endregion Custom Methods

        #region Control Events

        private void View_Manifest_btn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void MenuItems_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void View_Pending_btn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void View_All_btn_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// When the definition action is LOAD or STORE the filter becomes "L", otherwise "*";
        /// button3 uses the reverse mapping, and all three filter buttons then reset paging and
        /// rebind.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            if (strdefinitionaction == "LOAD" || strdefinitionaction == "STORE")
                strLoadFilter = "L";
            else
                strLoadFilter = "*";

            // Initialize variables
            ResetPaging();

            BindProNumberData();
            DisplayManifestHeader(SearchType);
        }

        /// <summary>
        /// Sets the filter to a single space whatever the definition action is.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            if (strdefinitionaction == "LOAD" || strdefinitionaction == "STORE")
                strLoadFilter = " ";
            else
                strLoadFilter = " ";

            // Initialize variables
            ResetPaging();

            BindProNumberData();
            DisplayManifestHeader(SearchType);
        }

        /// <summary>
        /// When the definition action is LOAD or STORE the filter becomes "*", otherwise "L".
        /// </summary>
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            if (strdefinitionaction == "LOAD" || strdefinitionaction == "STORE")
                strLoadFilter = "*";
            else
                strLoadFilter = "L";

            // Initialize variables
            ResetPaging();

            BindProNumberData();
            DisplayManifestHeader(SearchType);
        }

        private void dgAttract_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void rbTrailer_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void rbDoor_Checked(object sender, RoutedEventArgs e)
        {
            LoadManifestData();
        }

        private void rbBay_Checked(object sender, RoutedEventArgs e)
        {
            LoadManifestData();
        }

        /// <summary>
        /// Takes the bill number from the button's caption; the cast assumes the sender is a Button
        /// whose Content is not null.
        /// </summary>
        private void Pro_btn_TouchDown(object sender, TouchEventArgs e)
        {
            string strBillNumber = ((Button)sender).Content.ToString().Trim();

            if (strBillNumber != string.Empty)
            {
                frmFreightBill objFrmFreightBill = new frmFreightBill(strBillNumber);
                NavigationService.Navigate(objFrmFreightBill);
            }
        }

        /// <summary>
        /// Opens the same freight bill page as the touch handler, for a mouse click on the same
        /// kind of button.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string strBillNumber = ((Button)sender).Content.ToString().Trim();

            if (strBillNumber != string.Empty)
            {
                frmFreightBill objFrmFreightBill = new frmFreightBill(strBillNumber);
                NavigationService.Navigate(objFrmFreightBill);
            }
        }

        /// <summary>
        /// Resets the paging values only; the page labels are left unchanged.
        /// </summary>
        private void ResetpageIndex()
        {
            this.PageIndex = 1;
            this.TotalRecords = 0;
            this.startIndex = 0;
        }

        /// <summary>
        /// Asks for confirmation and then unlocks the bills of the current ManifestID through the
        /// manifest presenter; on success it goes back to the first page and rebinds the bill list.
        /// </summary>
        private void Unlock_btn_Click(object sender, RoutedEventArgs e)
        {
            string strErrorMsg = string.Empty;

            // Passing true for both flags shows a cancel button labelled NO and an OK button
            // labelled YES; only YES returns true.
            if (MsgBox("Are you sure you want to Unlock the Manifest Bills?", "MobileSupervisor", true, true))
            {
                try
                {
                    string strResrmanag = string.Empty;
                    DataTable dtresult = manifestPresenter.UnLockManifestBills(ref strResrmanag, this.ManifestID);

                    // The flag "N" takes the success path; any other flag reads the first row of
                    // dtresult for CODE and HELPMESSAGE.
                    if (strResrmanag == "N")
                    {
                        ResetpageIndex();
                        BindProNumberData();
                    }
                    else
                    {
                        // Same code-to-message mapping as the bind methods: FMA0007 shows nothing.
                        if (dtresult.Rows[0]["CODE"].ToString() == "FMA0003")
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                        else if (dtresult.Rows[0]["CODE"].ToString() == "FMA9999")
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                        else if (dtresult.Rows[0]["CODE"].ToString() != "FMA0007")
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtresult.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor");
                    }
                }
                catch (DataLayerCustomException caughtExp)
                {
                    if (caughtExp.Errormessage.Contains("communication error"))
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                    else
                        MsgBox(caughtExp.Errormessage.ToString(), "MobileSupervisor");
                }
                catch (ServiceLayerCustomException caughtExp)
                {
                    MsgBox(caughtExp.Errormessage.ToString(), "MobileSupervisor");
                }
                catch (Exception caughtExp)
                {
                    strErrorMsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:Unlock_btn_Click Errormessage: " + caughtExp.Message;
                    MsgBox(strErrorMsg, "MobileSupervisor");
                }
            }
        }

        /// <summary>
        /// Shows a topmost modal alert and returns its result. The cancel button is hidden unless
        /// DisplayCancelButton is set, and OkButton relabels OK as YES. Any exception returns
        /// false, including a null dialog result, since casting a null bool? to bool throws.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                frmAlertPopUp objAlertPopUp = new frmAlertPopUp(DialogMsg, Title);

                objAlertPopUp.Topmost = true;
                if (OkButton)
                    objAlertPopUp.BtnOKText = "YES";
                objAlertPopUp.BtnCancelText = "NO";
                if (!DisplayCancelButton)
                    objAlertPopUp.DisplayCancel = System.Windows.Visibility.Hidden;
                return (bool)objAlertPopUp.ShowDialog();
            }
            catch (Exception)
            {
                return (false);
            }
        }

        #endregion Control Events

        private void dgvRoad_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void button1_Click_1(object sender, RoutedEventArgs e)
        {
            
        }

        private void button2_Click_1(object sender, RoutedEventArgs e)
        {
            // Opens the lock-bills window modally; this handler waits until that window closes.
            var objfrmBillPlanningLockBills = new frmBillPlanningLockBills();
            objfrmBillPlanningLockBills.ShowDialog();
        }
    }
}
