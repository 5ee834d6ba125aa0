/*
 * Moves one bill from its current manifest to another manifest that the user finds by search. The
 * constructor fills read-only labels with the bill's current manifest, facility, location and
 * trailer, and takes the user's role, region and facility from the application-wide LoginType. The
 * user picks a door, bay, trailer or manifest radio button, types a number directly or through the
 * numeric keypad, and searches. LoadManifestData pads that code, and GetManifestDetail asks
 * ManifestPresenter for the manifest and stores its ID in toManifestid. The transfer button then
 * passes BillID and toManifestid to BillPresenter and closes the hosting window when it succeeds,
 * while error paths report through MsgBox.
 */
namespace MobileSupervisor.View
{
    using ZaltatecIT.ExceptionHelper;
    using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
    using ZaltatecIT.MobileSupervisor.Presenters;
    using ZaltatecIT.MobileSupervisor.Services.Entities;
    using System;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for frmTransferBill.xaml
    /// </summary>
    public partial class frmTransferBill : Page, IManifestView, IBillView
    {
      
        #region Private Variables

        /// <summary>
        /// Result of the last manifest search; its first row feeds the header labels and its rows
        /// feed both detail grids through the shared paging window.
        /// </summary>
        private DataTable dtHeader { get; set; }

        /// <summary>
        /// Signature of the grid mouse-up event; the constructor subscribes
        /// frmLeaveOnBoardDestination_dgvDestinationMouseup, so the event is not null when the grid
        /// is clicked after construction.
        /// </summary>
        public delegate void dgvDestinationdelegate(object sender, System.EventArgs e);

        public event dgvDestinationdelegate dgvDestinationMouseup;

        /// <summary>
        /// Both presenters are created in the constructor with this page passed in as their view.
        /// </summary>
        private ManifestPresenter manifestPresenter;
        private BillPresenter billPresenter;
        #region Properties

        /// <summary>
        /// One-based page counter, set to 1 in the constructor and moved by the Previous and Next
        /// buttons.
        /// </summary>
        private int PageIndex { get; set; }
        /// <summary>
        /// Row count of whichever table was windowed last; destination and manifest windowing both
        /// overwrite it, so the paging buttons act on the table that set it most recently.
        /// </summary>
        private int TotalRecords { get; set; }
        /// <summary>
        /// Zero-based index of the first row shown; windowing copies rows from startIndex up to but
        /// not including startIndex + PageSize, clamped to TotalRecords.
        /// </summary>
        private int startIndex { get; set; }
        /// <summary>
        /// Rows per page for every grid window on this page.
        /// </summary>
        private int PageSize = 4;
        private long RoleID { get; set; }
        private long RegionID { get; set; }
        private long RegionTypeID { get; set; }
        private int ProfileRoleID { get; set; }
        private long DefaultRegionTypeID { get; set; }
        private string DefaultRoleName { get; set; }
        private long FacilityID { get; set; }
        private DataTable dtRoles { get; set; }
        private DataTable dtDestination { get; set; }
        private DataTable dtFacilities { get; set; }
        private string strRoleName { get; set; }
        private string strRegionName { get; set; }
        /// <summary>
        /// Bill to move; it is passed to TransferBill together with toManifestid.
        /// </summary>
        private int BillID { get; set; }
        /// <summary>
        /// Target manifest for the transfer; it is set only by a successful search and is cleared
        /// to 0 by ResetAll, so a failed search leaves no target.
        /// </summary>
        private int toManifestid { get; set; }
        private string SearchType { get; set; }
        /// <summary>
        /// Search text after LoadManifestData pads it; GetManifestDetail sends this field, not the
        /// raw box text, to the presenter.
        /// </summary>
        private string SearchCode { get; set; }
        private int NextCount { get; set; }
        private string CurrentFacility { get; set; }
        private string ManifestNumber { get; set; }
        private string LocationNumber { get; set; }
        private string TrailerNumber { get; set; }

        /// <summary>
        /// Local status of the searched manifest; the value PUD turns on the warning label.
        /// </summary>
        private string Localstatusmanifestcode { get; set; }

        /// <summary>
        /// Lazily creates an empty LoginType when none is stored, so a null from the application
        /// properties still leaves an object to read IDs from.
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

