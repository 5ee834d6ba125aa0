/*
 * Shows a touch-friendly list of alerts for the logged-in user's facility and pages through it
 * locally. Each load asks AlertPresenter for up to MaxPageSize rows in one call and keeps them in
 * dtAlerts. GetAlertsDataTable then copies a PageSize-row slice, starting at startIndex, into a
 * new table that the grid is bound to. The next and previous buttons move startIndex and reload,
 * while the filter buttons reset paging and change the status, class and location filters. A short
 * tap on a row selects it, and selecting one row that is not closed stores its ID in application
 * properties and navigates to frmManageAlert.xaml.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmManageAlertsList.xaml
    /// </summary>
    public partial class frmManageAlertsList : Page, IAlertView
    {

        /// <summary>
        /// Last touch point seen by the grid during the current gesture.
        /// </summary>
        private TouchPoint _movePoint;

        /// <summary>
        /// Lowest Y reached by the current touch gesture. A value of 0 means no gesture is being
        /// tracked, and TouchUp resets it to 0.
        /// </summary>
        private double _minimum;

        /// <summary>
        /// Highest Y reached by the current touch gesture. TouchUp compares it with _minimum to
        /// tell a tap from a drag.
        /// </summary>
        private double _maximum;

        /// <summary>
        /// Created lazily, so the getter never returns null. If the application property read in
        /// the constructors is missing or null, later reads get a new, empty LoginType.
        /// </summary>
        public LoginType objLoginType
        {
            get
            {
                if(_logintype ==null)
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
        /// Sets up the first page with the open-status filter and ClassID left at 0, but loads
        /// nothing. Rows appear only after a filter button or GetAlerts runs.
        /// </summary>
        public frmManageAlertsList()
        {        
            InitializeComponent();

            // Wires the header panel's button to back navigation.
            headerManagePnl.OnButtonClick += new Controls.WindowHeaderPanel.ClickOnButton(headerManagePnl_OnButtonClick);
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            dtAlerts = null;
            AlertStatus = "O";
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
        }
        /// <summary>
        /// Same setup as the default constructor, but it fixes ClassID at 6 and loads the alerts
        /// for strLocation at once.
        /// </summary>
        public frmManageAlertsList(string strLocation)
        {
            InitializeComponent();

            headerManagePnl.OnButtonClick += new Controls.WindowHeaderPanel.ClickOnButton(headerManagePnl_OnButtonClick);
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            dtAlerts = null;
            AlertStatus = "O";
            ClassID = 6;
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            // Must run last, because the fetch uses ClassID, AlertStatus and objLoginType set
            // above.
            GetHeldAlertsforLocation(strLocation);        
        }
        /// <summary>
        /// One-based page number handed to SetPagination to enable or disable the page buttons.
        /// </summary>
        private int PageIndex { get; set; }

        /// <summary>
        /// Row count of the whole fetched result, not a server total. GetAlertsDataTable overwrites
        /// it on every load.
        /// </summary>
        private int TotalRecords { get; set; }

        /// <summary>
        /// Rows asked for in a single presenter call. All paging after that happens on this
        /// in-memory result.
        /// </summary>
        int MaxPageSize = 1000;

        /// <summary>
        /// Rows shown per screen page.
        /// </summary>
        private int PageSize = 3;

        /// <summary>
        /// Zero-based index into dtAlerts of the first row shown.
        /// </summary>
        private int startIndex { get; set; }
        private LoginType _logintype;

        public int ClassID { get; set; }
        AlertPresenter alertPresenter;

        /// <summary>
        /// Full fetched result that each page is sliced from.
        /// </summary>
        private DataTable dtAlerts { get; set; }

        /// <summary>
        /// Status filter sent to the presenter: "O", "C", or "*" for any status.
        /// </summary>
        private string AlertStatus { get; set; }

        /// <summary>
        /// Location filter sent to the presenter. It holds "*" unless GetHeldAlertsforLocation set
        /// it, and the filter buttons put it back to "*".
        /// </summary>
        private string _location = "*";

        /// <summary>
        /// Fetches alerts for one location and remembers that location in _location, so later page
        /// moves through GetAlerts keep the same filter.
        /// </summary>
        public void GetHeldAlertsforLocation(string strLocation)
        {            

            string error = string.Empty;
            try
            {
                string status = string.Empty;
                int totalRecords = 0;
                alertPresenter = new AlertPresenter(this);
                _location = strLocation;
                // Asks for page 1 of MaxPageSize rows sorted by ID descending, filtered by
                // facility, class, status and location. The presenter reports the outcome through
                // the ref status argument.
                dtAlerts = alertPresenter.GetAlerts("*",ref status ,1, MaxPageSize, "ID", "DESC", ref totalRecords, objLoginType.FacilityID, ClassID, AlertStatus, "*", strLocation);
                // A status of "N" is handled as success. In every other case the code reads a
                // result code from the CODE column of the first row.
                if (dtAlerts != null && status == "N")
                {
                    // GetAlertsDataTable must run before SetPagination, because it refreshes
                    // TotalRecords, which SetPagination reads.
                    dgvManageAlerts.ItemsSource = GetAlertsDataTable().DefaultView;
                    CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrevious);
                }
                else if (dtAlerts.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                }
                else if (dtAlerts.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    MsgBox("No Data meets your search criteria", "MobileSupervisor");
                }
                else if (dtAlerts.Rows[0]["CODE"].ToString() == "FMA9997")
                {
                    // Code FMA9997 shows the same description text as FMA9999.
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                }
                else if (dtAlerts.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                }
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException ex)
            {

                // Messages containing "communication error" are replaced by the NETWORKERROR
                // description. Any other data-layer message is shown as it is.
                if (ex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor");
                }

            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException)
            {
                MsgBox(error, "MobileSupervisor");                
            }
            catch (Exception ex)
            {
                // Builds a diagnostic text with the class and method name so the popup shows where
                // the failure happened.
                error= "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetAlerts Errormessage: " + ex.Message;
                MsgBox(error, "MobileSupervisor");
            }       
        }
        /// <summary>
        /// Shows a modal frmAlertPopUp and returns the dialog result. OkButton relabels OK as YES,
        /// and the cancel button is labelled NO but stays hidden unless DisplayCancelButton is
        /// true. Any exception, including reading Value on a null result, makes it return false.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                frmAlertPopUp DialogError = new frmAlertPopUp(DialogMsg, Title);
                DialogError.Topmost = true;
                if (OkButton)
                    DialogError.BtnOKText = "YES";
                DialogError.BtnCancelText = "NO";
                if (!DisplayCancelButton)
                    DialogError.DisplayCancel = Visibility.Hidden;
                bool? tmpBool = DialogError.ShowDialog();
                return tmpBool.Value;
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// The header button goes back only when navigation history exists, and otherwise does
        /// nothing.
        /// </summary>
        private void headerManagePnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
        }

        /// <summary>
        /// Moves one page back, keeping startIndex at 0 or above. With PageSize 3, a startIndex of
        /// 6 becomes 3, and a startIndex of 3 becomes 0 because it is not greater than 3. It then
        /// fetches all rows again and re-slices them.
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            string error = string.Empty;
            try
            {
                PageIndex--;
                if (startIndex > PageSize)
                    startIndex -= PageSize;
                else
                    startIndex = 0;
                GetAlerts();
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException)
            {
                MsgBox(error, "MobileSupervisor");                
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException)
            {
                MsgBox(error, "MobileSupervisor");                
            }
            catch (Exception ex)
            {
                error = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrev_Click Errormessage: " + ex.Message;
                MsgBox(error, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Moves one page forward. With TotalRecords 7 and PageSize 3, a startIndex of 3 becomes 6
        /// because 6 is less than 7. From 6, 9 is not less than 7, so the integer division (7/3)*3
        /// keeps startIndex at 6.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string error = string.Empty;
            try
            {
                PageIndex++;
                if ((startIndex + PageSize) < TotalRecords)
                    startIndex += PageSize;
                else
                    startIndex = (TotalRecords / PageSize) * PageSize;
                GetAlerts();
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException ex)
            {

                if (ex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor");
                }

            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException)
            {
                MsgBox(error, "MobileSupervisor");             
            }
            catch (Exception ex)
            {
                error = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNext_Click Errormessage: " + ex.Message;
                MsgBox(error, "MobileSupervisor");
            }
        }

        private void hlnkAlertID_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Each filter button highlights itself and resets paging to the first page. It clears
        /// ClassID to 0 and the location to "*" before reloading, which drops the class and
        /// location filters set by the location constructor.
        /// </summary>
        private void btnAllAlertClass_Click(object sender, RoutedEventArgs e)
        {
            // The gold background marks the active filter button, and the other two go black.
            btnAllAlertClass.Background = Brushes.DarkGoldenrod;
            btnStatusClosed.Background = Brushes.Black;
            btnStatusOpen.Background = Brushes.Black;
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            ClassID = 0;
            _location = "*";
            // "*" asks the presenter for alerts in every status.
            AlertStatus = "*";
            GetAlerts();
        }

        private void btnStatusClosed_Click(object sender, RoutedEventArgs e)
        {
            btnAllAlertClass.Background = Brushes.Black;
            btnStatusClosed.Background = Brushes.DarkGoldenrod;
            btnStatusOpen.Background = Brushes.Black;
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            ClassID = 0;
            _location = "*";
            // "C" limits the list to closed alerts.
            AlertStatus = "C";
            GetAlerts();
        }

        private void btnStatusOpen_Click(object sender, RoutedEventArgs e)
        {
            btnAllAlertClass.Background = Brushes.Black;
            btnStatusClosed.Background = Brushes.Black;
            btnStatusOpen.Background = Brushes.DarkGoldenrod;
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            ClassID = 0;
            _location = "*";
            // "O" limits the list to open alerts, the same status the constructors start with.
            AlertStatus = "O";
            GetAlerts();
        }
        private void dgvManageAlerts_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Marking the double-click handled stops it from bubbling to parent elements. Opening
            // an alert goes through selection instead.
            e.Handled = true;
        }
        /// <summary>
        /// Reloads with the current class, status and location filters. It keeps startIndex and
        /// PageIndex, so the page buttons can call it after moving them.
        /// </summary>
        public void GetAlerts()
        {
            string error = string.Empty;
            try
            {
                string status = string.Empty;
                int totalRecords = 0;
                alertPresenter = new AlertPresenter(this);
                dtAlerts = alertPresenter.GetAlerts("*",ref status,1, MaxPageSize, "ID", "DESC", ref totalRecords, objLoginType.FacilityID, ClassID, AlertStatus, "*", _location);
                if (dtAlerts != null && status == "N")
                {
                    dgvManageAlerts.ItemsSource = GetAlertsDataTable().DefaultView;
                    CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNext, btnPrevious);
                }
                else if (dtAlerts.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor");
                }
                else if (dtAlerts.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    MsgBox("No Data meets your search criteria", "MobileSupervisor");
                }
                else if (dtAlerts.Rows[0]["CODE"].ToString() == "FMA9997")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                }
                else if (dtAlerts.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor");
                }
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException ex)
            {

                if (ex.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                }
                else
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor");
                }
          
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException)
            {
                MsgBox(error, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                error = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetAlerts Errormessage: " + ex.Message;
                MsgBox(error, "MobileSupervisor");
            }
           
        }

        /// <summary>
        /// Builds the table bound to the grid, holding only the nine display columns. ImportRow
        /// copies values by matching column names, so any other columns in dtAlerts are dropped. As
        /// a side effect it also sets TotalRecords from the full result.
        /// </summary>
        private DataTable GetAlertsDataTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add("ID");
            table.Columns.Add("ALERTCLASSSHORTDESC");
            table.Columns.Add("OPENREASONCODEDSPDESC");
            table.Columns.Add("STATUS");
            table.Columns.Add("ALERTTYPESHORTDESC");
            table.Columns.Add("LOCATIONDISPLAY");
            table.Columns.Add("UNIT");
            table.Columns.Add("BILLNUMBER");
            table.Columns.Add("OPENREASONCODEMATCHVALUE");
            TotalRecords = dtAlerts.Rows.Count;
            var MaxRow = 0;
            // Clamps the end of the slice to the row count. With 7 rows, startIndex 6 and PageSize
            // 3, MaxRow becomes 7, so one row is shown.
            if ((startIndex + PageSize) < TotalRecords)
                MaxRow = startIndex + PageSize;
            else
                MaxRow = TotalRecords;
            for (int i = startIndex; i < MaxRow; i++)
            {
                table.ImportRow(dtAlerts.Rows[i]);
            }
            return table;
        }

        /// <summary>
        /// Acts only when exactly one row is selected. A tap in TouchUp or a mouse click can
        /// trigger it.
        /// </summary>
        private void dgvManageAlerts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dgvManageAlerts.SelectedItems.Count == 1)
            {
                var SelectedItem = (DataRowView)(dgvManageAlerts.SelectedItems[0]);

                var AlertID = SelectedItem["ID"] != null ? Convert.ToInt32(SelectedItem["ID"]) : -1;
                var Status = SelectedItem["STATUS"] != null ? SelectedItem["STATUS"].ToString().Trim() : string.Empty;
                var OpenReasonCodeMatchValue = SelectedItem["OPENREASONCODEMATCHVALUE"] != null ? SelectedItem["OPENREASONCODEMATCHVALUE"].ToString().Trim() : string.Empty;

                // Closed alerts stay in the list but cannot be opened. The check is for the exact
                // trimmed text "CLOSED".
                if (AlertID != -1 && Status != "CLOSED")
                {
                    // The detail page gets the alert ID and reason-code match value through
                    // application-wide properties, not through the navigation call.
                    Application.Current.Properties["AlertRowID"] = AlertID;
                    Application.Current.Properties["ReasonCodeMatchValue"] = OpenReasonCodeMatchValue;
                    this.NavigationService.Navigate(new Uri("frmManageAlert.xaml", UriKind.Relative));
                }
            }
        }
        /// <summary>
        /// Widens the vertical range covered by the current touch so TouchUp can measure how far
        /// the finger travelled.
        /// </summary>
        private void dgvManageAlerts_TouchMove(object sender, TouchEventArgs e)
        {
            _movePoint = e.GetTouchPoint(dgvManageAlerts);
            // A zero minimum is treated as the first move of a new gesture, which seeds both
            // bounds from this point.
            if (_minimum.Equals(0))
            {
                _minimum = _movePoint.Position.Y;
                _maximum = _movePoint.Position.Y;
            }
            else
            {
                // record the min and max position
                if (_movePoint.Position.Y < _minimum)
                    _minimum = _movePoint.Position.Y;
                if (_movePoint.Position.Y > _maximum)
                    _maximum = _movePoint.Position.Y;
            }
        }

        /// <summary>
        /// A vertical spread under 20 units counts as a tap and selects the touched row. A larger
        /// spread is left to the grid as scrolling.
        /// </summary>
        private void dgvManageAlerts_TouchUp(object sender, TouchEventArgs e)
        {

            if ((_maximum - _minimum) < 20)            
            {
                //drill down
                var point = e.GetTouchPoint(dgvManageAlerts);
                // Walks up the visual tree from the element under the finger. It stops at the
                // first DataGridRow, or at the grid itself if the touch hit no row.
                for (var ve = dgvManageAlerts.InputHitTest(point.Position) as UIElement; ve != null; ve = VisualTreeHelper.GetParent(ve) as UIElement)
                {
                    if (ve == this.dgvManageAlerts)
                    {
                        break;
                    }
                    var row = ve as DataGridRow;
                    if (row != null)
                    {
                        // Selecting the row raises SelectionChanged, which handles navigation.
                        row.IsSelected = true;
                        break;
                    }
                }              

            }

            // Resets both bounds to 0 so the next TouchMove starts a fresh gesture.
            _maximum = 0;
            _minimum = 0;
        }
    }

}
