/*
 * Shows a WPF page that lists the reasons for closing a location hold, five at a time, and offers
 * a release action. The constructor takes the login object from the application properties and
 * creates an alert presenter and a location presenter, each with this page as its view. It then
 * binds the first page of reasons. The full reasons table is kept in dtReasons, and the Next and
 * Previous handlers move startIndex before calling BindReasonsData again, which refetches the
 * table and cuts out the current page. Presenter calls share one pattern: a non-null table with
 * flag "N" is the normal outcome, otherwise the CODE in the first row picks an error message, and
 * caught exceptions end up in message boxes through MsgBox.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using ZaltatecIT.ExceptionHelper;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmReleaseHeldLoc.xaml
    /// </summary>
    public partial class frmReleaseHeldLoc : Page, IAlertView, ILocationview
    {
        /// <summary>
        /// Created in the constructor with this page as its IAlertView, and used for the reasons
        /// list and the close-alert call.
        /// </summary>
        AlertPresenter alertPresenter;

        LocationPresenter locationPresenter;
        /// <summary>
        /// Reads never yield null: when no login object is set, the first read stores and returns a
        /// new LoginType.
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
        private LoginType _logintype;
        /// <summary>
        /// One-based page number handed to SetPagination; the Next and Previous handlers change it
        /// by one on each click.
        /// </summary>
        private int PageIndex { get; set; }
        private int TotalRecords { get; set; }
        /// <summary>
        /// Zero-based row in dtReasons where the shown page starts; the paging handlers keep it a
        /// multiple of PageSize.
        /// </summary>
        private int startIndex { get; set; }
        /// <summary>
        /// Holds the flip value returned by getLocationSummary after BindLocationData gets the "N"
        /// flag.
        /// </summary>
        private string strIsFlip { get; set; }
        /// <summary>
        /// Full reasons table from the last GetAlertReasons call; GetReasonsDataTable copies one
        /// page of it for display.
        /// </summary>
        private DataTable dtReasons { get; set; }
        /// <summary>
        /// Rows per page, used to slice the table, to move startIndex and by SetPagination.
        /// </summary>
        private int PageSize = 5;
        /// <summary>
        /// Single popup instance shown by Border_MouseLeftButtonUp and closed by
        /// popup_ButtonMouseup; MsgBox creates its own popups instead.
        /// </summary>
        frmAlertPopUp popup = new frmAlertPopUp();
        public frmReleaseHeldLoc()
        {
            this.InitializeComponent();
            this.PageIndex = 1;

            this.TotalRecords = 0;

            startIndex = 0;

            // The cast yields null when the application property is missing, and the objLoginType
            // getter then replaces null with a new LoginType; a value of another type throws here.
            objLoginType = (LoginType)App.Current.Properties["objLoginType"];
            alertPresenter = new AlertPresenter(this);
            locationPresenter = new LocationPresenter(this);
            // The paging fields must be set before this call, since it slices dtReasons from
            // startIndex and passes PageIndex and TotalRecords to SetPagination.
            BindReasonsData();
            headerManagePnl.OnButtonClick += new Controls.WindowHeaderPanel.ClickOnButton(headerManagePnl_OnButtonClick);
        }
        /// <summary>
        /// Goes back one entry in the navigation journal, and does nothing when there is no earlier
        /// entry.
        /// </summary>
        void headerManagePnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }
        /// <summary>
        /// Preview button Event handler.
        /// </summary>
        /// <param name="sender"> Object having the value for Sender</param>
        /// <param name="e">Object having the Router event arguments</param>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            string strErrorMsg = string.Empty;
            try
            {
                // PageIndex drops by one while startIndex steps back a page, going to 0 when it is
                // at most PageSize: startIndex 10 becomes 5, and 5 becomes 0.
                this.PageIndex = this.PageIndex - 1;

                if (startIndex > this.PageSize)
                {
                    startIndex -= this.PageSize;

                }
                else
                {
                    startIndex = 0;
                }

                BindReasonsData();

            }
            catch (DataLayerCustomException ex)
            {
                // Data-layer errors go to the shared handler, which checks for a communication
                // error; service errors show their own message; anything else shows a message
                // naming this class and handler.
                DataLayerCustomException(ex);
            }
            catch (ServiceLayerCustomException serviceExp)
            {
                MsgBox(serviceExp.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception ex)
            {
                strErrorMsg = "ViewName: " + "MobileSupervisor.View " + "ClassType:" + GetType().Name + " MethodName:" + "btnPrev_Click" + " Errormessage: " + ex.Message;
                MsgBox(strErrorMsg, "MobileSupervisor");
            }
        }
        /// <summary>
        /// Next button event handler
        /// </summary>
        /// <param name="sender"> Object having the value for Sender</param>
        /// <param name="e">Object having the Router event arguments</param>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string strErrorMsg = string.Empty;
            try
            {
                this.PageIndex = this.PageIndex + 1;
                // Advances a full page only if rows remain past it, otherwise startIndex goes to
                // the last multiple of PageSize: with TotalRecords 12 and startIndex 10, 15 < 12
                // is false, so startIndex becomes (12/5)*5 = 10 and the last page stays shown.
                if ((startIndex + this.PageSize) < TotalRecords)
                {
                    startIndex += this.PageSize;

                }
                else
                {
                    startIndex = ((TotalRecords / PageSize) * PageSize);
                }

                BindReasonsData();

            }
            catch (DataLayerCustomException ex)
            {
                DataLayerCustomException(ex);
            }
            catch (ServiceLayerCustomException serviceExp)
            {
                MsgBox(serviceExp.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception ex)
            {
                strErrorMsg = "ViewName: " + "MobileSupervisor.View " + "ClassType:" + GetType().Name + " MethodName:" + "btnNext_Click" + " Errormessage: " + ex.Message;
                MsgBox(strErrorMsg, "MobileSupervisor");
            }
        }
        /// <summary>
        /// Shows a new modal alert and returns its result. The Cancel button reads NO and is hidden
        /// unless DisplayCancelButton is true, and OkButton relabels OK as YES.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                frmAlertPopUp popup = new frmAlertPopUp(DialogMsg, Title);
                popup.Topmost = true;
                if (OkButton)
                {
                    popup.BtnOKText = "YES";
                }
                popup.BtnCancelText = "NO";
                if (!DisplayCancelButton)
                {
                    popup.DisplayCancel = Visibility.Hidden;
                }
                // ShowDialog returns a nullable bool; any exception, including reading Value when
                // it is null, makes the method return false.
                bool? status = (popup.ShowDialog());
                return status.Value;
            }
            catch (Exception)
            {
                return false;
            }

        }
        /// <summary>
        /// Replaces the grid's ItemsSource with fixed strings, the last two empty or blank, so
        /// whatever BindReasonsData bound is no longer shown after this runs.
        /// </summary>
        private void BindList()
        {
            List<String> demoList = new List<string>();
            demoList.Add("Confirm Update Bill");
            demoList.Add("Confirm not Poison");
            demoList.Add("Confirm Bill Already Updated ");
            demoList.Add("");
            demoList.Add(" ");
            dgvReasons.ItemsSource = demoList;
        }
        /// <summary>
        /// Loaded handler that rebinds the grid to the fixed list from BindList.
        /// </summary>
        private void demoListItem_Loaded(object sender, RoutedEventArgs e)
        {
            BindList();
        }
        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Shows the shared popup field modally; the call blocks until the popup closes.
            popup.ShowDialog();
        }
        void popup_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
            popup.Close();
        }
        private void popup_Closed(object sender, EventArgs e)
        {
            // After the shared popup closes, navigation moves to frmframe.xaml, resolved relative
            // to the current page.
            this.NavigationService.Navigate(new Uri("frmframe.xaml", UriKind.Relative));
        }
        private void btnback_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }
        private void btnRelease_Click(object sender, RoutedEventArgs e)
        {
            // The release flow runs only with a login object. The presenter call passes zeros for
            // its three numeric arguments and returns its result flag through strSucessful.
            if (objLoginType != null)
            {
                string strErrorMsg = string.Empty;
                try
                {

                    string strSucessful;
                    DataTable output;
                    {
                        output = alertPresenter.CloseAlertForHoldLocation(out strSucessful,0,0,0);
                        // A non-null table with flag "N" needs no message. Otherwise the CODE
                        // column of the first row selects one of three error descriptions, shown
                        // without a Cancel button, and any other code shows nothing.
                        if (output != null && strSucessful == "N")
                        {
                        }
                        else if (output.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false);
                        }
                        else if (output.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false);
                        }
                        else if (output.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false);
                        }
                    }

                }
                catch (DataLayerCustomException ex)
                {
                    DataLayerCustomException(ex);
                }
                catch (ServiceLayerCustomException serviceExp)
                {
                    MsgBox(serviceExp.Errormessage.ToString(), "MobileSupervisor");
                }
                catch (Exception ex)
                {
                    strErrorMsg = "ViewName: " + "MobileSupervisor.View " + "ClassType:" + GetType().Name + " MethodName:" + "btnHold_Click" + " Errormessage: " + ex.Message;
                    MsgBox(strErrorMsg, "MobileSupervisor");
                }
            }
        }
        private void BindLocationData()
        {
            // Fetches a location summary, and when the flag is "N", keeps the flip value and
            // blanks every location text block on the page.
            if (objLoginType != null)
            {
                {
                    string strErrorMsg = string.Empty;
                    string flip = "";
                    try
                    {
                        string strSucessful = "";
                        // strSucessful and flip are passed by reference, so the presenter's values
                        // replace the empty strings set here.
                        DataTable output = locationPresenter.getLocationSummary(ref strSucessful, 0, "DoorOrBay", "locationNumber", ref flip);
                        if (output != null && strSucessful == "N")
                        {
                            strIsFlip = flip;
                            tbDoor.Text = "";
                            tbTrailer.Text = "";
                            tbOrigin.Text = "";
                            tbDestination.Text = "";
                            tbDefination.Text = "";
                            tbOwner.Text = "";
                            tbH.Text = "";
                            tbC.Text = "";
                            tbG.Text = "";
                            tbN.Text = "";
                            tbO.Text = "";
                        }
                        else if (output.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            // As in BindReasonsData, the error code is read from the first row of
                            // the returned table.
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                        }
                        else if (output.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                        }
                        else if (output.Rows[0]["CODE"].ToString() == "FMA0004")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor");
                        }

                    }
                    catch (DataLayerCustomException ex)
                    {
                        DataLayerCustomException(ex);
                    }
                    catch (ServiceLayerCustomException serviceExp)
                    {
                        MsgBox(serviceExp.Errormessage.ToString(), "MobileSupervisor");
                    }
                    catch (Exception ex)
                    {
                        strErrorMsg = "ViewName: " + "MobileSupervisor.View " + "ClassType:" + GetType().Name + " MethodName:" + "BindReasonsData" + " Errormessage: " + ex.Message;
                        MsgBox(strErrorMsg, "MobileSupervisor");
                    }
                }
            }
        }
        private void DataLayerCustomException(Exception ex)
        {
            // The handler takes a general Exception but casts it to DataLayerCustomException, and
            // every caller here passes that type. A message containing "communication error"
            // (case-sensitive) shows the NETWORKERROR description; any other message is shown as
            // it is.
            if (((DataLayerCustomException)ex).Errormessage.Contains("communication error"))
            {
                MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
            }
            else
            {
                MsgBox(((DataLayerCustomException)ex).Errormessage.ToString(), "MobileSupervisor");
            }
        }
        /// <summary>
        /// Binds the Grid
        /// </summary>
        private void BindReasonsData()
        {
            // Refetches the whole reasons list for HOLD-LOCN and CLOSE on every call, including
            // each page change, then binds only the page at startIndex.
            if (objLoginType != null)
            {
                {
                    string strErrorMsg = string.Empty;
                    try
                    {
                        string strSucessful = "";
                        dtReasons = alertPresenter.GetAlertReasons(ref strSucessful, "HOLD-LOCN", "CLOSE","*");
                        if (dtReasons != null && strSucessful == "N")
                        {
                            // GetReasonsDataTable updates TotalRecords from the new table, so it
                            // must run before SetPagination, which is passed TotalRecords and both
                            // paging buttons.
                            dgvReasons.ItemsSource = GetReasonsDataTable().DefaultView;
                            CommonShared.CommonMethods.SetPagination(this.PageSize,
                                                                       this.PageIndex,
                                                                       this.TotalRecords,
                                                                       btnNext,
                                                                       btnPrevious
                                                                     );
                        } 
                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                        }
                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                        }
                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor");
                        }

                    }
                    catch (DataLayerCustomException ex)
                    {
                        DataLayerCustomException(ex);

                    }
                    catch (ServiceLayerCustomException serviceExp)
                    {
                        MsgBox(serviceExp.Errormessage.ToString(), "MobileSupervisor");
                    }
                    catch (Exception ex)
                    {
                        strErrorMsg = "ViewName: " + "MobileSupervisor.View " + "ClassType:" + GetType().Name + " MethodName:" + "BindReasonsData" + " Errormessage: " + ex.Message;
                        MsgBox(strErrorMsg, "MobileSupervisor");
                    }
                }
            }
        }
        private DataTable GetReasonsDataTable()
        {

            // Builds a two-column table holding only the rows of the current page.
            DataTable dtReasonTempTable = new DataTable();
            dtReasonTempTable.Columns.Add("ID");
            dtReasonTempTable.Columns.Add("DISPLAYDESC");
            TotalRecords = dtReasons.Rows.Count;
            int counter = 0;
            // The page ends at startIndex + PageSize or at TotalRecords, whichever is smaller:
            // with 12 rows and startIndex 10, 15 < 12 is false, so counter is 12 and rows 10 and
            // 11 are copied.
            if (startIndex + this.PageSize < TotalRecords)
            {
                counter = startIndex + this.PageSize;
            }
            else
            {
                counter = TotalRecords;

            }
            for (int index = startIndex; index < counter; index++)
            {
                // ImportRow copies a row into a table with a different schema by matching column
                // names, so only ID and DISPLAYDESC carry over.
                dtReasonTempTable.ImportRow(dtReasons.Rows[index]);
            }
            return dtReasonTempTable;
        }
        private DataTable GetDataTable()
        {
            // Returns nine fixed rows in the same ID and DISPLAYDESC layout as
            // GetReasonsDataTable; the descriptions for IDs 7 to 9 repeat those of 1 to 3.
            DataTable table = new DataTable();
            table.Columns.Add("ID");
            table.Columns.Add("DISPLAYDESC");
            {
                table.Rows.Add("1", "Conflict Resolved");
                table.Rows.Add("2", "Damage Fixed");
                table.Rows.Add("3", "Spill Cleaned Up");
                table.Rows.Add("4", "Accident Resolved");
                table.Rows.Add("5", "Safety Issue Resolved");
                table.Rows.Add("6", "Leak Repaired");
                table.Rows.Add("7", "Conflict Resolved");
                table.Rows.Add("8", "Damage Fixed");
                table.Rows.Add("9", "Spill Cleaned Up");
            }
            return table;
        }

    }
}
