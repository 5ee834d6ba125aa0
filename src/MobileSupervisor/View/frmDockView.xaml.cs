/*
 * Shows dock locations in one of two paged, server-sorted grids: per-door rows in dgLocation, or
 * rows with up to three stacked profile definitions in dgLocationWithProfile, chosen by rbtnDock
 * and rbtnProfile. Filter handlers write the str* fields, reset paging and call BindLocationData,
 * which fetches one page through LocationPresenter, trims its strings and reshapes it before
 * binding. Row buttons copy the clicked row into the Param* fields, which feed the door-options
 * context menu, MenuItem_Click and navigation to detail pages. Trailer moves go through the
 * presenters and then rebind, and moves to the yard also post trailer details as JSON.
 * codeTriggered mutes the filter handlers while InitializeControls resets the combo boxes.
 */
using ZaltatecIT.ExceptionHelper;

using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.CommonShared;
using MobileSupervisor.View.Controls;


using System.Windows;
using System.Windows.Media;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Timers;
using System.Windows.Input;
using System.Windows.Navigation;
using System;
using MobileSupervisor.View.Utility;
using System.Runtime.CompilerServices;

namespace MobileSupervisor.View
{
    public partial class frmDockView : Page, ISurveyview, IManifestView, ILocationview, IDoorview
    {
        /// <summary>
        /// Server-side sort state: currentSortColumn supplies SortMemberPath to the presenter,
        /// currentSortDirection becomes ASC or DESC, and lastSortDirection is what DataGrid_Sorting
        /// flips on each header click. Both directions start at Ascending, the enum default.
        /// </summary>
        private DataGridColumn currentSortColumn;
        private ListSortDirection currentSortDirection;
        private ListSortDirection lastSortDirection;

        /// <summary>
        /// Each presenter is built with this page as its view, which is why the page implements the
        /// four view interfaces; they are set once in the constructor.
        /// </summary>
        private readonly LocationPresenter locationPresenter;
        private readonly SurveyPresenter surveryPresenter;
        private readonly ManifestPresenter manifestPresenter;
        private readonly DoorPresenter doorPresenter;
        /// <summary>
        /// Closes the open tooltip 3000 ms after it is shown; InitializeControls replaces it with a
        /// new instance each time it runs.
        /// </summary>
        private System.Timers.Timer Timer { get; set; }
        private ToolTip toolTip { get; set; }

        /// <summary>
        /// Lazily creates an empty LoginType when nothing has been assigned, so reads through this
        /// property do not return null; its FacilityID is sent with each location query.
        /// </summary>
        public LoginType objLoginType
        {
            get
            {
                return this._logintype ?? (this._logintype = new LoginType());
            }
            set
            {
                this._logintype = value;
            }
        }

        /// <summary>
        /// 1-based page number used by the page-size arithmetic; startIndex is the matching 0-based
        /// row offset, e.g. PageIndex 3 with PageSize 8 pairs with startIndex 16.
        /// </summary>
        private int PageIndex { get; set; }
        /// <summary>
        /// Current filters passed to each BindLocationData call. "*" means no filter for door,
        /// alert, held, door status and activity status; strDefinition and strTrailer use an empty
        /// string instead.
        /// </summary>
        private string strDoor { get; set; }
        private string strDefinition { get; set; }
        private string strTrailer { get; set; }
        private string strAlert { get; set; }
        private string strHeld { get; set; }
        private string strType { get; set; }
        private string strDoorStatus { get; set; }
        /// <summary>
        /// Numeric activity code chosen by lstActivity; 0 is the value used when nothing is picked.
        /// </summary>
        private Int32 strActivity { get; set; }
        private string strActivityStatus { get; set; }
        /// <summary>
        /// Record count for the current query; both page-table builders copy it from
        /// locationrecCount, and the paging buttons and SetPagination read it.
        /// </summary>
        private Int32 TotalRecords { get; set; }
        /// <summary>
        /// Rows per page; sent as the page length to the presenter and used in all offset
        /// arithmetic.
        /// </summary>
        private Int32 PageSize = 8;
        private Int32 startIndex { get; set; }
        /// <summary>
        /// Raw page returned by getLocations in dock mode; GetLocationDataTable edits it in place
        /// and copies its rows into the bound table.
        /// </summary>
        private DataTable dtLocation { get; set; }
        private DataTable dtCategories { get; set; }
        /// <summary>
        /// Raw page returned by getLocationsWithProfileDefinitions in profile mode, edited in place
        /// by getLocationDatawithProfileDefinitionsTable.
        /// </summary>
        private DataTable dtLocationwithProfileDefinitions { get; set; }
        /// <summary>
        /// Total count reported by the last successful query; BindLocationData must store it before
        /// building the page table, which reads it.
        /// </summary>
        private Int32 locationrecCount { get; set; }
        /// <summary>
        /// Resets paging and each filter to its default, puts the six filter combos back on their
        /// first item, and builds a fresh tooltip timer.
        /// </summary>
        private void InitializeControls()
        {
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            strDoor = "*";
            strDefinition = "";
            strTrailer = "";
            strAlert = "*";

            strHeld = "*";
            strDoorStatus = "*";
            strType = "D";
            strActivity = 0;
            strActivityStatus = "*";
            // codeTriggered stays true while SelectedIndex is reset so each SelectionChanged
            // handler returns early instead of running a query per combo; it is cleared once all
            // six combos are set.
            codeTriggered = true;
            lstStatus.SelectedIndex = 0;
            lstActivity.SelectedIndex = 0;
            lstType.SelectedIndex = 0;
            txtAlert.SelectedIndex = 0;
            txtHeld.SelectedIndex = 0;
            lstActStatus.SelectedIndex = 0;

            codeTriggered = false;
            // A new timer and Elapsed subscription are made on each call; the previous instance is
            // replaced by the property assignment.
            Timer = new System.Timers.Timer();
            Timer.Interval = 3000;
            Timer.Elapsed += new ElapsedEventHandler(this.OnTimerElapsed);
        }
        /// <summary>
        /// Working lists for survey check items; GetCheckedSelectedItem moves the temp entries into
        /// FinalSurveyCheckItems.
        /// </summary>
        private readonly List<SurveyCheckItem> _tempFinalSurveyCheckItems = new List<SurveyCheckItem>();
        private readonly List<SurveyCheckItem> FinalSurveyCheckItems = new List<SurveyCheckItem>();

        /// <summary>
        /// Wires the header and footer buttons, creates the presenters, loads the session's
        /// LoginType, sets default filters, selects dock mode, reads the retry count and publishes
        /// this instance.
        /// </summary>
        public frmDockView()
        {
            this.InitializeComponent();
            footerUnload.ButtonMouseup += new Controls.FooterMenu.MouseUpdelegate(footerUnload_ButtonMouseup);
            hedearOpenUnloadPnl.OnButtonClick += new Controls.WindowHeaderPanel.ClickOnButton(hedearOpenUnloadPnl_OnButtonClick);

            locationPresenter = new LocationPresenter(this);
            manifestPresenter = new ManifestPresenter(this);
            doorPresenter = new DoorPresenter(this);
            surveryPresenter = new SurveyPresenter(this);
            // If the application has no objLoginType property the cast yields null, and the
            // objLoginType getter later substitutes an empty LoginType.
            this.objLoginType = (LoginType)System.Windows.Application.Current.Properties["objLoginType"];
            InitializeControls();
            // Selects dock mode; BindLocationData also treats an unchecked rbtnProfile as dock
            // mode.
            rbtnDock.IsChecked = true;
            // Runs after InitializeControls, so YM_Retry is 0 until this returns; only the trailer
            // menu actions read it.
            YM_Retry = GetRuleCodeValue();
            // Publishes this instance through CommonShared.Container.ObjFrmDockView; each
            // construction overwrites the stored value.
            CommonShared.Container.ObjFrmDockView = this;
        }

        /// <summary>
        /// Asks the survey presenter for rule YM-RTV-RTY and turns it into the retry count used by
        /// getTrailerInfo. When isYm comes back "Y" the count is 0; otherwise ruleCode must be
        /// numeric, e.g. "3" gives 3, since Convert.ToInt32 throws on an empty or non-numeric
        /// string and the constructor does not catch it.
        /// </summary>
        private int GetRuleCodeValue()
        {
            string isYm = string.Empty;
            string returnStatus = string.Empty;
            string ruleCode = string.Empty;
            surveryPresenter.GetRuleCode(this.objLoginType, ref isYm, "YM-RTV-RTY", ref ruleCode, ref returnStatus);
            if (isYm == "Y")
                return 0;
            else
                return Convert.ToInt32(ruleCode);

        }

