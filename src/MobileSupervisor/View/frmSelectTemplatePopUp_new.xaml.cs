/*
 * Shows a paged, filterable grid of templates for the current facility, and hands the one the user
 * picks to the page that opened it. Each filter change (description, destination, scope, activity,
 * load type), each sort click and each page step updates the filter properties and calls
 * BindTemplateData. That method asks TemplatePresenter for one page of rows, trims and shortens
 * them, and fills the grid and pager. Which constructor ran sets isFlip. That choice decides
 * whether picking a row opens a flip trailer template page with the manifest data, or writes the
 * choice back into the profile definition page and navigates back.
 */
using DockSupervisor.View;
using ZaltatecIT.ExceptionHelper;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.CommonShared;
using Container = MobileSupervisor.View.CommonShared.Container;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmSelectTemplatePopUp.xaml
    /// </summary>
    public partial class frmSelectTemplatePopUp : Page, ITemplateview
    {
        #region Fields

        /// <summary>
        /// Set only by the profile definition constructor; apply writes the chosen template ID and
        /// description into it when isFlip is false.
        /// </summary>
        private DockSupervisor.View.frmProfileDefinition _frmProfileDefinition;
        /// <summary>
        /// Column that currently shows a sort arrow; BindTemplateData sets it to the first grid
        /// column on the first bind, before DataGrid_Sorting can clear its arrow.
        /// </summary>
        private DataGridColumn currentSortColumn;
        /// <summary>
        /// Direction sent to the presenter as ASC or DESC; its default value is Ascending until the
        /// first header click.
        /// </summary>
        private ListSortDirection currentSortDirection;
        /// <summary>
        /// Last toggled direction; DataGrid_Sorting flips it on every header click, whichever
        /// column was clicked.
        /// </summary>
        private ListSortDirection lastSortDirection;
        private readonly TemplatePresenter _templatePresenter;
        /// <summary>
        /// The three groups of touch fields track the lowest and highest Y seen during one touch
        /// drag over each drop-down. A minimum of 0.0 marks that no move has been recorded since
        /// the last touch up.
        /// </summary>
        private TouchPoint _movePointgridtype;
        private double _minimumgridtype;
        private double _maximumgridtype;
        /// <summary>
        /// Set to true while a constructor assigns default selections so the selection handlers
        /// skip re-querying; being readonly, it can only change inside a constructor.
        /// </summary>
        private readonly bool codeTriggered;
        private LoginType _logintype;
        private TouchPoint _movePointgridactivity;
        private double _maximumgridactivity;
        private double _minimumgridactivity;
        private TouchPoint _movePointgridscope;
        private double _maximumgridscope;
        private double _minimumgridscope;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Flip-trailer entry point: stores the manifest, seal, XML and destination data that apply
        /// later passes to frmFlipTrailerTemplate, then loads the first page with every filter open
        /// and scope BOTH.
        /// </summary>
        public frmSelectTemplatePopUp(HoldActive ObjHoldActive, int manifestId, int manifestTransationId, string sealNumber, string sealReasonCode, string strXML, string multipleDestinations)
        {
            InitializeComponent();
            this.isFlip = true;
            this.ManifestID = manifestId;
            this.ManifestTransationID = manifestTransationId;
            this.StrXML = strXML;
            this.SealNumber = sealNumber;
            this.SealReasonCode = sealReasonCode;
            this.MultipleDestinations = multipleDestinations;
            this.HoldActiveObj = ObjHoldActive;
            // The login object comes from application-wide properties and supplies the facility ID
            // sent with every template query.
            this.objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            this._templatePresenter = new TemplatePresenter(this);
            footerUnload.ButtonMouseup += footerUnload_ButtonMouseup;
            hedearOpenUnloadPnl.OnButtonClick += hedearOpenUnloadPnl_OnButtonClick;
            // Pager state starts at page 1 with a zero-based start row of 0; "*" in a string
            // filter means no filtering on that field.
            PageIndex = 1;
            TotalRecords = 0;
            StartIndex = 0;
            StrLongDescription = "*";
            StrScope = "BOTH";
            StrLoadType = "*";
            StrLocationActivity = "*";
            StrDestFacilityFilter = "*";
            // Guard the following default selections so the activity and scope handlers do not
            // fire their own queries before the initial bind.
            codeTriggered = true;
            lstActivity.ItemsSource = Container.DtLocationActivitiesDrop.DefaultView;

            lstScope.ItemsSource = Container.DtTemplateScopesDrop.DefaultView;
            lstActivity.SelectedIndex = 0;
            lstType.SelectedIndex = 0;
            // Index 2 of the scope list is selected to match StrScope = "BOTH".
            lstScope.SelectedIndex = 2;
            codeTriggered = false;
            lstType.ItemsSource = Container.DtLoadTypes.DefaultView;
            // IntDestFacilityIdFilter is not assigned in this class, so it is sent as 0.
            BindTemplateData(StrLongDescription, StrScope, StrLoadType, StrLocationActivity, IntDestFacilityIdFilter, StrDestFacilityFilter);
        }

        /// <summary>
        /// Profile-definition entry point: remembers the calling page so apply can write the
        /// selection back to it, and leaves the manifest fields unset because isFlip is false.
        /// </summary>
        public frmSelectTemplatePopUp(frmProfileDefinition ObjProfileDef)
        {
            InitializeComponent();
            this.isFlip = false;
            this._frmProfileDefinition = ObjProfileDef;
            this.objLoginType = ((LoginType)Application.Current.Properties["objLoginType"]);
            this._templatePresenter = new TemplatePresenter(this);
            footerUnload.ButtonMouseup += footerUnload_ButtonMouseup;
            hedearOpenUnloadPnl.OnButtonClick += hedearOpenUnloadPnl_OnButtonClick;
            PageIndex = 1;
            TotalRecords = 0;
            StartIndex = 0;
            StrLongDescription = "*";
            // For the "Flip Trap" option the scope, load type and activity filters are fixed to
            // LOCAL, CITY and LOAD, and the matching drop-downs are locked below so the user
            // cannot widen the search.
            if (ObjProfileDef._Option == "Flip Trap")
            {
                StrScope = "LOCAL";
                lstScope.IsEnabled = false;
                StrLoadType = "CITY";
                StrLocationActivity = "LOAD";
            }
            else
            {
                lstScope.IsEnabled = true;
                StrScope = "BOTH";
                StrLoadType = "*";
                StrLocationActivity = "*";

            }
            StrDestFacilityFilter = "*";
            codeTriggered = true;

            /*
             * Binding dropdowns for Scope,Activity & Type
             */
            lstActivity.ItemsSource = Container.DtLocationActivitiesDrop.DefaultView;

            lstScope.ItemsSource = Container.DtTemplateScopesDrop.DefaultView;

            // These selected indexes must stay in step with the filter strings chosen above, since
            // the guard keeps the handlers from copying the selections into the filters.
            if (ObjProfileDef._Option == "Flip Trap")
            {
                lstScope.SelectedIndex = 0;
                lstActivity.IsEnabled = false;
                lstActivity.SelectedIndex = 1;
                lstType.SelectedIndex = 2;
                lstType.IsEnabled = false;
            }
            else
            {
                lstScope.SelectedIndex = 2;
                lstActivity.IsEnabled = true;
                lstActivity.SelectedIndex = 0;
                lstType.SelectedIndex = 0;
                lstType.IsEnabled = true;
            }

            codeTriggered = false;
            lstType.ItemsSource = Container.DtLoadTypes.DefaultView;
            BindTemplateData(StrLongDescription, StrScope, StrLoadType, StrLocationActivity, IntDestFacilityIdFilter, StrDestFacilityFilter);

        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Created lazily, so reading it never returns null even when the application property was
        /// never set.
        /// </summary>
        public LoginType objLoginType
        {

            get { return _logintype ?? (_logintype = new LoginType()); }
            set { _logintype = value; }

        }

        private int PageIndex { get; set; }

        private string StrLongDescription { get; set; }

        private string StrScope { get; set; }

        private String StrLoadType { get; set; }

        private String StrLocationActivity { get; set; }

        private String StrDestFacilityFilter { get; set; }

        private Int32 IntDestFacilityIdFilter { get; set; }

        private Int32 TotalRecords { get; set; }

        private Int32 StartIndex { get; set; }

        private DataTable DtLocation { get; set; }

        private Int32 LocationrecCount { get; set; }

        public HoldActive HoldActiveObj { get; set; }

        private Int32 ManifestID { get; set; }

        private Int32 ManifestTransationID { get; set; }

        private string SealNumber { get; set; }

        private string SealReasonCode { get; set; }

        private string StrXML { get; set; }

        private string MultipleDestinations { get; set; }

        private bool isFlip { get; set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Rows per page; used in the query, in the pager label and in the start-row arithmetic of
        /// the next and previous handlers.
        /// </summary>
        private int PageSize = 8;
        /// <summary>
        /// Every keystroke re-queries from the first page with the trimmed description text.
        /// </summary>
        private void txtDescription_TextChanged(object sender, TextChangedEventArgs e)
        {

            StrLongDescription = txtDescription.Text.Trim();
            ResetpageIndex();
            BindTemplateData(StrLongDescription, StrScope, StrLoadType, StrLocationActivity, IntDestFacilityIdFilter, StrDestFacilityFilter);
        }

        private void txtDestination_TextChanged(object sender, TextChangedEventArgs e)
        {

            StrDestFacilityFilter = txtDestination.Text.Trim();
            // Re-queries only when the destination box holds exactly three characters or is
            // cleared. Typing "A" or "AB" keeps the previous result, while "ABC" or an empty box
            // triggers a new first-page query.
            if (StrDestFacilityFilter.Length == 3 || StrDestFacilityFilter.Length == 0)
            {
                ResetpageIndex();
                BindTemplateData(StrLongDescription, StrScope, StrLoadType, StrLocationActivity, IntDestFacilityIdFilter, StrDestFacilityFilter);
            }

        }

        /// <summary>
        /// An empty selection or the "ALL" entry both map to the "*" wildcard; any other value is
        /// sent trimmed. Any user change restarts at page 1.
        /// </summary>
        private void lstActivity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!codeTriggered)
            {
                if (!String.IsNullOrEmpty(lstActivity.SelectedValue.ToString().Trim()))
                {
                    if (lstActivity.SelectedValue.ToString().Trim() != "ALL")
                    {
                        StrLocationActivity = lstActivity.SelectedValue.ToString().Trim();
                    }
                    else
                    {
                        StrLocationActivity = "*";
                    }
                }
                else
                {
                    StrLocationActivity = "*";
                }
                ResetpageIndex();
                BindTemplateData(StrLongDescription, StrScope, StrLoadType, StrLocationActivity, IntDestFacilityIdFilter, StrDestFacilityFilter);
            }
        }

        /// <summary>
        /// Load type is applied when the drop-down closes rather than on every selection change; an
        /// empty value becomes "*", and either branch resets paging and re-queries.
        /// </summary>
        private void lstType_DropDownClosed(object sender, EventArgs e)
        {

            if (!codeTriggered)
            {
                if (!String.IsNullOrEmpty(lstType.SelectedValue.ToString()))
                {
                    StrLoadType = lstType.SelectedValue.ToString();
                    ResetpageIndex();
                    BindTemplateData(StrLongDescription, StrScope, StrLoadType, StrLocationActivity, IntDestFacilityIdFilter, StrDestFacilityFilter);
                }
                else if (String.IsNullOrEmpty(lstType.SelectedValue.ToString()))
                {
                    StrLoadType = "*";
                    ResetpageIndex();
                    BindTemplateData(StrLongDescription, StrScope, StrLoadType, StrLocationActivity, IntDestFacilityIdFilter, StrDestFacilityFilter);
                }
            }

        }



        /// <summary>
        /// The selected scope value is sent as is, and an empty value becomes "*"; the query always
        /// restarts at page 1.
        /// </summary>
        private void lstScope_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!codeTriggered)
            {
                if (!String.IsNullOrEmpty(lstScope.SelectedValue.ToString().Trim()))
                {
                    StrScope = lstScope.SelectedValue.ToString().Trim();
                }
                else if (String.IsNullOrEmpty(lstScope.SelectedValue.ToString()))
                {
                    StrScope = "*";
                }
                ResetpageIndex();
                BindTemplateData(StrLongDescription, StrScope, StrLoadType, StrLocationActivity, IntDestFacilityIdFilter, StrDestFacilityFilter);
            }
        }

        /// <summary>
        /// Widens the recorded vertical range of the current touch over the load type list; the
        /// first move sets both bounds to the same Y.
        /// </summary>
        private void lstType_TouchMove(object sender, TouchEventArgs e)
        {
            _movePointgridtype = e.GetTouchPoint(lstType);
            if (_minimumgridtype.Equals(0.0))
            {
                _minimumgridtype = _movePointgridtype.Position.Y;
                _maximumgridtype = _movePointgridtype.Position.Y;
            }
            else
            {
                if (_movePointgridtype.Position.Y < _minimumgridtype)
                {
                    _minimumgridtype = _movePointgridtype.Position.Y;
                }

                if (_movePointgridtype.Position.Y > _maximumgridtype)
                {
                    _maximumgridtype = _movePointgridtype.Position.Y;
                }
            }
        }

        /// <summary>
        /// Same range tracking as for the load type list, kept in separate fields for the scope
        /// list.
        /// </summary>
        private void lstScope_TouchMove(object sender, TouchEventArgs e)
        {
            _movePointgridscope = e.GetTouchPoint(lstScope);
            if (_minimumgridscope.Equals(0.0))
            {
                _minimumgridscope = _movePointgridscope.Position.Y;
                _maximumgridscope = _movePointgridscope.Position.Y;
            }
            else
            {
                if (_movePointgridscope.Position.Y < _minimumgridscope)
                {
                    _minimumgridscope = _movePointgridscope.Position.Y;
                }

                if (_movePointgridscope.Position.Y > _maximumgridscope)
                {
                    _maximumgridscope = _movePointgridscope.Position.Y;
                }
            }
        }

        /// <summary>
        /// Same range tracking for the activity list, kept in separate fields so touches on
        /// different lists do not mix.
        /// </summary>
        private void lstActivity_TouchMove(object sender, TouchEventArgs e)
        {
            _movePointgridactivity = e.GetTouchPoint(lstActivity);
            if (_minimumgridactivity.Equals(0.0))
            {
                _minimumgridactivity = _movePointgridactivity.Position.Y;
                _maximumgridactivity = _movePointgridactivity.Position.Y;
            }
            else
            {
                if (_movePointgridactivity.Position.Y < _minimumgridactivity)
                {
                    _minimumgridactivity = _movePointgridactivity.Position.Y;
                }

                if (_movePointgridactivity.Position.Y > _maximumgridactivity)
                {
                    _maximumgridactivity = _movePointgridactivity.Position.Y;
                }
            }
        }

        /// <summary>
        /// Treats the touch as a tap when the recorded vertical spread is under 20. For example,
        /// moves between Y 40 and 52 give 12 and count as a tap, while 40 to 75 gives 35 and is a
        /// scroll that selects nothing. The bounds are reset first, so the next touch starts fresh.
        /// </summary>
        private void lstType_TouchUp(object sender, TouchEventArgs e)
        {
            double Dif = _maximumgridtype - _minimumgridtype;
            _maximumgridtype = 0.0;
            _minimumgridtype = 0.0;
            if (Dif < 20.0)
            {
                var upPoint = e.GetTouchPoint(lstType);
                // Walks up the visual tree from the element under the finger until it reaches a
                // ComboBoxItem, which it selects, or the list itself, where it stops without
                // selecting.
                var uiElement = lstType.InputHitTest(upPoint.Position) as UIElement;
                while (uiElement != null)
                {
                    if (Equals(uiElement, lstType))
                    {
                        return;
                    }
                    var item = uiElement as ComboBoxItem;

                    if (item != null)
                    {
                        item.IsSelected = true;
                        return;
                    }
                    else
                    {
                        uiElement = VisualTreeHelper.GetParent(uiElement) as UIElement;
                    }
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Tap-or-scroll test for the scope list, using the same 20-unit threshold and tree walk as
        /// the load type list.
        /// </summary>
        private void lstScope_TouchUp(object sender, TouchEventArgs e)
        {
            double Dif = _maximumgridscope - _minimumgridscope;
            _maximumgridscope = 0.0;
            _minimumgridscope = 0.0;
            if (Dif < 20.0)
            {
                var upPoint = e.GetTouchPoint(lstScope);
                var uiElement = lstScope.InputHitTest(upPoint.Position) as UIElement;
                while (uiElement != null)
                {
                    if (Equals(uiElement, lstScope))
                    {
                        return;
                    }
                    var item = uiElement as ComboBoxItem;

                    if (item != null)
                    {
                        item.IsSelected = true;
                        return;
                    }
                    else
                    {
                        uiElement = VisualTreeHelper.GetParent(uiElement) as UIElement;
                    }
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Tap-or-scroll test for the activity list, using the same 20-unit threshold and tree
        /// walk.
        /// </summary>
        private void lstActivity_TouchUp(object sender, TouchEventArgs e)
        {
            double Dif = _maximumgridactivity - _minimumgridactivity;
            _maximumgridactivity = 0.0;
            _minimumgridactivity = 0.0;
            if (Dif < 20.0)
            {
                var upPoint = e.GetTouchPoint(lstActivity);
                var uiElement = lstActivity.InputHitTest(upPoint.Position) as UIElement;
                while (uiElement != null)
                {
                    if (Equals(uiElement, lstActivity))
                    {
                        return;
                    }
                    var item = uiElement as ComboBoxItem;

                    if (item != null)
                    {
                        item.IsSelected = true;
                        return;
                    }
                    else
                    {
                        uiElement = VisualTreeHelper.GetParent(uiElement) as UIElement;
                    }
                }
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Builds the table the grid binds to, keeping only the six listed columns. ImportRow
        /// copies just the values whose column names match, so any other columns in the presenter's
        /// result are dropped.
        /// </summary>
        private DataTable GetTemplateDataTable()
        {
            DataTable table1 = new DataTable();

            table1.Columns.Add("ID");
            table1.Columns.Add("FACILITY");
            table1.Columns.Add("LONGDESCRIPTION");
            table1.Columns.Add("DESTINATIONFACILITY");
            table1.Columns.Add("LOCATIONACTIVITYSHORTDESC");
            table1.Columns.Add("LOADTYPESHORTDESC");
            // Copies the count from the last successful query into the value the pager uses.
            TotalRecords = this.LocationrecCount;
            for (int i = 0; i < DtLocation.Rows.Count; i++)
            {
                if (DtLocation.Rows[i]["FACILITY"] != null)
                {
                    string facility = DtLocation.Rows[i]["FACILITY"].ToString();
                    // FACILITY keeps only its last three characters, and DESTINATIONFACILITY loses
                    // its first two. For example, "ABCDEF" becomes "DEF" and "12XYZ" becomes
                    // "XYZ". The shortened values are written back into DtLocation before the row
                    // is copied.
                    string shortFacility = facility.Substring(facility.Length - 3);
                    DtLocation.Rows[i]["FACILITY"] = shortFacility;


                    string destination = DtLocation.Rows[i]["DESTINATIONFACILITY"].ToString();
                    string shortDestination = destination.Substring(2);
                    DtLocation.Rows[i]["DESTINATIONFACILITY"] = shortDestination;

                }
                table1.ImportRow(DtLocation.Rows[i]);
            }

            return table1;
        }
        /// <summary>
        /// Runs one paged query with the given filters and the current sort direction, then refills
        /// the grid and the pager, or shows a message box based on the error code in the first row.
        /// </summary>
        private void BindTemplateData(string strLongDescription, string strScope, string strLoadType, string strLocationActivity, Int32 intDestFacilityIdFilter, String strDestFacilityFilter)
        {
            try
            {
                if (currentSortColumn == null)
                {
                    currentSortColumn = dgLocation.Columns[0];
                }

                // Only the direction follows the grid; the sort key sent is always
                // "longDescription", whatever column was clicked.
                string Direction = currentSortDirection.ToString() == "Ascending" ? "ASC" : "DESC";
                String hasError = String.Empty;
                Int32 recordCount = 0;
                // The presenter takes a one-based start row, hence StartIndex + 1. Page 2 with
                // size 8 has StartIndex 8 and asks for rows from 9. hasError and recordCount come
                // back by reference.
                DtLocation = _templatePresenter.getTemplates(ref hasError, StartIndex + 1, PageSize, "longDescription", Direction, ref recordCount, Convert.ToInt16(this.objLoginType.FacilityID), strLongDescription, strScope, strLoadType, strLocationActivity, intDestFacilityIdFilter, strDestFacilityFilter);

                // Trims every string cell in place before the rows are reshaped or shown.
                foreach (DataRow row in DtLocation.Rows)
                {
                    foreach (DataColumn col in DtLocation.Columns)
                    {
                        if (col.DataType == typeof(String))
                        {
                            row[col] = row[col].ToString().Trim();
                        }
                    }
                }

                // "N" in hasError marks success; only then is the total record count refreshed and
                // the grid rebound.
                if (DtLocation != null && hasError == "N")
                {
                    LocationrecCount = recordCount;
                    dgLocation.ItemsSource = GetTemplateDataTable().DefaultView;
                    MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);

                }
                else
                {
                    MobileSupervisor.View.CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);
                    // On failure the first row carries a CODE column. FMA0003 and FMA9999 show
                    // their mapped descriptions, FMA0007 just empties the grid, and any other code
                    // is shown in a generic help-desk message.
                    if (DtLocation.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                    }
                    else if (DtLocation.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        this.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                    }
                    else if (DtLocation.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        dgLocation.ItemsSource = null;
                    }
                    else
                    {
                        this.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + DtLocation.Rows[0]["CODE"], "MobileSupervisor");
                    }
                }
            }
            catch (DataLayerCustomException exp)
            {
                // A data-layer error containing "communication error" is shown as the mapped
                // network error text; other data-layer and service-layer errors show their own
                // message.
                if (exp.Errormessage.Contains("communication error"))
                {
                    this.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                {
                    this.MsgBox(exp.Errormessage, "MobileSupervisor");
                }
            }
            catch (ServiceLayerCustomException cu)
            {
                this.MsgBox(cu.Errormessage, "MobileSupervisor");
            }

            catch (Exception ex)
            {
                String strError = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindManifestData Errormessage: " + ex.Message;
                this.MsgBox(strError, "MobileSupervisor");
            }
        }
        /// <summary>
        /// Shows a modal alert with a NO cancel caption. The OK caption becomes YES only when
        /// OkButton is set, and the cancel button is hidden unless DisplayCancelButton is set.
        /// Returns true only when the dialog result is true.
        /// </summary>
        public Boolean MsgBox(string DialogMsg, string title, Boolean DisplayCancelButton = false, Boolean OkButton = false)
        {
            var DialogBox_Name = new frmAlertPopUp(DialogMsg, title);
            if (OkButton)
            {
                DialogBox_Name.BtnOKText = "YES";
            }
            DialogBox_Name.BtnCancelText = "NO";
            if (!DisplayCancelButton)
            {
                DialogBox_Name.DisplayCancel = Visibility.Hidden;
            }
            return DialogBox_Name.ShowDialog() == true;
        }

        /// <summary>
        /// Puts the pager back on the first page; every filter and sort change calls this before
        /// re-querying.
        /// </summary>
        private void ResetpageIndex()
        {
            PageIndex = 1;
            TotalRecords = 0;
            StartIndex = 0;
        }

        /// <summary>
        /// Finds the grid row that holds the tapped Apply button and reads its ID and
        /// LONGDESCRIPTION from the underlying table by row index. When no row is found, both stay
        /// empty strings.
        /// </summary>
        private void apply(object sender)
        {
            var beginningDataRow = ((Button)sender).GetVisualParent<DataGridRow>();
            string ID = "";
            string LONGDESCRIPTION = "";
            if (beginningDataRow != null)
            {
                int rowIndex = (beginningDataRow.GetIndex());
                ID = ((DataRowView)beginningDataRow.DataContext).Row.Table.Rows[rowIndex]["ID"].ToString().Trim();
                LONGDESCRIPTION = ((DataRowView)beginningDataRow.DataContext).Row.Table.Rows[rowIndex]["LONGDESCRIPTION"].ToString().Trim();

            }
            // In flip mode the chosen template ID and the stored manifest data open the flip
            // trailer template page. Otherwise the ID and description are written into the calling
            // profile page, its Apply button is shown, and navigation returns to it.
            if (isFlip)
            {
                frmFlipTrailerTemplate FlipTemplate = new frmFlipTrailerTemplate(ID, this.HoldActiveObj, ManifestID, ManifestTransationID, SealNumber, SealReasonCode, StrXML, MultipleDestinations);
                if (this.NavigationService != null)
                {
                    this.NavigationService.Navigate(FlipTemplate);
                }
            }
            else
            {
                _frmProfileDefinition.strRowID = ID;
                _frmProfileDefinition.txtTemplate.Text = LONGDESCRIPTION;
                _frmProfileDefinition.btnApply.Visibility = Visibility.Visible;
                if (NavigationService.CanGoBack)
                    NavigationService.GoBack();

            }

        }
        #endregion

        #region Events
        private void btnNextManifest_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Moves back one page. StartIndex drops by PageSize only while it is greater than
        /// PageSize, and otherwise goes to 0. With size 8, 16 becomes 8 and 8 becomes 0.
        /// </summary>
        private void btnPrevManifest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PageIndex = PageIndex - 1;

                if (StartIndex > PageSize)
                {
                    StartIndex = StartIndex - PageSize;
                }
                else
                {
                    StartIndex = 0;
                }

                BindTemplateData(StrLongDescription, StrScope, StrLoadType, StrLocationActivity, IntDestFacilityIdFilter, StrDestFacilityFilter);
            }
            catch (DataLayerCustomException exp)
            {
                this.MsgBox(exp.Errormessage, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException exp)
            {
                this.MsgBox(exp.Errormessage, "MobileSupervisor");
            }

            catch (Exception ex)
            {
                String strError = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrevManifest_Click Errormessage: " + ex.Message;
                this.MsgBox(strError, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Handles sorting itself instead of letting the grid sort the current page. Each header
        /// click flips the direction, clears the arrow on the previous column, marks the clicked
        /// one, and re-queries from page 1. The first click gives Descending because the stored
        /// direction starts as Ascending.
        /// </summary>
        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;
            var lastSortDirection = this.lastSortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;

            this.currentSortColumn.SortDirection = null;
            this.lastSortDirection = lastSortDirection;

            e.Column.SortDirection = this.lastSortDirection;
            this.currentSortColumn = e.Column;

            currentSortDirection = lastSortDirection;
            ResetpageIndex();
            BindTemplateData(StrLongDescription, StrScope, StrLoadType, StrLocationActivity, IntDestFacilityIdFilter, StrDestFacilityFilter);

        }

        /// <summary>
        /// The header button returns to the previous page when there is one.
        /// </summary>
        private void hedearOpenUnloadPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
        }

        /// <summary>
        /// The footer button leaves this page for the role page.
        /// </summary>
        private void footerUnload_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
            NavigationService.Navigate(new Uri("Role.xaml", UriKind.Relative));
        }
        public void RedirectToMainFrame()
        {
            NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));

        }
        #endregion Events

        /// <summary>
        /// Touch and click both route to apply, and marking the event handled keeps it from also
        /// reaching the grid row.
        /// </summary>
        private void btnApply_TouchUp(object sender, TouchEventArgs e)
        {
            e.Handled = true;
            apply(sender);
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            apply(sender);
        }

        /// <summary>
        /// Moves forward one page. StartIndex advances by PageSize while that stays below
        /// TotalRecords; otherwise it is set to the start of the last partial page by integer
        /// division. With 20 records and size 8, 0 becomes 8 and 8 becomes 16. From 16, 24 is not
        /// below 20, so it becomes (20/8)*8 = 16.
        /// </summary>
        private void BtnNextManifest_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                PageIndex = PageIndex + 1;

                if (StartIndex + PageSize < TotalRecords)
                {
                    StartIndex = StartIndex + PageSize;
                }
                else
                {
                    StartIndex = (TotalRecords / PageSize) * PageSize;
                }
                BindTemplateData(StrLongDescription, StrScope, StrLoadType, StrLocationActivity, IntDestFacilityIdFilter, StrDestFacilityFilter);
            }
            catch (DataLayerCustomException exp)
            {
                this.MsgBox(exp.Errormessage, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException exp)
            {
                this.MsgBox(exp.Errormessage, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                String strError = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNextManifest_Click Errormessage: " + ex.Message;
                this.MsgBox(strError, "MobileSupervisor");
            }
        }
    }
}
