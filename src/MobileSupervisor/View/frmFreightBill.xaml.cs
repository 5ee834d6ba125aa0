/*
 * Shows one freight bill on a WPF page: header fields, the current manifest, and six tabbed grids,
 * all loaded through BillPresenter, plus actions to code, revive, reopen, transfer, lock and
 * unlock the bill. A bill number comes in through the constructor or the text box, is reduced to
 * ten digits in UnMaskBillNo, and DisplayBillHeader looks it up by that number to set BillID, the
 * status text and the current facility id. Every grid loader and most actions need a ten-digit
 * UnMaskBillNo and a non-zero BillID, so the header must be loaded before anything else. The paged
 * tabs share PageIndex, startIndex and TotalRecords, which tab changes and completed actions
 * reset. Each presenter call reports success with the flag "N"; on any other flag the code reads
 * CODE and HELPMESSAGE from the first row of the returned table and picks a message or a silent
 * clear.
 */
using DockSupervisor.View;
using ZaltatecIT.ExceptionHelper;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.CommonShared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmFreightBill.xaml
    /// </summary>
    public partial class frmFreightBill : Page, IBillView
    {
        #region variables

        // presenter call
        BillPresenter billPresenter;
        /// <summary>
        /// Holds the transfer page that Transfer_btn_Click creates for each transfer dialog and
        /// hosts in a separate NavigationWindow.
        /// </summary>
        MobileSupervisor.View.frmTransferBill frmTransferBill;
        /// <summary>
        /// Created once in the constructor and reused for every keypad click; bdrKeyPad_Click and
        /// UpdateFloorText attach and detach the text callback on this same instance.
        /// </summary>
        private NumericKeyPad keyPad;

        private LoginType _logintype;
        /// <summary>
        /// The getter never returns null. If the application property read in the constructor is
        /// missing, the cast yields null and the first read creates a default LoginType. FacilityID
        /// from this object controls the code and reopen buttons and is passed to CodeBills.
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
            set { _logintype = value; }
        }

        /// <summary>
        /// Total record counts that the presenter reports for each paged tab. The matching
        /// Get*DataTable builder copies one of them into TotalRecords, and the pagination buttons
        /// read TotalRecords.
        /// </summary>
        private int CommodityDatarecCount { get; set; }
        private int DropAssigndatarecCount { get; set; }
        private int BindFlagsdatarecCount { get; set; }
        private int BindlnsdatarecCount { get; set; }
        private int BindlocationdatarecCount { get; set; }
        private int BindmovedetailsrecCount { get; set; }
        /// <summary>
        /// Shared paging state. PageIndex is a 1-based page number and startIndex is the 0-based
        /// offset of the first row on the page. The presenter receives startIndex + 1, so page 3
        /// with PageSize 4 has startIndex 8 and requests rows from 9.
        /// </summary>
        private int PageIndex { get; set; }
        private int TotalRecords { get; set; }
        private int startIndex { get; set; }
        /// <summary>
        /// Set only by DisplayBillHeader from BILLHEADERID. Zero means no bill is loaded, and the
        /// grid loaders skip their work while it is zero.
        /// </summary>
        private int BillID { get; set; }

        /// <summary>
        /// Hold the last table returned for each tab. The builders read rows from them and write
        /// translated or trimmed values back into them.
        /// </summary>
        private DataTable dtLocation { get; set; }
        private DataTable dtDrops { get; set; }

        private DataTable dtMoves { get; set; }

        private DataTable dtCommodity { get; set; }
        private DataTable dtLanes { get; set; }

        /// <summary>
        /// The bill number with the dash removed. Every loader requires it to be exactly 10
        /// characters long.
        /// </summary>
        private string UnMaskBillNo { get; set; }
        /// <summary>
        /// Display text from GetBillStatus, not the one-letter code. It is compared with "Pending"
        /// and "Closed" to decide whether the code and reopen buttons are shown.
        /// </summary>
        private string strBillStatus { get; set; }
        private string strCurrentFacility { get; set; }

        /// <summary>
        /// The CURRENTID value from the header. The code and reopen buttons appear only when it
        /// equals the logged-in FacilityID rendered as text.
        /// </summary>
        private string strBillCurrentId { get; set; }

        /// <summary>
        /// Set by IsValidReviveBill when the server answers FMA0181. Revive_Click then uses the
        /// delivery-date prompt and passes "Y" instead of "N" to ReviveBill.
        /// </summary>
        private bool IsErrorFMA0181 { get; set; }

        public string BillNo
        {
            set
            {
                // Strips dashes for lookups while the box keeps the dashed form, so "123-4567890"
                // gives UnMaskBillNo "1234567890". Setting txtBillNo.Text raises TextChanged, but
                // that handler acts only after the page is loaded.
                UnMaskBillNo = value.Replace("-", "");
                txtBillNo.Text = value;
            }
        }

        #endregion variables

        #region Constructor

        /// <summary>
        /// An empty FreightBill opens the page for entry, with the number box and keypad border
        /// enabled. A given number shows the lock button instead, and Page_Loaded loads that bill.
        /// </summary>
        public frmFreightBill(string FreightBill)
        {
            InitializeComponent();
            billPresenter = new BillPresenter(this);
            keyPad = new NumericKeyPad();

            // Reads the login object that the application stores in its shared Properties. The
            // facility id used throughout the page comes from here.
            objLoginType = (LoginType)System.Windows.Application.Current.Properties["objLoginType"];

            if (FreightBill == string.Empty)
            {
                txtBillNo.IsEnabled = true;
                bdrKeyPad.Visibility = Visibility.Visible;
            }
            else
            {
                Lock_btn.Visibility = Visibility.Visible;
            }
            // Runs after the visibility choices. Through the setter it fills both txtBillNo and
            // UnMaskBillNo, which the guards in every loader check.
            BillNo = FreightBill;
            IsErrorFMA0181 = false;
            // Starts paging at page 1, offset 0. BillID 0 keeps the grid loaders idle until
            // DisplayBillHeader finds the bill.
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            BillID = 0;

            if (UnMaskBillNo == null)
            {
                UnMaskBillNo = string.Empty;
            }
        }

        #endregion Constructor

        #region Events

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Must run first because it sets BillID, strBillStatus and strBillCurrentId, and every
            // check below reads them.
            DisplayBillHeader();
            // Asks the server with the BillID just loaded. It returns true both for a plain
            // success and for FMA0181.
            if (IsValidReviveBill())
            {
                Revive_btn.Visibility = Visibility.Visible;
            }
            // Shows the code button only for a pending bill at the user's facility. Nothing here
            // hides it; MaskBillNo does that when a new number is loaded.
            if (strBillStatus == "Pending")
            {
                if (strBillCurrentId == objLoginType.FacilityID.ToString())
                {
                    btn_code_bill.Visibility = Visibility.Visible;
                }
            }

            // Same facility rule for reopening, applied to closed bills.
            if (strBillStatus == "Closed")
            {
                if (strBillCurrentId == objLoginType.FacilityID.ToString())
                {
                    Reopen_btn.Visibility = Visibility.Visible;
                }
            }
            // Loads only the location tab, the flags and the manifest. Other tabs load when
            // selected through tcBill_SelectionChanged.
            if (BillID != 0)
            {
                BindLocationData();
                BindFlagsData();
                GetBillCurrentManifest();
            }
            // This subscribes on every Loaded, so any earlier subscription is removed first and
            // navigating back does not add the handler again.
            headerFreightBillPnl.OnButtonClick -= new Controls.WindowHeaderPanel.ClickOnButton(headerFreightBillPnl_OnButtonClick);
            headerFreightBillPnl.OnButtonClick += new Controls.WindowHeaderPanel.ClickOnButton(headerFreightBillPnl_OnButtonClick);
        }

        private int MaxPageSize = 1000;

        /// <summary>
        /// Rows per page for every paged grid. The same value goes to the presenter as the page
        /// length and drives the offset arithmetic in btnNext_Click, btnPrev_Click and the table
        /// builders.
        /// </summary>
        private int PageSize = 4;

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Requires a complete ten-digit number. A partial entry does nothing here.
            if (!string.IsNullOrEmpty(txtBillNo.Text) && UnMaskBillNo.Length == 10)
            {
                if (Lock_btn.Visibility == Visibility.Hidden)
                    Lock_btn.Visibility = Visibility.Visible;

                // Header first so that BillID is current before the flags, drops and manifest
                // loaders check it.
                DisplayBillHeader();
                BindFlagsData();
                BindDropAssignData();
                GetBillCurrentManifest();
                // Changing the selected tab raises tcBill_SelectionChanged, which resets paging
                // and loads tab 0. If tab 0 is already selected, no event fires.
                tcBill.SelectedIndex = 0;
            }
        }

        private void headerFreightBillPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            // Goes back only when the journal has an earlier page, so the header button does
            // nothing on a first page.
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            DataRowView row = e.Row.Item as DataRowView;
            if (row != null)
            {
                DataRow c = row.Row;
            }
        }

        /// <summary>
        /// Load respective data on Change of tab.
        /// </summary>
        ///
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        private void tcBill_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes bubbled up from controls inside a tab are not tab changes.
            if (e.OriginalSource != sender)
                return;
            // Each tab starts on its first page. TotalRecords is refilled by the builder that the
            // loader calls.
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            if (BillID != 0)
                UpdateStatusAndBind((sender as TabControl).SelectedIndex);
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            string strMSGERROR = string.Empty;
            try
            {
                // Moves back one page and clamps the offset at 0. startIndex 8 becomes 4, and 4
                // becomes 0 because it is not greater than PageSize.
                PageIndex--;
                if (startIndex > PageSize)
                    startIndex -= PageSize;
                else
                    startIndex = 0;
                // Reloads whichever tab is selected, using the new offset.
                UpdateStatusAndBind(this.tcBill.SelectedIndex);
            }
            catch (DataLayerCustomException ex)
            {
                // Data-layer and service-layer errors show their own text. Anything else is shown
                // with the class and method name so the failing handler can be identified.
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception ex)
            {
                strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrev_Click Errormessage: " + ex.Message;
                MsgBox(strMSGERROR, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Shows a modal frmAlertPopUp and returns its dialog result. OkButton relabels the buttons
        /// YES and NO, and the cancel button stays hidden unless DisplayCancelButton is true. If
        /// ShowDialog returns null, res.Value throws, and the catch turns that or any other failure
        /// into false.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                MobileSupervisor.View.frmAlertPopUp alertpop = new frmAlertPopUp(DialogMsg, Title);
                alertpop.Activate();
                if (OkButton)
                {
                    alertpop.BtnOKText = "YES";
                    alertpop.BtnCancelText = "NO";
                }
                if (!DisplayCancelButton)
                {
                    alertpop.DisplayCancel = Visibility.Hidden;
                }
                bool? res = alertpop.ShowDialog();
                // The callers compare this result with true to decide whether to run a confirmed
                // action.
                return res.Value;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string strMSGERROR = string.Empty;
            try
            {
                // Moves forward one page. If a full page fits, the offset advances by PageSize;
                // otherwise it snaps to the last multiple of PageSize. With TotalRecords 10,
                // startIndex 4 goes to 8, and from 8 it stays at (10/4)*4 = 8.
                PageIndex++;
                if (startIndex + PageSize < TotalRecords)
                    startIndex += PageSize;
                else
                    startIndex = (TotalRecords / PageSize) * PageSize;
                UpdateStatusAndBind(this.tcBill.SelectedIndex);
            }
            catch (DataLayerCustomException ex)
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception ex)
            {
                strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNext_Click Errormessage: " + ex.Message;
                MsgBox(strMSGERROR, "MobileSupervisor");
            }
        }

        private void bdrKeyPad_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Updates the bill number box with the value selected on numeric Keypad.
        /// Close numeric Keypad when 11 characters are entered.
        /// </summary>
        ///
        /// <param name="text">
        /// The text.
        /// </param>
        private void UpdateFloorText(string text)
        {
            // Callback from the keypad. Writing the box raises TextChanged, which runs MaskBillNo
            // on each keypad update.
            txtBillNo.Text = text;
            // Eleven characters is the dashed form, such as "123-4567890". At that length the
            // callback is detached and flag is cleared, so the next keypad click attaches it once
            // more before the keypad closes.
            if (txtBillNo.Text.Length == 11)
            {
                keyPad.UpdateSealText -= UpdateFloorText;
                flag = false;
                keyPad.Close();
            }
        }

        //Load data for the selected tab.
        private void UpdateStatusAndBind(int tabIndex)
        {
            // Maps tab index to loader: 0 location, 1 drops, 2 commodity, 3 lanes, 4 flags, 5
            // moves. Any other index loads nothing. Both tab changes and the paging buttons come
            // through here.
            switch (tabIndex)
            {
                case 1:
                    {
                        BindDropAssignData();
                        break;
                    }
                case 0:
                    {
                        BindLocationData();
                        break;
                    }

                case 2:
                    {
                        BindCommodityData();
                        break;
                    }
                case 3:
                    {
                        BindLnsData();
                        break;
                    }
                case 4:
                    {
                        BindFlagsData();
                        break;
                    }
                case 5:
                    {
                        BindMoveDetails();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        #endregion Events

        #region Methods

        private DataTable GetDataTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("LOCATIONDISPLAY");
            dt.Columns.Add("TRAILERNUMBER");
            dt.Columns.Add("FLAGS");
            dt.Columns.Add("LOADDEFINITION");
            dt.Columns.Add("cutTimeHHMM");

            dt.Rows.Add(new Object[] { "010-TLR", "284111", "GNA", "Burlington", "18:00" });
            dt.Rows.Add(new Object[] { "093-TLR", "536987", "GNA", "Catch All", "18:30" });
            dt.Rows.Add(new Object[] { "010-TLR", "284111", "GNA", "Burlington", "18:45" });
            dt.Rows.Add(new Object[] { "010-TLR", "284111", "GNA", "Burlington", "18:00" });
            dt.Rows.Add(new Object[] { "093-TLR", "536987", "GNA", "Catch All", "18:30" });
            dt.Rows.Add(new Object[] { "010-TLR", "284111", "GNA", "Burlington", "18:45" });
            dt.Rows.Add(new Object[] { "010-TLR", "284111", "GNA", "Burlington", "18:00" });
            dt.Rows.Add(new Object[] { "093-TLR", "536987", "GNA", "Catch All", "18:30" });
            dt.Rows.Add(new Object[] { "010-TLR", "284111", "GNA", "Burlington", "18:45" });
            return dt;
        }

        private DataTable GetDropsMoveTable()
        {
            // Declares only the columns the moves grid shows, and imports rows from dtMoves into
            // it.
            DataTable dt = new DataTable();
            dt.Columns.Add("DSPNAME");
            dt.Columns.Add("LOCATIONDISPLAY");
            dt.Columns.Add("TRANSACTIONTYPESHORTDESC");
            dt.Columns.Add("MOVEID");
            dt.Columns.Add("UNIT");
            dt.Columns.Add("UNITQUANTITY");
            dt.Columns.Add("WEIGHT");
            dt.Columns.Add("WEIGHTOVERRIDE");
            dt.Columns.Add("SOURCETIMESTAMP");
            dt.Columns.Add("LIFTCODE");
            dt.Columns.Add("PROFILENAME");
            // Copies the count stored by BindMoveDetails, because the caller's SetPagination reads
            // TotalRecords after this returns.
            TotalRecords = this.BindmovedetailsrecCount;
            //Data Set for next set of records.
            int limit = 0;
            // The presenter returns only the requested page, so rows are read from index 0. A full
            // page takes PageSize rows; the last page takes the remainder. With TotalRecords 10 on
            // page 3, that is 10 - 2*4 = 2 rows.
            if ((startIndex + PageSize) < TotalRecords)
                limit = PageSize;
            else
                limit = (TotalRecords - ((PageIndex - 1) * PageSize));

            for (int i = 0; i < limit; i++)
            {
                // Shortens the timestamp text to its untrimmed length minus six characters, after
                // TrimEnd. The shortened text is written back into dtMoves before the row is
                // imported.
                this.dtMoves.Rows[i]["SOURCETIMESTAMP"] = this.dtMoves.Rows[i]["SOURCETIMESTAMP"] != null ? this.dtMoves.Rows[i]["SOURCETIMESTAMP"].ToString().TrimEnd().Substring(0, this.dtMoves.Rows[i]["SOURCETIMESTAMP"].ToString().Length - 6) : string.Empty;
                dt.ImportRow(this.dtMoves.Rows[i]);
            }

            return dt;
        }

        private DataTable GetDropsDataTable()
        {
            // Declares the columns the drops grid binds, including ISLOCKED, and pages the rows
            // from dtDrops the same way as the moves table.
            DataTable dt = new DataTable();
            dt.Columns.Add("LOCATIONDISPLAY");
            dt.Columns.Add("TRAILERNUMBER");
            dt.Columns.Add("FLAGS");
            dt.Columns.Add("USEDISPLAY");
            dt.Columns.Add("ISLOCKED");
            dt.Columns.Add("cutTimeHHMM");
            // Takes the count saved by BindDropAssignData so that SetPagination sees this tab's
            // total.
            TotalRecords = this.DropAssigndatarecCount;

            //Data Set for next set of records.
            int limit = 0;
            // Same page arithmetic as the moves table: PageSize rows while more follow, otherwise
            // the remainder counted from PageIndex.
            if ((startIndex + PageSize) < TotalRecords)
                limit = PageSize;
            else
                limit = (TotalRecords - ((PageIndex - 1) * PageSize));

            for (int i = 0; i < limit; i++)
            {
                dt.ImportRow(this.dtDrops.Rows[i]);
            }

            return dt;
        }

        private DataTable GetLocationDataTable()
        {
            // Declares the location grid columns. BILSTATUS letters are turned into words during
            // the copy.
            DataTable dt = new DataTable();
            dt.Columns.Add("LOCATIONDISPLAY");
            dt.Columns.Add("TRAILERNUMBER");
            dt.Columns.Add("BILSTATUS");
            dt.Columns.Add("HANDLINGUNITS");
            // Takes the count saved by BindLocationData before this builder was called.
            TotalRecords = this.BindlocationdatarecCount;

            //Data Set for next set of records.
            int limit = 0;
            // The limit is PageSize on full pages and TotalRecords - (PageIndex - 1) * PageSize on
            // the last one. Rows come from index 0 of the page the presenter returned.
            if ((startIndex + PageSize) < TotalRecords)
                limit = PageSize;
            else
                limit = (TotalRecords - ((PageIndex - 1) * PageSize));

            for (int i = 0; i < limit; i++)
            {
                // Only the five letters GetBillStatus knows are translated, and the word is
                // written back into dtLocation. Any other value is left as it was instead of
                // becoming an empty string.
                if (dtLocation.Rows[i]["BILSTATUS"].ToString() == "P")
                {
                    dtLocation.Rows[i]["BILSTATUS"] = GetBillStatus("P");
                }
                else if (dtLocation.Rows[i]["BILSTATUS"].ToString() == "A")
                {
                    dtLocation.Rows[i]["BILSTATUS"] = GetBillStatus("A");
                }
                else if (dtLocation.Rows[i]["BILSTATUS"].ToString() == "I")
                {
                    dtLocation.Rows[i]["BILSTATUS"] = GetBillStatus("I");
                }
                else if (dtLocation.Rows[i]["BILSTATUS"].ToString() == "H")
                {
                    dtLocation.Rows[i]["BILSTATUS"] = GetBillStatus("H");
                }
                else if (dtLocation.Rows[i]["BILSTATUS"].ToString() == "C")
                {
                    dtLocation.Rows[i]["BILSTATUS"] = GetBillStatus("C");
                }
                dt.ImportRow(this.dtLocation.Rows[i]);
            }

            return dt;
        }

        private DataTable GetCommodityDataTable()
        {
            // Declares the commodity grid columns and pages rows from dtCommodity with the same
            // offset rules as the other server-paged tabs.
            DataTable dt = new DataTable();
            dt.Columns.Add("COMMODITYPIECES");
            dt.Columns.Add("COMMODITYTYPE");
            dt.Columns.Add("HAZMATCODE");
            dt.Columns.Add("PACKAGECODE");
            dt.Columns.Add("DESCRIPTION");
            dt.Columns.Add("WEIGHT");
            // Uses the count stored by BindCommodityData so that the pagination buttons match this
            // tab.
            TotalRecords = this.CommodityDatarecCount;

            //Data Set for next set of records.
            int limit = 0;
            // PageSize rows while another page follows, otherwise the rows left on the final page.
            if ((startIndex + PageSize) < TotalRecords)
                limit = PageSize;
            else
                limit = (TotalRecords - ((PageIndex - 1) * PageSize));

            for (int i = 0; i < limit; i++)
            {
                dt.ImportRow(this.dtCommodity.Rows[i]);
            }

            return dt;
        }

        private DataTable GetLanesDataTable()
        {
            // Lanes arrive unpaged from getLaneRoutes, so this builder pages them locally and its
            // TotalRecords is the full row count.
            DataTable dt = new DataTable();
            dt.Columns.Add("DESTDSPNAME");

            //Data Set for next set of records.

            TotalRecords = this.dtLanes.Rows.Count;
            int limit = 0;
            // The limit is an end index, not a count. With 6 lanes and startIndex 4, 8 is not
            // below 6, so rows 4 and 5 are copied.
            if ((startIndex + PageSize) < TotalRecords)
                limit = startIndex + PageSize;
            else
                limit = TotalRecords;

            for (int i = startIndex; i < limit; i++)
            {
                dt.ImportRow(this.dtLanes.Rows[i]);
            }

            return dt;
        }

        #region Call functions

        private void BindLocationData()
        {
            // Cleared before the guard, so an incomplete number also removes an old message.
            this.lblErrorMsg.Content = "";
            if (!string.IsNullOrEmpty(txtBillNo.Text) && UnMaskBillNo.Length == 10 && BillID != 0)
            {
                string strMSGERROR = string.Empty;
                try
                {
                    string strMessageErrorFlag = string.Empty;
                    int recCount = 0;
                    // Requests one page sorted by ID ascending for the loaded BillID. recCount
                    // comes back with the full total across all pages.
                    dtLocation = billPresenter.getBillInventoryLocation(ref strMessageErrorFlag, startIndex + 1, PageSize, "ID", "ASC", ref recCount, BillID);
                    if (dtLocation != null && strMessageErrorFlag == "N")
                    {
                        // The count must be stored before GetLocationDataTable runs, because the
                        // builder copies it into TotalRecords. SetPagination must come after the
                        // builder for the same reason.
                        BindlocationdatarecCount = recCount;
                        this.lblErrorMsg.Content = string.Empty;
                        dgvLocation.ItemsSource = GetLocationDataTable().DefaultView;

                        MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrev);
                    }
                    else
                    {
                        // On failure the first row carries CODE and HELPMESSAGE. FMA0007 clears
                        // the grid and shows a label instead of a popup; FMA0003 and FMA9999 show
                        // their text from ErrorCodes; any other code shows the server's help
                        // message.
                        if (dtLocation.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false);
                        }
                        else if (dtLocation.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false);
                        }
                        else if (dtLocation.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            this.lblErrorMsg.Content = "No Location Data found.";
                            dgvLocation.ItemsSource = null;
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtLocation.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                        }
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    // A data-layer error whose text mentions a communication error is shown with
                    // the NETWORKERROR description. Other data-layer text is shown unchanged.
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                }
                catch (Exception ex)
                {
                    strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindLocationData Errormessage: " + ex.Message;
                    MsgBox(strMSGERROR, "MobileSupervisor", false);
                }
            }
        }

        private void BindDropAssignData()
        {
            // Same guard and same error handling as the location loader. This loader also runs
            // after coding or unlocking a bill.
            if (!string.IsNullOrEmpty(txtBillNo.Text) && UnMaskBillNo.Length == 10 && BillID != 0)
            {
                string strMSGERROR = string.Empty;
                this.lblErrorMsg.Content = "";
                try
                {
                    string strErrorFlag = string.Empty;
                    int recCount = 0;
                    // Pages by BillID with the shared startIndex and PageSize. The total count is
                    // returned through recCount.
                    dtDrops = billPresenter.getBillDropLocations(ref strErrorFlag, startIndex + 1, PageSize, "ID", "ASC", ref recCount, BillID);
                    if (dtDrops != null && strErrorFlag == "N")
                    {
                        // Stored before GetDropsDataTable, which copies it into TotalRecords for
                        // SetPagination.
                        DropAssigndatarecCount = recCount;
                        dgvDropAssign.ItemsSource = GetDropsDataTable().DefaultView;
                        MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrev);
                    }
                    else
                    {
                        if (dtDrops.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false);
                        }
                        else if (dtDrops.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false);
                        }
                        else if (dtDrops.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            this.lblErrorMsg.Content = "No Drops data found.";
                            dgvDropAssign.ItemsSource = null;
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtDrops.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                        }
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                }
                catch (Exception ex)
                {
                    strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindDropAssignData Errormessage: " + ex.Message;
                    MsgBox(strMSGERROR, "MobileSupervisor", false);
                }
            }
        }

        private void BindMoveDetails()
        {
            // Uses the same guard as the others, but the request itself is keyed by the number
            // typed in the box, not by BillID.
            if (!string.IsNullOrEmpty(txtBillNo.Text) && UnMaskBillNo.Length == 10 && BillID != 0)
            {
                string strMSGERROR = string.Empty;
                this.lblErrorMsg.Content = "";
                try
                {
                    string strErrorFlag = string.Empty;
                    int recCount = 0;
                    // Remove(3, 1) drops the character at index 3, the dash, so "123-4567890" is
                    // sent as "1234567890". Both the flag and the count come back as out
                    // parameters.
                    dtMoves = billPresenter.getMoveDetailsByBill(out strErrorFlag, startIndex + 1, PageSize, "ID", "ASC", out recCount, txtBillNo.Text.Trim().Remove(3, 1), "*");
                    if (dtMoves != null && strErrorFlag == "N")
                    {
                        // Stored before GetDropsMoveTable, which copies it into TotalRecords and
                        // trims the timestamps of the page.
                        this.BindmovedetailsrecCount = recCount;
                        dgvMoves.ItemsSource = GetDropsMoveTable().DefaultView;
                        MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrev);
                    }
                    else
                    {
                        if (dtMoves.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false);
                        }
                        else if (dtMoves.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false);
                        }
                        else if (dtMoves.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            this.lblErrorMsg.Content = "No Moves data found.";
                            dgvMoves.ItemsSource = null;
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtMoves.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                        }
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                }
                catch (Exception ex)
                {
                    strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindDropAssignData Errormessage: " + ex.Message;
                    MsgBox(strMSGERROR, "MobileSupervisor", false);
                }
            }
        }

        private void BindCommodityData()
        {
            // Cleared before the guard, as in BindLocationData.
            this.lblErrorMsg.Content = "";
            if (!string.IsNullOrEmpty(txtBillNo.Text) && UnMaskBillNo.Length == 10 && BillID != 0)
            {
                string strMSGERROR = string.Empty;
                try
                {
                    string strMessageErrorFlag = string.Empty;
                    int recCount = 0;
                    // Commodity rows come from getBillProperties, paged by the shared offset and
                    // PageSize.
                    dtCommodity = billPresenter.getBillProperties(ref strMessageErrorFlag, startIndex + 1, PageSize, "ID", "ASC", ref recCount, BillID);
                    if (dtCommodity != null && strMessageErrorFlag == "N")
                    {
                        // Must precede GetCommodityDataTable so that TotalRecords reflects the
                        // commodity total.
                        CommodityDatarecCount = recCount;
                        dgvCommodity.ItemsSource = GetCommodityDataTable().DefaultView;
                        MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrev);
                    }
                    else
                    {
                        if (dtCommodity.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false);
                        }
                        else if (dtCommodity.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false);
                        }
                        else if (dtCommodity.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            this.lblErrorMsg.Content = "No Commodity Data found.";
                            dgvCommodity.ItemsSource = null;
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtCommodity.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                        }
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                }
                catch (Exception ex)
                {
                    strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindCommodityData Errormessage: " + ex.Message;
                    MsgBox(strMSGERROR, "MobileSupervisor", false);
                }
            }
        }

        private void BindFlagsData()
        {
            // Flags are not paged; the whole table is bound and the pagination buttons are left
            // untouched.
            if (!string.IsNullOrEmpty(txtBillNo.Text) && UnMaskBillNo.Length == 10 && BillID != 0)
            {
                string strMSGERROR = string.Empty;
                this.lblErrorMsg.Content = "";
                try
                {
                    string strMessageErrorFlag = string.Empty;
                    // Takes only the BillID. No offset, size or count is passed.
                    DataTable dtFlags = billPresenter.getBillFlags(ref strMessageErrorFlag, BillID);
                    if (dtFlags != null && strMessageErrorFlag == "N")
                    {
                        dgvFlags.ItemsSource = dtFlags.DefaultView;
                    }
                    else
                    {
                        if (dtFlags.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false);
                        }
                        else if (dtFlags.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false);
                        }
                        else if (dtFlags.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            this.dgvFlags.ItemsSource = null;
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtFlags.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                        }
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                }
                catch (Exception ex)
                {
                    strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindFlagsData Errormessage: " + ex.Message;
                    MsgBox(strMSGERROR, "MobileSupervisor", false);
                }
            }
        }

        private void BindLnsData()
        {
            // Lanes do not clear lblErrorMsg, so a message from an earlier load stays visible on
            // this tab.
            if (!string.IsNullOrEmpty(txtBillNo.Text) && UnMaskBillNo.Length == 10 && BillID != 0)
            {
                string strMSGERROR = string.Empty;
                try
                {
                    string strMessageErrorFlag = string.Empty;
                    // Returns every lane for the bill in one call; GetLanesDataTable then picks
                    // the current page.
                    dtLanes = billPresenter.getLaneRoutes(out strMessageErrorFlag, BillID, "C");
                    if (dtLanes != null && strMessageErrorFlag == "N")
                    {
                        // GetLanesDataTable sets TotalRecords from the row count, which
                        // SetPagination reads on the next line.
                        dgvLanes.ItemsSource = GetLanesDataTable().DefaultView;
                        MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrev);
                    }
                    else
                    {
                        if (dtLanes.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false);
                        }
                        else if (dtLanes.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false);
                        }
                        else if (dtLanes.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            dgvLanes.ItemsSource = null;
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtLanes.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                        }
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                }
                catch (Exception ex)
                {
                    strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindLnsData Errormessage: " + ex.Message;
                    MsgBox(strMSGERROR, "MobileSupervisor", false);
                }
            }
        }

        private void GetBillCurrentManifest()
        {
            // Fills the three manifest text blocks above the tabs. It runs on load, on search,
            // after a new number is entered and on refresh.
            if (!string.IsNullOrEmpty(txtBillNo.Text) && UnMaskBillNo.Length == 10 && BillID != 0)
            {
                string strMSGERROR = string.Empty;
                try
                {
                    string strFlagErrorMsg = string.Empty;
                    int moveid = -1;
                    string manifestnumber = string.Empty;
                    string trailer = string.Empty;
                    string location = string.Empty;

                    // The values come back through ref parameters. The returned table is read only
                    // for error details.
                    DataTable dt = billPresenter.GetBillCurrentManifest(ref strFlagErrorMsg, BillID, ref moveid, ref manifestnumber, ref trailer, ref location);
                    if (strFlagErrorMsg == "N")
                    {
                        // Inserts a dash after the third character when the number is non-empty,
                        // longer than three characters and has no '.'. For example "1234567" shows
                        // as "123-4567"; other values are only trimmed.
                        tbManifest.Text = !string.IsNullOrEmpty(manifestnumber) && !manifestnumber.Contains(".") && manifestnumber.Length > 3 ? manifestnumber.Substring(0, 3) + "-" + manifestnumber.Substring(3).Trim() : manifestnumber.Trim();
                        tbTrailer.Text = !string.IsNullOrEmpty(trailer) ? trailer.Trim() : trailer;
                        tblocation.Text = !string.IsNullOrEmpty(location) ? location.Trim() : location;
                    }
                    else
                    {
                        // FMA0007 clears the fields silently. Any other failure shows the server
                        // help message and then clears them, so old manifest data never remains
                        // after a failed call.
                        if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            tbManifest.Text = string.Empty;
                            tbTrailer.Text = string.Empty;
                            tblocation.Text = string.Empty;
                        }
                        else
                        {
                            MsgBox(dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                            tbManifest.Text = string.Empty;
                            tbTrailer.Text = string.Empty;
                            tblocation.Text = string.Empty;
                        }
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                }
                catch (Exception ex)
                {
                    strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetBillCurrentManifest Errormessage: " + ex.Message;
                    MsgBox(strMSGERROR, "MobileSupervisor", false);
                }
            }
        }

        private bool IsValidReviveBill()
        {
            // strMSGERROR receives the presenter's flag here, not a message, until the general
            // catch overwrites it.
            string strMSGERROR = string.Empty;
            bool isValidBill = false;
            // Checks only the number, not BillID, so the presenter is called with whatever BillID
            // the header lookup left.
            if (!string.IsNullOrEmpty(txtBillNo.Text) && UnMaskBillNo.Length == 10)
            {
                try
                {
                    DataTable dt = billPresenter.IsValidReviveBill(out strMSGERROR, BillID);
                    // Plain success allows reviving with the normal prompt.
                    if (strMSGERROR == "N")
                    {
                        isValidBill = true;
                        IsErrorFMA0181 = false;
                    }
                    else
                    {
                        isValidBill = false;
                        if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0181")
                        {
                            isValidBill = true;
                            IsErrorFMA0181 = true;
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0117")
                        {
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0173")
                        {
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                        }
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                }
                catch (Exception ex)
                {
                    strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:IsValidReviveBill Errormessage: " + ex.Message;
                    MsgBox(strMSGERROR, "MobileSupervisor", false);
                }
            }
            // After an exception the popup has already been shown and the result is false, so the
            // revive button stays hidden where the caller hides it.
            return isValidBill;
        }

        private bool IsValidTransferBill()
        {
            string strMSGERROR = string.Empty;
            bool isValidBill = false;
            if (!string.IsNullOrEmpty(txtBillNo.Text) && UnMaskBillNo.Length == 10)
            {
                try
                {
                    // Calls the presenter's TransferBill with 0 and "Y". Only the flag "N" counts
                    // as valid, and only then does Transfer_btn_Click open the transfer dialog.
                    DataTable dt = billPresenter.TransferBill(ref strMSGERROR, BillID, 0, "Y");
                    if (strMSGERROR == "N")
                    {
                        isValidBill = true;
                    }
                    else
                    {
                        isValidBill = false;
                        if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0117")
                        {
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0173")
                        {
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0027")
                        {
                            MsgBox(dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0283")
                        {
                            MsgBox(dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                        }
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                }
                catch (Exception ex)
                {
                    strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:IsValidReviveBill Errormessage: " + ex.Message;
                    MsgBox(strMSGERROR, "MobileSupervisor", false);
                }
            }
            return isValidBill;
        }

        private void DisplayBillHeader()
        {
            // Cleared before the guard, so a bill-not-found message from a previous lookup does
            // not stay on screen.
            lblErrorMsg.Content = string.Empty;
            if (!string.IsNullOrEmpty(txtBillNo.Text) && UnMaskBillNo.Length == 10)
            {
                string strMSGERROR = string.Empty;
                try
                {
                    string strErrorFlag = string.Empty;
                    // Looks up by the dashless number, not BillID, because this call is what
                    // yields BillID.
                    DataTable dt = billPresenter.getBillHeaderByNumber(ref strErrorFlag, UnMaskBillNo);
                    if (strErrorFlag == "N")
                    {
                        tbOrigin.Text = dt.Rows[0]["ORIGINFACILITYDISPLAYNAME"].ToString();
                        tbOriginAddr.Text = dt.Rows[0]["SHIPPERLINE"].ToString();
                        tbDestination.Text = dt.Rows[0]["DESTINATIONFACILITYDISPLAYNAME"].ToString();
                        tbDestinationAddr.Text = dt.Rows[0]["CONSIGNEELINE"].ToString();
                        // The due date and the due reason are joined with a space.
                        tbDueTime.Text = (dt.Rows[0]["DUEDATETIME"] == null ? string.Empty : ((DateTime)dt.Rows[0]["DUEDATETIME"]).ToString()) + " " + dt.Rows[0]["DUEREASONSHORTDESCRIPTION"].ToString();
                        // Both check boxes are true only for the exact text "Y".
                        cbLiftGate.IsChecked = (dt.Rows[0]["ISLIFTNEEDED"].ToString() == "Y" ? true : false);
                        cbHazmat.IsChecked = (dt.Rows[0]["ISHAZMATALLOWED"].ToString() == "Y" ? true : false);
                        // A hazmat bill gets a red border around the bill number.
                        if (cbHazmat.IsChecked == true)
                        {
                            this.border_proNum.BorderBrush = Brushes.Red;
                        }

                        tbPieces.Text = dt.Rows[0]["PIECESQUANTITY"].ToString();
                        tbUnit.Text = dt.Rows[0]["UNITQUANTITY"].ToString();
                        // N0 formats with group separators and no decimals in the current culture,
                        // so 12345.6 shows as "12,346" under en-US.
                        tbWt.Text = dt.Rows[0]["WEIGHT"] != null ? string.Format("{0:N0}", dt.Rows[0]["WEIGHT"]) : string.Empty;
                        // Stores the word, not the letter. Page_Loaded and MaskBillNo compare
                        // against "Pending" and "Closed".
                        strBillStatus = GetBillStatus(dt.Rows[0]["BILLSTATUS"].ToString());
                        strBillCurrentId = dt.Rows[0]["CURRENTID"].ToString();
                        // Parsed from text after trimming. Every loader's guard depends on this
                        // value being non-zero.
                        BillID = (dt.Rows[0]["BILLHEADERID"] != null ? Convert.ToInt32(dt.Rows[0]["BILLHEADERID"].ToString().Trim()) : 0);
                        // Kept for the transfer dialog, which receives it as the current facility.
                        strCurrentFacility = dt.Rows[0]["CURRENTFACILITYDISPLAYNAME"].ToString();
                        tbAptDate.Text = Convert.ToDateTime(dt.Rows[0]["DELIVERYAPTDATETIME"]).ToString("MM/dd/yyyy HH:mm").ToString() + " " + dt.Rows[0]["DELIVERYAPTREASON"].ToString();
                        // The appointment is formatted as MM/dd/yyyy HH:mm, and its first ten
                        // characters are compared against placeholder dates. DateTime.MinValue
                        // renders as 01/01/0001, and those placeholders blank the field.
                        if (tbAptDate.Text.Substring(0, 10) == "01/01/0001" || tbAptDate.Text.Substring(0, 10) == "00/00/0000" || tbAptDate.Text.Substring(0, 10) == "12/31/9999")
                            tbAptDate.Text = string.Empty;
                        // ToShortDateString of DateTime.MinValue gives "1/1/0001" in en-US, which
                        // Replace removes, leaving only the status code after a space.
                        tbDelivery.Text = (dt.Rows[0]["DELIVERYDATE"] == null ? string.Empty : ((DateTime)dt.Rows[0]["DELIVERYDATE"]).ToShortDateString().Replace("1/1/0001", "") + " " + dt.Rows[0]["LTLDELIVERYSTATUSCODE"].ToString().Trim());
                        tbBringback.Text = (dt.Rows[0]["BRINGBACKDATE"] == null ? string.Empty : ((DateTime)dt.Rows[0]["BRINGBACKDATE"]).ToShortDateString().Replace("1/1/0001", "") + " " + dt.Rows[0]["LTLBRINGBACKCODE"].ToString().Trim());
                    }
                    else
                    {
                        // FMA0003, FMA9999 and FMA9997 show their ErrorCodes text. FMA0007 empties
                        // the header fields but leaves BillID as it was.
                        if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                        {
                            // An unknown number clears BillID and returns early, so the callers'
                            // BillID checks do not act on the last bill.
                            BillID = 0;
                            lblErrorMsg.Content = "Bill Number Not Found.";
                            return;
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            tbOrigin.Text = string.Empty;
                            tbOriginAddr.Text = string.Empty;
                            tbDestination.Text = string.Empty;
                            tbDestinationAddr.Text = string.Empty;
                            tbDueTime.Text = string.Empty;
                            cbLiftGate.IsChecked = false;
                            cbHazmat.IsChecked = false;
                            tbPieces.Text = string.Empty;
                            tbUnit.Text = string.Empty;
                            tbWt.Text = string.Empty;
                            tbAptDate.Text = string.Empty;
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                        }
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                }
                catch (Exception ex)
                {
                    strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:DisplayBillHeader Errormessage: " + ex.Message;
                    MsgBox(strMSGERROR, "MobileSupervisor", false);
                }
            }
        }

        private string GetBillStatus(string status)
        {
            // Maps the five one-letter status codes to words. Any other input returns an empty
            // string, which matches neither "Pending" nor "Closed", so neither status-dependent
            // button appears.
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
            return string.Empty;
        }

        private void ResetpageIndex()
        {
            // Same reset as a tab change. Actions call it before reloading so the reloaded grid
            // starts on page 1.
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
        }

        #endregion Call functions

        #endregion

        private void btn_code_bill_Click(object sender, RoutedEventArgs e)
        {
            // Only checks that the box is non-empty; BillID must still come from a loaded header.
            if (txtBillNo.Text != "")
            {
                string strMSGERROR = string.Empty;
                // Passing true for both flags shows the cancel button and relabels the buttons YES
                // and NO. Only YES continues.
                if (MsgBox("Are you sure you want to Code the Bill?", "MobileSupervisor", true, true) == true)
                {
                    try
                    {
                        string strErrorFlag = string.Empty;
                        // FacilityID is converted to int for the call; "OND" is passed as given.
                        DataTable dt = billPresenter.CodeBills(ref strErrorFlag, Convert.ToInt32(objLoginType.FacilityID), BillID, "OND");
                        if (strErrorFlag == "N")
                        {
                            // On success paging is reset and the drops grid is reloaded, whichever
                            // tab is showing.
                            ResetpageIndex();
                            BindDropAssignData();
                        }
                        else
                        {
                            if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                            {
                            }
                            else
                            {
                                MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                            }
                        }
                    }
                    catch (DataLayerCustomException ex)
                    {
                        if (ex.Errormessage.Contains("communication error"))
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
                        }
                        else
                        {
                            MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                        }
                    }
                    catch (ServiceLayerCustomException ex)
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                    catch (Exception ex)
                    {
                        strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindFlagsData Errormessage: " + ex.Message;
                        MsgBox(strMSGERROR, "MobileSupervisor", false);
                    }
                }
            }
            else
                MsgBox("Please enter a pro number", "MobileSupervisor", false);
        }

        private void txtBillNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips changes made before the page is loaded, such as the constructor's BillNo
            // assignment, so no lookups run during construction.
            if (this.IsLoaded)
            {
                // The transfer button appears only for the dashed eleven-character form.
                if (txtBillNo.Text.Trim().Length <= 10)
                {
                    Transfer_btn.Visibility = Visibility.Hidden;
                }
                else
                {
                    Transfer_btn.Visibility = Visibility.Visible;
                }

                // MaskBillNo can write txtBillNo.Text itself, which re-enters this handler. Typing
                // "1234567890" becomes "123-4567890", and the second pass loads the bill.
                MaskBillNo();
            }
        }

        private void ClearData()
        {
            // Empties every grid, the header fields, the manifest and the error label. BillID and
            // the paging values are left unchanged.
            dgvLocation.ItemsSource = null;
            dgvDropAssign.ItemsSource = null;
            dgvFlags.ItemsSource = null;
            dgvLanes.ItemsSource = null;
            dgvLocation.ItemsSource = null;
            dgvMoves.ItemsSource = null;
            dgvCommodity.ItemsSource = null;
            tbOrigin.Text = string.Empty;
            tbOriginAddr.Text = string.Empty;
            tbDestination.Text = string.Empty;
            tbDestinationAddr.Text = string.Empty;
            tbDueTime.Text = string.Empty;
            cbLiftGate.IsChecked = false;
            cbHazmat.IsChecked = false;
            tbPieces.Text = string.Empty;
            tbUnit.Text = string.Empty;
            tbWt.Text = string.Empty;
            lblErrorMsg.Content = string.Empty;

            tbManifest.Text = string.Empty;
            tblocation.Text = string.Empty;
            tbTrailer.Text = string.Empty;
        }

        private void MaskBillNo()
        {
            // Ten characters without a dash: keep them as UnMaskBillNo and insert a dash after the
            // third. The resulting TextChanged then takes the eleven-character branch below.
            if (!string.IsNullOrEmpty(txtBillNo.Text) && txtBillNo.Text.Trim().Length == 10 && !txtBillNo.Text.Contains('-'))
            {
                UnMaskBillNo = txtBillNo.Text.Trim();
                txtBillNo.Text = UnMaskBillNo.Substring(0, 3) + "-" + UnMaskBillNo.Substring(3);
            }
            else if (!string.IsNullOrEmpty(txtBillNo.Text) && txtBillNo.Text.Trim().Length < 10)
            {
                UnMaskBillNo = string.Empty;
                ClearData();
            }
            else if (!string.IsNullOrEmpty(txtBillNo.Text) && txtBillNo.Text.Trim().Length <= 10 && txtBillNo.Text.Contains('-'))
            {
                UnMaskBillNo = string.Empty;
                ClearData();
            }
            else if (!string.IsNullOrEmpty(txtBillNo.Text) && txtBillNo.Text.Trim().Length == 11 && txtBillNo.Text.Contains('-'))
            {
                keyPad.Close();
                UnMaskBillNo = txtBillNo.Text.Trim().Replace("-", "");

                if (Lock_btn.Visibility == Visibility.Hidden)
                    Lock_btn.Visibility = Visibility.Visible;

                DisplayBillHeader();
                // Unlike Page_Loaded, this path also hides the revive, code and reopen buttons
                // when the new bill does not qualify, so buttons from the previous bill do not
                // remain.
                if (BillID > 0)
                {
                    BindFlagsData();
                    BindLocationData();
                    GetBillCurrentManifest();

                    if (IsValidReviveBill())
                        Revive_btn.Visibility = Visibility.Visible;
                    else
                        Revive_btn.Visibility = Visibility.Hidden;

                    if (strBillStatus == "Pending")
                    {
                        if (strBillCurrentId == objLoginType.FacilityID.ToString())
                            btn_code_bill.Visibility = Visibility.Visible;
                        else
                            btn_code_bill.Visibility = Visibility.Hidden;
                    }
                    else
                        btn_code_bill.Visibility = Visibility.Hidden;

                    if (strBillStatus == "Closed")
                    {
                        if (strBillCurrentId == objLoginType.FacilityID.ToString())
                            Reopen_btn.Visibility = Visibility.Visible;
                        else
                            Reopen_btn.Visibility = Visibility.Hidden;
                    }
                    else
                        Reopen_btn.Visibility = Visibility.Hidden;
                }
                // Selecting tab 0 raises tcBill_SelectionChanged when the index actually changes,
                // which resets paging and reloads the location grid.
                tcBill.SelectedIndex = 0;
            }
            else
            {
                // Empty text, more than eleven characters, or eleven without a dash all clear the
                // page without a lookup.
                ClearData();
            }
        }

        #region NumericPad_Methods
        /// <summary>
        /// True while UpdateFloorText is attached to the keypad's UpdateSealText. It keeps repeated
        /// clicks from attaching the handler twice; UpdateFloorText sets it back to false when it
        /// detaches.
        /// </summary>
        private bool flag = false;

        private void bdrKeyPad_Click(object sender, RoutedEventArgs e)
        {
            if (!flag)
            {
                keyPad.UpdateSealText += UpdateFloorText;
                flag = true;
            }
            // The keypad is modal, so this click returns only after the keypad closes.
            keyPad.ShowDialog();
        }
        #endregion NumericPad_Methods

        private void Lock_btn_Click(object sender, RoutedEventArgs e)
        {
            if (txtBillNo.Text != "")
            {
                // Passes the displayed, dashed number. Navigation happens only when the page is
                // hosted in a navigation container.
                DockSupervisor.View.frmLockBillsConfirmation frmbills = new DockSupervisor.View.frmLockBillsConfirmation(txtBillNo.Text);
                if (this.NavigationService != null)
                    this.NavigationService.Navigate(frmbills);
            }
            else
                MsgBox("Please enter a pro number", "MobileSupervisor", false);
        }

        private void Lock_btn1_Click(object sender, RoutedEventArgs e)
        {
            // Opens the stack definition page for the number in the box, through the page's own
            // navigation service.
            frmStackDefinition frmstacks = new frmStackDefinition(txtBillNo.Text);
            NavigationService nav = NavigationService.GetNavigationService(this);
            nav.Navigate(frmstacks);
        }

        private void Revive_Click(object sender, RoutedEventArgs e)
        {
            bool result;
            // The prompt depends on what IsValidReviveBill found: FMA0181 gets the delivery-date
            // warning.
            if (IsErrorFMA0181 == false)
            {
                result = MsgBox("Are you sure you want to Revive the Bill?", "MobileSupervisor", true, true);
            }
            else
            {
                result = MsgBox("Bill has Delivery Date. Are you sure you want to Revive the Bill?", "MobileSupervisor", true, true);
            }

            string strMSGERROR = string.Empty;
            if (result == true)
            {
                try
                {
                    string strErrorFlag = string.Empty;
                    DataTable dt;

                    // The flag set by IsValidReviveBill is turned into "Y" or "N" for the call.
                    if (IsErrorFMA0181 == false)
                        dt = billPresenter.ReviveBill(out strErrorFlag, BillID, "N");
                    else
                        dt = billPresenter.ReviveBill(out strErrorFlag, BillID, "Y");

                    if (strErrorFlag == "N")
                    {
                        // After a revive, paging is reset, the header is reloaded so the status
                        // fields are current, the location grid is reloaded, and the code button
                        // is hidden.
                        ResetpageIndex();
                        DisplayBillHeader();
                        BindLocationData();
                        btn_code_bill.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0117")
                        {
                            MsgBox(dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0173")
                        {
                            MsgBox(dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                        }
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                }
                catch (Exception ex)
                {
                    strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindFlagsData Errormessage: " + ex.Message;
                    MsgBox(strMSGERROR, "MobileSupervisor", false);
                }
            }
        }

        private void Reopen_btn_Click(object sender, RoutedEventArgs e)
        { 
            string strMSGERROR = string.Empty;
            // Confirmed with YES or NO, as when coding a bill.
            if (MsgBox("Are you sure you want to Reopen the Bill?", "MobileSupervisor", true, true) == true)
            {
                try
                {
                    string strErrorFlag = string.Empty;
                    // Reopens by BillID. On success the header and location grid are reloaded and
                    // the reopen button is hidden.
                    DataTable dt = billPresenter.ReopenBill(out strErrorFlag, BillID);
                    if (strErrorFlag == "N")
                    {
                        ResetpageIndex();
                        DisplayBillHeader();
                        BindLocationData();
                        Reopen_btn.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                        }
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                }
                catch (Exception ex)
                {
                    strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:Reopen_btn_Click Errormessage: " + ex.Message;
                    MsgBox(strMSGERROR, "MobileSupervisor", false);
                }
            }
        }

        private void Transfer_btn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the dialog only when the presenter's TransferBill call with "Y" returns the
            // flag "N".
            if (IsValidTransferBill())
            {
                NavigationWindow dialog = new NavigationWindow();
                // The transfer page receives the bill number, BillID, current facility and the
                // manifest, location and trailer text shown on this page.
                this.frmTransferBill = new MobileSupervisor.View.frmTransferBill(txtBillNo.Text.ToString(), BillID, strCurrentFacility, tbManifest.Text, tblocation.Text, tbTrailer.Text);
                dialog.NavigationService.Navigate(this.frmTransferBill);
                dialog.WindowState = System.Windows.WindowState.Normal;
                dialog.WindowStyle = System.Windows.WindowStyle.None;
                dialog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                dialog.ResizeMode = System.Windows.ResizeMode.NoResize;
                dialog.AllowsTransparency = false;
                dialog.BorderBrush = System.Windows.Media.Brushes.Black;
                dialog.BorderThickness = new System.Windows.Thickness(3);
                dialog.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Beige);
                // A fixed 750 by 600 borderless window, centered and not resizable.
                dialog.Height = 600;
                dialog.Width = 750;
                // Blocks until the dialog closes.
                dialog.ShowDialog();
                // Runs after ShowDialog returns, so the header, manifest and location grid show
                // the state the dialog left.
                Refresh();
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void Refresh()
        {
            // Paging is reset before reloading. The header loads before the manifest and locations
            // because it sets the BillID their guards check.
            ResetpageIndex();
            DisplayBillHeader();
            GetBillCurrentManifest();
            BindLocationData();
        }

        private void Unlock_btn_Click(object sender, RoutedEventArgs e)
        {
            string strMSGERROR = string.Empty;
            if (txtBillNo.Text != "")
            {
                // Shows the cancel button but keeps the default button labels. Only a true result
                // unlocks.
                if (MsgBox("Press Ok to unlock selected bills", "Unlock Bills", true, false) == true)
                {
                    try
                    {
                        string strErrorFlag = string.Empty;
                        // Unlocks by the number with dashes removed from the box, not by BillID.
                        DataTable dt = billPresenter.UnlockBills(ref strErrorFlag, txtBillNo.Text.Replace("-", ""));

                        if (strErrorFlag == "N")
                        {
                            MsgBox("Bill Unlocked successfully", "MobileSupervisor", false);
                            // On success a confirmation is shown, paging is reset, and the drops
                            // grid, which carries the ISLOCKED column, is reloaded.
                            ResetpageIndex();
                            BindDropAssignData();
                        }
                        else
                        {
                            if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA0027")
                            {
                                MsgBox(dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                            }
                            else
                            {
                                MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);
                            }
                        }
                    }
                    catch (DataLayerCustomException ex)
                    {
                        if (ex.Errormessage.Contains("communication error"))
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
                        }
                        else
                        {
                            MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                        }
                    }
                    catch (ServiceLayerCustomException ex)
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                    catch (Exception ex)
                    {
                        strMSGERROR = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:MenuItem_Click Errormessage: " + ex.Message;
                        MsgBox(strMSGERROR, "MobileSupervisor", false);
                    }
                }
            }
            else
                MsgBox("Please enter a pro number", "MobileSupervisor", false);
        }
    }
}
