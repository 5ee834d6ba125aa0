/*
 * Shows one alert and lets the user close it with a reason picked from a paged grid. The
 * constructor reads the alert's row ID from application properties and loads the alert through
 * AlertPresenter into text fields. It then loads the close reasons for that alert's code, so
 * BindAlertData has to run before BindReasonsData. The full reason list is kept in dtReasons, and
 * only a slice of PageSize rows starting at startIndex is bound to the grid; the Previous and Next
 * handlers move startIndex and rebind. Closing sends the alert ID and the selected reason ID to
 * the presenter and navigates to frmFrame.xaml when the presenter reports "N", while touch
 * handlers turn short taps into row selection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.CommonShared;
using ZaltatecIT.ExceptionHelper;
using System.Windows.Navigation;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmManageAlert.xaml
    /// </summary>
    public partial class frmManageAlert :Page,ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces.IAlertView
    {
        #region "Internal Variables"
        /// <summary>
        /// Latest touch point seen by dgvReasons_TouchMove, taken relative to the grid.
        /// </summary>
        TouchPoint _movePoint;
        /// <summary>
        /// Lowest and highest Y reached during the current touch gesture; a value of 0 in _minimum
        /// means no gesture is in progress, and dgvReasons_TouchUp resets both to 0.
        /// </summary>
        double _minimum = 0;
        double _maximum = 0;
        int MaxPageSize = 1000;
        /// <summary>
        /// Number of reason rows shown per page; GetReasonsDataTable and both paging handlers step
        /// startIndex by this amount.
        /// </summary>
        int PageSize = 4;
        /// <summary>
        /// Alert code read from the alert row by BindAlertData and passed to GetAlertReasons, so it
        /// stays empty until an alert has been loaded.
        /// </summary>
        string alertCode = string.Empty;
        private AlertPresenter alertPresenter;
        LoginType _logintype = null;
        /// <summary>
        /// Lazily creates an empty LoginType when the field is null, so the getter never returns
        /// null and the objLoginType checks in the bind methods always pass.
        /// </summary>
        public LoginType objLoginType
        {
            get { 
                
                if(_logintype == null)
                {
                    _logintype = new LoginType();
                }

                return _logintype; 
            
            }
            set { _logintype = value; }
        }
        /// <summary>
        /// One-based page number, handed to CommonMethods.SetPagination along with the size and
        /// total.
        /// </summary>
        private int PageIndex { get; set; }
        /// <summary>
        /// Row count of dtReasons, refreshed only inside GetReasonsDataTable, so between binds it
        /// holds the count from the last load.
        /// </summary>
        private int TotalRecords { get; set; }
        /// <summary>
        /// Zero-based offset into dtReasons of the first row on the current page.
        /// </summary>
        private int startIndex { get; set; }
        long AlertRowID;
        /// <summary>
        /// Reason chosen in the grid when closing; 0 stops the close call from being made.
        /// </summary>
        long ReasonID { get; set; }
        long ReasonsetID { get; set; }
        /// <summary>
        /// Complete reason list returned by the presenter, from which each page is copied.
        /// </summary>
        DataTable dtReasons { get; set; }
        /// <summary>
        /// Popup closed at the end of PopUp_Buttonokclick.
        /// </summary>
        frmAlertPopUp popup = new frmAlertPopUp();
        #endregion

        #region "Constructor"
        /// <summary>
        /// Reason lists are paged from the first page, with no records counted yet, before any data
        /// is loaded.
        /// </summary>
        public frmManageAlert()
        {
            InitializeComponent();
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            // Casting a missing entry gives null here, and the getter then substitutes a new
            // LoginType.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            // The presenter is given this page as its IAlertView and has to exist before the two
            // bind calls below.
            alertPresenter = new AlertPresenter(this);
            // Loads the alert first, because this sets alertCode, which the reason query uses.
            BindAlertData();
            BindReasonsData();
            headerManagePnl.OnButtonClick += headerManagePnl_OnButtonClick;
        }
        #endregion

        #region "Events"

        /// <summary>
        /// Header back button: returns to the previous page only when navigation history has one.
        /// </summary>
        private void headerManagePnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        #region "ButtonClickEvents"
        /// <summary>
        /// Moves back one page and reloads reasons. startIndex is clamped at 0: with PageSize 4, an
        /// offset of 8 becomes 4, and an offset of 4 or less becomes 0.
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            string ERRMSG = string.Empty;
            try
            {
                PageIndex -= 1;
                if(startIndex > PageSize)
                {
                    startIndex -= PageSize;
                }
                else
                {
                    startIndex = 0;
                }
               
                // Reloads from the presenter rather than reslicing the cached table, so every page
                // turn makes a server call.
                BindReasonsData();
            }
            catch(DataLayerCustomException dlcex)
            {
                // A data-layer error whose message contains "communication error" is shown as the
                // NETWORKERROR text; any other is shown with its own message. The same pattern
                // recurs in every handler below.
                if (dlcex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(dlcex.Errormessage.ToString(), "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException eType)
            {
                MsgBox(eType.Errormessage.ToString(), "MobileSupervisor");
                
            }
            catch (Exception ex)
            {
                // Unexpected errors are shown with the class and method name so the popup
                // identifies where they came from.
                ERRMSG = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrev_Click Errormessage: " + ex.Message;
                MsgBox(ERRMSG, "MobileSupervisor");
               
            }
        }
      
        /// <summary>
        /// Moves forward one page and reloads. The check uses TotalRecords from the previous load.
        /// When no further full step fits, the offset snaps to the last multiple of PageSize: with
        /// 10 records and startIndex 8, 8+4 is not below 10, so startIndex becomes (10/4)*4 = 8.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string ERRMSG = string.Empty;
            try
            {
                PageIndex += 1;
               
                if( startIndex + PageSize < TotalRecords)
                {
                    startIndex += PageSize;
                }
                else
                {
                    startIndex = ((TotalRecords/PageSize) * PageSize);
                }
                BindReasonsData();
            }
            catch (DataLayerCustomException dlcex)
            {
                if (dlcex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(dlcex.Errormessage.ToString(), "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException eType)
            {
                MsgBox(eType.Errormessage.ToString(), "MobileSupervisor");

            }
            catch (Exception ex)
            {
                ERRMSG = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNext_Click Errormessage: " + ex.Message;
                MsgBox(ERRMSG, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Fetches the alert whose row ID is stored in the "AlertRowID" application property and
        /// copies the first returned row into the page's text fields.
        /// </summary>
        private void BindAlertData()
        {
            if (objLoginType != null)
            {
                string ERRMSG = string.Empty;
                try
                {
                    DataTable dt = null;
                    string strErrMsg = string.Empty;
                    // Convert.ToInt64 turns a missing property into 0 instead of throwing.
                    AlertRowID = Convert.ToInt64(Application.Current.Properties["AlertRowID"]);
                    // ERRMSG is passed by reference; the presenter sets it, and "N" is treated as
                    // success.
                    dt = alertPresenter.GetAlert(ref ERRMSG, AlertRowID, "VW-ALERTS-VM");

                    if (dt != null && ERRMSG == "N")
                    {
                        AlertID.Text = dt.Rows[0]["ID"].ToString();
                        AlertClass.Text = dt.Rows[0]["ALERTCLASSSHORTDESC"].ToString();
                        AlertCategory.Text = dt.Rows[0]["SHORTDESC"].ToString();
                        AlertLocation.Text = dt.Rows[0]["locationDisplay"].ToString();
                        // A blank or whitespace-only UNIT is displayed as "VACANT"; otherwise the
                        // trimmed value is shown.
                        AlertTrailer.Text = dt.Rows[0]["UNIT"].ToString().Trim() == "" ? "VACANT" : dt.Rows[0]["UNIT"].ToString().Trim();
                        AlertProNumber.Text = dt.Rows[0]["BILLNUMBER"].ToString();
                        Alertopenedby.Text = dt.Rows[0]["OPENUSERPROFILEVALUE"].ToString();
                        AlertOpentime.Text = dt.Rows[0]["OPENTIMESTAMP"].ToString();
                        // Kept in a field instead of only displayed, because BindReasonsData needs
                        // it for the reason query.
                        alertCode = dt.Rows[0]["ALERTCODE"].ToString();
                        AlertReasonCodeDesc.Text = dt.Rows[0]["openReasonCodeDspDesc"].ToString();
                        AlertLocStatusdesc.Text = dt.Rows[0]["LOCSTATUSSHORTDESC"].ToString();
                        AlertActivityshortdesc.Text = dt.Rows[0]["LOCACTIVITYSHORTDESC"].ToString();
                        AlertIsheld.Text = dt.Rows[0]["Isheld"].ToString();                        
                    }
                    else
                    {
                        // On failure the first row carries a CODE column; only the codes listed
                        // here show a message, and any other code is ignored silently.
                        if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            //Error setting Error Message
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0035")
                        {
                            //Error setting Error Message
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0035").ToString(), "MobileSupervisor");
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor");
                        }
                    }
                }
                catch (DataLayerCustomException dlcex)
                {
                    if (dlcex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                    }
                    else
                    {
                        MsgBox(dlcex.Errormessage.ToString(), "MobileSupervisor");
                    }
                }
                catch (ServiceLayerCustomException eType)
                {
                    MsgBox(eType.Errormessage.ToString(), "MobileSupervisor");

                }
                catch (Exception ex)
                {
                    ERRMSG = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindAlertData Errormessage: " + ex.Message;
                    MsgBox(ERRMSG, "MobileSupervisor");
                }

            }

        }
      
        #endregion
        #region "Datagrid"
        /// <summary>
        /// Binds a fixed list of five strings as the grid's items, replacing whatever source was
        /// set before.
        /// </summary>
        private void BindList()
        {
            List<string> Reasonlist = new List<string>();
            {
                Reasonlist.Add("Confirm Update Bill");
                Reasonlist.Add("Confirm not Poison");
                Reasonlist.Add("Confirm Bill Already Updated ");
                Reasonlist.Add("");
                Reasonlist.Add(" ");
            };
            this.dgvReasons.ItemsSource = Reasonlist;
        }

        /// <summary>
        /// Runs BindList when the element wired to this handler finishes loading.
        /// </summary>
        private void demoListItem_Loaded(object sender, RoutedEventArgs e)
        {
            BindList();
        }
           
        #endregion

        /// <summary>
        /// Closes the alert with the one selected reason after the user confirms. Nothing happens
        /// unless exactly one row is selected, the confirmation returns true, and the reason ID is
        /// nonzero.
        /// </summary>
        private void btnCloseAlert_Click(object sender, RoutedEventArgs e)
        {
            string ERRMSG = string.Empty;
            DataTable dt = null;
            string Reasondisplaydesc = string.Empty;
            try
            {
                if (dgvReasons.SelectedItems.Count == 1)
                {
                    // Grid items come from a DataView in BindReasonsData, so the selected item is
                    // a DataRowView.
                    DataRowView row = (DataRowView)dgvReasons.SelectedItems[0];
                    ReasonID = row["ID"] != null ? Convert.ToInt64(row["ID"].ToString()) : 0;
                    ReasonsetID = row["REASONSETID"] != null ? Convert.ToInt64(row["REASONSETID"].ToString()) : 0;
                    // The page table names this column DISPLAYDESC; DataTable looks up column
                    // names without regard to case when only one column matches.
                    Reasondisplaydesc = row["displaydesc"] != null ? row["displaydesc"].ToString() : string.Empty;

                    // Passing true for both flags shows YES and NO buttons, and only YES
                    // continues.
                    if (MsgBox("Press YES TO Close Alert " + AlertClass.Text+" with Reason "+Reasondisplaydesc, "MobileSupervisor", true, true))
                    {
                        string strErrMsg = string.Empty;
                        if (ReasonID != 0)
                        {
                            // The alert ID is parsed from the text BindAlertData displayed, so a
                            // page whose alert failed to load has no number to send.
                            dt = alertPresenter.CloseAlert(ref strErrMsg, Convert.ToInt64(AlertID.Text), ReasonID);
                            if (strErrMsg == "N")
                            {
                                // Success leaves this page for the main frame.
                                NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                            }
                            else
                            {
                                if (dt != null)
                                {
                                    // Each recognised CODE is shown through its ErrorCodes
                                    // description; unlisted codes show nothing.
                                    if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                                    {
                                        //Error setting Error Message
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0002")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0002").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0053")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0077")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0077").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (DataLayerCustomException dlcex)
            {
                if (dlcex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(dlcex.Errormessage.ToString(), "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException eType)
            {
                MsgBox(eType.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception ex)
            {
                ERRMSG = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnCloseOK_Click Errormessage: " + ex.Message;
                MsgBox(ERRMSG, "MobileSupervisor");
            }
        }
        
        /// <summary>
        /// Shows a modal frmAlertPopUp and returns its dialog result. OkButton relabels OK as
        /// "YES", Cancel is always labelled "NO" and is hidden unless DisplayCancelButton is true.
        /// Any exception returns false, and so does a null result, because reading Value on a null
        /// bool? throws.
        /// </summary>
        public bool MsgBox(string DialogMsg,string Title,bool DisplayCancelButton = false,bool OkButton = false)
        {
            try
            {
                frmAlertPopUp msgBox = new frmAlertPopUp(DialogMsg,Title);
                // Keeps the popup above other windows.
                msgBox.Topmost = true;
                if (OkButton)
                {
                    msgBox.BtnOKText = "YES";
                }
                msgBox.BtnCancelText = "NO";
                if (!DisplayCancelButton)
                {
                    msgBox.DisplayCancel = System.Windows.Visibility.Hidden;
                }
                bool? value = msgBox.ShowDialog();
                return value.Value;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Closes the alert with the selected reason straight away, with no confirmation step. It
        /// follows the same presenter and error-code handling as btnCloseAlert_Click.
        /// </summary>
        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            string ERRMSG = string.Empty;
            DataTable dt = null;
            try
            {
                if (dgvReasons.SelectedItems.Count == 1)
                {
                    DataRowView row = (DataRowView)dgvReasons.SelectedItems[0];
                    ReasonID = row["ID"] != null ? Convert.ToInt64(row["ID"].ToString()) : 0;
                    ReasonsetID = row["REASONSETID"] != null ? Convert.ToInt64(row["REASONSETID"].ToString()) : 0;

                    {
                        string strErrMsg = string.Empty;
                        if (ReasonID != 0)
                        {
                            dt = alertPresenter.CloseAlert(ref strErrMsg, Convert.ToInt64(AlertID.Text), ReasonID);
                            if (strErrMsg == "N")
                            {
                                NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                            }
                            else
                            {
                                if (dt != null)
                                {
                                    if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                                    {
                                        //Error setting Error Message
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0002")
                                    {
                                        //Error setting Error Message
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0002").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0053")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0077")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0077").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (DataLayerCustomException dlcex)
            {
                if (dlcex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(dlcex.Errormessage.ToString(), "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException eType)
            {
                MsgBox(eType.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception ex)
            {
                ERRMSG = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnCloseOK_Click Errormessage: " + ex.Message;
                MsgBox(ERRMSG, "MobileSupervisor");
            }
            // Runs after the try and catch blocks, so it navigates to frmframe.xaml whatever the
            // result, even after an error popup and even when the success branch has already
            // navigated.
            NavigationService.Navigate(new Uri("frmframe.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Same close sequence as Border_MouseLeftButtonUp, but it finishes by closing the popup
        /// field instead of navigating.
        /// </summary>
        private void PopUp_Buttonokclick(object sender, RoutedEventArgs e)
        {
            string ERRMSG = string.Empty;
            DataTable dt = null;
            try
            {
                if (dgvReasons.SelectedItems.Count == 1)
                {
                    DataRowView row = (DataRowView)dgvReasons.SelectedItems[0];
                    ReasonID = row["ID"] != null ? Convert.ToInt64(row["ID"].ToString()) : 0;
                    ReasonsetID = row["REASONSETID"] != null ? Convert.ToInt64(row["REASONSETID"].ToString()) : 0;

                    {
                        string strErrMsg = string.Empty;
                        if (ReasonID != 0)
                        {
                            dt = alertPresenter.CloseAlert(ref strErrMsg, Convert.ToInt64(AlertID.Text), ReasonID);
                            if (strErrMsg == "N")
                            {
                                NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                            }
                            else
                            {
                                if (dt != null)
                                {
                                    if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                                    {
                                        //Error setting Error Message
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0002")
                                    {
                                        //Error setting Error Message
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0002").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0053")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0077")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA0077").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor");
                                    }
                                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                                    {
                                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (DataLayerCustomException dlcex)
            {
                if (dlcex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(dlcex.Errormessage.ToString(), "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException eType)
            {
                MsgBox(eType.Errormessage.ToString(), "MobileSupervisor");
            }
            catch (Exception ex)
            {
                ERRMSG = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnCloseOK_Click Errormessage: " + ex.Message;
                MsgBox(ERRMSG, "MobileSupervisor");
            }
            // Runs on every path, including when nothing was selected or the close failed.
            popup.Close();
        }

        private void PopUp_ButtonCancelclick(object sender, RoutedEventArgs e)
        {
        }
        private void popup_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// Navigates to frmframe.xaml whenever the popup this handler is attached to closes.
        /// </summary>
        private void popup_Closed(Object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("frmframe.xaml", UriKind.Relative));
        }
        /// <summary>
        /// Back button: returns to the previous page when history exists, the same as the header
        /// handler.
        /// </summary>
        private void btnback_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        #endregion 


        private void BindLocationData()
        {

        }

        #region "Grid Methods"

        /// <summary>
        /// Queries the "CLOSE" reasons for alertCode and binds the current page of them. An empty
        /// or unset-but-present "ReasonCodeMatchValue" property is replaced by "*" as the match
        /// value.
        /// </summary>
        private void BindReasonsData()
        {
            if (objLoginType != null)
            {
                string ERRMSG = string.Empty;
                string ReasonCodeMatchValue = string.Empty;
                try
                {
                    string strErrMsg = string.Empty;
                    // Reads the match value from application properties on each call, so changes
                    // there apply at the next page turn.
                    ReasonCodeMatchValue = Application.Current.Properties["ReasonCodeMatchValue"].ToString();
                    if (string.IsNullOrEmpty(ReasonCodeMatchValue))
                    {
                        dtReasons = alertPresenter.GetAlertReasons(ref strErrMsg, alertCode, "CLOSE", "*");
                    }
                    else
                    {
                        dtReasons = alertPresenter.GetAlertReasons(ref strErrMsg, alertCode, "CLOSE", ReasonCodeMatchValue);
                    }
                   


                    // Only "N" with a non-null table counts as success; any other status falls
                    // through to the CODE checks.
                    if (dtReasons != null && strErrMsg == "N")
                    {
                        // GetReasonsDataTable runs before SetPagination and refreshes
                        // TotalRecords, so the pager is given the current count.
                        dgvReasons.ItemsSource = GetReasonsDataTable().DefaultView;
                        // Passes the size, page number and total so the shared helper can set up
                        // btnNext and btnPrevious.
                        CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrevious);
                    }
                    else 
                    {
                        //Error setting Error Message
                        if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            //Error setting Error Message
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                        }
                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor");
                        }
                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor");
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
                }
                catch (DataLayerCustomException dlcex)
                {
                    if (dlcex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                    }
                    else
                    {
                        MsgBox(dlcex.Errormessage.ToString(), "MobileSupervisor");
                    }
                }
                catch (ServiceLayerCustomException eType)
                {
                    MsgBox(eType.Errormessage.ToString(), "MobileSupervisor");
                }
                catch (Exception ex)
                {
                    ERRMSG = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindReasonsData Errormessage: " + ex.Message;
                    MsgBox(ERRMSG, "MobileSupervisor");
                }
              
            }
        }

        /// <summary>
        /// Copies rows startIndex through lastIndex - 1 of dtReasons into a new three-column table.
        /// With 10 reasons, PageSize 4 and startIndex 8: 8+4 is not below 10, so lastIndex is 10
        /// and rows 8 and 9 are copied.
        /// </summary>
        private DataTable GetReasonsDataTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("REASONSETID");
            dt.Columns.Add("DISPLAYDESC");
            // This is the only place TotalRecords is set, and it counts every row of dtReasons.
            TotalRecords = dtReasons.Rows.Count;
            int lastIndex = 0;
            if(startIndex + PageSize < TotalRecords)
            {
                lastIndex = startIndex + PageSize;
            }
            else
            {
                lastIndex = TotalRecords;
            }
            for (int i = startIndex; i < lastIndex; i++)
            {
                // ImportRow carries over only the ID, REASONSETID and DISPLAYDESC columns that
                // exist in the new table, matched by name.
                dt.ImportRow(dtReasons.Rows[i]);
            }
            
            return dt;
        }

        /// <summary>
        /// Builds a fixed six-row table of ID and DISPLAYDESC values, of which the last three
        /// descriptions are empty.
        /// </summary>
        private DataTable GetDataTable()
        {
            #region "Temp Code For Demo Purpose Only"
            DataTable dt = new DataTable();
            dt.Columns.Add("ID");
            dt.Columns.Add("DISPLAYDESC");
            dt.Rows.Add(new object[] { "1", "Confirm Update Bill" });
            dt.Rows.Add(new object[] { "2", "Confirm not Poison" });
            dt.Rows.Add(new object[] { "3", "Confirm Bill Already Updated" });
            dt.Rows.Add(new object[] { "4", "" });
            dt.Rows.Add(new object[] { "5", "" });
            dt.Rows.Add(new object[] { "6", "" });
            return dt;
            #endregion
        }
        #endregion
        /// <summary>
        /// Enables the close button once any row is selected; it is never disabled again here when
        /// the selection empties.
        /// </summary>
        private void dgvReasons_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dgvReasons.SelectedItems.Count > 0)
            {
                btnCloseAlert.IsEnabled = true;
            }
        }
        /// <summary>
        /// Tracks the vertical span of a touch drag over the grid. The first move seeds both bounds
        /// with the current Y and returns; later moves widen whichever bound they pass.
        /// </summary>
        private void dgvReasons_TouchMove(object sender, TouchEventArgs e)
        {

            _movePoint = e.GetTouchPoint(dgvReasons);
            // Zero marks the start of a gesture, because TouchUp resets both bounds to 0.
            if (_minimum.Equals(0.0))
            {
                _minimum = _movePoint.Position.Y;
                _maximum = _movePoint.Position.Y;
                return;
            }
            if (_movePoint.Position.Y < _minimum)
            {
                _minimum = _movePoint.Position.Y;
            }
            if (_movePoint.Position.Y > _maximum)
            {
                _maximum = _movePoint.Position.Y;
            }
        }
        /// <summary>
        /// Treats a touch with vertical travel under 20 units as a tap. Moves at Y 100, 105 and 112
        /// give a distance of 12, so the row under the finger is selected; a drag from 100 to 160
        /// gives 60 and is left to scrolling.
        /// </summary>
        private void dgvReasons_TouchUp(object sender, TouchEventArgs e)
        {
            var distance = _maximum - _minimum;
            // Resets both bounds before the early returns below, so the next gesture always starts
            // fresh.
            _maximum = 0;
            _minimum = 0;

            // Line was only clicked, not dragged
            if (distance < 20)
            {
                var p = e.GetTouchPoint(dgvReasons);

            
                // Hit-tests at the release point, then walks up the visual tree until it reaches a
                // DataGridRow to select or the grid itself, where it stops.
                var target = dgvReasons.InputHitTest(p.Position) as UIElement;
                while (target != null)
                {
                    // Reaching the grid without meeting a row means the tap landed outside any
                    // row, for example on a header or empty area.
                    if (target == dgvReasons)
                        return;

                    var row = target as DataGridRow;
                    if (row != null)
                    {
                        row.IsSelected = true;
                        return;
                    }
                    // Returns null at the top of the tree or at a parent that is not a UIElement,
                    // which ends the loop.
                    target = VisualTreeHelper.GetParent(target) as UIElement;
                }
            }
        }
    }
}
