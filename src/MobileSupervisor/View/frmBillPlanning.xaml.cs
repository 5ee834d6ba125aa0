/*
 * Shows paged bill summaries in a tab control and fetches them through a BillPresenter and a
 * ManifestPresenter, which both receive the page as their view. The road and city tabs each ask
 * the presenter for one page of rows starting at startIndex + 1. The rows are copied into a fresh
 * DataTable with a fixed column set, and its DefaultView is bound to that tab's grid. PageIndex,
 * startIndex and TotalRecords are shared across the tabs: changing tabs resets them, Prev/Next
 * move them by PageSize, and each rebind copies the active tab's count into TotalRecords. A failed
 * presenter call shows up as a status other than "N" plus a CODE row, and data-layer and
 * service-layer exceptions become alert popups through MsgBox.
 */
using ZaltatecIT.ExceptionHelper;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.CommonShared;
using MobileSupervisor.View.Controls;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmBillPlanning.xaml
    /// </summary>
    public partial class frmBillPlanning : Page, IBillView, IManifestView
    {
        #region Private Fields

        /// <summary>
        /// Per-tab total record counts reported by the presenter. Each page builder copies its own
        /// count into TotalRecords before slicing, so the shared paging state follows whichever tab
        /// was bound last.
        /// </summary>
        private int manifestrecCount { get; set; }
        private int flagsrecCount { get; set; }
        private int equipmentrecount { get; set; }
        private int destinationlobrecCount { get; set; }
        private int attractedrecCount { get; set; }
        private int billsumarryroadrecCount { get; set; }
        private int billsumarrycityrecCount { get; set; }
        /// <summary>
        /// Rows per page. It is sent to the presenter as the page length and used by every paging
        /// calculation below.
        /// </summary>
        private int PageSize = 10;
        private BillPresenter billPresenter;
        private ManifestPresenter manifestPresenter;
        /// <summary>
        /// Lazily creates an empty LoginType on first read when nothing has been assigned, so a
        /// read never returns null even if the application property was missing.
        /// </summary>
        public LoginType objLoginType { get { return _logintype == null ? _logintype = new LoginType() : _logintype; } set { _logintype = value; } }
        private LoginType _logintype;
        #endregion Private Fields

        #region private properties

        /// <summary>
        /// One-based number of the page on screen, paired with startIndex, the zero-based offset of
        /// that page's first row.
        /// </summary>
        private int PageIndex { get; set; }

        /// <summary>
        /// Total rows of the active tab. It is rewritten by each page builder and read by the
        /// Prev/Next handlers and SetPagination.
        /// </summary>
        private int TotalRecords { get; set; }

        /// <summary>
        /// Zero-based offset of the current page's first row. The presenter calls receive
        /// startIndex + 1, so offset 10 requests rows from position 11.
        /// </summary>
        private int startIndex { get; set; }

        private int BillID { get; set; }

        private DataTable dtLocation { get; set; }

        private DataTable dtBillSummaryRoad { get; set; }

        private DataTable dtBillSummaryCity { get; set; }

        private DataTable dtAttract { get; set; }

        private DataTable dtDrops { get; set; }

        private DataTable dtEquip { get; set; }

        /// <summary>
        /// Holds every flag row at once, and GetFlagsDataTable cuts the page out of it locally.
        /// </summary>
        private DataTable dtFlags { get; set; }

        private string UnMaskBillNo { get; set; }

        private string strBillStatus { get; set; }

        private string strBillCurrentId { get; set; }

        /// <summary>
        /// Compared against "LOAD" and "STORE" by the three filter buttons to choose strLoadFilter.
        /// </summary>
        private string strdefinitionaction { get; set; }

        private string strLoadFilter { get; set; }

        private int PageIndexEquip { get; set; }

        private int startIndexEquip { get; set; }

        private int TotalRecordsEquip { get; set; }

        private int PageIndexFlags { get; set; }

        private int startIndexFlags { get; set; }

        private int TotalRecordsFlags { get; set; }

        /// <summary>
        /// Manifest whose bills Unlock_btn_Click unlocks; ResetAll sets it back to 0.
        /// </summary>
        private int ManifestID { get; set; }

        private bool TrailerFlag { get; set; }

        private string SearchType { get; set; }

        private string SearchCode { get; set; }

        #endregion private properties

        #region Public properties

        /// <summary>
        /// Source rows for GetProNumberDataTable, whose page size comes from manifestrecCount.
        /// </summary>
        private DataTable dtManifest { get; set; }

        private DataTable dtHeader { get; set; }

        private DataTable dtManifestDestination { get; set; }

        /// <summary>
        /// Definition id passed to getBillsAttractedByDefinition when the attracted-bills grid is
        /// bound.
        /// </summary>
        private int attdoordefinitionid { get; set; }

        private string strLocationnumber { get; set; }

        private string strsublocshortdesc { get; set; }

        public string ManifestNumber
        {
            set
            {
            }
        }

        #endregion Public properties

        #region Constructor

        public frmBillPlanning()
        {
            // InitializeComponent must run first, because ResetPaging and the bind below write to
            // lblOn, lblTotalPg, dgvRoad and brdPaging, which exist only after the XAML is loaded.
            InitializeComponent();
            // Both presenters get this page as their view, and the bind call at the end needs
            // billPresenter to be set already.
            billPresenter = new BillPresenter(this);
            manifestPresenter = new ManifestPresenter(this);
            // Reads the login object from the application properties. If the key holds null, the
            // cast yields null and the objLoginType getter later supplies a new empty LoginType.
            objLoginType = (LoginType)System.Windows.Application.Current.Properties["objLoginType"];
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            tcBill.SelectedIndex = 0;
            BillID = 0;
            // Resets the paging counters and labels so that the first road fetch asks for page 1,
            // starting at position 1.
            ResetPaging();
            this.BindPriorityBillSummaryforRoad();
            /* Binding to headerpannel which returns on button click*/
            headerFreightBillPnl.OnButtonClick += headerFreightBillPnl_OnButtonClick;
        }
        #endregion Constructor

        #region Helper Methods

        /// <summary>
        /// Fetches one page of the road summary (flag "R", sorted by "ID" ascending) and binds it
        /// to dgvRoad. On status "N" it stores the count, binds the page copy and refreshes the
        /// pager. Otherwise the first row's CODE decides: FMA0003 and FMA9999 show their error
        /// descriptions, FMA0007 empties the grid without a message, and any other code shows
        /// HELPMESSAGE in a generic alert.
        /// </summary>
        private void BindPriorityBillSummaryforRoad()
        {
            string strerrmessage = string.Empty;
            try
            {
                string strStatus = string.Empty;
                int recordCount = 0;

                // strStatus and recordCount come back by reference. recordCount is the total
                // across all pages, not the number of rows returned for this page.
                dtBillSummaryRoad = billPresenter.getviewPriorityBillsSummary(ref strStatus, startIndex + 1, PageSize, "ID", "ASC", ref recordCount, 0, 0, 0, "R", "N");

                if (dtBillSummaryRoad != null && strStatus == "N")
                {
                    this.billsumarryroadrecCount = recordCount;
                    // The count must be stored before this call, because
                    // GetPriorityBillSummaryRoadDataTable reads it into TotalRecords, which
                    // SetPagination below then uses.
                    this.dgvRoad.ItemsSource = GetPriorityBillSummaryRoadDataTable().DefaultView;
                    this.brdPaging.Visibility = System.Windows.Visibility.Visible;
                    // SetPagination receives the current PageIndex together with the TotalRecords
                    // just set by the page builder.
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrev, lblOn, lblTotalPg);
                }
                else if (dtBillSummaryRoad.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                }
                else if (dtBillSummaryRoad.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                }
                else if (dtBillSummaryRoad.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    // This code means nothing to show, so the grid is emptied quietly instead of
                    // raising an alert.
                    dgvRoad.ItemsSource = null;
                }
                else
                {
                    MsgBox(string.Format("Unknown Error. Please contact Help Desk if error continues. {0}", dtBillSummaryRoad.Rows[0]["HELPMESSAGE"]), "MobileSupervisor");
                }
            }
            catch (DataLayerCustomException dex)
            {
                // A data-layer message containing "communication error" is replaced by the
                // NETWORKERROR description; any other data-layer message is shown as it is.
                if (dex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(dex.Errormessage.ToString(), "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException slex)
            {
                MsgBox(slex.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception exc)
            {
                strerrmessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindAttractData Errormessage: " + exc.Message;
                MsgBox(strerrmessage, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Same flow as the road summary, but with flag "C": it keeps billsumarrycityrecCount and
        /// binds dgvCity through GetPriorityBillSummaryCityDataTable.
        /// </summary>
        private void BindPriorityBillSummaryforCity()
        {
            string strerrmessage = string.Empty;
            try
            {
                string strStatus = string.Empty;
                int recordCount = 0;

                dtBillSummaryCity = billPresenter.getviewPriorityBillsSummary(ref strStatus, startIndex + 1, PageSize, "ID", "ASC", ref recordCount, 0, 0, 0, "C", "N");
                if (dtBillSummaryCity != null && strStatus == "N")
                {
                    this.billsumarrycityrecCount = recordCount;
                    this.dgvCity.ItemsSource = GetPriorityBillSummaryCityDataTable().DefaultView;
                    this.brdPaging.Visibility = System.Windows.Visibility.Visible;
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrev, lblOn, lblTotalPg);
                }
                else if (dtBillSummaryCity.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                }
                else if (dtBillSummaryCity.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                }
                else if (dtBillSummaryCity.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    dgvCity.ItemsSource = null;
                }
                else
                {
                    MsgBox(string.Format("Unknown Error. Please contact Help Desk if error continues. {0}", dtBillSummaryCity.Rows[0]["HELPMESSAGE"]), "MobileSupervisor");
                }
            }

            catch (DataLayerCustomException dex)
            {
                if (dex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(dex.Errormessage, "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException slex)
            {
                MsgBox(slex.Errormessage, "MobileSupervisor");
            }
            catch (Exception exc)
            {
                strerrmessage = string.Format("ViewName: MobileSupervisor.View ClassType:{0} MethodName:BindAttractData Errormessage: {1}", this.GetType().Name, exc.Message);
                MsgBox(strerrmessage, "MobileSupervisor");
            }
        }

        /// <summary>
        /// The header panel's button returns to the previous page; with no back history it does
        /// nothing.
        /// </summary>
        void headerFreightBillPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }

        #endregion Helper Methods

        #region Control Events

        private void DataGrid_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            DataRowView drv = e.Row.Item as DataRowView;
            if (drv != null)
            {
                DataRow dr = drv.Row;
            }
        }

        /// <summary>
        /// Every tab change starts on page 1 with offset 0, and UpdateStatusAndBind then loads the
        /// newly selected tab.
        /// </summary>
        private void tcBill_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so selection changes inside the tabs'
            // grids also arrive here; only changes raised by the TabControl itself go on.
            if (e.OriginalSource != sender)
            {
                return;
            }
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            UpdateStatusAndBind((sender as TabControl).SelectedIndex);
        }

        /// <summary>
        /// Moves one page back. The offset drops by PageSize only when it is strictly greater than
        /// PageSize and is otherwise clamped to 0: with PageSize 10, startIndex 20 becomes 10 and
        /// startIndex 10 becomes 0. Errors from the rebind are shown through MsgBox instead of
        /// propagating.
        /// </summary>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            string strerrmessage = string.Empty;
            try
            {
                PageIndex = PageIndex - 1;
                if (startIndex > PageSize)
                {
                    startIndex = startIndex - PageSize;
                }
                else
                {
                    startIndex = 0;
                }
                UpdateStatusAndBind(tcBill.SelectedIndex);
            }
            catch (DataLayerCustomException dex)
            {
                if (dex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(dex.Errormessage.ToString(), "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException slex)
            {
                MsgBox(slex.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception exc)
            {
                strerrmessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrev_Click Errormessage: " + exc.Message;
                MsgBox(strerrmessage, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Moves one page forward. If another page starts before TotalRecords, the offset advances
        /// by PageSize; otherwise it snaps to the start of the last partial page. With 25 records,
        /// startIndex 10 goes to 20, and startIndex 20 stays at 25 / 10 * 10 = 20 through integer
        /// division.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string strerrmessage = string.Empty;
            try
            {
                PageIndex = PageIndex + 1;
                if ((startIndex + PageSize) < TotalRecords)
                {
                    startIndex = startIndex + PageSize;
                }
                else
                {
                    startIndex = TotalRecords / PageSize * PageSize;
                }
                UpdateStatusAndBind(tcBill.SelectedIndex);
            }
            catch (DataLayerCustomException dex)
            {
                if (dex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(dex.Errormessage.ToString(), "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException slex)
            {
                MsgBox(slex.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception exc)
            {
                strerrmessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNext_Click Errormessage: " + exc.Message;
                MsgBox(strerrmessage, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Opens the numeric keypad as a modal dialog and routes its UpdateSealText callback to
        /// UpdateFloorText; bdrKeyPad_Click does the same for a button click.
        /// </summary>
        private void bdrKeyPad_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NumericKeyPad frmNumKeyPad = new NumericKeyPad();
            frmNumKeyPad.UpdateSealText += new NumericKeyPad.DelUpdateSealText(UpdateFloorText);
            frmNumKeyPad.ShowDialog();
        }

        private void UpdateFloorText(string text)
        {
        }

        #endregion Control Events

        #region Private Methods

        /// <summary>
        /// Picks the loader for the given tab index. An index with no case, such as -1 when no tab
        /// is selected, binds nothing.
        /// </summary>
        private void UpdateStatusAndBind(int tabIndex)
        {
            switch (tabIndex)
            {
                case 0:
                    this.BindPriorityBillSummaryforRoad();
                    break;

                case 1:
                    this.BindPriorityBillSummaryforCity();

                    break;

                case 2:
                    BindEquipmentData();
                    break;

                case 3:
                    BindManifestDestinationData();
                    break;
                case 4:
                    BindAttractData();
                    break;
            }
        }

        /// <summary>
        /// Copies the current page of the road summary into a new table with a fixed column set.
        /// ImportRow fills columns that match by name, so source columns missing from this set are
        /// dropped and missing source columns stay empty.
        /// </summary>
        private DataTable GetPriorityBillSummaryRoadDataTable()
        {
            DataTable dtNew = new DataTable();

            dtNew.Columns.Add("origFacility");
            dtNew.Columns.Add("destFacility");
            dtNew.Columns.Add("nextFacility");
            dtNew.Columns.Add("totalBillCount");
            dtNew.Columns.Add("priorityBillCount");
            dtNew.Columns.Add("goldMedalBillCount");
            dtNew.Columns.Add("superHotBillCount");
            dtNew.Columns.Add("deferredBillCount");
            dtNew.Columns.Add("Weight");
            dtNew.Columns.Add("roadCityFlag");
            dtNew.Columns.Add("destinationId");
            dtNew.Columns.Add("originId");

            // Makes the shared TotalRecords hold the road count, so the slice size and the pager
            // both use it.
            this.TotalRecords = this.billsumarryroadrecCount;

            int index;

            // When a full page remains after startIndex, PageSize rows are copied. Otherwise the
            // last page holds the total minus the rows on earlier pages: 25 records on PageIndex 3
            // gives 25 - 2 * 10 = 5.
            if ((startIndex + PageSize) < TotalRecords)
            {
                index = PageSize;
            }
            else
            {
                index = TotalRecords - ((PageIndex - 1) * PageSize);
            }

            int k = 0;
            // Copies from row 0 because the presenter was asked only for the page that starts at
            // startIndex + 1. The number of rows copied must not exceed the rows returned, or
            // Rows[i] throws.
            for (int i = 0; i < index; i++)
            {
                dtNew.ImportRow(dtBillSummaryRoad.Rows[i]);
                k++;
            }
            return dtNew;
        }

        /// <summary>
        /// City counterpart of the road page copy, with a route description column in place of the
        /// facility and id columns.
        /// </summary>
        private DataTable GetPriorityBillSummaryCityDataTable()
        {
            DataTable dtNew = new DataTable();

            dtNew.Columns.Add("routeDescription");
            dtNew.Columns.Add("totalBillCount");
            dtNew.Columns.Add("priorityBillCount");
            dtNew.Columns.Add("goldMedalBillCount");
            dtNew.Columns.Add("superHotBillCount");
            dtNew.Columns.Add("deferredBillCount");
            dtNew.Columns.Add("Weight");
            dtNew.Columns.Add("roadCityFlag");

            // Switches the shared TotalRecords to the city count before the slice size is
            // computed.
            this.TotalRecords = this.billsumarrycityrecCount;

            int index;

            if ((startIndex + PageSize) < TotalRecords)
            {
                index = PageSize;
            }
            else
            {
                index = TotalRecords - ((PageIndex - 1) * PageSize);
            }

            int k = 0;
            for (int i = 0; i < index; i++)
            {
                dtNew.ImportRow(dtBillSummaryCity.Rows[i]);
                k++;
            }
            return dtNew;
        }

        /// <summary>
        /// Builds the page of attracted bills. It rewrites two columns of dtAttract in place before
        /// each row is imported, so the source table keeps the display values afterwards.
        /// </summary>
        private DataTable GetAttractDataTable()
        {
            DataTable dtNew = new DataTable();

            dtNew.Columns.Add("BILLID");
            dtNew.Columns.Add("BILLNUMBER");
            dtNew.Columns.Add("DESTINATIONFACILITYDISPLAYNAME");
            dtNew.Columns.Add("LOCATIONDISPLAY");
            dtNew.Columns.Add("FLAGDISPLAY");
            dtNew.Columns.Add("BILLSTATUS");
            dtNew.Columns.Add("UNITQUANTITY");
            dtNew.Columns.Add("TOTALHUSLOADED");
            dtNew.Columns.Add("TOTALPIECESLOADED");
            dtNew.Columns.Add("TOTALWEIGHTLOADED");
            dtNew.Columns.Add("TOTALHUSPENDING");
            dtNew.Columns.Add("ISLEAVEONBOARD");
            dtNew.Columns.Add("ISLOCKED");
            dtNew.Columns.Add("NA");
            dtNew.Columns.Add("RBTEXT");
            dtNew.Columns.Add("UNIT");
            dtNew.Columns.Add("LOCALMANIFESTSTATUSCODE");

            this.TotalRecords = this.attractedrecCount;

            int index;

            if ((startIndex + PageSize) < TotalRecords)
            {
                index = PageSize;
            }
            else
            {
                index = TotalRecords - ((PageIndex - 1) * PageSize);
            }

            int k = 0;
            for (int i = 0; i < index; i++)
            {
                // ISLOCKED "Y" becomes the string "True" and every other value, including an empty
                // one, becomes "False".
                if (dtAttract.Rows[i]["ISLOCKED"].ToString() == "Y")
                    dtAttract.Rows[i]["ISLOCKED"] = "True";
                else
                    dtAttract.Rows[i]["ISLOCKED"] = "False";

                // Inserts a dash after the first three characters of the trimmed bill number, so
                // "123456789" becomes "123-456789". A number shorter than three characters makes
                // Substring throw, and the general catch in BindAttractData turns that into an
                // alert.
                dtAttract.Rows[i]["BILLNUMBER"] = dtAttract.Rows[i]["BILLNUMBER"] != null ? dtAttract.Rows[i]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dtAttract.Rows[i]["BILLNUMBER"].ToString().Trim().Substring(3) : string.Empty;
                dtNew.ImportRow(dtAttract.Rows[i]);
                k++;
            }
            return dtNew;
        }

        /// <summary>
        /// Fetches one page of bills attracted by attdoordefinitionid and binds dgAttract, with the
        /// same status and CODE handling as the summary loaders.
        /// </summary>
        private void BindAttractData()
        {
            string strerrmessage = string.Empty;
            try
            {
                string strStatus = string.Empty;
                int recordCount = 0;
                dtAttract = billPresenter.getBillsAttractedByDefinition(ref strStatus, startIndex + 1, PageSize, "ID", "ASC", ref recordCount, attdoordefinitionid, 1);
                if (dtAttract != null && strStatus == "N")
                {
                    this.attractedrecCount = recordCount;
                    this.dgAttract.ItemsSource = GetAttractDataTable().DefaultView;
                    this.brdPaging.Visibility = System.Windows.Visibility.Visible;
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrev, lblOn, lblTotalPg);
                }
                else if (dtAttract.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                }
                else if (dtAttract.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                }
                else if (dtAttract.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    dgAttract.ItemsSource = null;
                }
                else
                {
                    MsgBox(string.Format("Unknown Error. Please contact Help Desk if error continues. {0}", dtAttract.Rows[0]["HELPMESSAGE"]), "MobileSupervisor");
                }
            }
            catch (DataLayerCustomException dex)
            {
                if (dex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(dex.Errormessage.ToString(), "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException slex)
            {
                MsgBox(slex.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception exc)
            {
                strerrmessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindAttractData Errormessage: " + exc.Message;
                MsgBox(strerrmessage, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Unlike the other page builders, this one slices the page out of dtFlags itself.
        /// TotalRecords is the table's full row count, and rows from startIndex up to
        /// min(startIndex + PageSize, TotalRecords) are copied: 23 rows with startIndex 20 copies
        /// rows 20 to 22.
        /// </summary>
        private DataTable GetFlagsDataTable()
        {
            DataTable dtNew = new DataTable();

            dtNew.Columns.Add("FLGCDESHORTDESCRIPTION");
            dtNew.Columns.Add("FLAGCOUNT");

            this.TotalRecords = dtFlags.Rows.Count;

            int index;

            if ((startIndex + PageSize) < TotalRecords)
            {
                index = startIndex + PageSize;
            }
            else
            {
                index = TotalRecords;
            }

            for (int i = startIndex; i < index; i++)
            {
                dtNew.ImportRow(dtFlags.Rows[i]);
            }
            return dtNew;
        }

        private void GetBillCurrentManifest()
        {
        }

        /// <summary>
        /// Maps a one-letter bill status to its display word; null or any other value returns an
        /// empty string.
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

        private void txtManifestNo_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            MaskBillNo();
        }

        /// <summary>
        /// The hyperlink's NavigateUri carries the bill number, and a non-blank value opens
        /// frmFreightBill for it in this page's navigation frame.
        /// </summary>
        private void hlnkFrightBill_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyperlink = e.OriginalSource as Hyperlink;

            if (hyperlink != null && hyperlink.NavigateUri != null)
            {
                string unmaskedbillnumber = string.Empty;
                unmaskedbillnumber = hyperlink.NavigateUri.ToString().Trim();
                if (unmaskedbillnumber != string.Empty)
                {
                    frmFreightBill objManifest = new frmFreightBill(unmaskedbillnumber);
                    this.NavigationService.Navigate(objManifest);
                }
            }
        }

        private void MaskBillNo()
        {
        }

        private void bdrKeyPad_Click(object sender, RoutedEventArgs e)
        {
            NumericKeyPad frmNumKeyPad = new NumericKeyPad();
            frmNumKeyPad.UpdateSealText += new NumericKeyPad.DelUpdateSealText(UpdateFloorText);
            frmNumKeyPad.ShowDialog();
        }

        /// <summary>
        /// Checking the manifest option clears the manifest id and pager labels through
        /// LoadManifestData.
        /// </summary>
        private void rbManifest_Checked(object sender, RoutedEventArgs e)
        {
            LoadManifestData();
        }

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
        /// Clears the manifest id and the pager labels but leaves PageIndex, startIndex and
        /// TotalRecords as they are; ResetPaging is the variant that also clears the counters.
        /// </summary>
        private void ResetAll()
        {
            ManifestID = 0;
            lblOn.Text = "1";
            lblTotalPg.Text = "1";
        }

        /// <summary>
        /// Returns to page 1 with offset 0 and shows "1" of "1" until the next bind's SetPagination
        /// call replaces the labels.
        /// </summary>
        private void ResetPaging()
        {
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            lblOn.Text = "1";
            lblTotalPg.Text = "1";
        }

        private void MaskNos(string unMask)
        {
        }

        /// <summary>
        /// Builds the current page of manifest bills from dtManifest, sized by manifestrecCount
        /// with the same slice rule as the other builders.
        /// </summary>
        private DataTable GetProNumberDataTable()
        {
            DataTable dtNew = new DataTable();

            dtNew.Columns.Add("BILLNUMBER");
            dtNew.Columns.Add("SORTORDER");
            dtNew.Columns.Add("Pty");
            dtNew.Columns.Add("DESTINATIONDSPNAME");
            dtNew.Columns.Add("LOCATIONDISPLAY");
            dtNew.Columns.Add("FLAGDISPLAY");
            dtNew.Columns.Add("TOTALHUSLOADED");
            dtNew.Columns.Add("TOTALWEIGHTLOADED");
            dtNew.Columns.Add("BILLSTATUS");
            dtNew.Columns.Add("ISLOCKED");
            dtNew.Columns.Add("ISBLOCKED");
            dtNew.Columns.Add("ISLEAVEONBOARD");

            this.TotalRecords = manifestrecCount;

            int index;

            if ((startIndex + PageSize) < TotalRecords)
            {
                index = PageSize;
            }
            else
            {
                index = TotalRecords - ((PageIndex - 1) * PageSize);
            }

            int k = 0;
            for (int i = 0; i < index; i++)
            {
                dtNew.ImportRow(dtManifest.Rows[i]);
                // Formats the imported copy rather than dtManifest, so the source keeps the number
                // without a dash. k is the index of the row just imported into dtNew and always
                // equals i.
                dtNew.Rows[k]["BILLNUMBER"] = dtNew.Rows[k]["BILLNUMBER"] != null ? dtNew.Rows[k]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dtNew.Rows[k]["BILLNUMBER"].ToString().Trim().Substring(3) : string.Empty;
                k++;
            }
            return dtNew;
        }

        /// <summary>
        /// Equipment page sized by equipmentrecount; copies the first slice-size rows of dtEquip.
        /// </summary>
        private DataTable GetEquipmentDataTable()
        {
            DataTable dtNew = new DataTable();

            dtNew.Columns.Add("MISCEQUIPSHORTDESC");
            dtNew.Columns.Add("QUANTITY");
            this.TotalRecords = equipmentrecount;

            int index;

            if ((startIndex + PageSize) < TotalRecords)
            {
                index = PageSize;
            }
            else
            {
                index = TotalRecords - ((PageIndex - 1) * PageSize);
            }

            for (int i = 0; i < index; i++)
            {
                dtNew.ImportRow(dtEquip.Rows[i]);
            }
            return dtNew;
        }

        /// <summary>
        /// Destination page taken from dtManifestDestination and sized by destinationlobrecCount.
        /// </summary>
        private DataTable GetManifestDestinationDataTable()
        {
            DataTable dtNew = new DataTable();

            dtNew.Columns.Add("DESTINATIONDSPNAME");
            dtNew.Columns.Add("DESTCOUNT");
            dtNew.Columns.Add("TOTALHUSLOADED");
            dtNew.Columns.Add("TOTALWEIGHTLOADED");

            this.TotalRecords = destinationlobrecCount;

            int index;

            if ((startIndex + PageSize) < TotalRecords)
            {
                index = PageSize;
            }
            else
            {
                index = TotalRecords - ((PageIndex - 1) * PageSize);
            }

            for (int i = 0; i < index; i++)
            {
                dtNew.ImportRow(dtManifestDestination.Rows[i]);
            }
            return dtNew;
        }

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
        /// Chooses strLoadFilter from the definition action ("L" for LOAD or STORE, "*" otherwise).
        /// It then resets paging, reloads the list and header, and moves to the first tab.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            if (strdefinitionaction == "LOAD" || strdefinitionaction == "STORE")
            {
                strLoadFilter = "L";
            }
            else
            {
                strLoadFilter = "*";
            }
            ResetPaging();
            BindProNumberData();
            DisplayManifestHeader(SearchType);
            // Moving to index 0 from another tab raises tcBill_SelectionChanged, which resets
            // paging again and binds the road summary. If tab 0 is already selected, no event
            // fires.
            tcBill.SelectedIndex = 0;
        }

        /// <summary>
        /// Sets the load filter to a single space for either definition action, then runs the same
        /// reset and reload sequence.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            if (strdefinitionaction == "LOAD" || strdefinitionaction == "STORE")
            {
                strLoadFilter = " ";
            }
            else
            {
                strLoadFilter = " ";
            }
            ResetPaging();
            BindProNumberData();
            DisplayManifestHeader(SearchType);
            tcBill.SelectedIndex = 0;
        }

        /// <summary>
        /// Mirror of button1_Click: "*" for LOAD or STORE, "L" otherwise.
        /// </summary>
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            if (strdefinitionaction == "LOAD" || strdefinitionaction == "STORE")
            {
                strLoadFilter = "*";
            }
            else
            {
                strLoadFilter = "L";
            }
            ResetPaging();
            BindProNumberData();
            DisplayManifestHeader(SearchType);
            tcBill.SelectedIndex = 0;
        }

        private void dgAttract_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void rbTrailer_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Clearing the tab selection first means any SelectionChanged raised here carries index
        /// -1, which UpdateStatusAndBind ignores.
        /// </summary>
        private void rbDoor_Checked(object sender, RoutedEventArgs e)
        {
            tcBill.SelectedIndex = -1;
            LoadManifestData();
        }

        private void rbBay_Checked(object sender, RoutedEventArgs e)
        {
            tcBill.SelectedIndex = -1;
            LoadManifestData(); 
        }

        /// <summary>
        /// Opens the road bill planning page only when the touched button shows non-blank text;
        /// Button_Click does the same for mouse clicks.
        /// </summary>
        private void Pro_btn_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (((Button)sender).Content.ToString().Trim() != string.Empty)
            {
                frmBillPlanningRoad objRoad = new frmBillPlanningRoad();
                NavigationService.Navigate(objRoad);
                NavigationService.Navigate(new Uri("frmBillPlanningRoad.xaml", UriKind.Relative));
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (((Button)sender).Content.ToString().Trim() != string.Empty)
            {
                frmBillPlanningRoad objRoad = new frmBillPlanningRoad();
                NavigationService.Navigate(objRoad);
                NavigationService.Navigate(new Uri("frmBillPlanningRoad.xaml", UriKind.Relative));
            }
        }
        /// <summary>
        /// Resets the paging counters without touching the pager labels, which the following bind
        /// refreshes.
        /// </summary>
        private void ResetpageIndex()
        {
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
        }

        /// <summary>
        /// Asks for confirmation in a YES/NO popup and only then has the presenter unlock
        /// ManifestID's bills. Status "N" reloads the bill list from page 1. Code FMA0007 is
        /// ignored silently, FMA0003 and FMA9999 show their descriptions, and any other code shows
        /// HELPMESSAGE.
        /// </summary>
        private void Unlock_btn_Click(object sender, RoutedEventArgs e)
        {
            string strerrmessage = string.Empty;
            if (MsgBox("Are you sure you want to Unlock the Manifest Bills?", "MobileSupervisor", true, true))
            {
                try
                {
                    string strStatus = string.Empty;
                    DataTable dtDevice = manifestPresenter.UnLockManifestBills(ref strStatus, ManifestID);
                    if (strStatus == "N")
                    {
                        ResetpageIndex();
                        BindProNumberData();
                    }
                    else if (dtDevice.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                    }
                    else if (dtDevice.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                    }
                    else if (dtDevice.Rows[0]["CODE"].ToString() != "FMA0007")
                    {
                        MsgBox(string.Format("Unknown Error. Please contact Help Desk if error continues. {0}", dtDevice.Rows[0]["HELPMESSAGE"]), "MobileSupervisor");
                    }

                }
                catch (DataLayerCustomException dex)
                {
                    if (dex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                    }
                    else
                    {
                        MsgBox(dex.Errormessage.ToString(), "MobileSupervisor");
                    }
                }
                catch (ServiceLayerCustomException slex)
                {
                    MsgBox(slex.Errormessage.ToString(), "MobileSupervisor");
                }
                catch (Exception exc)
                {
                    strerrmessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:Unlock_btn_Click Errormessage: " + exc.Message;
                    MsgBox(strerrmessage, "MobileSupervisor");
                }
            }
        }

        private void dgvRoad_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the city bill planning page when the clicked route button shows non-blank text;
        /// RouteDesc_TouchDown does the same for touch input.
        /// </summary>
        private void RouteDesc_Click(object sender, RoutedEventArgs e)
        {
            if (((Button)sender).Content.ToString().Trim() != string.Empty)
            {
                frmBillPlanningCity objCity = new frmBillPlanningCity();
                NavigationService.Navigate(objCity);
            }
        }

        private void RouteDesc_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            if (((Button)sender).Content.ToString().Trim() != string.Empty)
            {
                frmBillPlanningCity objCity = new frmBillPlanningCity();
                NavigationService.Navigate(objCity);
            }
        }

        /// <summary>
        /// Shows frmAlertPopUp modally and returns its dialog result. The cancel button reads "NO"
        /// and is hidden unless DisplayCancelButton is true, and OkButton relabels OK as "YES". A
        /// null dialog result or any exception while showing the popup returns false, so a caller
        /// sees a failure as a declined prompt.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                frmAlertPopUp frmAlertImg = new frmAlertPopUp(DialogMsg, Title);
                // Keeps the alert above other windows while it waits for an answer.
                frmAlertImg.Topmost = true;

                if (OkButton)
                    frmAlertImg.BtnOKText = "YES";

                frmAlertImg.BtnCancelText = "NO";

                if (DisplayCancelButton == false)
                {
                    frmAlertImg.DisplayCancel = Visibility.Hidden;
                }
                return frmAlertImg.ShowDialog().Value;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion Private Methods
    }
}