        #endregion Properties

        #endregion Private Variables

        #region Public Variables
        private string strBillNumber { get; set; }
        #endregion Public Variables

        #region Constructors

        /// <summary>
        /// The parameters describe the bill and where it is now; they only fill labels and fields,
        /// and the target manifest comes later from the search. The cast of
        /// Application.Current.Properties["objLoginType"] yields null when the key is missing, and
        /// the property getter then substitutes a new LoginType. The presenters and keypad are
        /// created before BindDesinationData runs.
        /// </summary>
        public frmTransferBill(string billNumber,int billID,string currentFacility,string manifestNumber, string locationNumber,string trailerNumber)
        {
            InitializeComponent();
            strRegionName = string.Empty;
            strRoleName = string.Empty;
            txtheader.Text = ("Please select a manifest to transfer bill " + billNumber + " to.");
            billPresenter = new BillPresenter(this);
            this.BillID = billID;
            this.CurrentFacility = currentFacility;
            this.ManifestNumber = manifestNumber;
            this.LocationNumber = locationNumber;
            this.TrailerNumber = trailerNumber;
            this.strBillNumber = billNumber;
            this.txtManifest.Content = ManifestNumber;
            this.txtFacility.Content = currentFacility;
            this.txtLocation.Content = LocationNumber;
            this.txtTrailer.Content = trailerNumber;
            PageIndex = 1;
            this.TotalRecords = 0;
            this.startIndex = 0;
            this.NextCount = 1;
            objLoginType = (LoginType)System.Windows.Application.Current.Properties["objLoginType"];
            this.RoleID = objLoginType.RoleID;
            this.RegionID = objLoginType.RegionID;
            this.FacilityID = objLoginType.FacilityID;
            DefaultRegionTypeID = 0;
            dgvDestinationMouseup += new dgvDestinationdelegate(frmLeaveOnBoardDestination_dgvDestinationMouseup);
            keyPad = new NumericKeyPad();
            manifestPresenter = new ManifestPresenter(this);
            BindDesinationData();
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// To load lane widgets
        /// </summary>
        private void btnPreview_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string strErrorHelper = string.Empty;
            try
            {
                // Steps the window back one page, or snaps to 0 if fewer than PageSize rows
                // precede it. Example with PageSize 4: startIndex 8 becomes 4, and startIndex 3
                // becomes 0.
                PageIndex--;

                if (startIndex > PageSize)
                {
                    startIndex = startIndex - PageSize;
                }
                else
                {
                    startIndex = 0;
                }
                UpdateStatusAndBind();
            }
            #region Catch
            catch (DataLayerCustomException ex)
            {
                // Data-layer errors whose text mentions a communication error show the
                // NETWORKERROR description. Other data-layer and service-layer errors show their
                // own message, and any other exception shows the class, method and exception text.
                // The later handlers on this page follow the same pattern.
                if (ex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception e1)
            {
                strErrorHelper = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrev_Click Errormessage: " + e1.Message;
                MsgBox(strErrorHelper, "MobileSupervisor", false, false);
            }
            #endregion
        }

        /// <summary>
        /// To load lane widgets
        /// </summary>
        private void btnNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string strErrorHelper = string.Empty;
            try
            {
                PageIndex++;
                // Moves forward a full page while one remains, otherwise jumps to the start of the
                // last partial page. Example with 10 rows: startIndex 4 goes to 8 because 8 < 10;
                // from 8, 12 is not below 10, so it becomes 10 / 4 * 4 = 8.
                if (startIndex + PageSize < TotalRecords)
                {
                    startIndex = startIndex + PageSize;
                }
                else
                {
                    // Integer division rounds TotalRecords down to a multiple of PageSize.
                    startIndex = (TotalRecords / PageSize) * PageSize;
                }
                UpdateStatusAndBind();
            }
            #region Catch
            catch (DataLayerCustomException ex)
            {
                if (ex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception e1)
            {
                strErrorHelper = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNext_Click Errormessage: " + e1.Message;
                MsgBox(strErrorHelper, "MobileSupervisor", false, false);
            }
            #endregion
        }

        #region Functions

        /// <summary>
        /// To update lane widgets
        /// </summary>      
        private void UpdateStatusAndBind()
        {
            BindDesinationData();
        }

        /// <summary>
        /// To bind destination data
        /// </summary>
        /// <returns></returns>
        private DataTable GetDestinationDataTable()
        {
            // Builds a four-column table and copies into it only the rows of dtDestination inside
            // the current page window. Example: 10 rows with startIndex 8 gives endIndex 10, so
            // rows 8 and 9 are copied.
            DataTable dtDestinations = new DataTable();
            dtDestinations.Columns.Add("DESTINATIONDSPNAME");
            dtDestinations.Columns.Add("COUNT");
            dtDestinations.Columns.Add("totalHUsLoaded");
            dtDestinations.Columns.Add("totalWeightLoaded");
            // dtDestination must be set before this runs, since its row count is read directly.
            this.TotalRecords = dtDestination.Rows.Count;
            int endIndex = 0;
            if ((startIndex + PageSize) < TotalRecords)
            {
                endIndex = startIndex + PageSize;
            }
            else
            {
                endIndex = TotalRecords;
            }
            for (int i = startIndex; i < endIndex; i++)
            {
                dtDestinations.ImportRow(dtDestination.Rows[i]);
            }
            return dtDestinations;
        }
        #endregion Functions

        private void btnback_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        
        #region Functions

        /// <summary>
        /// To close current window while click on Logout buttoin
        /// </summary>
        private void btnLogout_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Closing relies on this page being the direct content of a Window, because Parent is
            // cast to Window.
            Window wd = (Window)this.Parent;
            wd.Close();
        }

