/*
 * Shows one manifest, found by a door, bay or trailer number typed into txtManifestNo, as a header
 * panel plus five tabbed grids for bills, flags, equipment, destinations and attracted bills, all
 * filled through ManifestPresenter and BillPresenter. Checking a radio button runs
 * LoadManifestData, which reads the definition action and then the header; the header sets
 * ManifestID and attdoordefinitionid, which every tab query passes on. Tab changes and the
 * Prev/Next buttons go through UpdateStatusAndBind, which picks a binder by tab index. All tabs
 * share one set of paging fields (PageIndex, startIndex, TotalRecords, PageSize 4), and these are
 * reset on each new search, filter or tab. The three filter buttons set strLoadFilter, which both
 * the bill query and the header totals read. Every failure ends in a MsgBox popup instead of
 * propagating.
 */
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.DataServices;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.CommonShared;
using System;
using System.Data;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using ZaltatecIT.ExceptionHelper;
using MobileSupervisor.View.Controls;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmManifestDetails.xaml
    /// </summary>
    public partial class frmManifestDetails : Page, IBillView, IManifestView
    {
        /// <summary>
        /// Created with this page as its view; serves the attracted-bills query and the
        /// bill-current-manifest query.
        /// </summary>
        BillPresenter billPresenter;
        ManifestPresenter manifestPresenter;
        private LoginType _logintype;


        /// <summary>
        /// Lazily creates an empty LoginType when nothing has been assigned, so reading it never
        /// returns null.
        /// </summary>
        public LoginType objLoginType
        {
            get { return _logintype ?? (_logintype = new LoginType()); }
            set { _logintype = value; }
        }

        #region Properties

        /// <summary>
        /// Total row counts reported by the service for each tab; the matching table builder copies
        /// one into TotalRecords before slicing.
        /// </summary>
        private int manifestrecCount { get; set; }
        private int flagsrecCount { get; set; }
        private int equipmentrecount { get; set; }
        private int destinationlobrecCount { get; set; }
        private int attractedrecCount { get; set; }
        /// <summary>
        /// One-based number of the page shown on the current tab; startIndex is the zero-based
        /// offset of its first row and TotalRecords is the current tab's total. All three are
        /// shared by every tab and reset to 1, 0 and 0 on each tab change.
        /// </summary>
        private int PageIndex { get; set; }
        private int TotalRecords { get; set; }
        private int startIndex { get; set; }

        /// <summary>
        /// Rows per page; used both as the page size requested from the service and as the local
        /// slice size.
        /// </summary>
        const int PageSize = 4;

        /// <summary>
        /// GetBillCurrentManifest queries only while this is nonzero.
        /// </summary>
        private int BillID { get; set; }
        private DataTable dtLocation { get; set; }

        private DataTable dtAttract { get; set; }

        private DataTable dtDrops { get; set; }

        private DataTable dtEquip { get; set; }

        private DataTable dtFlags { get; set; }

        /// <summary>
        /// Bill number without the dash, set by MaskBillNo; GetBillCurrentManifest requires it to
        /// be exactly 10 characters.
        /// </summary>
        private string UnMaskBillNo { get; set; }

        private string strBillStatus { get; set; }

        private string strBillCurrentId { get; set; }

        /// <summary>
        /// DEFINITIONACTION from the header search; chooses the filter button labels and how
        /// button1–button3 map to strLoadFilter.
        /// </summary>
        private string strdefinitionaction { get; set; }
        /// <summary>
        /// One of "*", "L" or a single space; passed to the bill and flag queries and decides which
        /// totals DisplayManifestHeader writes.
        /// </summary>
        private string strLoadFilter { get; set; }

        private int PageIndexEquip { get; set; }
        private int startIndexEquip { get; set; }
        private int TotalRecordsEquip { get; set; }

        private int PageIndexFlags { get; set; }
        private int startIndexFlags { get; set; }
        private int TotalRecordsFlags { get; set; }


        /// <summary>
        /// Zero means no manifest is loaded, and tcBill_SelectionChanged then binds nothing;
        /// otherwise it holds the ID column of the last successful header search.
        /// </summary>
        private int ManifestID { get; set; }

        private bool TrailerFlag { get; set; }

        /// <summary>
        /// "D", "B" or "T" from the radio buttons; kept so that the filter buttons can rerun the
        /// header search with the same type.
        /// </summary>
        private string SearchType { get; set; }

        /// <summary>
        /// The typed number, left-padded with zeros to the width required by the search type.
        /// </summary>
        private string SearchCode { get; set; }

        private DataTable dtManifest { get; set; }

        private DataTable dtHeader { get; set; }

        private DataTable dtManifestDestination { get; set; }

        /// <summary>
        /// Starts with the constructor argument and is overwritten by the header's
        /// ATDOORDEFINITIONID; the attracted-bills query passes it on.
        /// </summary>
        private int attdoordefinitionid { get; set; }
        #endregion

        /// <summary>
        /// Write-only; assigning it puts the value straight into the search box without running a
        /// search.
        /// </summary>
        public string ManifestNumber
        {
            set
            {
                txtManifestNo.Text = value;
            }
        }
        /// <summary>
        /// Location number and one-letter sub-location code given to the constructor.
        /// </summary>
        string strLocationnumber, strsublocshortdesc;

        public frmManifestDetails(String locationnumber, String sublocshortdesc, int intAtdoordefinitionid)
        {

            InitializeComponent();

            // The yellow foreground marks button1 as the selected filter; the other two stay light
            // gray.
            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;

            dtManifest = null;
            attdoordefinitionid = intAtdoordefinitionid;
            strLocationnumber = locationnumber;
            strsublocshortdesc = sublocshortdesc;
            txtManifestNo.Text = strLocationnumber;
            txtManifestNo.IsEnabled = true;

            // The presenters receive this page as their view, so they are created only after
            // InitializeComponent has built the controls.
            billPresenter = new BillPresenter(this);
            manifestPresenter = new ManifestPresenter(this);
            // If the stored application property is null, the objLoginType getter later returns a
            // new empty LoginType.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];


            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            brdPaging.Visibility = Visibility.Hidden;
            BillID = 0;
            SearchCode = string.Empty;

            // The Unlock button is offered only while the search box holds text.
            if (txtManifestNo.Text.ToString() == string.Empty)
            {
                Unlock_btn.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                Unlock_btn.Visibility = System.Windows.Visibility.Visible;
            }

            // Besides repeating the index reset above, ResetPaging sets both page labels to "1".
            ResetPaging();
            ManifestID = 0;

            strLoadFilter = "*";

            // The auto-property starts out null, so it is set to empty to keep the Length check in
            // GetBillCurrentManifest from throwing.
            if (UnMaskBillNo == null)
            {
                UnMaskBillNo = string.Empty;
            }

            // Checking a radio button raises its Checked event. Any code other than "D", "B" or
            // "T" checks nothing, and the prefilled number then waits for the user.
            if (locationnumber != string.Empty)
            {
                if (sublocshortdesc == "D")
                {
                    rbDoor.IsChecked = true;
                }
                else if (sublocshortdesc == "B")
                {
                    rbBay.IsChecked = true;
                }
                else if (sublocshortdesc == "T")
                {
                    rbTLR.IsChecked = true;
                }
            }

            // The header panel's button click is routed to back navigation.
            headerFreightBillPnl.OnButtonClick += headerFreightBillPnl_OnButtonClick;
        }

        private void headerFreightBillPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            // GoBack is called only when the navigation journal has an earlier page, so there is
            // nothing to throw on a first page.
            if (this.NavigationService.CanGoBack)
                this.NavigationService.GoBack();
        }

        #region Row Loading
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Gets the DataRowView behind the row being loaded; nothing on the row is changed.
            DataRowView row = e.Row.Item as DataRowView;

            if (row != null)
            {
                var dataRow = row.Row;
            }
        }
        #endregion


        private void tcBill_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from selectors nested inside the tabs, such as the data
            // grids, so events not raised by the TabControl itself are ignored here.
            if (e.OriginalSource != sender)
            {
                return;
            }
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;

            // With no manifest loaded there is nothing to query. LoadManifestData sets
            // SelectedIndex to 0 after the header search, which arrives here and binds the bill
            // tab.
            if (ManifestID != 0)
            {
                int seletedIndex = (sender as TabControl).SelectedIndex;
                UpdateStatusAndBind(seletedIndex);
            }
        }

        #region Paging
        /// <summary>
        /// Paging - Previous Button Clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            string strDescription = string.Empty;
            try
            {
                // Steps back one page. For example, startIndex 8 becomes 4; startIndex 4 is not
                // greater than 4 and becomes 0.
                PageIndex = PageIndex - 1;
                if (startIndex > PageSize)
                {
                    startIndex = startIndex - PageSize;
                }
                else
                {
                    startIndex = 0;
                }
                // Rebinds the current tab; its binder requests rows from startIndex + 1.
                UpdateStatusAndBind(tcBill.SelectedIndex);
            }
            catch (DataLayerCustomException clex)
            {
                // Data-layer errors whose text contains "communication error" show the network
                // message; any other error shows its own text. The same handling is repeated in
                // the other service calls below.
                if (clex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(clex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ServiceLayerCustomException slfex)
            {
                MsgBox(slfex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions show the view, class and method names with the exception
                // message.
                strDescription = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrev_Click Errormessage: " + ex.Message;
                MsgBox(strDescription, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Paging - Next Button Clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string strDescription = string.Empty;
            try
            {
                // Steps forward one page. With TotalRecords 10, startIndex 4 becomes 8 because 8 <
                // 10; from 8, 12 is not below 10, so the offset becomes (10 / 4) * 4 = 8 by
                // integer division.
                PageIndex = PageIndex + 1;

                if ((startIndex + PageSize) < TotalRecords)
                {
                    startIndex = startIndex + PageSize;
                }
                else
                {
                    startIndex = (TotalRecords / PageSize) * PageSize;
                }
                UpdateStatusAndBind(tcBill.SelectedIndex);
            }
            catch (DataLayerCustomException clex)
            {
                if (clex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(clex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ServiceLayerCustomException slfex)
            {
                MsgBox(slfex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                strDescription = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNext_Click Errormessage: " + ex.Message;
                MsgBox(strDescription, "MobileSupervisor", false, false);
            }
        }
        #endregion

        #region Keypad event
        private void bdrKeyPad_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            NumericKeyPad formNumericKeyPad = new NumericKeyPad();
            // The keypad hands its entered text back through the UpdateSealText delegate.
            // ShowDialog blocks until the keypad closes.
            formNumericKeyPad.UpdateSealText += new NumericKeyPad.DelUpdateSealText(UpdateFloorText);
            //Create an instance to the Numeric Key pad window and passed the reference of the current instance
            formNumericKeyPad.ShowDialog();
        }

        private void UpdateFloorText(string text)
        {
            // Only replaces the search text; the search runs when a radio button is checked.
            txtManifestNo.Text = text;
        }
        #endregion

        #region PageMethod

        private void UpdateStatusAndBind(int tabIndex)
        {
            // Paging is hidden first, and each binder shows it again only on success, so a failed
            // or empty load leaves paging hidden.
            brdPaging.Visibility = Visibility.Hidden;

            // Tab indexes 0 to 4 select the bill, flag, equipment, destination and attracted
            // binders; any other index, such as -1, binds nothing.
            switch (tabIndex)
            {
                case 0: BindProNumberData();
                    break;
                case 1: BindFlagData();
                    break;
                case 2: BindEquipmentData();
                    break;
                case 3: BindManifestDestinationData();
                    break;
                case 4: BindAttractData();
                    break;
            }
        }

        private DataTable GetAttractDataTable()
        {


            // The builder tables declare only the columns the grid shows. ImportRow copies values
            // by column name, so any other source columns are dropped.
            DataTable dtb = new DataTable();
            dtb.Columns.Add("BILLID");
            dtb.Columns.Add("BILLNUMBER");
            dtb.Columns.Add("DESTINATIONFACILITYDISPLAYNAME");
            dtb.Columns.Add("LOCATIONDISPLAY");
            dtb.Columns.Add("FLAGDISPLAY");
            dtb.Columns.Add("BILLSTATUS");
            dtb.Columns.Add("UNITQUANTITY");
            dtb.Columns.Add("TOTALHUSLOADED");
            dtb.Columns.Add("TOTALPIECESLOADED");
            dtb.Columns.Add("TOTALWEIGHTLOADED");
            dtb.Columns.Add("TOTALHUSPENDING");
            dtb.Columns.Add("ISLEAVEONBOARD");
            dtb.Columns.Add("ISLOCKED");
            dtb.Columns.Add("NA");
            dtb.Columns.Add("RBTEXT");
            dtb.Columns.Add("UNIT");
            dtb.Columns.Add("LOCALMANIFESTSTATUSCODE");

            // The total comes from the service's totalRecords, not from the page-sized table.
            TotalRecords = attractedrecCount;

            int recordCountLimit = 0;
            // The service returns only the current page, so the loop reads from row 0 and this
            // value is the number of rows on the page. Example: TotalRecords 10, PageIndex 3,
            // startIndex 8; 8 + 4 is not below 10, so the limit is 10 - 2 * 4 = 2.
            if ((startIndex + PageSize) < TotalRecords)
            {
                recordCountLimit = PageSize;
            }
            else
            {
                recordCountLimit = TotalRecords - ((PageIndex - 1) * PageSize);
            }


            int rowCount = 0;

            for (int index = 0; index < recordCountLimit; index++)
            {
                // The source row is edited in place: "Y" becomes the text "True", and any other
                // value becomes "False".
                if (dtAttract.Rows[index]["ISLOCKED"].ToString() == "Y")
                { dtAttract.Rows[index]["ISLOCKED"] = "True"; }
                else
                { dtAttract.Rows[index]["ISLOCKED"] = "False"; }

                // Adds a dash after the third character, for example "1234567890" becomes
                // "123-4567890". A trimmed value shorter than three characters makes Substring
                // throw, which reaches the catch in BindAttractData.
                dtAttract.Rows[index]["BILLNUMBER"] = dtAttract.Rows[index]["BILLNUMBER"] != null ? dtAttract.Rows[index]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dtAttract.Rows[index]["BILLNUMBER"].ToString().Trim().Substring(3) : string.Empty;
                dtb.ImportRow(dtAttract.Rows[index]);
                rowCount++;
            }

            return dtb;
        }


        /// <summary>
        /// Bind Attracted dl to the Grid
        /// </summary>
        private void BindAttractData()
        {
            string strDescription = string.Empty;
            try
            {
                string strStatus = string.Empty;
                int totalRecords = 0;
                // Requests one page starting at the one-based row startIndex + 1, PageSize rows,
                // ordered by ID ascending, for the current attdoordefinitionid; the total row
                // count comes back through totalRecords.
                dtAttract = billPresenter.getBillsAttractedByDefinition(ref strStatus, startIndex + 1, PageSize, "ID", "ASC", ref totalRecords, attdoordefinitionid, 1);

                // Success means a non-null table with status "N". On failure the first row's CODE
                // column selects the message, and "FMA0007" silently empties the grid.
                if ((dtAttract != null) && strStatus == "N")
                {
                    attractedrecCount = totalRecords;
                    dgAttract.ItemsSource = GetAttractDataTable().DefaultView;
                    brdPaging.Visibility = Visibility.Visible;
                    // Given the page size, page and total, SetPagination sets the Next/Prev
                    // buttons and the page labels.
                    MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrev, lblOn, lblTotalPg);
                }
                else if (dtAttract.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtAttract.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtAttract.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    //None to display
                    dgAttract.ItemsSource = null;
                }
                else
                {
                    // Unrecognised codes show the row's HELPMESSAGE after a fixed prefix.
                    MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtAttract.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (DataLayerCustomException clex)
            {
                if (clex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(clex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ServiceLayerCustomException slfex)
            {
                MsgBox(slfex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                strDescription = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindAttractData Errormessage: " + ex.Message;
                MsgBox(strDescription, "MobileSupervisor", false, false);
            }
        }

        private DataTable GetFlagsDataTable()
        {

            DataTable dtb = new DataTable();
            dtb.Columns.Add("FLGCDESHORTDESCRIPTION");
            dtb.Columns.Add("FLAGCOUNT");

            // Flags arrive as one complete list rather than one page, so this builder slices by
            // the absolute startIndex instead of starting at row 0.
            TotalRecords = dtFlags.Rows.Count;

            int recordCountLimit = 0;
            // The limit is an end index here. Example: 6 flags with startIndex 4; 8 is not below
            // 6, so rows 4 and 5 are copied.
            if ((startIndex + PageSize) < TotalRecords)
            {
                recordCountLimit = (startIndex + PageSize);
            }
            else
            {
                recordCountLimit = TotalRecords;
            }

            for (int index = startIndex; index < recordCountLimit; index++)
            {
                dtb.ImportRow(dtFlags.Rows[index]);
            }

            return dtb;
        }


        private void GetBillCurrentManifest()
        {
            // Runs only when the search box has text, the unmasked bill number is exactly 10
            // characters and BillID is nonzero; otherwise nothing happens.
            if (((!string.IsNullOrEmpty(txtManifestNo.Text))) && UnMaskBillNo.Length == 10 && BillID != 0)
            {
                string strDescription = string.Empty;

                try
                {
                    string strStatus = string.Empty;
                    int locationId = -1;
                    string currentSupervisorCompanyCode = string.Empty;
                    string currentSupervisorStaffID = string.Empty;
                    string currentSupervisorBadgeNumber = string.Empty;

                    // The result replaces dtHeader, the same table the header search fills. The
                    // location and supervisor values returned by reference stay in locals.
                    dtHeader = billPresenter.GetBillCurrentManifest(ref strStatus, BillID, ref locationId, ref currentSupervisorCompanyCode, ref currentSupervisorStaffID, ref currentSupervisorBadgeNumber);

                    if (strStatus != "N")
                    {
                        // Any status other than "N" shows the first row's HELPMESSAGE.
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtHeader.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (DataLayerCustomException clex)
                {
                    if (clex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(clex.Errormessage.ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (ServiceLayerCustomException slfex)
                {
                    MsgBox(slfex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    strDescription = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetBillCurrentManifest Errormessage: " + ex.Message;
                    MsgBox(strDescription, "MobileSupervisor", false, false);
                }
            }
        }

        /// <summary>
        /// Maps the one-letter codes P, A, I, H and C to words; any other value, including null,
        /// gives an empty string.
        /// </summary>
        private string GetBillStatus(string status)
        {
            if (status == "P")
            {
                return "Pending";
            }

            if (status == "A")
            {
                return "Active";
            }

            if (status == "I")
            {
                return "Inactive";
            }

            if (status == "H")
            {
                return "Held";
            }

            if (status == "C")
            {
                return "Closed";
            }

            return string.Empty;
        }



        private void txtManifestNo_TextChanged(object sender, TextChangedEventArgs e)
        {

        }



        private void hlnkFrightBill_Click(object sender, RoutedEventArgs e)
        {
            // The hyperlink's NavigateUri carries the bill number, which is trimmed and passed to
            // the freight bill page.
            var navi = e.OriginalSource as System.Windows.Documents.Hyperlink;
            if (navi != null && navi.NavigateUri != null)
            {
                string strProNumber = string.Empty;
                strProNumber = navi.NavigateUri.ToString().Trim();
                if (strProNumber != string.Empty)
                {
                    frmFreightBill objFreightBill = new frmFreightBill(strProNumber);
                    this.NavigationService.Navigate(objFreightBill);
                }

            }
        }

        #region Mask Methods

        private void MaskBillNo()
        {
            // Text of exactly 10 trimmed characters with no dash is stored unmasked and shown as
            // "123-4567890". Shorter text clears UnMaskBillNo; longer or already dashed text
            // leaves both unchanged.
            if ((!string.IsNullOrEmpty(txtManifestNo.Text)) && txtManifestNo.Text.Trim().Length == 10 && !txtManifestNo.Text.Contains('-'))
            {
                UnMaskBillNo = txtManifestNo.Text.Trim();
                txtManifestNo.Text = UnMaskBillNo.Substring(0, 3) + "-" + UnMaskBillNo.Substring(3);
            }
            else if ((!string.IsNullOrEmpty(txtManifestNo.Text)) && txtManifestNo.Text.Trim().Length < 10)
            {
                UnMaskBillNo = string.Empty;
            }
        }



        #endregion

        private void bdrKeyPad_Click(object sender, RoutedEventArgs e)
        {
            // Same keypad flow as bdrKeyPad_MouseLeftButtonUp.
            NumericKeyPad formNumericKeyPad = new NumericKeyPad();
            formNumericKeyPad.UpdateSealText += new NumericKeyPad.DelUpdateSealText(UpdateFloorText);
            //Create an instance to the Numeric Key pad window and passed the reference of the current instance
            formNumericKeyPad.ShowDialog();
        }



        private void rbManifest_Checked(object sender, RoutedEventArgs e)
        {
            LoadManifestData();
        }

        private void LoadManifestData()
        {
            // Clearing first ensures a failed search cannot leave the header, grids or ManifestID
            // of the previous manifest on screen.
            ResetAll();
            if (txtManifestNo.Text.Trim() != string.Empty)
            {
                // Door and bay numbers are padded to 3 digits and trailer numbers to 6, so "7"
                // becomes "007" or "000007". The final branch is taken whenever neither door nor
                // bay is checked.
                if (rbDoor.IsChecked == true)
                {
                    SearchType = "D";
                    SearchCode = txtManifestNo.Text.Trim().PadLeft(3, '0');
                    // Unchecking lets the same radio button be checked again later, which raises
                    // Checked and reruns the search.
                    rbDoor.IsChecked = false;//Reset flags after process the data
                }
                else if (rbBay.IsChecked == true)
                {
                    rbBay.IsChecked = false;//Reset flags after process the data
                    SearchType = "B";
                    SearchCode = txtManifestNo.Text.Trim().PadLeft(3, '0');
                }
                else
                {
                    SearchType = "T";
                    SearchCode = txtManifestNo.Text.Trim().PadLeft(6, '0');
                    rbTLR.IsChecked = false;//Reset flags after process the data
                }

                // The definition action is read before the header so that the filter and button
                // labels are set before the header totals are written.
                GetDefinitionAction(SearchType);
                // "STRIP" uses filter "*", the labels Manifest/Unloaded/OnBoard and a hidden
                // Attracted tab. Any other action, including an empty one from a failed lookup,
                // uses "L", Active/All and a visible Attracted tab.
                if (strdefinitionaction == "STRIP")
                {
                    strLoadFilter = "*";
                    button1.Content = "Manifest";
                    button2.Content = "Unloaded";
                    button3.Content = "OnBoard";
                    Attracted.Visibility = Visibility.Hidden;
                }
                else
                {
                    strLoadFilter = "L";
                    button1.Content = "Manifest";
                    button2.Content = "Active";
                    button3.Content = "All";
                    Attracted.Visibility = Visibility.Visible;
                }

                ResetPaging();
                // Runs the same search again; this call writes the header fields and sets
                // ManifestID and attdoordefinitionid.
                DisplayManifestHeader(SearchType);
                // Radio handlers set SelectedIndex to -1 first, so this assignment is always a
                // change and tcBill_SelectionChanged binds the bill tab.
                tcBill.SelectedIndex = 0;
            }
            else
            {
                ResetAll();
            }
        }

        private void BindDestinationData()
        {
        }

        private void BindProNumberData()
        {
            // With an empty search box nothing is queried and the grid keeps its source.
            if (!string.IsNullOrEmpty(txtManifestNo.Text))
            {
                string strDescription = string.Empty;
                try
                {
                    string strStatus = string.Empty;
                    int totalRecords = 0;

                    // Requests one page of bills ordered by ID for the loaded manifest, using the
                    // current load filter; the total comes back through totalRecords.
                    dtManifest = manifestPresenter.GetManifestDetails(ref strStatus, startIndex + 1, PageSize, "ID", "ASC", ref totalRecords, ManifestID, strLoadFilter);
                    if ((dtManifest != null) && strStatus == "N")
                    {
                        manifestrecCount = totalRecords;
                        dgvProNo.ItemsSource = GetProNumberDataTable().DefaultView;
                        brdPaging.Visibility = Visibility.Visible;
                        MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrev, lblOn, lblTotalPg);
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        //None to display
                        dgvProNo.ItemsSource = null;
                        // When there is nothing to display, both page labels are blanked and both
                        // paging buttons are hidden along with the emptied grid.
                        lblOn.Text = "";
                        lblTotalPg.Text = "";
                        btnNext.Visibility = System.Windows.Visibility.Hidden;
                        btnPrev.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifest.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (DataLayerCustomException clex)
                {
                    if (clex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(clex.Errormessage, "DataLayerCustomException", false, false);
                    }
                }
                catch (ServiceLayerCustomException slfex)
                {
                    // Service-layer and unexpected errors in this binder append a Help Desk hint.
                    MsgBox(slfex.Errormessage + " Please contact Help Desk.", "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    strDescription = "ViewName: DOCKAutomation.View ClassType:" + this.GetType().Name + " MethodName:BindProNumberData Errormessage: " + ex.Message;
                    MsgBox(strDescription + " Please contact Help Desk.", "MobileSupervisor", false, false);
                }
            }
        }

        private void BindFlagData()
        {
            if (!string.IsNullOrEmpty(txtManifestNo.Text))
            {
                string strDescription = string.Empty;
                try
                {
                    string strStatus = string.Empty;

                    // Returns all flag rows for the manifest and filter at once, with no paging
                    // arguments; GetFlagsDataTable does the slicing.
                    dtFlags = manifestPresenter.getManifestFlagsDrop(ManifestID, strLoadFilter);

                    if ((dtFlags != null) && (dtFlags.Rows.Count > 0))
                    {
                        dgvFlags.ItemsSource = GetFlagsDataTable().DefaultView;
                        brdPaging.Visibility = Visibility.Visible;
                        MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrev, lblOn, lblTotalPg);
                    }
                    else
                    {
                        // An empty result drops the table but does not change the grid's source.
                        dtFlags = null;
                    }
                }
                catch (DataLayerCustomException clex)
                {
                    if (clex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(clex.Errormessage.ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (ServiceLayerCustomException slfex)
                {
                    MsgBox(slfex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    strDescription = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindFlagsData Errormessage: " + ex.Message;
                    MsgBox(strDescription, "MobileSupervisor", false, false);
                }
            }
        }


        private void BindEquipmentData()
        {
            if (!string.IsNullOrEmpty(txtManifestNo.Text))
            {
                string strDescription = string.Empty;
                try
                {
                    string strStatus = string.Empty;
                    int totalRecords = 0;
                    dtEquip = null; // a held table may be another manifest's or page's, and its count is lost: always ask
                    if (dtEquip == null)
                    {
                        // Requests one page sorted by MISCEQUIPSHORTDESC ascending; strStatus and
                        // totalRecords are filled by reference.
                        dtEquip = manifestPresenter.getManifestEquipments(ref strStatus, startIndex + 1, PageSize, "MISCEQUIPSHORTDESC", "ASC", ref totalRecords, ManifestID);
                    }
                    else
                    {
                        strStatus = "N";
                    }

                    if ((dtEquip != null) && strStatus == "N")
                    {
                        equipmentrecount = totalRecords;
                        dgvEquip.ItemsSource = GetEquipmentDataTable().DefaultView;
                        brdPaging.Visibility = Visibility.Visible;
                        MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrev, lblOn, lblTotalPg);
                    }
                    else
                    {
                        // On failure the first row's CODE column selects the message, with
                        // "FMA0007" shown silently; the table is then dropped, and the grid's
                        // source is not changed.
                        if (dtEquip.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtEquip.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtEquip.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            //None to display
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtEquip.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                        }
                        dtEquip = null;
                    }
                }
                catch (DataLayerCustomException clex)
                {
                    if (clex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(clex.Errormessage, "DataLayerCustomException", false, false);
                    }
                }
                catch (ServiceLayerCustomException slfex)
                {
                    MsgBox(slfex.Errormessage + " Please contact Help Desk.", "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    strDescription = "ViewName: DOCKAutomation.View ClassType:" + this.GetType().Name + " MethodName:BindEquipmentData Errormessage: " + ex.Message;
                    MsgBox(strDescription + " Please contact Help Desk.", "MobileSupervisor", false, false);
                }
            }
        }

        private void BindManifestDestinationData()
        {
            if (!string.IsNullOrEmpty(txtManifestNo.Text))
            {
                string strDescription = string.Empty;
                try
                {
                    string strStatus = string.Empty;
                    int totalRecords = 0;
                    // Requests one page of destinations ordered by ID; the last two arguments are
                    // passed as empty strings.
                    dtManifestDestination = manifestPresenter.GetManifestDetailsByDestination(ref strStatus, startIndex + 1, PageSize, "ID", "ASC", ref totalRecords, ManifestID, string.Empty, string.Empty);

                    if ((dtManifestDestination != null) && strStatus == "N")
                    {
                        destinationlobrecCount = totalRecords;
                        dgvManifestDestnation.ItemsSource = GetManifestDestinationDataTable().DefaultView;
                        brdPaging.Visibility = Visibility.Visible;
                        MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrev, lblOn, lblTotalPg);
                    }
                    else
                    {
                        // Failure handling matches the equipment tab: a message chosen by code,
                        // silence for "FMA0007", then the table is dropped.
                        if (dtManifestDestination.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtManifestDestination.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtManifestDestination.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            //None to display
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifestDestination.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                        }
                        dtManifestDestination = null;
                    }
                }
                catch (DataLayerCustomException clex)
                {
                    if (clex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(clex.Errormessage, "DataLayerCustomException", false, false);
                    }
                }
                catch (ServiceLayerCustomException slfex)
                {
                    MsgBox(slfex.Errormessage + " Please contact Help Desk.", "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    strDescription = "ViewName: DOCKAutomation.View ClassType:" + this.GetType().Name + " MethodName:BindManifestDestinationData Errormessage: " + ex.Message;
                    MsgBox(strDescription + " Please contact Help Desk.", "MobileSupervisor", false, false);
                }
            }
        }

        private void GetDefinitionAction(string searchType)
        {
            if (!string.IsNullOrEmpty(txtManifestNo.Text))
            {
                string strDescription = string.Empty;
                try
                {
                    string strStatus = string.Empty;
                    // Runs the header search only to read DEFINITIONACTION; dtHeader is replaced
                    // again by DisplayManifestHeader right after.
                    dtHeader = manifestPresenter.searchManifest(ref strStatus, SearchCode, searchType);

                    if (strStatus == "N")
                    {
                        // On success the first row's action is trimmed. If an exception is thrown
                        // instead, strdefinitionaction keeps its previous value.
                        strdefinitionaction = dtHeader.Rows[0]["DEFINITIONACTION"] != null ? dtHeader.Rows[0]["DEFINITIONACTION"].ToString().Trim() : string.Empty;
                    }
                    else
                    {
                        strdefinitionaction = string.Empty;
                    }
                }
                catch (DataLayerCustomException clex)
                {
                    if (clex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(clex.Errormessage, "DataLayerCustomException", false, false);
                    }
                }
                catch (ServiceLayerCustomException slfex)
                {
                    MsgBox(slfex.Errormessage + " Please contact Help Desk.", "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    strDescription = "ViewName: DOCKAutomation.View ClassType:" + this.GetType().Name + " MethodName:DisplayManifestHeader Errormessage: " + ex.Message;
                    MsgBox(strDescription + " Please contact Help Desk.", "MobileSupervisor", false, false);
                }
            }
        }

        private void DisplayManifestHeader(string searchType)
        {
            if (!string.IsNullOrEmpty(txtManifestNo.Text))
            {
                string strDescription = string.Empty;
                try
                {
                    string strStatus = string.Empty;
                    // Fills the header from the first row of the search result; the values read
                    // here feed every later tab query.
                    dtHeader = manifestPresenter.searchManifest(ref strStatus, SearchCode, searchType);

                    if (strStatus == "N")
                    {
                        tbTrailer.Text = dtHeader.Rows[0]["UNIT"] != null ? dtHeader.Rows[0]["UNIT"].ToString().Trim() : string.Empty;
                        // MaskNos inserts a dash after the third character when the number has at
                        // least 8 characters.
                        tbManifestID.Text = dtHeader.Rows[0]["MANIFESTNUMBER"] != null ? MaskNos(dtHeader.Rows[0]["MANIFESTNUMBER"].ToString().Trim()) : string.Empty;
                        string originCode = dtHeader.Rows[0]["CURRENTALPHACODE"] != null ? dtHeader.Rows[0]["CURRENTALPHACODE"].ToString().Trim() : string.Empty;
                        string location = dtHeader.Rows[0]["LOCATIONDISPLAY"] != null ? dtHeader.Rows[0]["LOCATIONDISPLAY"].ToString().Trim() : string.Empty;
                        // The location is shown as the current alpha code, a dash, then the
                        // location display, for example "ABC-12".
                        tbLocation.Text = originCode + "-" + location;
                        tbOrigin.Text = dtHeader.Rows[0]["ORIGINALPHACODE"] != null ? dtHeader.Rows[0]["ORIGINALPHACODE"].ToString().Trim() : string.Empty;
                        tbDestin.Text = dtHeader.Rows[0]["DESTINATIONALPHACODE"] != null ? dtHeader.Rows[0]["DESTINATIONALPHACODE"].ToString().Trim() : string.Empty;
                        tbSeal.Text = dtHeader.Rows[0]["SEALNUMBER"] != null ? dtHeader.Rows[0]["SEALNUMBER"].ToString().Trim() : string.Empty;
                        tbType.Text = dtHeader.Rows[0]["MANIFESTCLASS"] != null ? dtHeader.Rows[0]["MANIFESTCLASS"].ToString().Trim() : string.Empty;
                        tbStatus.Text = dtHeader.Rows[0]["LOCALMANIFESTSTATUSSHORTDESC"] != null ? dtHeader.Rows[0]["LOCALMANIFESTSTATUSSHORTDESC"].ToString().Trim() : string.Empty;
                        // Header totals follow the filter: "L" shows pending totals, a single
                        // space shows loaded minus pending, and "*" shows loaded totals. Weights
                        // use the N0 format, so 12345 shows as "12,345" under an en-US culture.
                        if (strLoadFilter == "L")
                        {
                            tbPieces.Text = dtHeader.Rows[0]["TOTALBILLSPENDING"] != null ? dtHeader.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty;
                            tbUnit.Text = dtHeader.Rows[0]["TOTALHUSPENDING"] != null ? dtHeader.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty;
                            tbWt.Text = dtHeader.Rows[0]["TOTALWEIGHTPENDING"] != null ? string.Format("{0:N0}", dtHeader.Rows[0]["TOTALWEIGHTPENDING"]) : string.Empty;
                        }
                        else if (strLoadFilter == " ")
                        {
                            // Example: 20 bills loaded and 5 pending show 15. Each value is
                            // trimmed text passed to Convert.ToInt32, so empty or non-numeric text
                            // throws a FormatException, which reaches the generic catch below.
                            tbPieces.Text = (Convert.ToInt32(dtHeader.Rows[0]["TOTALBILLSLOADED"] != null ? dtHeader.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty) - Convert.ToInt32(dtHeader.Rows[0]["TOTALBILLSPENDING"] != null ? dtHeader.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty)).ToString();
                            tbUnit.Text = (Convert.ToInt32(dtHeader.Rows[0]["TOTALHUSLOADED"] != null ? dtHeader.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty) - Convert.ToInt32(dtHeader.Rows[0]["TOTALHUSPENDING"] != null ? dtHeader.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty)).ToString();
                            tbWt.Text = (Convert.ToInt32(dtHeader.Rows[0]["TOTALWEIGHTLOADED"] != null ? dtHeader.Rows[0]["TOTALWEIGHTLOADED"].ToString().Trim() : string.Empty) - Convert.ToInt32(dtHeader.Rows[0]["TOTALWEIGHTPENDING"] != null ? dtHeader.Rows[0]["TOTALWEIGHTPENDING"].ToString().Trim() : string.Empty)).ToString();
                        }
                        else if (strLoadFilter == "*")
                        {
                            tbPieces.Text = dtHeader.Rows[0]["TOTALBILLSLOADED"] != null ? dtHeader.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty;
                            tbUnit.Text = dtHeader.Rows[0]["TOTALHUSLOADED"] != null ? dtHeader.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty;
                            tbWt.Text = dtHeader.Rows[0]["TOTALWEIGHTLOADED"] != null ? string.Format("{0:N0}", dtHeader.Rows[0]["TOTALWEIGHTLOADED"]) : string.Empty;
                        }

                        tbCubePer.Text = dtHeader.Rows[0]["TRAILERCUBETHISLEG"] != null ? dtHeader.Rows[0]["TRAILERCUBETHISLEG"].ToString().Trim() : string.Empty;
                        tbActivity.Text = dtHeader.Rows[0]["HISTLOCATIONACTIVITYSHORTDES"] != null ? dtHeader.Rows[0]["HISTLOCATIONACTIVITYSHORTDES"].ToString().Trim() : string.Empty;
                        tbLocWt.Text = dtHeader.Rows[0]["LOCALWEIGHT"] != null ? string.Format("{0:N0}", dtHeader.Rows[0]["LOCALWEIGHT"]) : string.Empty;
                        strdefinitionaction = dtHeader.Rows[0]["DEFINITIONACTION"] != null ? dtHeader.Rows[0]["DEFINITIONACTION"].ToString().Trim() : string.Empty;
                        // These two IDs are what the tab binders, the attracted query and the
                        // unlock call use from now on.
                        ManifestID = dtHeader.Rows[0]["ID"] != null ? Convert.ToInt32(dtHeader.Rows[0]["ID"].ToString().Trim()) : 0;
                        attdoordefinitionid = dtHeader.Rows[0]["ATDOORDEFINITIONID"] != null ? Convert.ToInt32(dtHeader.Rows[0]["ATDOORDEFINITIONID"].ToString().Trim()) : 0;
                    }
                    else
                    {
                        // The header is cleared before the message, so a failed search shows no
                        // stale data and leaves ManifestID at 0.
                        ResetAll();
                        if (dtHeader.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtHeader.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtHeader.Rows[0]["CODE"].ToString() == "FMA9997")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtHeader.Rows[0]["CODE"].ToString() == "FMA0004")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtHeader.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            // "FMA0007" produces a message naming the search type and the number
                            // typed.
                            if (searchType == "D")
                            {
                                MsgBox("No Manifest for Door " + txtManifestNo.Text, "MobileSupervisor", false, false);
                            }
                            else if (searchType == "B")
                            {
                                MsgBox("No Manifest for Bay " + txtManifestNo.Text, "MobileSupervisor", false, false);
                            }
                            else if (searchType == "T")
                            {
                                MsgBox("No Manifest for Trailer " + txtManifestNo.Text, "MobileSupervisor", false, false);
                            }
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtHeader.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                        }
                    }
                }
                catch (DataLayerCustomException clex)
                {
                    if (clex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(clex.Errormessage, "DataLayerCustomException", false, false);
                    }
                }
                catch (ServiceLayerCustomException slfex)
                {
                    MsgBox(slfex.Errormessage + " Please contact Help Desk.", "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    strDescription = "ViewName: DOCKAutomation.View ClassType:" + this.GetType().Name + " MethodName:DisplayManifestHeader Errormessage: " + ex.Message;
                    MsgBox(strDescription + " Please contact Help Desk.", "MobileSupervisor", false, false);
                }
            }
        }



        #region Message Box
        /// <summary>
        /// Message Box and its user interaction
        /// </summary>
        /// <param name="DialogMsg"></param>
        /// <param name="Title"></param>
        /// <param name="DisplayCancelButton"></param>
        /// <param name="OkButton"></param>
        /// <returns></returns>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                // The popup stays on top. OkButton relabels OK to "YES", and the cancel button is
                // always labelled "NO" but is hidden unless DisplayCancelButton is true.
                frmAlertPopUp frmAlertPopUp = new frmAlertPopUp(DialogMsg, Title);
                frmAlertPopUp.Topmost = true;
                if (OkButton == true)
                {
                    frmAlertPopUp.BtnOKText = "YES";
                }
                frmAlertPopUp.BtnCancelText = "NO";
                //Check if Display cancel button needs to be hidden
                if (!DisplayCancelButton)
                {
                    frmAlertPopUp.DisplayCancel = Visibility.Hidden;
                }
                // Returns the dialog result. A null result makes .Value throw, and like any other
                // exception this ends in the catch, which returns false.
                bool? result = frmAlertPopUp.ShowDialog();
                return result.Value;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        #endregion


        private void ResetAll()
        {
            // Clears every header text block.
            tbTrailer.Text = string.Empty;
            tbManifestID.Text = string.Empty;
            tbPieces.Text = string.Empty;
            tbUnit.Text = string.Empty;
            tbWt.Text = string.Empty;
            tbCubePer.Text = string.Empty;
            tbActivity.Text = string.Empty;
            tbLocWt.Text = string.Empty;
            tbSeal.Text = string.Empty;
            tbStatus.Text = string.Empty;
            tbType.Text = string.Empty;
            tbLocation.Text = string.Empty;
            tbOrigin.Text = string.Empty;
            tbDestin.Text = string.Empty;

            // With ManifestID 0, tab changes bind nothing until a new search succeeds.
            ManifestID = 0;

            // Only the equipment, flag and bill grids are cleared here; the attracted and
            // destination grids keep their sources.
            dgvEquip.ItemsSource = null;
            dgvFlags.ItemsSource = null;
            dgvProNo.ItemsSource = null;

            lblOn.Text = "1";
            lblTotalPg.Text = "1";
        }

        private void ResetPaging()
        {
            // Returns to the first page and sets both labels to "1" before the next bind
            // recalculates them.
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;

            lblOn.Text = "1";
            lblTotalPg.Text = "1";
        }

        private string MaskNos(string unMask)
        {
            // Example: "12345678" becomes "123-45678". Shorter or empty input is returned
            // unchanged, as is any input while the search box already contains a dash.
            if (!string.IsNullOrEmpty(unMask) && unMask.Length >= 8 && !txtManifestNo.Text.Contains('-'))
            {
                return unMask.Substring(0, 3) + "-" + unMask.Substring(3);
            }
            else
            {
                return unMask;
            }
        }

        #region Manifest



        private DataTable GetProNumberDataTable()
        {

            DataTable dtb = new DataTable();
            dtb.Columns.Add("BILLNUMBER");
            dtb.Columns.Add("SORTORDER");
            dtb.Columns.Add("Pty");
            dtb.Columns.Add("DESTINATIONDSPNAME");
            dtb.Columns.Add("LOCATIONDISPLAY");
            dtb.Columns.Add("FLAGDISPLAY");
            dtb.Columns.Add("TOTALHUSLOADED");
            dtb.Columns.Add("TOTALWEIGHTLOADED");
            dtb.Columns.Add("BILLSTATUS");
            dtb.Columns.Add("ISLOCKED");
            dtb.Columns.Add("ISBLOCKED");
            dtb.Columns.Add("ISLEAVEONBOARD");

            // Same page slicing as the attracted table: the service returns one page and rows are
            // read from 0.
            TotalRecords = manifestrecCount;

            int recordCountLimit = 0;
            if ((startIndex + PageSize) < TotalRecords)
            {
                recordCountLimit = PageSize;
            }
            else
            {
                // Example: 6 bills on PageIndex 2 with startIndex 4; 8 is not below 6, so 6 - 4 =
                // 2 rows.
                recordCountLimit = TotalRecords - ((PageIndex - 1) * PageSize);
            }


            int rowCount = 0;
            for (int index = 0; index < recordCountLimit; index++)
            {
                dtb.ImportRow(dtManifest.Rows[index]);
                // The dash is inserted into the imported copy, leaving dtManifest unchanged. A
                // value shorter than three characters makes Substring throw into
                // BindProNumberData's catch.
                dtb.Rows[rowCount]["BILLNUMBER"] = dtb.Rows[rowCount]["BILLNUMBER"] != null ? dtb.Rows[rowCount]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dtb.Rows[rowCount]["BILLNUMBER"].ToString().Trim().Substring(3) : string.Empty;
                rowCount++;
            }

            return dtb;
        }

        private DataTable GetEquipmentDataTable()
        {

            DataTable dtb = new DataTable();
            dtb.Columns.Add("MISCEQUIPSHORTDESC");
            dtb.Columns.Add("QUANTITY");


            // Equipment rows are sliced the same way, from row 0 of the returned page.
            TotalRecords = equipmentrecount;

            int recordCountLimit = 0;
            if ((startIndex + PageSize) < TotalRecords)
            {
                recordCountLimit = PageSize;
            }
            else
            {
                recordCountLimit = TotalRecords - ((PageIndex - 1) * PageSize);
            }


            for (int index = 0; index < recordCountLimit; index++)
            {
                dtb.ImportRow(dtEquip.Rows[index]);
            }

            return dtb;
        }

        private DataTable GetManifestDestinationDataTable()
        {

            DataTable dtb = new DataTable();
            dtb.Columns.Add("DESTINATIONDSPNAME");
            dtb.Columns.Add("DESTCOUNT");
            dtb.Columns.Add("TOTALHUSLOADED");
            dtb.Columns.Add("TOTALWEIGHTLOADED");


            // Destination rows are sliced the same way, from row 0 of the returned page.
            TotalRecords = destinationlobrecCount;

            int recordCountLimit = 0;
            if ((startIndex + PageSize) < TotalRecords)
            {
                recordCountLimit = PageSize;
            }
            else
            {
                recordCountLimit = TotalRecords - ((PageIndex - 1) * PageSize);
            }


            for (int index = 0; index < recordCountLimit; index++)
            {
                dtb.ImportRow(dtManifestDestination.Rows[index]);
            }

            return dtb;
        }


        private void View_Manifest_btn_Click(object sender, RoutedEventArgs e)
        {

        }

        #endregion

        private void MenuItems_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void View_Pending_btn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void View_All_btn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;

            // For LOAD or STORE manifests the first button shows filter "L"; every other action
            // uses "*".
            if (strdefinitionaction == "LOAD" || strdefinitionaction == "STORE")
            {
                strLoadFilter = "L";
            }
            else
            {
                strLoadFilter = "*";
            }

            ResetPaging();
            // The bill grid is rebound before the header reruns, so it uses the ManifestID already
            // loaded. The header then updates the totals for the new filter.
            BindProNumberData();
            DisplayManifestHeader(SearchType);
            tcBill.SelectedIndex = 0;
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            button2.Focus();
            button2.Foreground = Brushes.Yellow;
            button1.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;

            // Both branches set the single-space filter, whose header totals are loaded minus
            // pending.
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

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            button3.Focus();
            button1.Foreground = Brushes.LightGray;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.Yellow;

            // The mapping is reversed from button1: LOAD or STORE gives "*", and any other action
            // gives "L".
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
            // Same start as the door and bay handlers: Unlock visibility follows the search text
            // and button1 is highlighted.
            if (txtManifestNo.Text.ToString() == string.Empty)
            {
                Unlock_btn.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                Unlock_btn.Visibility = System.Windows.Visibility.Visible;
            }

            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;

            // Deselecting the tabs first makes the SelectedIndex = 0 inside LoadManifestData a
            // real change, so the bill tab is always rebound.
            tcBill.SelectedIndex = -1;
            LoadManifestData();
        }

        private void rbDoor_Checked(object sender, RoutedEventArgs e)
        {
            if (txtManifestNo.Text.ToString() == string.Empty)
            {
                Unlock_btn.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                Unlock_btn.Visibility = System.Windows.Visibility.Visible;
            }

            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;

            tcBill.SelectedIndex = -1;
            LoadManifestData();
        }

        private void rbBay_Checked(object sender, RoutedEventArgs e)
        {
            if (txtManifestNo.Text.ToString() == string.Empty)
            {
                Unlock_btn.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                Unlock_btn.Visibility = System.Windows.Visibility.Visible;
            }

            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;

            tcBill.SelectedIndex = -1;
            LoadManifestData();
        }

        private void Pro_btn_TouchDown(object sender, TouchEventArgs e)
        {
            // The button's content is the bill number text; empty content navigates nowhere.
            string strProNumber = ((Button)sender).Content.ToString().Trim();
            if (strProNumber != string.Empty)
            {
                frmFreightBill objFreightBill = new frmFreightBill(strProNumber);
                this.NavigationService.Navigate(objFreightBill);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string strProNumber = ((Button)sender).Content.ToString().Trim();
            if (strProNumber != string.Empty)
            {
                frmFreightBill objFreightBill = new frmFreightBill(strProNumber);
                this.NavigationService.Navigate(objFreightBill);
            }
        }

        #endregion

        private void ResetpageIndex()
        {
            // Same reset as ResetPaging but leaves the page labels alone.
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
        }

        private void Unlock_btn_Click(object sender, RoutedEventArgs e)
        {
            string strDescription = string.Empty;
            string btnResult = string.Empty;
            // Shows a YES/NO confirmation; anything except YES, including a failed popup, does
            // nothing.
            btnResult = MsgBox("Are you sure you want to Unlock the Manifest Bills?", "MobileSupervisor", true, true) ? "YES" : "NO";
            if (btnResult == "YES")
            {
                try
                {
                    string strStatus = string.Empty;
                    // Unlocks the bills of the loaded manifest; when no manifest is loaded the ID
                    // passed is 0.
                    DataTable dtData = manifestPresenter.UnLockManifestBills(ref strStatus, ManifestID);

                    // On success the bill grid reloads from page 1 so the changed rows are shown;
                    // other codes show a message chosen by the first row's CODE.
                    if (strStatus == "N")
                    {
                        ResetpageIndex();
                        BindProNumberData();
                    }
                    else if (dtData.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtData.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtData.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        //None to display
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtData.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (DataLayerCustomException clex)
                {
                    if (clex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(clex.Errormessage.ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (ServiceLayerCustomException slfex)
                {
                    MsgBox(slfex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    strDescription = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:Unlock_btn_Click Errormessage: " + ex.Message;
                    MsgBox(strDescription, "MobileSupervisor", false, false);
                }
            }
        }
    }
}
