/*
 * Drives one dock-door action page, picked by an option string: editing or reordering a door's
 * stack definitions, putting the door on hold, transferring its definition, allowing a trailer
 * reopen, or setting up a load, unload, flip or flip-trap for one stack position. Initialize
 * stores the navigation arguments in fields, shows the grid for the recognised option, and binds
 * that panel's data through presenters that are each built with this page. For the load and unload
 * panel, the FormatDefinition string sets the layout, and submit reads DtProfileDefinition and
 * dtTemplateHeaderMM, so both must be bound before submitting. Service calls return a status
 * string through a ref argument. "N" and "W" mostly lead back to the previous page and refresh the
 * shared dock view held in Container, while other values go through showError. Each action catches
 * data-layer, service-layer and general exceptions and reports them through the modal MsgBox.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ZaltatecIT.ExceptionHelper;
using MobileSupervisor.View;
using MobileSupervisor.View.CommonShared;
using MobileSupervisor.View.Controls;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using MobileSupervisor.View.Utility;

namespace DockSupervisor.View
{
    public partial class frmProfileDefinition : Page, IAlertView, IDoorview, ILocationview, ITemplateview, ISurveyview, IManifestView
    {
        /// <summary>
        /// Backing field for objLoginType. The getter fills it with a new LoginType when it is
        /// null, and Initialize replaces it with the object kept in the application properties.
        /// </summary>
        private LoginType _logintype;
        /// <summary>
        /// The presenters are assigned once in the constructor, each with this page passed in.
        /// Every server call on this page goes through one of them.
        /// </summary>
        readonly AlertPresenter alertPresenter;
        readonly DoorPresenter doorPresenter;
        readonly LocationPresenter locationPresenter;
        readonly SurveyPresenter surveyPresenter;
        readonly ManifestPresenter manifestPresenter;
        readonly TemplatePresenter _templatePresenter;
        /// <summary>
        /// Total record count reported by the last BindDefineGrid fetch.
        /// GetStackDefinitionaDataTable copies it into TotalRecords before doing its page
        /// arithmetic.
        /// </summary>
        private int defineRecCount { get; set; }
        /// <summary>
        /// Total number of stack definitions for the door. The page-size maths in
        /// GetStackDefinitionaDataTable, btnNextManifest_Click and the SetPagination call all read
        /// it.
        /// </summary>
        private int TotalRecords { get; set; }
        /// <summary>
        /// Option string chosen by the caller. Initialize compares it with fixed names to pick the
        /// panel, and btnProfileSubmitClick checks it for "Flip Trap" to set the success text.
        /// </summary>
        public string _Option;
        /// <summary>
        /// The current page of stack definitions as fetched, with the arrow-visibility columns
        /// added. The up and down buttons reorder its rows, and btnStackSubmitClick sends its row
        /// order to the server.
        /// </summary>
        private DataTable StackDataTable { get; set; }

        private DataTable OriginalState { get; set; }

        /// <summary>
        /// Door value passed in by the caller. It is the key for the definition, hold, transfer,
        /// reopen, manifest search, location summary and yard-reversal calls.
        /// </summary>
        private string _Door;
        private string _Definition;
        /// <summary>
        /// Number of hour and minute buttons pressed since the cut-time box took focus. The popup
        /// closes when it reaches 2.
        /// </summary>
        int counter = 0;
        private string _Activity;
        private string _Status;
        private string _Timestamp;
        /// <summary>
        /// ID of the profile definition to edit, which BindTemplateInfo loads. btnDisplay
        /// overwrites it with the tapped row's ID before opening a new page for that row.
        /// </summary>
        private string _ParamProfileDefinitionID;
        private string _ParamTrailer;
        private string _DoorStatus;
        /// <summary>
        /// Profile definition loaded by BindTemplateInfo. Only row 0 is read, and submit takes its
        /// timestamp, ID, stack position, status and load type, while UpdateDefinitionPanel reads
        /// ISAUTOCOPY from it.
        /// </summary>
        private DataTable DtProfileDefinition { get; set; }
        /// <summary>
        /// Template header loaded by UpdateDefinitionPanel. Flip and load submits read the template
        /// ID, load type, description, local manifest type and destination facility from row 0.
        /// </summary>
        private DataTable dtTemplateHeaderMM { get; set; }
        public string TrailerName { get; set; }
        /// <summary>
        /// One-based page number of the stack definition grid. Initialize resets it to 1, and the
        /// previous and next buttons step it.
        /// </summary>
        private int DefinePageIndex { get; set; }
        /// <summary>
        /// Zero-based offset of the first row on the current page. BindDefineGrid passes it to the
        /// server plus one, because the fetch takes a one-based start.
        /// </summary>
        private int DefineStartIndex { get; set; }
        /// <summary>
        /// Equipment categories copied from Container in Initialize. Both trailer-picker buttons
        /// hand them to frmSelectTrailer.
        /// </summary>
        private DataTable _DtCategories { get; set; }
        /// <summary>
        /// Template header ID that UpdateDefinitionPanel("template") loads. BindTemplateInfo sets
        /// it from the definition unless flip is checked, and the restore choice replaces it with
        /// the parent template ID.
        /// </summary>
        public string strRowID { get; set; }
        /// <summary>
        /// Set by BindTemplateInfo when the definition's ParentTemplateID is not "0", at the same
        /// time as the parent ID and description below are stored.
        /// </summary>
        public bool IsRestoreTemplate {get;set;}
        public string strRowIDForRestoreTemplate { get; set; }
        public string strParentTemplateShortDesc { get; set; }
        /// <summary>
        /// Grid row found under the pointer at the last left-button press, or -1 when none matched.
        /// </summary>
        int rowIndex = -1;
        /// <summary>
        /// The page length of the definition grid: the fetch size in BindDefineGrid and the rows
        /// shown by GetStackDefinitionaDataTable.
        /// </summary>
        int PageSize = 3;
        /// <summary>
        /// Name of the layout last applied to the load and unload panel. The Load and Unload radio
        /// handlers compare it with "UnloadForm" and "LoadForm" to decide whether switching needs a
        /// confirmation.
        /// </summary>
        string FormatDefinition = string.Empty;
        /// <summary>
        /// Page-level table. BindDefineGrid, GetStackDefinitionaDataTable and btnStackSubmitClick
        /// each declare their own dt, which hides this field inside those methods, while
        /// btnUpStack_Click and BindFormatDefinition use the field itself.
        /// </summary>
        DataTable dt = new DataTable();
        /// <summary>
        /// Text of the YES/NO dialog shown when the user switches between load and unload after a
        /// form layout has been applied.
        /// </summary>
        string warningMessage = "Warning: Switching the action will cause any unsaved data to be lost. Hit YES to continue or NO to go Back";
        /// <summary>
        /// Hold reasons fetched by BindAlertReasons. It starts as an empty table, so the null check
        /// in the Hold branch of Initialize passes on first use.
        /// </summary>
        DataTable dtReasons = new DataTable();
        /// <summary>
        /// Has the same shape as MouseEventArgs.GetPosition, so the hit-test helpers can ask for
        /// the pointer position relative to any row element.
        /// </summary>
        public delegate Point GetPosition(IInputElement element);
        /// <summary>
        /// Stack position received from the caller. "0", the default, makes Initialize ask the
        /// server for the format, any other value picks LoadForm or UnloadForm directly, and "1" or
        /// "2" lock the trailer fields.
        /// </summary>
        public string _stackPosition { get; set; }
        string appName = "MobileSupervisor";
        /// <summary>
        /// Location ID as a string. It goes to the format and location lookups and the stack
        /// update, and is converted to Int64 for the trailer activity calls.
        /// </summary>
        public string _locationID { get; set; }
        /// <summary>
        /// When true, a submit that leads back removes one back entry first, so GoBack skips the
        /// page before this one. The Define option sets it, and btnDisplay passes it on to the page
        /// it opens.
        /// </summary>
        public bool isDefineRoute { get; set; }
        /// <summary>
        /// Login details; FacilityNumber and FacilityID are read from it. If the application
        /// property is missing, the cast in Initialize stores null and the getter then substitutes
        /// an empty LoginType.
        /// </summary>
        public LoginType objLoginType
        {
            get
            {
                // The null-coalescing assignment creates the default object once and returns it in
                // the same expression.
                return _logintype ?? (_logintype = new LoginType());
            }
            set
            {
                _logintype = value;
            }
        }
        /// <summary>
        /// The presenters are created before Initialize runs because Initialize already binds data
        /// through them for most options.
        /// </summary>
        public frmProfileDefinition(string option, string paramDoor, string paramDefinition, string paramActivity,
            string paramStatus, string paramDoorStatus, string ParamTimestamp, string ParamProfileDefinitionID, string ParamTrailer, string ParamLocationID, string stackPosition = "0", bool _isdefineRoute = false)
        {
            InitializeComponent();
            _templatePresenter = new TemplatePresenter(this);
            alertPresenter = new AlertPresenter(this);
            doorPresenter = new DoorPresenter(this);
            locationPresenter = new LocationPresenter(this);
            surveyPresenter = new SurveyPresenter(this);
            manifestPresenter = new ManifestPresenter(this);
            Initialize(option, paramDoor, paramDefinition, paramActivity, paramStatus, paramDoorStatus, ParamTimestamp, ParamProfileDefinitionID, ParamTrailer, ParamLocationID, stackPosition, _isdefineRoute);
        }
        /// <summary>
        /// Copies the arguments into fields, resets paging, fills the header text boxes and
        /// cut-time defaults, then shows the grid for the option. CallConstructor calls it again to
        /// rebuild the page from a freshly read location record.
        /// </summary>
        private void Initialize(string option, string paramDoor, string paramDefinition, string paramActivity,
            string paramStatus, string paramDoorStatus, string ParamTimestamp, string ParamProfileDefinitionID, string ParamTrailer, string ParamLocationID, string stackPosition, bool _isdefineRoute)
        {
            _Option = option;
            _Door = paramDoor;
            _Definition = paramDefinition;
            _ParamTrailer = ParamTrailer;
            _DtCategories = Container.DtEquipmentCategories;
            _Activity = paramActivity;
            _stackPosition = stackPosition;
            isDefineRoute = _isdefineRoute;
            _Status = paramStatus;
            _locationID = ParamLocationID;
            _Timestamp = ParamTimestamp;
            _ParamProfileDefinitionID = ParamProfileDefinitionID;
            _DoorStatus = paramDoorStatus;
            // Paging restarts at page 1 with no known total, so the first BindDefineGrid fetch
            // starts at record 1.
            DefinePageIndex = 1;
            TotalRecords = 0;
            // These header and footer controls raise ButtonMouseup and OnButtonClick events, and
            // the handlers are attached here in code.
            footerUnload.ButtonMouseup += footerUnload_ButtonMouseup;
            hedearOpenUnloadPnl.OnButtonClick += hedearOpenUnloadPnl_OnButtonClick;
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            // The cut time defaults to the current hour and minute without zero padding, so 9:05
            // shows as "9:5".
            dtpckrTime.Text = DateTime.Now.ToShortDateString();
            Hours = DateTime.Now.Hour.ToString();
            Minutes = DateTime.Now.Minute.ToString();
            txtCutTime.Text = Hours + ":" + Minutes;
            txtDoor.Text = paramDoor;
            txtDefinition.Text = paramDefinition;
            txtActivity.Text = paramActivity;
            txtStatus.Text = paramStatus;
            txtDoorStatus.Text = paramDoorStatus;
            chkboxOpenTrailer.IsChecked = true;
            // Each recognised option shows one of Grid2 to Grid7 and sets the header text. An
            // option that matches none of them leaves the grids as declared in the markup.
            if (_Option == "Define")
            {
                // Rows opened from this grid through btnDisplay inherit this flag, so their
                // successful submit returns past this list page.
                isDefineRoute = true;
                BindDefineGrid("define");
                Grid2.Visibility = Visibility.Hidden;
                Grid3.Visibility = Visibility.Hidden;
                Grid4.Visibility = Visibility.Hidden;
                Grid5.Visibility = Visibility.Hidden;
                Grid6.Visibility = Visibility.Visible;
                Grid7.Visibility = Visibility.Hidden;
                txtProfileDefinitionHeader.Text = "Edit Stack Definition";
            }
            else if (_Option == "Stack")
            {
                // The Stack option binds the same grid data as Define but shows Grid7 instead of
                // Grid6.
                BindDefineGrid("stack");
                Grid2.Visibility = Visibility.Hidden;
                Grid3.Visibility = Visibility.Hidden;
                Grid4.Visibility = Visibility.Hidden;
                Grid5.Visibility = Visibility.Hidden;
                Grid6.Visibility = Visibility.Hidden;
                Grid7.Visibility = Visibility.Visible;
                txtProfileDefinitionHeader.Text = "Manage Stack Definition";
            }
            else if (_Option == "Hold")
            {
                if (dtReasons != null)
                {
                    BindAlertReasons();
                }
                Grid2.Visibility = Visibility.Hidden;
                Grid3.Visibility = Visibility.Hidden;
                Grid4.Visibility = Visibility.Hidden;
                Grid5.Visibility = Visibility.Visible;
                Grid6.Visibility = Visibility.Hidden;
                Grid7.Visibility = Visibility.Hidden;
                txtProfileDefinitionHeader.Text = "Hold Location";
            }
            else if (_Option == "Transfer Door Definition")
            {
                Grid2.Visibility = Visibility.Hidden;
                Grid3.Visibility = Visibility.Hidden;
                Grid4.Visibility = Visibility.Visible;
                Grid5.Visibility = Visibility.Hidden;
                Grid6.Visibility = Visibility.Hidden;
                Grid7.Visibility = Visibility.Hidden;
                txtProfileDefinitionHeader.Text = "Transfer Door Definition";
            }
            else if (_Option == "Allow Reopen Trailer")
            {
                Grid2.Visibility = Visibility.Hidden;
                Grid3.Visibility = Visibility.Visible;
                Grid4.Visibility = Visibility.Hidden;
                Grid5.Visibility = Visibility.Hidden;
                Grid6.Visibility = Visibility.Hidden;
                Grid7.Visibility = Visibility.Hidden;
                txtProfileDefinitionHeader.Text = "Allow Reopen Trailer";
                // Content is an object, so += here concatenates as strings: the door text and
                // "-TLR" are added after whatever the label already holds.
                lblTrailer.Content += txtDoor.Text + "-TLR";
            }
            else if (_Option == "Flip")
            {
                // For Flip, only the flip radio button is shown and checked, the template mode is
                // selected, and the trailer and trailer-type inputs are locked. Submit stays
                // disabled and gray until btnApply_Click enables it.
                Grid2.Visibility = Visibility.Visible;
                Grid3.Visibility = Visibility.Hidden;
                Grid4.Visibility = Visibility.Hidden;
                Grid5.Visibility = Visibility.Hidden;
                Grid6.Visibility = Visibility.Hidden;
                Grid7.Visibility = Visibility.Hidden;
                rbtnFlip.Content = "Flip";
                rbtnFlip.Visibility = Visibility.Visible;
                rbtnFlip.IsChecked = true;
                pnlDisplay.Visibility = Visibility.Hidden;
                rbtnLoad.Visibility = Visibility.Hidden;
                rbtnUnload.Visibility = Visibility.Hidden;
                rbtnTemplate.IsChecked = true;
                stckPanelTemplateForm.Visibility = Visibility.Hidden;
                stckPanelBringTrailerToDock.Visibility = Visibility.Hidden;
                stckPanelOpenTrailer.Visibility = Visibility.Visible;
                btnProfileSubmit.IsEnabled = false;
                Style btnCanelProfile = FindResource("GrayButton") as Style;
                btnProfileSubmit.Style = btnCanelProfile;
                txtDisplay1.IsEnabled = false;
                lstTrailerType.IsEnabled = false;
                btnSelectTrailerTemplateForm.Visibility = Visibility.Hidden;
                clearTrailerTemplateForm.Visibility = Visibility.Hidden;
                txtTrailer.IsEnabled = false;
                // Loads the existing definition so that UpdateDefinitionPanel can fill the
                // template fields, because rbtnFlip is already checked at this point.
                BindTemplateInfo();
            }
            else if (_Option == "Flip Trap")
            {
                Grid2.Visibility = Visibility.Visible;
                Grid3.Visibility = Visibility.Hidden;
                Grid4.Visibility = Visibility.Hidden;
                Grid5.Visibility = Visibility.Hidden;
                Grid6.Visibility = Visibility.Hidden;
                Grid7.Visibility = Visibility.Hidden;
                // The content "Flip Trap" is what btnProfileSubmitClick checks to send the
                // flip-trap activity instead of the plain flip call.
                rbtnFlip.Content = "Flip Trap";
                rbtnFlip.Visibility = Visibility.Visible;
                rbtnFlip.IsChecked = true;
                pnlDisplay.Visibility = Visibility.Hidden;
                rbtnLoad.Visibility = Visibility.Hidden;
                rbtnUnload.Visibility = Visibility.Hidden;
                rbtnTemplate.IsChecked = true;
                stckPanelTemplateForm.Visibility = Visibility.Hidden;
                stckPanelBringTrailerToDock.Visibility = Visibility.Hidden;
                stckPanelOpenTrailer.Visibility = Visibility.Visible;
                btnProfileSubmit.IsEnabled = false;
                Style btnCanelProfile = FindResource("GrayButton") as Style;
                btnProfileSubmit.Style = btnCanelProfile;
                txtDisplay1.IsEnabled = false;
                lstTrailerType.IsEnabled = false;
                btnSelectTrailerTemplateForm.Visibility = Visibility.Hidden;
                clearTrailerTemplateForm.Visibility = Visibility.Hidden;
                txtTrailer.IsEnabled = false;
                BindTemplateInfo();
            }
            else if (_Option == "Load" || _Option == "Unload" || _Option == "Trap" || _Option == "Flip Trap")
            {
                Grid2.Visibility = Visibility.Visible;
                Grid3.Visibility = Visibility.Hidden;
                Grid4.Visibility = Visibility.Hidden;
                Grid5.Visibility = Visibility.Hidden;
                Grid6.Visibility = Visibility.Hidden;
                Grid7.Visibility = Visibility.Hidden;
                string bindForm = string.Empty;
                // bindForm stays empty for stack position "0", which makes BindFormatDefinition
                // ask the server for the layout. Other positions force LoadForm or UnloadForm.
                if (_Option == "Load" || _Option == "Trap")
                {
                    rbtnLoad.IsChecked = true;
                    lblOpenTrailer.Content = "Open Load Trailer";
                    chkboxOpenTrailer.IsChecked = true;
                    rbtnTemplate.IsChecked = true;
                    // The trailer-type list is bound here for loads; Apply binds it again when the
                    // template form is shown.
                    lstTrailerType.ItemsSource = Container.DtTrailerTypesDrop.DefaultView;
                    if (_stackPosition != "0")
                    {
                        bindForm = "LoadForm";
                    }
                }
                else
                {
                    textBox3.Text = "Unload";
                    chkboxOpenTrailer.IsChecked = false;
                    rbtnUnload.IsChecked = true;
                    if (_stackPosition != "0")
                    {
                        bindForm = "UnloadForm";
                    }
                }
                // The format is applied before the template is loaded because some formats change
                // the radio buttons, and UpdateDefinitionPanel only fills the fields while Load or
                // Flip is checked.
                BindFormatDefinition(_locationID, bindForm);
                BindTemplateInfo();
            }
        }
        /// <summary>
        /// Picks the panel layout. An empty formatDefinition asks doorPresenter for the location's
        /// format, and any other value is used as given without a server call. A format name that
        /// none of the branches match changes nothing on screen.
        /// </summary>
        private void BindFormatDefinition(string LocationID, string formatDefinition)
        {
            try
            {
                string s = string.Empty;
                // rbtnUnload_Checked and Apply pass an empty location with a fixed format name, so
                // they never reach the server lookup.
                if (formatDefinition == "")
                {
                    doorPresenter.GetDefinitionFormat(ref s, LocationID, ref FormatDefinition);
                }
                else
                    FormatDefinition = formatDefinition;
                // s is only filled by the server call, so a format passed in by the caller always
                // takes the layout path.
                if (s == "Y")
                {
                    showError(dt);
                }
                else
                {
                    // UnloadForm hides every template and load field and shows only the unload
                    // trailer panel, the display text and the open-trailer option.
                    if (FormatDefinition == "UnloadForm")
                    {
                        pnlTrailer.Visibility = Visibility.Visible;
                        stckPanelDisplay.Visibility = Visibility.Hidden;
                        stckPanelFlags.Visibility = Visibility.Hidden;
                        stckPanelAutoCopyTemplate.Visibility = Visibility.Hidden;
                        stckPanelActivity.Visibility = Visibility.Hidden;
                        stckPanelLoadType.Visibility = Visibility.Hidden;
                        stckPanelDestination.Visibility = Visibility.Hidden;
                        stckPanelDisplay1.Visibility = Visibility.Hidden;
                        stckPanelcityType.Visibility = Visibility.Hidden;
                        stckPanelTrailerType.Visibility = Visibility.Hidden;
                        stckPanelCutTime.Visibility = Visibility.Hidden;
                        stckPanelTrailer.Visibility = Visibility.Hidden;
                        //Buttons Hidden
                        pnlImport.Visibility = Visibility.Hidden;
                        pnlTemplate.Visibility = Visibility.Hidden;
                        //if stackposition (trailer in the stack position) is second or third unload gets selected by default and 
                        //the user cannot either choose load or flip so no big deal.
                        if (_stackPosition == "0")
                        {
                            // At stack position "0" the bring-back checkbox is shown but disabled.
                            // textBox4_TextChanged enables it once an unload trailer is entered.
                            stckPanelBringTrailerToDock.Visibility = Visibility.Visible;
                            chkboxBringTrailerBackToDock.IsEnabled = false;
                        }
                        else
                        {
                            stckPanelBringTrailerToDock.Visibility = Visibility.Hidden;
                        }
                        // Positions "1" and "2" lock the unload trailer box and hide its picker
                        // and clear buttons.
                        if (_stackPosition == "1" || _stackPosition == "2")
                        {
                            textBox4.IsEnabled = false;
                            btnSelectTrailer.Visibility = Visibility.Hidden;
                            clearTrailer.Visibility = Visibility.Hidden;
                        }
                        stckPanelOpenTrailer.Visibility = Visibility.Visible;
                    }
                    else if (FormatDefinition == "UnloadFormActive")
                    {
                        stckPanelBringTrailerToDock.Visibility = Visibility.Hidden;
                        pnlTrailer.Visibility = Visibility.Hidden;
                        stckPanelTrailer.Visibility = Visibility.Visible;
                        btnSelectTrailerTemplateForm.Visibility = Visibility.Hidden;
                        clearTrailerTemplateForm.Visibility = Visibility.Hidden;
                        btnClearTemplate.Visibility = Visibility.Hidden;
                        stckPanelDisplay.Visibility = Visibility.Hidden;
                        stckPanelFlags.Visibility = Visibility.Hidden;
                        stckPanelAutoCopyTemplate.Visibility = Visibility.Hidden;
                        stckPanelActivity.Visibility = Visibility.Hidden;
                        stckPanelLoadType.Visibility = Visibility.Hidden;
                        stckPanelDestination.Visibility = Visibility.Hidden;
                        stckPanelDisplay1.Visibility = Visibility.Hidden;
                        stckPanelcityType.Visibility = Visibility.Hidden;
                        stckPanelTrailerType.Visibility = Visibility.Hidden;
                        stckPanelCutTime.Visibility = Visibility.Hidden;
                        //Buttons Hidden
                        pnlImport.Visibility = Visibility.Hidden;
                        pnlTemplate.Visibility = Visibility.Hidden;
                        rbtnLoad.IsEnabled = false;
                        rbtnUnload.IsEnabled = false;
                        textBox3.IsReadOnly = true;
                        txtTrailer.IsReadOnly = true;
                        btnProfileSubmit.IsEnabled = false;
                        stckPanelOpenTrailer.Visibility = Visibility.Visible;
                    }
                    else if (FormatDefinition == "UnloadFormInactive")
                    {
                        stckPanelBringTrailerToDock.Visibility = Visibility.Hidden;
                        pnlTrailer.Visibility = Visibility.Hidden;
                        stckPanelTrailer.Visibility = Visibility.Visible;
                        btnSelectTrailerTemplateForm.Visibility = Visibility.Hidden;
                        clearTrailerTemplateForm.Visibility = Visibility.Hidden;
                        stckPanelDisplay.Visibility = Visibility.Hidden;
                        stckPanelFlags.Visibility = Visibility.Hidden;
                        stckPanelAutoCopyTemplate.Visibility = Visibility.Hidden;
                        stckPanelActivity.Visibility = Visibility.Hidden;
                        stckPanelLoadType.Visibility = Visibility.Hidden;
                        stckPanelDestination.Visibility = Visibility.Hidden;
                        stckPanelDisplay1.Visibility = Visibility.Hidden;
                        stckPanelcityType.Visibility = Visibility.Hidden;
                        stckPanelTrailerType.Visibility = Visibility.Hidden;
                        stckPanelCutTime.Visibility = Visibility.Hidden;
                        //Buttons Hidden
                        pnlImport.Visibility = Visibility.Hidden;
                        btnProfileSubmit.IsEnabled = false;
                        pnlTemplate.Visibility = Visibility.Hidden;
                        rbtnUnload.IsChecked = true;
                        rbtnLoad.IsEnabled = false;
                        rbtnUnload.IsEnabled = false;
                        textBox3.IsReadOnly = true;
                        txtTrailer.IsReadOnly = true;
                    }
                    else if (FormatDefinition == "LoadForm")
                    {
                        rbtnLoad.IsChecked = true;
                        rbtnUnload.IsChecked = false;
                        stckPanelDisplay.Visibility = Visibility.Visible;
                        stckPanelFlags.Visibility = Visibility.Visible;
                        stckPanelAutoCopyTemplate.Visibility = Visibility.Visible;
                        stckPanelActivity.Visibility = Visibility.Visible;
                        stckPanelLoadType.Visibility = Visibility.Visible;
                        stckPanelDestination.Visibility = Visibility.Visible;
                        stckPanelDisplay1.Visibility = Visibility.Visible;
                        stckPanelcityType.Visibility = Visibility.Visible;
                        stckPanelTrailer.Visibility = Visibility.Visible;
                        stckPanelTrailerType.Visibility = Visibility.Visible;
                        stckPanelBringTrailerToDock.Visibility = Visibility.Visible;
                        stckPanelCutTime.Visibility = Visibility.Visible;
                        //Buttons Hidden
                        pnlDisplay.Visibility = Visibility.Hidden;
                        chkboxAutoCopyTemplate.IsEnabled = true;
                        // txtTrailer_TextChanged enables this checkbox once a load trailer is
                        // entered.
                        chkboxBringTrailerBackToDock.IsEnabled = false;
                        stckPanelCutTime.Visibility = Visibility.Visible;
                        //if stackposition (trailer in the stack position) is second or third unload gets selected by default so no 
                        //big deal
                        if (_stackPosition == "1" || _stackPosition == "2")
                        {
                            txtTrailer.IsEnabled = false;
                            btnSelectTrailerTemplateForm.Visibility = Visibility.Hidden;
                            clearTrailerTemplateForm.Visibility = Visibility.Hidden;
                            textBox4.IsEnabled = false;
                            btnSelectTrailer.Visibility = Visibility.Hidden;
                            clearTrailer.Visibility = Visibility.Hidden;
                        }
                        stckPanelOpenTrailer.Visibility = Visibility.Visible;
                    }
                    else if (FormatDefinition == "LoadFormActive")
                    {
                        rbtnLoad.IsChecked = true;
                        rbtnUnload.IsChecked = false;
                        rbtnLoad.IsEnabled = false;
                        rbtnUnload.IsEnabled = false;
                        pnlImport.Visibility = Visibility.Visible;
                        pnlTrailer.Visibility = Visibility.Hidden;
                        pnlTemplate.Visibility = Visibility.Visible;
                        pnlDisplay.Visibility = Visibility.Hidden;
                        stckPanelDisplay.Visibility = Visibility.Visible;
                        stckPanelFlags.Visibility = Visibility.Visible; ;
                        stckPanelAutoCopyTemplate.Visibility = Visibility.Visible;
                        stckPanelActivity.Visibility = Visibility.Visible;
                        stckPanelLoadType.Visibility = Visibility.Visible;
                        stckPanelDestination.Visibility = Visibility.Visible;
                        stckPanelDisplay1.Visibility = Visibility.Visible;
                        stckPanelcityType.Visibility = Visibility.Hidden;
                        stckPanelTrailer.Visibility = Visibility.Visible;
                        stckPanelTrailerType.Visibility = Visibility.Visible;
                        stckPanelBringTrailerToDock.Visibility = Visibility.Visible;
                        stckPanelCutTime.Visibility = Visibility.Visible;
                        txtDisplay.IsReadOnly = true;
                        txtFlags.IsReadOnly = true;
                        chkboxAutoCopyTemplate.IsEnabled = true;
                        txtActivity1.IsReadOnly = true;
                        txtLoadType.IsReadOnly = true;
                        txtDestination.IsReadOnly = true;
                        lstTrailerType.IsEnabled = false;
                        txtTrailer.IsReadOnly = false;
                        txtDisplay1.IsReadOnly = false;
                        // This later assignment overrides the Visible set a few lines up, so the
                        // bring-back panel ends up hidden for this format.
                        stckPanelBringTrailerToDock.Visibility = Visibility.Hidden;
                        stckPanelOpenTrailer.Visibility = Visibility.Visible;
                    }
                    else if (FormatDefinition == "LoadFormInactive")
                    {
                        rbtnLoad.IsChecked = true;
                        rbtnUnload.IsChecked = false;
                        rbtnLoad.IsEnabled = false;
                        rbtnUnload.IsEnabled = false;
                        pnlImport.Visibility = Visibility.Hidden;
                        pnlTrailer.Visibility = Visibility.Hidden;
                        pnlTemplate.Visibility = Visibility.Hidden;
                        pnlDisplay.Visibility = Visibility.Hidden;
                        stckPanelDisplay.Visibility = Visibility.Visible;
                        stckPanelFlags.Visibility = Visibility.Visible;
                        stckPanelAutoCopyTemplate.Visibility = Visibility.Visible;
                        stckPanelActivity.Visibility = Visibility.Visible;
                        stckPanelLoadType.Visibility = Visibility.Visible;
                        stckPanelDestination.Visibility = Visibility.Visible;
                        stckPanelDisplay1.Visibility = Visibility.Visible;
                        stckPanelcityType.Visibility = Visibility.Hidden;
                        stckPanelTrailer.Visibility = Visibility.Hidden;
                        stckPanelTrailerType.Visibility = Visibility.Visible;
                        stckPanelBringTrailerToDock.Visibility = Visibility.Visible;
                        stckPanelCutTime.Visibility = Visibility.Visible;
                        txtDisplay.IsEnabled = false;
                        txtFlags.IsReadOnly = true;
                        chkboxAutoCopyTemplate.IsEnabled = true;
                        txtActivity1.IsReadOnly = true;
                        txtLoadType.IsReadOnly = true;
                        txtDestination.IsReadOnly = true;
                        lstTrailerType.IsEnabled = false;
                        txtTrailer.IsReadOnly = true;
                        txtDisplay1.IsEnabled = false;
                        txtCutTime.IsReadOnly = true;
                        dtpckrTime.IsEnabled = false;
                        Popup1.Visibility = Visibility.Hidden;
                        stckPanelBringTrailerToDock.Visibility = Visibility.Hidden;
                        btnProfileSubmit.IsEnabled = false;
                        btnProfileSubmit.Visibility = Visibility.Hidden;
                    }
                    else if (FormatDefinition == "FlipForm")
                    {
                        stckPanelBringTrailerToDock.Visibility = Visibility.Hidden;
                        pnlTrailer.Visibility = Visibility.Hidden;
                    }
                }
            }
            catch (DataLayerCustomException ex)
            {
                // The catch order repeats across the page: data-layer errors go to
                // DataLayerException, service-layer errors show their message, and anything else
                // shows a text naming the class and a method.
                DataLayerException(ex);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
            }
            catch (Exception ex)
            {
                string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "BindFormatDefinition" + " Errormessage: " + ex.Message;
                MsgBox(errorlog, appName, DisplayCancelButton: false, OkButton: false);
            }
        }
        /// <summary>
        /// Loads the definition by _ParamProfileDefinitionID and, when the status is "N" and a row
        /// exists, fills the display text and trailer and records the template IDs. It then calls
        /// UpdateDefinitionPanel. Any other result leaves the fields untouched and shows nothing.
        /// </summary>
        private void BindTemplateInfo()
        {
            try
            {
                string s = string.Empty;
                DtProfileDefinition = doorPresenter.GetProfileDefinitionMM(ref s, _ParamProfileDefinitionID);
                if (s == "N" && DtProfileDefinition.Rows.Count > 0)
                {
                    textBox3.Text = DtProfileDefinition.Rows[0]["USEDISPLAY"].ToString().Trim();
                    // A ParentTemplateID of "0" takes the plain path. Any other value also stores
                    // the parent's ID and description so that the restore choice can offer it.
                    if (DtProfileDefinition.Rows[0]["ParentTemplateID"].ToString().Trim() == "0")
                    {
                        if (rbtnFlip.IsChecked == false)
                        {
                            strRowID = DtProfileDefinition.Rows[0]["TemplateHeaderID"].ToString().Trim();
                        }
                        // A template text of "0" is blanked so that the box shows empty rather
                        // than the number.
                        if (txtTemplate.Text == "0")
                        {
                            txtTemplate.Text = "";
                        }
                    }
                    else
                    {
                        if (rbtnFlip.IsChecked == false)
                        {
                            strRowID = DtProfileDefinition.Rows[0]["TemplateHeaderID"].ToString().Trim();
                        }
                        strRowIDForRestoreTemplate = DtProfileDefinition.Rows[0]["parentTemplateId"].ToString().Trim();
                        strParentTemplateShortDesc = DtProfileDefinition.Rows[0]["ParentTemplateShortDesc"].ToString().Trim();
                        IsRestoreTemplate = true;
                    }
                    // Setting the trailer text fires txtTrailer_TextChanged, which enables and
                    // checks the bring-back box and, for flips, checks the open-trailer box.
                    txtTrailer.Text = DtProfileDefinition.Rows[0]["PROFILEDEFSUNIT"].ToString().Trim();
                    // Fills the template fields from strRowID, which was set just above unless
                    // flip is checked.
                    UpdateDefinitionPanel("template");
                }
            }
            catch (DataLayerCustomException ex)
            {
                DataLayerException(ex);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, appName, DisplayCancelButton: false, OkButton: false);
            }
            catch (Exception ex)
            {
                string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name
                + " MethodName:" + "BindManifestData" + " Errormessage: " + ex.Message;
                MsgBox(errorlog, appName, DisplayCancelButton: false, OkButton: false);
            }
        }
        /// <summary>
        /// Switching from an applied UnloadForm asks for confirmation. YES turns the panel into the
        /// load layout with template import and sets FormatDefinition to "LoadForm". NO re-checks
        /// Unload, which does not prompt again because FormatDefinition is still "UnloadForm".
        /// </summary>
        private void rbtnLoad_Checked(object sender, RoutedEventArgs e)
        {
            if (rbtnLoad.IsChecked == true)
            {
                lblOpenTrailer.Content = "Open Load Trailer";
                chkboxOpenTrailer.IsChecked = true;
                if (FormatDefinition == "UnloadForm")
                {
                    // The submit button's state and style are saved before graying it for the
                    // dialog, so the NO path can put back exactly what was there.
                    bool submitWasEnabled = btnProfileSubmit.IsEnabled;
                    Style submitStyle = btnProfileSubmit.Style;
                    btnProfileSubmit.IsEnabled = false;
                    Style btnCanelProfile = FindResource("GrayButton") as Style;
                    btnProfileSubmit.Style = btnCanelProfile;
                    // After YES, submit stays disabled and gray until btnApply_Click enables it.
                    if (MsgBox(warningMessage, "Confirm", true, true) == true)
                    {
                        rbtnTemplate.IsChecked = true;
                        pnlImport.Visibility = Visibility.Visible;
                        pnlTrailer.Visibility = Visibility.Hidden;
                        pnlTemplate.Visibility = Visibility.Visible;
                        stckPanelBringTrailerToDock.Visibility = Visibility.Hidden;
                        pnlDisplay.Visibility = Visibility.Hidden;
                        FormatDefinition = "LoadForm";
                    }
                    else
                    {
                        rbtnUnload.IsChecked = true;
                        btnProfileSubmit.IsEnabled = submitWasEnabled;
                        btnProfileSubmit.Style = submitStyle;
                    }
                }
            }
        }
        /// <summary>
        /// The label and open-trailer changes run on every Unload check. The confirmation only
        /// appears when a LoadForm layout is active.
        /// </summary>
        private void rbtnUnload_Checked(object sender, RoutedEventArgs e)
        {
            lblOpenTrailer.Content = "Open Unload Trailer";
            chkboxOpenTrailer.IsChecked = false;
            if (FormatDefinition == "LoadForm")
            {
                // YES enables submit, shows the unload trailer panel, sets the display text to
                // "Unload" and reapplies the full unload layout.
                if (MsgBox(warningMessage, "Confirm", true, true) == true)
                {
                    btnProfileSubmit.IsEnabled = true;
                    Style btnCanelProfile = FindResource("MyGlassButton") as Style;
                    btnProfileSubmit.Style = btnCanelProfile;
                    rbtnTemplate.IsChecked = true;
                    pnlImport.Visibility = Visibility.Hidden;
                    pnlTrailer.Visibility = Visibility.Visible;
                    pnlTemplate.Visibility = Visibility.Hidden;
                    stckPanelBringTrailerToDock.Visibility = Visibility.Visible;
                    pnlDisplay.Visibility = Visibility.Visible;
                    FormatDefinition = "UnloadForm";
                    textBox3.Text = "Unload";
                    chkboxBringTrailerBackToDock.IsChecked = false;
                    BindFormatDefinition("", "UnloadForm");
                }
                else
                {
                    // Re-checking Load runs rbtnLoad_Checked, which sees FormatDefinition still
                    // set to "LoadForm", so it does not prompt. It does restore the load label and
                    // the open-trailer tick that were changed above.
                    rbtnLoad.IsChecked = true;
                }
            }
        }
        /// <summary>
        /// Shows the template picker. For LoadFormActive the trailer box is also made read-only
        /// while a template is being chosen.
        /// </summary>
        private void rbtnTemplate_Checked(object sender, RoutedEventArgs e)
        {
            if (FormatDefinition == "LoadFormActive")
            {
                txtTrailer.IsReadOnly = true;
            }
            pnlTrailer.Visibility = Visibility.Hidden;
            pnlTemplate.Visibility = Visibility.Visible;
            pnlRestore.Visibility = Visibility.Hidden;
            btnApply.Visibility = Visibility.Hidden;
        }
        private void rbtnTrailer_Checked(object sender, RoutedEventArgs e)
        {
            pnlTemplate.Visibility = Visibility.Hidden;
            pnlTrailer.Visibility = Visibility.Visible;
            btnApply.Visibility = Visibility.Hidden;
            pnlRestore.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Shows the parent template and points strRowID at the parent ID, so the next Apply loads
        /// the parent. It reads row 0 of DtProfileDefinition, so BindTemplateInfo must already have
        /// loaded a row.
        /// </summary>
        private void rbtnRestoreTemplate_Checked(object sender, RoutedEventArgs e)
        {
            pnlTemplate.Visibility = Visibility.Hidden;
            pnlRestore.Visibility = Visibility.Visible;
            txtRestore.Text = DtProfileDefinition.Rows[0]["ParentTemplateShortDesc"].ToString().Trim();
            strRowID = strRowIDForRestoreTemplate;
            btnApply.Visibility = Visibility.Visible;
            pnlTrailer.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Header back button: it returns only when the navigation journal has an earlier page.
        /// </summary>
        private void hedearOpenUnloadPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }
        /// <summary>
        /// The footer button leaves for the role page by relative URI instead of going back.
        /// </summary>
        private void footerUnload_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
            NavigationService.Navigate(new Uri("Role.xaml", UriKind.Relative));
        }
        private void btnSelectTrailer_Click(object sender, RoutedEventArgs e)
        {
            SelectTrailerClick(sender);
        }
        private void btnSelectTrailer_TouchUp(object sender, TouchEventArgs e)
        {
        }
        /// <summary>
        /// Opens the trailer picker for the unload trailer box, passing this page, "ph1", the
        /// categories, the current action and the box text. The template-form button passes "ph2"
        /// instead.
        /// </summary>
        private void SelectTrailerClick(object sender)
        {
            string action = (rbtnLoad.IsChecked == true) ? "load" : "unload";
            frmSelectTrailer selecttrailer = new frmSelectTrailer(this, "ph1", _DtCategories, action, textBox4.Text);
            if (NavigationService != null)
            {
                NavigationService.Navigate(selecttrailer);
            }
        }
        /// <summary>
        /// Builds the table the grid shows: for the first count rows it sets arrow visibility,
        /// expands the status code and trims the display, then imports each row into a new table.
        /// ImportRow keeps only the columns declared at the top.
        /// </summary>
        private System.Data.DataTable GetStackDefinitionaDataTable(System.Data.DataTable dt)
        {
            DataTable dtStackDefinition = new DataTable();
            dtStackDefinition.Columns.Add("ID");
            dtStackDefinition.Columns.Add("USEDISPLAY");
            dtStackDefinition.Columns.Add("STACKPOSITION");
            dtStackDefinition.Columns.Add("CHARUPDATETIMESTAMP");
            dtStackDefinition.Columns.Add("DEFINITIONACTION");
            dtStackDefinition.Columns.Add("LOADTYPESHORTDESC");
            dtStackDefinition.Columns.Add("PROFILEDEFSUNIT");
            dtStackDefinition.Columns.Add("DEFINITIONSTATUS");
            dtStackDefinition.Columns.Add("ISUPVISIBLE");
            dtStackDefinition.Columns.Add("ISDOWNVISIBLE");
            dtStackDefinition.Columns.Add("TEMPLATEHEADERID");
            // The total must be copied before the count is worked out, because the arithmetic
            // below uses TotalRecords.
            TotalRecords = defineRecCount;
            int count;
            // This is the number of rows shown on this page. With 5 records, page 1 gives 1 * 3 <
            // 5, so 3 rows. Page 2 gives 5 - (2 - 1) * 3 = 2 rows.
            if (DefinePageIndex * PageSize < TotalRecords)
            {
                count = PageSize;
            }
            else
            {
                count = TotalRecords - (DefinePageIndex - 1) * PageSize;
            }
            // The arrow columns are added to the fetched table itself. BindDefineGrid keeps that
            // same table as StackDataTable, so ReorderUpDownButton can later write these columns.
            dt.Columns.Add("ISUPVISIBLE");
            dt.Columns.Add("ISDOWNVISIBLE");
            // Arrow rule: the first row has no up arrow, the last row has no down arrow, and
            // middle rows get both. With three rows this gives Hidden/Visible, Visible/Visible,
            // Visible/Hidden, and a single row gets Hidden/Visible because the first test wins.
            for (int i = 0; i < count; i++)
            {
                if (i == 0)
                {
                    dt.Rows[i]["ISUPVISIBLE"] = "Hidden";
                    dt.Rows[i]["ISDOWNVISIBLE"] = "Visible";
                }
                else if (i == count - 1)
                {
                    dt.Rows[i]["ISUPVISIBLE"] = "Visible";
                    dt.Rows[i]["ISDOWNVISIBLE"] = "Hidden";
                }
                else
                {
                    // Middle rows are only filled when still empty, so a Hidden up arrow written
                    // by the previous row's trailer rule below stays hidden.
                    if (dt.Rows[i]["ISUPVISIBLE"].ToString() == "")
                    {
                        dt.Rows[i]["ISUPVISIBLE"] = "Visible";
                    }
                    if (dt.Rows[i]["ISDOWNVISIBLE"].ToString() == "")
                    {
                        dt.Rows[i]["ISDOWNVISIBLE"] = "Visible";
                    }
                }
                // A row holding a trailer unit gets no arrows, and the next row loses its up
                // arrow, so nothing can be moved above it. For example, a unit on row 0 hides both
                // of row 0's arrows and row 1's up arrow.
                if (dt.Rows[i]["PROFILEDEFSUNIT"].ToString().Trim() != "")
                {
                    dt.Rows[i]["ISUPVISIBLE"] = "Hidden";
                    dt.Rows[i]["ISDOWNVISIBLE"] = "Hidden";
                    if (i + 1 < count)
                    {
                        dt.Rows[i + 1]["ISUPVISIBLE"] = "Hidden";
                    }
                }
                // Only "A" and "P" are expanded. StatusChange later compares the button text with
                // "ACTIVE".
                if (dt.Rows[i]["DEFINITIONSTATUS"].ToString() == "A")
                {
                    dt.Rows[i]["DEFINITIONSTATUS"] = "ACTIVE";
                }
                if (dt.Rows[i]["DEFINITIONSTATUS"].ToString() == "P")
                {
                    dt.Rows[i]["DEFINITIONSTATUS"] = "PENDING";
                }
                dt.Rows[i]["USEDISPLAY"] = dt.Rows[i]["USEDISPLAY"].ToString().Trim();
                // ImportRow copies the values into the new table's columns by name; any other
                // columns of the fetched row are dropped.
                dtStackDefinition.ImportRow(dt.Rows[i]);
            }
            return dtStackDefinition;
        }
        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {

        }
        #region Dock Forgot Manifest
        /// <summary>
        /// Steps back one page and moves the offset back by a page, with a floor of 0. For example,
        /// offset 6 becomes 3, and offset 3 becomes 0 because 3 &gt; 3 is false.
        /// </summary>
        private void btnPrevManifest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DefinePageIndex = DefinePageIndex - 1;
                if (DefineStartIndex > PageSize)
                {
                    DefineStartIndex = DefineStartIndex - PageSize;
                }
                else
                {
                    DefineStartIndex = 0;
                }
                BindDefineGrid("define");
            }
            catch (DataLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, appName, DisplayCancelButton: false, OkButton: false);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, appName, DisplayCancelButton: false, OkButton: false);
            }
            catch (Exception ex)
            {
                string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "btnPrevManifest_Click" + " Errormessage: " + ex.Message;
                MsgBox(errorlog, appName, DisplayCancelButton: false, OkButton: false);
            }
        }
        /// <summary>
        /// Steps forward one page. With 7 records, the offset goes 0, 3, 6; from 6 the check 6 + 3
        /// &lt; 7 fails and (7 / 3) * 3 gives 6, so the offset stops on the last page.
        /// </summary>
        private void btnNextManifest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DefinePageIndex = DefinePageIndex + 1;
                if (DefineStartIndex + PageSize < TotalRecords)
                {
                    DefineStartIndex = DefineStartIndex + PageSize;
                }
                else
                {
                    DefineStartIndex = (TotalRecords / PageSize) * PageSize;
                }
                BindDefineGrid("define");
            }
            catch (DataLayerCustomException ex)
            {
                DataLayerException(ex);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, appName, DisplayCancelButton: false, OkButton: false);
            }
            catch (Exception ex)
            {
                string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "btnNextManifest_Click" + " Errormessage: " + ex.Message;
                MsgBox(errorlog, appName, DisplayCancelButton: false, OkButton: false);
            }
        }
        #endregion

        private void dgStack_TouchUp(object sender, TouchEventArgs e)
        {
        }
        /// <summary>
        /// Records which grid row is under the press, using the event's GetPosition as the position
        /// delegate.
        /// </summary>
        private void dgStack_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            rowIndex = GetCurrentRowIndex(e.GetPosition);
        }
        /// <summary>
        /// Compares the pointer position, measured relative to the element, with the element's
        /// descendant bounds in its own coordinates.
        /// </summary>
        private bool GetMouseTargetRow(Visual theTarget, GetPosition position)
        {
            Rect rect = VisualTreeHelper.GetDescendantBounds(theTarget);
            Point point = position((IInputElement)theTarget);
            return rect.Contains(point);
        }
        /// <summary>
        /// Returns null until the grid has generated its row containers.
        /// </summary>
        private DataGridRow GetRowItem(int index)
        {
            if (dgLocation.ItemContainerGenerator.Status !=
                        System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                return null;
            return dgLocation.ItemContainerGenerator.
                ContainerFromIndex(index) as DataGridRow;
        }

        /// <summary>
        /// Checks rows in order and returns the first one whose bounds contain the pointer, or -1
        /// when none does.
        /// </summary>
        private int GetCurrentRowIndex(GetPosition pos)
        {
            int curIndex = -1;
            for (int i = 0; i < dgLocation.Items.Count; i++)
            {
                DataGridRow itm = GetRowItem(i);
                if (GetMouseTargetRow(itm, pos))
                {
                    curIndex = i;
                    break;
                }
            }
            return curIndex;
        }
        /// <summary>
        /// Uses the row index recorded by dgStack_PreviewMouseLeftButtonDown and the page-level dt
        /// field.
        /// </summary>
        private void btnUpStack_Click(object sender, RoutedEventArgs e)
        {
            DataRow headerrow = dt.Rows[rowIndex];
            dt.Rows.RemoveAt(rowIndex);
            dt.Rows.InsertAt(headerrow, rowIndex);
            dgLocation.ItemsSource = dt.DefaultView;
        }
        /// <summary>
        /// Grays out stack submit, because a freshly loaded page has nothing moved yet. It then
        /// fetches one page for the door, sorted by stack position ascending. On status "N" it
        /// stores the reference IDs, keeps the table, binds the grid and updates the pager.
        /// </summary>
        private void BindDefineGrid(string val)
        {
            btnStackSubmit.IsEnabled = false;
            Style btnSubmit = FindResource("GrayButton") as Style;
            btnStackSubmit.Style = btnSubmit;
            try
            {
                string s = string.Empty;
                int totalRecords = 0;
                // The fetch starts at DefineStartIndex + 1 and asks for PageSize rows.
                // totalRecords comes back by reference for the pager.
                DataTable dt = doorPresenter.getProfileDefinitionByDoor(ref s, DefineStartIndex + 1, PageSize, "stackposition", "ASC", ref totalRecords, _Door, "D", "*", "*");
                if (dt != null && s == "N")
                {
                    // The IDs of the first three rows in server order are kept as the reference
                    // order. CheckState compares against them to tell whether anything has been
                    // moved. A short last page leaves the missing positions at 0.
                    pos1 = Convert.ToInt32(dt.Rows[0][0].ToString());
                    pos2 = (dt.Rows.Count > 1) ? Convert.ToInt32(dt.Rows[1][0].ToString()) : 0;
                    pos3 = (dt.Rows.Count > 2) ? Convert.ToInt32(dt.Rows[2][0].ToString()) : 0;
                    // This same table object is passed to GetStackDefinitionaDataTable next, which
                    // adds the arrow columns to it.
                    StackDataTable = dt;
                    defineRecCount = totalRecords;
                    // The grid first shows the imported copy. After any up or down move it shows
                    // StackDataTable itself, through btn_UPDown.
                    dgLocation.ItemsSource = GetStackDefinitionaDataTable(dt).DefaultView;
                    // CommonMethods.SetPagination is given the page size, page index and total
                    // along with the pager buttons and labels.
                    CommonMethods.SetPagination(PageSize, DefinePageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);
                }
                else
                {
                    showError(dt);
                }
            }
            catch (DataLayerCustomException ex)
            {
                DataLayerException(ex);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, appName, DisplayCancelButton: false, OkButton: false);
            }
            catch (Exception ex)
            {
                string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "BindDefineGrid" + " Errormessage: " + ex.Message;
                MsgBox(errorlog, appName, DisplayCancelButton: false, OkButton: false);
            }
        }
        /// <summary>
        /// Reads CODE and HELPMESSAGE from row 0, so the table must have a row. Listed codes, and
        /// any row with a non-empty help message, show that message. A row with neither shows the
        /// FMA9999 description from ErrorCodes.
        /// </summary>
        private void showError(System.Data.DataTable dtReasons)
        {
            string strErrorCode = dtReasons.Rows[0]["CODE"].ToString();
            // For these listed codes the help message is shown even when it is empty.
            if (strErrorCode == "FMA0003" || strErrorCode == "FMA0004" || strErrorCode == "FMA9997"
                                    || strErrorCode == "FMA9999" || strErrorCode == "FMA0007" || strErrorCode == "FMA0027" || strErrorCode == "FMA0174")
            {
                MsgBox(dtReasons.Rows[0]["HELPMESSAGE"].ToString(), appName, DisplayCancelButton: false, OkButton: false);
            }
            else if (dtReasons.Rows[0]["HELPMESSAGE"].ToString() != "")
            {
                MsgBox(dtReasons.Rows[0]["HELPMESSAGE"].ToString(), appName, DisplayCancelButton: false, OkButton: false);
            }
            else
            {
                MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), appName, DisplayCancelButton: false, OkButton: false);
            }
        }
        /// <summary>
        /// Messages containing "communication error" (case-sensitive) are replaced by the
        /// NETWORKERROR description under the title "DataLayerCustomException". Any other message
        /// is shown as it is.
        /// </summary>
        private void DataLayerException(DataLayerCustomException ex)
        {
            if (ex.Errormessage.Contains("communication error"))
            {
                MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException", DisplayCancelButton: false, OkButton: false);
            }
            else
            {
                MsgBox(ex.Errormessage, appName, DisplayCancelButton: false, OkButton: false);
            }
        }
        private void goBack()
        {
            if (NavigationService != null)
            {
                NavigationService.GoBack();
            }
        }
        private void btn_Display_Click(object sender, RoutedEventArgs e)
        {
            btnDisplay(sender);
        }
        private void btn_Display_TouchDown(object sender, TouchEventArgs e)
        {
            btnDisplay(sender);
        }
        /// <summary>
        /// Opens a new page for the tapped grid row, with its stack position, an action of Load or
        /// Unload, and its definition ID. When the button has no parent row, the action stays
        /// empty, so the new page's Initialize matches no option.
        /// </summary>
        private void btnDisplay(object sender)
        {
            DataGridRow dgRow = ((Button)sender).GetVisualParent<DataGridRow>();
            string strProcessType = string.Empty;
            string strStackPosition = string.Empty;
            if (dgRow != null)
            {
                DataRow row = ((DataRowView)dgRow.DataContext).Row;

                strStackPosition = row["STACKPOSITION"].ToString();
                // Any action other than load, ignoring case and surrounding spaces, opens as
                // Unload. The values come from the tapped row itself, so a sorted grid still
                // opens that row's stack.
                strProcessType = row["DEFINITIONACTION"].ToString().Trim().ToLower() == "load" ? "Load" : "Unload";
                // Overwriting the field means this page also keeps the last opened row's
                // definition ID.
                _ParamProfileDefinitionID = row["ID"].ToString().Trim();
            }
            // The new page reuses this page's door, definition, activity, status, timestamp,
            // trailer and location, and inherits isDefineRoute.
            frmProfileDefinition frmProfile = new frmProfileDefinition(strProcessType,
                _Door, _Definition, _Activity, _Status, _DoorStatus, _Timestamp, _ParamProfileDefinitionID, _ParamTrailer,
                _locationID, strStackPosition, isDefineRoute);
            if (NavigationService != null)
            {
                NavigationService.Navigate(frmProfile);
            }
        }
        #region Profile Definition
        private void btnProfileSubmit_Click(object sender, RoutedEventArgs e)
        {
            btnProfileSubmitClick();
        }
        /// <summary>
        /// Saves the definition by one of three paths: the flip radio, the load radio, or otherwise
        /// the STRIP update. The resulting status then decides between going back, opening a
        /// trailer, or showing an error.
        /// </summary>
        private void btnProfileSubmitClick()
        {
            // A wait window is shown while the submit calls run, and it is closed when the
            // method ends.
            WaitWindow win = new WaitWindow();
            // show window
            win.Show();
            try
            {
                string sr = string.Empty;
                DataTable dr = new DataTable();
                // Only flips validate the date and time here. Load reads the picker text as it
                // stands, and strip sends fixed placeholder values.
                if (rbtnFlip.IsChecked == true)
                {
                    DateTime checkDate;
                    try
                    {
                        // Convert.ToDateTime uses the current culture. An unparsable date ends
                        // submit early, and the finally block still closes the wait window.
                        checkDate = Convert.ToDateTime(dtpckrTime.Text);
                    }
                    catch (Exception)
                    {
                        MsgBox("Please select valid date", appName, DisplayCancelButton: false, OkButton: false);
                        return;
                    }
                    // Only an empty cut time is rejected; other text is passed on unchanged.
                    if (txtCutTime.Text == "")
                    {
                        MsgBox("Please select valid time", appName, DisplayCancelButton: false, OkButton: false);
                        return;
                    }
                    string cutTime = txtCutTime.Text;
                    // A plain flip sends the door, the template ID from dtTemplateHeaderMM row 0,
                    // the open-trailer flag as Y/N, DateTime.MinValue, the door timestamp, and the
                    // chosen date and time.
                    if (rbtnFlip.Content.ToString() == "Flip")
                    {
                        dr = _templatePresenter.submitflipUnloadTrailerMM(ref sr, txtDoor.Text, dtTemplateHeaderMM.Rows[0]["ID"].ToString(), "N", ((chkboxOpenTrailer.IsChecked == true) ? "Y" : "N"), DateTime.MinValue, _Timestamp, checkDate, cutTime);
                    }
                    else
                    {
                        // A flip trap goes through ChangeTrailerActivity with action code
                        // "MS-FLP-TRP-TLR". A non-numeric location ID throws here, and the general
                        // catch reports it.
                        Int64 locationID1 = Convert.ToInt64(_locationID);
                        int currentManifestID = 0;
                        string responseCommentXML = "<?xml version=\"1.0\"?><QuestionAnswer />";
                        // DisplayManifestHeader and getLocation show their own errors and return
                        // null. The manifest ID then stays 0 and the location timestamp stays
                        // empty.
                        DataTable dtHeader = DisplayManifestHeader();
                        int respManifestID = 0;
                        string manifestTransactionID_DSPID = string.Empty;
                        if (dtHeader != null)
                        {
                            currentManifestID = getManifestId(dtHeader);
                        }
                        DataTable dtLocation = getLocation();
                        string locationUpdateTimestamp = "";
                        if (dtLocation != null)
                        {
                            locationUpdateTimestamp = dtLocation.Rows[0]["CHARUPDATETIMESTAMP"].ToString();
                        }
                        string _templateID = dtTemplateHeaderMM.Rows[0]["ID"].ToString();
                        dr = surveyPresenter.ChangeTrailerActivity(ref sr,
                                        "MS-FLP-TRP-TLR",
                                         locationID1,
                                         "NONE",
                                         "OSC-NONE",
                                         currentManifestID,
                                         locationUpdateTimestamp,
                                         responseCommentXML,
                                         0,
                                         "Y",
                                         "Y", ref respManifestID, ref manifestTransactionID_DSPID, "N", "N", "N", checkDate, cutTime, _templateID,"Y","N");

                    }
                }
                else if (rbtnLoad.IsChecked == true)
                {
                    // Load saves "LOAD" with the definition's timestamp, ID, position and status,
                    // plus the template's load type, ID, description and manifest type, and the
                    // form's display, trailer type, cut time, flags and trailer. A missing
                    // template table throws, and the general catch reports it.
                    int templateID = 0;
                    templateID = Convert.ToInt32(dtTemplateHeaderMM.Rows[0]["ID"].ToString());
                    // Convert.ToInt32 turns a null trailer-type selection into 0.
                    dr = doorPresenter.UpdateProfileDefinitionMM(ref sr,
                                        DtProfileDefinition.Rows[0]["CHARUPDATETIMESTAMP"].ToString(),
                                        Convert.ToInt64(DtProfileDefinition.Rows[0]["ID"].ToString()),
                                        Convert.ToInt64(DtProfileDefinition.Rows[0]["STACKPOSITION"].ToString()),
                                        "LOAD",
                                        DtProfileDefinition.Rows[0]["DEFINITIONSTATUS"].ToString(),
                                        Convert.ToInt64(dtTemplateHeaderMM.Rows[0]["LOADTYPEID"].ToString()),
                                        txtDisplay1.Text.Trim(),
                                        templateID,
                                        Convert.ToInt32(lstTrailerType.SelectedValue),
                                        0,
                                        0,
                                        txtCutTime.Text,
                                        dtpckrTime.Text,
                                        dtTemplateHeaderMM.Rows[0]["Shortdescription"].ToString(),
                                        "N",
                                        Convert.ToInt32(dtTemplateHeaderMM.Rows[0]["localManifestTypeId"].ToString()),
                                        (chkboxAutoCopyTemplate.IsChecked == true) ? "Y" : "N",
                                        (chkboxBringTrailerBackToDock.IsChecked == true) ? "Y" : "N",
                                        "0001-01-01", txtTrailer.Text);
                }
                else
                {
                    // Any submit that is neither flip nor load saves "STRIP", with zero IDs,
                    // "00:00", "0001-01-01" and empty text for the load-only fields. It keeps the
                    // definition's own load type, the unload display text and the unload trailer.
                    dr = doorPresenter.UpdateProfileDefinitionMM(ref sr,
                                       DtProfileDefinition.Rows[0]["CHARUPDATETIMESTAMP"].ToString(),
                                       Convert.ToInt64(DtProfileDefinition.Rows[0]["ID"].ToString()),
                                       Convert.ToInt64(DtProfileDefinition.Rows[0]["STACKPOSITION"].ToString()),
                                       "STRIP",
                                       DtProfileDefinition.Rows[0]["DEFINITIONSTATUS"].ToString(),
                                       Convert.ToInt64(DtProfileDefinition.Rows[0]["LOADTYPEID"].ToString()),
                                       textBox3.Text,
                                        0,
                                        0,
                                        0,
                                        0,
                                        "00:00",
                                        "0001-01-01",
                                        "",
                                        "N",
                                        0,
                                        "N",
                                        (chkboxBringTrailerBackToDock.IsChecked == true) ? "Y" : "N",
                                        "0001-01-01", textBox4.Text);
                }
                // On "N" the page goes back, and also skips the list page when isDefineRoute is
                // set. It then refreshes the dock view, and a flip trap adds its text to the dock
                // view's label.
                if (sr == "N")
                {
                    if (NavigationService != null)
                    {
                        // RemoveBackEntry drops the newest journal entry, so the following GoBack
                        // lands one page further back.
                        if (isDefineRoute) { NavigationService.RemoveBackEntry(); }
                        NavigationService.GoBack();
                        Container.ObjFrmDockView.refresh();
                        if (_Option == "Flip Trap")
                        {
                            Container.ObjFrmDockView.lblsuccess.Content = "Trap trailer " + _ParamTrailer + " successfully flipped to load";
                        }
                    }
                }
                else if (sr == "W")
                {
                    // On "W", openResult stays true unless the load setup check fails, so the page
                    // normally still goes back.
                    bool openResult = true;
                    string _ActionCode;
                    DataTable dtFacilityLocation;
                    string _LocationUpdatedTimestamp = string.Empty;
                    int _ManifestID = 0;
                    string _ManifestTypeCode = string.Empty;
                    string strLocalManifeststatuscode = string.Empty;
                    // The trailer is only opened when the door status is not "Active", the
                    // open-trailer box is ticked, and a trailer is entered for the chosen action.
                    if (_Status != "Active")
                    {
                        if (chkboxOpenTrailer.IsChecked == true && ((rbtnLoad.IsChecked == true && txtTrailer.Text != "") || (rbtnUnload.IsChecked == true && textBox4.Text != "")))
                        {
                            // Despite its name, this variable holds the trailer text here, and
                            // OpenTrailer matches it against each location's UNIT.
                            _LocationUpdatedTimestamp = (rbtnLoad.IsChecked == true) ? txtTrailer.Text : textBox4.Text;
                            _ActionCode = (rbtnLoad.IsChecked == true) ? "MS-OPN-LOD-TLR" : "MS-OPN-UNL-TLR";
                            // Lists the facility's locations for the open action code. A null
                            // result skips opening, and the page still goes back.
                            dtFacilityLocation = GetFacilityLocations(_ActionCode);
                            if (dtFacilityLocation != null)
                            {

                                DataTable dtHeader = DisplayManifestHeader();
                                if (dtHeader != null)
                                {
                                    _ManifestID = getManifestId(dtHeader);
                                    strLocalManifeststatuscode = getLocalManifestStatusCode(dtHeader);
                                }
                                // A load first looks up the door's manifest class and confirms the
                                // trailer setup, and only opens the trailer if that check passes.
                                // An unload opens it directly.
                                if (rbtnLoad.IsChecked == true)
                                {
                                    DataTable dtLocation = BindLocationData();
                                    if (dtLocation != null)
                                    {
                                        _ManifestTypeCode = getStrManifestClass(dtLocation);
                                    }
                                    openResult = ConfirmTrailerSetupProcess(txtTrailer.Text, dtTemplateHeaderMM.Rows[0]["DestinationFacility"].ToString(), _ManifestID, strLocalManifeststatuscode, _ManifestTypeCode);
                                    if (openResult)
                                    {
                                        OpenTrailer(dtFacilityLocation, _LocationUpdatedTimestamp, _ActionCode, _ManifestID);
                                    }
                                }
                                else if (rbtnUnload.IsChecked == true)
                                {
                                    OpenTrailer(dtFacilityLocation, _LocationUpdatedTimestamp, _ActionCode, _ManifestID);
                                }
                            }
                        }
                    }
                    // When the setup check failed, the page stays put and the trailer is sent back
                    // below.
                    if (NavigationService != null & openResult)
                    {
                        if (isDefineRoute) { NavigationService.RemoveBackEntry(); }
                        NavigationService.GoBack();
                        Container.ObjFrmDockView.refresh();
                        // The dock view shows the help message from the save result, not from the
                        // open call.
                        Container.ObjFrmDockView.lblsuccess.Content = dr.Rows[0]["HELPMESSAGE"].ToString().Trim();
                    }
                    //to return the trailer back if not able to open the trailer
                    if (!openResult)
                    {
                        _LocationUpdatedTimestamp = (rbtnLoad.IsChecked == true) ? txtTrailer.Text : textBox4.Text;
                        _ActionCode = (rbtnLoad.IsChecked == true) ? "MS-OPN-LOD-TLR" : "MS-OPN-UNL-TLR";
                        // Fetches the location again to get its current timestamp for the reversal
                        // call.
                        var locTime = getLocation().Rows[0]["CHARUPDATETIMESTAMP"].ToString().Trim();
                        returnTrailertoYard(locTime, _ActionCode, _LocationUpdatedTimestamp);
                        // Rebuilds this page from the location's current state instead of leaving.
                        CallConstructor();
                    }
                }
                else if (sr == "Y")
                {
                    // On "Y" the error dialog is shown, and the same help message is also written
                    // to the dock view's label.
                    showError(dr);
                    Container.ObjFrmDockView.lblsuccess.Content = dr.Rows[0]["HELPMESSAGE"].ToString().Trim();
                }
                // Hidden on the normal path; the finally block closes the wait window on every
                // path, including early returns and caught exceptions.
                win.Hide();
            }
            catch (DataLayerCustomException ex)
            {
                DataLayerException(ex);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, appName, DisplayCancelButton: false, OkButton: false);
            }
            catch (Exception ex)
            {
                string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "btnProfileSubmitClick" + " Errormessage: " + ex.Message;
                MsgBox(errorlog, appName, DisplayCancelButton: false, OkButton: false);
            }
            finally
            {
                win.Close();
            }
        }
        /// <summary>
        /// Returns the trimmed MANIFESTCLASS of row 0. ConfirmTrailerSetupProcess only reacts to
        /// "ROAD" and "CITY".
        /// </summary>
        private string getStrManifestClass(DataTable dtLocation)
        {
            if (dtLocation.Rows[0]["MANIFESTCLASS"] == null) { return string.Empty; }
            return dtLocation.Rows[0]["MANIFESTCLASS"].ToString().Trim();
        }
        private string getLocalManifestStatusCode(DataTable dtHeader)
        {
            if (dtHeader.Rows[0]["LOCALMANIFESTSTATUSCODE"] == null) { return string.Empty; }
            return dtHeader.Rows[0]["LOCALMANIFESTSTATUSCODE"].ToString().Trim();
        }
        /// <summary>
        /// The manifest ID of row 0, parsed from trimmed text. A non-numeric value throws to the
        /// caller's catch.
        /// </summary>
        int getManifestId(DataTable dtHeader)
        {
            if (dtHeader.Rows[0]["ID"] == null) { return 0; }
            return Convert.ToInt32(dtHeader.Rows[0]["ID"].ToString().Trim());
        }
        /// <summary>
        /// Calls OpenLoadTrailer for every location row whose trimmed UNIT equals the trailer text,
        /// using that row's timestamp but this page's own location ID.
        /// </summary>
        private void OpenTrailer(DataTable dtFacilityLocation, string trailer, string ActionCode, int ManifestID)
        {
            for (int i = 0; i < dtFacilityLocation.Rows.Count; i++)
            {
                if (dtFacilityLocation.Rows[i]["UNIT"].ToString().Trim() == trailer)
                {
                    var _LocationUpdatedTimestamp = dtFacilityLocation.Rows[i]["CHARUPDATETIMESTAMP"].ToString().Trim();
                    long _locationid = Convert.ToInt64(_locationID);

                    OpenLoadTrailer(ActionCode,
                            _LocationUpdatedTimestamp,
                            ManifestID,
                        0,
                        _locationid);
                }
            }
        }
        /// <summary>
        /// Re-reads the location and reruns Initialize with the location's activity description as
        /// the option. The locals hide the fields of the same names, so the fields change only
        /// through Initialize.
        /// </summary>
        private void CallConstructor()
        {
            DataTable locationTable = getLocation();
            string _Door = locationTable.Rows[0]["LOCATIONDISPLAY"].ToString().Trim();
            string _Definition = locationTable.Rows[0]["USEDISPLAY"].ToString().Trim();
            string _Activity = locationTable.Rows[0]["LOCACTIVITYSHORTDESC"].ToString().Trim();
            string _Status = locationTable.Rows[0]["ACTSTATUSSHORTDESC"].ToString().Trim();
            string _DoorStatus = "";
            string _ParamTrailer = locationTable.Rows[0]["UNIT"].ToString().Trim();
            string _Timestamp = locationTable.Rows[0]["CHARUPDATETIMESTAMP"].ToString().Trim();
            string _ParamProfileDefinitionID = locationTable.Rows[0]["ATDOORDEFINITIONID"].ToString().Trim();
            var _ParamLocationID = locationTable.Rows[0]["ID"].ToString();
            // The door is the first three characters of LOCATIONDISPLAY, so "D12X" gives "D12",
            // and a shorter value throws. The stack position is reset to "0" and isDefineRoute to
            // false.
            Initialize(_Activity, _Door.Substring(0, 3), _Definition,
            _Activity, _Status, _DoorStatus, _Timestamp, _ParamProfileDefinitionID, _ParamTrailer, _ParamLocationID, "0", false);
        }
        /// <summary>
        /// Returns the location table for _locationID on status "N". Any other status, or any
        /// exception, shows a message and returns null.
        /// </summary>
        private DataTable getLocation()
        {
            try
            {
                string s = string.Empty;
                DataTable dr = locationPresenter.getLocation(ref s, _locationID);
                if (s == "N")
                {
                    return dr;
                }
                else
                {
                    showError(dr);
                    return null;
                }
            }
            catch (DataLayerCustomException ex)
            {
                DataLayerException(ex);
                return null;
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                return null;
            }
            catch (Exception ex)
            {
                string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "getLocation" + " Errormessage: " + ex.Message;
                MsgBox(errorlog, "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                return null;
            }
        }
        private void returnTrailertoYard(string timeStamp, string ActionCode, string trailer)
        {
            try
            {
                string s = string.Empty;
                // Reverses the door's trailer back to the yard using the door and the location
                // timestamp passed in.
                DataTable dr = locationPresenter.ReverseYardToDock(ref s, _Door, timeStamp);
                // Both "N" and "W" count as done; only other statuses show an error.
                if (s != "N" && s != "W")
                {
                    showError(dr);
                }
            }
            catch (DataLayerCustomException ex)
            {
                DataLayerException(ex);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
            }
            catch (Exception ex)
            {
                string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "MenuItem_Click" + " Errormessage: " + ex.Message;
                MsgBox(errorlog, "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
            }
        }
        /// <summary>
        /// Last response code seen by ConfirmTrailerSetupProcess.
        /// </summary>
        public string strTlrsetupResponse { get; set; }
        /// <summary>
        /// Returns true unless a setup check runs and fails. The check runs only when there is no
        /// manifest or the manifest status is LTR, ROAD and CITY manifests each call their own
        /// service, and any other class makes no call and passes.
        /// </summary>
        private bool ConfirmTrailerSetupProcess(string _TrailerNumber, string destinationfacility, int ManifestID, string strLocalManifeststatuscode, string strManifestClass)
        {
            bool blnConfirmTrailerSetup = true;
            DataTable dtConfirmTrailerSetup = null;
            string confirmTrailerSetupResponse = "0";
            string sr = string.Empty;
            int destinationDock = 0;
            bool stopProcessing = false;
            try
            {
                //LocalManifestStatusCode is set to 'LTR' when Trailer is in Transfer Yard
                if ((ManifestID == 0) || (strLocalManifeststatuscode.ToUpper() == "LTR"))
                {
                    // The facility number has its leading zeros stripped before parsing, so "0042"
                    // becomes 42. A facility number made only of zeros parses from an empty
                    // string, throws, and fails the check.
                    if (stopProcessing == false)
                    {
                        if (strManifestClass == "ROAD")
                        {
                            dtConfirmTrailerSetup = surveyPresenter.ConfirmTrailerSetup(ref sr,
                                        Convert.ToInt32(objLoginType.FacilityNumber.TrimStart('0')),
                                        _TrailerNumber.Trim(),
                                        Convert.ToInt32(destinationfacility),
                                        ref confirmTrailerSetupResponse, ref destinationDock);
                        }
                        else if (strManifestClass == "CITY")
                        {
                            dtConfirmTrailerSetup = surveyPresenter.ConfirmCityTrailerFromDock(ref sr,
                                        Convert.ToInt32(objLoginType.FacilityNumber.TrimStart('0')),
                                        _TrailerNumber.Trim(), ref confirmTrailerSetupResponse);
                        }
                        // A CODE of FMA9995 makes the same call again, up to four calls in all. If
                        // the fourth call still returns FMA9995, a message is shown and the check
                        // fails.
                        if (dtConfirmTrailerSetup != null && dtConfirmTrailerSetup.Rows[0]["CODE"].ToString() == "FMA9995")
                        {
                            if (strManifestClass == "ROAD")
                            {
                                dtConfirmTrailerSetup = surveyPresenter.ConfirmTrailerSetup(ref sr,
                                        Convert.ToInt32(objLoginType.FacilityNumber.TrimStart('0')),
                                        _TrailerNumber.Trim(),
                                        Convert.ToInt32(destinationfacility),
                                        ref confirmTrailerSetupResponse, ref destinationDock);
                                if (dtConfirmTrailerSetup.Rows[0]["CODE"].ToString() == "FMA9995")
                                {
                                    dtConfirmTrailerSetup = surveyPresenter.ConfirmTrailerSetup(ref sr,
                                        Convert.ToInt32(objLoginType.FacilityNumber.TrimStart('0')),
                                        _TrailerNumber.Trim(),
                                        Convert.ToInt32(destinationfacility),
                                        ref confirmTrailerSetupResponse, ref destinationDock);
                                    if (dtConfirmTrailerSetup.Rows[0]["CODE"].ToString() == "FMA9995")
                                    {
                                        dtConfirmTrailerSetup = surveyPresenter.ConfirmTrailerSetup(ref sr,
                                        Convert.ToInt32(objLoginType.FacilityNumber.TrimStart('0')),
                                        _TrailerNumber.Trim(),
                                        Convert.ToInt32(destinationfacility),
                                        ref confirmTrailerSetupResponse, ref destinationDock);
                                        if (dtConfirmTrailerSetup.Rows[0]["CODE"].ToString() == "FMA9995")
                                        {
                                            MsgBox("Setup Unsuccessful. Verify trailer status.", "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                                            blnConfirmTrailerSetup = false;
                                        }
                                    }
                                }
                            }
                            else if (strManifestClass == "CITY")
                            {
                                dtConfirmTrailerSetup = surveyPresenter.ConfirmCityTrailerFromDock(ref sr,
                                                        Convert.ToInt32(objLoginType.FacilityNumber.TrimStart('0')),
                                                        _TrailerNumber.Trim(), ref confirmTrailerSetupResponse);
                                if (dtConfirmTrailerSetup.Rows[0]["CODE"].ToString() == "FMA9995")
                                {
                                    dtConfirmTrailerSetup = surveyPresenter.ConfirmCityTrailerFromDock(ref sr,
                                                            Convert.ToInt32(objLoginType.FacilityNumber.TrimStart('0')),
                                                            _TrailerNumber.Trim(), ref confirmTrailerSetupResponse);
                                    if (dtConfirmTrailerSetup.Rows[0]["CODE"].ToString() == "FMA9995")
                                    {
                                        dtConfirmTrailerSetup = surveyPresenter.ConfirmCityTrailerFromDock(ref sr,
                                                            Convert.ToInt32(objLoginType.FacilityNumber.TrimStart('0')),
                                                            _TrailerNumber.Trim(), ref confirmTrailerSetupResponse);
                                        if (dtConfirmTrailerSetup.Rows[0]["CODE"].ToString() == "FMA9995")
                                        {
                                            MsgBox("Setup Unsuccessful. Verify trailer status.", "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                                            blnConfirmTrailerSetup = false;
                                        }
                                    }
                                }
                            }
                        }
                        // With no table and status "N", the response decides the result: "1" and
                        // "A" for ROAD pass, "0" and "2" fail with class-specific messages, and
                        // "E" fails only for ROAD.
                        if (dtConfirmTrailerSetup == null && sr == "N")
                        {
                            if ((confirmTrailerSetupResponse == "A") && (strManifestClass == "ROAD"))
                            {
                                strTlrsetupResponse = confirmTrailerSetupResponse;
                            }
                            if (confirmTrailerSetupResponse == "1")
                            {
                                strTlrsetupResponse = confirmTrailerSetupResponse;
                            }
                            else if (confirmTrailerSetupResponse == "0")
                            {
                                strTlrsetupResponse = confirmTrailerSetupResponse;
                                if (strManifestClass == "ROAD")
                                {
                                    MsgBox("Please Set up the Trailer.",
                                                            "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                                    blnConfirmTrailerSetup = false;
                                }
                                else if (strManifestClass == "CITY")
                                {
                                    MsgBox("City Trailer in Invalid Status.",
                                                                "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                                    blnConfirmTrailerSetup = false;
                                }
                            }
                            else if (confirmTrailerSetupResponse == "2")
                            {
                                // Example message: a destination of "0075" against a setup dock of
                                // 80 reads "Door Destination 75 Mismatch with Setup Destination
                                // 80".
                                strTlrsetupResponse = confirmTrailerSetupResponse;
                                if (strManifestClass == "ROAD")
                                {
                                    MsgBox("Door Destination " + destinationfacility.TrimStart('0') + " Mismatch with Setup Destination " + destinationDock.ToString(),
                                    "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                                    blnConfirmTrailerSetup = false;
                                }
                                else if (strManifestClass == "CITY")
                                {
                                    MsgBox("City Trailer in Invalid Status.",
                                                                "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                                    blnConfirmTrailerSetup = false;
                                }
                            }
                            else if (confirmTrailerSetupResponse == "E")
                            {
                                strTlrsetupResponse = confirmTrailerSetupResponse;
                                if (strManifestClass == "ROAD")
                                {
                                    MsgBox("Setup Unsuccessful. Verify trailer status.",
                                                                "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                                    blnConfirmTrailerSetup = false;
                                }
                            }
                        }
                        else if (confirmTrailerSetupResponse == "0")
                        {
                            // Reached when a table came back or the status was not "N" while the
                            // response is still "0", its starting value. ROAD and CITY fail with a
                            // contact message.
                            stopProcessing = true;
                            if (strManifestClass == "ROAD")
                            {
                                MsgBox("Cannot Confirm Trailer Setup.",
                                                                            "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                                blnConfirmTrailerSetup = false;
                            }
                            if (strManifestClass == "CITY")
                            {
                                MsgBox("Cannot contact Remote System to validate City Trailer Status.",
                                                                            "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                                blnConfirmTrailerSetup = false;
                            }
                        }
                        else
                        {
                            // Any other response ends checking without changing the result, so it
                            // stays true unless a retry loop above already failed.
                            stopProcessing = true;
                        }
                    }
                }
            }
            catch (DataLayerCustomException)
            {
                // A data-layer exception fails the check. Only ROAD and CITY show a message, while
                // any other class fails silently.
                stopProcessing = true;
                blnConfirmTrailerSetup = false;
                if (strManifestClass == "ROAD")
                {
                    MsgBox("Cannot contact Remote System to Confirm Trailer Setup.",
                                        "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                }
                if (strManifestClass == "CITY")
                {
                    MsgBox("Cannot contact Remote System to validate City Trailer Status.",
                                        "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                }
            }
            catch (ServiceLayerCustomException ex)
            {
                blnConfirmTrailerSetup = false;
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
            }
            catch (Exception ex)
            {
                string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "LoadCheckItemQuestions" + " Errormessage: " + ex.Message;
                MsgBox(errorlog, "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                blnConfirmTrailerSetup = false;
            }
            // The result decides whether btnProfileSubmitClick opens the trailer or sends it back
            // to the yard.
            return blnConfirmTrailerSetup;
        }
        private void btnProfileSubmit_TouchUp(object sender, TouchEventArgs e)
        {
        }
        /// <summary>
        /// Cancel returns only when the journal has an earlier page.
        /// </summary>
        private void btnProfileCancel_Click(object sender, RoutedEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }
        private void btnProfileCancel_TouchUp(object sender, TouchEventArgs e)
        {
        }
        private void clearTrailer_Click(object sender, RoutedEventArgs e)
        {
            btnClearTrailerClick(sender);
        }
        private void btnClearTrailerClick(object sender)
        {
            textBox4.Text = "";
        }
        private void btnClearTemplate_Click(object sender, RoutedEventArgs e)
        {
            btnClearTemplateClick(sender);
        }
        private void btnClearTemplate_TouchUp(object sender, TouchEventArgs e)
        {
        }
        /// <summary>
        /// Clearing the template also hides Apply, so an emptied selection cannot be applied.
        /// </summary>
        private void btnClearTemplateClick(object sender)
        {
            txtTemplate.Text = "";
            btnApply.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// IDs of the first three rows in server order, set by BindDefineGrid and compared by
        /// CheckState.
        /// </summary>
        private int pos1;
        private int pos2;
        private int pos3;
        private void btn_Up_Click(object sender, RoutedEventArgs e)
        {
            btn_UPDown(sender, "up");
        }
        private void btn_Up_TouchUp(object sender, TouchEventArgs e)
        {
        }
        /// <summary>
        /// Finds the clicked row in StackDataTable by ID, then moves it one place up or down and
        /// recomputes the arrows. The row's first column must be its ID, which
        /// GetStackDefinitionaDataTable guarantees by declaring ID first.
        /// </summary>
        private void btn_UPDown(object sender, string dir)
        {
            DataRowView rowView = (DataRowView)(((Button)sender).GetVisualParent<DataGridRow>().DataContext);
            string id = rowView.Row.ItemArray[0].ToString().Trim();
            for (int i = 0; i <= (StackDataTable.Rows.Count - 1); i++)
            {
                if (StackDataTable.Rows[i]["ID"].ToString() == id)
                {
                    DataRow headerrow = StackDataTable.Rows[i];
                    // The values are copied into a new row, the old row is removed, and the copy
                    // is inserted. In [A,B,C], moving B up gives [B,A,C]; moving B down removes it
                    // first, so index 2 gives [A,C,B].
                    DataRow copyrow = StackDataTable.NewRow();
                    copyrow.ItemArray = headerrow.ItemArray;
                    StackDataTable.Rows.Remove(headerrow);
                    if (dir == "up")
                        StackDataTable.Rows.InsertAt(copyrow, i - 1);
                    else
                        StackDataTable.Rows.InsertAt(copyrow, i + 1);
                    break;
                }
            }
            // Recomputes the arrows and the submit state before rebinding the grid to
            // StackDataTable.
            StackDataTable = ReorderUpDownButton(StackDataTable);
            dgLocation.ItemsSource = StackDataTable.DefaultView;
        }
        /// <summary>
        /// Applies the same arrow rules as GetStackDefinitionaDataTable across every row, then
        /// enables stack submit only when the order differs from the fetched one.
        /// </summary>
        private DataTable ReorderUpDownButton(DataTable StackDataTable)
        {
            // Arrows are cleared first so that the middle-row rule can tell an unset value from
            // one hidden by the previous row's trailer.
            for (int i = 0; i <= (StackDataTable.Rows.Count - 1); i++)
            {
                StackDataTable.Rows[i]["ISUPVISIBLE"] = "";
                StackDataTable.Rows[i]["ISDOWNVISIBLE"] = "";
            }
            for (int i = 0; i < StackDataTable.Rows.Count; i++)
            {
                if (i == 0)
                {
                    StackDataTable.Rows[i]["ISUPVISIBLE"] = "Hidden";
                    StackDataTable.Rows[i]["ISDOWNVISIBLE"] = "Visible";
                }
                else if (i == StackDataTable.Rows.Count - 1)
                {
                    StackDataTable.Rows[i]["ISUPVISIBLE"] = "Visible";
                    StackDataTable.Rows[i]["ISDOWNVISIBLE"] = "Hidden";
                }
                else
                {
                    if (StackDataTable.Rows[i]["ISUPVISIBLE"].ToString() == "")
                    {
                        StackDataTable.Rows[i]["ISUPVISIBLE"] = "Visible";
                    }
                    if (StackDataTable.Rows[i]["ISDOWNVISIBLE"].ToString() == "")
                    {
                        StackDataTable.Rows[i]["ISDOWNVISIBLE"] = "Visible";
                    }
                }
                if (StackDataTable.Rows[i]["PROFILEDEFSUNIT"].ToString().Trim() != "")
                {
                    StackDataTable.Rows[i]["ISUPVISIBLE"] = "Hidden";
                    StackDataTable.Rows[i]["ISDOWNVISIBLE"] = "Hidden";
                    if (i + 1 < StackDataTable.Rows.Count)
                    {
                        StackDataTable.Rows[i + 1]["ISUPVISIBLE"] = "Hidden";
                    }
                }
            }
            // If the order matches the fetch, there is nothing to save and submit stays gray; any
            // difference enables it with the glass style.
            if (CheckState(StackDataTable))
            {
                btnStackSubmit.IsEnabled = false;
                Style btnSubmit = FindResource("GrayButton") as Style;
                btnStackSubmit.Style = btnSubmit;
            }
            else
            {
                btnStackSubmit.IsEnabled = true;
                Style btnSubmit = FindResource("MyGlassButton") as Style;
                btnStackSubmit.Style = btnSubmit;
            }
            return StackDataTable;
        }
        /// <summary>
        /// True when the first up to three row IDs still match pos1 to pos3; positions beyond the
        /// row count are not compared. For example, [11,12,13] moved to [12,11,13] fails the first
        /// test, so submit is enabled, and moving back restores true.
        /// </summary>
        bool CheckState(DataTable StackDataTable)
        {
            bool status = false;
            if (Convert.ToInt32(StackDataTable.Rows[0][0].ToString()) == pos1
                    && (StackDataTable.Rows.Count < 2 || Convert.ToInt32(StackDataTable.Rows[1][0].ToString()) == pos2)
                    && (StackDataTable.Rows.Count < 3 || Convert.ToInt32(StackDataTable.Rows[2][0].ToString()) == pos3))
            {
                status = true;
            }
            return status;
        }
        private void btn_Down_Click(object sender, RoutedEventArgs e)
        {
            btn_UPDown(sender, "down");
        }
        private void btn_Down_TouchUp(object sender, TouchEventArgs e)
        {
        }
        private void btnSelectTemplate_Click_1(object sender, RoutedEventArgs e)
        {
            SelectTemplate();
        }
        private void btnSelectTemplate_TouchUp(object sender, TouchEventArgs e)
        {
        }
        /// <summary>
        /// Navigates to the template popup page, which is given this page.
        /// </summary>
        private void SelectTemplate()
        {
            var pricePickerWindow = new frmSelectTemplatePopUp(this);
            if (NavigationService != null)
            {
                NavigationService.Navigate(pricePickerWindow);
            }
        }
        private void btnStackSubmit_Click(object sender, RoutedEventArgs e)
        {
            btnStackSubmitClick();
        }
        private void btnStackCancelClick()
        {
            if (NavigationService != null)
            {
                NavigationService.GoBack();
            }
        }
        /// <summary>
        /// Hour and minute presses share one counter, so the popup closes after any two presses,
        /// even two hour picks.
        /// </summary>
        private void button00_Click(object sender, RoutedEventArgs e)
        {
            Hours = ((Button)sender).Content.ToString();
            txtCutTime.Text = Hours + ":" + Minutes;
            counter++;
            if (counter == 2) Popup1.IsOpen = false;
        }
        private void Minbutton00_Click(object sender, RoutedEventArgs e)
        {
            Minutes = ((Button)sender).Content.ToString();
            txtCutTime.Text = Hours + ":" + Minutes;
            counter++;
            if (counter == 2) Popup1.IsOpen = false;
        }
        /// <summary>
        /// Focusing the box resets the press count and reopens the time picker.
        /// </summary>
        private void txtCutTime_GotFocus(object sender, RoutedEventArgs e)
        {
            counter = 0;
            Popup1.IsOpen = true;
        }
        #endregion
        /// <summary>
        /// Last picked hour and minute text. Initialize starts them at the current time, and both
        /// picker buttons rebuild txtCutTime from them.
        /// </summary>
        public string Hours { get; set; }
        public string Minutes { get; set; }

        /// <summary>
        /// Only runs while Load or Flip is checked. "template" loads the header for strRowID, and
        /// any other type copies a template from the unload trailer in textBox4. On success it
        /// fills the template fields, the cut time, today's date, the city type and the
        /// trailer-type selection.
        /// </summary>
        public void UpdateDefinitionPanel(string type)
        {
            try
            {
                if (rbtnLoad.IsChecked == true || rbtnFlip.IsChecked == true)
                {
                    string s = string.Empty;
                    long _profileID = 0;
                    if (type == "template")
                    {
                        try
                        {
                            // A strRowID that cannot be parsed ends the method silently, leaving
                            // the fields as they were.
                            _profileID = Convert.ToInt64(strRowID);
                        }
                        catch (Exception) { return; }
                        dtTemplateHeaderMM = doorPresenter.GetTemplateHeaderMM(ref s, _profileID);
                    }
                    else
                    {
                        dtTemplateHeaderMM = doorPresenter.GetCopyTemplateByTrailer(ref s, textBox4.Text);
                    }
                    // Rows are checked before status, so an empty table does nothing, while a
                    // table with rows and a status other than "N" goes to showError.
                    if (dtTemplateHeaderMM.Rows.Count > 0)
                    {
                        if (s == "N")
                        {
                            if (type == "template")
                            {
                                txtFlags.Text = dtTemplateHeaderMM.Rows[0]["flagDisplay"].ToString().Trim();
                            }
                            else
                            {
                                txtFlags.Text = dtTemplateHeaderMM.Rows[0]["flagsSummary"].ToString().Trim();
                            }
                            txtDisplay.Text = dtTemplateHeaderMM.Rows[0]["SHORTDESCRIPTION"].ToString().Trim();
                            // Reads ISAUTOCOPY from DtProfileDefinition row 0, so BindTemplateInfo
                            // must have loaded the definition first.
                            chkboxAutoCopyTemplate.IsChecked = ((DtProfileDefinition.Rows[0]["ISAUTOCOPY"].ToString() == "Y") ? true : false);
                            txtActivity1.Text = dtTemplateHeaderMM.Rows[0]["locationActivityShortDesc"].ToString().Trim();
                            txtLoadType.Text = dtTemplateHeaderMM.Rows[0]["loadTypeShortDesc"].ToString().Trim();
                            txtDestination.Text = dtTemplateHeaderMM.Rows[0]["destinationDspName"].ToString().Trim();
                            txtDisplay1.Text = dtTemplateHeaderMM.Rows[0]["SHORTDESCRIPTION"].ToString().Trim();
                            txtTemplate.Text = dtTemplateHeaderMM.Rows[0]["SHORTDESCRIPTION"].ToString().Trim();
                            txtCutTime.Text = dtTemplateHeaderMM.Rows[0]["CHARCUTTIME"].ToString().Trim();
                            dtpckrTime.Text = DateTime.Now.ToShortDateString();
                            // The city-type panel is only shown when LOADTYPECODE is "CITY".
                            if (dtTemplateHeaderMM.Rows[0]["LOADTYPECODE"].ToString().Trim() != "CITY")
                            {
                                stckPanelcityType.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                txtCityType.Text = dtTemplateHeaderMM.Rows[0]["LOCALMANIFESTTYPESHORTDESC"].ToString().Trim();
                                stckPanelcityType.Visibility = Visibility.Visible;
                            }
                            //to Highligh the Trailer Type in the Droplist
                            int index = 0;
                            // Matches column 3 of the trailer-type table against the template's
                            // trailer type. The last match wins, and no match selects index 0.
                            for (int i = 0; i < Container.DtTrailerTypesDrop.Rows.Count; i++)
                            {
                                if (Container.DtTrailerTypesDrop.Rows[i][3].ToString().Trim() == dtTemplateHeaderMM.Rows[0]["TRAILERTYPESHORTDESC"].ToString().Trim())
                                {
                                    index = i;
                                }
                            }
                            lstTrailerType.SelectedIndex = index;
                        }
                        else
                        {
                            showError(dtTemplateHeaderMM);
                        }
                    }
                }
            }
            catch (DataLayerCustomException ex)
            {
                DataLayerException(ex);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, appName, DisplayCancelButton: false, OkButton: false);
            }
            catch (Exception ex)
            {
                string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "btnProfileSubmitClick" + " Errormessage: " + ex.Message;
                MsgBox(errorlog, appName, DisplayCancelButton: false, OkButton: false);
            }
        }
        /// <summary>
        /// Shows a topmost, centered modal alert and returns its dialog result. OkButton relabels
        /// OK as "YES", and the "NO" cancel button is hidden unless DisplayCancelButton is set.
        /// </summary>
        public bool MsgBox(string DialogMsg, string title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            var App = new MobileSupervisor.View.frmAlertPopUp(DialogMsg,title);
            App.Topmost = true;
            App.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (OkButton)
            {
                App.BtnOKText = "YES";
            }
            App.BtnCancelText = "NO";
            if (!DisplayCancelButton)
            {
                App.DisplayCancel = Visibility.Hidden;
            }
            return (bool)App.ShowDialog();
        }
        private void btnSelectTrailerTemplateForm_TouchUp(object sender, TouchEventArgs e)
        {
        }
        private void btnSelectTrailerTemplateForm_Click(object sender, RoutedEventArgs e)
        {
            btnSelectTrailerTemplateFormClick(sender);
        }
        /// <summary>
        /// A wait window is shown while the picker page is built and hidden before navigating to
        /// it.
        /// </summary>
        private void btnSelectTrailerTemplateFormClick(object sender)
        {
            WaitWindow win = new WaitWindow();
            string action = (rbtnLoad.IsChecked == true) ? "load" : "unload";
            // show window
            win.Show();
            // Picker for the load trailer box, tagged "ph2"; SelectTrailerClick uses "ph1" for the
            // unload box.
            frmSelectTrailer selecttrailer = new frmSelectTrailer(this, "ph2", _DtCategories, action, txtTrailer.Text);
            win.Hide();
            if (NavigationService != null)
            {
                NavigationService.Navigate(selecttrailer);
            }
        }
        private void clearTrailerTemplateForm_TouchUp(object sender, TouchEventArgs e)
        {
        }
        private void clearTrailerTemplateForm_Click(object sender, RoutedEventArgs e)
        {
            clearTrailerTemplateFormClick(sender);
        }
        private void clearTrailerTemplateFormClick(object sender)
        {
            txtTrailer.Text = "";
        }
        private void btnStackSubmit_TouchUp(object sender, TouchEventArgs e)
        {
        }
        /// <summary>
        /// After confirmation, sends the current StackDataTable rows in display order as XML of ID
        /// and timestamp pairs. Their order becomes the new stack order for the location; only the
        /// rows of the shown page are sent.
        /// </summary>
        private void btnStackSubmitClick()
        {
            if (MsgBox("Press Submit to save stack positions?", appName, true, true) == true)
            {
                try
                {
                    string s = string.Empty;
                    // Shape with one row: "<StackPositions><StackPosition>
                    // <id>ID</id><updateTimestamp>TS</updateTimestamp></StackPosition></StackPositions>".
                    // The values are concatenated as they stand.
                    s = "<StackPositions>";
                    for (int i = 0; i <= (StackDataTable.Rows.Count - 1); i++)
                    {
                        s += "<StackPosition> <id>" + StackDataTable.Rows[i]["ID"].ToString() + "</id>";
                        s += "<updateTimestamp>" + StackDataTable.Rows[i]["CHARUPDATETIMESTAMP"].ToString() + "</updateTimestamp></StackPosition>";
                    }
                    s += "</StackPositions>";
                    string t = string.Empty;
                    DataTable dt = doorPresenter.UpdateProfileDefinistionStack(ref t, _locationID, s);
                    // On "N" the page goes back without refreshing the dock view. On "W" it
                    // refreshes and shows the help message; other statuses show the error.
                    if (t == "N")
                    {
                        if (NavigationService != null)
                        {
                            NavigationService.GoBack();
                        }
                    }
                    else if (t == "W")
                    {
                        if (NavigationService != null)
                        {
                            NavigationService.GoBack();
                        }
                        Container.ObjFrmDockView.refresh();
                        Container.ObjFrmDockView.lblsuccess.Content = dt.Rows[0]["HELPMESSAGE"].ToString().Trim();
                    }
                    else
                    {
                        showError(dt);
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    DataLayerException(ex);
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage, appName, DisplayCancelButton: false, OkButton: false);
                }
                catch (Exception ex)
                {
                    string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "ReopenTrailer" + " Errormessage: " + ex.Message;
                    MsgBox(errorlog, appName, DisplayCancelButton: false, OkButton: false);
                }
            }
        }
        private void btnStackCancel_Click(object sender, RoutedEventArgs e)
        {
            btnStackCancelClick();
        }
        private void btn_Status_Click(object sender, RoutedEventArgs e)
        {
            StatusChange(sender);
        }
        private void btn_Status_TouchDown(object sender, TouchEventArgs e)
        {
            StatusChange(sender);
        }
        /// <summary>
        /// Asks for confirmation, flips the button text and style locally, then sends a "T" status
        /// change for the row's ID. Declining returns before any server call.
        /// </summary>
        private void StatusChange(object sender)
        {
            lblsuccess.Content = "";
            Alertpanel pnlAlert1 = new Alertpanel();
            if ((string)((Button)sender).Content == "ACTIVE")
            {

                if (MsgBox("Press Ok to change Active to Pending", "Change Definition Status", true, true) == true)
                {
                    ((Button)sender).Style = (Style)FindResource("GrayButton");
                    ((Button)sender).Content = "PENDING";
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (MsgBox("Press Ok to change Pending to Active", "Change Definition Status", true, true) == true)
                {
                    ((Button)sender).Style = (Style)FindResource("YellowButton");
                    ((Button)sender).Content = "ACTIVE";
                }
                else
                {
                    return;
                }
            }
            string s = string.Empty;
            DataRowView rowView = (DataRowView)(((Button)sender).GetVisualParent<DataGridRow>().DataContext);
            string id = rowView.Row.ItemArray[0].ToString().Trim();
            // The row ID comes from the first column of the bound row, the same convention
            // btn_UPDown uses.
            DataTable d = doorPresenter.SetDefinitionStatus(ref s, id, "T");
            // On "N" the grid is rebound, so the button text comes back from the server's status;
            // "W" only shows the help message.
            if (s == "N")
            {
                BindDefineGrid("define");
            }
            else if (s == "W")
            {
                lblsuccess.Content = d.Rows[0]["HELPMESSAGE"].ToString().Trim();
            }
            else
            {
                showError(d);
            }
        }
        private void btnSubmitHold_TouchUp(object sender, TouchEventArgs e)
        {
        }
        private void btnSubmitHold_Click(object sender, RoutedEventArgs e)
        {
            SubmitHold();
        }
        /// <summary>
        /// Places the door on hold with the chosen reason. HoldReasonId is 0 until a reason radio
        /// button has been pressed.
        /// </summary>
        private void SubmitHold()
        {
            try
            {
                string s = string.Empty;
                DataTable dr = alertPresenter.OpenAlertForHoldLocation(ref s,_Door, "D", HoldReasonId);
                if (s == "N")
                {
                    if (NavigationService != null)
                    {
                        NavigationService.GoBack();
                    }
                    // refresh call for fixing issue - Not displaying Hold Reasons in the grid
                    Container.ObjFrmDockView.refresh();
                }
                else if (s == "W")
                {
                    if (NavigationService != null)
                    {
                        NavigationService.GoBack();
                    }
                    Container.ObjFrmDockView.refresh();
                    Container.ObjFrmDockView.lblsuccess.Content = dr.Rows[0]["HELPMESSAGE"].ToString().Trim();
                }
                else
                {
                    showError(dr);
                }
            }
            catch (DataLayerCustomException ex)
            {
                DataLayerException(ex);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, appName, DisplayCancelButton: false, OkButton: false);
            }
            catch (Exception ex)
            {
                string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "btnSubmitHold_TouchDown" + " Errormessage: " + ex.Message;
                MsgBox(errorlog, appName, DisplayCancelButton: false, OkButton: false);
            }
        }
        int HoldReasonId = 0;
        int TemplateScheduleId = 0;
        /// <summary>
        /// Reads the reason ID from the button name after its four-character "rbtn" prefix, so
        /// "rbtn17" gives 17. This depends on the naming done in BindAlertReasons.
        /// </summary>
        private void rbtnReasons_Checked(object sender, RoutedEventArgs e)
        {
            HoldReasonId = Convert.ToInt32(((RadioButton)sender).Name.Substring(4));
        }
        private void btnSubmitCancel_Click(object sender, RoutedEventArgs e)
        {
            goBack();
        }
        /// <summary>
        /// Fetches the hold reasons and adds one radio button per row to HoldingReasonPanel,
        /// labelled with DESCRIPTION and named "rbtn" plus the ID. Both Click and TouchUp store the
        /// ID through rbtnReasons_Checked.
        /// </summary>
        private void BindAlertReasons()
        {
            if (objLoginType != null)
            {
                string errorlog = string.Empty;
                try
                {
                    string s = string.Empty;
                    dtReasons = alertPresenter.GetAlertReasons(ref s, "HOLD-LOCN", "OPEN", "*");
                    if (dtReasons != null && s == "N")
                    {
                        for (int i = 0; i < dtReasons.Rows.Count; i++)
                        {
                            RadioButton rdoReason = new RadioButton();
                            rdoReason.Height = Convert.ToDouble("35");
                            rdoReason.Width = Convert.ToDouble("300");
                            rdoReason.Margin = new Thickness(5);
                            rdoReason.FontWeight = System.Windows.FontWeights.Bold;
                            rdoReason.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                            rdoReason.Content = dtReasons.Rows[i]["DESCRIPTION"].ToString();
                            rdoReason.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                            rdoReason.Name = "rbtn" + dtReasons.Rows[i]["ID"].ToString();
                            rdoReason.Style = (Style)FindResource("DockDoorHoldReasonStyle");
                            rdoReason.Click += rbtnReasons_Checked;
                            rdoReason.TouchUp += rbtnReasons_Checked;
                            HoldingReasonPanel.Children.Add(rdoReason);
                        }
                    }
                    else
                    {
                        showError(dtReasons);
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    DataLayerException(ex);
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage, appName, DisplayCancelButton: false, OkButton: false);
                }
                catch (Exception ex)
                {
                    errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "  BindReasonsData" + " Errormessage: " + ex.Message;
                    MsgBox(errorlog, appName, DisplayCancelButton: false, OkButton: false);
                }
            }
        }
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            TransferDoorDefinition();
        }
        /// <summary>
        /// Transfers the door's definition to the door typed in txtTransferTo, with "N" as the last
        /// argument.
        /// </summary>
        private void TransferDoorDefinition()
        {
            try
            {
                string s = string.Empty;
                DataTable dr = doorPresenter.TransferDoorDefinition(ref s, _Door, txtTransferTo.Text, "N");
                if (s == "N")
                {
                    if (NavigationService != null)
                    {
                        NavigationService.GoBack();
                    }
                    Container.ObjFrmDockView.refresh();
                }
                else if (s == "W")
                {
                    if (NavigationService != null)
                    {
                        NavigationService.GoBack();
                    }
                    Container.ObjFrmDockView.refresh();
                    Container.ObjFrmDockView.lblsuccess.Content = dr.Rows[0]["HELPMESSAGE"].ToString().Trim();
                }
                else
                {
                    showError(dr);
                }

            }
            catch (DataLayerCustomException ex)
            {
                DataLayerException(ex);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, appName, DisplayCancelButton: false, OkButton: false);
            }
            catch (Exception ex)
            {
                string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "TransferDoorDefinition" + " Errormessage: " + ex.Message;
                MsgBox(errorlog, appName, DisplayCancelButton: false, OkButton: false);
            }
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            goBack();
        }
        private void btnReopenNo_Click(object sender, RoutedEventArgs e)
        {
            goBack();
        }
        private void btnReopenYes_Click(object sender, RoutedEventArgs e)
        {
            ReopenTrailer();
        }
        /// <summary>
        /// Sets the door's location back to pending, with the override checkbox sent as Y or N.
        /// </summary>
        private void ReopenTrailer()
        {
            try
            {
                string s = string.Empty;
                DataTable dr = locationPresenter.SetPendingLocationStatus(ref s, _Door, (chkboxOverride.IsChecked == true) ? "Y" : "N");
                if (s == "N")
                {
                    if (NavigationService != null)
                    {
                        NavigationService.GoBack();
                    }
                    Container.ObjFrmDockView.refresh();
                }
                else if (s == "W")
                {
                    if (NavigationService != null)
                    {
                        NavigationService.GoBack();
                    }
                    Container.ObjFrmDockView.refresh();
                    Container.ObjFrmDockView.lblsuccess.Content = dr.Rows[0]["HELPMESSAGE"].ToString().Trim();
                }
                else
                {
                    showError(dr);
                }
            }
            catch (DataLayerCustomException ex)
            {
                DataLayerException(ex);
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, appName, DisplayCancelButton: false, OkButton: false);
            }
            catch (Exception ex)
            {
                string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "ReopenTrailer" + " Errormessage: " + ex.Message;
                MsgBox(errorlog, appName, DisplayCancelButton: false, OkButton: false);
            }
        }
        private void lstTrailerType_TouchUp(object sender, TouchEventArgs e)
        {
        }
        private void lstTrailerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lstTrailerTypeSelectionChanged(sender);
        }
        private void lstTrailerTypeSelectionChanged(object sender)
        {

        }
        /// <summary>
        /// Shows the template form, binds the trailer types for load or flip, and for flips hides
        /// the clear-trailer button. For LoadForm it reapplies the layout without asking the
        /// server, because the format name is given.
        /// </summary>
        public void Apply()
        {
            stckPanelTemplateForm.Visibility = Visibility.Visible;
            if (rbtnLoad.IsChecked == true || rbtnFlip.IsChecked == true)
            {
                lstTrailerType.ItemsSource = Container.DtTrailerTypesDrop.DefaultView;
                if (rbtnFlip.IsChecked == true)
                {
                    clearTrailerTemplateForm.Visibility = Visibility.Hidden;
                }
            }
            if (FormatDefinition == "LoadForm")
            {
                BindFormatDefinition("", "LoadForm");
            }
        }
        /// <summary>
        /// An empty trailer disables and clears bring-back (and, for flips, open-trailer) and hides
        /// the clear button; a non-empty one reverses all three. It also fires when code sets the
        /// text, as BindTemplateInfo does.
        /// </summary>
        private void txtTrailer_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtTrailer.Text.Trim() == "")
            {
                chkboxBringTrailerBackToDock.IsEnabled = false;
                chkboxBringTrailerBackToDock.IsChecked = false;
                if (rbtnFlip.IsChecked == true)
                {
                    chkboxOpenTrailer.IsChecked = false;
                }
                clearTrailerTemplateForm.Visibility = Visibility.Hidden;
            }
            else
            {
                chkboxBringTrailerBackToDock.IsEnabled = true;
                chkboxBringTrailerBackToDock.IsChecked = true;
                if (rbtnFlip.IsChecked == true)
                {
                    chkboxOpenTrailer.IsChecked = true;
                }
                clearTrailerTemplateForm.Visibility = Visibility.Visible;
            }

        }
        /// <summary>
        /// Same rule for the unload trailer box. With Load checked, it also shows btnApply2 only
        /// while a trailer is entered.
        /// </summary>
        private void textBox4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (textBox4.Text.Trim() == "")
            {
                chkboxBringTrailerBackToDock.IsEnabled = false;
                chkboxBringTrailerBackToDock.IsChecked = false;
                clearTrailer.Visibility = Visibility.Hidden;
                if (rbtnLoad.IsChecked == true)
                {
                    btnApply2.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                chkboxBringTrailerBackToDock.IsEnabled = true;
                chkboxBringTrailerBackToDock.IsChecked = true;
                clearTrailer.Visibility = Visibility.Visible;
                if (rbtnLoad.IsChecked == true)
                {
                    btnApply2.Visibility = Visibility.Visible;
                }
            }
        }

        private void btnApply_TouchUp(object sender, TouchEventArgs e)
        {
        }
        /// <summary>
        /// In template mode, reloads the template fields from strRowID before Apply and enables
        /// submit. The template text is cleared afterwards, even though UpdateDefinitionPanel has
        /// just filled it.
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            if (rbtnTemplate.IsChecked == true)
            {
                UpdateDefinitionPanel("template");
            }
            Apply();
            Style btnCanelProfile = FindResource("MyGlassButton") as Style;
            btnProfileSubmit.Style = btnCanelProfile;
            btnProfileSubmit.IsEnabled = true;
            txtTemplate.Text = "";
        }
        private void btnClearTemplate_Click_1(object sender, RoutedEventArgs e)
        {
            btnClearTemplateClick(sender);
        }

        #region for Open
        /// <summary>
        /// Sends the open activity for the trailer with manifest transaction ID 0 and an empty
        /// question-answer XML. A null result with status "N" navigates to frmFrame.xaml, and any
        /// other result shows a message chosen by its CODE.
        /// </summary>
        private void OpenLoadTrailer(string ActionCode,
            string _LocationUpdatedTimestamp,
            int ManifestID, Int32 ManifestTransationID, Int64 _locationid)
        {
            DataTable dtResult = null;
            string s = "";
            int respManifestID = 0;
            try
            {
                // The wait cursor is disposed when the call returns, before the result is
                // examined.
                using (var wait = new WaitCursor())
                {
                    string manifestTransactionID_DSPID = string.Empty;
                    string unitTransationComments = "<?xml version=\"1.0\"?><QuestionAnswer />";
                    dtResult = surveyPresenter.ChangeTrailerActivity(
                        ref s,
                        ActionCode,
                        _locationid,
                        "NONE",
                        "OSC-NONE",
                        ManifestID,
                        _LocationUpdatedTimestamp,
                        unitTransationComments,
                        ManifestTransationID,
                        "N",
                        "N",
                        ref respManifestID,
                        ref manifestTransactionID_DSPID,"N","N","N","N");
                }


                if (dtResult == null && s == "N")
                {
                   NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                }
                else
                {
                    string strErrorCode = dtResult.Rows[0]["CODE"].ToString();
                    if (strErrorCode == "FMA0003" || strErrorCode == "FMA0008" || strErrorCode == "FMA0004" || strErrorCode == "FMA0026" || strErrorCode == "FMA0027" || strErrorCode == "FMA0052" || strErrorCode == "FMA0053" || strErrorCode == "FMA0054"
                        || strErrorCode == "FMA9997" || strErrorCode == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription(strErrorCode).ToString(), appName, DisplayCancelButton: false, OkButton: false);
                    }
                    else if (strErrorCode == "FMA0002")
                    {
                        MsgBox("Cannot Open. Status of Door has Changed after starting your Open.", appName, DisplayCancelButton: false, OkButton: false);
                    }
                    else if (strErrorCode == "FMA0177")
                    {
                        MsgBox("Cannot Open Trailer in PUD Status. Please send to yard", appName, DisplayCancelButton: false, OkButton: false);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtResult.Rows[0]["HELPMESSAGE"].ToString(), appName, DisplayCancelButton: false, OkButton: false);
                    }
                }
            }
            catch (DataLayerCustomException ex)
            {
                DataLayerException(ex);

            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage.ToString(), appName, DisplayCancelButton: false, OkButton: false);

            }
            catch (Exception ex)
            {
                s = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "Open Load Trailer" + " Errormessage: " + ex.Message;
                MsgBox(s, appName, DisplayCancelButton: false, OkButton: false);

            }
        }
        /// <summary>
        /// Fetches the first 1000 locations of the facility, sorted by location number ascending,
        /// for type "D" and the given activity code. On failure it shows a message and returns
        /// null.
        /// </summary>
        private DataTable GetFacilityLocations(string activityStatusCode)
        {
            DataTable dtFacilityLocations = null;
            string s = "";
            int totalcount = 0;
            try
            {
                dtFacilityLocations = locationPresenter.getFacilityLocationsForActivity(ref s,
                                1, 1000, "LOCATIONNUMBER", "ASC", ref totalcount, Convert.ToInt32(objLoginType.FacilityID), "D", activityStatusCode);

                if ((dtFacilityLocations != null) && (s == "N"))
                {
                    return dtFacilityLocations;
                }
                else
                {
                    // Listed codes show their ErrorCodes description; any other code shows the
                    // FMA9999 description followed by the help message.
                    string strErrorCode = dtFacilityLocations.Rows[0]["CODE"].ToString();
                    if (strErrorCode == "FMA0003" || strErrorCode == "FMA9997" || strErrorCode == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription(strErrorCode), appName, DisplayCancelButton: false, OkButton: false);
                    }
                    else
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999") + " " + dtFacilityLocations.Rows[0]["HELPMESSAGE"], appName, DisplayCancelButton: false, OkButton: false);
                    }
                    dtFacilityLocations = null;
                }
            }
            catch (DataLayerCustomException ex)
            {
                DataLayerException(ex);

            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage, appName, DisplayCancelButton: false, OkButton: false);

            }
            catch (Exception ex)
            {
                string errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "GetFacilityLocations" + " Errormessage: " + ex.Message;
                MsgBox(errorlog, appName, DisplayCancelButton: false, OkButton: false);

            }
            return dtFacilityLocations;
        }
        private DataTable BindLocationData()
        {

            if (objLoginType != null)
            {
                string errorlog = string.Empty;
                try
                {
                    string s = string.Empty;
                    string strAtdoorTimestamp = string.Empty;
                    int intIndexOf = _locationID.Trim().IndexOf(".");
                    if (intIndexOf != -1)
                        _locationID.Trim().Remove(intIndexOf, 2);
                    else
                        _locationID.Trim();
                    // Fetches the door's location summary for the facility. The at-door timestamp
                    // comes back by reference and is not used afterwards.
                    DataTable dt = locationPresenter.getLocationSummary(ref s,
                        Convert.ToInt32(objLoginType.FacilityID), "D",
                        _Door, ref strAtdoorTimestamp);
                    // Returns the table on "N". Other statuses show a message chosen by CODE and
                    // return null.
                    if ((dt != null) && (s == "N"))
                    {
                        return dt;
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0035")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0035").ToString(), "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString()
                            , "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                    }
                    return null;
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException",
                            DisplayCancelButton: false, OkButton: false);
                    }
                    else
                    {
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                    }
                    return null;
                }
                catch (ServiceLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                    return null;
                }
                catch (Exception ex)
                {
                    errorlog = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "BindReasonsData" + " Errormessage: " + ex.Message;
                    MsgBox(errorlog, "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up the manifest at the door with type "D". Any status other than "N" shows a
        /// message and returns null, which callers treat as manifest 0.
        /// </summary>
        private DataTable DisplayManifestHeader()
        {
            string s = string.Empty;
            try
            {
                s = string.Empty;
                DataTable dt = manifestPresenter.searchManifest(ref s, _Door, "D");
                if (s == "N")
                {
                    return dt;
                }
                else
                {
                    string strErrorCode = dt.Rows[0]["CODE"].ToString();
                    if (strErrorCode == "FMA0003" || strErrorCode == "FMA9999" || strErrorCode == "FMA9997" || strErrorCode == "FMA0004" || strErrorCode == "FMA0007")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription(strErrorCode).ToString(), "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                    }
                    else
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString() + " " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                    }
                    return null;
                }
            }
            catch (DataLayerCustomException ex)
            {
                DataLayerException(ex);
                return null;
            }
            catch (ServiceLayerCustomException ex)
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                return null;
            }
            catch (Exception ex)
            {
                s = "ViewName: " + "MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " MethodName:" + "DisplayManifestHeader" + " Errormessage: " + ex.Message;
                MsgBox(s, "MobileSupervisor", DisplayCancelButton: false, OkButton: false);
                return null;
            }
        }
        #endregion
        /// <summary>
        /// For unloads, once the page has loaded, the template-form clear button is hidden, and
        /// submit is grayed if a load trailer text was filled in during Initialize.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (rbtnUnload.IsChecked == true)
            {
                clearTrailerTemplateForm.Visibility = Visibility.Hidden;
                if (txtTrailer.Text != "")
                {
                    btnProfileSubmit.IsEnabled = false;
                    Style btnCanelProfile = FindResource("GrayButton") as Style;
                    btnProfileSubmit.Style = btnCanelProfile;
                }
            }
        }
    }
}