        private void dgvDestination_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }
        #endregion Functions


        /// <summary>
        /// To display manifest detail based on search
        /// </summary>
        
        private void GetManifestDetail(string searchType)
        {
            // Does nothing when the search box is empty.
            if (!string.IsNullOrEmpty(this.txtManifestNo.Text))
            {
                string strErrorHelper = string.Empty;
                try
                {
                    string coutVal = string.Empty;
                    // coutVal comes back through ref. The code treats N as a found manifest, and
                    // any other value means the first row carries an error CODE.
                    dtHeader = manifestPresenter.searchManifest(ref coutVal, SearchCode, searchType);

                    if ((dtHeader != null) && (coutVal == "N"))
                    {
                        // Only the first row supplies the header labels and the target ID. MaskNos
                        // inserts a hyphen after the third character of values that have eight or
                        // more characters and no hyphen.
                        this.manifest_Number.Content = dtHeader.Rows[0]["MANIFESTNUMBER"] != null ? MaskNos(dtHeader.Rows[0]["MANIFESTNUMBER"].ToString().Trim()) : string.Empty;
                        Localstatusmanifestcode = dtHeader.Rows[0]["LOCALMANIFESTSTATUSCODE"] != null ? MaskNos(dtHeader.Rows[0]["LOCALMANIFESTSTATUSCODE"].ToString().Trim()) : string.Empty;
                        // The status passes through MaskNos first, so a short status code such as
                        // PUD comes back unchanged and still matches.
                        if (Localstatusmanifestcode == "PUD")
                        {
                            WarningMessage.Content = "Warning: To Manifest is in PUD Status.";
                            WarningMessage.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            WarningMessage.Content = string.Empty;
                            WarningMessage.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        // Stores the target for the transfer button; Convert.ToInt32 throws on
                        // DBNull, and the general catch below reports that.
                        toManifestid = Convert.ToInt32(dtHeader.Rows[0]["ID"]);
                        this.unit_Number.Content = dtHeader.Rows[0]["UNIT"] != null ? dtHeader.Rows[0]["UNIT"].ToString().Trim() : string.Empty;
                        // Both grids window dtHeader with the shared startIndex and PageSize, so
                        // each shows at most four rows, starting wherever the paging buttons left
                        // startIndex.
                        this.dgManifestDetail.ItemsSource = GetManifestDetailDataTable().DefaultView;
                        this.dgManifestBills.ItemsSource = GetManifestDetailBillsDataTable().DefaultView;
                    }
                    else
                        if (dtHeader.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            // Error code FMA0007 clears the grids and labels. With other codes the
                            // screen keeps the cleared state that ResetAll set before the search.
                            this.dgManifestDetail.ItemsSource = null;
                            this.dgManifestBills.ItemsSource = null;
                            manifest_Number.Content =string.Empty;
                            unit_Number.Content = string.Empty;
                        }

                }
                #region Catch
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage, "DataLayerCustomException", false, false);
                    }
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage + " Please contact Help Desk.", "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    strErrorHelper = "ViewName: DOCKAutomation.View ClassType:" + this.GetType().Name + " MethodName:DisplayManifestHeader Errormessage: " + ex.Message;
                    MsgBox(strErrorHelper + " Please contact Help Desk.", "MobileSupervisor", false, false);
                }
                #endregion
            } 
        }

        /// <summary>
        /// Example: 12345678 becomes 123-45678, while 1234567, 123-45678, null and empty input come
        /// back unchanged.
        /// </summary>
        private string MaskNos(string unMask)
        {
            if (!string.IsNullOrEmpty(unMask))
            { 
                if ((unMask.Length >= 8) && (!unMask.Contains("-")))
			  {  
				  return unMask.Substring(0, 3) + "-" + unMask.Substring(3);   
			  }         
			}         
			return unMask;   
        } 


        /// <summary>
        /// Method to get table for Manifest Bills
        /// </summary>
        /// <returns>Manifest Bills Table</returns>

        private DataTable GetManifestDetailBillsDataTable()
        {
            // Builds the six loaded and pending totals columns, resets TotalRecords to the search
            // result's row count and copies the rows in the current window.
            DataTable dtFreight = new DataTable();
            dtFreight.Columns.Add("TOTALBILLSLOADED");
            dtFreight.Columns.Add("TOTALHUSLOADED");
            dtFreight.Columns.Add("TOTALWEIGHTLOADED");
            dtFreight.Columns.Add("TOTALBILLSPENDING");
            dtFreight.Columns.Add("TOTALHUSPENDING");
            dtFreight.Columns.Add("TOTALWEIGHTPENDING");
            this.TotalRecords = dtHeader.Rows.Count;
            int endIndex = 0;
            if ((startIndex + PageSize) < TotalRecords)
            {
                endIndex = startIndex + PageSize;
            }
            else
            {
                endIndex = TotalRecords;
            }
            for (int i = startIndex; i < endIndex; i++)
            {
                dtFreight.ImportRow(dtHeader.Rows[i]);
            }
            return dtFreight;
        }

        /// <summary>
        /// Method to get table for Manifest Detail
        /// </summary>
        /// <returns>Manifest Detail Table</returns>

        private DataTable GetManifestDetailDataTable()
        {
            // Uses the same windowing as the bills table, but with eleven descriptive columns
            // taken from the same search rows.
            DataTable dtManifest = new DataTable();
            dtManifest.Columns.Add("OWNERALPHACODE");
            dtManifest.Columns.Add("LOCATIONDISPLAY");
            dtManifest.Columns.Add("ORIGINALPHACODE");
            dtManifest.Columns.Add("DESTINATIONALPHACODE");
            dtManifest.Columns.Add("TOTALCUBELOADED");
            dtManifest.Columns.Add("LOADTYPEDESCRIPTION");
            dtManifest.Columns.Add("LOCALMANIFESTSTATUSSHORTDESC");
            dtManifest.Columns.Add("HISTLOCATIONACTIVITYSHORTDES");
            dtManifest.Columns.Add("LOCATIONACTIVITYSHORTDESC");
            dtManifest.Columns.Add("MANIFESTCLASS");
            dtManifest.Columns.Add("DEFINITIONACTION");
            this.TotalRecords = dtHeader.Rows.Count;
            int endIndex = 0;
            if ((startIndex + PageSize) < TotalRecords)
            {
                endIndex = startIndex + PageSize;
            }
            else
            {
                endIndex = TotalRecords;
            }
            for (int i = startIndex; i < endIndex; i++)
            {
                dtManifest.ImportRow(dtHeader.Rows[i]);
            }
            return dtManifest;
        }


        /// <summary>
        /// To load manifest data
        /// </summary>
        private void LoadManifestData()
        {
            // Clears the previous result first, so an abandoned or failed search leaves no earlier
            // toManifestid for the transfer.
            ResetAll();

            if (txtManifestNo.Text.Trim() != string.Empty)
            {
                // The first checked radio button wins. Door and bay codes are left-padded to three
                // characters and manifest codes to six, so 7 becomes 007 and 1234 becomes 001234;
                // trailer text is sent as typed. Reading IsChecked.Value needs each checked state
                // to be non-null.
                if (rbDoor.IsChecked.Value)
                {
                    this.SearchType = "D";
                    this.SearchCode = txtManifestNo.Text.Trim().PadLeft(3, '0');
                    rbDoor.IsChecked = true;
                }
                else if (rbBay.IsChecked.Value)
                {
                    rbBay.IsChecked = true;
                    this.SearchType = "B";
                    this.SearchCode = txtManifestNo.Text.Trim().PadLeft(3, '0');
                }
                else if (rbTLR.IsChecked.Value)
                {
                    this.SearchType = "T";
                    this.SearchCode = txtManifestNo.Text.Trim();
                    rbTLR.IsChecked = true;
                }
                else if (rbManifest.IsChecked.Value)
                {
                    this.SearchType = "M";
                    this.SearchCode = txtManifestNo.Text.Trim().PadLeft(6, '0'); 
                    rbManifest.IsChecked = true;
                }
                else
                {
                    // No search type is selected, so nothing is searched.
                    ResetAll();
                    return;
                }
                this.GetManifestDetail(this.SearchType);
            }
            else
            {
                ResetAll();
            }
        }

        /// <summary>
        /// To Reset All values
        /// </summary>
        private void ResetAll()
        {
            // Called before every search and whenever a search-type radio button is checked. It
            // does not touch WarningMessage, which keeps its last state until the next successful
            // search sets it.
            this.dgManifestDetail.ItemsSource = null;
            this.dgManifestBills.ItemsSource = null;
            manifest_Number.Content = string.Empty;
            unit_Number.Content = string.Empty;
            toManifestid = 0;
        }




        /// <summary>
        /// Bind Lane validation data
        /// </summary>
        private void BindDesinationData()
        {
            // Only reports errors. When dtDestination holds data, the CODE in its first row is
            // matched against four known codes and the matching description is shown; any other
            // code shows nothing. Because Rows[0] is read, a non-null table needs at least one
            // row.
            string strErrorHelper = string.Empty;
            try
            {
                string coutVal = string.Empty;
                if (dtDestination != null)
                {
                    if (dtDestination.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtDestination.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtDestination.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtDestination.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                    }
                }

            }
            #region Catch
            catch (DataLayerCustomException ex)
            {
                if (ex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception e1)
            {
                strErrorHelper = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindLnsData Errormessage: " + e1.Message;
                MsgBox(strErrorHelper, "MobileSupervisor", false, false);
            }
            #endregion
        }

        #region btnBack/btnCancel

        private void btnBack_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// To select destination by left button click
        /// </summary>
        private void dgvDestination_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Forwards the grid click to the event, which the constructor wired to
            // frmLeaveOnBoardDestination_dgvDestinationMouseup.
            dgvDestinationMouseup(sender, e);
        }

        private void frmLeaveOnBoardDestination_dgvDestinationMouseup(object sender, EventArgs e)
        {
        }

        #endregion Events

        private void image1_ImageFailed(object sender, System.Windows.ExceptionRoutedEventArgs e)
        {

        }

        private void image1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The close image closes the hosting window the same way as Close.
            Window wd = (Window)this.Parent;
            wd.Close();
        }

        public void Close()
        {
            // Closes the hosting window, with the same reliance on Parent being a Window as the
            // logout button.
            Window wd = (Window)this.Parent;
            wd.Close();
        }

        private void rbDoor_Checked(object sender, RoutedEventArgs e)
        {
            // Changing the search type clears the result, so toManifestid cannot refer to a search
            // made under another type.
            ResetAll();
        }

        private void rbBay_Checked(object sender, RoutedEventArgs e)
        {
            ResetAll();
        }

        private void rbTrailer_Checked(object sender, RoutedEventArgs e)
        {
            ResetAll();
        }

        private void txtManifestNo_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        NumericKeyPad keyPad;
        private LoginType _logintype;

        private void bdrKeyPad_Click(object sender, RoutedEventArgs e)
        {

            // The keypad instance is created once in the constructor and reused. Each click adds
            // UpdateFloorText to its UpdateSealText event again before showing it modally.
            keyPad.UpdateSealText += new NumericKeyPad.DelUpdateSealText(this.UpdateFloorText);
            keyPad.ShowDialog();
        }

        void UpdateFloorText(string text)
        {
            // Copies the keypad text into the search box; no search runs until the Search button
            // is pressed.
            this.txtManifestNo.Text = text;
        }

        private void rbManifest_Checked(object sender, RoutedEventArgs e)
        {
            ResetAll();
        }

        private void button3_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // Only checks that the box has text; if no search has succeeded, toManifestid is 0
            // and the service refuses the transfer (FMA0027).
            if (!string.IsNullOrEmpty(this.txtManifestNo.Text))
            {
                string strErrorHelper = string.Empty;
                try
                {
                    string coutVal = string.Empty;
                   // This local table shadows the dtHeader field, so the search result the grids
                   // show stays intact.
                   DataTable dtHeader = billPresenter.TransferBill(ref coutVal, BillID, toManifestid, "N");

                    // When coutVal is N, the transfer went through, and the page shows a
                    // confirmation and closes its window.
                    if (coutVal == "N")
                    {
                        MsgBox("Bill Transfer was successful.", "MobileSupervisor", false, false);
                        this.Close();
                    }
                    else
                        if (dtHeader.Rows[0]["CODE"].ToString() == "FMA0027")
                        {
                            // Reached when coutVal is not N, and the CODE in the first row picks
                            // the message. FMA0027 and FMA0283 show the service's HELPMESSAGE,
                            // while FMA9997, FMA9999 and FMA0026 use ErrorCodes descriptions.
                            // FMA0004 shows a fixed text, and any other code puts a generic notice
                            // before HELPMESSAGE.
                            MsgBox(dtHeader.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                        }
                        else
                        if (dtHeader.Rows[0]["CODE"].ToString() == "FMA9997")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                        }
                        else
                        if (dtHeader.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }
                        else
                        if (dtHeader.Rows[0]["CODE"].ToString() == "FMA0283")
                        {
                            MsgBox(dtHeader.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                        }
                        else
                        if (dtHeader.Rows[0]["CODE"].ToString() == "FMA0004")
                        {
                            MsgBox("Row Not Found for Manifest Detail.", "MobileSupervisor", false, false);
                        }
                        else
                        if (dtHeader.Rows[0]["CODE"].ToString() == "FMA0026")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0026").ToString(), "MobileSupervisor", false, false);
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtHeader.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                        }

                }
                #region Catch
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage, "DataLayerCustomException", false, false);
                    }
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage + " Please contact Help Desk.", "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    strErrorHelper = "ViewName: DOCKAutomation.View ClassType:" + this.GetType().Name + " MethodName:TransferBill Errormessage: " + ex.Message;
                    MsgBox(strErrorHelper + " Please contact Help Desk.", "MobileSupervisor", false, false);
                }
                #endregion
            }
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Runs the padded search and, when it succeeds, sets toManifestid for the transfer
            // button.
            this.LoadManifestData();
        }

        #region  Pop Messaging

        /// <summary>
        ///  To display a message box
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                // Shows frmAlertPopUp modally and on top, then returns its dialog result. The
                // cancel label is set to NO and the button is hidden unless DisplayCancelButton is
                // true, while OkButton only relabels OK to YES. A null result makes the bool cast
                // throw, and the catch turns that, or any other popup failure, into false. Every
                // call on this page passes false for both flags, so the cancel button is hidden.
                frmAlertPopUp popup = new frmAlertPopUp(DialogMsg, Title);
                popup.Topmost = true;
                if (OkButton)
                {
                    popup.BtnOKText = "YES";
                }
                popup.BtnCancelText = "NO";
                if (!DisplayCancelButton)
                {
                    popup.DisplayCancel = System.Windows.Visibility.Hidden;
                }
                bool? result = popup.ShowDialog();
                return (bool)result;

            }
            catch (Exception)
            { return false; }
        }

        #endregion Message Box
    }
}
