/*
 * Looks up a bill by its number, shows its header, and lets the user lock the bill to a load
 * definition or unlock it from a drop location. The bill number is typed, entered on a numeric
 * keypad, or passed to the constructor. MaskBillNo and Search_btn_Click call DisplayBillHeader
 * first, because it sets BillID. BindDropAssignData then fills the drop grid (tab 0) and
 * DisplayActiveLoadDefinition fills the definition grid (tab 1), each one page at a time through
 * BillPresenter. Both grids and the filter share one set of paging fields, and Next/Previous
 * re-query only the selected tab. Grid clicks and the Locked toggle call the lock or unlock method
 * and then rebind.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces; //ViewInterfaces
using ZaltatecIT.MobileSupervisor.Services.Entities;

using MobileSupervisor.View.CommonShared;





namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmStackDefinition.xaml
    /// </summary>
    public partial class frmStackDefinition : Page, IRoleview, IBillView
    {
        #region Private Properties
        private RolePresenter rolePresenter;
        /// <summary>
        /// Current page of the drop-assignment grid. GetDropsDataTable rewrites its ISLOCKED values
        /// in place to "True" or "False", and the row-click and toggle handlers compare against
        /// those strings.
        /// </summary>
        private DataTable dtDrops { get; set; }
        /// <summary>
        /// Holds the last page from either the unfiltered or the filtered definition query,
        /// whichever ran last. dgvActivedrops_MouseUp searches this table.
        /// </summary>
        private DataTable dtActiveDrops { get; set; }
        /// <summary>
        /// Result of the lock call. A null table together with "N" in the error out-parameter means
        /// success; otherwise row 0 carries HELPMESSAGE.
        /// </summary>
        private DataTable dtLockDrops { get; set; }
        /// <summary>
        /// Result of the unlock call. It follows the same null-plus-"N" success rule, and on
        /// failure the code is read from row 0's CODE column.
        /// </summary>
        private DataTable dtUnLockDrops { get; set; }
        private bool boolActiveLockStatus { get; set; }
        private bool boolActivedataflag { get; set; }
        /// <summary>
        /// Set false at the start of every UnLockBillDropLocation and true only on its success
        /// path. ToggleButton_Click reads it right after to decide whether to call CodeBill.
        /// </summary>
        private bool boolUnlockDone { get; set; }
        int MaxPageSize = 1000;
        /// <summary>
        /// Backing field for objLoginType. DisplayBillHeader reads FacilityName through this field
        /// directly, after the constructor has already assigned it.
        /// </summary>
        private LoginType _logintype;
        private HoldActive _holdActive;

        /// <summary>
        /// Created in both constructors with this page as the IBillView; every server call on this
        /// page goes through it.
        /// </summary>
        private BillPresenter billPresenter;
        /// <summary>
        /// Set from BILLHEADERID by DisplayBillHeader and reset to 0 by ClearBillHeaderInfo. The
        /// definition queries and the post-lookup binding in MaskBillNo are skipped unless it is
        /// positive.
        /// </summary>
        private int BillID { get; set; }
        /// <summary>
        /// Raw BILLSTATUS code of the displayed bill, passed unchanged to the lock call.
        /// </summary>
        private string BillStatusCode { get; set; }
        /// <summary>
        /// Drop-location row id taken from the selected dgvDropAssign row; it is used only to find
        /// the matching row in dtDrops.
        /// </summary>
        private long ID { get; set; }
        /// <summary>
        /// Record counts returned by the three queries. Each Get*DataTable copies one of them into
        /// TotalRecords, so TotalRecords reflects whichever grid was built last.
        /// </summary>
        private int DropAssignDatarecCount { get; set; }
        private int ActiveLoadDefinitionrecCount { get; set; }
        private int FilterActiveLoadDefinition { get; set; }
        /// <summary>
        /// Definition id for the next lock. It comes from DEFINITIONID in the drop grid, or from ID
        /// in the definition grid, and is narrowed to Int16 when sent.
        /// </summary>
        private long Profile_def_id { get; set; }
        #endregion

        #region "Global Variables"
        private frmCloseUnloadtrailer pagefrmCloseUnloadtrailer;
        private frmTrailerCubing pagefrmTrailerCubing;
        #endregion

        #region "Variables For Facility ID"
        /// <summary>
        /// The getter creates a HoldActive on first read, and again after null is assigned, so a
        /// read never yields null.
        /// </summary>
        public HoldActive objholdActive
        {
            get
            {
                if (this._holdActive == null)
                {
                    this._holdActive = new HoldActive();
                }
                return this._holdActive;
            }

            set
            {
                this._holdActive = value;
            }
        }

        /// <summary>
        /// The constructors assign this from Application.Current.Properties. If that entry is null,
        /// the cast gives null and the getter substitutes an empty LoginType, so the FacilityID
        /// read that follows does not throw.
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

            set
            {
                this._logintype = value;
            }
        }
        #endregion


        #region "Common Properties"
        /// <summary>
        /// PageIndex is the 1-based page number and startIndex the 0-based row offset; the service
        /// is sent startIndex + 1.
        /// </summary>
        private int PageIndex { get; set; }
        /// <summary>
        /// Rows per page for both grids and the filtered query.
        /// </summary>
        private int PageSize = 5;
        private int TotalRecords { get; set; }
        private int startIndex { get; set; }
        private long FacilityID { get; set; }
        private DataTable dtActions { get; set; }
        private DataTable dtFacilities { get; set; }
        private string strLocationNumber { get; set; }
        private string strDoororBay { get; set; }
        private int NextCount { get; set; }
        /// <summary>
        /// Holds the undashed 10-character number just before MaskBillNo inserts the dash; it is
        /// cleared when the text is shorter than 10.
        /// </summary>
        private string UnMaskBillNo { get; set; }
        #endregion

        /// <summary>
        /// Starts on page 1 with the filter box and filter button hidden; tcBill_SelectionChanged
        /// shows them only on tab 1. The facility comes from the login object stored in application
        /// properties.
        /// </summary>
        public frmStackDefinition()
        {
            InitializeComponent();
            lblMsg.Content = "";
            this.PageIndex = 1;
            this.TotalRecords = 0;
            this.startIndex = 0;
            NextCount = 1;
            textBox2.Visibility = Visibility.Hidden;
            button1.Visibility = Visibility.Hidden;

            //Facility ID 
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            FacilityID = objLoginType.FacilityID;
            billPresenter = new BillPresenter(this);

            keyPad = new NumericKeyPad();
            headerFreightBillPnl.OnButtonClick += headerFreightBillPnl_OnButtonClick;
        }


        /// <summary>
        /// Back arrow in the header panel; it does nothing when there is no journal entry to return
        /// to.
        /// </summary>
        void headerFreightBillPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (this.NavigationService.CanGoBack) //navigate 
            {
                this.NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Opens the page already showing a given bill. The bill number is placed in txtBillNo
        /// before the simulated Search click, because Search_btn_Click reads that text.
        /// </summary>
        public frmStackDefinition(string strBillNumber)
        {
            InitializeComponent();
            lblMsg.Content = "";
            this.PageIndex = 1;
            this.TotalRecords = 0;
            this.startIndex = 0;
            NextCount = 1;
            textBox2.Visibility = Visibility.Hidden;
            button1.Visibility = Visibility.Hidden;
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            FacilityID = objLoginType.FacilityID;
            billPresenter = new BillPresenter(this);
            keyPad = new NumericKeyPad();
            txtBillNo.Text = strBillNumber;

            //this will active Search btn  Click event
            typeof(Button).GetMethod("set_IsPressed",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).
            Invoke(Search_btn, new object[] { true });
            // IsPressed has only a non-public setter, so reflection is used to show the pressed
            // look. Raising ClickEvent runs Search_btn_Click synchronously, so the lookup finishes
            // inside the constructor.
            Search_btn.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            typeof(Button).GetMethod("set_IsPressed",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).
            Invoke(Search_btn, new object[] { false });

            headerFreightBillPnl.OnButtonClick += headerFreightBillPnl_OnButtonClick;
        }

        /// <summary>
        /// Steps back one page and clamps the offset at 0. With PageSize 5, startIndex 10 becomes
        /// 5, and startIndex 5 (not greater than 5) becomes 0. PageIndex has no lower bound here.
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            string strLogPath;
            try
            {
                PageIndex--;

                if (this.startIndex > PageSize)
                {
                    this.startIndex -= PageSize;
                }
                else
                {
                    this.startIndex = 0;
                }
                UpdateStatusAndBind();
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException DataExp)
            {
                if (DataExp.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(DataExp.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ServiceExp)
            {
                MsgBox(ServiceExp.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception exp)
            {
                strLogPath = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " " + "MethodName:btnPrev_Click " + "Errormessage: " + exp.Message;
                MsgBox(strLogPath, "MobileSupervisor", false, false);
            }
        }
        /// <summary>
        /// Advances one page. If another full page starts before TotalRecords, the offset grows by
        /// PageSize; otherwise it snaps to the last multiple of PageSize. With 12 records, 5
        /// becomes 10, and from 10 the sum 15 is not below 12, so the offset becomes (12/5)*5 = 10
        /// again.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string strLogPath;
            try
            {
                PageIndex++;

                if ((this.startIndex + PageSize) < this.TotalRecords)
                {
                    this.startIndex += PageSize;
                }
                else
                {
                    this.startIndex = (TotalRecords / PageSize) * PageSize;
                }
                UpdateStatusAndBind();
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException DataExp)
            {
                if (DataExp.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(DataExp.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ServiceExp)
            {
                MsgBox(ServiceExp.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception exp)
            {
                strLogPath = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " " + "MethodName:btnNext_Click " + "Errormessage: " + exp.Message;
                MsgBox(strLogPath, "MobileSupervisor", false, false);
            }
        }
        /// <summary>
        /// Re-queries only the grid on the selected tab; on the header tab (index 2) nothing is
        /// fetched. Both grids read the same PageIndex and startIndex.
        /// </summary>
        private void UpdateStatusAndBind()
        {
            if (tcBill.SelectedIndex == 0)
            {
                BindDropAssignData();
            }
            else if (tcBill.SelectedIndex == 1)
            {
                DisplayActiveLoadDefinition();
            }
        }

        /// <summary>
        /// Returns to the first page. Call this before any fresh query so that an offset left by
        /// the other grid or by the filter is not reused.
        /// </summary>
        private void ResetpageIndex()
        {
            this.PageIndex = 1;
            this.TotalRecords = 0;
            this.startIndex = 0;
            NextCount = 1;
        }



        private void btnback_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.NavigationService.CanGoBack) //navigate 
            {
                this.NavigationService.GoBack();
            }
        }




        private void dgvAction_LoadingRow(object sender, DataGridRowEventArgs e)
        {

        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {

        }

        #region Keypad

        /// <summary>
        /// One keypad instance per page, created in the constructor and reused for every
        /// ShowDialog.
        /// </summary>
        private NumericKeyPad keyPad;

        /// <summary>
        /// True while UpdateFloorText is subscribed to keyPad.UpdateSealText. It stops repeated
        /// taps from adding duplicate subscriptions.
        /// </summary>
        private bool flag = false;

        /// <summary>
        /// Subscribes once, then shows the keypad modally. The subscription stays in place until
        /// UpdateFloorText removes it.
        /// </summary>
        private void bdrKeyPad_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.flag == false)
            {
                keyPad.UpdateSealText += new NumericKeyPad.DelUpdateSealText(UpdateFloorText);
                flag = true;
            }

            keyPad.ShowDialog();

        }

        /// <summary>
        /// Each keypad update replaces the whole bill number. At 11 characters, the length
        /// MaskBillNo produces after inserting its dash, the handler unsubscribes, clears the flag
        /// and closes the keypad. Removing a new delegate instance works because delegate removal
        /// matches on target and method.
        /// </summary>
        private void UpdateFloorText(string text)
        {
            txtBillNo.Text = text;
            if (txtBillNo.Text.Length == 11)
            {
                keyPad.UpdateSealText -= new NumericKeyPad.DelUpdateSealText(UpdateFloorText);
                flag = false;
                keyPad.Close();
            }
        }


        #endregion

        /// <summary>
        /// Locks the bill to the definition in Profile_def_id, which a grid row click must have
        /// set; 0 gives a message instead of a call. The id must fit Int16, because Convert.ToInt16
        /// throws OverflowException above 32767, and the general catch reports that.
        /// </summary>
        private void LockBillDropLocation()
        {
            string strLogPath;
            try
            {
                string sErrorReturn = string.Empty;

                if (System.Convert.ToInt16(this.Profile_def_id) > 0)
                {
                    this.dtLockDrops = billPresenter.LockBillDropLocation(ref sErrorReturn, this.BillID, System.Convert.ToInt16(this.Profile_def_id), "*", this.BillStatusCode);
                    // Success: the page switches to the drop tab and rebinds it with the current
                    // paging so the new lock shows.
                    if (this.dtLockDrops == null && sErrorReturn == "N")
                    {
                        this.lblErrorMsg.Content = "Locked!";
                        tcBill.SelectedIndex = 0;
                        this.UpdateStatusAndBind();
                    }
                    else
                    {
                        // Failure text comes from the server's HELPMESSAGE rather than from
                        // ErrorCodes.
                        MsgBox(this.dtLockDrops.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
                else
                {
                    this.lblErrorMsg.Content = "No Profile Definition found";
                }
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException DataExp)
            {
                if (DataExp.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(DataExp.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ServiceExp)
            {
                MsgBox(ServiceExp.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception exp)
            {
                strLogPath = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " " + "MethodName:LockBillDropLocation " + "Errormessage: " + exp.Message;
                MsgBox(strLogPath, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Unlocks the bill for the login facility. On success it switches to tab 0 but does not
        /// rebind; ToggleButton_Click does that. Only four codes produce a message, and any other
        /// failure code is silent.
        /// </summary>
        private void UnLockBillDropLocation()
        {
            string strLogPath;
            try
            {
                this.boolUnlockDone = false;
                string sErrorReturn = string.Empty;
                this.dtUnLockDrops = billPresenter.UnLockBillDropLocation(ref sErrorReturn, System.Convert.ToInt32(this.objLoginType.FacilityID), this.BillID);
                if (this.dtUnLockDrops == null && sErrorReturn == "N")
                {
                    this.lblErrorMsg.Content = "Unlocked!";
                    tcBill.SelectedIndex = 0;
                    this.boolUnlockDone = true;
                }
                else if (this.dtUnLockDrops.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                }
                else if (this.dtUnLockDrops.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                }
                else if (this.dtUnLockDrops.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false, false);
                }
                else if (this.dtUnLockDrops.Rows[0]["CODE"].ToString() == "FMA0027")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException DataExp)
            {
                if (DataExp.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(DataExp.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ServiceExp)
            {
                MsgBox(ServiceExp.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception exp)
            {
                strLogPath = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " " + "MethodName:UnLockBillDropLocation " + "Errormessage: " + exp.Message;
                MsgBox(strLogPath, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Re-codes the bill after an unlock. Only the error out-parameter decides success, and the
        /// table is inspected only when that parameter is not "N". FMA0283 shows the server's
        /// HELPMESSAGE, while the other two codes use ErrorCodes descriptions.
        /// </summary>
        private void CodeBill()
        {
            string strLogPath;
            try
            {
                string sErrorReturn = string.Empty;
                DataTable dtBillCode = billPresenter.CodeBills(ref sErrorReturn, System.Convert.ToInt32(this.objLoginType.FacilityID), this.BillID, "OND");
                if (sErrorReturn != "N")
                {
                    if (dtBillCode.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtBillCode.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtBillCode.Rows[0]["CODE"].ToString() == "FMA0283")
                    {
                        MsgBox(dtBillCode.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException DataExp)
            {
                if (DataExp.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(DataExp.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ServiceExp)
            {
                MsgBox(ServiceExp.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception exp)
            {
                strLogPath = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " " + "MethodName:BindFlagsData " + "Errormessage: " + exp.Message;
                MsgBox(strLogPath, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Closes the hosting window; the cast expects the page's Parent to be a Window.
        /// </summary>
        private void Close_btn_Click(object sender, RoutedEventArgs e)
        {
            ((Window)this.Parent).Close();
        }

        /// <summary>
        /// A failed image load also closes the hosting window, the same way the close button does.
        /// </summary>
        private void image1_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            ((Window)this.Parent).Close();

        }

        private void image1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ((Window)this.Parent).Close();
        }

        /// <summary>
        /// Runs on every text change, so MaskBillNo must tolerate partial input.
        /// </summary>
        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            MaskBillNo();
        }
        /// <summary>
        /// Has three cases by trimmed length. At 10 characters with no dash, the number is re-shown
        /// with a dash after the third character, so "1234567890" becomes "123-4567890". Below 10,
        /// the saved number is cleared. At 11, the bill is looked up. Setting Text raises
        /// TextChanged again, so when this runs from that event, the new 11-character value
        /// re-enters and reaches the lookup.
        /// </summary>
        private void MaskBillNo()
        {            
            if (!string.IsNullOrEmpty(txtBillNo.Text) && txtBillNo.Text.Trim().Length == 10 && !txtBillNo.Text.Contains('-'))
            {
                UnMaskBillNo = this.txtBillNo.Text.Trim();
                txtBillNo.Text = UnMaskBillNo.Substring(0, 3) + "-" + UnMaskBillNo.Substring(3);
            }
            else if (!string.IsNullOrEmpty(txtBillNo.Text) && txtBillNo.Text.Trim().Length < 10)
            {
                this.UnMaskBillNo = string.Empty;
            }
            else if (!string.IsNullOrEmpty(txtBillNo.Text) && txtBillNo.Text.Trim().Length == 11)
            {
                this.lblErrorMsg.Content = string.Empty;
                // The header tab is selected before the lookup so the header fields are visible.
                // Both grids are rebound from page 1 only when a bill id was found.
                tcBill.SelectedIndex = 2;
                DisplayBillHeader();
                if (BillID > 0)
                {
                    ResetpageIndex();
                    BindDropAssignData();
                    DisplayActiveLoadDefinition();
                }
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Nav_brd is null until InitializeComponent has assigned it, so early events are ignored.
        /// SelectionChanged bubbles, so selection changes in the grids inside the tabs also run
        /// this; it reads only tcBill.SelectedIndex, so repeats are harmless. Pager and filter
        /// visibility change only while a bill number is present.
        /// </summary>
        private void tcBill_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.Nav_brd != null)
            {


                if (tcBill.SelectedIndex == 2 && !string.IsNullOrEmpty(txtBillNo.Text))
                {
                    Nav_brd.Visibility = Visibility.Hidden;
                    this.textBox2.Visibility = Visibility.Collapsed;
                    this.button1.Visibility = Visibility.Collapsed;
                }
                if (tcBill.SelectedIndex == 0 && !string.IsNullOrEmpty(txtBillNo.Text))
                {
                    Nav_brd.Visibility = Visibility.Visible;
                    this.textBox2.Visibility = Visibility.Collapsed;
                    this.button1.Visibility = Visibility.Collapsed;
                }
                if (tcBill.SelectedIndex == 1 && !string.IsNullOrEmpty(txtBillNo.Text))
                {
                    Nav_brd.Visibility = Visibility.Visible;
                    this.textBox2.Visibility = Visibility.Visible;
                    this.button1.Visibility = Visibility.Visible;
                }
            }

        }


        #region bill popup


        /// <summary>
        /// Fetches one page of load definitions for the login facility and bill, sorted by
        /// LOCATIONNUMBER ascending. The service fills RecordCount through the ref parameter, and
        /// that value drives TotalRecords and the pager buttons. With no bill id, the grid is
        /// simply cleared.
        /// </summary>
        private void DisplayActiveLoadDefinition()
        {
            if (this.BillID > 0)
            {
                string strLogPath;
                try
                {
                    string sErrorReturn = string.Empty;
                    int RecordCount = 0;
                    this.dtActiveDrops = billPresenter.getActiveLoadDefinitionsForFacility(ref sErrorReturn, this.startIndex + 1, this.PageSize, "LOCATIONNUMBER", "ASC", ref RecordCount,
                                                                                    System.Convert.ToInt32(this.objLoginType.FacilityID), "*", "*", 1, "LOAD", "A", this.BillID);


                    if (this.dtActiveDrops != null && sErrorReturn == "N")
                    {
                        this.ActiveLoadDefinitionrecCount = RecordCount;
                        this.dgvActivedrops.ItemsSource = GetActiveDropsDataTable().DefaultView;
                        CommonMethods.SetPagination(this.PageSize, this.PageIndex, this.TotalRecords, this.btnNext, this.btnPrevious);
                    }
                    else
                    {
                        this.dgvActivedrops.ItemsSource = null;
                        if (this.dtActiveDrops.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (this.dtActiveDrops.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }

                    }
                }
                catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException DataExp)
                {
                    if (DataExp.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(DataExp.Errormessage.ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ServiceExp)
                {
                    MsgBox(ServiceExp.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception exp)
                {
                    strLogPath = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " " + "MethodName:DisplayActiveLoadDefinition " + "Errormessage: " + exp.Message;
                    MsgBox(strLogPath, "MobileSupervisor", false, false);
                }
            }
            else
            {
                this.dgvActivedrops.ItemsSource = null;
            }
        }
        /// <summary>
        /// Order matters here: DisplayBillHeader sets BillID, which both grid loads use, and paging
        /// is reset before binding so both queries start at row 1. Unlike the 11-character path in
        /// MaskBillNo, this binds even when BillID is 0.
        /// </summary>
        private void Search_btn_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtBillNo.Text))
            {
                tcBill.SelectedIndex = 2;
                DisplayBillHeader();
                ResetpageIndex();
                BindDropAssignData();
                DisplayActiveLoadDefinition();
            }

        }
        /// <summary>
        /// Removes the character at index 3, the dash MaskBillNo inserts, before the query, so
        /// "123-4567890" is sent as "1234567890". Text shorter than 4 characters makes Remove throw
        /// ArgumentOutOfRangeException, which the general catch reports. A bill whose current
        /// facility name differs from the login facility is cleared and rejected.
        /// </summary>
        private void DisplayBillHeader()
        {
            if (!String.IsNullOrEmpty(txtBillNo.Text))
            {
                string strLogPath;
                try
                {
                    string sErrorReturn = string.Empty;
                    DataTable dt = billPresenter.getBillHeaderByNumber(ref sErrorReturn, this.txtBillNo.Text.Remove(3, 1));
                    // The facility comparison runs before the error out-parameter is checked, so
                    // row 0 must exist even for error results.
                    if (dt.Rows[0]["CURRENTFACILITYDISPLAYNAME"].ToString().Trim() == _logintype.FacilityName)
                    {
                        if (sErrorReturn == "N")
                        {
                            // A DataRow indexer returns DBNull rather than null for missing
                            // values, and DBNull prints as an empty string, so missing fields show
                            // blank.
                            this.txtShipAddr1.Text = dt.Rows[0]["shipperline"] != null ? dt.Rows[0]["shipperline"].ToString().Trim() : string.Empty;
                            this.txtConAddr1.Text = dt.Rows[0]["consigneeline"] != null ? dt.Rows[0]["consigneeline"].ToString().Trim() : string.Empty;
                            this.txtPCs.Text = dt.Rows[0]["piecesquantity"] != null ? dt.Rows[0]["piecesquantity"].ToString().Trim() : string.Empty;
                            this.txtUnits.Text = dt.Rows[0]["unitquantity"] != null ? dt.Rows[0]["unitquantity"].ToString().Trim() : string.Empty;
                            this.txtWght.Text = dt.Rows[0]["WEIGHT"] != null ? string.Format("{0:N0}", dt.Rows[0]["WEIGHT"]) : string.Empty;
                            this.txtFlags.Text = dt.Rows[0]["FLAGDISPLAY"] != null ? dt.Rows[0]["FLAGDISPLAY"].ToString().Trim() : string.Empty;
                            this.BillStatusCode = dt.Rows[0]["BILLSTATUS"] != null ? dt.Rows[0]["BILLSTATUS"].ToString().Trim() : string.Empty;
                            // Only the "Active" status is red; every other status, including an
                            // unrecognised one, is green.
                            lblStatus.Text = GetBillStatus(dt.Rows[0]["BILLSTATUS"].ToString());
                            if (lblStatus.Text == "Active")
                            {
                                lblStatus.Background = new SolidColorBrush(Colors.Red);
                                BillTab.Foreground = new SolidColorBrush(Colors.Red);
                            }
                            else
                            {
                                lblStatus.Background = new SolidColorBrush(Colors.Green);
                                BillTab.Foreground = new SolidColorBrush(Colors.Green);
                            }
                            BillID = (dt.Rows[0]["BILLHEADERID"] != null ? System.Convert.ToInt32(dt.Rows[0]["BILLHEADERID"].ToString().Trim()) : 0);
                        }
                        else
                        {
                            ClearBillHeaderInfo();
                            if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                            {
                                this.lblErrorMsg.Content = "Bill Not Found.";
                            }
                        }
                    }
                    else
                    {
                        ClearBillHeaderInfo();
                        MsgBox("Bill is not in current facility", "MobileSupervisor", false, false);

                    }
                }
                catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException DataExp)
                {
                    if (DataExp.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(DataExp.Errormessage.ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ServiceExp)
                {
                    MsgBox(ServiceExp.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception exp)
                {
                    strLogPath = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " " + "MethodName:DisplayBillHeader " + "Errormessage: " + exp.Message;
                    MsgBox(strLogPath, "MobileSupervisor", false, false);
                }
            }
        }
        /// <summary>
        /// Turns a one-letter status into display text; any other value, including null, gives an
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
            return string.Empty;
        }

        /// <summary>
        /// Also zeroes BillID, so later definition loads clear their grid instead of querying.
        /// BillStatusCode and the status colours keep their previous values.
        /// </summary>
        private void ClearBillHeaderInfo()
        {
            this.txtShipAddr1.Text = string.Empty;
            this.txtConAddr1.Text = string.Empty;
            this.txtPCs.Text = string.Empty;
            this.txtUnits.Text = string.Empty;
            this.txtWght.Text = string.Empty;
            this.txtFlags.Text = string.Empty;
            this.lblStatus.Text = string.Empty;
            this.BillID = 0;
        }
        /// <summary>
        /// Fetches one page of the bill's drop locations, sorted by ID ascending. The guard checks
        /// the text box rather than BillID, so a query can run with BillID 0.
        /// </summary>
        private void BindDropAssignData()
        {
            if (!string.IsNullOrEmpty(this.txtBillNo.Text))
            {
                string strLogPath;
                try
                {
                    string sErrorReturn = string.Empty;
                    int RecordCount = 0;
                    this.dtDrops = billPresenter.getBillDropLocations(ref sErrorReturn, this.startIndex + 1, this.PageSize, "ID", "ASC", ref RecordCount,
                                                                                    this.BillID);
                    if (this.dtDrops != null && sErrorReturn == "N")
                    {
                        this.DropAssignDatarecCount = RecordCount;
                        this.dgvDropAssign.ItemsSource = GetDropsDataTable().DefaultView;
                        CommonMethods.SetPagination(this.PageSize, this.PageIndex, this.TotalRecords, this.btnNext, this.btnPrevious);
                    }
                    else
                    {
                        this.dgvDropAssign.ItemsSource = null;
                        if (this.dtDrops.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (this.dtDrops.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }

                    }
                }
                catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException DataExp)
                {
                    if (DataExp.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(DataExp.Errormessage.ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ServiceExp)
                {
                    MsgBox(ServiceExp.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception exp)
                {
                    strLogPath = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " " + "MethodName:BindDropAssignData " + "Errormessage: " + exp.Message;
                    MsgBox(strLogPath, "MobileSupervisor", false, false);
                }
            }
        }

        /// <summary>
        /// Builds a fresh table with only the columns the grid shows; ImportRow copies values by
        /// matching column name. The rows on this page are PageSize when more rows follow,
        /// otherwise TotalRecords - (PageIndex - 1) * PageSize. For example, 12 records on page 3
        /// at offset 10 gives 2 rows, read from index 0 of the returned page.
        /// </summary>
        private DataTable GetDropsDataTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("DEFINITIONID");
            dt.Columns.Add("LOCATIONDISPLAY");
            dt.Columns.Add("USEDISPLAY");
            dt.Columns.Add("TRAILERNUMBER");
            dt.Columns.Add("ISLOCKED");

            this.TotalRecords = this.DropAssignDatarecCount;

            int iEnd = 0;
            if ((this.startIndex + this.PageSize) < this.TotalRecords)
            {
                iEnd = this.PageSize;
            }
            else
            {
                iEnd = this.TotalRecords - ((this.PageIndex - 1) * this.PageSize);
            }
            for (int i = 0; i < iEnd; i++)
            {
                // ISLOCKED "Y" becomes "True" and anything else "False", written back into dtDrops
                // before the copy so the grid and the click handlers see the same strings.
                if (this.dtDrops.Rows[i]["ISLOCKED"].ToString() == "Y")
                {
                    this.dtDrops.Rows[i]["ISLOCKED"] = "True";
                }
                else
                {
                    this.dtDrops.Rows[i]["ISLOCKED"] = "False";
                }
                dt.ImportRow(this.dtDrops.Rows[i]);
            }
            return dt;
        }
        /// <summary>
        /// Same page-size rule and ISLOCKED rewrite as GetDropsDataTable, using the unfiltered
        /// definition count and the definition columns.
        /// </summary>
        private DataTable GetActiveDropsDataTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("LOCATIONNUMBERSUBST");
            dt.Columns.Add("USEDISPLAY");
            dt.Columns.Add("STACKPOSITION");
            dt.Columns.Add("DEFINITIONSTATUS");
            dt.Columns.Add("cutTimeHHMM");
            dt.Columns.Add("PROFILEDEFSUNIT");
            dt.Columns.Add("ISLOCKED");

            this.TotalRecords = this.ActiveLoadDefinitionrecCount;

            int iEnd = 0;
            if ((this.startIndex + this.PageSize) < this.TotalRecords)
            {
                iEnd = this.PageSize;
            }
            else
            {
                iEnd = this.TotalRecords - ((this.PageIndex - 1) * this.PageSize);
            }
            for (int i = 0; i < iEnd; i++)
            {
                if (this.dtActiveDrops.Rows[i]["ISLOCKED"].ToString() == "Y")
                {
                    this.dtActiveDrops.Rows[i]["ISLOCKED"] = "True";
                }
                else
                {
                    this.dtActiveDrops.Rows[i]["ISLOCKED"] = "False";
                }
                dt.ImportRow(this.dtActiveDrops.Rows[i]);
            }
            return dt;
        }
        /// <summary>
        /// Lock path from the drop grid. It needs exactly one selected row, finds that row in
        /// dtDrops by ID, and asks for confirmation only when the row is unlocked. The lock uses
        /// the row's DEFINITIONID.
        /// </summary>
        private void dgvDropAssign_MouseUp(object sender, MouseButtonEventArgs e)
        {
            string UseDisplay = string.Empty;
            if (this.dgvDropAssign.SelectedItems.Count == 1)
            {
                DataRowView dtRow = (DataRowView)this.dgvDropAssign.SelectedItems[0];
                this.ID = dtRow["ID"] != null ? System.Convert.ToInt64(dtRow["ID"]) : 0;
                this.Profile_def_id = dtRow["DEFINITIONID"] != null ? System.Convert.ToInt64(dtRow["DEFINITIONID"]) : 0;
                UseDisplay = dtRow["USEDISPLAY"] != null ? dtRow["USEDISPLAY"].ToString() : string.Empty;
                for (int i = 0; i < dtDrops.Rows.Count; i++)
                {
                    if (this.ID == System.Convert.ToInt64(dtDrops.Rows[i]["ID"]) && dtDrops.Rows[i]["ISLOCKED"].ToString() == "False")
                    {
                        if (MsgBox("PRESS OK to Lock Bill " + this.txtBillNo.Text + " to definition " + UseDisplay, "MobileSupervisor", true, false))
                        {
                            LockBillDropLocation();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Lock path from the definition grid, where the row's ID is the definition id itself. The
        /// lookup of "id" finds the "ID" column because DataTable column names fall back to a
        /// case-insensitive match. After a confirmed lock, the drop grid is rebound from page 1.
        /// </summary>
        private void dgvActivedrops_MouseUp(object sender, MouseButtonEventArgs e)
        {
            string UseDisplay = string.Empty;
            if (this.dgvActivedrops.SelectedItems.Count == 1)
            {

                DataRowView dtRow = (DataRowView)this.dgvActivedrops.SelectedItems[0];

                this.Profile_def_id = dtRow["ID"] != null ? System.Convert.ToInt64(dtRow["ID"]) : 0;
                UseDisplay = dtRow["USEDISPLAY"] != null ? dtRow["USEDISPLAY"].ToString() : string.Empty;


                for (int i = 0; i < dtActiveDrops.Rows.Count; i++)
                {
                    if (this.Profile_def_id == System.Convert.ToInt64(dtActiveDrops.Rows[i]["id"]) && dtActiveDrops.Rows[i]["ISLOCKED"].ToString() == "False")
                    {
                        if (MsgBox("PRESS OK to Lock Bill " + this.txtBillNo.Text + " to definition " + UseDisplay, "MobileSupervisor", true, false))
                        {
                            LockBillDropLocation();
                            ResetpageIndex();
                            BindDropAssignData();
                        }
                    }

                }

            }
        }

        /// <summary>
        /// Clicking the definition tab while it is selected clears the filter text and reloads the
        /// unfiltered list from page 1.
        /// </summary>
        private void Available_MouseUp_1(object sender, MouseButtonEventArgs e)
        {
            if (tcBill.SelectedIndex == 1 && !string.IsNullOrEmpty(txtBillNo.Text))
            {
                this.ResetpageIndex();
                textBox2.Text = string.Empty;
                DisplayActiveLoadDefinition();
            }
        }
        /// <summary>
        /// Clicking the drop tab while it is selected reloads the drop grid from page 1.
        /// </summary>
        private void TabItem_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (tcBill.SelectedIndex == 0 && !string.IsNullOrEmpty(txtBillNo.Text))
            {
                this.ResetpageIndex();
                BindDropAssignData();
            }
        }

        /// <summary>
        /// Filter button: it always starts from page 1 and passes the trimmed filter text.
        /// </summary>
        private void button1_Click_1(object sender, RoutedEventArgs e)
        {
            string strLogPath;
            try
            {
                this.ResetpageIndex();
                DisplayFilterActiveLoadDefinition(textBox2.Text.ToString().Trim());
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException DataExp)
            {
                if (DataExp.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(DataExp.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ServiceExp)
            {
                MsgBox(ServiceExp.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception exp)
            {
                strLogPath = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " " + "MethodName:DisplayActiveLoadDefinition " + "Errormessage: " + exp.Message;
                MsgBox(strLogPath, "MobileSupervisor", false, false);
            }
        }
        /// <summary>
        /// Works like DisplayActiveLoadDefinition, but sends the search text in the second wildcard
        /// position, sorts by USEDISPLAY and stores its own count. Next and Previous call the
        /// unfiltered query through UpdateStatusAndBind, so the filter text is not sent with later
        /// page requests. With no bill id, the grid is left as it is.
        /// </summary>
        private void DisplayFilterActiveLoadDefinition(string SearchText)
        {
            this.lblErrorMsg.Content = string.Empty;
            if (this.BillID > 0)
            {
                string strLogPath;
                try
                {
                    string sErrorReturn = string.Empty;
                    int RecordCount = 0;
                    this.dtActiveDrops = billPresenter.getActiveLoadDefinitionsForFacility(ref sErrorReturn, this.startIndex + 1, this.PageSize, "USEDISPLAY", "ASC", ref RecordCount,
                                                                                    System.Convert.ToInt32(this.objLoginType.FacilityID), "*", SearchText, 1, "LOAD", "A", this.BillID); ;

                    if (this.dtActiveDrops != null && sErrorReturn == "N")
                    {
                        this.FilterActiveLoadDefinition = RecordCount;
                        this.dgvActivedrops.ItemsSource = GetActiveDropsFilterDataTable().DefaultView;
                        CommonMethods.SetPagination(this.PageSize, this.PageIndex, this.TotalRecords, this.btnNext, this.btnPrevious);
                    }
                    else if (this.dtActiveDrops.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (this.dtActiveDrops.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (this.dtActiveDrops.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        // This code empties the grid without a message, while the other two codes
                        // show ErrorCodes descriptions.
                        this.dgvActivedrops.ItemsSource = null;
                    }
                }
                catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException DataExp)
                {
                    if (DataExp.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(DataExp.Errormessage.ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ServiceExp)
                {
                    MsgBox(ServiceExp.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception exp)
                {
                    strLogPath = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " " + "MethodName:DisplayActiveLoadDefinition " + "Errormessage: " + exp.Message;
                    MsgBox(strLogPath, "MobileSupervisor", false, false);
                }
            }
        }
        /// <summary>
        /// Same as GetActiveDropsDataTable except that TotalRecords comes from the filtered count.
        /// </summary>
        private DataTable GetActiveDropsFilterDataTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("LOCATIONNUMBERSUBST");
            dt.Columns.Add("USEDISPLAY");
            dt.Columns.Add("STACKPOSITION");
            dt.Columns.Add("DEFINITIONSTATUS");
            dt.Columns.Add("cutTimeHHMM");
            dt.Columns.Add("PROFILEDEFSUNIT");
            dt.Columns.Add("ISLOCKED");

            this.TotalRecords = this.FilterActiveLoadDefinition;

            int iEnd = 0;
            if ((this.startIndex + this.PageSize) < this.TotalRecords)
            {
                iEnd = this.PageSize;
            }
            else
            {
                iEnd = this.TotalRecords - ((this.PageIndex - 1) * this.PageSize);
            }
            for (int i = 0; i < iEnd; i++)
            {
                if (this.dtActiveDrops.Rows[i]["ISLOCKED"].ToString() == "Y")
                {
                    this.dtActiveDrops.Rows[i]["ISLOCKED"] = "True";
                }
                else
                {
                    this.dtActiveDrops.Rows[i]["ISLOCKED"] = "False";
                }
                dt.ImportRow(this.dtActiveDrops.Rows[i]);
            }
            return dt;
        }

        /// <summary>
        /// Shows a modal, topmost alert. The cancel button is labelled NO and hidden unless
        /// requested, and OkButton relabels OK as YES. The dialog result is returned, and callers
        /// treat true as confirmation. Any exception, including a null dialog result, returns
        /// false.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                frmAlertPopUp alertPopup = new frmAlertPopUp(DialogMsg, Title);
                alertPopup.Topmost = true;
                if (OkButton) { alertPopup.BtnOKText = "YES"; }
                alertPopup.BtnCancelText = "NO";
                if (!DisplayCancelButton) { alertPopup.DisplayCancel = Visibility.Hidden; }
                return alertPopup.ShowDialog().Value;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Unlock path from the Locked toggle. The selected drop row must be locked ("True" in
        /// dtDrops). The toggle binding is OneWay, so the grid is reloaded on both OK and cancel to
        /// restore the toggle state from data. On OK the unlock runs first, and the bill is
        /// re-coded only when the unlock succeeded.
        /// </summary>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            string UseDisplay = string.Empty;
            if (this.dgvDropAssign.SelectedItems.Count == 1)
            {
                DataRowView dtRow = (DataRowView)this.dgvDropAssign.SelectedItems[0];
                // Reads the selection the same way dgvDropAssign_MouseUp does, but it acts only on
                // rows already marked "True".
                this.ID = dtRow["ID"] != null ? System.Convert.ToInt64(dtRow["ID"]) : 0;
                this.Profile_def_id = dtRow["DEFINITIONID"] != null ? System.Convert.ToInt64(dtRow["DEFINITIONID"]) : 0;
                UseDisplay = dtRow["USEDISPLAY"] != null ? dtRow["USEDISPLAY"].ToString() : string.Empty;
                for (int i = 0; i < dtDrops.Rows.Count; i++)
                {
                    if (this.ID == System.Convert.ToInt64(dtDrops.Rows[i]["ID"]) && dtDrops.Rows[i]["ISLOCKED"].ToString() == "True")
                    {
                        if (MsgBox("PRESS OK to UnLock Bill " + this.txtBillNo.Text + " to definition " + UseDisplay, "MobileSupervisor", true, false))
                        {
                            UnLockBillDropLocation();
                            // boolUnlockDone was reset at the start of the unlock call, so a
                            // success from an earlier toggle cannot trigger CodeBill here.
                            if (this.boolUnlockDone)
                            {
                                CodeBill();
                            }
                            ResetpageIndex();
                            BindDropAssignData();
                        }
                        else
                        {
                            ResetpageIndex();
                            BindDropAssignData();
                        }
                    }


                }
            }
        }

        #endregion

        /// <summary>
        /// Empties the bill number. With empty text, MaskBillNo and the tab handlers do nothing, so
        /// the header fields and BillID keep their previous values.
        /// </summary>
        private void Clear_btn_Click(object sender, RoutedEventArgs e)
        {
            txtBillNo.Text = string.Empty;
            txtBillNo.Focus();
        }


    }
}
