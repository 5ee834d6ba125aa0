/*
 * Places one location on hold with a reason chosen from a paged list, on a WPF page. The
 * constructor copies facility, door/bay and location number from a HoldActive object, reads the
 * login object from application properties, and creates alert and location presenters that take
 * this page as their view. It then loads the hold reasons and the location summary. The full
 * reason table is kept in dtReasons and shown four rows at a time, and startIndex moves the window
 * when Previous or Next is pressed. The Hold handler asks for confirmation through MsgBox, sends
 * the location, door/bay and selected reason ID to the alert presenter, and shows a message chosen
 * by the returned code.
 */
using ZaltatecIT.ExceptionHelper;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.CommonShared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MobileSupervisor.View
{
    public partial class frmHoldActiveLoc : Page, IAlertView, ILocationview
    {
        #region Reference Variables

        /// <summary>
        /// Touch-tracking state for dgvReasons: TouchMove widens the Y range from _minimum to
        /// _maximum, and TouchUp reads the spread and then resets both to 0, so 0 also means no
        /// drag is in progress.
        /// </summary>
        private TouchPoint _movePoint;
        private double _minimum;
        private double _maximum;

        /// <summary>
        /// Both presenters are built in the constructor with this page passed as their view, so
        /// they must exist before any Bind method runs.
        /// </summary>
        private AlertPresenter alertPresenter;
        private LocationPresenter locationPresenter;

        LoginType _logintype;

        /// <summary>
        /// Copied from the HoldActive argument in the constructor; _LocationNumber and _DoororBay
        /// are sent with the hold request.
        /// </summary>
        private int _facilityid;
        private string _DoororBay;
        private string _LocationNumber;

        #endregion

        #region properties
        /// <summary>
        /// The getter creates a new LoginType whenever the field is null, so reading this property
        /// yields an object even if the application property held none.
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
        /// One-based page counter, starting at 1 and changed by Previous/Next; it is passed to
        /// CommonMethods.SetPagination along with PageSize and TotalRecords.
        /// </summary>
        private int PageIndex { get; set; }
        /// <summary>
        /// Number of reason rows shown per page; it is the step size for startIndex.
        /// </summary>
        private int PageSize = 4;
        private int MaxPageSize = 1000;
        /// <summary>
        /// Row count of the full dtReasons table, refreshed each time GetReasonsDataTable slices a
        /// page.
        /// </summary>
        private int TotalRecords { get; set; }
        /// <summary>
        /// Zero-based index in dtReasons of the first row on the current page.
        /// </summary>
        private int startIndex { get; set; }

        /// <summary>
        /// Receives the IsFliporder value returned with the location summary.
        /// </summary>
        private string strIsFlip { get; set; }

        /// <summary>
        /// ID of the selected reason; 0 means no usable reason, and the hold call is then skipped.
        /// </summary>
        private Int64 ReasonID { get; set; }
        /// <summary>
        /// The complete reason table from the presenter; the grid only ever shows a slice of it.
        /// </summary>
        private DataTable dtReasons { get; set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Order matters here: paging fields are reset and presenters created before
        /// BindReasonsData and BindLocationData, because both Bind methods call the presenters and
        /// the reason slice reads startIndex.
        /// </summary>
        public frmHoldActiveLoc(HoldActive objholdActive)
        {
            InitializeComponent();

            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            ReasonID = 0;

            _facilityid = objholdActive.Facilityid;
            _DoororBay = objholdActive.DoororBay;
            _LocationNumber = objholdActive.LocationNumber;

            // A missing "objLoginType" entry casts to null, and the property getter then
            // substitutes a fresh LoginType.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];

            alertPresenter = new AlertPresenter(this);
            locationPresenter = new LocationPresenter(this);
            // With startIndex at 0, the first call shows the first page of reasons.
            BindReasonsData();
            BindLocationData(objholdActive);
            // The header panel's button goes back in navigation history, the same as btnback.
            headerManagePnl.OnButtonClick += new Controls.WindowHeaderPanel.ClickOnButton(headerManagePnl_OnButtonClick);
        }

        private void headerManagePnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            // GoBack is attempted only when there is history, so a page opened directly stays put.
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Steps back one page and refetches reasons. With PageSize 4, a startIndex of 8 becomes 4.
        /// A startIndex of 4 is not greater than 4, so it is set to 0, which gives the same result
        /// as subtracting.
        /// </summary>
        private void btnPreview_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string exceptionMessage = string.Empty;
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
                this.BindReasonsData();
                // If no row is selected after the grid is rebound, Hold is disabled, because a row
                // from the previous page can no longer be chosen.
                if (dgvReasons.SelectedItems.Count == 0)
                {
                    btnHold.IsEnabled = false;
                }
            }
            catch (DataLayerCustomException dlex)
            {
                // A data-layer error whose text contains "communication error" is shown as the
                // NETWORKERROR description; any other data-layer error shows its own message.
                if (dlex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(dlex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ServiceLayerCustomException slex)
            {
                MsgBox(slex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                exceptionMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrev_Click Errormessage: " + ex.Message;
                MsgBox(exceptionMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Steps forward one page. With 10 records and PageSize 4, startIndex goes 0 to 4 to 8. At
        /// 8, 8+4 is not below 10, so it is set to (10/4)*4 = 8 by integer division and the last
        /// page stays in place.
        /// </summary>
        private void btnNext_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string exceptionMessage = string.Empty;
            try
            {
                PageIndex = PageIndex + 1;
                if (startIndex + PageSize < TotalRecords)
                {
                    startIndex = startIndex + PageSize;
                }
                else
                {
                    startIndex = (TotalRecords / PageSize) * PageSize;
                }
                this.BindReasonsData();
                if (dgvReasons.SelectedItems.Count == 0)
                {
                    btnHold.IsEnabled = false;
                }
            }
            catch (DataLayerCustomException dlex)
            {
                if (dlex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(dlex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (ServiceLayerCustomException slex)
            {
                MsgBox(slex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                exceptionMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNext_Click Errormessage: " + ex.Message;
                MsgBox(exceptionMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Puts a fixed list of five strings, including an empty and a blank one, into
        /// dgvReasons.ItemsSource, replacing whatever the grid was bound to.
        /// </summary>
        private void BindList()
        {
            // LIst Items Binding :-
            List<string> demoList = new List<string>();

            // Dummy Item Add :-
            demoList.Add("Confirm Update Bill");
            demoList.Add("Confirm not Poison");
            demoList.Add("Confirm Bill Already Updated ");
            demoList.Add("");
            demoList.Add(" ");
            dgvReasons.ItemsSource = demoList;
        }

        /// <summary>
        /// Loaded handler that rebinds the grid through BindList.
        /// </summary>
        private void demoListItem_Loaded(object sender, RoutedEventArgs e)
        {
            BindList();
        }
        /// <summary>
        /// One popup instance is created with the page and reused. Border clicks show it modally,
        /// its button closes it, and closing it navigates to frmframe.xaml.
        /// </summary>
        private frmAlertPopUp popup = new frmAlertPopUp();
        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            popup.ShowDialog();
        }

        private void popup_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
            popup.Close();

        }

        /// <summary>
        /// Runs when the shared popup closes and sends the page's navigation to the frame page by
        /// relative URI.
        /// </summary>
        private void popup_Closed(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("frmframe.xaml", UriKind.Relative));
        }

        private void btnback_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }

        }
        /// <summary>
        /// Confirms, then places _LocationNumber on hold with the selected reason. The confirm text
        /// drops everything from the last "." onward, so "D12.3" is shown as "D12", and a number
        /// with no dot is shown unchanged.
        /// </summary>
        private void btnHold_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string exceptionMessage = string.Empty;
            DataTable dtHldStatus = null;
            int index = _LocationNumber.LastIndexOf(".");

            string strMsgDesp = "Press YES to place Location " + (index == -1 ? _LocationNumber : _LocationNumber.Substring(0, index)) + " on Hold." + Environment.NewLine + "Warning:All activity is halted for Held Locations.";
            // Shows the YES/NO dialog and continues only when MsgBox returns true; a false or
            // failed dialog ends the handler without a call.
            bool blnConfMkrdy = MsgBox(strMsgDesp, "MobileSupervisor", true, true);
            if (blnConfMkrdy)
            {
                try
                {
                    // Exactly one selected row is required; with zero or several, the confirmed
                    // click does nothing further.
                    if (this.dgvReasons.SelectedItems.Count == 1)
                    {
                        DataRowView drv = (DataRowView)dgvReasons.SelectedItems[0];
                        // The reason ID is read from the selected row's "ID" column and converted
                        // to Int64.
                        ReasonID = drv["ID"] != null ? Convert.ToInt64(drv["ID"]) : 0;
                        string IsFlip = string.Empty;
                        // When ReasonID is 0, IsFlip stays empty and dtHldStatus stays null, so
                        // neither branch below runs and no message appears.
                        if (ReasonID != 0)
                        {
                            dtHldStatus = this.alertPresenter.OpenAlertForHoldLocation(ref IsFlip, _LocationNumber, _DoororBay,
                             ReasonID);
                        }
                        // An IsFlip of "N" from the presenter counts as success and returns to
                        // frmFrame.xaml. Otherwise the first row's CODE column picks which message
                        // to show.
                        if (IsFlip == "N")
                        {
                            this.NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                        }
                        else if (dtHldStatus != null)
                        {
                            // Each known code is turned into text by
                            // ErrorCodes.GetErrorDescription; every branch reads row 0 of the
                            // returned table.
                            if (dtHldStatus.Rows[0]["CODE"].ToString() == "FMA0004")
                            {
                                this.MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtHldStatus.Rows[0]["CODE"].ToString() == "FMA0027")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtHldStatus.Rows[0]["CODE"].ToString() == "FMA0052")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0052").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtHldStatus.Rows[0]["CODE"].ToString() == "FMA0053")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtHldStatus.Rows[0]["CODE"].ToString() == "FMA0077")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0077").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtHldStatus.Rows[0]["CODE"].ToString() == "FMA9997")
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtHldStatus.Rows[0]["CODE"].ToString() == "FMA9999")
                            {
                                this.MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                            }
                            else
                            {
                                // An unrecognised code shows a generic message with the row's
                                // HELPMESSAGE column added to it.
                                this.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtHldStatus.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                            }
                        }
                    }
                }
                catch (DataLayerCustomException dlex)
                {
                    // Exceptions are reported the same way as in the paging handlers: a network
                    // error, a data-layer message, a service-layer message, or a composed text
                    // naming the class and method.
                    if (dlex.Errormessage.Contains("communication error"))
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        this.MsgBox(dlex.Errormessage.ToString(), "MobileSupervisor", false, false);
                    }

                }
                catch (ServiceLayerCustomException slex)
                {
                    this.MsgBox(slex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    exceptionMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnHold_Click Errormessage: " + ex.Message;
                    this.MsgBox(exceptionMessage, "MobileSupervisor", false, false);
                }
            }
        }

        /// <summary>
        /// Builds a topmost frmAlertPopUp with the message and title and shows it modally. OkButton
        /// relabels OK as "YES". Cancel is always labelled "NO" but is hidden unless
        /// DisplayCancelButton is set. The return value is the dialog result's Value, and any
        /// exception, including a result with no value, returns false.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                var dialog = new frmAlertPopUp(DialogMsg, Title);
                dialog.Topmost = true;
                if (OkButton)
                    dialog.BtnOKText = "YES";

                dialog.BtnCancelText = "NO";
                if (!DisplayCancelButton)
                    dialog.DisplayCancel = Visibility.Hidden;

                return dialog.ShowDialog().Value;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region User Defined Methods

        /// <summary>
        /// Loads the header details for the location. The location number is normalised, then
        /// getLocationSummary is called with facility, door/bay and that number; IsFlip and
        /// IsFliporder come back by ref. On "N" with a table present, the fields are filled from
        /// row 0; otherwise row 0's CODE picks an error message.
        /// </summary>
        private void BindLocationData(HoldActive objholdActive)
        {
            if (objLoginType != null)
            {
                string exceptionMessage = string.Empty;
                try
                {
                    string IsFlip = string.Empty;

                    string IsFliporder = string.Empty;
                    int index = objholdActive.LocationNumber.Trim().IndexOf(".");
                    // The number is trimmed, and if a "." is present, the dot and the character
                    // after it are removed, so "D12.3" becomes "D12". With no dot, the untrimmed
                    // value is used.
                    string LocNumbr = index == -1 ? objholdActive.LocationNumber : objholdActive.LocationNumber.Trim().Remove(index, 2);
                    DataTable dtHoldLocs = this.locationPresenter.getLocationSummary(ref IsFlip, objholdActive.Facilityid, objholdActive.DoororBay, LocNumbr, ref IsFliporder);

                    if (dtHoldLocs != null && IsFlip == "N")
                    {
                        this.strIsFlip = IsFliporder;

                        tbDoor.Text = LocNumbr;
                        // The UNIT value "*None" is shown as "VACANT"; any other unit is shown
                        // trimmed.
                        tbTrailer.Text = (dtHoldLocs.Rows[0]["UNIT"].ToString().Trim() == "*None") ? "VACANT" : dtHoldLocs.Rows[0]["UNIT"].ToString().Trim();
                        tbOrigin.Text = dtHoldLocs.Rows[0]["ORIGINSHORTNAME"].ToString();
                        tbDestination.Text = dtHoldLocs.Rows[0]["DESTINATIONSHORTNAME"].ToString();
                        tbDefination.Text = dtHoldLocs.Rows[0]["USEDISPLAY"].ToString();
                        tbOwner.Text = dtHoldLocs.Rows[0]["LOCATIONOWNERPROFILE"].ToString();
                        // Five flag class code/count pairs fill five label pairs in order. Codes
                        // fall back to empty text and counts to "0".
                        tbHTxt.Text = dtHoldLocs.Rows[0]["FLAGCLASSCODE1"] != null ? dtHoldLocs.Rows[0]["FLAGCLASSCODE1"].ToString().Trim() : string.Empty;
                        tbHTxtCount.Text = dtHoldLocs.Rows[0]["FLAGCLASSCOUNT1"] != null ? dtHoldLocs.Rows[0]["FLAGCLASSCOUNT1"].ToString().Trim() : "0";
                        tbCTxt.Text = dtHoldLocs.Rows[0]["FLAGCLASSCODE2"] != null ? dtHoldLocs.Rows[0]["FLAGCLASSCODE2"].ToString().Trim() : string.Empty;
                        tbCTxtCount.Text = dtHoldLocs.Rows[0]["FLAGCLASSCOUNT2"] != null ? dtHoldLocs.Rows[0]["FLAGCLASSCOUNT2"].ToString().Trim() : "0"; ;
                        tbGTxt.Text = dtHoldLocs.Rows[0]["FLAGCLASSCODE3"] != null ? dtHoldLocs.Rows[0]["FLAGCLASSCODE3"].ToString().Trim() : string.Empty;
                        tbGTxtCount.Text = dtHoldLocs.Rows[0]["FLAGCLASSCOUNT3"] != null ? dtHoldLocs.Rows[0]["FLAGCLASSCOUNT3"].ToString().Trim() : "0"; ;
                        tbNTxt.Text = dtHoldLocs.Rows[0]["FLAGCLASSCODE4"] != null ? dtHoldLocs.Rows[0]["FLAGCLASSCODE4"].ToString().Trim() : string.Empty;
                        tbNTxtCount.Text = dtHoldLocs.Rows[0]["FLAGCLASSCOUNT4"] != null ? dtHoldLocs.Rows[0]["FLAGCLASSCOUNT4"].ToString().Trim() : "0"; ;
                        tbOTxt.Text = dtHoldLocs.Rows[0]["FLAGCLASSCODE5"] != null ? dtHoldLocs.Rows[0]["FLAGCLASSCODE5"].ToString().Trim() : string.Empty;
                        tbOTxtCount.Text = dtHoldLocs.Rows[0]["FLAGCLASSCOUNT5"] != null ? dtHoldLocs.Rows[0]["FLAGCLASSCOUNT5"].ToString().Trim() : "0";
                        LocStatustxt.Text = dtHoldLocs.Rows[0]["LOCACTIVITYSHORTDESC"] != null ? dtHoldLocs.Rows[0]["LOCACTIVITYSHORTDESC"].ToString().Trim() : string.Empty;
                    }
                    else if (dtHoldLocs.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtHoldLocs.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtHoldLocs.Rows[0]["CODE"].ToString() == "FMA0035")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0035").ToString(), "MobileSupervisor", false, false);
                    }
                    else
                    {
                        // Any other code shows the generic text with HELPMESSAGE added.
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtHoldLocs.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (DataLayerCustomException dlex)
                {
                    if (dlex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        MsgBox(dlex.Errormessage.ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (ServiceLayerCustomException slex)
                {
                    MsgBox(slex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    exceptionMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindReasonsData Errormessage: " + ex.Message;
                    MsgBox(exceptionMessage, "MobileSupervisor", false, false);
                }
            }
        }
        /// <summary>
        /// Fetches the full reason list for "HOLD-LOCN", "OPEN", "*" each time it runs, including
        /// on every page turn, and then binds only the current slice. On failure, row 0's CODE
        /// picks the error message.
        /// </summary>
        private void BindReasonsData()
        {
            if (objLoginType != null)
            {
                string exceptionMessage = string.Empty;
                try
                {
                    string IsFlip = string.Empty;
                    this.dtReasons = this.alertPresenter.GetAlertReasons(ref IsFlip, "HOLD-LOCN", "OPEN", "*");
                    if (dtReasons != null && IsFlip == "N")
                    {
                        // GetReasonsDataTable runs here, before SetPagination on the next line,
                        // and sets TotalRecords. That lets SetPagination see the current count.
                        this.dgvReasons.ItemsSource = GetReasonsDataTable().DefaultView;
                        CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrevious);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false, false);
                    }
                    else
                    {
                        // Codes not listed above show the generic text with the HELPMESSAGE
                        // column.
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + this.dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (DataLayerCustomException dlex)
                {
                    if (dlex.Errormessage.Contains("communication error"))
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    }
                    else
                    {
                        this.MsgBox(dlex.Errormessage.ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (ServiceLayerCustomException slex)
                {
                    this.MsgBox(slex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    exceptionMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindReasonsData Errormessage: " + ex.Message;
                    MsgBox(exceptionMessage, "MobileSupervisor", false, false);
                }
            }
        }
        /// <summary>
        /// Copies the rows from startIndex up to startIndex+PageSize, capped at TotalRecords, into
        /// a new two-column table. ImportRow keeps only the values whose column names match ID and
        /// DISPLAYDESC. With 10 rows and startIndex 8, endIndex is 10, so rows 8 and 9 are copied.
        /// </summary>
        private DataTable GetReasonsDataTable()
        {
            DataTable dtTemp = new DataTable();
            dtTemp.Columns.Add("ID");
            dtTemp.Columns.Add("DISPLAYDESC");
            this.TotalRecords = this.dtReasons.Rows.Count;
            int endIndex = 0;
            // The end index is exclusive, so the loop below never reads past the last row.
            if (startIndex + PageSize < TotalRecords)
            {
                endIndex = startIndex + PageSize;
            }
            else
            {
                endIndex = TotalRecords;
            }
            for (int i = this.startIndex; i < endIndex; i++)
            {
                dtTemp.ImportRow(this.dtReasons.Rows[i]);
            }
            return dtTemp;
        }
        /// <summary>
        /// Builds a fixed nine-row table in the same ID/DISPLAYDESC shape as the reason slice.
        /// </summary>
        private DataTable GetDataTable()
        {
            DataTable dtTemp = new DataTable();
            dtTemp.Columns.Add("ID");
            dtTemp.Columns.Add("DISPLAYDESC");

            dtTemp.Rows.Add("1", "Hazmat Conflict");
            dtTemp.Rows.Add("2", "Safety Hazard");
            dtTemp.Rows.Add("3", "Trailer Damage");
            dtTemp.Rows.Add("4", "Freight Damage");
            dtTemp.Rows.Add("5", "Accident");
            dtTemp.Rows.Add("6", "Spill");
            dtTemp.Rows.Add("7", "Hazmat Conflict");
            dtTemp.Rows.Add("8", "Safety Hazard");
            dtTemp.Rows.Add("9", "Trailer Damage");
            return dtTemp;
        }
        #endregion

        /// <summary>
        /// Any selection enables and shows Hold. It is not disabled here when the selection
        /// empties; the page-turn handlers do that.
        /// </summary>
        private void dgvReasons_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (dgvReasons.SelectedItems.Count > 0)
            {
                this.btnHold.IsEnabled = true;
                btnHold.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// On the first move of a drag, detected by _minimum being 0, both ends are set to the
        /// current Y. Later moves widen the range. A touch at Y exactly 0 is therefore seen as a
        /// fresh start.
        /// </summary>
        private void dgvReasons_TouchMove(object sender, TouchEventArgs e)
        {
            _movePoint = e.GetTouchPoint(dgvReasons);
            if (_minimum.Equals(0))
            {
                _minimum = _movePoint.Position.Y;
                _maximum = _movePoint.Position.Y;
            }
            else
            {
                if (_movePoint.Position.Y < _minimum)
                    _minimum = _movePoint.Position.Y;

                if (_movePoint.Position.Y > _maximum)
                    _maximum = _movePoint.Position.Y;
            }
        }

        /// <summary>
        /// Treats a touch as a tap when its vertical spread is under 20. For example, a range of
        /// 100 to 112 gives 12, so the row under the release point is selected. A 60-unit drag
        /// selects nothing. The range is reset first, so the next gesture starts clean.
        /// </summary>
        private void dgvReasons_TouchUp(object sender, TouchEventArgs e)
        {
            double _slope = _maximum - _minimum;
            _maximum = 0;
            _minimum = 0;

            if (_slope < 20)
            {
                TouchPoint _upPoint = e.GetTouchPoint(dgvReasons);
                // Hit-tests at the release point, then walks up the visual tree to the first
                // DataGridRow and selects it. The walk stops without selecting if it reaches the
                // grid itself or runs out of parents.
                UIElement UI = dgvReasons.InputHitTest(_upPoint.Position) as UIElement;
                while (UI != null)
                {
                    if (UI == dgvReasons)
                        return;
                    DataGridRow dgr = UI as DataGridRow;
                    if (dgr != null)
                    {
                        dgr.IsSelected = true;

                        return;
                    }
                    UI = VisualTreeHelper.GetParent(UI) as UIElement;
                }
            }
        }

    }

}