        /// <summary>
        /// Header back arrow: returns to the previous journal entry, and does nothing when there is
        /// none.
        /// </summary>
        void hedearOpenUnloadPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Footer button: navigates to Role.xaml by relative URI.
        /// </summary>
        private void footerUnload_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
            NavigationService.Navigate(new Uri("Role.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Survey question data; GetQuestions fills dtQuestions before mapping it.
        /// </summary>
        public DataTable dtQuestions { get; set; }
        public DataTable dtSurveyControls { get; set; }

        private DataTable GetQuestionsDataTable()
        {
            DataTable response = null;
            try
            {
                if (response.Rows[0]["CODE"].ToString() == "FMA0003")
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor", false);
                else if (response.Rows[0]["CODE"].ToString() == "FMA9997")
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9997"), "MobileSupervisor", false);
                else if (response.Rows[0]["CODE"].ToString() == "FMA9999")
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor", false);
                else if (response.Rows[0]["CODE"].ToString() == "FMA0007")
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0007"), "MobileSupervisor", false);
                else
                    MsgBox("Unknown Error. Please contact Help Desk if error continues. " + response.Rows[0]["CODE"], "MobileSupervisor", false);
            }
            catch (DataLayerCustomException exDbException)
            {
                if (exDbException.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException", false);
                else
                    MsgBox(exDbException.Errormessage, "MobileSupervisor", false);
            }
            catch (ServiceLayerCustomException exDbException)
            {
                MsgBox(exDbException.Errormessage, "MobileSupervisor", false);
            }
            catch (Exception ex)
            {
                String strMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetQuestionsDataTable Errormessage: " + ex.Message;
                MsgBox(strMessage, "MobileSupervisor", false);
            }
            return response;
        }
        /// <summary>
        /// Maps each question row into a SurveyActionQuestions from the long id, long description,
        /// question type code, category code, long code and IsRequired columns. On any exception it
        /// shows the message and returns whatever _SurveyQuestions held before, which is null until
        /// a call succeeds.
        /// </summary>
        public List<SurveyActionQuestions> GetQuestions()
        {
            try
            {
                dtQuestions = GetQuestionsDataTable();
                _SurveyQuestions = dtQuestions.AsEnumerable().Select(row => new SurveyActionQuestions
                {
                    QuestionId = row.Field<long>("SURVEYQUESTIONID"),
                    Question = row.Field<string>("SURVEYQUESTIONLONGDESC"),
                    ControlType = row.Field<string>("SURVEYQUESTIONTYPECODE"),
                    CategoryType = row.Field<string>("SURVEYCATEGORYCODE"),
                    QuestionCode = row.Field<string>("SURVEYQUESTIONLONGCODE"),
                    IsRequired = row.Field<string>("IsRequired")
                }).ToList();
            }
            catch (Exception ex)
            {
                String strMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetQuestions Errormessage: " + ex.Message;
                MsgBox(strMessage, "MobileSupervisor", false);
            }
            return _SurveyQuestions;
        }

        /// <summary>
        /// Appends each temp item to FinalSurveyCheckItems and returns that same list instance, not
        /// a copy; a second call appends the temp items again.
        /// </summary>
        public List<SurveyCheckItem> GetCheckedSelectedItem()
        {
            var ttFinallist = new List<SurveyCheckItem>();
            FinalSurveyCheckItems.ForEach(p =>
            {
                ttFinallist.Add(p);
            });

            foreach (var item in _tempFinalSurveyCheckItems)
            {
                FinalSurveyCheckItems.Add(item);
            }
            return FinalSurveyCheckItems;
        }

        /// <summary>
        /// Previous page: steps PageIndex back and moves the offset back one page, clamping at 0.
        /// With PageSize 8, startIndex 16 becomes 8, and 8 becomes 0 because 8 is not greater than
        /// PageSize.
        /// </summary>
        private void btnPrevManifest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PageIndex = PageIndex - 1;
                if (startIndex > PageSize)
                    startIndex = startIndex - PageSize;
                else
                    startIndex = 0;

                // Rebinds with the stored filters; BindLocationData sends startIndex + 1 as the
                // 1-based first row.
                BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
            }
            catch (DataLayerCustomException exDbException)
            {
                MsgBox(exDbException.Errormessage, "MobileSupervisor", false);
            }
            catch (ServiceLayerCustomException exDbException)
            {
                MsgBox(exDbException.Errormessage, "MobileSupervisor", false);
            }
            catch (Exception ex)
            {
                String strMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrevManifest_Click Errormessage: " + ex.Message;
                MsgBox(strMessage, "MobileSupervisor", false);
            }
        }

        /// <summary>
        /// Next page: advances PageIndex and moves the offset forward while another page exists,
        /// otherwise snaps to the start of the last page.
        /// </summary>
        private void btnNextManifest_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                PageIndex = PageIndex + 1;

                // With 20 records and PageSize 8, startIndex goes from 0 to 8 (8 < 20), then to 16
                // (16 < 20); at 16, 24 is not below 20, so it becomes (20 / 8) * 8 = 16 by integer
                // division.
                if (startIndex + PageSize < TotalRecords)
                    startIndex = startIndex + PageSize;
                else
                    startIndex = (TotalRecords / PageSize) * PageSize;

                BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);

            }
            catch (DataLayerCustomException exDbException)
            {
                MsgBox(exDbException.Errormessage, "MobileSupervisor", false);
            }
            catch (ServiceLayerCustomException exDbException)
            {
                MsgBox(exDbException.Errormessage, "MobileSupervisor", false);
            }
            catch (Exception ex)
            {
                String strMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNextManifest_Click Errormessage: " + ex.Message;
                MsgBox(strMessage, "MobileSupervisor", false);
            }
        }
        /// <summary>
        /// Builds the bound table for profile mode: door-level columns plus, for stack positions 0
        /// to 2, display, unit, cut time, definition action, status, id and a UNIT_n_VISIBLE flag.
        /// It edits the first recCount rows of dtLocationwithProfileDefinitions in place, then
        /// copies each into the new table.
        /// </summary>
        private DataTable getLocationDatawithProfileDefinitionsTable()
        {
            var dtResponse = new DataTable();

            // ImportRow matches columns by name, so only columns declared here reach the grid;
            // source columns not listed are dropped, and listed ones the source lacks stay empty.
            dtResponse.Columns.Add("LOCATIONID");
            dtResponse.Columns.Add("LOCATIONNUMBER");
            dtResponse.Columns.Add("LOCATIONACTIVITYCODE");
            dtResponse.Columns.Add("LOCATIONDISPLAY");
            dtResponse.Columns.Add("LOCACTIVITYSHORTDESC");
            dtResponse.Columns.Add("ACTIVITYSTATUSCODE");
            dtResponse.Columns.Add("ACTSTATUSSHORTDESC");
            dtResponse.Columns.Add("UNITID");
            dtResponse.Columns.Add("DOORSTATUS");

            // Stack Position 0
            dtResponse.Columns.Add("STACKPOSITION_0");
            dtResponse.Columns.Add("USEDISPLAY_0");
            dtResponse.Columns.Add("UNIT_0");
            dtResponse.Columns.Add("CUTTIME_0");
            dtResponse.Columns.Add("CUTTIME_0CHAR");
            dtResponse.Columns.Add("DEFINITIONACTION_0");
            dtResponse.Columns.Add("DEFINITIONSTATUS_0");
            dtResponse.Columns.Add("DEFINITIONID_0");
            dtResponse.Columns.Add("UNIT_0_VISIBLE");

            // Stack Position 1
            dtResponse.Columns.Add("STACKPOSITION_1");
            dtResponse.Columns.Add("USEDISPLAY_1");
            dtResponse.Columns.Add("UNIT_1");
            dtResponse.Columns.Add("CUTTIME_1");
            dtResponse.Columns.Add("CUTTIME_1CHAR");
            dtResponse.Columns.Add("DEFINITIONACTION_1");
            dtResponse.Columns.Add("DEFINITIONSTATUS_1");
            dtResponse.Columns.Add("DEFINITIONID_1");
            dtResponse.Columns.Add("UNIT_1_VISIBLE");

            // Stack Position 2
            dtResponse.Columns.Add("STACKPOSITION_2");
            dtResponse.Columns.Add("USEDISPLAY_2");
            dtResponse.Columns.Add("UNIT_2");
            dtResponse.Columns.Add("CUTTIME_2");
            dtResponse.Columns.Add("CUTTIME_2CHAR");
            dtResponse.Columns.Add("DEFINITIONACTION_2");
            dtResponse.Columns.Add("DEFINITIONSTATUS_2");
            dtResponse.Columns.Add("DEFINITIONID_2");
            dtResponse.Columns.Add("UNIT_2_VISIBLE");
            // The flag columns go on the fetched table so values can be set on its rows before
            // import; this relies on each bind fetching a fresh table, since adding the same
            // column name twice throws DuplicateNameException.
            dtLocationwithProfileDefinitions.Columns.Add("UNIT_0_VISIBLE");
            dtLocationwithProfileDefinitions.Columns.Add("UNIT_1_VISIBLE");
            dtLocationwithProfileDefinitions.Columns.Add("UNIT_2_VISIBLE");
            // TotalRecords comes from the count BindLocationData stored just before this call.
            TotalRecords = locationrecCount;
            Int32 recCount = 0;
            // Maximum characters kept in each USEDISPLAY_n and UNIT_n cell; a 20-character unit
            // becomes its first 15 characters.
            const Int32 TrailerLenthValue = 15;
            // Rows to copy: a full page while more records follow, otherwise the remainder. With
            // 20 records on page 3 (startIndex 16), 24 is not below 20, so 20 - (3 - 1) * 8 = 4
            // rows. The fetched table is read from index 0, matching a fetch of just this page.
            if (startIndex + PageSize < TotalRecords)
            {
                recCount = PageSize;
            }
            else
            {
                recCount = TotalRecords - ((PageIndex - 1) * PageSize);
            }
            // For each row, UNIT_n_VISIBLE becomes "Visible" when UNIT_n holds text and "Hidden"
            // when it is empty, then the door label and long texts are shortened.
            for (int i = 0; i < recCount; i++)
            {
                // Code for Unit Visibility

                if (dtLocationwithProfileDefinitions.Rows[i]["UNIT_0"].ToString() != string.Empty)
                {
                    dtLocationwithProfileDefinitions.Rows[i]["UNIT_0_VISIBLE"] = "Visible";
                }
                else
                {
                    dtLocationwithProfileDefinitions.Rows[i]["UNIT_0_VISIBLE"] = "Hidden";
                }


                if (dtLocationwithProfileDefinitions.Rows[i]["UNIT_1"].ToString() != string.Empty)
                {
                    dtLocationwithProfileDefinitions.Rows[i]["UNIT_1_VISIBLE"] = "Visible";
                }
                else
                {
                    dtLocationwithProfileDefinitions.Rows[i]["UNIT_1_VISIBLE"] = "Hidden";
                }


                if (dtLocationwithProfileDefinitions.Rows[i]["UNIT_2"].ToString() != string.Empty)
                {
                    dtLocationwithProfileDefinitions.Rows[i]["UNIT_2_VISIBLE"] = "Visible";
                }
                else
                {
                    dtLocationwithProfileDefinitions.Rows[i]["UNIT_2_VISIBLE"] = "Hidden";
                }

                // Code for Door Number Display
                if (dtLocationwithProfileDefinitions.Rows[i]["LOCATIONDISPLAY"] != null)
                {
                    // Keeps only the text before the first '-', e.g. "012-TLR" becomes "012". A
                    // value with no '-' makes IndexOf return -1 and Substring throw, which
                    // BindLocationData's catch turns into a message.
                    string strLocation = dtLocationwithProfileDefinitions.Rows[i]["LOCATIONDISPLAY"].ToString().Substring(0, dtLocationwithProfileDefinitions.Rows[i]["LOCATIONDISPLAY"].ToString().IndexOf('-'));
                    dtLocationwithProfileDefinitions.Rows[i]["LOCATIONDISPLAY"] = strLocation;
                }

                // Trailer Length Validation
                if (dtLocationwithProfileDefinitions.Rows[i]["USEDISPLAY_2"].ToString().Length > TrailerLenthValue)
                {
                    // Truncation runs after the visibility flags are set, so a shortened unit
                    // still counts as Visible.
                    dtLocationwithProfileDefinitions.Rows[i]["USEDISPLAY_2"] = dtLocationwithProfileDefinitions.Rows[i]["USEDISPLAY_2"].ToString().Substring(0, TrailerLenthValue);
                }

                if (dtLocationwithProfileDefinitions.Rows[i]["USEDISPLAY_1"].ToString().Length > TrailerLenthValue)
                {
                    dtLocationwithProfileDefinitions.Rows[i]["USEDISPLAY_1"] = dtLocationwithProfileDefinitions.Rows[i]["USEDISPLAY_1"].ToString().Substring(0, TrailerLenthValue);
                }

                if (dtLocationwithProfileDefinitions.Rows[i]["USEDISPLAY_0"].ToString().Length > TrailerLenthValue)
                {
                    dtLocationwithProfileDefinitions.Rows[i]["USEDISPLAY_0"] = dtLocationwithProfileDefinitions.Rows[i]["USEDISPLAY_0"].ToString().Substring(0, TrailerLenthValue);
                }

                if (dtLocationwithProfileDefinitions.Rows[i]["UNIT_2"].ToString().Length > TrailerLenthValue)
                {
                    dtLocationwithProfileDefinitions.Rows[i]["UNIT_2"] = dtLocationwithProfileDefinitions.Rows[i]["UNIT_2"].ToString().Substring(0, TrailerLenthValue);
                }

                if (dtLocationwithProfileDefinitions.Rows[i]["UNIT_1"].ToString().Length > TrailerLenthValue)
                {
                    dtLocationwithProfileDefinitions.Rows[i]["UNIT_1"] = dtLocationwithProfileDefinitions.Rows[i]["UNIT_1"].ToString().Substring(0, TrailerLenthValue);
                }

                if (dtLocationwithProfileDefinitions.Rows[i]["UNIT_0"].ToString().Length > TrailerLenthValue)
                {
                    dtLocationwithProfileDefinitions.Rows[i]["UNIT_0"] = dtLocationwithProfileDefinitions.Rows[i]["UNIT_0"].ToString().Substring(0, TrailerLenthValue);
                }



                Int32 rowPosition = i;
                // Copies the edited row into the returned table; rowPosition is the same index i.
                dtResponse.ImportRow(dtLocationwithProfileDefinitions.Rows[rowPosition]);
            }

            return dtResponse;
        }
        /// <summary>
        /// Builds the bound table for dock mode: adds ISVISIBLE to the fetched dtLocation, takes as
        /// many rows as the profile variant computes, cuts LOCATIONDISPLAY at the first '-', sets
        /// ISVISIBLE from UNIT and imports each row into a table of the listed columns.
        /// </summary>
        private DataTable GetLocationDataTable()
        {
            var response = new DataTable();

            response.Columns.Add("ID");
            response.Columns.Add("FACILITYID");
            response.Columns.Add("LOCATIONDISPLAY");
            response.Columns.Add("ATDOORDEFINITIONID");
            response.Columns.Add("SUBLOCSHORTDESC");
            response.Columns.Add("USEDISPLAY");
            response.Columns.Add("DOORSTATUS");
            response.Columns.Add("LOCACTIVITYSHORTDESC");
            response.Columns.Add("ACTSTATUSSHORTDESC");
            response.Columns.Add("UNIT");
            response.Columns.Add("TOTALBILLSLOADED");
            response.Columns.Add("TOTALHUSLOADED");
            response.Columns.Add("TOTALWEIGHTLOADED");
            response.Columns.Add("TOTALBILLSPENDING");
            response.Columns.Add("TOTALHUSPENDING");
            response.Columns.Add("TOTALWEIGHTPENDING");
            response.Columns.Add("ISHELD");
            response.Columns.Add("HASALERT");
            response.Columns.Add("TIMECRITICALBILLCOUNT");
            response.Columns.Add("PRIORITYBILLCOUNT");
            response.Columns.Add("SUPERHOTBILLCOUNT");
            response.Columns.Add("BILLSATTRACTED");
            response.Columns.Add("CHARUPDATETIMESTAMP");
            response.Columns.Add("ISVISIBLE");

            // Added to the freshly fetched table on each bind; a second call on the same
            // dtLocation would throw because the column already exists.
            dtLocation.Columns.Add("ISVISIBLE");
            TotalRecords = locationrecCount;
            Int32 recCount = 0;
            // Same remainder arithmetic as the profile table: a full page of 8 while records
            // remain past this page, otherwise TotalRecords minus the rows on earlier pages.
            if (startIndex + PageSize < TotalRecords)
            {
                recCount = PageSize;
            }
            else
            {
                recCount = TotalRecords - ((PageIndex - 1) * PageSize);
            }
            for (int i = 0; i < recCount; i++)
            {
                if (dtLocation.Rows[i]["LOCATIONDISPLAY"] != null)
                {
                    string strLocation = dtLocation.Rows[i]["LOCATIONDISPLAY"].ToString().Substring(0, dtLocation.Rows[i]["LOCATIONDISPLAY"].ToString().IndexOf('-'));
                    dtLocation.Rows[i]["LOCATIONDISPLAY"] = strLocation;
                }
                // "Visible" when the row has a unit and "Hidden" when UNIT is empty; both strings
                // match Visibility enum names.
                if (dtLocation.Rows[i]["UNIT"].ToString() != string.Empty)
                {
                    dtLocation.Rows[i]["ISVISIBLE"] = "Visible";
                }
                else
                {
                    dtLocation.Rows[i]["ISVISIBLE"] = "Hidden";
                }
                Int32 rowPosition = i;
                response.ImportRow(dtLocation.Rows[rowPosition]);
            }

            return response;
        }

        /// <summary>
        /// Central fetch-and-bind used by the filter, paging, sorting, mode and trailer handlers.
        /// The parameters shadow the filter fields of the same names, so padding strDoor here
        /// affects only this call. Dock mode (rbtnDock checked, or neither radio checked) calls
        /// getLocations with all filters; profile mode calls getLocationsWithProfileDefinitions
        /// with a subset. Result "N" with a table binds the page and updates pagination; otherwise
        /// the first row's CODE picks an error message, and FMA0007 clears the grid.
        /// </summary>
        private void BindLocationData(string strDoor, string strDefinition, string strAlert, string strHeld, string strDoorStatus, string strType, Int32 strActivity, string strActivityStatusfltr, string strTrailer)
        {
            try
            {
                string result = string.Empty;
                Int32 locationRecCount = 0;

                // Door numbers are sent three characters wide, e.g. "7" becomes "007"; the "*"
                // wildcard is left as is, and text of 3 or more characters is unchanged by
                // PadLeft.
                if (strDoor != "*")
                {
                    strDoor = strDoor.Trim().PadLeft(3, '0');
                }
                // Until a header is clicked, sorting uses the first column's SortMemberPath.
                if (currentSortColumn == null)
                {
                    currentSortColumn = dgLocation.Columns[0];
                }
                // Maps the enum name to the ASC/DESC text the presenter takes; anything but
                // Ascending gives DESC.
                var strsortOrder = currentSortDirection.ToString() == "Ascending" ? "ASC" : "DESC";

                if (rbtnDock.IsChecked == true || rbtnDock.IsChecked == false && rbtnProfile.IsChecked == false)
                {
                    // startIndex is 0-based and the query's start row is 1-based: offset 8 with
                    // PageSize 8 asks for rows 9 to 16. locationRecCount comes back by ref and is
                    // kept only on success.
                    dtLocation = locationPresenter.getLocations(ref result, startIndex + 1, PageSize, currentSortColumn.SortMemberPath, strsortOrder, ref locationRecCount, Convert.ToInt16(objLoginType.FacilityID), strHeld, strAlert, strType, strDoor, strActivity, strDefinition, strDoorStatus, strActivityStatusfltr, strTrailer);

                    // Each value in a string-typed column is trimmed before binding, so padded
                    // text does not reach the grid or the Param* fields.
                    foreach (DataRow d1 in dtLocation.Rows)
                    {
                        foreach (DataColumn d2 in dtLocation.Columns)
                        {
                            if (d2.DataType == typeof(System.String)) d1[d2] = d1[d2].ToString().Trim();
                        }
                    }
                }
                else
                {
                    // Profile mode sends a fixed "D" type and leaves out the held, alert and
                    // activity-status filters, the same filters rbtnProfile_Checked hides.
                    dtLocationwithProfileDefinitions = locationPresenter.getLocationsWithProfileDefinitions(ref result, startIndex + 1, PageSize, currentSortColumn.SortMemberPath, strsortOrder, ref locationRecCount, Convert.ToInt16(objLoginType.FacilityID), strDefinition, "D", strDoor, strActivity, strDoorStatus, strTrailer);

                    foreach (DataRow d1 in dtLocationwithProfileDefinitions.Rows)
                    {
                        foreach (DataColumn d2 in dtLocationwithProfileDefinitions.Columns)
                        {
                            if (d2.DataType == typeof(System.String)) d1[d2] = d1[d2].ToString().Trim();
                        }
                    }


                }


                // The mode test is repeated so the grid that was queried is the one bound or
                // cleared.
                if (rbtnDock.IsChecked == true || rbtnDock.IsChecked == false && rbtnProfile.IsChecked == false)
                {
                    if (dtLocation != null && result == "N")
                    {
                        // Order matters: the count is stored before GetLocationDataTable copies it
                        // into TotalRecords, and SetPagination reads TotalRecords only after that.
                        locationrecCount = locationRecCount;

                        dgLocation.ItemsSource = GetLocationDataTable().DefaultView;
                        CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);
                    }
                    else if (dtLocation.Rows[0]["CODE"].ToString() == "FMA0003")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor", false);
                    else if (dtLocation.Rows[0]["CODE"].ToString() == "FMA9999")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor", false);
                    else if (dtLocation.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        // FMA0007 empties the grid and sets both page labels to 0 instead of
                        // showing a message.
                        dgLocation.ItemsSource = null;
                        lblOn.Text = "0";
                        lblTotalPg.Text = "0";
                    }
                    else
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtLocation.Rows[0]["CODE"], "MobileSupervisor", false);
                }
                else
                {
                    // Profile-mode counterpart of the success branch above, binding
                    // dgLocationWithProfile.
                    if (dtLocationwithProfileDefinitions != null && result == "N")
                    {
                        locationrecCount = locationRecCount;

                        dgLocationWithProfile.ItemsSource = getLocationDatawithProfileDefinitionsTable().DefaultView;
                        CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);
                    }
                    else if (dtLocationwithProfileDefinitions.Rows[0]["CODE"].ToString() == "FMA0003")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor", false);
                    else if (dtLocationwithProfileDefinitions.Rows[0]["CODE"].ToString() == "FMA9999")
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor", false);
                    else if (dtLocationwithProfileDefinitions.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        dgLocationWithProfile.ItemsSource = null;
                        lblOn.Text = "0";
                        lblTotalPg.Text = "0";
                    }
                    else
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtLocationwithProfileDefinitions.Rows[0]["CODE"], "MobileSupervisor", false);
                }


            }
            catch (DataLayerCustomException exDbException)
            {
                // A data-layer message containing "communication error" is replaced by the
                // NETWORKERROR description; other data-layer and service-layer messages are shown
                // as they are, and any other exception is shown with the class name and a method
                // label.
                if (exDbException.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException", false);
                else
                    MsgBox(exDbException.Errormessage, "MobileSupervisor", false);
            }
            catch (ServiceLayerCustomException exDbException)
            {
                MsgBox(exDbException.Errormessage, "MobileSupervisor", false);
            }
            catch (Exception ex)
            {
                String strMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindManifestData Errormessage: " + ex.Message;
                MsgBox(strMessage, "MobileSupervisor", false);
            }
        }

        /// <summary>
        /// Lazily yields the DataGridRow containers for the grid's items. ContainerFromItem returns
        /// null for items with no generated row, such as rows virtualized out of view, and those
        /// are skipped; a null ItemsSource yields nothing.
        /// </summary>
        public IEnumerable<DataGridRow> GetDataGridRows(DataGrid grid)
        {
            var itemsSource = grid.ItemsSource;
            if (itemsSource == null) yield break;
            foreach (var item in itemsSource)
            {
                var row = grid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;

                if (null != row)
                    yield return row;
            }
        }

        

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Returns paging to the first page; called before each filter-driven rebind so a new
        /// filter does not start on a stale offset.
        /// </summary>
        void ResetpageIndex()
        {
            this.PageIndex = 1;
            this.TotalRecords = 0;
            this.startIndex = 0;
        }

        /// <summary>
        /// Door filter, applied as the user types. Text of up to 3 characters is padded and queried
        /// at once; longer text is stored in strDoor without a query, and later binds send it
        /// unpadded because it is already long enough. Clearing the box restores the "*" wildcard
        /// and queries all doors.
        /// </summary>
        private void txtDoor_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (!string.IsNullOrEmpty(this.txtDoor.Text))
            {
                strDoor = this.txtDoor.Text;
                // "12" is queried as "012"; strDoor itself keeps the unpadded text.
                var strDoorPad = strDoor.PadLeft(3, '0');
                if (Convert.ToInt32(strDoor.Length) <= 3)
                {
                    this.ResetpageIndex();
                    this.BindLocationData(strDoorPad, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(this.txtDoor.Text))
                {
                    strDoor = "*";
                    this.ResetpageIndex();
                    this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                }
            }
        }
        /// <summary>
        /// Definition filter: each change to non-empty text triggers a new query from page 1;
        /// clearing it sends an empty definition.
        /// </summary>
        private void txtDefinition_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (!string.IsNullOrEmpty(this.txtDefinition.Text))
            {
                strDefinition = this.txtDefinition.Text;
                this.ResetpageIndex();
                this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
            }
            else
            {
                if (string.IsNullOrEmpty(this.txtDefinition.Text))
                {
                    strDefinition = "";
                    this.ResetpageIndex();
                    this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                }
            }
        }

        /// <summary>
        /// Door-status filter, skipped while codeTriggered is set. The selected index picks the
        /// status text sent to the query, with index 0 meaning the "*" wildcard.
        /// </summary>
        private void lstStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!codeTriggered)
            {
                if (!string.IsNullOrEmpty(this.lstStatus.SelectedValue.ToString()))
                {



                    // Index to value: 0 "*", 1 "Soft Close", 2 "TBU", 3 "Unload", 4 "Inactive", 5
                    // "TBL", 6 "Load", 7 "Closed", 8 "Vacant". The indexes are distinct, so each
                    // one sets a single value; an index above 8 keeps the previous status.
                    if (lstStatus.SelectedIndex == 0)
                    {
                        strDoorStatus = "*";
                    }



                    else if (lstStatus.SelectedIndex == 1)
                    {
                        strDoorStatus = "Soft Close";

                    }
                    else if (lstStatus.SelectedIndex == 2)

                    {
                        strDoorStatus = "TBU";
                    }
                    if (lstStatus.SelectedIndex == 3)
                    {
                        strDoorStatus = "Unload";

                    }
                    else if (lstStatus.SelectedIndex == 4)
                    {
                        strDoorStatus = "Inactive";
                    }
                    else if (lstStatus.SelectedIndex == 5)
                    {
                        strDoorStatus = "TBL";
                    }
                    if (lstStatus.SelectedIndex == 6)
                    {
                        strDoorStatus = "Load";
                    }
                    else if (lstStatus.SelectedIndex == 7)
                    {
                        strDoorStatus = "Closed";
                    }
                    else if (lstStatus.SelectedIndex == 8)
                    {
                        strDoorStatus = "Vacant";
                    }
                    // Any change restarts at page 1 before querying.
                    this.ResetpageIndex();
                    this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                }
                else
                {
                    if (string.IsNullOrEmpty(this.lstStatus.SelectedValue.ToString()))
                    {
                        strDoorStatus = "*";
                        this.ResetpageIndex();
                        this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                    }
                }
            }
        }

        /// <summary>
        /// Alert filter: index 0 "*", 1 "Y", 2 "N"; other indexes keep the previous value, and an
        /// empty SelectedValue also falls back to "*".
        /// </summary>
        private void txtAlert_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!codeTriggered)
            {
                if (!string.IsNullOrEmpty(this.txtAlert.SelectedValue.ToString()))
                {
                    if (txtAlert.SelectedIndex == 0)
                    {
                        strAlert = "*";
                    }
                    else if (txtAlert.SelectedIndex == 1)
                    {
                        strAlert = "Y";
                    }
                    else if (txtAlert.SelectedIndex == 2)
                    {
                        strAlert = "N";
                    }
                    this.ResetpageIndex();
                    this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                }
                else
                {
                    if (string.IsNullOrEmpty(this.txtAlert.SelectedValue.ToString()))
                    {
                        strAlert = "*";
                        this.ResetpageIndex();
                        this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                    }
                }
            }
        }

        /// <summary>
        /// Held filter with the alert filter's mapping: 0 "*", 1 "Y", 2 "N".
        /// </summary>
        private void txtHeld_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!codeTriggered)
            {
                if (!string.IsNullOrEmpty(txtHeld.SelectedValue.ToString()))
                {
                    if (this.txtHeld.SelectedIndex == 0)
                    {
                        strHeld = "*";
                    }
                    else if (this.txtHeld.SelectedIndex == 1)
                    {
                        strHeld = "Y";
                    }
                    else if (this.txtHeld.SelectedIndex == 2)
                    {
                        strHeld = "N";
                    }
                    this.ResetpageIndex();
                    this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                }
                else
                {
                    if (string.IsNullOrEmpty(this.txtHeld.SelectedValue.ToString()))
                    {
                        strHeld = "*";
                        this.ResetpageIndex();
                        this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                    }
                }
            }
        }

        /// <summary>
        /// Location-type filter: index 0 "D", 1 "B", 2 "O". It also retitles dgLocation's first
        /// column with the chosen item's content, so the selected item must be a ContentControl
        /// such as a ComboBoxItem or the cast throws. An empty SelectedValue sends the "*"
        /// wildcard.
        /// </summary>
        private void lstType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!codeTriggered)
            {
                if (!string.IsNullOrEmpty(this.lstType.SelectedValue.ToString()))

                {
                    dgLocation.Columns[0].Header = ((ContentControl)lstType.SelectedItem).Content;


                    if (lstType.SelectedIndex == 0)

                    {
                        strType = "D";
                    }

                    else if (lstType.SelectedIndex == 1)

                    {
                        strType = "B";
                    }

                    if (lstType.SelectedIndex == 2)

                    {
                        strType = "O";
                    }




                    this.ResetpageIndex();
                    this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                }
                else
                {
                    if (string.IsNullOrEmpty(this.lstType.SelectedValue.ToString()))
                    {
                        strType = "*";
                        this.ResetpageIndex();
                        this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                    }
                }
            }
        }

        /// <summary>
        /// Activity filter, sent to the query as a number.
        /// </summary>
        private void lstActivity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!codeTriggered)
            {
                if (!string.IsNullOrEmpty(this.lstActivity.SelectedValue.ToString()))
                {
                    // The mapping is not in index order: 0 gives 0, 1 gives 2, 2 gives 4, 3 gives
                    // 3, 4 gives 1; indexes above 4 keep the previous value.
                    if (lstActivity.SelectedIndex == 0)
                    {
                        strActivity = 0;
                    }
                    else if (lstActivity.SelectedIndex == 1)
                    {
                        strActivity = 2;
                    }
                    else if (lstActivity.SelectedIndex == 2)
                    {
                        strActivity = 4;
                    }
                    else if (lstActivity.SelectedIndex == 3)
                    {
                        strActivity = 3;
                    }
                    else if (lstActivity.SelectedIndex == 4)
                    {
                        strActivity = 1;
                    }

                    this.ResetpageIndex();
                    this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                }
                else
                {
                    if (string.IsNullOrEmpty(this.lstActivity.SelectedValue.ToString()))
                    {
                        strActivity = 0;
                        this.ResetpageIndex();
                        this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                    }
                }
            }
        }

        private void txtDoor_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void txtDefinition_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Clears each filter control. codeTriggered is not set here, so the SelectionChanged
        /// handlers are not muted for these resets.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {

            this.txtDoor.Text = string.Empty;
            this.txtDefinition.Text = string.Empty;
            this.lstStatus.SelectedIndex = 0; ;
            this.lstActivity.SelectedIndex = 0;
            this.lstType.SelectedIndex = 0;
            this.txtAlert.SelectedIndex = 0;
            this.txtHeld.SelectedIndex = 0;
            this.lstActStatus.SelectedIndex = 0;
        }

        /// <summary>
        /// Re-queries the current page with the current filters, without resetting paging.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
        }

        /// <summary>
        /// Activity-status filter: 0 "*", 1 "A", 2 "C", 3 "I", 4 "P", 5 "S", 6 "V"; other indexes
        /// keep the previous value.
        /// </summary>
        private void lstActStatus_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!codeTriggered)
            {
                if (!string.IsNullOrEmpty(this.lstActStatus.SelectedValue.ToString()))
                {
                    if (lstActStatus.SelectedIndex == 0)
                    {
                        strActivityStatus = "*";
                    }
                    else if (lstActStatus.SelectedIndex == 1)
                    {
                        strActivityStatus = "A";
                    }
                    else if (lstActStatus.SelectedIndex == 2)
                    {
                        strActivityStatus = "C";
                    }
                    else if (lstActStatus.SelectedIndex == 3)
                    {
                        strActivityStatus = "I";
                    }
                    else if (lstActStatus.SelectedIndex == 4)
                    {
                        strActivityStatus = "P";
                    }
                    else if (lstActStatus.SelectedIndex == 5)
                    {
                        strActivityStatus = "S";
                    }
                    else if (lstActStatus.SelectedIndex == 6)
                    {
                        strActivityStatus = "V";
                    }
                    this.ResetpageIndex();
                    this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                }
                else
                {
                    if (string.IsNullOrEmpty(this.lstStatus.SelectedValue.ToString()))
                    {
                        strActivityStatus = "*";
                        this.ResetpageIndex();
                        this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
                    }
                }
            }
        }

        /// <summary>
        /// Shows a modal frmAlertPopUp and returns its dialog result. The cancel button is labelled
        /// "NO" and hidden unless DisplayCancelButton is true; OkButton relabels the OK button
        /// "YES". The trailer prompts pass true for both and act only when this returns true.
        /// </summary>
        public bool MsgBox(string DialogMsg, string title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            var q = new frmAlertPopUp(DialogMsg, title);

            if (OkButton)
            {
                q.BtnOKText = "YES";
            }
            q.BtnCancelText = "NO";

            if (!DisplayCancelButton)
            {
                q.DisplayCancel = Visibility.Hidden;
            }

            // .Value assumes ShowDialog returned a non-null result.
            return q.ShowDialog().Value;
        }

        /// <summary>
        /// Door button on a dock-mode row: copies the row's fields into the Param* fields, asks
        /// DoorPresenter which options apply to that location id, and attaches a context menu of
        /// those options to the button. Each menu item routes to MenuItem_Click, which relies on
        /// the Param* values set here.
        /// </summary>
        private void locationDisplayClick(object sender)
        {
            try
            {

                // GetVisualParent<DataGridRow> finds the row that hosts the clicked button.
                var row = (sender as Button).GetVisualParent<DataGridRow>();
                // ItemArray[0] is the first column of the bound table, which GetLocationDataTable
                // declares as ID.
                rowId = (Convert.ToString(((DataRowView)row.DataContext).Row.ItemArray[0]));


                if (row != null)
                {
                    // GetIndex is the row's display position, used to index Row.Table directly;
                    // the two line up because DataGrid_Sorting marks sorting handled, so the grid
                    // does not reorder the view locally.
                    var rowIndex = row.GetIndex();
                    this.ParamDoor = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["LOCATIONDISPLAY"].ToString().Trim();
                    this.ParamDefinition = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["USEDISPLAY"].ToString().Trim();
                    this.ParamActivity = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["LOCACTIVITYSHORTDESC"].ToString().Trim();
                    this.ParamStatus = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["ACTSTATUSSHORTDESC"].ToString().Trim();
                    this.ParamDoorStatus = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["DOORSTATUS"].ToString().Trim();
                    this.ParamTrailer = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["UNIT"].ToString().Trim();
                    this.ParamTimestamp = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["CHARUPDATETIMESTAMP"].ToString().Trim();
                    this.ParamProfileDefinitionID = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["ATDOORDEFINITIONID"].ToString().Trim();
                    this.ParamLocationID = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["ID"].ToString();
                }
                var strResult = string.Empty;

                var strIsDoorForProfileDefinitionsActive = string.Empty;
                var strIsTrailerOnDoor = string.Empty;
                var strIsProfileDefinitionHeld = string.Empty;
                var strIsProfileDefinitionInLoadStatus = string.Empty;
                var strIsTrailerAlertDetailsAttached = string.Empty;
                var strIsLoadedWeightEntered = string.Empty;
                var strIsTrailerLoaded = string.Empty;
                var strIsTrailerCanBeReversed = string.Empty;
                var strReturnStatus = string.Empty;

                // Besides the option table, the call returns nine flags through ref parameters;
                // only the result code and the table are used below.
                DataTable dtDoorOptions = doorPresenter.GetDoorOptions(ref strResult, rowId, ref strIsDoorForProfileDefinitionsActive, ref strIsTrailerOnDoor, ref strIsProfileDefinitionHeld,
                                                                    ref strIsProfileDefinitionInLoadStatus, ref strIsTrailerAlertDetailsAttached, ref strIsLoadedWeightEntered,
                                                                    ref strIsTrailerLoaded, ref strIsTrailerCanBeReversed, ref strReturnStatus);

                // Result "N" means success, as in the other presenter calls.
                if (strResult == "N" && dtDoorOptions != null)
                {
                    ContextMenu cm = new ContextMenu();
                    for (int i = 0; i < dtDoorOptions.Rows.Count; i++)
                    {
                        // "Stack" and "Allow Reopen Trailer" are left out of the menu even when
                        // the service offers them.
                        if (dtDoorOptions.Rows[i][0].ToString().Trim() != "Stack" && dtDoorOptions.Rows[i][0].ToString().Trim() != "Allow Reopen Trailer")
                        {
                            MenuItem menuItem = new MenuItem();

                            menuItem.Header = dtDoorOptions.Rows[i][0].ToString().Trim();
                            menuItem.Style =
                                (Style)this.FindResource("ContextMenuItem");
                            // Font size 25 is set per item after the ContextMenuItem style from
                            // the page resources is applied.
                            menuItem.FontSize = Convert.ToDouble("25.0");
                            menuItem.Click += MenuItem_Click;
                            cm.Items.Add(menuItem);

                        }
                    }

                    (sender as Button).ContextMenu = cm;
                }
            }
            catch (DataLayerCustomException exDbException)
            {
                if (exDbException.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException", false);
                else
                    MsgBox(exDbException.Errormessage, "MobileSupervisor", false);
            }
            catch (ServiceLayerCustomException exDbException)
            {
                MsgBox(exDbException.Errormessage, "MobileSupervisor", false);
            }
            catch (Exception ex)
            {
                String strMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindManifestData Errormessage: " + ex.Message;
                MsgBox(strMessage, "MobileSupervisor", false);
            }
        }

        /// <summary>
        /// Mouse click and touch both route to locationDisplayClick.
        /// </summary>
        private void locationDisplay_Click(object sender, RoutedEventArgs e)
        {
            locationDisplayClick(sender);
        }

        private void locationDisplay_btn_TouchDown(object sender, TouchEventArgs e)
        {
            locationDisplayClick(sender);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Tlr_btn_click(sender);
        }

        private void Tlr_btn_TouchDown(object sender, TouchEventArgs e)
        {
            Tlr_btn_click(sender);
        }

        /// <summary>
        /// Trailer button on a dock-mode row: reads the door, the definition id and the first
        /// letter of the sub-location description, then opens frmManifestDetails when the button
        /// shows text, or navigates to a fresh frmDockView when it is blank.
        /// </summary>
        private void Tlr_btn_click(object sender)
        {
            Int32 RowID = 0;
            string strDoor = string.Empty;
            string strDef = string.Empty;

            var button = sender as Button;
            var row = (sender as Button).GetVisualParent<DataGridRow>();

            if (row != null)
            {
                var rowIndex = row.GetIndex();
                // LOCATIONDISPLAY was already cut at '-' during binding, so the first three
                // characters are the door, e.g. "012"; a shorter value throws
                // ArgumentOutOfRangeException.
                strDoor = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["LOCATIONDISPLAY"].ToString().Substring(0, 3);
                // ATDOORDEFINITIONID must be numeric text; Convert.ToInt32 throws FormatException
                // on an empty string.
                RowID = Convert.ToInt32(((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["ATDOORDEFINITIONID"].ToString());
                strDef = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["SUBLOCSHORTDESC"].ToString().Substring(0, 1);
            }

            if (button.Content.ToString().Trim() != string.Empty)
            {
                var frmManifest = new frmManifestDetails(strDoor, strDef, RowID);
                if (this.NavigationService != null) this.NavigationService.Navigate(frmManifest);
            }
            else
            {
                // A blank trailer button navigates to a new instance, which re-runs the
                // constructor and starts again from default filters on page 1.
                var frm = new frmDockView();
                if (this.NavigationService != null) this.NavigationService.Navigate(frm);
            }
        }

        /// <summary>
        /// Tracks the vertical span of a touch drag over lstStatus so TouchUp can tell a tap from a
        /// scroll. The first move seeds min and max with the same Y; later moves widen the range.
        /// </summary>
        private void lstStatus_TouchMove(object sender, TouchEventArgs e)
        {
            _movePointgridsts = e.GetTouchPoint(lstStatus);

            // 0 marks no drag in progress, so a first move whose Y is exactly 0 is treated as
            // unset again on the next move.
            if (_minimumgridsts.Equals(0))
            {
                _minimumgridsts = _movePointgridsts.Position.Y;
                _maximumgridsts = _movePointgridsts.Position.Y;
                return;
            }

            if (_movePointgridsts.Position.Y < _minimumgridsts)
                _minimumgridsts = _movePointgridsts.Position.Y;

            if (_movePointgridsts.Position.Y > _maximumgridsts)
                _maximumgridsts = _movePointgridsts.Position.Y;
        }

        /// <summary>
        /// On lift, the recorded span is read and the tracker reset. A span under 20 units counts
        /// as a tap: the touched point is hit-tested and the nearest ComboBoxItem above it is
        /// selected, which raises SelectionChanged and so the filter query. Moves at Y 100, 110,
        /// 105 give span 10 and select; 100, 130, 95 give 35 and are treated as a scroll.
        /// </summary>
        private void lstStatus_TouchUp(object sender, TouchEventArgs e)
        {
            // Normal user selection
            var difference = _maximumgridsts - _minimumgridsts;
            _maximumgridsts = 0;
            _minimumgridsts = 0;

            if (!(difference < 20))
                return;

            // Alt Method to programmatically lookup
            // should return the ComboBoxItem
            var upPoint = e.GetTouchPoint(lstStatus);
            // InputHitTest returns the topmost element under the point, which may sit inside the
            // item's template rather than be the item itself.
            var rv = lstStatus.InputHitTest(upPoint.Position);

            // Walk up the VisualTree until we get the ComboBoxItem
            for (UIElement obj = rv as UIElement; obj != null; obj = VisualTreeHelper.GetParent(obj) as UIElement)
            {
                // Stopping at the combo box itself keeps the walk from selecting anything outside
                // it.
                if (obj == lstStatus)
                    break;

                var sel = obj as ComboBoxItem;
                if (sel == null) continue;

                // Only the first ComboBoxItem found on the way up is selected.
                sel.IsSelected = true;
                break;
            }
        }

        /// <summary>
        /// Same drag-span tracking as lstStatus_TouchMove, for lstActivity with its own point, min
        /// and max fields.
        /// </summary>
        private void lstActivity_TouchMove(object sender, TouchEventArgs e)
        {
            _movePointgridact = e.GetTouchPoint(lstActivity);

            if (_minimumgridact.Equals(0))
            {
                _minimumgridact = _movePointgridact.Position.Y;
                _maximumgridact = _movePointgridact.Position.Y;
                return;
            }

            if (_movePointgridact.Position.Y < _minimumgridact)
                _minimumgridact = _movePointgridact.Position.Y;

            if (_movePointgridact.Position.Y > _maximumgridact)
                _maximumgridact = _movePointgridact.Position.Y;
        }

        /// <summary>
        /// Same tap test and item selection as lstStatus_TouchUp, for lstActivity.
        /// </summary>
        private void lstActivity_TouchUp(object sender, TouchEventArgs e)
        {
            // Normal user selection
            var difference = _maximumgridact - _minimumgridact;
            _maximumgridact = 0;
            _minimumgridact = 0;

            if (!(difference < 20))
                return;

            // Alt Method to programmatically lookup
            // should return the ComboBoxItem
            var upPoint = e.GetTouchPoint(lstActivity);
            var rv = lstActivity.InputHitTest(upPoint.Position);

            // Walk up the VisualTree until we get the ComboBoxItem
            for (UIElement obj = rv as UIElement; obj != null; obj = VisualTreeHelper.GetParent(obj) as UIElement)
            {
                if (obj == lstActivity)
                    break;

                var sel = obj as ComboBoxItem;
                if (sel == null) continue;

                sel.IsSelected = true;
                break;
            }
        }

        /// <summary>
        /// Same drag-span tracking as lstStatus_TouchMove, for lstType.
        /// </summary>
        private void lstType_TouchMove(object sender, TouchEventArgs e)
        {
            _movePointgridtype = e.GetTouchPoint(lstType);

            if (_minimumgridtype.Equals(0))
            {
                _minimumgridtype = _movePointgridtype.Position.Y;
                _maximumgridtype = _movePointgridtype.Position.Y;
                return;
            }

            if (_movePointgridtype.Position.Y < _minimumgridtype)
                _minimumgridtype = _movePointgridtype.Position.Y;

            if (_movePointgridtype.Position.Y > _maximumgridtype)
                _maximumgridtype = _movePointgridtype.Position.Y;
        }

        /// <summary>
        /// Same tap test and item selection as lstStatus_TouchUp, for lstType.
        /// </summary>
        private void lstType_TouchUp(object sender, TouchEventArgs e)
        {
            // Normal user selection
            var difference = _maximumgridtype - _minimumgridtype;
            _maximumgridtype = 0;
            _minimumgridtype = 0;

            if (!(difference < 20))
                return;

            // Alt Method to programmatically lookup
            // should return the ComboBoxItem
            var upPoint = e.GetTouchPoint(lstType);
            var rv = lstType.InputHitTest(upPoint.Position);

            // Walk up the VisualTree until we get the ComboBoxItem
            for (UIElement obj = rv as UIElement; obj != null; obj = VisualTreeHelper.GetParent(obj) as UIElement)
            {
                if (obj == lstType)
                    break;

                var sel = obj as ComboBoxItem;
                if (sel == null) continue;

                sel.IsSelected = true;
                break;
            }
        }

        /// <summary>
        /// Same drag-span tracking as lstStatus_TouchMove, for lstActStatus.
        /// </summary>
        private void lstActStatus_TouchMove(object sender, TouchEventArgs e)
        {
            _movePointgridactsts = e.GetTouchPoint(lstActStatus);

            if (_minimumgridactsts.Equals(0))
            {
                _minimumgridactsts = _movePointgridactsts.Position.Y;
                _maximumgridactsts = _movePointgridactsts.Position.Y;
                return;
            }

            if (_movePointgridactsts.Position.Y < _minimumgridactsts)
                _minimumgridactsts = _movePointgridactsts.Position.Y;

            if (_movePointgridactsts.Position.Y > _maximumgridactsts)
                _maximumgridactsts = _movePointgridactsts.Position.Y;
        }

        /// <summary>
        /// Same tap test and item selection as lstStatus_TouchUp, for lstActStatus.
        /// </summary>
        private void lstActStatus_TouchUp(object sender, TouchEventArgs e)
        {
            // Normal user selection
            var difference = _maximumgridactsts - _minimumgridactsts;
            _maximumgridactsts = 0;
            _minimumgridactsts = 0;

            if (!(difference < 20))
                return;

            // Alt Method to programmatically lookup
            // should return the ComboBoxItem
            var upPoint = e.GetTouchPoint(lstActStatus);
            var rv = lstActStatus.InputHitTest(upPoint.Position);

            // Walk up the VisualTree until we get the ComboBoxItem
            for (UIElement obj = rv as UIElement; obj != null; obj = VisualTreeHelper.GetParent(obj) as UIElement)
            {
                if (obj == lstActStatus)
                    break;

                var sel = obj as ComboBoxItem;
                if (sel == null) continue;

                sel.IsSelected = true;
                break;
            }
        }

        /// <summary>
        /// Same drag-span tracking as lstStatus_TouchMove, for txtHeld.
        /// </summary>
        private void txtHeld_TouchMove(object sender, TouchEventArgs e)
        {
            _movePointgridheld = e.GetTouchPoint(txtHeld);

            if (_minimumgridheld.Equals(0))
            {
                _minimumgridheld = _movePointgridheld.Position.Y;
                _maximumgridheld = _movePointgridheld.Position.Y;
                return;
            }

            if (_movePointgridheld.Position.Y < _minimumgridheld)
                _minimumgridheld = _movePointgridheld.Position.Y;

            if (_movePointgridheld.Position.Y > _maximumgridheld)
                _maximumgridheld = _movePointgridheld.Position.Y;
        }

        /// <summary>
        /// Same tap test and item selection as lstStatus_TouchUp, for txtHeld.
        /// </summary>
        private void txtHeld_TouchUp(object sender, TouchEventArgs e)
        {
            // Normal user selection
            var difference = _maximumgridheld - _minimumgridheld;
            _maximumgridheld = 0;
            _minimumgridheld = 0;

            if (!(difference < 20))
                return;

            // Alt Method to programmatically lookup
            // should return the ComboBoxItem
            var upPoint = e.GetTouchPoint(txtHeld);
            var rv = txtHeld.InputHitTest(upPoint.Position);

            // Walk up the VisualTree until we get the ComboBoxItem
            for (UIElement obj = rv as UIElement; obj != null; obj = VisualTreeHelper.GetParent(obj) as UIElement)
            {
                if (obj == txtHeld)
                    break;

                var sel = obj as ComboBoxItem;
                if (sel == null) continue;

                sel.IsSelected = true;
                break;
            }
        }

        /// <summary>
        /// Same drag-span tracking as lstStatus_TouchMove, for txtAlert.
        /// </summary>
        private void txtAlert_TouchMove(object sender, TouchEventArgs e)
        {
            _movePointgridalert = e.GetTouchPoint(txtAlert);

            if (_minimumgridalert.Equals(0))
            {
                _minimumgridalert = _movePointgridalert.Position.Y;
                _maximumgridalert = _movePointgridalert.Position.Y;
                return;
            }

            if (_movePointgridalert.Position.Y < _minimumgridalert)
                _minimumgridalert = _movePointgridalert.Position.Y;

            if (_movePointgridalert.Position.Y > _maximumgridalert)
                _maximumgridalert = _movePointgridalert.Position.Y;
        }

        /// <summary>
        /// Same tap test and item selection as lstStatus_TouchUp, for txtAlert.
        /// </summary>
        private void txtAlert_TouchUp(object sender, TouchEventArgs e)
        {
            // Normal user selection
            var difference = _maximumgridalert - _minimumgridalert;
            _maximumgridalert = 0;
            _minimumgridalert = 0;

            if (!(difference < 20))
                return;

            // Alt Method to programmatically lookup
            // should return the ComboBoxItem
            var upPoint = e.GetTouchPoint(txtAlert);
            var rv = txtAlert.InputHitTest(upPoint.Position);

            // Walk up the VisualTree until we get the ComboBoxItem
            for (UIElement obj = rv as UIElement; obj != null; obj = VisualTreeHelper.GetParent(obj) as UIElement)
            {
                if (obj == txtAlert)
                    break;

                var sel = obj as ComboBoxItem;
                if (sel == null) continue;

                sel.IsSelected = true;
                break;
            }
        }

        /// <summary>
        /// Trailer filter: the trimmed text is sent on each change, and an empty box sends an empty
        /// string rather than "*".
        /// </summary>
        private void txtTrailer_TextChanged(object sender, TextChangedEventArgs e)
        {
            strTrailer = this.txtTrailer.Text.Trim();
            this.ResetpageIndex();
            this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
        }

        /// <summary>
        /// Dock-mode layout: shows dgLocation and the filter controls, then resets filters and
        /// paging through InitializeControls and loads page 1.
        /// </summary>
        private void rbtnDock_Checked(object sender, RoutedEventArgs e)
        {
            brd2.Visibility = Visibility.Visible;

            // Both grids get a top margin of 74 in this mode, while profile mode uses 37 and hides
            // brd2.
            dgLocation.Margin = new Thickness(-1, 74, 0, 0);
            dgLocationWithProfile.Margin = new Thickness(-1, 74, 0, 0);
            dgLocationWithProfile.Visibility = Visibility.Hidden;
            dgLocation.Visibility = Visibility.Visible;
            lblType.Visibility = Visibility.Visible;
            lstType.Visibility = Visibility.Visible;
            lblActStatus.Visibility = Visibility.Visible;
            lstActStatus.Visibility = Visibility.Visible;
            lblHeld.Visibility = Visibility.Visible;
            txtHeld.Visibility = Visibility.Visible;
            lblAlert.Visibility = Visibility.Visible;
            txtAlert.Visibility = Visibility.Visible;
            lblTrailer.Visibility = Visibility.Visible;
            txtTrailer.Visibility = Visibility.Visible;
            // Filter fields and paging go back to their defaults on each mode switch before the
            // first query.
            this.InitializeControls();
            this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
        }

        /// <summary>
        /// Profile-mode layout: shows dgLocationWithProfile, hides brd2 and the type,
        /// activity-status, held and alert filters that the profile query does not take, and keeps
        /// the trailer filter.
        /// </summary>
        private void rbtnProfile_Checked(object sender, RoutedEventArgs e)
        {
            dgLocation.Margin = new Thickness(-1, 37, 0, 0);
            dgLocationWithProfile.Margin = new Thickness(-1, 37, 0, 0);

            brd2.Visibility = Visibility.Hidden;
            dgLocationWithProfile.Visibility = Visibility.Visible;
            dgLocation.Visibility = Visibility.Hidden;
            lblType.Visibility = Visibility.Hidden;
            lstType.Visibility = Visibility.Hidden;
            lblActStatus.Visibility = Visibility.Hidden;
            lstActStatus.Visibility = Visibility.Hidden;
            lblHeld.Visibility = Visibility.Hidden;
            txtHeld.Visibility = Visibility.Hidden;
            lblAlert.Visibility = Visibility.Hidden;
            txtAlert.Visibility = Visibility.Hidden;
            lblTrailer.Visibility = Visibility.Visible;
            txtTrailer.Visibility = Visibility.Visible;
            this.InitializeControls();
            this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
        }
        /// <summary>
        /// Header click handler that sorts on the server. e.Handled stops the grid from sorting the
        /// loaded page in memory. The direction flips from lastSortDirection whatever the column,
        /// so starting from Ascending the first click on any header gives Descending, the next
        /// Ascending, and so on. The new column and direction are stored, paging resets and the
        /// page is re-queried with the column's SortMemberPath.
        /// </summary>
        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            e.Handled = true;

            var sortDirection = this.lastSortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            // Remove sorting indicators from other columns
            this.currentSortColumn.SortDirection = null;

            // Sets the arrow on the clicked header and records the direction for the next flip;
            // the previous column's arrow is cleared just before, so currentSortColumn must
            // already be set, which the first BindLocationData ensures.
            e.Column.SortDirection = this.lastSortDirection = sortDirection;

            this.currentSortColumn = e.Column;
            currentSortDirection = sortDirection;
            this.PageIndex = 1;
            this.TotalRecords = 0;
            this.startIndex = 0;
            this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
        }

        /// <summary>
        /// Mouse and touch both route to btnDefinition_click.
        /// </summary>
        private void btnDefinition_Click(object sender, RoutedEventArgs e)
        {
            btnDefinition_click(sender);
        }

        private void btnDefinition_TouchUp(object sender, TouchEventArgs e)
        {
            btnDefinition_click(sender);
        }
        /// <summary>
        /// Trailer details gathered by getTrailerInfo and getTraierLength and sent by
        /// CallYardManagementAPI.
        /// </summary>
        private string trailerStatus;
        private string trailerNumber;
        private string trailerLength;
        private string locationNumber;
        private string trailerType;
        private string UnitId;
        /// <summary>
        /// Last JSON body built by CallYardManagementAPI.
        /// </summary>
        private string jsonstring;

        /// <summary>
        /// Definition button on a dock-mode row: copies the row into the Param* fields and opens
        /// frmProfileDefinition. If no row is found, the Param* values from the last row action are
        /// used.
        /// </summary>
        private void btnDefinition_click(object sender)
        {

            var row = (sender as Button).GetVisualParent<DataGridRow>();

            if (row != null)
            {
                var rowIndex = row.GetIndex();
                this.ParamDoor = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["LOCATIONDISPLAY"].ToString().Trim();
                this.ParamDefinition = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["USEDISPLAY"].ToString().Trim();
                this.ParamActivity = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["LOCACTIVITYSHORTDESC"].ToString().Trim();
                this.ParamStatus = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["ACTSTATUSSHORTDESC"].ToString().Trim();
                this.ParamDoorStatus = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["DOORSTATUS"].ToString().Trim();
                this.ParamTrailer = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["UNIT"].ToString().Trim();
                this.ParamTimestamp = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["CHARUPDATETIMESTAMP"].ToString().Trim();
                this.ParamProfileDefinitionID = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["ATDOORDEFINITIONID"].ToString().Trim();
                this.ParamLocationID = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["ID"].ToString();
            }
            // ParamActivity is passed both as the first argument, which MenuItem_Click fills with
            // the menu text, and as the fourth.
            DockSupervisor.View.frmProfileDefinition doorDef = new DockSupervisor.View.frmProfileDefinition(this.ParamActivity, this.ParamDoor, this.ParamDefinition, this.ParamActivity, this.ParamStatus,
                this.ParamDoorStatus, this.ParamTimestamp, this.ParamProfileDefinitionID, this.ParamTrailer, this.ParamLocationID);
            if (this.NavigationService != null)
            {
                this.NavigationService.Navigate(doorDef);
            }
        }
        /// <summary>
        /// Runs the option picked from a door's context menu, using the Param* fields captured when
        /// the menu was built. The three trailer moves confirm with a YES/NO dialog and call the
        /// matching presenter method with the door and row timestamp; "N" rebinds, "W" rebinds and
        /// shows the first row's HELPMESSAGE in lblsuccess, and any other result goes to showError.
        /// The two moves to the yard also look up trailer details first and post them on "N" or
        /// "W".
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            string strmenuItem = ((MenuItem)sender).Header.ToString();
            if (strmenuItem == "Return Trailer To Yard")
            {
                trailerNumber = this.ParamTrailer;
                trailerLength = "";
                trailerStatus = "";
                // One immediate attempt; if length, status or type is still empty, up to YM_Retry
                // further attempts follow. With YM_Retry 0 the second call does nothing and
                // whatever values were found are posted as they are.
                getTrailerInfo(this.ParamTrailer, 1); // get TrailerLength,Status, EQUIPMENTID
                if ((trailerLength == "") || (trailerStatus == "") || (trailerType == ""))
                {
                    getTrailerInfo(this.ParamTrailer, YM_Retry); // get TrailerLength,Status, EQUIPMENTID
                }
                locationNumber = ParamDoor;
                // Nothing is changed unless the prompt returns true.
                if (MsgBox("Return Trailer " + this.ParamTrailer + " at door " + this.ParamDoor + "-TLR back to the yard?", "Return Trailer To Yard", true, true))
                {
                    try
                    {
                        string strResult = string.Empty;
                        // ParamTimestamp is the row's CHARUPDATETIMESTAMP; a reply code of FMA0002
                        // is shown by showError as a request to refresh.
                        DataTable dtResults = locationPresenter.ReverseYardToDock(ref strResult, this.ParamDoor, this.ParamTimestamp);
                        if (strResult == "N")
                        {
                            CallYardManagementAPI();
                            this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);

                        }
                        else if (strResult == "W")
                        {
                            // refresh is the same rebind as the success path; the warning text is
                            // set after it.
                            CallYardManagementAPI();
                            this.refresh();
                            lblsuccess.Content = dtResults.Rows[0]["HELPMESSAGE"].ToString().Trim();
                        }
                        else
                        {
                            this.showError(dtResults);
                        }
                    }
                    catch (DataLayerCustomException exDbException)
                    {
                        DataLayerException(exDbException);
                    }
                    catch (ServiceLayerCustomException exDbException)
                    {
                        MsgBox(exDbException.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                    catch (Exception ex)
                    {
                        String strMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:MenuItem_Click Errormessage: " + ex.Message;
                        MsgBox(strMessage, "MobileSupervisor", false);
                    }
                }
            }
            else if (strmenuItem == "Transfer Door Definition" || strmenuItem == "Hold" || strmenuItem == "Allow Reopen Trailer" || strmenuItem == "Stack" || strmenuItem == "Define" || strmenuItem == "Flip" || strmenuItem == "Flip Trap")
            {
                // Tries to refresh the Param* fields from a row above the menu item; when none is
                // found, the values captured by locationDisplayClick stay in use.
                var row = (sender as MenuItem).GetVisualParent<DataGridRow>();
                if (row != null)
                {
                    var rowIndex = row.GetIndex();
                    this.ParamDoor = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["LOCATIONDISPLAY"].ToString().Trim();
                    this.ParamDefinition = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["USEDISPLAY"].ToString().Trim();
                    this.ParamActivity = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["LOCACTIVITYSHORTDESC"].ToString().Trim();
                    this.ParamStatus = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["ACTSTATUSSHORTDESC"].ToString().Trim();
                    this.ParamDoorStatus = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["DOORSTATUS"].ToString().Trim();
                    this.ParamTrailer = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["UNIT"].ToString().Trim();
                    this.ParamTimestamp = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["CHARUPDATETIMESTAMP"].ToString().Trim();
                    this.ParamProfileDefinitionID = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["ATDOORDEFINITIONID"].ToString().Trim();
                    this.ParamLocationID = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["ID"].ToString();
                }
                // The menu text, e.g. "Hold" or "Flip", is passed as the first argument to
                // frmProfileDefinition.
                DockSupervisor.View.frmProfileDefinition doorDef = new DockSupervisor.View.frmProfileDefinition(strmenuItem, this.ParamDoor, this.ParamDefinition, this.ParamActivity, this.ParamStatus,
                    this.ParamDoorStatus, this.ParamTimestamp, this.ParamProfileDefinitionID, this.ParamTrailer, this.ParamLocationID);
                if (this.NavigationService != null)
                {
                    this.NavigationService.Navigate(doorDef);
                }

            }
            else if (strmenuItem == "Send Trailer To Yard")
            {
                // Same lookup, confirmation and result handling as the return branch, but calls
                // DockToYard with a fixed "N" flag.
                trailerNumber = this.ParamTrailer;
                trailerLength = "";
                trailerStatus = "";

                getTrailerInfo(this.ParamTrailer, 1); // get TrailerLength,Status, EQUIPMENTID
                if ((trailerLength == "") || (trailerStatus == "") || (trailerType == ""))
                {
                    getTrailerInfo(this.ParamTrailer, YM_Retry); // get TrailerLength,Status, EQUIPMENTID
                }
                locationNumber = ParamDoor;
                if (MsgBox("Has trailer " + this.ParamTrailer + " at door " + this.ParamDoor + "-TLR been sent to the yard?", "Send Trailer To Yard", true, true))
                {
                    try
                    {
                        string strResult = string.Empty;
                        DataTable dtResults = locationPresenter.DockToYard(ref strResult, this.ParamDoor, this.ParamTimestamp, "N");
                        if (strResult == "N")
                        {
                            CallYardManagementAPI();
                            this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);

                        }
                        else if (strResult == "W")
                        {
                            CallYardManagementAPI();
                            this.refresh();
                            lblsuccess.Content = dtResults.Rows[0]["HELPMESSAGE"].ToString().Trim();
                        }
                        else
                        {
                            this.showError(dtResults);
                        }

                    }
                    catch (DataLayerCustomException exDbException)
                    {
                        DataLayerException(exDbException);
                    }
                    catch (ServiceLayerCustomException exDbException)
                    {
                        MsgBox(exDbException.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                    catch (Exception ex)
                    {
                        String strMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:MenuItem_Click Errormessage: " + ex.Message;
                        MsgBox(strMessage, "MobileSupervisor", false);
                    }
                }
            }
            else if (strmenuItem == "Bring Trailer To Dock")
            {
                // Bringing a trailer to the dock skips the trailer lookup and the JSON post; only
                // the presenter call and the rebind or error display run.
                if (MsgBox("Is trailer " + this.ParamTrailer + " at door " + this.ParamDoor + "-TLR?", "Bring Trailer To Dock", true, true))
                {
                    try
                    {
                        string strResult = string.Empty;
                        DataTable dtResults = locationPresenter.YardToDock(ref strResult, this.ParamDoor, this.ParamTimestamp);
                        if (strResult == "N")
                        {

                            this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);

                        }
                        else if (strResult == "W")
                        {

                            this.refresh();
                            lblsuccess.Content = dtResults.Rows[0]["HELPMESSAGE"].ToString().Trim();
                        }
                        else
                        {
                            this.showError(dtResults);
                        }

                    }
                    catch (DataLayerCustomException exDbException)
                    {
                        DataLayerException(exDbException);
                    }
                    catch (ServiceLayerCustomException exDbException)
                    {
                        MsgBox(exDbException.Errormessage.ToString(), "MobileSupervisor", false);
                    }
                    catch (Exception ex)
                    {
                        String strMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:MenuItem_Click Errormessage: " + ex.Message;
                        MsgBox(strMessage, "MobileSupervisor", false);
                    }
                }
            }
        }

        /// <summary>
        /// Retries the equipment lookup until both length and status are non-empty, then retries
        /// the manifest lookup until the type is non-empty, each at most retrys times. With retrys
        /// 3 and a lookup that succeeds on its second try, that loop makes two calls. With retrys 0
        /// neither loop runs and the fields keep their current values.
        /// </summary>
        private void getTrailerInfo(string trailerNum, Int32 retrys)
        {
            for (int i = 0; i < retrys; i++)
            {
                getTraierLength(trailerNum);
                if (trailerLength != "" && trailerStatus != "")
                {
                    break;
                }
            }
            for (int i = 0; i < retrys; i++)
            {
                trailerType = getTrailerType();
                if (trailerType != "")
                {
                    break;
                }
            }
        }


        /// <summary>
        /// Classifies the trailer at ParamDoor from the first row of its manifest search: "EMPTY"
        /// when TOTALBILLSPENDING is "0", "TRAP" when MANIFESTNUMBER starts with "VM", otherwise
        /// the trimmed MANIFESTCLASS. A non-"N" result or a caught exception gives an empty string,
        /// which makes getTrailerInfo try again.
        /// </summary>
        private string getTrailerType()
        {
            try
            {
                string result = string.Empty;
                dtManifest = manifestPresenter.searchManifest(ref result, this.ParamDoor, "D");

                if (result == "N")
                {

                    // The order of checks matters: a manifest with no pending bills is "EMPTY"
                    // even if its number starts with "VM". A manifest number shorter than 2
                    // characters throws and ends in the generic catch.
                    if (dtManifest.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() == "0")
                        return "EMPTY";
                    else if (dtManifest.Rows[0]["MANIFESTNUMBER"].ToString().Substring(0, 2) == "VM")
                        return "TRAP";
                    else
                        return dtManifest.Rows[0]["MANIFESTCLASS"].ToString().Trim();
                }
                else
                    return "";
            }
            catch (DataLayerCustomException exDbException)
            {
                DataLayerException(exDbException);
            }
            catch (ServiceLayerCustomException exDbException)
            {
                MsgBox(exDbException.Errormessage.ToString(), "MobileSupervisor", false);
            }
            catch (Exception ex)
            {
                String strMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:getTraierLength Errormessage: " + ex.Message;
                MsgBox(strMessage, "MobileSupervisor", false);
            }
            return "";
        }
        /// <summary>
        /// Fetches the first page (15 rows, ID ascending) of equipment matching trailerNumber and
        /// takes TRAILERLENGTH and LOCALUNITSTATUS from its first row. The query reads the
        /// trailerNumber field rather than the Unit argument, so callers set trailerNumber first,
        /// as MenuItem_Click does. A non-"N" result clears both values; a caught exception leaves
        /// them unchanged.
        /// </summary>
        private void getTraierLength(string Unit)
        {
            try
            {
                string result = string.Empty;
                Int32 rescount = 0;

                dtGetEquipments = locationPresenter.GetEquipments(ref result, 1, 15, "ID", "ASC"
                    , ref rescount, Convert.ToInt32(objLoginType.FacilityID), trailerNumber, 0, "*", "Y");
                if (result == "N")
                {
                    trailerLength = dtGetEquipments.Rows[0]["TRAILERLENGTH"].ToString().Trim();
                    trailerStatus = dtGetEquipments.Rows[0]["LOCALUNITSTATUS"].ToString().Trim();
                }
                else
                {
                    trailerLength = "";
                    trailerStatus = "";
                }
            }
            catch (DataLayerCustomException exDbException)
            {
                DataLayerException(exDbException);
            }
            catch (ServiceLayerCustomException exDbException)
            {
                MsgBox(exDbException.Errormessage.ToString(), "MobileSupervisor", false);
            }
            catch (Exception ex)
            {
                String strMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:getTraierLength Errormessage: " + ex.Message;
                MsgBox(strMessage, "MobileSupervisor", false);
            }

        }
        /// <summary>
        /// Posts the current trailer details as JSON to the URL from CommonMethods.getUrl. The body
        /// is built by string concatenation with the keys DoorNumber, TrailerLength, TypeOfTrailer,
        /// TrailerNumber, TerminalStatus and TerminalID. Any exception is swallowed, so a failed
        /// post does not stop the rebind that follows it.
        /// </summary>
        private void CallYardManagementAPI()
        {
            try
            {
                // TerminalID is the facility number without its first two characters, e.g. "AB123"
                // gives "123"; a shorter number throws, which the empty catch absorbs. This reads
                // the backing field directly, bypassing the lazy default of objLoginType.
                var strLocationNumber = this._logintype.FacilityNumber.Substring(2);
                this.jsonstring = "{"
                   + "\"DoorNumber\":\"" + locationNumber + "\""
                   + ",\"TrailerLength\":\"" + trailerLength + "\""
                   + ",\"TypeOfTrailer\":\"" + trailerType + "\""
                   + ",\"TrailerNumber\":\"" + trailerNumber + "\""
                   + ",\"TerminalStatus\":\"" + trailerStatus + "\""
                   + ",\"TerminalID\":\"" + strLocationNumber + "\""
                   + "}";


                var commonmethod = new CommonMethods();
                var url = commonmethod.getUrl();
                commonmethod.CallAPI(url, this.jsonstring);
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Cancels a refresh whose URI is exactly StaticPage.xaml; any other navigation proceeds.
        /// </summary>
        private void NavigationService_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            if (e.NavigationMode == System.Windows.Navigation.NavigationMode.Refresh && e.Uri.OriginalString == "StaticPage.xaml")
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Turns the first row's CODE into a message: FMA0002 asks the user to refresh, the other
        /// listed codes use ErrorCodes descriptions, and unknown codes show the row's HELPMESSAGE.
        /// The table needs at least one row with CODE and HELPMESSAGE columns.
        /// </summary>
        private void showError(DataTable dtReasons)
        {
            if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0002")
                MsgBox("Something Has Changed - Please Refresh", "MobileSupervisor", false);
            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")
                MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false);
            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")
                MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false);
            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")
                MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false);
            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")
                MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false);
            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0007")
                MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false);
            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0027")
                MsgBox(ErrorCodes.GetErrorDescription("FMA0027"), "MobileSupervisor", false);
            else
                MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false);

        }

        /// <summary>
        /// Shared data-layer handler: a message containing "communication error" is replaced by the
        /// NETWORKERROR description, and anything else is shown as it is.
        /// </summary>
        private void DataLayerException(DataLayerCustomException ex)
        {
            if (ex.Errormessage.Contains("communication error"))
                MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false);
            else
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false);
        }

        /// <summary>
        /// Re-queries the current page with the current filters and sort.
        /// </summary>
        public void refresh()
        {
            this.BindLocationData(strDoor, strDefinition, strAlert, strHeld, strDoorStatus, strType, strActivity, strActivityStatus, strTrailer);
        }


        /// <summary>
        /// Location id of the last row acted on: ID in dock mode, LOCATIONID in profile mode.
        /// </summary>
        public string ParamLocationID { get; set; }

        /// <summary>
        /// The three definition buttons of a profile-mode row pass stack position "0", "1" or "2",
        /// for mouse and touch alike.
        /// </summary>
        private void btnDefinition1_Click(object sender, RoutedEventArgs e)
        {
            btnDefinition1_Click(sender, "0");
        }

        private void btnDefinition1_TouchUp(object sender, TouchEventArgs e)
        {
            btnDefinition1_Click(sender, "0");
        }

        private void btnDefinition2_Click(object sender, RoutedEventArgs e)
        {
            btnDefinition1_Click(sender, "1");
        }

        private void btnDefinition2_TouchUp(object sender, TouchEventArgs e)
        {
            btnDefinition1_Click(sender, "1");
        }
        private void btnDefinition3_Click(object sender, RoutedEventArgs e)
        {
            btnDefinition1_Click(sender, "2");
        }

        private void btnDefinition3_TouchUp(object sender, TouchEventArgs e)
        {
            btnDefinition1_Click(sender, "2");
        }

        /// <summary>
        /// Definition button in a profile-mode row: copies door-level fields plus the chosen
        /// stack's definition, unit and id into the Param* fields, picks Load or Unload mode and
        /// opens frmProfileDefinition with the stack position. The profile table has no timestamp
        /// column, and ParamTimestamp is sent blank.
        /// </summary>
        private void btnDefinition1_Click(object sender, string stackPosition)
        {

            var row = (sender as Button).GetVisualParent<DataGridRow>();
            string strMode = string.Empty;


            if (row != null)
            {
                var rowIndex = row.GetIndex();
                this.ParamDoor = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["LOCATIONDISPLAY"].ToString().Trim();
                this.ParamActivity = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["LOCACTIVITYSHORTDESC"].ToString().Trim();
                this.ParamStatus = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["ACTSTATUSSHORTDESC"].ToString().Trim();
                this.ParamDoorStatus = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["DOORSTATUS"].ToString().Trim();
                // Profile rows carry LOCATIONID rather than the dock table's ID.
                this.ParamLocationID = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["LOCATIONID"].ToString();
                if (stackPosition == "0")
                {
                    // Position 0 is Load only when the action is "load" in any letter case;
                    // anything else, including "strip", is Unload.
                    strMode = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["DEFINITIONACTION_0"].ToString().Trim().ToLower() == "load" ? "Load" : "Unload";
                    this.ParamDefinition = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["USEDISPLAY_0"].ToString().Trim();
                    this.ParamTrailer = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["UNIT_0"].ToString().Trim();
                    this.ParamTimestamp = "";
                    this.ParamProfileDefinitionID = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["DEFINITIONID_0"].ToString().Trim();
                }
                else if (stackPosition == "1")
                {
                    string strDef_Code = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["DEFINITIONACTION_1"].ToString().Trim().ToLower();
                    this.ParamDefinition = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["USEDISPLAY_1"].ToString().Trim();
                    this.ParamTrailer = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["UNIT_1"].ToString().Trim();
                    this.ParamTimestamp = "";
                    this.ParamProfileDefinitionID = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["DEFINITIONID_1"].ToString().Trim();

                    // Positions 1 and 2 use the opposite default: "unload" or "strip" gives Unload
                    // and anything else gives Load, so an action of "flip" means Unload at
                    // position 0 but Load at positions 1 and 2.
                    if (strDef_Code == "unload" || strDef_Code == "strip")
                    {
                        strMode = "Unload";
                    }
                    else
                    {
                        strMode = "Load";
                    }

                }

                else
                {
                    
                    string strDef_Code = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["DEFINITIONACTION_2"].ToString().Trim().ToLower();
                   
                    this.ParamDefinition = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["USEDISPLAY_2"].ToString().Trim();

                    this.ParamTrailer = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["UNIT_2"].ToString().Trim();
                    this.ParamTimestamp = "";
                    this.ParamProfileDefinitionID = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["DEFINITIONID_2"].ToString().Trim();

                    if (strDef_Code == "unload" || strDef_Code == "strip")
                    {
                        strMode = "Unload";
                    }
                    else
                    {
                        strMode = "Load";
                    }
                }
            }
            // Positions other than "0" and "1" fall to the position-2 branch; when no row was
            // found, strMode is empty and the earlier Param* values are passed.
            DockSupervisor.View.frmProfileDefinition doorDef = new DockSupervisor.View.frmProfileDefinition(strMode, this.ParamDoor, this.ParamDefinition, this.ParamActivity, this.ParamStatus, 
                this.ParamDoorStatus, this.ParamTimestamp, this.ParamProfileDefinitionID, this.ParamTrailer, this.ParamLocationID,stackPosition);

            if (this.NavigationService != null)
            {
                this.NavigationService.Navigate(doorDef);
            }
        }

        /// <summary>
        /// Trailer buttons of the three stack positions pass "0", "1" or "2", for touch and click
        /// alike.
        /// </summary>
        private void Tlr_btn_0_TouchUp(object sender, TouchEventArgs e)
        {
            Tlr_btn_Click(sender, "0");
        }

        private void Tlr_btn_0_Click(object sender, RoutedEventArgs e)
        {
            Tlr_btn_Click(sender, "0");
        }

        private void Tlr_btn_1_TouchUp(object sender, TouchEventArgs e)
        {
            Tlr_btn_Click(sender, "1");
        }

        private void Tlr_btn_1_Click(object sender, RoutedEventArgs e)
        {
            Tlr_btn_Click(sender, "1");
        }

        private void Tlr_btn_2_TouchUp(object sender, TouchEventArgs e)
        {
            Tlr_btn_Click(sender, "2");
        }

        private void Tlr_btn_2_Click(object sender, RoutedEventArgs e)
        {
            Tlr_btn_Click(sender, "2");
        }

        /// <summary>
        /// Trailer button in a profile-mode row: reads the door and the chosen stack's definition
        /// id, then opens frmManifestDetails with type "D", or a fresh frmDockView when the button
        /// text is blank.
        /// </summary>
        private void Tlr_btn_Click(object sender, string stackPostion)
        {
            Int32 RowID = 0;
            string strDoor = string.Empty;
            string strDef = "D";
            var button = sender as Button;
            var row = (sender as Button).GetVisualParent<DataGridRow>();

            if (row != null)
            {
                var rowIndex = row.GetIndex();
                strDoor = ((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["LOCATIONDISPLAY"].ToString().Substring(0, 3);
                // The id comes from DEFINITIONID_n of the chosen position; an empty slot makes
                // Convert.ToInt32 throw FormatException, and this method has no catch.
                if (stackPostion == "0")
                {
                    RowID = Convert.ToInt32(((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["DEFINITIONID_0"].ToString());
                }
                else if (stackPostion == "1")
                {
                    RowID = Convert.ToInt32(((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["DEFINITIONID_1"].ToString());
                }
                else
                {
                    RowID = Convert.ToInt32(((DataRowView)row.DataContext).Row.Table.Rows[rowIndex]["DEFINITIONID_2"].ToString());
                }
            }

            if (button.Content.ToString().Trim() != string.Empty)
            {
                var frmManifest = new frmManifestDetails(strDoor, strDef, RowID);
                if (this.NavigationService != null) this.NavigationService.Navigate(frmManifest);
            }
            else
            {
                var frm = new frmDockView();
                if (this.NavigationService != null) this.NavigationService.Navigate(frm);
            }
        }

        /// <summary>
        /// Per-combo drag trackers for the TouchMove/TouchUp pairs: the last touch point plus the
        /// lowest and highest Y seen, with 0 meaning no drag in progress.
        /// </summary>
        private TouchPoint _movePointgridsts;
        private double _minimumgridsts;
        private double _maximumgridsts;
        /// <summary>
        /// Location id taken from ItemArray[0] of the last door button's row and sent to
        /// GetDoorOptions.
        /// </summary>
        private string rowId;
        private TouchPoint _movePointgridact;
        private double _minimumgridact;
        private double _maximumgridact;
        private TouchPoint _movePointgridtype;
        private double _minimumgridtype;
        private double _maximumgridtype;
        private TouchPoint _movePointgridactsts;
        private double _minimumgridactsts;
        private double _maximumgridactsts;
        private TouchPoint _movePointgridheld;
        private double _minimumgridheld;
        private double _maximumgridheld;
        private TouchPoint _movePointgridalert;
        private double _minimumgridalert;
        private double _maximumgridalert;
        /// <summary>
        /// Snapshot of the last row acted on, shared by the row button handlers, MenuItem_Click and
        /// the trailer helpers.
        /// </summary>
        private string ParamDoor;
        private string ParamDefinition;
        private string ParamProfileDefinitionID;
        private string ParamActivity;
        private string ParamStatus;
        private string ParamDoorStatus;
        private string ParamTrailer;
        private string ParamTimestamp;
        /// <summary>
        /// Last manifest search result, read by getTrailerType.
        /// </summary>
        private DataTable dtManifest = new DataTable();
        /// <summary>
        /// Extra lookup attempts from rule YM-RTV-RTY; 0 when that rule reports "Y".
        /// </summary>
        private int YM_Retry;
        private LoginType _logintype;
        /// <summary>
        /// True while code sets combo indexes; the SelectionChanged handlers do nothing while it is
        /// set.
        /// </summary>
        bool codeTriggered = false;
        public const string catagory_Check = "CKITM";
        public const string catagory_Rate = "RDITM";
        /// <summary>
        /// Last list built by GetQuestions, returned again when a later call fails.
        /// </summary>
        private List<SurveyActionQuestions> _SurveyQuestions;
        /// <summary>
        /// Last equipment search result, read by getTraierLength.
        /// </summary>
        private DataTable dtGetEquipments = new DataTable();
        /// <summary>
        /// Closes the last tooltip opened, if there is one.
        /// </summary>
        private void CloseToolTip()
        {
            if (toolTip != null)
            {
                toolTip.IsOpen = false;
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the tooltip is closed
        /// through the dispatcher rather than directly; Stop makes this a single close 3 seconds
        /// after the timer started.
        /// </summary>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            Timer.Stop();
            Application.Current.Dispatcher.BeginInvoke(new Action(CloseToolTip), System.Windows.Threading.DispatcherPriority.Send);
        }
        /// <summary>
        /// Opens the sender's ToolTip on touch after closing any previous one, then starts the
        /// close timer. The sender's ToolTip property must hold a ToolTip object, not plain
        /// content, or the cast throws.
        /// </summary>
        private void tctb_TouchEnter(object sender, TouchEventArgs e)
        {
            CloseToolTip();
            toolTip = (ToolTip)((FrameworkElement)sender).ToolTip;
            toolTip.IsOpen = true;
            Timer.Start();
        }

        /// <summary>
        /// Mouse counterpart of tctb_TouchEnter with the same steps.
        /// </summary>
        private void tctb_MouseEnter(object sender, MouseEventArgs e)
        {
            CloseToolTip();
            toolTip = (ToolTip)((FrameworkElement)sender).ToolTip;
            toolTip.IsOpen = true;
            Timer.Start();
        }
    }
}
