/*
 * Shows priority bills for the city view one page at a time, fetching them through a BillPresenter
 * and copying them into a grid with Previous and Next paging. Paging state lives in PageIndex,
 * startIndex and TotalRecords. The buttons change that state and call UpdateStatusAndBind, which
 * reloads the page from the service and rebuilds the grid rows. The service's total count is
 * stored in billsumarryroadrecCount and is copied into TotalRecords only while the grid table is
 * built, so the pagination labels are set after that step. Service error codes and exceptions are
 * reported through the modal MsgBox dialog.
 */
using ZaltatecIT.ExceptionHelper;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.CommonShared;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmBillPlanningCity.xaml
    /// </summary>
    public partial class frmBillPlanningCity : Page, IBillView, IManifestView
    {
        /// <summary>
        /// Created in the constructor with this page as its view, and used for every page load.
        /// </summary>
        BillPresenter billPresenter;
        /// <summary>
        /// Number of rows requested per page, and the step the paging buttons move by.
        /// </summary>
        const int PageSize = 10;
        private LoginType _logintype;
        /// <summary>
        /// The getter creates a new LoginType when the field is null, so reading it never yields
        /// null.
        /// </summary>
        public LoginType objLoginType { get { return _logintype == null ? _logintype = new LoginType() : _logintype; } set { _logintype = value; } }

        /// <summary>
        /// Total matching rows as last reported by the service; it is copied into TotalRecords when
        /// the grid table is built.
        /// </summary>
        private int billsumarryroadrecCount { set; get; }

        /// <summary>
        /// One-based number of the page shown; startIndex below is the zero-based offset of that
        /// page's first row.
        /// </summary>
        private int PageIndex { get; set; }
        private int TotalRecords { get; set; }
        private int startIndex { get; set; }

        private int BillID { get; set; }

        private DataTable dtBillSummaryRoad { get; set; }
        private DataTable dtAttract { get; set; }
        private int ManifestID { get; set; }

        public string ManifestNumber { set { } }
        public frmBillPlanningCity()
        {
            InitializeComponent();
            billPresenter = new BillPresenter(this);
            // Reads the login object kept in the application-wide properties; the cast throws an
            // InvalidCastException if a different type is stored there.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            this.PageIndex = 1;
            this.TotalRecords = 0;
            this.startIndex = 0;
            this.BillID = 0;
            // Resets the counters and sets both page labels to 1 before the first load, so the
            // labels show a valid state even if the load fails.
            ResetPaging();
            BindPriorityBillDetailforCity();
            // The header button navigates back, and it is hooked up only after the first page has
            // loaded.
            headerFreightBillPnl.OnButtonClick += headerFreightBillPnl_OnButtonClick;
        }

        private void BindPriorityBillDetailforCity()
        {
            string strExceptionMessage = string.Empty;
            try
            {
                string outError = string.Empty;
                int outResultCount = 0;

                // Requests one page sorted by ID ascending, passing the start row one-based
                // (startIndex 0 becomes row 1), with the remaining arguments as fixed values.
                dtBillSummaryRoad = billPresenter.getviewPriorityBillsCity(out outError,
                                                              this.startIndex + 1,
                                                              PageSize,
                                                              "ID", "ASC",
                                                              out outResultCount,
                                                              "*", "*", "*", 0, 0,
                                                              "0001-01-01", "0001-01-01", "0001-01-01", "0001-01-01",
                                                              "*", "0001-01-01", "*", "Coal Region", 0, "N");
                // An outError of "N" is treated as success; otherwise the CODE column of the first
                // row selects the message shown.
                if (dtBillSummaryRoad != null && outError == "N")
                {
                    // Stored before the grid table is built, because building it reads this count
                    // to set TotalRecords.
                    billsumarryroadrecCount = outResultCount;
                    // The grid is bound to a trimmed copy of the returned rows rather than to the
                    // service table itself.
                    dgvRoad.ItemsSource = GetPriorityBillDetailCityDataTable().DefaultView;
                    brdPaging.Visibility = System.Windows.Visibility.Visible;
                    // Runs after the table is built, so TotalRecords already holds the new count
                    // when the buttons and page labels are updated.
                    CommonMethods.SetPagination(PageSize, this.PageIndex, this.TotalRecords, btnNext, btnPrev, lblOn, lblTotalPg);
                }
                else if (dtBillSummaryRoad.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    // FMA0003 and FMA9999 are each shown with their own description.
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor", false, false);
                }
                else if (dtBillSummaryRoad.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor", false, false);
                }
                else if (dtBillSummaryRoad.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    // FMA0007 is reported with the no-bill message rather than with the
                    // description of its own code.
                    MsgBox(ErrorCodes.GetErrorDescription(ErrorMessage.NoBillErrorCode), "MobileSupervisor", false, false);
                }
                else
                {
                    // Any other code shows a generic message followed by the row's HELPMESSAGE
                    // value.
                    this.MsgBox(string.Format("Unknown Error. Please contact Help Desk if error continues. {0}", dtBillSummaryRoad.Rows[0]["HELPMESSAGE"]),
                        "MobileSupervisor", false, false);
                }
            }
            catch (DataLayerCustomException dCexc)
            {
                // Data-layer errors whose text contains "communication error" are shown as the
                // network error description; other data-layer errors show their own text.
                if (dCexc.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(dCexc.Errormessage, "MobileSupervisor", false, false);
                }
            }
            catch (ServiceLayerCustomException sCexc)
            {
                MsgBox(sCexc.Errormessage, "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are shown with the class name and message instead of being
                // rethrown, so the page stays open.
                strExceptionMessage = string.Format("ViewName: MobileSupervisor.View ClassType:{0} MethodName:BindAttractData Errormessage: {1}", this.GetType().Name, ex.Message);
                MsgBox(strExceptionMessage, "MobileSupervisor", false, false);
            }
        }

        private void headerFreightBillPnl_OnButtonClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Navigates back only when there is a page in the journal to return to.
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Goes back one page and reloads; startIndex stops at 0.
        /// </summary>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            string strExceptionMessage = string.Empty;
            try
            {
                this.PageIndex--;
                // With PageSize 10, a startIndex of 20 becomes 10, while 10 is not greater than 10
                // and becomes 0.
                if (this.startIndex > PageSize)
                { this.startIndex = this.startIndex - PageSize; }
                else
                {
                    this.startIndex = 0;
                }
                // The load handles its own exceptions, so the catch blocks here only see failures
                // that happen outside it.
                this.UpdateStatusAndBind();
            }
            catch (DataLayerCustomException dCexc)
            {
                if (dCexc.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException", false, false);
                }
                else
                {
                    MsgBox(dCexc.Errormessage, "MobileSupervisor", false, false);
                }
            }
            catch (ServiceLayerCustomException sCexc)
            {
                MsgBox(sCexc.Errormessage, "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                strExceptionMessage = string.Format("ViewName: MobileSupervisor.View ClassType:{0} MethodName:btnPrev_Click Errormessage: {1}", this.GetType().Name, ex.Message);
                MsgBox(strExceptionMessage, "MobileSupervisor", false, false);
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            string strExceptionMessage = string.Empty;
            try
            {
                this.PageIndex++;
                // Moves ahead one page when the next page's start lies within the total; with 23
                // records, startIndex 10 becomes 20 because 20 is less than 23.
                if (this.startIndex + PageSize < this.TotalRecords)
                { this.startIndex = this.startIndex + PageSize; }
                else
                {
                    // Otherwise the offset moves to the start of the last partial page; with 23
                    // records, 23 / 10 * 10 gives 20 by integer division.
                    this.startIndex = (this.TotalRecords / PageSize) * PageSize;
                }
                this.UpdateStatusAndBind();
            }
            catch (DataLayerCustomException dCexc)
            {
                if (dCexc.Errormessage.Contains("communication error"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException", false, false);

                }
                else
                {
                    MsgBox(dCexc.Errormessage, "MobileSupervisor", false, false);
                }
            }
            catch (ServiceLayerCustomException sCexc)
            {
                MsgBox(sCexc.Errormessage, "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                strExceptionMessage = string.Format("ViewName: MobileSupervisor.View ClassType:{0} MethodName:btnNext_Click Errormessage: {1}", this.GetType().Name, ex.Message);
                MsgBox(strExceptionMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Single entry point for reloading after a paging change; it fetches the page for the
        /// current startIndex.
        /// </summary>
        private void UpdateStatusAndBind()
        {
            this.BindPriorityBillDetailforCity();
        }

        /// <summary>
        /// Builds a fresh table with the grid's column names, copies into it the current page's
        /// rows from the service result, and sets TotalRecords from the stored count.
        /// </summary>
        private DataTable GetPriorityBillDetailCityDataTable()
        {

            DataTable dt = new DataTable();
            dt.Columns.Add("origFacility");
            dt.Columns.Add("definitionRoute");
            dt.Columns.Add("billNumber");
            dt.Columns.Add("locationDisplay");
            dt.Columns.Add("Unit");
            dt.Columns.Add("attractedLocationDisplay");
            dt.Columns.Add("isLocked");
            dt.Columns.Add("consigneeLine");
            dt.Columns.Add("shipperLine");
            dt.Columns.Add("Weight");
            dt.Columns.Add("handlingUnits");
            dt.Columns.Add("dueDate");
            dt.Columns.Add("appointmentDate");
            dt.Columns.Add("appointmentTime");
            dt.Columns.Add("appointmentStatus");
            dt.Columns.Add("arrivalDate");
            dt.Columns.Add("arrivalTime");
            dt.Columns.Add("flagDisplay");
            dt.Columns.Add("locId");
            this.TotalRecords = billsumarryroadrecCount;
            int index = 0;
            // A full page of PageSize rows is copied when more records follow this page.
            if (startIndex + PageSize < this.TotalRecords)
            {
                index = PageSize;
            }
            else
            {
                // Otherwise the row count of the last page comes from PageIndex; with 23 records
                // on page 3, 23 - (3 - 1) * 10 gives 3 rows.
                index = this.TotalRecords - ((this.PageIndex - 1) * PageSize);
            }
            int j = 0;
            for (int i = 0; i < index; i++)
            {
                // ImportRow copies values into columns with matching names, so source columns not
                // added above are dropped.
                dt.ImportRow(dtBillSummaryRoad.Rows[i]);
                j++;
            }
            return dt;
        }

        /// <summary>
        /// Clears ManifestID and sets both page labels back to 1 without touching the paging
        /// counters.
        /// </summary>
        private void ResetAll()
        {
            ManifestID = 0;
            lblOn.Text = "1";
            lblTotalPg.Text = "1";
        }

        /// <summary>
        /// Returns paging to the first page with no known total, and sets both labels to 1.
        /// </summary>
        private void ResetPaging()
        {
            this.PageIndex = 1;
            this.TotalRecords = 0;
            this.startIndex = 0;
            lblOn.Text = "1";
            lblTotalPg.Text = "1";
        }

        /// <summary>
        /// Resets the same counters as ResetPaging but leaves the page labels unchanged.
        /// </summary>
        private void ResetpageIndex()
        {
            this.PageIndex = 1;
            this.TotalRecords = 0;
            this.startIndex = 0;
        }

        /// <summary>
        /// Shows a modal alert and returns its dialog result; any exception while creating or
        /// showing the alert returns false.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                frmAlertPopUp msgbox = new frmAlertPopUp(DialogMsg, Title);
                msgbox.Topmost = true;
                if (OkButton)
                {
                    msgbox.BtnOKText = "YES";
                }
                // The cancel text is always set to NO, even when the cancel button is hidden
                // below.
                msgbox.BtnCancelText = "NO";

                if (!DisplayCancelButton)
                {
                    msgbox.DisplayCancel = Visibility.Hidden;
                }
                // ShowDialog returns a nullable result that is read with .Value; if it has no
                // value, that read throws and the catch returns false.
                bool? retrunCode = msgbox.ShowDialog(); return retrunCode.Value;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
