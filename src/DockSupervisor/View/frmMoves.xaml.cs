/*
 * Shows moves in a paged, sortable grid, filtered either by facility, location, transaction type,
 * worker and date range, or by a pro number. The constructor loads the facility list, then the
 * locations of the selected facility, then sets the default filters. Every search, sort or page
 * change goes through BindData, which copies the filter controls into fields and starts a
 * BackgroundWorker. The worker calls BindMoveData to fetch one page through one of two presenters,
 * and the completed handler binds the page and updates the pager. StartIndex, PageIndex and
 * TotalRecords hold the paging state that the pager buttons adjust before each load.
 */
using ZaltatecIT.ExceptionHelper;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MobileSupervisor.View;
using MobileSupervisor.View.CommonShared;
using MobileSupervisor.View.Controls;
using MobileSupervisor.Presenter.DockSupervisor.DockPresenter;
using System.ComponentModel;

namespace DockSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmMoves.xaml
    /// </summary>
    public partial class frmMoves : Page, MobileSupervisor.Presenter.DockSupervisor.DockPresenter.IDockPresenter.IMoveview, IBillView
    {
        /// <summary>
        /// Order matters here: objLoginType must be read before BindFacilities, which selects the
        /// login's facility, and BindFacilities must run before BindLocations, which queries by the
        /// selected facility.
        /// </summary>
        public frmMoves()
        {
            InitializeComponent();
            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
            // The pager stays hidden until the first successful load calls ShowFooter.
            HideFooter();
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.WorkerReportsProgress = true;
            movePresenter = new MobileSupervisor.Presenter.DockSupervisor.DockPresenter.MovePresenter(this);
            billPresenter = new BillPresenter(this);
            // If the application property is absent the cast yields null, and the objLoginType
            // getter then supplies an empty LoginType.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            footerUnload.ButtonMouseup += new FooterMenu.MouseUpdelegate(footerUnload_ButtonMouseup);
            hedearOpenUnloadPnl.OnButtonClick += new WindowHeaderPanel.ClickOnButton(hedearOpenUnloadPnl_OnButtonClick);
            BindFacilities();
            BindLocations();
            InitializeControls();
        }

        /// <summary>
        /// Goes back only when there is a journal entry, so a page opened directly stays put.
        /// </summary>
        private void hedearOpenUnloadPnl_OnButtonClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }
        /// <summary>
        /// Hides the previous and next buttons as well as the page controls.
        /// </summary>
        private void HideFooter()
        {
            btnPreviousManifest.Visibility = Visibility.Hidden;
            btnNextManifest.Visibility = Visibility.Hidden;
            page.Visibility = Visibility.Hidden;
            lblOn.Visibility = Visibility.Hidden;
            lblof.Visibility = Visibility.Hidden;
            lblTotalPg.Visibility = Visibility.Hidden;
            lblGoTO.Visibility = Visibility.Hidden;
            txtToPage.Visibility = Visibility.Hidden;
            btnGo.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Leaves the previous and next buttons alone; the completed handler passes them to
        /// CommonMethods.SetPagination just before this call.
        /// </summary>
        private void ShowFooter()
        {
            page.Visibility = Visibility.Visible;
            lblOn.Visibility = Visibility.Visible;
            lblof.Visibility = Visibility.Visible;
            lblTotalPg.Visibility = Visibility.Visible;
            lblGoTO.Visibility = Visibility.Visible;
            txtToPage.Visibility = Visibility.Visible;
            btnGo.Visibility = Visibility.Visible;
        }
        private void footerUnload_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
            NavigationService.Navigate(new Uri(@"Role.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Sets today's date range and the first entry of each filter list, then stores the
        /// selected facility's ID.
        /// </summary>
        private void InitializeControls()
        {
            codeTriggered = true;
            dtpckrFrom.Text = DateTime.Now.ToShortDateString();
            dtpckrTo.Text = DateTime.Now.ToShortDateString();
            lstLocation.SelectedIndex = 0;
            lstSearchType.SelectedIndex = 0;
            lstTransactionType.SelectedIndex = 0;
            codeTriggered = false;
            FacilityID = Convert.ToInt32(lstFacility.SelectedValue);
        }
        /// <summary>
        /// Rebuilds the location list for the facility selected in lstFacility, replacing any
        /// earlier table.
        /// </summary>
        private void BindLocations()
        {
            dtAllLocations = movePresenter.GetAllLocations(Convert.ToInt32(lstFacility.SelectedValue), "2");

            // Adds a synthetic "All" row at index 0, so the list always has an entry whose ID is
            // "0".
            DataRow dr = dtAllLocations.NewRow();
            dr[0] = "0";
            dr[1] = "000.0";
            dr[2] = "ALL";
            dr[3] = "0";
            dr[4] = "All";
            dr[5] = "00000";
            dr[6] = "All-000";
            dtAllLocations.Rows.InsertAt(dr, 0);

            lstLocation.DataContext = dtAllLocations.DefaultView;
            lstLocation.DisplayMemberPath = dtAllLocations.Columns["LOCATIONDISPLAY"].ToString();
            lstLocation.SelectedValuePath = dtAllLocations.Columns["ID"].ToString();
            // Selects the "All" row, so BindData reads a LocationId of 0 until the user picks a
            // location.
            lstLocation.SelectedValue = "0";
        }


        /// <summary>
        /// Shows DSPNAME and uses ID as the value, then preselects the facility of the logged-in
        /// user.
        /// </summary>
        private void BindFacilities()
        {
            dtAllFacilities = movePresenter.GetAllFacilities("*", "N", "N");
            lstFacility.DataContext = dtAllFacilities.DefaultView;
            lstFacility.DisplayMemberPath = dtAllFacilities.Columns["DSPNAME"].ToString();
            lstFacility.SelectedValuePath = dtAllFacilities.Columns["ID"].ToString();
            lstFacility.SelectedValue = objLoginType.FacilityID;
        }
        #region PageProperty
        private long LocationId { get; set; }

        /// <summary>
        /// The getter never returns null: it creates an empty LoginType the first time nothing has
        /// been assigned.
        /// </summary>
        public ZaltatecIT.MobileSupervisor.Services.Entities.LoginType objLoginType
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

        private BackgroundWorker backgroundWorker = new BackgroundWorker();
        #endregion
        #region DataMember
        /// <summary>
        /// Zero-based offset of the first row of the current page; queries receive StartIndex + 1.
        /// </summary>
        int StartIndex = 0;
        /// <summary>
        /// Rows per page; the pager arithmetic below and CommonMethods.SetPagination both use it.
        /// </summary>
        private int PageSize = 8;
        /// <summary>
        /// Copy of lstSearchType.SelectedIndex taken in BindData, so the worker thread does not
        /// read the control.
        /// </summary>
        private int selectedIndex;
        /// <summary>
        /// Total matching rows reported by the last successful load; zero after ResetpageIndex.
        /// </summary>
        private int TotalRecords;
        string SortDir = "asc";
        string SortColumn = "moveId";

        /// <summary>
        /// Written on the worker thread by BindMoveData and read on the UI thread by the completed
        /// handler and the pager buttons.
        /// </summary>
        private DataTable dtMoves;

        /// <summary>
        /// Filter fields are filled from the controls in BindData and read by BindMoveData on the
        /// worker thread.
        /// </summary>
        private DateTime FromDateFilter = DateTime.Now;
        private DateTime ToDateFilter = DateTime.Now;
        private string TransTypeFilter = "*";
        private string WorkerFilter = string.Empty;
        private string ProNumber = string.Empty;
        #endregion
        private int FacilityID;
        /// <summary>
        /// Column whose header shows the sort arrow; the first grid column is used until the user
        /// sorts.
        /// </summary>
        private DataGridColumn currentSortColumn;
        private int PageIndex = 1;
        ListSortDirection currentSortDirection;
        /// <summary>
        /// Defaults to Ascending, so the first header click sorts descending.
        /// </summary>
        private ListSortDirection lastSortDirection;
        /// <summary>
        /// Total row count from the last query; copied to TotalRecords only when the load succeeds.
        /// </summary>
        private int recCount = 0;
        private bool codeTriggered = false;
        /// <summary>
        /// Status returned by the presenters; the completed handler binds the data only when it
        /// equals "N".
        /// </summary>
        string strError = string.Empty;
        private LoginType _logintype;
        private DataTable dtAllLocations = null;
        private DataTable dtAllFacilities = null;
        private readonly MobileSupervisor.Presenter.DockSupervisor.DockPresenter.MovePresenter movePresenter;
        private readonly BillPresenter billPresenter;
        private NumericKeyPad keyPad;


        /// <summary>
        /// Resets the filter controls without running a search. The facility goes to the first list
        /// entry, not the login's facility, and the search type and pro number are left as they
        /// are.
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            txtWorker.Text = string.Empty;
            lstFacility.SelectedIndex = 0;
            lstLocation.SelectedIndex = 0;
            lstTransactionType.SelectedIndex = 0;

            dtpckrFrom.Text = DateTime.Now.ToShortDateString();
            dtpckrTo.Text = DateTime.Now.ToShortDateString();
        }
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            BindData();
        }
        #region BinData
        /// <summary>
        /// Steps back one page and reloads it. Nothing happens while no page is loaded or a load is
        /// running.
        /// </summary>
        private void btnPrevManifest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dtMoves != null && !backgroundWorker.IsBusy)
                {
                    PageIndex--;
                    // Moves back one page or clamps to zero; for example StartIndex 16 with
                    // PageSize 8 becomes 8, and StartIndex 8 becomes 0.
                    if (StartIndex > PageSize)
                    {
                        StartIndex = StartIndex - PageSize;
                    }
                    else
                    {
                        StartIndex = 0;
                    }

                    BindData();
                }

            }
            catch (DataLayerCustomException dataEx)
            {
                MsgBox(dataEx.Errormessage, "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException Serex)
            {

                MsgBox(Serex.Errormessage, "MobileSupervisor", false, false);

            }
            catch (Exception objexec)
            {
                String Errormessage = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " MethodName:btnPrevManifest_Click" + " " + "Errormessage: " + objexec.Message;
                MsgBox(Errormessage, "MobileSupervisor", false, false);

            }


        }



        /// <summary>
        /// Steps forward one page and reloads it, under the same guard as the previous-page
        /// handler.
        /// </summary>
        private void btnNextManifest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dtMoves != null && !backgroundWorker.IsBusy)
                {
                    PageIndex++;
                    // With 20 records and StartIndex 8, 16 < 20 so StartIndex becomes 16. From 16,
                    // 24 is not below 20, so it is set to (20 / 8) * 8 = 16 and stays on the last
                    // page.
                    if ((StartIndex + PageSize) < TotalRecords)
                    {
                        StartIndex = StartIndex + PageSize;
                    }
                    else
                    {
                        StartIndex = (TotalRecords / PageSize) * PageSize;
                    }

                    BindData();
                }

            }
            catch (DataLayerCustomException dataEx)
            {
                MsgBox(dataEx.Errormessage, "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException Serex)
            {

                MsgBox(Serex.Errormessage, "MobileSupervisor", false, false);

            }
            catch (Exception objexec)
            {
                String Errormessage = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " MethodName:btnNextManifest_Click" + " " + "Errormessage: " + objexec.Message;
                MsgBox(Errormessage, "MobileSupervisor", false, false);

            }

        }



        /// <summary>
        /// Runs on the worker thread and returns the fetched page, or null when a call fails.
        /// </summary>
        private DataTable BindMoveData()
        {
            try
            {
                // Search type 1 queries by pro number and transaction type only; any other index
                // queries by facility, location, type, date range and worker.
                if (selectedIndex == 1)
                {
                    dtMoves = billPresenter.getMoveDetailsByBill(out strError, StartIndex + 1,
                                                                  PageSize, SortColumn, SortDir, out recCount, ProNumber, TransTypeFilter);
                }
                else
                {
                    dtMoves = movePresenter.GetMoveDetails(out strError, StartIndex + 1,
                                                              PageSize, SortColumn, SortDir, out recCount, FacilityID, LocationId, TransTypeFilter, FromDateFilter, ToDateFilter, WorkerFilter);
                }
                return dtMoves;
            }
            catch (DataLayerCustomException dataEx)
            {
                // The alert is a window, so it is shown on the UI thread through the Dispatcher,
                // and the worker waits until it is closed. Returning null makes the completed
                // handler clear the grid.
                Dispatcher.Invoke(new Action(() => MsgBox(dataEx.Errormessage, "MobileSupervisor", false, false)));
                return null;
            }
            catch (ServiceLayerCustomException Serex)
            {
                Dispatcher.Invoke(new Action(() => MsgBox(Serex.Errormessage, "MobileSupervisor", false, false)));
                return null;
            }
            catch (Exception objexec)
            {
                String Errormessage = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " MethodName:btnPrevManifest_Click" + " " + "Errormessage: " + objexec.Message;
                Dispatcher.Invoke(new Action(() => MsgBox(Errormessage, "MobileSupervisor", false, false)));
                return null;
            }
        }
        #endregion
        #region UIEvents
        /// <summary>
        /// Index 1 switches the form to the pro-number search: the facility, location, worker and
        /// date inputs are collapsed and the pro-number input is shown. Any other index restores
        /// them.
        /// </summary>
        private void lstSearchType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstSearchType.SelectedIndex == 1)
            {
                lblTransactionType.Content = "Type";
                lblFacility.Visibility = lblLocation.Visibility = lblWorker.Visibility =
                    From.Visibility = To.Visibility = lstFacility.Visibility = lstLocation.Visibility = txtWorker.Visibility =
                    dtpckrFrom.Visibility = dtpckrTo.Visibility = Visibility.Collapsed;
                lblProNumber.Visibility = txtProNumber.Visibility = Visibility.Visible;

            }
            else
            {
                lblTransactionType.Content = "Transaction Type";
                lblFacility.Visibility = lblLocation.Visibility = lblWorker.Visibility =
                    From.Visibility = To.Visibility = lstFacility.Visibility = lstLocation.Visibility = txtWorker.Visibility =
                    dtpckrFrom.Visibility = dtpckrTo.Visibility = Visibility.Visible;
                lblProNumber.Visibility = txtProNumber.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
        /// <summary>
        /// This method will be used to reset the pageIndex by default
        /// </summary>
        private void ResetpageIndex()
        {
            PageIndex = 1;
            TotalRecords = 0;
            StartIndex = 0;
        }

        /// <summary>
        /// Sorts on the server across all pages instead of within the loaded page.
        /// </summary>
        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Marking the event handled stops the DataGrid from sorting the current page itself,
            // even when the click is ignored because a load is running.
            e.Handled = true;
            if (backgroundWorker.IsBusy)
            {
                return;
            }

            // The direction flips from the last sort whatever the column, so clicking a new column
            // after an ascending sort gives descending.
            ListSortDirection direction = (lastSortDirection == ListSortDirection.Ascending)
            ? ListSortDirection.Descending : ListSortDirection.Ascending;
            if (currentSortColumn != null)
            {
                // Clears the arrow on the previously sorted column so only one header shows a
                // direction.
                currentSortColumn.SortDirection = null;
            }


            e.Column.SortDirection = lastSortDirection = direction;
            currentSortColumn = e.Column;
            currentSortDirection = direction;

            // A new sort order starts again at page 1, row 0.
            ResetpageIndex();
            BindData();
        }

        /// <summary>
        /// to ensure a standard header in all screens
        /// </summary>
        public bool MsgBox(string DialogMsg, string title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            // OkButton relabels the confirm button "YES". The cancel button is always labelled
            // "NO" but is hidden unless DisplayCancelButton is true. Every call in this page
            // passes false for both and ignores the result.
            frmAlertPopUp ap = new frmAlertPopUp(DialogMsg, title);
            if (OkButton) { ap.BtnOKText = "YES"; }
            ap.BtnCancelText = "NO";
            if (!DisplayCancelButton)
            {
                ap.DisplayCancel = System.Windows.Visibility.Hidden;
            }

            return ap.ShowDialog().Value;

        }

        /// <summary>
        /// A row button opens frmManifestDetails for the value on the button with flag "T". A
        /// button with blank text opens frmDockView instead.
        /// </summary>
        private void Tlr_btn_Click(object sender, RoutedEventArgs e)
        {
            int index = 0;
            string slonumber = string.Empty;
            string flag = string.Empty;
            Button btn = (Button)sender;
            // Only a button inside a grid row supplies the number and the flag.
            DataGridRow selectedRow = btn.GetVisualParent<DataGridRow>();
            if (selectedRow != null)
            {
                index = selectedRow.GetIndex();
                slonumber = btn.Content.ToString();
                index = 0;
                flag = "T";
            }

            if (btn.Content.ToString().Trim() != string.Empty)
            {
                frmManifestDetails tlrDetail = new frmManifestDetails(slonumber, flag, index);

                //to redirect to Next Page
                if (this.NavigationService != null)
                {
                    this.NavigationService.Navigate(tlrDetail);
                }

            }
            else
            {
                frmDockView frmDock = new frmDockView();
                if (this.NavigationService != null)
                {
                    this.NavigationService.Navigate(frmDock);
                }
            }



        }

        /// <summary>
        /// A new search always starts from the first page.
        /// </summary>
        private void btn_Search_Click(object sender, RoutedEventArgs e)
        {
            ResetpageIndex();
            BindData();
        }


        /// <summary>
        /// Copies every filter into fields on the UI thread, because the worker thread must not
        /// read controls, then starts the background load.
        /// </summary>
        private void BindData()
        {
            // RunWorkerAsync throws while the worker is busy, so a request made during a load is
            // dropped.
            if (backgroundWorker.IsBusy)
            {
                return;
            }
            LocationId = Convert.ToInt32(lstLocation.SelectedValue);

            FacilityID = Convert.ToInt32(lstFacility.SelectedValue);

            // List positions 0 to 3 map to "*", DROP, PICK and WEIGH; any other index keeps the
            // previous filter.
            if (lstTransactionType.SelectedIndex == 0)
            {
                TransTypeFilter = "*";
            }
            else if (lstTransactionType.SelectedIndex == 1)
            {
                TransTypeFilter = "DROP";
            }
            else if (lstTransactionType.SelectedIndex == 2)
            {
                TransTypeFilter = "PICK";
            }
            else if (lstTransactionType.SelectedIndex == 3)
            {
                TransTypeFilter = "WEIGH";
            }

            ProNumber = txtProNumber.Text.Trim();
            WorkerFilter = txtWorker.Text;
            // A cleared date picker keeps the date last searched (today at first); a pro number
            // search ignores the dates.
            FromDateFilter = dtpckrFrom.SelectedDate ?? FromDateFilter;
            ToDateFilter = dtpckrTo.SelectedDate ?? ToDateFilter;

            // Before any header click, the sort uses the first column's SortMemberPath, in
            // ascending order because currentSortDirection defaults to Ascending.
            if (currentSortColumn == null)
            {
                currentSortColumn = dgMoves.Columns[0];
            }
            SortColumn = currentSortColumn.SortMemberPath;
            SortDir = currentSortDirection.ToString() == "Ascending" ? "asc" : "desc";

            selectedIndex = lstSearchType.SelectedIndex;
            txtToPage.Text = "";
            // The search button stays disabled until the completed handler re-enables it.
            btn_Search.IsEnabled = false;
            backgroundWorker.RunWorkerAsync();
            wpfProgressBarAndText.Visibility = Visibility.Visible;

        }


        void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The completed handler reads dtMoves and strError from fields, and e.Result only to
            // tell whether this load returned a table.
            e.Result = BindMoveData();
            // This check runs only after the query returns, so a cancel request marks the run
            // cancelled but does not shorten it.
            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
        }
        /// <summary>
        /// Runs on the UI thread. It hides the progress indicator and binds or clears the grid,
        /// unless the run was cancelled.
        /// </summary>
        void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            wpfProgressBarAndText.Visibility = Visibility.Collapsed;
            if (!e.Cancelled)
            {
                // All four conditions are needed: a failed BindMoveData returns null, but dtMoves
                // may still hold an earlier page.
                if (e.Error == null && e.Result != null && dtMoves != null && strError == "N")
                {
                    // Trims every string cell in place before binding, so the grid shows values
                    // without padding.
                    foreach (DataRow row in dtMoves.Rows)
                    {
                        foreach (DataColumn column in dtMoves.Columns)
                        {
                            if (column.DataType == typeof(String))
                            {
                                row[column] = row[column].ToString().Trim();
                            }
                        }
                    }

                    // TotalRecords changes only here, so a failed load keeps the previous count
                    // for the pager.
                    TotalRecords = recCount;
                    dgMoves.ItemsSource = dtMoves.DefaultView;
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);

                    ShowFooter();
                }
                else
                {
                    // The footer keeps its previous state when the grid is cleared.
                    dgMoves.ItemsSource = null;
                }
            }

            // Runs even on cancel, so the search button is never left disabled.
            btn_Search.IsEnabled = true;
        }

        #region GOTO
        /// <summary>
        /// Jumps to the page typed in txtToPage. Blank or "0" is ignored, as is any click while a
        /// load is running.
        /// </summary>
        private void btnGo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtToPage.Text.Trim() != "0" && txtToPage.Text.Trim() != "" && !backgroundWorker.IsBusy)
                {
                    // Rounds up the page count: 20 records at 8 per page give 3 pages, and 0
                    // records give 0, so every page number is rejected.
                    int pageCount = (TotalRecords % PageSize == 0) ? (TotalRecords / PageSize) : (TotalRecords / PageSize) + 1;
                    try
                    {
                        int pageNumber = PageIndex;
                        // Convert.ToInt32 throws on non-numeric or out-of-range text before
                        // assigning, so PageIndex is unchanged when the inner catch reports it.
                        PageIndex = Convert.ToInt32(txtToPage.Text.Trim());
                        if (PageIndex <= pageCount)
                        {
                            // Converts the 1-based page to a row offset: page 3 gives 24 - 8 = 16,
                            // page 2 gives 8, and page 1 (8, not above PageSize) gives 0.
                            StartIndex = PageIndex * PageSize;
                            if (StartIndex > PageSize)
                            {
                                StartIndex = StartIndex - PageSize;
                            }
                            else
                            {
                                StartIndex = 0;
                            }

                            BindData();
                        }
                        else
                        {
                            // Restores the page that was showing before the rejected number.
                            PageIndex = pageNumber;
                            MsgBox("Invalid page number", "MobileSupervisor", false, false);
                        }
                    }
                    catch (Exception)
                    {
                        MsgBox("Numeric value required", "MobileSupervisor", false, false);
                    }
                }
            }
            catch (DataLayerCustomException dataEx)
            {
                MsgBox(dataEx.Errormessage, "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException Serex)
            {

                MsgBox(Serex.Errormessage, "MobileSupervisor", false, false);

            }
            catch (Exception objexec)
            {
                String Errormessage = "ViewName: MobileSupervisor.View " + "ClassType:" + this.GetType().Name + " MethodName:btnNextManifest_Click" + " " + "Errormessage: " + objexec.Message;
                MsgBox(Errormessage, "MobileSupervisor", false, false);

            }
        }
        #endregion
        #region Sort Button handler
        /// <summary>
        /// Works the same way as Tlr_btn_Click, but passes flag "M" with the manifest number shown
        /// on the button.
        /// </summary>
        private void Tlr_btn_Manifest_Click(object sender, RoutedEventArgs e)
        {
            int index = 0;
            string mfnumber = string.Empty;
            string flag = string.Empty;
            Button btn = (Button)sender;
            DataGridRow selectedRow = btn.GetVisualParent<DataGridRow>();
            if (selectedRow != null)
            {
                index = selectedRow.GetIndex();
                mfnumber = btn.Content.ToString();
                index = 0;
                flag = "M";
            }

            if (btn.Content.ToString().Trim() != string.Empty)
            {
                frmManifestDetails tlrDetail = new frmManifestDetails(mfnumber, flag, index);

                //to redirect to Next Page
                if (this.NavigationService != null)
                {
                    this.NavigationService.Navigate(tlrDetail);
                }

            }
            else
            {
                frmDockView frmDock = new frmDockView();
                if (this.NavigationService != null)
                {
                    this.NavigationService.Navigate(frmDock);
                }
            }


        }
        #endregion

        /// <summary>
        /// Callback from the numeric keypad that mirrors its text into txtToPage.
        /// </summary>
        private void UpdateFloorText(string text)
        {
            txtToPage.Text = text;
            // Closes the keypad automatically once the text reaches 11 characters.
            if (txtToPage.Text.Length == 11)
            {
                keyPad.Close();
            }
        }


        /// <summary>
        /// Opens a new modal keypad each time the box gains focus; the call blocks until the keypad
        /// closes.
        /// </summary>
        private void txtToPage_GotFocus(object sender, RoutedEventArgs e)
        {
            keyPad = new NumericKeyPad();
            keyPad.UpdateSealText += new NumericKeyPad.DelUpdateSealText(this.UpdateFloorText);
            keyPad.ShowDialog();
        }

        /// <summary>
        /// Reloads the locations for the new facility, which also reselects the "All" row.
        /// </summary>
        private void lstFacility_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BindLocations();
        }
    }
}
