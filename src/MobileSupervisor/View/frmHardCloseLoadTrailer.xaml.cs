/*
 * Drives the hard close of a loaded trailer: the constructor reads the location summary and the
 * manifest header, the freight tabs page through manifest and active bills, and a wizard collects
 * check, rate and final answers and a seal. GetAnswers copies the visible wizard controls into
 * three dictionaries keyed by question id, and ManifestQueAns keeps bill choices across grid
 * pages. rbtnSurvey_Checked must validate the close and load the questions before the wizard can
 * page. btnOpen_Click picks CloseTrailer or CloseTrailerWithNoBills from the loaded bill count;
 * both send the answer XML through ChangeTrailerActivity and then post the trailer to a yard API.
 */
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.Controls;
using MobileSupervisor.View.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmHardCloseLoadTrailer.xaml
    /// </summary>
    public partial class frmHardCloseLoadTrailer : Page, ISurveyview, IManifestView,ICubeView, ILocationview
    {
         /// <summary>
         /// Each presenter is built in the constructor with this page as its view. Their data calls
         /// return a DataTable and fill a ref out flag. Throughout the page a non-null table with
         /// flag "N" is taken as success; otherwise the CODE column of the first row picks the
         /// message that is shown.
         /// </summary>
         private CubePresenter cubePresenter;
        /// <summary>
        /// Holds the cubing page that validHardClose creates when the server asks for a cube before
        /// closing. That page is either navigated to or run through CubingProcess without being
        /// shown.
        /// </summary>
        frmTrailerCubing pagefrmTrailerCubing;
        /// <summary>
        /// Set by MsgBox1 and kept as a field so that CloseTrailer can read ButtonContent after the
        /// dialog has closed. It stays null until MsgBox1 has run once.
        /// </summary>
        frmHardCloseTrailerPopup frmAlert;
        /// <summary>
        /// Number of extra trailer status lookups that CallYardManagementAPI makes when the first
        /// lookup returns an empty status. GetRuleCodeValue sets it once in the constructor, and 0
        /// means no extra attempt is made.
        /// </summary>
        int YM_retry;
        /// <summary>
        /// Trimmed manifest class from the location summary. CheckDefaultSeal, the send-to-yard
        /// rule scan in btnWzNext_Click and the trailer type sent to the yard API all compare it
        /// with "CITY" or "ROAD".
        /// </summary>
        string strManifestclass { get; set; }

        /// <summary>
        /// Raw cube tables kept for the open tab: the trailer spec rows read in
        /// PopulateCubingSection and the manifest cubing row read in BindTrailerCubicSection.
        /// </summary>
        public DataTable dtTrailerSpecs { get; set; }
        public DataTable dtManifestCubing { get; set; }
       
        /// <summary>
        /// Percent of the trailer cube used by the four sections. UpdateGridValues recomputes it
        /// and shows it in txtAllPct.
        /// </summary>
        private int TrailerCubeThisLeg { get; set; }
        private string UpdateTimestamp { get; set; }
        
        /// <summary>
        /// String buffers for the section selected in dgvSection; they are not UI controls.
        /// SetGridSelection copies a row into them, CalculateFullPercentage recomputes feet and
        /// percentage from floor and height, and UpdateGridValues writes all four values back into
        /// lstCubicSection. The three calls must run in that order.
        /// </summary>
        private string txtCubicFeet { get; set; }
        private string txtCubicPercentage { get; set; }
        private string txtFloor { get; set; }
        private string txtHeight { get; set; }
        /// <summary>
        /// Copied from the multi-trailer out value of validHardClose. CloseTrailer asks whether
        /// this is a final close when the value is "Y", asks for a plain confirmation when it is
        /// "N", and refuses any other value, including null before validation has run.
        /// </summary>
        private string PromptFinalClose { get; set; }
        /// <summary>
        /// Seal number remembered when Next leaves the seal page. Back from the check pages and
        /// CheckDefaultSeal write it back into txtVarifyNumber.
        /// </summary>
        private string strVarifyNumber { get; set; }
        /// <summary>
        /// Taken from the held location. "N" removes the rate step from the wizard and opens the
        /// wizard on the seal page. It also makes Next on the seal page compute the send-to-yard
        /// flag and, with no loaded bills, close at once.
        /// </summary>
        private string surveyRequiredAtFacility { get; set; }
        /// <summary>
        /// Send-to-yard flag passed to every ChangeTrailerActivity call. It starts as "N" and is
        /// recomputed from the MBLOD rule set only on the seal page, and only when the survey is
        /// not required.
        /// </summary>
        private string strSendtoYardFlag { get; set; }
        LocationPresenter locationPresenter;
        ManifestPresenter manifestPresenter;
        SurveyPresenter surveryPresenter;
        /// <summary>
        /// Backing field for objLoginType. The underscore fields below are copied from the
        /// HoldActive in the constructor or filled from the manifest header.
        /// </summary>
        LoginType _logintype;
        int _facilityid;
        string _DoororBay;
        string _LocationNumber;
        string _LocationUpdatedTimestamp;
        long _locationid;
        /// <summary>
        /// Held location passed to the constructor. The trailer number, length and location number
        /// for the yard API come from it, and it is handed on to frmTrailerCubing.
        /// </summary>
        HoldActive _objholdActive;
        /// <summary>
        /// Ids and manifest number read from the first row of the manifest search in
        /// DisplayManifestHeader. btnOpen_Click checks whether the first two characters of
        /// _ManifestNumber are "VM" to choose the trailer type.
        /// </summary>
        string _OriginID;
        string _DestinationID;
        string _CurrentID;
        string _ManifestNumber;
        
        /// <summary>
        /// Creates an empty LoginType when the backing field is null, so a read never returns null
        /// even if the application property held none.
        /// </summary>
        public LoginType objLoginType
        {
            get
            {
                if (_logintype == null) { _logintype = new LoginType(); }
                return _logintype;
            }
            set { _logintype = value; }
        }


        #region Manifest Properties
        /// <summary>
        /// PageIndex is 1-based and startIndex is the 0-based row offset of the current page. The
        /// Prev and Next handlers move both together, and ResetpageIndex resets them.
        /// </summary>
        private int PageIndex { get; set; }
        /// <summary>
        /// TotalRecords holds the row count of whichever grid was bound last. GetManifDataTable
        /// sets it from the server count and GetAManifDataTable from the number of active-bill
        /// rows.
        /// </summary>
        private int TotalRecords { get; set; }
        private int startIndex { get; set; }
        /// <summary>
        /// Holds one QuestionAnswerManifest per bill id with its LOB, Lock and NA choices, and it
        /// outlives paging. GetManifestAnswers records the visible rows before a page changes,
        /// RestoreManifestAnswers reapplies them, and GetManifestXML serializes the whole list on
        /// save.
        /// </summary>
        ArrayList ManifestQueAns = new ArrayList();
        /// <summary>
        /// Current server page of manifest bills; GetManifDataTable copies its rows into the
        /// display table.
        /// </summary>
        private DataTable dtManifest { get; set; }
        /// <summary>
        /// All active bills of the manifest; GetAManifDataTable pages through it locally.
        /// </summary>
        private DataTable dtAManifest { get; set; }
        /// <summary>
        /// Total bill count from the out parameter of GetManifestDetails. It is copied into
        /// TotalRecords when the grid table is built.
        /// </summary>
        private int manifestRecCount { get; set; }
        private int aManifestRecCount { get; set; }
        /// <summary>
        /// Answer XML built by GetManifestXML and sent by btnSaveManifest_Click.
        /// </summary>
        private string strManifestXML { get; set; }
        /// <summary>
        /// Defaults of "N" and "Y" until validHardClose replaces them. LoadFinalItemQuestions
        /// preselects the "Has Hazmat" and "Can Add Freight" toggles from these values.
        /// </summary>
        private string ishazmat { get; set; }
        private string canAddFreight { get; set; }
        /// <summary>
        /// Manifest id from the header row, 0 until a header is found. The constructor loads active
        /// bills, and tcBill_SelectionChanged rebinds, only when it is non-zero. It is sent with
        /// each cube, save and close request.
        /// </summary>
        private int ManifestID { get; set; }
        /// <summary>
        /// Transaction id returned when the manifest answers are saved. It is 0 until then and is
        /// passed unchanged into ChangeTrailerActivity.
        /// </summary>
        private int ManifestTransationID { get; set; }
        /// <summary>
        /// Bill filter sent to the server and used to pick the header totals: "L" for loaded, a
        /// single space for pending or active, and "*" for all.
        /// </summary>
        private string strLoadFilter { get; set; }

       
        /// <summary>
        /// Cube sections for the open tab. lstCubicSection is the grid source and holds A, B, C and
        /// D in that order; the four letter lists are built from the manifest cubing row and
        /// concatenated into it.
        /// </summary>
        List<CubicSection> lstCubicSection = new List<CubicSection>();
        List<CubicSection> lstCubicASection = new List<CubicSection>();
        List<CubicSection> lstCubicBSection = new List<CubicSection>();
        List<CubicSection> lstCubicCSection = new List<CubicSection>();
        List<CubicSection> lstCubicDSection = new List<CubicSection>();
        /// <summary>
        /// Trailer spec rows for the fixed 20-foot length requested in PopulateCubingSection.
        /// CalculateFullPercentage reads the last entry and UpdateGridValues reads the first.
        /// </summary>
        List<TrailerSpec> TrailerSpecList = new List<TrailerSpec>();
        private int MaxPageSize = 1000;
        /// <summary>
        /// Six manifest bills per page. The value is used for the server page request and for local
        /// paging of active bills.
        /// </summary>
        private int PageSize = 6;
        /// <summary>
        /// Bill rows produced by AddRecordToBillGrid; btnNext_Click bounds currentPageIndex by
        /// their count.
        /// </summary>
        List<Bill> Bills = new List<Bill>();

        #endregion
        #region Hard Close Properties
        /// <summary>
        /// Answered questions keyed by QuestionId, one dictionary per panel: check, rate and final.
        /// GetAnswers keeps them in step with the controls, and CreateXMLFileForHardClose turns all
        /// three into the response XML sent with the close. Each entry is the same object as a
        /// control's tag, so a later change to the answer shows through.
        /// </summary>
        Dictionary<long, SurveyActionQuestions> FinalCheckAnswerList = new Dictionary<long, SurveyActionQuestions>();
        Dictionary<long, SurveyActionQuestions> FinalRateAnswerList = new Dictionary<long, SurveyActionQuestions>();
        Dictionary<long, SurveyActionQuestions> FinalAnswerList = new Dictionary<long, SurveyActionQuestions>();
        /// <summary>
        /// Survey tables as the presenter returned them before mapping. GetQuestions and
        /// GetSurveyActionControls keep the latest ones here.
        /// </summary>
        public DataTable dtQuestions { get; set; }
        public DataTable dtSurveyControls { get; set; }
        /// <summary>
        /// Questions split by category code in rbtnSurvey_Checked. Each list is paged three at a
        /// time into its own panel.
        /// </summary>
        List<SurveyActionQuestions> _checkQuestions = new List<SurveyActionQuestions>();
        List<SurveyActionQuestions> _rateQuestions = new List<SurveyActionQuestions>();
        List<SurveyActionQuestions> _FinalQuestions = new List<SurveyActionQuestions>();

        /// <summary>
        /// Page index for the Bills list. btnNext_Click and btnPreview_Click move it, and
        /// LoadQuestions_back also uses it.
        /// </summary>
        private int currentPageIndex = 0;
        /// <summary>
        /// Category codes that select the check, rate and final questions from the survey question
        /// rows.
        /// </summary>
        public const string catagory_Check = "CKITM";
        public const string catagory_Rate = "RDITM";
        public const string catagory_Final = "FINAL";
        /// <summary>
        /// Set once the check pages are passed. Nothing on this page sets it back to false, so from
        /// then on CaluculatePercentage always shows 100.
        /// </summary>
        bool isLastPage= false;

        /// <summary>
        /// Questions shown per wizard page. All Skip/Take paging and all last-page tests below use
        /// this value.
        /// </summary>
        private const int maxShowRecord = 3;
        List<SurveyActionControls> _SurveyActionControls;
        List<SurveyActionQuestions> _SurveyQuestions;
        /// <summary>
        /// Page index for each wizard panel. Back can take checkPageIndex and FinalPageIndex below
        /// 0; the loaders then show the first page, because Skip with a negative count skips
        /// nothing.
        /// </summary>
        int checkPageIndex = 0;
        private int ratePageIndex = 0;
        private int FinalPageIndex = 0;

        /// <summary>
        /// Check item lists that GetCheckedSelectedItem merges.
        /// </summary>
        List<SurveyCheckItem> tempFinalSurveyCheckItems = new List<SurveyCheckItem>();
        List<SurveyCheckItem> FinalSurveyCheckItems = new List<SurveyCheckItem>();

        /// <summary>
        /// Values for the yard management call. btnOpen_Click fills trailer number, length,
        /// location and type before any close request, and CallYardManagementAPI adds the status
        /// and builds jsonstring.
        /// </summary>
        string trailerStatus;
        string trailerNumber;
        string trailerLength;
        string locationNumber;
        string trailerType;
        string jsonstring;
        /// <summary>
        /// True when txtBills is non-zero; Check sets it at the start of validHardClose. When it is
        /// false, rbtnSurvey_Checked presses Next by itself, Next on the seal page closes at once
        /// when the survey is not required, and validHardClose cubes without asking.
        /// </summary>
        bool HardCloseflag;
        private const int maxChkListItem = 4;
        #endregion
        #region Constructor / Intialize コンストラクタ
        /// <summary>
        /// constructor コンストラクタ
        /// </summary>
        /// <param name="objholdActive">Held location</param>

        public frmHardCloseLoadTrailer(HoldActive objholdActive)
        {

            // Order matters here. Controls must exist before they are touched, the presenters must
            // exist before DisplayManifestHeader and BindLocationData call them, and objLoginType
            // must be set before the rule code lookup.
            InitializeComponent();
            // Send-to-yard starts as "N"; only the seal step of the wizard can change it.
            strSendtoYardFlag = "N";
            _objholdActive = objholdActive;
            rdbtnFright.IsChecked = true;

            // Copied once; every wizard branch that tests for "N" reads this field.
            surveyRequiredAtFacility = objholdActive.surveyRequiredAtFacility;
            // Defaults for the preset final toggles, used until validHardClose returns the real
            // values.
            ishazmat = "N";
            canAddFreight = "Y";

            // The header button goes back through navigation history, and the footer always
            // returns to Role.xaml.
            footerUnload.ButtonMouseup += footerUnload_ButtonMouseup;
            hedearOpenUnloadPnl.OnButtonClick += hedearOpenUnloadPnl_OnButtonClick;

            // Each presenter is given this page as its view, which is why the page implements the
            // four view interfaces.
            surveryPresenter = new SurveyPresenter(this);
            manifestPresenter = new ManifestPresenter(this);
            cubePresenter = new CubePresenter(this);
            locationPresenter = new LocationPresenter(this);
         
            // The login stored in the application properties. The cast throws if the stored object
            // has another type; a null value leaves the lazy getter to create an empty login.
            objLoginType = (LoginType)App.Current.Properties["objLoginType"];

            #region Manifest
            // The manifest grid starts on page 1 with the loaded filter. The yellow foreground on
            // button1 is also state: Refresh_btn1_Click finds the current view by comparing
            // foregrounds with Brushes.Yellow.
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            strLoadFilter = "L";
            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;
            #endregion

            // Location data copied from the held location. _locationid and
            // _LocationUpdatedTimestamp are sent with every close request.
            _facilityid = objholdActive.Facilityid;
            _DoororBay = objholdActive.DoororBay;
            _locationid = objholdActive.locationid;
            _LocationNumber = objholdActive.LocationNumber; //Door Number numeric
            _LocationUpdatedTimestamp = objholdActive.LocationUpdatedTimestamp;
            
            // Both ids start at 0. DisplayManifestHeader sets ManifestID from the header row when
            // the search succeeds; the transaction id is only set by a manifest save.
            ManifestID = 0;
            ManifestTransationID = 0;
            // Runs with filter "L", so txtBills, txtUnits and txtWt hold loaded totals. Check and
            // CheckDefaultSeal read those fields later.
            DisplayManifestHeader(_LocationNumber, _DoororBay);

            // Sets strManifestclass from the location summary.
            BindLocationData(_objholdActive);//Header 
            // Retry count for the trailer status lookup made after a close.
            YM_retry = GetRuleCodeValue();
           
            // Active bills are only looked up when the header search found a manifest.
            if (ManifestID != 0)
            {
                BindActiveManifestData();
            }
          

        }

        /// <summary>
        /// Reads the rule code named by the fixed string. When outflag_TDTD comes back "Y" the
        /// method returns 0. Otherwise the value in outflag is parsed, so it must hold an integer
        /// string; if it does not, Convert.ToInt32 throws out to the constructor.
        /// </summary>
        private int GetRuleCodeValue()
        {
            string outflag_TDTD = string.Empty;
            string outflag = string.Empty;
            string errdesc = string.Empty;
            surveryPresenter.GetRuleCode(objLoginType,ref outflag_TDTD, "YM-RTV-RTY", ref errdesc, ref outflag);
            if (outflag_TDTD == "Y")
            {
                return 0;
            }
            return Convert.ToInt32(outflag);
        }

        /// <summary>
        /// The header back button returns to the previous page only when the navigation journal has
        /// one.
        /// </summary>
        private void hedearOpenUnloadPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {

            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }


        }

        /// <summary>
        /// The footer leaves the close screen for Role.xaml without saving anything.
        /// </summary>
        private void footerUnload_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
            NavigationService.Navigate(new Uri("Role.xaml", UriKind.Relative));
        }

       

        #endregion

        #region Methods メソッド

        #region Header メソッド

        #region BindBillGrid
        /// <summary>
        /// Fills the Bills list; this method binds no grid.
        /// </summary>
        private void BindBillGrid()
        {
            AddRecordToBillGrid();


        }
        #endregion

        #region 入庫元BindLocationData
        /// <summary>
        /// Looks up the location summary for the held door or bay and keeps its manifest class.
        /// objLoginType never reads as null because of its lazy getter, so the lookup always runs.
        /// </summary>
        private void BindLocationData(HoldActive objholdActive)
        {
            if (objLoginType != null)
            {
                string outflag = string.Empty;

                try
                {
                    //0187153.TLR To 0187
                    string errdesc = string.Empty;
                    string validflag = string.Empty;

                    // The number sent to the service loses the dot and the single character after
                    // it, because Remove(indx, 2) deletes two characters starting at the dot. A
                    // number with no dot is sent as it is.
                    int indx = objholdActive.LocationNumber.Trim().IndexOf(".");

                    String number;
                    number = indx == -1 ? objholdActive.LocationNumber : objholdActive.LocationNumber.Trim().Remove(indx, 2);

                    // Only the first row of the result is used, whether it carries data or an
                    // error code.
                    DataTable dtReasons = locationPresenter.getLocationSummary(ref outflag, objholdActive.Facilityid, objholdActive.DoororBay, number, ref errdesc);

                    // On success MANIFESTCLASS is kept. A DBNull in that column becomes an empty
                    // string through ToString, because the null test only catches a missing
                    // reference.
                    if (dtReasons != null && outflag == "N")
                    {
                        // if a row found set controls
                        strManifestclass = dtReasons.Rows[0]["MANIFESTCLASS"] != null ? dtReasons.Rows[0]["MANIFESTCLASS"].ToString().Trim() : string.Empty;
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")//code FMA0003
                    {
                        // Known error codes are shown with their text from ErrorCodes; any other
                        // code shows the row's HELPMESSAGE.
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")//code FMA0004
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0035")//code FMA0035
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0035").ToString(), "MobileSupervisor", false, false);
                    }

                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException dex)
                {
                    // Data layer errors go through the shared handler, which recognises
                    // communication failures.
                    DataLayerCustomerException(dex);
                }
                catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException sex)
                {
                    MsgBox(sex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    // Unexpected errors are shown with the class name and a method label so that
                    // the message can be traced.
                    string Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindReasonsData Errormessage: " + ex.Message;
                    MsgBox(Errormsg, "MobileSupervisor", false, false);
                }
            }
        }
        #endregion

        /// <summary>
        /// Shows the trailer close popup and keeps it in frmAlert. Unlike with MsgBox, the caller
        /// also reads frmAlert.ButtonContent afterwards, because CloseTrailer tells YES and NO
        /// apart through it rather than through the return value alone.
        /// </summary>
        public bool MsgBox1(string DialogMsg, string Title, bool DisplayCancelButton = false)
        {
            frmAlert = new frmHardCloseTrailerPopup();
            frmAlert.Show(DialogMsg, Title);
            // Without a cancel button the dialog offers only its main button.
            if (!DisplayCancelButton)
                frmAlert.DisplayCancel = System.Windows.Visibility.Hidden;
            // ShowDialog blocks until the popup closes, and its nullable result is unwrapped with
            // Value.
            return frmAlert.ShowDialog().Value;
        }

        #region Messge Box
        /// <summary>
        /// Modal alert used for nearly every message on the page. It returns the dialog result, and
        /// callers treat true as Yes or OK.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                frmAlertPopUp frmAlert = new frmAlertPopUp(DialogMsg, Title);
                frmAlert.Topmost = true;
                // OkButton relabels the main button "YES". The cancel label is always set to "NO",
                // but that button is only shown when DisplayCancelButton is true. Confirmation
                // prompts pass true for both arguments.
                if (OkButton)
                    frmAlert.BtnOKText = "YES";
                frmAlert.BtnCancelText = "NO";

                if (!DisplayCancelButton)
                    frmAlert.DisplayCancel = System.Windows.Visibility.Hidden;
                return frmAlert.ShowDialog().Value;
            }
            catch (Exception exx)
            {
                // Any failure while showing the dialog returns false, which every caller reads as
                // No, so a dialog that cannot be shown never confirms an action.
                return false;
            }
        }
        #endregion

        #region Add Bill to Grid
        /// <summary>
        /// Appends ten Bill entries on each call. Each entry has a generated pro number such as
        /// "0123-04567801" and the same destination, door, flag, units and weight. Repeated calls
        /// keep growing the list by ten.
        /// </summary>
        private void AddRecordToBillGrid()
        {
            for (int i = 0; i < 10; i++)
            {
                Bill newbill = new Bill();
                newbill.ProNumber = GetRandom(3) + "-" + GetRandom(7);
                newbill.Destination = "010-CHA";
                newbill.Door = "010";
                newbill.Flags = "Inspection";
                newbill.Units = "3";
                newbill.Weight = "3100";
                newbill.LOB = "";
                newbill.Lock = "";
                Bills.Add(newbill);
            }
        }

        /// <summary>
        /// Returns "0" followed by length random digits, so the result is one character longer than
        /// length. Random.Next(0, 9) excludes its upper bound, so each digit is 0 to 8; for length
        /// 3 a result might be "0527".
        /// </summary>
        private static string GetRandom(int length)
        {
            Random randNorm = new Random();
            string randormNumber = "0";
            for (int i = 0; i < length; i++)
            {
                randormNumber += randNorm.Next(0, 9);
            }
            return randormNumber;

        }
        #endregion
        #endregion

        #region Hard Clsoe メソッド
        #region Next Button Click
        /// <summary>
        /// Moves the Bills page forward. Bills.Count / 8 is integer division done before the
        /// conversion to double, so Math.Ceiling changes nothing. With 10 bills the limit is 1, and
        /// the index can go from 0 to 1 but no further.
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            if (currentPageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble(Bills.Count/ 8))))
            {
                return;
            }
            else
            {
                currentPageIndex = currentPageIndex + 1;
            }
        }
        #endregion

        #region Previous Button Click
        /// <summary>
        /// Moves the Bills page back, stopping at 0.
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            if (currentPageIndex == 0)
            {
                return;
            }
            else
            {
                currentPageIndex = currentPageIndex - 1;
            }
        }
        #endregion

        #region Get Survey Questions
        /// <summary>
        /// GetSurveyQuestions
        /// </summary>
        private DataTable GetQuestionsDataTable()
        {
            // Loads the survey questions for the hard-close load process code. On success, and on
            // any error other than FMA0007, the table is returned, including an error table after
            // its message has been shown. FMA0007 returns null, which GetQuestions treats as no
            // questions.
            DataTable dtReasons = null;
            string outflag = "";
            int outid = 0;
            string outputXML = string.Empty;
            try
            {
               

                // The arguments are fixed: page 1, page size 100, and the same process code that
                // the close request uses.
                dtReasons = surveryPresenter.getSurveyActionQuestions(ref outflag, 1, 100, ref outid, "Y", "MS-HRC-LOD-TLR", "*", "R");
                if (dtReasons != null && outflag == "N")
                {
                    //if a row found set controls
                }
                else
                {
                    if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")//code FMA9997
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")//code FMA9999
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0007")//code FMA0007
                    {
                        // FMA0007 returns null without a message, so GetQuestions leaves its
                        // cached question list unchanged.
                        dtReasons = null;
                        return dtReasons;

                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
            }

            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException dex)
            {
                DataLayerCustomerException(dex);
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException sex)
            {
                MsgBox(sex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                string Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetQuestionsDataTable Errormessage: " + ex.Message;
                MsgBox(Errormsg, "MobileSupervisor", false, false);
            }
            return dtReasons;
        }
        /// <summary>
        /// Shows a data layer failure. A message containing "communication error" is replaced by
        /// the NETWORKERROR description; any other message is shown as it is.
        /// </summary>
        private void DataLayerCustomerException(ZaltatecIT.ExceptionHelper.DataLayerCustomException ex)
        {
            if (ex.Errormessage.Contains("communication error"))
            {
                MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
            }
            else
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
        }
        /// <summary>
        /// Get Questions EDK-611
        /// </summary>
        /// <returns></returns>
        public List<SurveyActionQuestions> GetQuestions()
        {
            // Maps the question rows into SurveyActionQuestions and caches them in
            // _SurveyQuestions. When the table is null the previous list is returned unchanged,
            // which is null on the first call. A mapping error is shown and also leaves the old
            // list in place.
            string Errormsg = string.Empty;
            try
            {
                dtQuestions = GetQuestionsDataTable();
                if (dtQuestions != null)
                {
                    // Field<Int64> needs the id column to be a 64-bit integer, and the string
                    // fields come back null for DBNull. The validation in btnWzNext_Click compares
                    // IsRequired with "Y".
                    _SurveyQuestions = dtQuestions.AsEnumerable().Select(row =>
                                                         new SurveyActionQuestions
                                                         {
                                                             QuestionId = row.Field<Int64>("SURVEYQUESTIONID"),
                                                             Question = row.Field<string>("SURVEYQUESTIONLONGDESC"),
                                                             ControlType = row.Field<string>("SURVEYQUESTIONTYPECODE"),
                                                             CategoryType = row.Field<string>("SURVEYCATEGORYCODE"),
                                                             QuestionCode = row.Field<string>("SURVEYQUESTIONLONGCODE"),
                                                             IsRequired = row.Field<string>("IsRequired")
                                                         }).ToList();
                }
            }

            catch (Exception ex)
            {
                Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetQuestions Errormessage: " + ex.Message;
                MsgBox(Errormsg, "MobileSupervisor", false, false);
            }
            return _SurveyQuestions;
        }
        #endregion

        #region Get Survey Action Controls
        /// <summary>
        /// Loads the control definitions for the same process code. Error handling matches
        /// GetQuestionsDataTable, except that FMA0007 is shown as a message here and the table is
        /// still returned.
        /// </summary>
        private DataTable GetSurveyActionControlsDataTable()
        {
            DataTable dtReasons = null;
            int outid = 0;
            string outflag = string.Empty;
            try
            {
                dtReasons = surveryPresenter.getSurveyActionControls(ref outflag, ref outid, "MS-HRC-LOD-TLR", "*");
                if (dtReasons != null && outflag == "N")
                {
                    //if a row found set controls
                }
                else
                {
                    if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")//code FMA9997
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")//code FMA9999
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0007")//code FMA0007
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false, false);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
            }

            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException dex)
            {
                DataLayerCustomerException(dex);
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException sex)
            {
                MsgBox(sex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                string Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetSurveyActionControlsDataTable Errormessage: " + ex.Message;
                MsgBox(Errormsg, "MobileSupervisor", false, false);
            }
            return dtReasons;
        }

        /// <summary>
        /// Maps control rows into SurveyActionControls with their question type and category. A
        /// null table makes AsEnumerable throw; the catch shows the error and _SurveyActionControls
        /// keeps its previous value, so the loaders may find null and show nothing.
        /// </summary>
        private void GetSurveyActionControls()
        {
            string Errormsg = string.Empty;
            try
            {
                dtSurveyControls = GetSurveyActionControlsDataTable();
                _SurveyActionControls = dtSurveyControls.AsEnumerable().Select(row =>
                                                     {
                                                         SurveyActionControls controls = new SurveyActionControls();
                                                         controls.ControlType = row.Field<string>("SURVEYQUESTIONTYPECODE");
                                                         // ControlValues joins the five answer texts with
                                                         // commas, and missing texts become empty; two
                                                         // answers give "YES,NO,,," for example. The loaders
                                                         // pass ResultValues of the same object to the
                                                         // controls.
                                                         controls.ControlValues = row.Field<string>("ANSWERTEXT1") + "," + row.Field<string>("ANSWERTEXT2") + "," + row.Field<string>("ANSWERTEXT3") + "," + row.Field<string>("ANSWERTEXT4") + "," + row.Field<string>("ANSWERTEXT5");
                                                         controls.CategoryType = row.Field<string>("SURVEYCATEGORYCODE");
                                                         return controls;

                                                     }).ToList();

            }

            catch (Exception ex)
            {
                Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetSurveyActionControls Errormessage: " + ex.Message;
                MsgBox(Errormsg, "MobileSupervisor", false, false);
            }
        }
        #endregion
        /// <summary>
        /// Copies the answers on the controls now in each panel into the three dictionaries. Only
        /// the current page's questions are on the panels, so answers from other pages stay
        /// untouched. An answered control adds or replaces its entry and an empty one removes it.
        /// It must run before any panel is cleared, which is why btnWzNext_Click calls it first.
        /// </summary>
        public void GetAnswers()
        {
            foreach (object child in stkpnlCheck.Children)
            {
                // Controls are recognised by their exact type name, so a subclass of either
                // control would not match.
                string typename = child.GetType().Name;
                
                    if (typename == "UCToogleButton")
                    {
                        if (!String.IsNullOrEmpty(((child as UCToogleButton).Tag as SurveyActionQuestions).AnswerValue))
                        {
                            // Remove does nothing for a missing key. Removing first lets Add
                            // replace an existing answer without a duplicate-key exception.
                            FinalCheckAnswerList.Remove(((child as UCToogleButton).Tag as SurveyActionQuestions).QuestionId);
                            FinalCheckAnswerList.Add(((child as UCToogleButton).Tag as SurveyActionQuestions).QuestionId, (child as UCToogleButton).Tag as SurveyActionQuestions);
                        }
                        else if (FinalCheckAnswerList.ContainsKey(((child as UCToogleButton).Tag as SurveyActionQuestions).QuestionId))
                            FinalCheckAnswerList.Remove(((child as UCToogleButton).Tag as SurveyActionQuestions).QuestionId);
                    }
                    else if (typename == "RateList")
                    {
                        // RB05 and RB03 check questions are shown as RateList in the check panel.
                        SurveyActionQuestions question = (child as RateList).Tag as SurveyActionQuestions;
                        FinalCheckAnswerList.Remove(question.QuestionId);
                        if (!String.IsNullOrEmpty(question.AnswerValue))
                            FinalCheckAnswerList.Add(question.QuestionId, question);
                    }

            }
            // Rate panel: RateList is the usual control here, and BOLYN questions are handled in
            // the branch below.
            foreach (object child in stkpnlRate.Children)
            {
                string typename = child.GetType().Name;
               
                    if (typename == "RateList")
                    {
                        if (!String.IsNullOrEmpty(((child as RateList).Tag as SurveyActionQuestions).AnswerValue))
                        {
                            FinalRateAnswerList.Remove(((child as RateList).Tag as SurveyActionQuestions).QuestionId);
                            FinalRateAnswerList.Add(((child as RateList).Tag as SurveyActionQuestions).QuestionId, (child as RateList).Tag as SurveyActionQuestions);
                        }
                        else if (FinalRateAnswerList.ContainsKey(((child as RateList).Tag as SurveyActionQuestions).QuestionId))
                        {
                            FinalRateAnswerList.Remove(((child as RateList).Tag as SurveyActionQuestions).QuestionId);
                        }
                    }
                    else if (typename == "UCToogleButton")
                    {
                        // BOLYN rate questions are shown as UCToogleButton in the rate panel.
                        SurveyActionQuestions question = (child as UCToogleButton).Tag as SurveyActionQuestions;
                        FinalRateAnswerList.Remove(question.QuestionId);
                        if (!String.IsNullOrEmpty(question.AnswerValue))
                            FinalRateAnswerList.Add(question.QuestionId, question);
                    }
                

            }
            // Final panel, following the same rules as the check panel.
            foreach (object child in stkpnlFinal.Children)
            {
                string typename = child.GetType().Name;
                
                    if (typename == "UCToogleButton")
                    {
                        if (!String.IsNullOrEmpty(((child as UCToogleButton).Tag as SurveyActionQuestions).AnswerValue))
                        {
                            FinalAnswerList.Remove(((child as UCToogleButton).Tag as SurveyActionQuestions).QuestionId);
                            FinalAnswerList.Add(((child as UCToogleButton).Tag as SurveyActionQuestions).QuestionId, (child as UCToogleButton).Tag as SurveyActionQuestions);
                        }
                        else if (FinalAnswerList.ContainsKey(((child as UCToogleButton).Tag as SurveyActionQuestions).QuestionId))
                            FinalAnswerList.Remove(((child as UCToogleButton).Tag as SurveyActionQuestions).QuestionId);
                    }
                    else if (typename == "RateList")
                    {
                        // RB05 and RB03 final questions are shown as RateList in the final panel.
                        SurveyActionQuestions question = (child as RateList).Tag as SurveyActionQuestions;
                        FinalAnswerList.Remove(question.QuestionId);
                        if (!String.IsNullOrEmpty(question.AnswerValue))
                            FinalAnswerList.Add(question.QuestionId, question);
                    }
                

            }
        }
        /// <summary>
        /// Rebuilds the check panel for page checkPageIndex. Skip(3 * index).Take(3) gives, with 7
        /// questions, questions 1–3 on page 0, 4–6 on page 1 and 7 alone on page 2; a negative
        /// index shows page 0. A question without a control definition of the same type and
        /// category is left out. BOLYN becomes a toggle and RB05 or RB03 a rating list, and any
        /// saved answer is reselected.
        /// </summary>
        private void LoadCheckItemQuestions()
        {
            // The panel is cleared before the early returns, so with no questions or no control
            // definitions it ends up empty.
            stkpnlCheck.Children.Clear();
            
            if (_checkQuestions == null || _checkQuestions.Count == 0)
                return;
            if (_SurveyActionControls == null || _SurveyActionControls.Count == 0)
                return;
            foreach (SurveyActionQuestions question in _checkQuestions.Skip(maxShowRecord * checkPageIndex).Take(maxShowRecord).ToList())
            {
                // The first definition that matches both type and category supplies the answer
                // choices.
                SurveyActionControls control = _SurveyActionControls.Where(p => p.ControlType == question.ControlType && p.CategoryType == question.CategoryType).FirstOrDefault();
                if (control != null)
                {
                    switch (question.ControlType)
                    {

                        // Control types other than the three below are skipped.
                        case "BOLYN":
                            UCToogleButton thisToggleButton = new UCToogleButton
                            {
                                QuestionText = question.Question,
                                CheckState = null,
                                ToogleValues = control.ResultValues,
                                Tag = question
                            };
                            // The handlers write the chosen answer into the question tag and clear
                            // the red prompt.
                            thisToggleButton.ResetButtonClick += thisToggleButton_ResetButtonClick;
                            thisToggleButton.OptionChanged += thisToggleButton_OptionChanged;
                            // A null CheckState shows no choice for an unanswered question.
                            if (String.IsNullOrEmpty(question.AnswerValue))
                            {
                                thisToggleButton.CheckState = null;
                            }
                            else
                                thisToggleButton.SetSelectedRadioButton(question.AnswerValue);

                            stkpnlCheck.Children.Add(thisToggleButton);
                            break;
                        case "RB05":
                            RateList RateListCtrl = new RateList
                            {
                                RadioButtonValues = control.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            RateListCtrl.OptionChanged += thisRateControl_OptionChanged;
                            RateListCtrl.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlCheck.Children.Add(RateListCtrl);
                            break;
                        case "RB03":
                            RateList RateList03Ctrl = new RateList
                            {
                                RadioButtonValues = control.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            RateList03Ctrl.OptionChanged += thisRateControl_OptionChanged;
                            RateList03Ctrl.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlCheck.Children.Add(RateList03Ctrl);
                            break;
                    }
                }

            }
        }
        /// <summary>
        /// Pages the final questions by FinalPageIndex, as the check loader does. A BOLYN question
        /// whose trimmed text is "Has Hazmat" or "Can Add Freight" is always preset from ishazmat
        /// or canAddFreight, whether or not an answer was saved. Other BOLYN questions reselect
        /// their saved answer.
        /// </summary>
        private void LoadFinalItemQuestions()
        {

            stkpnlFinal.Children.Clear();
          
            if (_FinalQuestions == null || _FinalQuestions.Count == 0)
                return;
            if (_SurveyActionControls == null || _SurveyActionControls.Count == 0)
                return;
            foreach (SurveyActionQuestions question in _FinalQuestions.Skip(maxShowRecord * FinalPageIndex).Take(maxShowRecord).ToList())
            {
                SurveyActionControls control = _SurveyActionControls.Where(p => p.ControlType == question.ControlType && p.CategoryType == question.CategoryType).FirstOrDefault();
                if (control != null)
                {
                    switch (question.ControlType)
                    {

                        case "BOLYN":
                            UCToogleButton thisToggleButton = new UCToogleButton
                            {
                                QuestionText = question.Question,
                                CheckState = null,
                                ToogleValues = control.ResultValues,
                                Tag = question
                            };
                            thisToggleButton.ResetButtonClick += thisToggleButton_ResetButtonClick;
                            thisToggleButton.OptionChanged += thisToggleButton_OptionChanged;
                            if (String.IsNullOrEmpty(question.AnswerValue))
                            {
                               
                                // With no saved answer only the two preset questions get a
                                // selection; the others keep CheckState null.
                                switch(thisToggleButton.QuestionText.Trim())
                                {
                                    case "Has Hazmat": if (ishazmat == "Y")
                                            thisToggleButton.SetSelectedRadioButton("YES");
                                        else
                                            thisToggleButton.SetSelectedRadioButton("NO");
                                        break;
                                    case "Can Add Freight": if (canAddFreight == "Y")
                                            thisToggleButton.SetSelectedRadioButton("YES");
                                        else
                                            thisToggleButton.SetSelectedRadioButton("NO");
                                        break;
                                }
                            }
                            else
                            {
                                // A saved answer is still overridden for the two preset questions.
                                switch (thisToggleButton.QuestionText.Trim())
                                {
                                    case "Has Hazmat":
                                        if (ishazmat == "Y")
                                            thisToggleButton.SetSelectedRadioButton("YES");
                                        else
                                            thisToggleButton.SetSelectedRadioButton("NO");
                                        break;
                                    case "Can Add Freight":
                                        if (canAddFreight == "Y")
                                            thisToggleButton.SetSelectedRadioButton("YES");
                                        else
                                            thisToggleButton.SetSelectedRadioButton("NO");
                                        break;
                                    default:
                                        thisToggleButton.SetSelectedRadioButton(question.AnswerValue);
                                        break;
                                }

                            }

                            stkpnlFinal.Children.Add(thisToggleButton);
                            break;
                        case "RB05":
                            RateList RateListCtrl = new RateList
                            {
                                RadioButtonValues = control.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            RateListCtrl.OptionChanged += thisRateControl_OptionChanged;
                            RateListCtrl.SetSelectedRadioButton(question.AnswerValue);
                            // Rating questions in the final category are placed in the final
                            // panel.
                            stkpnlFinal.Children.Add(RateListCtrl);
                            break;
                        case "RB03":
                            RateList RateList03Ctrl = new RateList
                            {
                                RadioButtonValues = control.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            RateList03Ctrl.OptionChanged += thisRateControl_OptionChanged;
                            RateList03Ctrl.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlFinal.Children.Add(RateList03Ctrl);
                            break;
                    }
                }

            }
        }
        /// <summary>
        /// Pages the rate questions by ratePageIndex. It first makes the rate page visible, even
        /// when there is nothing to show, which is how rbtnSurvey_Checked opens the wizard on the
        /// rate step.
        /// </summary>
        private void LoadRateItemQuestions()
        {

            stkPnlRatePage.Visibility = System.Windows.Visibility.Visible;
           
            stkpnlRate.Children.Clear();
           
            if (_rateQuestions == null || _rateQuestions.Count == 0)
                return;
            if (_SurveyActionControls == null || _SurveyActionControls.Count == 0)
                return;
            foreach (SurveyActionQuestions question in _rateQuestions.Skip(maxShowRecord * ratePageIndex).Take(maxShowRecord).ToList())
            {
                SurveyActionControls control = _SurveyActionControls.Where(p => p.ControlType == question.ControlType && p.CategoryType == question.CategoryType).FirstOrDefault();
                if (control != null)
                {
                    // The switch trims ControlType, while the definition match above compares it
                    // untrimmed.
                    switch (question.ControlType.Trim())
                    {

                        case "BOLYN":
                            UCToogleButton thisToggleButton = new UCToogleButton
                            {
                                QuestionText = question.Question,
                                CheckState = null,
                                ToogleValues = control.ResultValues,
                                Tag = question
                            };
                            thisToggleButton.ResetButtonClick += thisToggleButton_ResetButtonClick;
                            thisToggleButton.OptionChanged += thisToggleButton_OptionChanged;
                            if (String.IsNullOrEmpty(question.AnswerValue))
                            {
                                thisToggleButton.CheckState = null;
                            }
                            else
                                thisToggleButton.SetSelectedRadioButton(question.AnswerValue);

                            stkpnlRate.Children.Add(thisToggleButton);
                            break;
                        case "RB05":
                            RateList RateListCtrl = new RateList
                            {
                                RadioButtonValues = control.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            RateListCtrl.OptionChanged += thisRateControl_OptionChanged;
                            RateListCtrl.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlRate.Children.Add(RateListCtrl);
                            break;
                        case "RB03":
                            RateList RateList03Ctrl = new RateList
                            {
                                RadioButtonValues = control.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            RateList03Ctrl.OptionChanged += thisRateControl_OptionChanged;
                            RateList03Ctrl.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlRate.Children.Add(RateList03Ctrl);
                            break;
                    }
                }

            }
        }
        /// <summary>
        /// Not Used
        /// </summary>
        private void LoadQuestions_back()
        {
            // Pages the full question list by currentPageIndex into the check panel, using the
            // same control rules as LoadCheckItemQuestions.
            stkpnlCheck.Children.Clear();
            if (_SurveyQuestions == null || _SurveyQuestions.Count == 0)
                return;
            if (_SurveyActionControls == null || _SurveyActionControls.Count == 0)
                return;
            foreach (SurveyActionQuestions question in _SurveyQuestions.Skip(maxShowRecord * currentPageIndex).Take(maxShowRecord).ToList())
            {
                SurveyActionControls control = _SurveyActionControls.Where(p => p.ControlType == question.ControlType && p.CategoryType == question.CategoryType).FirstOrDefault();
                if (control != null)
                {
                    switch (question.ControlType)
                    {

                        case "BOLYN":
                            UCToogleButton thisToggleButton = new UCToogleButton
                            {
                                QuestionText = question.Question,
                                CheckState = null,
                                ToogleValues = control.ResultValues,
                                Tag = question
                            };
                            thisToggleButton.ResetButtonClick += thisToggleButton_ResetButtonClick;
                            thisToggleButton.OptionChanged += thisToggleButton_OptionChanged;
                            if (String.IsNullOrEmpty(question.AnswerValue))
                            {
                                thisToggleButton.CheckState = null;
                            }
                            else
                                thisToggleButton.SetSelectedRadioButton(question.AnswerValue);

                            stkpnlCheck.Children.Add(thisToggleButton);
                            break;
                        case "RB05":
                            RateList RateListCtrl = new RateList
                            {
                                RadioButtonValues = control.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            RateListCtrl.OptionChanged += thisRateControl_OptionChanged;
                            RateListCtrl.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlCheck.Children.Add(RateListCtrl);
                            break;
                        case "RB03":
                            RateList RateList03Ctrl = new RateList
                            {
                                RadioButtonValues = control.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            RateList03Ctrl.OptionChanged += thisRateControl_OptionChanged;
                            RateList03Ctrl.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlCheck.Children.Add(RateList03Ctrl);
                            break;
                    }
                }

            }


        }

        /// <summary>
        /// Fills the open-page summary with the number of answered check and rate questions and the
        /// seal text. Nothing happens unless the open page is visible, so callers show it first.
        /// </summary>
        private void LoadValuesOpenTab()
        {
            if (stkpnlOpenPage.Visibility == System.Windows.Visibility.Visible)
            {
                tblChkItems.Text = FinalCheckAnswerList.Count.ToString();
                tblRateItems.Text = FinalRateAnswerList.Count.ToString();
                tblSealNUmber.Text = txtVarifyNumber.Text;

            }
        }
        /// <summary>
        /// Sets the progress text and bar from the visible wizard page. Pages are tested in the
        /// order survey, seal, rate, and the seal page shows 25.
        /// </summary>
        private void CaluculatePercentage()
        {
            int percentage = 0;
            if (!isLastPage)
            {
                if (stkPnlSurveyPage.Visibility == System.Windows.Visibility.Visible)
                {
                    // The check pages start the bar at 50 and add up to 25 more in proportion to
                    // how far through the check questions the user has paged. With 9 check
                    // questions, 3 per page, on page index 2 this gives (2 * 3 * 25) / 9 + 50 = 16
                    // + 50 = 66 by integer division. With no check questions it stays at 50.
                    percentage = percentage + (_checkQuestions.Count == 0 ? 0 : (checkPageIndex * maxShowRecord * 25) / _checkQuestions.Count) + 50;
                }
                else if (stkpnlSealPage.Visibility == System.Windows.Visibility.Visible)
                {
                    percentage = percentage + 25;
                }
                else if (stkPnlRatePage.Visibility == System.Windows.Visibility.Visible && FinalRateAnswerList.Count > 0)
                {
                    // The rate page counts only once a rate answer exists. It then gives
                    // (ratePageIndex * 3 * 25) / rate count by integer division; 6 questions on
                    // page 1 give 75 / 6 = 12.
                    percentage = percentage + ((ratePageIndex * maxShowRecord * 25) / _rateQuestions.Count);
                }
                tblPercentage.Text = percentage.ToString() + " % ";
                // The bar width only changes for a positive value, so 0 leaves the previous width.
                if (percentage > 0)
                {
                    brdStatus.Width = brdStatusConatainer.ActualWidth * percentage / 100;
                }
               
            }
            else
            {
                // After the last check page the bar is always full.
                percentage = 100;
                tblPercentage.Text = percentage.ToString() + " % ";
                brdStatus.Width = brdStatusConatainer.ActualWidth;
            }
            
        }
        /// <summary>
        /// Checks the wizard tab radio for the first visible page in the order survey, final, seal,
        /// rate, open, and unchecks the rest. Nothing changes when no page is visible. The order
        /// matters when more than one page is visible.
        /// </summary>
        private void CheckedRadioButton()
        {
            if (stkPnlSurveyPage.Visibility == System.Windows.Visibility.Visible)
            {
                rbtnCheck.IsChecked = true;
                rbtnRate.IsChecked = false;
                rbtnSeal.IsChecked = false;
                rbtnOpen.IsChecked = false;
                rbtnFinal.IsChecked = false;
            }
            else if (stkPnlFinalPage.Visibility == System.Windows.Visibility.Visible)
            {
                rbtnFinal.IsChecked = true;
                rbtnCheck.IsChecked = false;
                rbtnRate.IsChecked = false;
                rbtnSeal.IsChecked = false;
                rbtnOpen.IsChecked = false;
            }
            else if (stkpnlSealPage.Visibility == System.Windows.Visibility.Visible)
            {
                rbtnCheck.IsChecked = false;
                rbtnRate.IsChecked = false;
                rbtnSeal.IsChecked = true;
                rbtnOpen.IsChecked = false;
                rbtnFinal.IsChecked = false;
                // Selecting the seal tab here also reapplies the default seal: none for city
                // manifests or empty trailers, new otherwise.
                CheckDefaultSeal();
            }
            else if (stkPnlRatePage.Visibility == System.Windows.Visibility.Visible)
            {
                rbtnCheck.IsChecked = false;
                rbtnRate.IsChecked = true;
                rbtnSeal.IsChecked = false;
                rbtnOpen.IsChecked = false;
                rbtnFinal.IsChecked = false;
            }
            else if (stkpnlOpenPage.Visibility == System.Windows.Visibility.Visible)
            {
                rbtnCheck.IsChecked = false;
                rbtnRate.IsChecked = false;
                rbtnSeal.IsChecked = false;
                rbtnOpen.IsChecked = true;
                rbtnFinal.IsChecked = false;
            }
        }

        #region  Toogle Button Evnets
        /// <summary>
        /// Stores the content text of the chosen radio button, such as "YES", as the question's
        /// answer; GetAnswers later reads it from the tag. Each required, answered toggle in the
        /// check and final panels is set back to black, and the panel prompt is cleared.
        /// </summary>
        void thisToggleButton_OptionChanged(UCToogleButton sender, RadioButton radioButton, bool? checkedState)
        {
            (sender.Tag as SurveyActionQuestions).AnswerValue = radioButton.Content.ToString();
            // Any required answered item clears the red prompt. Only UCToogleButton children
            // are looked at.
            foreach (object child in stkpnlCheck.Children)
            {
                if (!(child is UCToogleButton)) continue;
                if (!String.IsNullOrEmpty(((child as UCToogleButton).Tag as SurveyActionQuestions).AnswerValue) && ((child as UCToogleButton).Tag as SurveyActionQuestions).IsRequired == "Y")
                {
                    (child as UCToogleButton).txtDisplaytext.Foreground = new SolidColorBrush(Colors.Black);
                    this.tblCheck.Text = "";
                    this.tblCheck.Foreground = new SolidColorBrush(Colors.Black);

                }
            }
            // The same reset for the final panel.
            foreach (object child in stkpnlFinal.Children)
            {
                if (!(child is UCToogleButton)) continue;
                if (!String.IsNullOrEmpty(((child as UCToogleButton).Tag as SurveyActionQuestions).AnswerValue) && ((child as UCToogleButton).Tag as SurveyActionQuestions).IsRequired == "Y")
                {

                    (child as UCToogleButton).txtDisplaytext.Foreground = new SolidColorBrush(Colors.Black);
                    this.tblFinal.Text = "";
                    this.tblFinal.Foreground = new SolidColorBrush(Colors.Black);

                }
            }
        }

        /// <summary>
        /// Resetting is left entirely to the control.
        /// </summary>
        void thisToggleButton_ResetButtonClick(UCToogleButton thisControl, object sender)
        {
            thisControl.ResetValue();
        }
        /// <summary>
        /// Stores the chosen rating as the answer. Only the required, answered lists on the rate
        /// panel are reset to black; rating lists on the check or final panels keep their colours.
        /// </summary>
        void thisRateControl_OptionChanged(RateList sender, RadioButton radioButton, bool? checkedState)
        {
            (sender.Tag as SurveyActionQuestions).AnswerValue = radioButton.Content.ToString();
            foreach (object child in stkpnlRate.Children)
            {
                if (!(child is RateList)) continue;
                if (!String.IsNullOrEmpty(((child as RateList).Tag as SurveyActionQuestions).AnswerValue) && ((child as RateList).Tag as SurveyActionQuestions).IsRequired == "Y")
                {

                    (child as RateList).txtDisName.Foreground = new SolidColorBrush(Colors.Black);
                    this.tblRate.Text = "";
                    this.tblRate.Foreground = new SolidColorBrush(Colors.Black);

                }
            }
        }

        #endregion
        #region Questions Navigaation

        /// <summary>
        /// Steps the wizard back one page, or to the previous step when the current page index is
        /// 0. Each branch hides the current step, sets the index of the step it returns to, reloads
        /// that panel and rechecks the tab radio.
        /// </summary>
        private void btnWzBack_Click(object sender, RoutedEventArgs e)
        {
            // Any seal error message is cleared and Next is shown again, because the open page
            // hides it.
            txtSealMessage.Text = string.Empty;
            btnWzNext.Visibility = System.Windows.Visibility.Visible;
            
            if (stkpnlOpenPage.Visibility == System.Windows.Visibility.Visible)
            {
                stkpnlOpenPage.Visibility = System.Windows.Visibility.Collapsed;
                // The last check page index is (Count - 1) / maxShowRecord in integer arithmetic
                // before Math.Ceiling sees it. With 7 questions this is 6 / 3 = 2, with 6 it is 1.
                // Stepping back from the close page therefore lands on the last page that holds
                // questions.
                checkPageIndex = Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_checkQuestions.Count - 1) / maxShowRecord)));
                // Without final questions, Back returns to the check pages, or to the seal page
                // when there are no check questions either.
                if (_FinalQuestions.Count == 0)
                {
                    stkPnlFinalPage.Visibility = System.Windows.Visibility.Collapsed;
                    if (_checkQuestions.Count == 0)
                    {
                        
                        stkpnlSealPage.Visibility = System.Windows.Visibility.Visible;
                        LoadCheckItemQuestions();
                        rbtnCheck.IsChecked = false;
                        rbtnRate.IsChecked = false;
                        rbtnSeal.IsChecked = true;
                        rbtnOpen.IsChecked = false;
                        rbtnFinal.IsChecked = false;
                        btnWzNext.Content = "Next";
                    }
                    else
                    {
                        stkPnlSurveyPage.Visibility = System.Windows.Visibility.Visible;
                        LoadCheckItemQuestions();
                        rbtnCheck.IsChecked = true;
                        rbtnRate.IsChecked = false;
                        rbtnSeal.IsChecked = false;
                        rbtnOpen.IsChecked = false;
                        rbtnFinal.IsChecked = false;
                        btnWzNext.Content = "Next";
                    }
                }
                else
                {
                    // With final questions, Back returns to the final step at its current page.
                    stkPnlFinalPage.Visibility = System.Windows.Visibility.Visible;
                    LoadCheckItemQuestions();
                    CheckedRadioButton();
                }
            }
            else if (stkPnlSurveyPage.Visibility == System.Windows.Visibility.Visible)
            {
                // On the check pages the seal message and the remembered seal number are restored
                // before leaving.
                txtSealMessage.Text = string.Empty;
               
                txtSealMessage.Text = "Verify Seal and Hard Close Load Trailer";
                txtVarifyNumber.Text = strVarifyNumber;
                // From page 0, Back leaves the check step for the seal page.
                if (checkPageIndex == 0)
                {
                    stkpnlSealPage.Visibility = System.Windows.Visibility.Visible;
                    stkpnlRate.Visibility = System.Windows.Visibility.Collapsed;
                    stkPnlSurveyPage.Visibility = System.Windows.Visibility.Collapsed;

                }
                // The index is decremented in both cases; at -1 the loader shows the first page.
                checkPageIndex = checkPageIndex - 1;
                LoadCheckItemQuestions();
                rbtnCheck.IsChecked = false;
                rbtnRate.IsChecked = false;
                rbtnSeal.IsChecked = true;
                rbtnOpen.IsChecked = false;
                rbtnFinal.IsChecked = false;

            }
            else if (stkPnlFinalPage.Visibility == System.Windows.Visibility.Visible)
            {
                 // When the survey is not required the final step comes right after the seal step,
                 // so Back jumps straight to the seal page and reapplies the default seal.
                 if (surveyRequiredAtFacility == "N")
                {
                    stkPnlFinalPage.Visibility = System.Windows.Visibility.Collapsed;//Hide final completly
                    rbtnSeal.Visibility = System.Windows.Visibility.Visible;
                    stkpnlSealPage.Visibility = System.Windows.Visibility.Visible;
                    rbtnSeal.IsChecked = true;
                    rbtnSeal.IsEnabled = true;
                    btnWzNext.Content = "Next";
                    CheckDefaultSeal();
                    return;
                }
                // From page 0 of the final step, Back returns to the check step.
                if (FinalPageIndex == 0)
                {
                    stkpnlOpenPage.Visibility = System.Windows.Visibility.Collapsed;
                    stkpnlSealPage.Visibility = System.Windows.Visibility.Collapsed;
                    stkpnlRate.Visibility = System.Windows.Visibility.Collapsed;
                    stkPnlSurveyPage.Visibility = System.Windows.Visibility.Visible;
                    stkPnlFinalPage.Visibility = System.Windows.Visibility.Collapsed;
                }
                FinalPageIndex = FinalPageIndex - 1;
                    LoadFinalItemQuestions();
                    CheckedRadioButton();


            }
            else if (stkpnlSealPage.Visibility == System.Windows.Visibility.Visible)
            {
                // Without a survey the seal page is the first step, so Back does nothing.
                if (surveyRequiredAtFacility == "N")
                {
                    return;
                }
                stkpnlSealPage.Visibility = System.Windows.Visibility.Collapsed;
                // This is the same integer-division last page as for the check questions. For
                // example, 5 rate questions give 4 / 3 = 1, so Back from the seal page lands on
                // rate page index 1.
                ratePageIndex = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(((_rateQuestions.Count - 1) / maxShowRecord))));

                // The rate step is reopened on its last page.
                stkpnlRate.Visibility = System.Windows.Visibility.Visible;
                LoadRateItemQuestions();
                CheckedRadioButton();

            }
            else
            {
                // Remaining case, the rate pages: Back steps down until page 0.
                if (ratePageIndex == 0)
                    return;
                
                ratePageIndex = ratePageIndex - 1;
                LoadRateItemQuestions();
            }

            
        }

        /// <summary>
        /// Advances the wizard. GetAnswers runs first, so the dictionaries hold the current page
        /// before any panel changes. The branches test the visible page in the order rate, seal,
        /// check, final, open and act on the first one. On the last page of a step, required
        /// questions are validated, and the next step is shown only when all of them are answered.
        /// </summary>
        private void btnWzNext_Click(object sender, RoutedEventArgs e)
        {
            bool isRequired = false;
            GetAnswers();
            btnWzNext.Content = "Next";
        
            // When the survey is not required, this block runs on every Next. It makes the check
            // pages visible, or the open page when there are no check questions, before the branch
            // below is chosen. The seal branch hides them again while the seal number is missing.
            if (surveyRequiredAtFacility == "N")
            {
                if (_checkQuestions.Count == 0)
                {
                    stkpnlCheck.Visibility = System.Windows.Visibility.Collapsed; 
                    stkPnlFinalPage.Visibility = System.Windows.Visibility.Collapsed;
                    rbtnOpen.IsChecked = true;
                    tblCheck.Text = "";
                    tblCheck.Foreground = new SolidColorBrush(Colors.Black);
                    stkpnlOpenPage.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    stkpnlCheck.Visibility = System.Windows.Visibility.Visible; stkPnlFinalPage.Visibility = System.Windows.Visibility.Collapsed;
                    rbtnCheck.IsChecked = true;
                    tblCheck.Text = "";
                    tblCheck.Foreground = new SolidColorBrush(Colors.Black);
                    stkPnlSurveyPage.Visibility = System.Windows.Visibility.Visible;
                }
            }
            if (stkPnlRatePage.Visibility == System.Windows.Visibility.Visible)
            {
                // The Next button validates required answers only on the last rate page. Earlier
                // pages just advance the index. With 3 questions, (3 - 1) / 3 = 0, so page 0 is
                // the last page.
                if (ratePageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble(((_rateQuestions.Count - 1) / maxShowRecord)))))
                {

                    foreach (object child in stkpnlRate.Children)
                    {
                        // Only RateList children of stkpnlRate are checked. The loader also adds
                        // UCToogleButton controls for BOLYN questions, and those are skipped.
                        if (!(child is RateList)) continue;
                        if (String.IsNullOrEmpty(((child as RateList).Tag as SurveyActionQuestions).AnswerValue) && ((child as RateList).Tag as SurveyActionQuestions).IsRequired == "Y")
                        {
                            tblRate.Text = "You have not provided a response for the row(s) highlighted below";
                            tblRate.Foreground = new SolidColorBrush(Colors.Red);
                            (child as RateList).txtDisName.Foreground = new SolidColorBrush(Colors.Red);
                            isRequired = true;

                        }

                    }
                    // Every unanswered required row is marked before the method returns, so the
                    // user sees all of them at once.
                    if (isRequired)
                        return;
                    // All rate pages have been passed, so the wizard moves to the seal step.
                    stkPnlRatePage.Visibility = System.Windows.Visibility.Collapsed;//Hide Rate Page
                    stkPnlSurveyPage.Visibility = System.Windows.Visibility.Collapsed;//Hide Check/Final Tab
                    stkpnlSealPage.Visibility = System.Windows.Visibility.Visible;
                    CheckedRadioButton();
                    CaluculatePercentage();
                    isRequired = false;

                }
                else
                {
                    // Not yet the last rate page: show the next one and advance the bar.
                    ratePageIndex = ratePageIndex + 1;
                    LoadRateItemQuestions();
                    CaluculatePercentage();
                }
            }
            else if (stkpnlSealPage.Visibility == System.Windows.Visibility.Visible)
            {
                //Seal Page
                if (txtVarifyNumber.Text == string.Empty)
                {
                    // An empty seal keeps the wizard on the seal page. Without a survey, the
                    // panels made visible by the block above are hidden again and the tab radio is
                    // set back to seal.
                    if (surveyRequiredAtFacility == "N")
                    {
                        stkpnlSealPage.Visibility = System.Windows.Visibility.Visible;
                        txtSealMessage.Text = "You have not provided the Seal number";
                        txtSealMessage.Foreground = new SolidColorBrush(Colors.Red);
                        stkPnlFinalPage.Visibility = System.Windows.Visibility.Collapsed;
                        stkpnlOpenPage.Visibility = System.Windows.Visibility.Collapsed;
                        stkPnlSurveyPage.Visibility = System.Windows.Visibility.Collapsed;
                        rbtnFinal.IsChecked = false;
                        rbtnSeal.IsChecked = true;
                        btnWzNext.Visibility = System.Windows.Visibility.Visible;
                        btnWzNext.Content = "Next";
                    }
                    else
                    {
                        stkpnlSealPage.Visibility = System.Windows.Visibility.Visible;
                        txtSealMessage.Text = "You have not provided the Seal number";
                        txtSealMessage.Foreground = new SolidColorBrush(Colors.Red);
                    }


                }
                else
                {
                    // A seal is present: leave the seal step and start the check step at page 0.
                    stkpnlSealPage.Visibility = System.Windows.Visibility.Collapsed;
                    checkPageIndex = 0;
                    LoadCheckItemQuestions();
                    // Without a survey the final questions are loaded and the rate step is skipped
                    // entirely.
                    if (surveyRequiredAtFacility == "N")
                    {
                        LoadFinalItemQuestions();
                        CheckedRadioButton();
                        CaluculatePercentage();
                        strVarifyNumber = txtVarifyNumber.Text;

                        // The flag starts at "Y"; the MBLOD rule set decides whether a CITY or ROAD
                        // manifest may be sent to the yard. Rows are scanned in order, so the last
                        // matching LONGCODE wins. Any other manifest class resets the flag to "N"
                        // on every row.
                        strSendtoYardFlag = "Y";
                        DataTable dtReasons = this.ReadRulesetcodeforMBLOD();
                        if (dtReasons != null)
                        {
                            foreach (DataRow row in dtReasons.Rows)
                            {

                                // row[...] returns DBNull rather than null for an empty field, and
                                // DBNull.ToString() is empty, so an empty VALUEALPHA gives an
                                // empty flag.
                                String LONGCODERules = row["LONGCODE"] != null ? row["LONGCODE"].ToString().Trim() : string.Empty;
                                if (strManifestclass == "CITY")
                                {
                                    
                                    if (LONGCODERules == "ALW-CTY-STY-LOD")
                                   
                                        strSendtoYardFlag = row["VALUEALPHA"] != null ? row["VALUEALPHA"].ToString().Trim() : "N";
                                }
                                else if(strManifestclass== "ROAD")
                                {
                                    
                                    if (LONGCODERules == "ALW-ROD-STY-LOD")
                                        strSendtoYardFlag = row["VALUEALPHA"] != null ? row["VALUEALPHA"].ToString().Trim() : "N";
                                }
                                else
                                {
                                    strSendtoYardFlag = "N";
                                }
                            }
                        }
                        // With no loaded bills the close starts at once through btnOpen_Click,
                        // which takes the empty-trailer path. Otherwise the user continues on the
                        // check or final pages.
                        if (!HardCloseflag)
                        {
                            
                            btnOpen_Click(sender, e);

                        }

                        return;
                    }
                    // With a survey the check step follows the seal step, and the seal number is
                    // remembered for Back.
                    stkPnlSurveyPage.Visibility = System.Windows.Visibility.Visible;
                    CheckedRadioButton();
                    CaluculatePercentage();
                    strVarifyNumber = txtVarifyNumber.Text;




                }

            }
            else if (stkPnlSurveyPage.Visibility == System.Windows.Visibility.Visible)
            {
                // Unlike the other steps, this last-page test uses real division. 7 questions give
                // Ceiling(7 / 3.0) - 1 = 2; with no check questions the limit is -1, so any index
                // of -1 or more counts as the last page.
                if (checkPageIndex >= Convert.ToInt32(Math.Ceiling((double)_checkQuestions.Count / maxShowRecord)) - 1)
                {

                    foreach (object child in stkpnlCheck.Children)
                    {
                        // Only UCToogleButton children of stkpnlCheck are checked.
                        // LoadCheckItemQuestions can also add RateList controls for RB05 or RB03,
                        // and those are skipped.
                        if (!(child is UCToogleButton)) continue;
                        if (String.IsNullOrEmpty(((child as UCToogleButton).Tag as SurveyActionQuestions).AnswerValue) && ((child as UCToogleButton).Tag as SurveyActionQuestions).IsRequired == "Y")
                        {
                            this.tblCheck.Text = "You have not provided a response for the row(s) highlighted below";
                            this.tblCheck.Foreground = new SolidColorBrush(Colors.Red);
                            (child as UCToogleButton).txtDisplaytext.Foreground = new SolidColorBrush(Colors.Red);
                            isRequired = true;

                        }


                    }
                    // Any missing required answer stops the wizard here, with all the rows
                    // concerned marked.
                    if (isRequired)
                        return;

                    tblCheck.Text = "";
                    tblCheck.Foreground = new SolidColorBrush(Colors.Black);
                    stkPnlSurveyPage.Visibility = System.Windows.Visibility.Collapsed;
                    // The final step follows when it has questions; otherwise the wizard goes
                    // straight to the open page.
                    if (_FinalQuestions.Count == 0)
                    {
                        stkpnlOpenPage.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        stkPnlFinalPage.Visibility = System.Windows.Visibility.Visible;
                    }
                    stkPnlRatePage.Visibility = System.Windows.Visibility.Collapsed;
                    // From here on the progress bar shows 100%.
                    isLastPage = true;
                    CheckedRadioButton();
                    CaluculatePercentage();
                    isRequired= false;
                }
                else
                {
                    // Not yet the last check page: show the next one.
                    checkPageIndex = checkPageIndex + 1;
                    LoadCheckItemQuestions();
                    CaluculatePercentage();
                }
            }
            else if (stkPnlFinalPage.Visibility == System.Windows.Visibility.Visible)
            {
                // Finds the last final page by the same integer-division rule as the rate step: 4
                // final questions give 3 / 3 = 1.
                if (FinalPageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_FinalQuestions.Count - 1) / maxShowRecord))))
                {

                    foreach (object child in stkpnlFinal.Children)
                    {
                        // As on the check panel, only toggles are validated here.
                        if (!(child is UCToogleButton)) continue;
                        if (String.IsNullOrEmpty(((child as UCToogleButton).Tag as SurveyActionQuestions).AnswerValue) && ((child as UCToogleButton).Tag as SurveyActionQuestions).IsRequired == "Y")
                        {
                            tblFinal.Text = "You have not provided a response for the row(s) highlighted below";
                            tblFinal.Foreground = new SolidColorBrush(Colors.Red);
                            (child as UCToogleButton).txtDisplaytext.Foreground = new SolidColorBrush(Colors.Red);
                            isRequired = true;
                        }

                    }
                    if (isRequired)
                        return;
                    // All final answers are given: show the open page and fill its summary.
                    stkpnlOpenPage.Visibility = System.Windows.Visibility.Visible;
                    stkPnlFinalPage.Visibility = System.Windows.Visibility.Collapsed;
                    stkPnlSurveyPage.Visibility = System.Windows.Visibility.Collapsed;
                   
                    stkpnlSealPage.Visibility = System.Windows.Visibility.Collapsed;
                    CheckedRadioButton();
                    CaluculatePercentage();

                    isRequired = false;
                    LoadValuesOpenTab();
                }
                else
                {
                    FinalPageIndex = FinalPageIndex + 1;
                    LoadFinalItemQuestions();
                    CaluculatePercentage();
                    
                }
            }
            else if (stkpnlOpenPage.Visibility == System.Windows.Visibility.Visible)
            {
                // Next is hidden on the open page, and the summary is refreshed.
                btnWzNext.Content = "";
                btnWzNext.Visibility = System.Windows.Visibility.Hidden;
                LoadValuesOpenTab();
            }
        }

        /// <summary>
        /// Reads all rule values of the MBLOD set. An error string of "Y" counts as failure and
        /// gives null, so the caller keeps its starting flag.
        /// </summary>
        private DataTable ReadRulesetcodeforMBLOD()
       {
            DataTable dtReasons = null;
              string errString=string.Empty;
                dtReasons =surveryPresenter.GetRuleCodeValuesBySet(objLoginType,  ref errString, "MBLOD");
            if (errString == "Y")
                dtReasons = null;
            return dtReasons;
            
        }

        private void btnClose()
        {

                        
    }

        /// <summary>
        /// Starts the close. It collects the trailer values for the yard API, then takes the
        /// loaded-bill path through CloseTrailer when txtBills is above 0; otherwise it asks
        /// whether to close an empty trailer. txtBills reflects the filter that was active when the
        /// header was last read. Under the pending filter it is pending minus loaded, so 12 pending
        /// and 12 loaded read as 0 and take the empty path.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            trailerStatus = "";
            trailerNumber = _objholdActive.TrailerNumber.Trim();
            trailerLength = _objholdActive.TrailerLength.ToString().Trim();
            // Only the first three characters of the location number go to the yard API, for
            // example "010" from "010.TLR".
            locationNumber = _objholdActive.LocationNumber.ToString().Substring(0,3);
            // The trailer type starts as the manifest class. It becomes TRAP for a manifest number
            // that starts with "VM", and EMPTY when no bills are loaded.
            trailerType = strManifestclass;
            if (Convert.ToInt32(txtBills.Text.Trim()) > 0)
            {
                if (_ManifestNumber.Substring(0, 2) == "VM")
                {
                    trailerType = "TRAP";
                }
                CloseTrailer();
            }
            else
            {
                trailerType = "EMPTY";
                // Yes closes the empty trailer as a final close with the void flag "Y"; No returns
                // to frmFrame.xaml without closing.
                if (MsgBox("Select [Yes] to final close and send trailer to yard. Select [No] to return to previous screen.", "MobileSupervisor", true, true))
                {
                    CloseTrailerWithNoBills("Y");
                    
                }
                else
                {
                    NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                }
            }        
        }

        /// <summary>
        /// Sends the hard close request and handles its result. Each request carries the answer
        /// XML, the seal number and reason code, the manifest and transaction ids, the location
        /// timestamp and the send-to-yard flag. On success it posts to the yard API and returns to
        /// frmFrame.xaml; on failure the CODE of the first returned row picks the message.
        /// </summary>
        private void CloseTrailer()
        {
            DataTable dtReasons = null;
            string outflag = "";
            string outputXML = string.Empty;
            String errString = string.Empty;
            int questionID = 0;
            string responseXML = string.Empty;
            

            
            try
            {

                // The branch depends on the value that validHardClose copied from the service.
                if (PromptFinalClose == "Y")
                {
                    // A final close happens only when the dialog returns true and its button
                    // content reads "YES"; the final flag is then "Y".
                    if (MsgBox1("Is this a Final Close?" + System.Environment.NewLine + "Selecting YES will allow the Trailer and Manifest to be Closed and Dispatched.", "MobileSupervisor", true) && frmAlert.ButtonContent.ToString() == "YES")
                    {
                        using (WaitCursor wait = new WaitCursor())
                        {
                            // The answer XML is built inside the wait cursor, together with the
                            // request.
                            responseXML = new Utility.Utility().CreateXMLFileForHardClose(FinalCheckAnswerList, FinalRateAnswerList, FinalAnswerList);
                            dtReasons = surveryPresenter.ChangeTrailerActivity(ref outflag, "MS-HRC-LOD-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, this.ManifestID, _LocationUpdatedTimestamp, responseXML, this.ManifestTransationID, "N", "Y",ref questionID, ref errString, "N", "N", strSendtoYardFlag, "N");
                        }

                        // On success the yard API is told about the trailer before leaving the
                        // page. Errors inside that call do not stop navigation.
                        if (dtReasons != null && outflag == "N")
                        {
                            //if a row found set controls
                            CallYardManagementAPI();
                            NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));                        }
                        else
                        {
                            // For FMA0121, an empty seal or the text NONE in any case offers a
                            // return to the seal page so that a number can be entered. Any other
                            // seal text shows nothing.
                            if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0121")
                            {
                                if ((string.IsNullOrEmpty(txtVarifyNumber.Text) || txtVarifyNumber.Text.ToUpper() == "NONE") && MsgBox("Seal required for Final Close." + System.Environment.NewLine + "Press OK to enter Seal Number.", "MobileSupervisor", false, false))
                                {

                                    rbtnSeal.IsChecked = true;
                                    stkpnlSealPage.Visibility = System.Windows.Visibility.Visible;
                                    stkpnlOpenPage.Visibility = System.Windows.Visibility.Collapsed;
                                    btnWzNext.Visibility = System.Windows.Visibility.Visible;
                                    btnWzNext.Content = "Next";
                                }
                            }

                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0141")
                            {
                                // FMA0141 can open the active bills tab (index 2) on the freight
                                // view.
                                if (MsgBox("Cannot close trailer with active bill movement.Do you want to see the Active Bills?", "MobileSupervisor", true, true))
                                {
                                    this.rdbtnFright.IsChecked = true;
                                    this.tcBill.SelectedIndex = 2;
                                }
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0002")//code FMA0002
                            {
                                MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0101")//code FMA0101
                            {
                                // FMA0101 offers to void the manifest. The retry sends the void
                                // flag "Y" with the final flag "N".
                                if (MsgBox("There are no Bills on the Trailer." + System.Environment.NewLine + "Void Manifest?Press YES to void the Manifest and No to Return.", "MobileSupervisor", true, true))
                                {
                                    using (WaitCursor wait = new WaitCursor())
                                    {
                                        dtReasons = surveryPresenter.ChangeTrailerActivity(ref outflag, "MS-HRC-LOD-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, this.ManifestID, _LocationUpdatedTimestamp, responseXML, this.ManifestTransationID, "Y", "N", ref questionID, ref errString, "N", "N", strSendtoYardFlag, "N");
                                    }
                                    if (dtReasons != null && outflag == "N")
                                    {
                                        //if a row found set controls
                                        CallYardManagementAPI();
                                        NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                                    }
                                    else
                                    {
                                        // Error codes from the void retry: most map to ErrorCodes
                                        // text, a few have fixed messages, and any other code
                                        // shows the row's HELPMESSAGE.
                                        if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")//code FMA0003
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0008")//code FMA0008
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0008").ToString(), "MobileSupervisor", false, false);
                                        }

                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")//code FMA0004
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0026")//code FMA0026
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0026").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0027")//code FMA0027
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0052")//code FMA0052
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0052").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0053")//code FMA0053
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0054")//code FMA0054
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0054").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0002")//code FMA0002
                                        {
                                            MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")//code FMA9997
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")//code FMA9999
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0108")//code FMA0108
                                        {
                                            MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0107")//code FMA0107
                                        {
                                            MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0102")//code FMA0102
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0102").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0133")//code FMA0133
                                        {
                                            MsgBox("Must cube trailer due to Manifest Activity.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0134")//code FMA0134
                                        {
                                            MsgBox("Trailer cube cannot be 0 if bills are loaded.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0135")//code FMA0135
                                        {
                                            MsgBox("Trailer cube must be 0 if no bills are loaded..", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0141")
                                        {
                                            if (MsgBox("Cannot close trailer with active bill movement.Do you want to see the Active Bills?", "MobileSupervisor", true, true))
                                            {
                                                this.rdbtnFright.IsChecked = true;
                                                this.tcBill.SelectedIndex = 2;

                                            }
                                        }
                                        else
                                        {
                                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                                        }
                                    }
                                }
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")//code FMA0003
                            {
                                // The remaining codes of the final-close attempt use the same
                                // mapping as the void retry.
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0008")//code FMA0008
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0008").ToString(), "MobileSupervisor", false, false);
                            }
                            
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")//code FMA0004
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0026")//code FMA0026
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0026").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0027")//code FMA0027
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0052")//code FMA0052
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0052").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0053")//code FMA0053
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0054")//code FMA0054
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0054").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0002")//code FMA0002
                            {
                                MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")//code FMA9997
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")//code FMA9999
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0108")//code FMA0108
                            {
                                MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0107")//code FMA0107
                            {
                                MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0102")//code FMA0102
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0102").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0141")
                            {
                                if (MsgBox("Cannot close trailer with active bill movement.Do you want to see the Active Bills?", "MobileSupervisor", true, true))
                                {
                                    this.rdbtnFright.IsChecked = true;
                                    this.tcBill.SelectedIndex = 2;
                                }
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0133")//code FMA0133
                            {
                                MsgBox("Must cube trailer due to Manifest Activity.", "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0134")//code FMA0134
                            {
                                MsgBox("Trailer cube cannot be 0 if bills are loaded.", "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0135")//code FMA0135
                            {
                                MsgBox("Trailer cube must be 0 if no bills are loaded..", "MobileSupervisor", false, false);
                            }
                            
                            else
                            {
                                MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                            }
                        }
                    }
                    else if (frmAlert.ButtonContent.ToString() == "NO")
                    {
                        // Reached when the final-close dialog did not confirm with YES. A request
                        // is sent only when the button content reads "NO", and then as a non-final
                        // close with both flags "N"; any other outcome sends nothing.
                        using (WaitCursor wait = new WaitCursor())
                        {
                            responseXML = new Utility.Utility().CreateXMLFileForHardClose(FinalCheckAnswerList, FinalRateAnswerList, FinalAnswerList);
                            dtReasons = surveryPresenter.ChangeTrailerActivity(ref outflag, "MS-HRC-LOD-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, this.ManifestID, _LocationUpdatedTimestamp, responseXML, this.ManifestTransationID, "N", "N", ref questionID, ref errString, "N", "N", strSendtoYardFlag, "N");
                        }

                        if (dtReasons != null && outflag == "N")
                        {
                            //if a row found set controls
                            CallYardManagementAPI();
                            NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                        }
                        else
                        {

                            // A non-final close can also come back with FMA0101 and be retried as
                            // a void.
                            if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0101")//code FMA0101
                            {
                                if (MsgBox("There are no Bills on the Trailer." + System.Environment.NewLine + "Void Manifest?Press YES to void the Manifest and No to Return.", "MobileSupervisor", true, true))
                                {
                                    using (WaitCursor wait = new WaitCursor())
                                    {
                                        dtReasons = surveryPresenter.ChangeTrailerActivity(ref outflag, "MS-HRC-LOD-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, this.ManifestID, _LocationUpdatedTimestamp, responseXML, this.ManifestTransationID, "Y", "N", ref questionID, ref errString, "N", "N", strSendtoYardFlag, "N");
                                    }
                                    if (dtReasons != null && outflag == "N")
                                    {
                                        //if a row found set controls
                                        CallYardManagementAPI();
                                        NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                                    }
                                    else
                                    {
                                        if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")//code FMA0003
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0008")//code FMA0008
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0008").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")//code FMA0004
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0026")//code FMA0026
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0026").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0027")//code FMA0027
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0052")//code FMA0052
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0052").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0053")//code FMA0053
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0054")//code FMA0054
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0054").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0002")//code FMA0002
                                        {
                                            MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")//code FMA9997
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")//code FMA9999
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0108")//code FMA0108
                                        {
                                            MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0107")//code FMA0107
                                        {
                                            MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0102")//code FMA0102
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0102").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0133")//code FMA0133
                                        {
                                            MsgBox("Must cube trailer due to Manifest Activity.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0134")//code FMA0134
                                        {
                                            MsgBox("Trailer cube cannot be 0 if bills are loaded.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0135")//code FMA0135
                                        {
                                            MsgBox("Trailer cube must be 0 if no bills are loaded..", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0141")
                                        {
                                            if (MsgBox("Cannot close trailer with active bill movement.Do you want to see the Active Bills?", "MobileSupervisor", true, true))
                                            {
                                                this.rdbtnFright.IsChecked = true;
                                                this.tcBill.SelectedIndex = 2;

                                            }
                                        }

                                        else
                                        {
                                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                                        }
                                    }
                                }
                            }

                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0002")//code FMA0002
                            {
                                MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")//code FMA0003
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0008")//code FMA0008
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0008").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")//code FMA0004
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0026")//code FMA0026
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0026").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0027")//code FMA0027
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0052")//code FMA0052
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0052").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0053")//code FMA0053
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0054")//code FMA0054
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0054").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0002")//code FMA0002
                            {
                                MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")//code FMA9997
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")//code FMA9999
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0108")//code FMA0108
                            {
                                MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0107")//code FMA0107
                            {
                                MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0102")//code FMA0102
                            {
                                MsgBox(ErrorCodes.GetErrorDescription("FMA0102").ToString(), "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0133")//code FMA0133
                            {
                                MsgBox("Must cube trailer due to Manifest Activity.", "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0134")//code FMA0134
                            {
                                MsgBox("Trailer cube cannot be 0 if bills are loaded.", "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0135")//code FMA0135
                            {
                                MsgBox("Trailer cube must be 0 if no bills are loaded..", "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0141")
                            {
                                if (MsgBox("Cannot close trailer with active bill movement.Do you want to see the Active Bills?", "MobileSupervisor", true, true))
                                {
                                    this.rdbtnFright.IsChecked = true;
                                    this.tcBill.SelectedIndex = 2;

                                }
                            }
                            else
                            {
                                MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                            }
                        }
                    }

                }
                else if (PromptFinalClose == "N")
                {
                    // Without the final-close prompt the user confirms once, and a non-final close
                    // is sent.
                    if (MsgBox("Are you sure you want to Hard Close the Trailer?", "MobileSupervisor", true, true))
                    {
                        using (WaitCursor wait = new WaitCursor())
                        {
                            responseXML = new Utility.Utility().CreateXMLFileForHardClose(FinalCheckAnswerList, FinalRateAnswerList, FinalAnswerList);
                            dtReasons = surveryPresenter.ChangeTrailerActivity(ref outflag, "MS-HRC-LOD-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, this.ManifestID, _LocationUpdatedTimestamp, responseXML, this.ManifestTransationID, "N", "N", ref questionID, ref errString, "N", "N", strSendtoYardFlag, "N");

                        }
                        if (dtReasons != null && outflag == "N")
                        {
                            //if a row found set controls
                            CallYardManagementAPI();
                            NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                        }
                        else
                        {
                            // This path handles only FMA0101, FMA0002 and FMA0141 in its first
                            // result. Other codes show no message.
                            if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0101")//code FMA0101
                            {
                                if (MsgBox("There are no Bills on the Trailer." + System.Environment.NewLine + "Void Manifest?Press YES to void the Manifest and No to Return.", "MobileSupervisor", true, true))
                                {
                                    using (WaitCursor wait = new WaitCursor())
                                    {
                                        dtReasons = surveryPresenter.ChangeTrailerActivity(ref outflag, "MS-HRC-LOD-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, this.ManifestID, _LocationUpdatedTimestamp, responseXML, this.ManifestTransationID, "Y", "N", ref questionID, ref errString, "N", "N", strSendtoYardFlag, "N");

                                    }

                                    if (dtReasons != null && outflag == "N")
                                    {
                                        //if a row found set controls
                                        CallYardManagementAPI();
                                        NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                                    }
                                    else
                                    {
                                        if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")//code FMA0003
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0008")//code FMA0008
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0008").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")//code FMA0004
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0026")//code FMA0026
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0026").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0027")//code FMA0027
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0052")//code FMA0052
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0052").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0053")//code FMA0053
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0054")//code FMA0054
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0054").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0002")//code FMA0002
                                        {
                                            MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")//code FMA9997
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")//code FMA9999
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0108")//code FMA0108
                                        {
                                            MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0107")//code FMA0107
                                        {
                                            MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0102")//code FMA0102
                                        {
                                            MsgBox(ErrorCodes.GetErrorDescription("FMA0102").ToString(), "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0133")//code FMA0133
                                        {
                                            MsgBox("Must cube trailer due to Manifest Activity.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0134")//code FMA0134
                                        {
                                            MsgBox("Trailer cube cannot be 0 if bills are loaded.", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0135")//code FMA0135
                                        {
                                            MsgBox("Trailer cube must be 0 if no bills are loaded..", "MobileSupervisor", false, false);
                                        }
                                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0141")
                                        {
                                            if (MsgBox("Cannot close trailer with active bill movement.Do you want to see the Active Bills?", "MobileSupervisor", true, true))
                                            {
                                                this.rdbtnFright.IsChecked = true;
                                                this.tcBill.SelectedIndex = 2;

                                            }
                                        }
                                        else
                                        {
                                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                                        }
                                    }
                                }
                            }

                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0002")//code FMA0002
                            {
                                MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", "MobileSupervisor", false, false);
                            }
                            else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0141")
                            {
                                // Here FMA0141 only shows a message; it does not switch to the
                                // active bills tab.
                                MsgBox("Active Bills Exist on Manifest,cannot Close.", "MobileSupervisor", false, false);
                            }
                        }
                    }

                }
                else
                {
                    // PromptFinalClose was neither "Y" nor "N", as is the case before
                    // validHardClose has run.
                    MsgBox("Unable to Validate the Hard Close", "MobileSupervisor", false, false);
                }

            }

            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException dex)
            {
                DataLayerCustomerException(dex);
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException sex)
            {
                MsgBox(sex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                string errmsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnOpen_Click Errormessage: " + ex.Message;
                MsgBox(errmsg, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Posts the closed trailer's details to the yard management endpoint. The terminal id
        /// drops the first two characters of the facility number, so "00123" gives "123". Any
        /// exception is swallowed, so the page still navigates away after a successful close.
        /// </summary>
        private void CallYardManagementAPI()
        {
            try
            {
                trailerStatus = "";
                
                trailerStatus = getTrailerInfo(trailerNumber,1);
                if (trailerStatus == "")
                {
                    // This runs only when the single first attempt found nothing. A YM_retry of 0
                    // leaves the status empty.
                    trailerStatus = getTrailerInfo(trailerNumber, YM_retry);
                }


                var terminalID = objLoginType.FacilityNumber.Substring(2);
                // The JSON body is built by string concatenation from six fields in a fixed order.
                jsonstring = "{\"DoorNumber\":\"" + locationNumber + "\",\"TrailerLength\":\"" + trailerLength + "\",\"TypeOfTrailer\":\"" + trailerType + "\",\"TrailerNumber\":\"" + trailerNumber + "\",\"TerminalStatus\":\"" + trailerStatus + "\",\"TerminalID\":\"" + terminalID + "\"}";
                CommonShared.CommonMethods commonMethods = new CommonShared.CommonMethods();
                // The endpoint URL comes from the shared helper.
                string strAPIUrl = commonMethods.getUrl();

                commonMethods.CallAPI(strAPIUrl, jsonstring);
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Calls GetTrailerStatus up to cnt times and returns the first non-empty status. A cnt of
        /// 0 or less returns an empty string without making a call.
        /// </summary>
        private string getTrailerInfo(string trailerNumber,int cnt)
        {
            string returnVal = "";
            for (int ct = 0; ct < cnt; ct++)
            {
                returnVal = GetTrailerStatus(trailerNumber);
                if (returnVal != "")
                    break;
            }
            return returnVal;

        }

        /// <summary>
        /// Looks up one trailer in the facility's trailer view and returns its trimmed
        /// LOCALUNITSTATUS. A failure flag returns an empty string. An exception is shown in a
        /// dialog and also returns empty, so each failing retry shows its own message.
        /// </summary>
        private string GetTrailerStatus(string trailerNumber)
        {
            DataTable dtReasons;
            try
            {
                string outflag = string.Empty;

                int outid = 0;
                // Arguments: page 1 of size 1, sorted by unit ascending, the facility id, the
                // trailer number and wildcards for the other filters.
                dtReasons = manifestPresenter.GetTrailersView(ref outflag, 1, 1, "unit", "ASC", ref outid, Convert.ToInt32(objLoginType.FacilityID), trailerNumber, "*", "*", "*", "*", "*", "", "*");
                if (outflag == "N")
                {
                    return dtReasons.Rows[0]["LOCALUNITSTATUS"].ToString().Trim();
                    
                }
                else
                {
                    return "";
                }

            }

            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException dex)
            {
                DataLayerException(dex);
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException sex)
            {
                MsgBox(sex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                string errmsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetTrailerStatus Errormessage: " + ex.Message;
                MsgBox(errmsg, "MobileSupervisor", false, false);
            }
            return "";
        }

        /// <summary>
        /// Shows a data layer failure the same way as DataLayerCustomerException.
        /// </summary>
        private void DataLayerException(ZaltatecIT.ExceptionHelper.DataLayerCustomException ex)
        {
            Alertpanel alertpanel = new Alertpanel();

            if (ex.Errormessage.Contains("communication error"))
            {
                MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
            }
            else
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
        }
        /// <summary>
        /// Sends a final close for a trailer with no loaded bills, passing isVoid as the void flag;
        /// btnOpen_Click passes "Y". Success and error handling follow CloseTrailer, with the full
        /// code list but without the seal or void retry prompts.
        /// </summary>
        private void CloseTrailerWithNoBills(string isVoid)
        {
            DataTable dtReasons = new DataTable();
            string outflag = "";
            string outputXML = string.Empty;
            string errstring = string.Empty;
            int questionID = 0;
            string responseXML = string.Empty;
            using (WaitCursor wait = new WaitCursor())
            {
                responseXML = new Utility.Utility().CreateXMLFileForHardClose(FinalCheckAnswerList, FinalRateAnswerList, FinalAnswerList);
                // The final-close flag is "Y". The send-to-yard flag is the one computed on the
                // seal page, or its starting value "N".
                dtReasons = surveryPresenter.ChangeTrailerActivity(ref outflag, "MS-HRC-LOD-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, this.ManifestID, _LocationUpdatedTimestamp, responseXML, this.ManifestTransationID, isVoid, "Y", ref questionID, ref errstring, "N", "N", strSendtoYardFlag, "N");

            }
            if (dtReasons != null && outflag == "N")
            {
                //if a row found set controls
                CallYardManagementAPI();
                NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
            }
            else
            {
            
              if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")//code FMA0003
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0008")//code FMA0008
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0008").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")//code FMA0004
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0026")//code FMA0026
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0026").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0027")//code FMA0027
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0052")//code FMA0052
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0052").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0053")//code FMA0053
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0054")//code FMA0054
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0054").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0002")//code FMA0002
                {
                    MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")//code FMA9997
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")//code FMA9999
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0108")//code FMA0108
                {
                    MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0107")//code FMA0107
                {
                    MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0102")//code FMA0102
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0102").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0133")//code FMA0133
                {
                    MsgBox("Must cube trailer due to Manifest Activity.", "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0134")//code FMA0134
                {
                    MsgBox("Trailer cube cannot be 0 if bills are loaded.", "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0135")//code FMA0135
                {
                    MsgBox("Trailer cube must be 0 if no bills are loaded..", "MobileSupervisor", false, false);
                }
                else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0141")
                {
                    if (MsgBox("Cannot close trailer with active bill movement.Do you want to see the Active Bills?", "MobileSupervisor", true, true))
                    {
                        this.rdbtnFright.IsChecked = true;
                        this.tcBill.SelectedIndex = 2;

                    }
                }
                else
                {
                    MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                }
            }
        }

        

        #endregion
        #endregion

         #region Tab Changeds
         /// <summary>
         /// Shows the freight panel in place of the survey panel.
         /// </summary>
         private void rdbtnFright_Checked(object sender, RoutedEventArgs e)
         {
            stkPnlsurveyMain.Visibility = System.Windows.Visibility.Collapsed;
            stkPnlFreight.Visibility = System.Windows.Visibility.Visible;
         }
         

         /// <summary>
         /// Opens the hard close wizard. All wizard pages are hidden first, then validHardClose
         /// checks the manifest with the server and sets HardCloseflag, PromptFinalClose and the
         /// hazmat and add-freight presets. If that check passes, questions and control definitions
         /// are loaded and split by category. The wizard starts on the seal page when the survey is
         /// not required, otherwise on the rate page.
         /// </summary>
         private void rbtnSurvey_Checked(object sender, RoutedEventArgs e)
         {
             string Errormsg = string.Empty;
             string errString = string.Empty;
             try
             {
                 stkpnlSealPage.Visibility = System.Windows.Visibility.Collapsed;
                 stkPnlSurveyPage.Visibility = System.Windows.Visibility.Collapsed;
                 stkPnlFinalPage.Visibility = System.Windows.Visibility.Collapsed;
                 stkpnlOpenPage.Visibility = System.Windows.Visibility.Collapsed;
                 btnWzNext.Visibility = System.Windows.Visibility.Visible;
                 btnWzNext.Content = "Next";
                 string trlIDCheck = this.txtTlrID.Text.ToString();
                  // A false result leaves every wizard page hidden. A cube prompt accepted in
                  // validHardClose still returns true, so the wizard continues here.
                  if (validHardClose())
                 {



                     GetQuestions();
                     GetSurveyActionControls();
                     // If no questions were loaded, the three category lists keep their previous
                     // contents, which are empty on the first open.
                     if (_SurveyQuestions != null)
                     {
                         _checkQuestions = _SurveyQuestions.Where(p => p.CategoryType == catagory_Check).ToList();
                         _rateQuestions = _SurveyQuestions.Where(p => p.CategoryType == catagory_Rate).ToList();
                         _FinalQuestions = _SurveyQuestions.Where(p => p.CategoryType == catagory_Final).ToList();

                     }
                     // Without a survey the rate tab is removed, the check tab too when there are
                     // no check questions, and the seal page is shown first.
                     if (surveyRequiredAtFacility == "N")
                     {

                         rbtnRate.IsEnabled = false;
                         rbtnRate.Visibility = System.Windows.Visibility.Collapsed;
                         stkPnlRatePage.Visibility = System.Windows.Visibility.Collapsed;
                         if (_checkQuestions.Count == 0)
                         {
                             rbtnCheck.IsEnabled = false;
                             rbtnCheck.Visibility = System.Windows.Visibility.Collapsed;
                             stkpnlCheck.Visibility = System.Windows.Visibility.Collapsed;
                         }

                         stkpnlSealPage.Visibility = System.Windows.Visibility.Visible;
                         CheckedRadioButton();
                         LoadFinalItemQuestions();
                         stkPnlFreight.Visibility = System.Windows.Visibility.Collapsed;
                         stkPnlsurveyMain.Visibility = System.Windows.Visibility.Visible;

                     }
                     else
                     {
                         // With a survey the wizard opens on the first rate page.
                         LoadRateItemQuestions();
                         CheckedRadioButton();
                         LoadFinalItemQuestions();
                         stkPnlFreight.Visibility = System.Windows.Visibility.Collapsed;
                         stkPnlsurveyMain.Visibility = System.Windows.Visibility.Visible;

                     }
                 }

             }

             catch (Exception ex)
             {
                 Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:rbtnSurvey_Checked Errormessage: " + ex.Message;
                 MsgBox(Errormsg, "MobileSupervisor", false, false);
             }
              // With no loaded bills, Next is pressed automatically, even when validation failed
              // or an error was caught, so the wizard moves past its first page without input.
              if(!HardCloseflag)
            {
                btnWzNext_Click(sender, e);
            }
         }
         /// <summary>
         /// True unless txtBills parses to exactly 0, so a negative pending difference also counts
         /// as having bills. Non-numeric text makes Convert.ToInt32 throw.
         /// </summary>
         private bool Check()
         {
             bool result = true;
             if (Convert.ToInt32(txtBills.Text.Trim()) == 0)
             {
                 result = false;
             }
             return result;
         }
         /// <summary>
         /// Asks the server whether the trailer at this location can be hard closed, and prepares
         /// the close settings. Refusals show a message and return false. Cube requirements either
         /// send the user to the cubing page or cube without asking. Every other path, including a
         /// caught exception, returns true.
         /// </summary>
         private bool validHardClose()
         {
             // HardCloseflag is set before the server call, so the branches below and the callers
             // see the bill state from this check.
             HardCloseflag = Check();
             DataTable dtReasons = null;
             string outflag = string.Empty;
             string trlID = string.Empty;
             string Mnft = string.Empty;
             string strIsMultiTrlAllowed = string.Empty;
             string strIshazmat = string.Empty;
             string strcanAddFreight = string.Empty;
             try
             {
                 trlID= this.txtTlrID.Text.ToString();
                  dtReasons = surveryPresenter.validHardClose(ref outflag, _locationid, ref strIsMultiTrlAllowed,ref strIshazmat,ref strcanAddFreight);
                 // A table with outflag "N" counts as success here. The
                 // three out strings are copied into the prompt, hazmat and add-freight settings
                 // used by the final questions.
                 if (dtReasons != null && outflag == "N")
                 {
                     PromptFinalClose = strIsMultiTrlAllowed;
                     ishazmat = strIshazmat;
                     canAddFreight =  strcanAddFreight;
                     //if a row found set controls
                 }
                 else
                 {
                     // The multi-trailer value is kept even on failure, so CloseTrailer can still
                     // branch on it.
                     PromptFinalClose = strIsMultiTrlAllowed;
                     if (dtReasons == null)
                     {
                         MsgBox("Unable to Validate the Hard Close", "MobileSupervisor", false, false);
                         return false;
                     }
                     // FMA0004, FMA0027 and unknown codes only show a message and return false.
                     if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")//code FMA0004
                     {
                         MsgBox("No Row Found for the Manifest Header.", "MobileSupervisor", false, false);
                         return false;
                     }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0108")//code FMA0108
                    {
                        // FMA0108 also switches to the active bills tab.
                        MsgBox("Cannot Close Trailer with Active Bill Movement.", "MobileSupervisor", false, false);
                        this.rdbtnFright.IsChecked = true;
                        this.tcBill.SelectedIndex = 2;
                        return false;
                    }
                         else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0027")//code FMA0027
                     {
                         MsgBox("Transport Door is Different from the Trailer Status.", "MobileSupervisor", false, false);
                         return false;
                     }
                   
                     else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0133")//cube trailer due to manifest activity
                     {
                         
                         // With loaded bills the user is asked to cube. Yes navigates to
                         // frmTrailerCubing and the method still returns true; No explains why the
                         // close cannot go on and returns false.
                         if (HardCloseflag)
                         {
                            if(MsgBox("Must Cube to Close. Press YES to Cube Trailer or NO to return.", "MobileSupervisor", true, true))
                            {
                                
                                rdbtnFright.IsChecked = true;
                                // The cubing page gets the first two characters of the trailer id,
                                // or a single space when the id is a single space.
                                pagefrmTrailerCubing = new frmTrailerCubing(_objholdActive, trlID == " "? " ": trlID.Substring(0, 2));
                                NavigationService.Navigate(pagefrmTrailerCubing);
                            }
                              
                            else
                            {
                               MsgBox("Trailer " + txtTlrID.Text + " must be Cubed before Closing", "MobileSupervisor", false, false);
                               return false;
                            }

                        }
                        else
                        {

                            // With no loaded bills the cube runs through CubingProcess without
                            // showing the page, and validation continues.
                            pagefrmTrailerCubing = new frmTrailerCubing(_objholdActive, trlID == " " ? " " : trlID.Substring(0, 2));
                            pagefrmTrailerCubing.CubingProcess();
                        }

                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0134") //trailer cube required
                    {
                        
                        // FMA0134, FMA0135 and FMA0102 follow the same pattern as FMA0133, each
                        // with its own prompt.
                        if (HardCloseflag)
                        {
                            if (MsgBox("Must Cube Trailer with Loaded Bills. Press YES to Cube Trailer or NO to return.", "MobileSupervisor", true, true))
                            {
                                rdbtnFright.IsChecked = true;
                                pagefrmTrailerCubing = new frmTrailerCubing(_objholdActive, trlID == " " ? " " : trlID.Substring(0, 2));
                                NavigationService.Navigate(pagefrmTrailerCubing);
                            }
                            else
                            {
                                MsgBox("Trailer " + txtTlrID.Text + " must be Cubed before Closing", "MobileSupervisor", false, false);
                                return false;
                            }
                        }
                        else
                        {
                            pagefrmTrailerCubing = new frmTrailerCubing(_objholdActive, trlID == " " ? " " : trlID.Substring(0, 2));
                            pagefrmTrailerCubing.CubingProcess();
                        }
                    }
                         else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0135") //trailer cube required
                     {
                         if (HardCloseflag)
                         {
                             if (MsgBox("Cannot Cube Trailer with no Loaded Bills. Press YES to Cube Trailer or NO to return.", "MobileSupervisor", true, true))
                             {
                                 rdbtnFright.IsChecked = true;
                                 pagefrmTrailerCubing = new frmTrailerCubing(_objholdActive, trlID == " " ? " " : trlID.Substring(0, 2));
                                 NavigationService.Navigate(pagefrmTrailerCubing);
                             }
                             else
                             {
                                 MsgBox("Trailer " + txtTlrID.Text + " must be Cubed before Closing", "MobileSupervisor", false, false);
                                 return false;
                             }
                         }
                         else
                         {
                             pagefrmTrailerCubing = new frmTrailerCubing(_objholdActive, trlID == " " ? " " : trlID.Substring(0, 2));
                             pagefrmTrailerCubing.CubingProcess();

                         }

                        }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0102")//cube trailer due to manifest activity
                    {
                         if (HardCloseflag)
                         {
                             if (MsgBox("Trailer " + txtTlrID.Text + " Must Cube to Close. Press YES to Cube Trailer or NO to return.", "MobileSupervisor", true, true))
                             {
                                 rdbtnFright.IsChecked = true;

                                 pagefrmTrailerCubing = new frmTrailerCubing(_objholdActive, trlID == " " ? " " : trlID.Substring(0, 2));
                                 NavigationService.Navigate(pagefrmTrailerCubing);
                             }
                             else
                             {
                                 MsgBox("Trailer " + txtTlrID.Text + " must be Cubed before Closing", "MobileSupervisor", false, false);
                                 return false;
                             }

                         }

                         else
                         {
                             pagefrmTrailerCubing = new frmTrailerCubing(_objholdActive, trlID == " " ? " " : trlID.Substring(0, 2));
                             pagefrmTrailerCubing.CubingProcess();

                         }
                       }
                     else
                     {
                         MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                         return false;
                     }

                 }



             }

             catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException dex)
             {
                 DataLayerCustomerException(dex);
             }
             catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException sex)
             {
                 MsgBox(sex.Errormessage.ToString(), "MobileSupervisor", false, false);
             }
             catch (Exception ex)
             {
                 string Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:validHardClose Errormessage: " + ex.Message;
                 MsgBox(Errormsg, "MobileSupervisor", false, false);
             }
             // Reached after success, after a cube that was accepted or ran silently, or after a
             // caught exception.
             return true;
         }

        /// <summary>
        /// Chooses the seal entry for the seal page. City manifests, and trailers whose bills,
        /// units and weight all read "0", get the None seal with reason OSC-NONE and the keypad
        /// disabled. Otherwise a new seal is expected: the field is enabled, refilled with the
        /// remembered number and given reason OSC-NEW. The reason code is sent with the close
        /// request.
        /// </summary>
        private void CheckDefaultSeal()
        {
            if (strManifestclass == "CITY")
            {
                this.txtVarifyNumber.Text = "None";
                this.txtVarifyNumber.IsEnabled = false;
                this.txtsealreascode.Text = "OSC-NONE";
                this.btnOpenKeyPad.IsEnabled = false;
                this.rbtnNone.IsChecked = true;
            }
            else
            {
                // The weight text is formatted with N0, so a zero weight reads "0" and matches
                // here.
                if (txtBills.Text == "0" && txtUnits.Text == "0" && txtWt.Text == "0")
                {
                    this.txtVarifyNumber.Text = "None";
                    this.txtVarifyNumber.IsEnabled = false;
                    this.txtsealreascode.Text = "OSC-NONE";
                    this.btnOpenKeyPad.IsEnabled = false;
                    this.rbtnNone.IsChecked = true;
                }
                else
                {
                    this.txtVarifyNumber.IsEnabled = true;
                    this.txtVarifyNumber.Focus();
                    this.txtVarifyNumber.Text = strVarifyNumber;
                    this.txtsealreascode.Text = "OSC-NEW";
                    this.btnOpenKeyPad.IsEnabled = true;
                    this.rbtnNew.IsChecked = true;

                }
            }

        }

        private void rbtnCheck_Checked(object sender, RoutedEventArgs e)
        {
            btnWzNext.Content = "Next";
        }

        private void rbtnRate_Checked(object sender, RoutedEventArgs e)
        {
            btnWzNext.Content = "Next";
        }

        /// <summary>
        /// The open tab hides Next and fills the cube section grid.
        /// </summary>
        private void rbtnOpen_Checked(object sender, RoutedEventArgs e)
        {
            btnWzNext.Content = "";
            btnWzNext.Visibility = System.Windows.Visibility.Hidden;
            PopulateCubingSection();
        }
       
        /// <summary>
        /// Fills the cube grid on the open page. Specs are always requested for length 20, and
        /// nothing else runs when none come back. Otherwise the spec rows are mapped, the section
        /// list is reset to four empty sections, and BindTrailerCubicSection loads and recalculates
        /// them.
        /// </summary>
        private void PopulateCubingSection()
        {
            dtTrailerSpecs = getTrailerSpecsByLength(20);
            if (dtTrailerSpecs != null)
            {
                // Field<decimal> requires these columns to be decimal in the returned table.
                TrailerSpecList = dtTrailerSpecs.AsEnumerable().Select(row =>
                                                                       new TrailerSpec
                                                                       {
                                                                           Trailerlength = row.Field<decimal>("Trailerlength"),
                                                                           Trailersections = row.Field<decimal>("Trailersections"),
                                                                           Sectionfeet = row.Field<decimal>("Sectionfeet"),
                                                                           TrailerHeight = row.Field<decimal>("TrailerHeight"),
                                                                           TrailerWidth = row.Field<decimal>("TrailerWidth"),
                                                                           SectionCube = row.Field<decimal>("SectionCube"),
                                                                           TrailerCube = row.Field<decimal>("TrailerCube")
                                                                       }).ToList();
                CallCubicManifest();
                BindTrailerCubicSection();
            }
        }


        /// <summary>
        /// Builds one CubicSection per section from the manifest cubing row and shows them in
        /// dgvSection. The A, B, C and D lists are concatenated in that order. With one cubing row,
        /// grid indexes 0 to 3 are therefore sections A to D, which SetGridSelection relies on.
        /// </summary>
        private void BindTrailerCubicSection()
        {
            dtManifestCubing = getManifestCubing();
            if (dtManifestCubing != null)
            {
                lstCubicASection = dtManifestCubing.AsEnumerable().Select(row =>
                                                        new CubicSection
                                                        {
                                                            Section = "A",
                                                            CubicFloor = row.Field<Int16>("TRAILERAFLOORPCT"),
                                                            CubicHeight = row.Field<Int16>("TRAILERAHEIGHTPCT"),
                                                            CubicFeet = row.Field<Int16>("TRAILERACUBE")
                                                        }).ToList();
                lstCubicBSection = dtManifestCubing.AsEnumerable().Select(row =>
                                                        new CubicSection
                                                        {
                                                            Section = "B",
                                                            CubicFloor = row.Field<Int16>("TRAILERBFLOORPCT"),
                                                            CubicHeight = row.Field<Int16>("TRAILERBHEIGHTPCT"),
                                                            CubicFeet = row.Field<Int16>("TRAILERBCUBE")
                                                        }).ToList();
                lstCubicCSection = dtManifestCubing.AsEnumerable().Select(row =>
                                                        new CubicSection
                                                        {
                                                            Section = "C",
                                                            CubicFloor = row.Field<Int16>("TRAILERCFLOORPCT"),
                                                            CubicHeight = row.Field<Int16>("TRAILERCHEIGHTPCT"),
                                                            CubicFeet = row.Field<Int16>("TRAILERCCUBE")
                                                        }).ToList();
                lstCubicDSection = dtManifestCubing.AsEnumerable().Select(row =>
                                                        new CubicSection
                                                        {
                                                            Section = "D",
                                                            CubicFloor = row.Field<Int16>("TRAILERDFLOORPCT"),
                                                            CubicHeight = row.Field<Int16>("TRAILERDHEIGHTPCT"),
                                                            CubicFeet = row.Field<Int16>("TRAILERDCUBE")
                                                        }).ToList();
            }

            // Without cubing data the grid is not rebound, and lstCubicSection keeps the empty
            // sections from CallCubicManifest.
            if (dtManifestCubing != null)
            {
                lstCubicSection = lstCubicASection.Concat(lstCubicBSection).Concat(lstCubicCSection).Concat(lstCubicDSection).ToList();
                dgvSection.ItemsSource = null;
                dgvSection.ItemsSource = lstCubicSection;
            }

            // Each section is selected and recalculated in turn, D first and A last. This leaves
            // section A selected, with txtAllFeet and txtAllPct covering all four sections.
            SetGridSelection("d");
            CalculateFullPercentage();
            SetGridSelection("c");
            CalculateFullPercentage();
            SetGridSelection("b");
            CalculateFullPercentage();
            SetGridSelection("a");
            CalculateFullPercentage();
        }

        /// <summary>
        /// Selects the grid row for a section letter, a=0 to d=3 in any case, and copies its feet,
        /// percentage, floor and height into the string buffers. An unknown letter keeps the
        /// current selection.
        /// </summary>
        private void SetGridSelection(string sectionName)
        {
            switch (sectionName.ToLower())
            {
                case "a":
                    dgvSection.SelectedIndex = 0;
                    break;
                case "b":
                    dgvSection.SelectedIndex = 1;
                    break;
                case "c":
                    dgvSection.SelectedIndex = 2;
                    break;
                case "d":
                    dgvSection.SelectedIndex = 3;
                    break;
                default:
                    break;
            }


            // SelectedItem is null when the grid has no row at that index, and the buffers then
            // stay as they were.
            CubicSection selectedRow = dgvSection.SelectedItem as CubicSection;
            if (selectedRow == null)
                return;

            txtCubicFeet = selectedRow.CubicFeet.ToString();
            txtCubicPercentage = selectedRow.CubicPercentage.ToString();
            txtFloor = selectedRow.CubicFloor.ToString();
            txtHeight = selectedRow.CubicHeight.ToString();
        }

        /// <summary>
        /// Writes the buffers back into the section at the given index, rebinds the grid and
        /// recomputes the totals. With -1 only the local index is resolved, and nothing is written.
        /// </summary>
        private void UpdateGridValues(int selectedSection)
        {
            if (selectedSection == -1)
                selectedSection = dgvSection.SelectedIndex;
            else
            {
                // Convert.ToInt32 parses the buffers, so they must hold whole numbers;
                // CalculateFullPercentage stores rounded values for this reason.
                lstCubicSection[selectedSection].CubicHeight = Convert.ToInt32(txtHeight);
                lstCubicSection[selectedSection].CubicFloor = Convert.ToInt32(txtFloor);
                lstCubicSection[selectedSection].CubicFeet = Convert.ToInt32(txtCubicFeet);
                lstCubicSection[selectedSection].CubicPercentage = Convert.ToInt32(txtCubicPercentage);

                // Clearing ItemsSource before reassigning it makes the grid redraw the changed
                // items.
                dgvSection.ItemsSource = null;
                dgvSection.ItemsSource = lstCubicSection;
                dgvSection.SelectedIndex = selectedSection;

                // Sum over all four sections; the list must hold at least four entries.
                decimal txtAllFeetValue = lstCubicSection[0].CubicFeet + lstCubicSection[1].CubicFeet + lstCubicSection[2].CubicFeet + lstCubicSection[3].CubicFeet;
                txtAllFeet.Text = txtAllFeetValue.ToString();

                // Percent of the first spec's trailer cube: 1000 feet of a 2000 cube gives 50. A
                // zero trailer cube gives 0.
                if (TrailerSpecList[0].TrailerCube != 0)
                    TrailerCubeThisLeg = Convert.ToInt32((txtAllFeetValue / TrailerSpecList[0].TrailerCube) * 100);
                else
                    TrailerCubeThisLeg = 0;
                txtAllPct.Text = TrailerCubeThisLeg.ToString();
            }
        }

        /// <summary>
        /// Recomputes the selected section from its floor and height percentages. The section cube
        /// is section feet × height × width from the last spec row, for example 10 × 9 × 8 = 720.
        /// Floor 50 and height 80 give 0.5 × 720 × 0.8 = 288 cubic feet, and 288 / 720 × 100 = 40
        /// percent. UpdateGridValues then stores both results.
        /// </summary>
        private void CalculateFullPercentage()
        {
            double d_cbHeight, d_cbFloor;
            decimal d_cbLen = 0, d_cbSeurity = 0, d_cbwidth = 0, d_cbTotalCube = 0;
            // The loop leaves the values of the last spec row.
            foreach (TrailerSpec spec in TrailerSpecList)
            {
                d_cbLen = spec.Sectionfeet;
                d_cbSeurity = spec.TrailerHeight;
                d_cbwidth = spec.TrailerWidth;
            }

            d_cbTotalCube = d_cbLen * d_cbSeurity * d_cbwidth;
            // Text that does not parse counts as 0.
            double.TryParse(txtHeight, out d_cbHeight);
            double.TryParse(txtFloor, out d_cbFloor);


            d_cbHeight = d_cbHeight / 100;
            d_cbFloor = d_cbFloor / 100;
            // Math.Round with no mode rounds halves to the even number.
            double _txtCubicFeet = Math.Round(d_cbFloor * Convert.ToDouble(d_cbTotalCube) * d_cbHeight);
            txtCubicFeet = _txtCubicFeet.ToString();

            double _txtCubicPercentage = Math.Round(_txtCubicFeet / Convert.ToDouble(d_cbTotalCube) * 100);
            txtCubicPercentage = _txtCubicPercentage.ToString();


            UpdateGridValues(dgvSection.SelectedIndex);
        }

        /// <summary>
        /// Reads the manifest's cubing row. Any failure shows its message and returns null, so
        /// BindTrailerCubicSection leaves the grid alone.
        /// </summary>
        private DataTable getManifestCubing()
        {
            DataTable dtReasons = null;
            string outflag = "";
            string outputXML = string.Empty;
            String errString = string.Empty;

            try
            {

                dtReasons = cubePresenter.getManifestCubing(ref outflag, this.ManifestID);

                if (dtReasons != null && outflag == "N")
                {
                    //if a row found set controls
                }
                else
                {

                    if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")//code FMA0003
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")//code FMA0004
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")//code FMA9997
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")//code FMA9999
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0007")//code FMA0007
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false, false);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                    // Error tables are never returned; callers get null after the message.
                    dtReasons = null;
                }
            }

            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException dex)
            {
                DataLayerCustomerException(dex);
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException sex)
            {
                MsgBox(sex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                string Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:getManifestCubing Errormessage: " + ex.Message;
                MsgBox(Errormsg, "MobileSupervisor", false, false);
            }
            return dtReasons;
        }

        /// <summary>
        /// Resets the section list to four empty sections, A to D.
        /// </summary>
        private void CallCubicManifest()
        {

            lstCubicSection.Clear();
            lstCubicSection.Add(new CubicSection() { Section = "A" });
            lstCubicSection.Add(new CubicSection() { Section = "B" });
            lstCubicSection.Add(new CubicSection() { Section = "C" });
            lstCubicSection.Add(new CubicSection() { Section = "D" });
        }

        /// <summary>
        /// Reads the trailer spec rows for a length. Failures show a message and return null.
        /// </summary>
        private DataTable getTrailerSpecsByLength(int Trllength)
        {
            DataTable dtReasons = null;
            string outflag = "";
            string outputXML = string.Empty;
            String errString = string.Empty;

            try
            {

                dtReasons = cubePresenter.getTrailerSpecsByLength(ref outflag, Trllength);

                if (dtReasons != null && outflag == "N")
                {
                    //if a row found set controls
                }
                else
                {

                    if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")//code FMA0003
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")//code FMA9997
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")//code FMA9999
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0007")//code FMA0007
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false, false);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                    dtReasons = null;
                }
            }

            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException dex)
            {
                DataLayerCustomerException(dex);
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException sex)
            {
                MsgBox(sex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                string Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:getTrailerSpecsByLength Errormessage: " + ex.Message;
                MsgBox(Errormsg, "MobileSupervisor", false, false);
            }
            return dtReasons;
        }

        #endregion
        /// <summary>
        /// The back arrow returns through navigation history when it can.
        /// </summary>
        private void btnback_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }


        #region key pad
        /// <summary>
        /// Handles the on-screen keypad; each key is a Border whose TextBlock child holds its
        /// label. The placeholder text is cleared before the first key. Digits are appended, OK
        /// shows btnOpen once any seal text exists, X deletes the last character, and any other
        /// label is ignored.
        /// </summary>
        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (txtVarifyNumber.Text == "Verify Seal Number")
                txtVarifyNumber.Clear();
            switch (((sender as Border).Child as TextBlock).Text)
            {
                case "1":
                    {
                        this.txtVarifyNumber.Text = this.txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                        break;
                    }
                case "2":
                    {
                        this.txtVarifyNumber.Text = this.txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                        break;
                    }
                case "3":
                    {
                        this.txtVarifyNumber.Text = this.txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                        break;
                    }

                case "4":
                    {
                        this.txtVarifyNumber.Text = this.txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                        break;
                    }
                case "5":
                    {
                        this.txtVarifyNumber.Text = this.txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                        break;
                    }
                case "6":
                    {
                        this.txtVarifyNumber.Text = this.txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                        break;
                    }
                case "7":
                    {
                        this.txtVarifyNumber.Text = this.txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                        break;
                    }
                case "8":
                    {
                        this.txtVarifyNumber.Text = this.txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                        break;
                    }
                case "9":
                    {
                        this.txtVarifyNumber.Text = this.txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                        break;
                    }
                case "0":
                    {
                        this.txtVarifyNumber.Text = this.txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                        break;
                    }
                case "OK":
                    {
                        bool result = true;
                        if (this.txtVarifyNumber.Text.Length > 0)
                        {
                            if (result)
                            {
                                btnOpen.Visibility = System.Windows.Visibility.Visible;
                                break;
                            }
                            else
                            {
                                btnOpen.Visibility = System.Windows.Visibility.Collapsed;
                                break;
                            }
                        }
                        break;
                    }
                case "X":
                    {

                        // Backspace; btnOpen is hidden again once the field is empty.
                        if (this.txtVarifyNumber.Text.Length != 0)
                        {
                            this.txtVarifyNumber.Text = this.txtVarifyNumber.Text.Remove(this.txtVarifyNumber.Text.Length - 1);
                            if (this.txtVarifyNumber.Text.Length < 1)
                            {
                                btnOpen.Visibility = System.Windows.Visibility.Collapsed;
                            }
                        }
                        break;
                    }
                default:
                    return;
            }
        }

       

        #endregion

        /// <summary>
        /// Marks an item as completed. The Border two levels up (Image in StackPanel in Border)
        /// gets the selected style and the image's Tag.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Image)
            {
                (((sender as Image).Parent as StackPanel).Parent as Border).Style = FindResource("BorderSelectedCompltedItms") as Style;
                ((((sender as Image).Parent as StackPanel).Parent as Border)).Tag = (sender as Image).Tag;
            }
        }

        /// <summary>
        /// Returns the same Border to the detail style and copies the image's Tag.
        /// </summary>
        private void ImageUnCheck_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Image)
            {
                (((sender as Image).Parent as StackPanel).Parent as Border).Style = FindResource("BorderDetailItems") as Style;
                ((((sender as Image).Parent as StackPanel).Parent as Border)).Tag = (sender as Image).Tag;
            }
        }

        #region Get Final Answers
        /// <summary>
        /// Appends the temporary check items to FinalSurveyCheckItems and returns that list itself.
        /// Each call appends them again, so two calls give duplicates. The local copy made first is
        /// not what is returned.
        /// </summary>
        public List<SurveyCheckItem> GetCheckedSelectedItem()
        {
            List<SurveyCheckItem> ttFinallist = new List<SurveyCheckItem>();
            FinalSurveyCheckItems.ForEach(p => ttFinallist.Add(p));
            foreach (SurveyCheckItem item in tempFinalSurveyCheckItems)
            {
                FinalSurveyCheckItems.Add(item);
            }
            return FinalSurveyCheckItems;
        }
        /// <summary>
        /// Depth-first search of the visual tree. Each child is tested and then searched before its
        /// next sibling, so the first match in tree order is returned, or null when there is none.
        /// </summary>
        private T FindFirstElementInVisualTree<T>(DependencyObject parentElement) where T : DependencyObject
        {

            var count = VisualTreeHelper.GetChildrenCount(parentElement);
            if (count == 0)
                return null;

            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parentElement, i);

                if (child != null && child is T)
                {
                    return (T)child;
                }
                else
                {
                    var result = FindFirstElementInVisualTree<T>(child);
                    if (result != null)
                        return result;
                }
            }

            return null;
        }

        /// <summary>
        /// The seal options set the seal text and the reason code sent with the close. Verify and
        /// New clear the field for typing and enable the keypad; Lock and None fill in fixed text
        /// and disable the keypad.
        /// </summary>
        private void rbtnVerify_Checked(object sender, RoutedEventArgs e)
        {
            this.txtVarifyNumber.IsEnabled = true;
            this.txtVarifyNumber.Focus();
            this.txtVarifyNumber.Text = "";
            this.txtsealreascode.Text = "OSC-VERIFY";
            this.btnOpenKeyPad.IsEnabled = true;

        }

        /// <summary>
        /// Lock fills in the fixed text "Lock" with reason OSC-LOCK.
        /// </summary>
        private void rbtnLock_Checked(object sender, RoutedEventArgs e)
        {
            this.txtVarifyNumber.Text = "Lock";
            this.txtVarifyNumber.IsEnabled = false;
            this.txtsealreascode.Text = "OSC-LOCK";
            this.btnOpenKeyPad.IsEnabled = false;

        }

        /// <summary>
        /// None also warns that a seal may be needed, since the final close can come back with
        /// FMA0121 without one.
        /// </summary>
        private void rbtnNone_Checked(object sender, RoutedEventArgs e)
        {
            this.txtVarifyNumber.Text = "None";
            this.txtSealMessage.Text = "Seal Number may  be required for the final close.";
            this.txtSealMessage.Foreground = new SolidColorBrush(Colors.Red);
            this.txtVarifyNumber.IsEnabled = false;
            this.txtsealreascode.Text = "OSC-NONE";
            this.btnOpenKeyPad.IsEnabled = false;
        }

        private void rbtnNew_Checked(object sender, RoutedEventArgs e)
        {
            this.txtVarifyNumber.IsEnabled = true;
            this.txtVarifyNumber.Focus();
            this.txtVarifyNumber.Text = "";
            this.txtsealreascode.Text = "OSC-NEW";
            this.btnOpenKeyPad.IsEnabled = true;
        }




        /// <summary>
        /// Opens the numeric keypad as a modal dialog; its UpdateSealText callback replaces the
        /// seal field with the keypad's text.
        /// </summary>
        private void btnOpenKeyPad_Click(object sender, RoutedEventArgs e)
        {
            NumericKeyPad numericKeyPad = new NumericKeyPad();
            numericKeyPad.UpdateSealText += new NumericKeyPad.DelUpdateSealText(UpdateSelaText);
            numericKeyPad.ShowDialog();
        }

        private void UpdateSelaText(string text)
        {
            this.txtVarifyNumber.Text = text;
        }

        #endregion
        #region Manifest ページEvent



        #region Prev Button Click
        /// <summary>
        /// Moves back one server page. startIndex falls by PageSize only while it is greater than
        /// PageSize: at 6 it goes to 0, at 12 to 6. BindManifestData records the visible answers
        /// before it fetches.
        /// </summary>
        private void btnPrevManifest_Click(object sender, RoutedEventArgs e)
        {
            string Errormsg = string.Empty;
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
                BindManifestData();
            }

            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException dex)
            {
                DataLayerCustomerException(dex);
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException sex)
            {
                MsgBox(sex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrevManifest_Click Errormessage: " + ex.Message;
                MsgBox(Errormsg, "MobileSupervisor", false, false);
            }
        }
        #endregion

        #region Next Button Click
        /// <summary>
        /// Moves forward one page. When another full step would pass the total, startIndex snaps to
        /// the last multiple of PageSize: with 14 records and startIndex 12, it stays at (14 / 6) *
        /// 6 = 12.
        /// </summary>
        private void btnNextManifest_Click(object sender, RoutedEventArgs e)
        {
            string Errormsg = string.Empty;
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
                BindManifestData();
            }

            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException dex)
            {
                DataLayerCustomerException(dex);
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException sex)
            {
                MsgBox(sex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNextManifest_Click Errormessage: " + ex.Message;
                MsgBox(Errormsg, "MobileSupervisor", false, false);
            }
        }
        #endregion

        #region Get Manifest Data Table
        /// <summary>
        /// Builds the grid's table from the current server page. The column order matters, because
        /// GetManifestAnswers reads positions 0, 8, 9 and 10.
        /// </summary>
        private DataTable GetManifDataTable()
        {
            DataTable dtManifDataTable = new DataTable();
            dtManifDataTable.Columns.Add("BILLID");
            dtManifDataTable.Columns.Add("BILLNUMBER");
            dtManifDataTable.Columns.Add("DESTINATIONDSPNAME");
            dtManifDataTable.Columns.Add("LOCATIONDISPLAY");
            dtManifDataTable.Columns.Add("FLAGDISPLAY");
            dtManifDataTable.Columns.Add("BILLSTATUS");
            dtManifDataTable.Columns.Add("TOTALPIECESLOADED");
            dtManifDataTable.Columns.Add("TOTALWEIGHTLOADED");
            dtManifDataTable.Columns.Add("ISLEAVEONBOARD");
            dtManifDataTable.Columns.Add("ISLOCKED");
            dtManifDataTable.Columns.Add("NA");
            dtManifDataTable.Columns.Add("RBTEXT");
            dtManifDataTable.Columns.Add("TOTALHUSLOADED");
            dtManifDataTable.Columns.Add("TOTALHUSPENDING");

            // Rows to copy: a full page when more records follow, otherwise what is left of the
            // total; with 14 records on page 3 that is 14 - 12 = 2. Rows are read from 0, because
            // dtManifest holds only the requested page.
            TotalRecords = manifestRecCount;
            int endIndex = 0;
            if (startIndex + PageSize < TotalRecords)
            {
                endIndex = PageSize;
            }
            else
            {
                endIndex = TotalRecords - ((PageIndex - 1) * PageSize);
            }

            // Saved LOB, Lock and NA choices are applied to dtManifest before copying, so a
            // revisited page shows its edits.
            RestoreManifestAnswers();

            int j = 0;
            for (int i = 0; i < endIndex; i++)
            {
                // ImportRow copies the values of the columns whose names match.
                dtManifDataTable.ImportRow(dtManifest.Rows[i]);

                // The units column shows handling units loaded for "L", and pending for the other
                // two filters.
                if (strLoadFilter == "L")
                {
                    dtManifDataTable.Rows[j]["TOTALPIECESLOADED"] = dtManifDataTable.Rows[j]["TOTALHUSLOADED"] != null ? dtManifDataTable.Rows[j]["TOTALHUSLOADED"] : string.Empty;
                }
                else if(strLoadFilter == "*")
                {
                    dtManifDataTable.Rows[j]["TOTALPIECESLOADED"] = dtManifDataTable.Rows[j]["TOTALHUSPENDING"] != null ? dtManifDataTable.Rows[j]["TOTALHUSPENDING"] : string.Empty;
                }
                else if (strLoadFilter == " ")//Pending
                {
                    dtManifDataTable.Rows[j]["TOTALPIECESLOADED"] = dtManifDataTable.Rows[j]["TOTALHUSPENDING"] != null ? dtManifDataTable.Rows[j]["TOTALHUSPENDING"] : string.Empty;
                }
                // The bill number gets a dash after its first three characters, so "0241568101"
                // gives "024-1568101". A value shorter than three characters makes Substring
                // throw.
                dtManifDataTable.Rows[j]["BILLNUMBER"] = dtManifDataTable.Rows[j]["BILLNUMBER"] != null ? (dtManifDataTable.Rows[j]["BILLNUMBER"].ToString().Trim()).Substring(0, 3) + "-" + (dtManifDataTable.Rows[j]["BILLNUMBER"].ToString().Trim()).Substring(3)  : string.Empty;

                j++;
            }
            return dtManifDataTable;
        }
        #endregion

        #region BindFreightBillData to Grid
        /// <summary>
        /// Fetches and shows one page of manifest bills for the current filter. The page starts at
        /// startIndex + 1 and is sorted by ID ascending.
        /// </summary>
        private void BindManifestData()
        {
            string Errormsg = string.Empty;
            lblErrorMsg.Content = string.Empty;
            try
            {
                // Answers on the rows being replaced are recorded before the new page arrives.
                if (dgManifest.HasItems)
                {
                    GetManifestAnswers(dgManifest);
                }
                string outputXML = string.Empty;
                int iOut = 0;
                dtManifest = manifestPresenter.GetManifestDetails(ref outputXML, (startIndex + 1), PageSize, "ID", "ASC", ref iOut, this.ManifestID, strLoadFilter);

                // The NA column is added to the returned table so that FormatManifestDataTable and
                // RestoreManifestAnswers can set it.
                dtManifest.Columns.Add("NA");

                if (dtManifest != null && outputXML == "N")
                {
                    // The server's total count drives the paging buttons through SetPagination.
                    manifestRecCount = iOut;
                    FormatManifestDataTable();
                    dgManifest.ItemsSource = GetManifDataTable().DefaultView;

                    CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);
                }
                else
                {
                    if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")//code FMA0003
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9999")//code FMA9999
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0007")//code FMA0007
                    {
                        // FMA0007 empties the grid and the page labels without a message.
                        this.dgManifest.ItemsSource = null;
                        this.lblOn.Text = "";
                        this.lblTotalPg.Text = "";
                    }

                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifest.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
            }

            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException dex)
            {
                DataLayerCustomerException(dex);
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException sex)
            {
                MsgBox(sex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindManifestData Errormessage: " + ex.Message;
                MsgBox(Errormsg, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Loads all active bills of the manifest into the active bill grid. GetAManifDataTable
        /// runs before SetPagination, so by then TotalRecords is the active bill count.
        /// </summary>
        private void BindActiveManifestData()
        {
            lblErrorMsg.Content = string.Empty;
            string Errormsg = string.Empty;
            int activeCount = 0;
            try
            {
                string output = string.Empty;
                dtAManifest = manifestPresenter.getActiveBillsForManifest(ref output, ManifestID, "D", ref activeCount);
                if (dtAManifest != null && output == "N")
                {
                    TotalActiveBills.Text = activeCount.ToString();
                    // When active bills exist, the filter switches to pending, button2 is
                    // highlighted, and the header is read again so its totals show pending minus
                    // loaded.
                    if (activeCount > 0)
                    {
                        strLoadFilter = " ";
                        button2.Focus();
                        button2.Foreground = Brushes.Yellow;
                        button1.Foreground = Brushes.LightGray;
                        button3.Foreground = Brushes.LightGray;
                        DisplayManifestHeader(_LocationNumber, _DoororBay);
                        this.txtView.Text = "Active";
                    }
                    
                    // Binds the local page of active bills; this call also sets the TotalRecords
                    // that SetPagination uses next.
                    dgAManifest.ItemsSource = GetAManifDataTable().DefaultView;

                    CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);
                }
                else
                {
                    if (dtAManifest.Rows[0]["CODE"].ToString() == "FMA0003")//code FMA0003
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtAManifest.Rows[0]["CODE"].ToString() == "FMA9999")//code FMA9999
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtAManifest.Rows[0]["CODE"].ToString() == "FMA0007")//code FMA0007
                    {
                        this.dgManifest.ItemsSource = null;
                        this.lblOn.Text = "";
                        this.lblTotalPg.Text = "";
                    }

                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtAManifest.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
            }

            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException dex)
            {
                DataLayerCustomerException(dex);
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException sex)
            {
                MsgBox(sex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindManifestData Errormessage: " + ex.Message;
                MsgBox(Errormsg, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Pages the active bills locally, taking rows startIndex up to startIndex + PageSize - 1.
        /// With 14 rows and startIndex 12, that is rows 12 and 13.
        /// </summary>
        private DataTable GetAManifDataTable()
        {
            DataTable dtAManifDataTable = new DataTable();
            dtAManifDataTable.Columns.Add("BILLID");
            dtAManifDataTable.Columns.Add("BILLNUMBER");
            dtAManifDataTable.Columns.Add("MANIFESTID");
            dtAManifDataTable.Columns.Add("MANIFESTNUMBER");
            dtAManifDataTable.Columns.Add("CURRENTMOVEID");
            dtAManifDataTable.Columns.Add("OPENPROFILEVALUE");
            dtAManifDataTable.Columns.Add("OPENPROFILENAME");
            dtAManifDataTable.Columns.Add("TOTALUNITSONMANIFEST");
            dtAManifDataTable.Columns.Add("TOTALUNITSFORBILL");

            TotalRecords = dtAManifest.Rows.Count;
            int endIndex = 0;
            if (startIndex + PageSize < TotalRecords)
            {
                endIndex = startIndex + PageSize;
            }
            else
            {
                endIndex = TotalRecords;
            }

            int j = 0;
            for (int i = startIndex; i < endIndex; i++)
            {
                dtAManifDataTable.ImportRow(dtAManifest.Rows[i]);
                dtAManifDataTable.Rows[j]["BILLNUMBER"] = dtAManifDataTable.Rows[j]["BILLNUMBER"] != null ? (dtAManifDataTable.Rows[j]["BILLNUMBER"].ToString().Trim()).Substring(0, 3) + "-" + (dtAManifDataTable.Rows[j]["BILLNUMBER"].ToString().Trim()).Substring(3) : string.Empty;
                // Leading zeros of OPENPROFILEVALUE are removed, so "000150" shows as "150" and
                // "000" as an empty string.
                dtAManifDataTable.Rows[j]["OPENPROFILEVALUE"] = dtAManifDataTable.Rows[j]["OPENPROFILEVALUE"] != null ? (dtAManifDataTable.Rows[j]["OPENPROFILEVALUE"].ToString()).TrimStart('0') : string.Empty;
                j++;
            }
            return dtAManifDataTable;
        }
        #endregion

        #region Manifest Answers
        /// <summary>
        /// Records the LOB, Lock and NA choices of each generated grid row in ManifestQueAns. A
        /// bill seen before is replaced only when its values differ: the old entry is removed and
        /// the new one appended, which keeps one entry per bill id.
        /// </summary>
        public void GetManifestAnswers(DataGrid dg)
        {
            // GetDataGridRows only yields rows whose containers exist, so items the grid has not
            // generated are not recorded.
            foreach (System.Windows.Controls.DataGridRow child in GetDataGridRows(dg))
            {

                string currentBillID = string.Empty;
                string currentLOB = string.Empty;
                string currentLock = string.Empty;
                string currentNA = string.Empty;
                string isChanged = "False";
                // Columns are read by position, with 0 as the bill id and 8 to 10 as LOB, Lock
                // and NA (ISLEAVEONBOARD, ISLOCKED, NA in GetManifDataTable).
                currentBillID = ((DataRowView)child.DataContext).Row.ItemArray[0].ToString();
                currentLOB = ((DataRowView)child.DataContext).Row.ItemArray[8].ToString();
                currentLock = ((DataRowView)child.DataContext).Row.ItemArray[9].ToString();
                currentNA = ((DataRowView)child.DataContext).Row.ItemArray[10].ToString();//NA

                // A row with none of the three values set is recorded with NA "True".
                if (currentLOB == "False" && currentLock == "False" && currentNA == "False")
                {
                    currentLOB = "False";
                    currentLock = "False";
                    currentNA = "True";
                    // isChanged is recorded as "False" in every case.
                    isChanged = "False";
                }


                if (!IsBillIDExist(currentBillID))
                {
                    ManifestQueAns.Add(new QuestionAnswerManifest(currentBillID, currentLOB, currentLock, currentNA, isChanged));

                }
                else
                {
                    QuestionAnswerManifest QAM1 = new QuestionAnswerManifest(currentBillID, currentLOB, currentLock, currentNA, isChanged);
                    // Unchanged answers stay where they are; changed ones move to the end of the
                    // list.
                    if (!IsArrayObjectSame(currentBillID, currentLOB, currentLock, currentNA))
                    {
                        int index = GetIndexWithBillID(currentBillID);
                        ManifestQueAns.RemoveAt(index);
                        ManifestQueAns.Add(new QuestionAnswerManifest(currentBillID, currentLOB, currentLock, currentNA, isChanged));
                    }
                }

            }

        }

        /// <summary>
        /// Writes saved choices back into the matching dtManifest rows. Bills without a saved entry
        /// keep the server values.
        /// </summary>
        public void RestoreManifestAnswers()
        {
            foreach (DataRow child in dtManifest.Rows)
            {
                string currentBillID = child["BILLID"].ToString();
                if (IsBillIDExist(currentBillID))
                {
                    int index = GetIndexWithBillID(currentBillID);
                    QuestionAnswerManifest currentAnswer = (QuestionAnswerManifest)ManifestQueAns[index];

                    child["ISLEAVEONBOARD"] = currentAnswer.LOB;
                    child["ISLOCKED"] = currentAnswer.Lock;
                    child["NA"] = currentAnswer.NA;

                }

            }

        }


        #region Manifest XML
        /// <summary>
        /// Serializes ManifestQueAns into strManifestXML. The empty namespace pair suppresses the
        /// default xsi and xsd declarations. The writer's own XML declaration is left out, so a
        /// fixed one without an encoding attribute is prepended instead.
        /// </summary>
        private void GetManifestXML()
        {
            QuestionAnswerHeaderManifest qans = new QuestionAnswerHeaderManifest();
            qans.Items = ManifestQueAns.ToArray();
            XmlSerializer xsSubmit = new XmlSerializer(typeof(QuestionAnswerHeaderManifest));
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Encoding = new UnicodeEncoding(false, false); // no BOM in a .NET string
            xmlWriterSettings.Indent = false;
            xmlWriterSettings.OmitXmlDeclaration = true;
            using (StringWriter textWriter = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, xmlWriterSettings))
                {
                    xsSubmit.Serialize(xmlWriter, qans, ns);
                }
                strManifestXML = "<?xml version='1.0' ?>" + textWriter.ToString();
            }


        }
        #endregion
        #region Get DataGridRow
        public IEnumerable<System.Windows.Controls.DataGridRow> GetDataGridRows(DataGrid grid)
        {
            var itemsSource = grid.ItemsSource;
            // A grid with no ItemsSource yields no rows.
            if (null == itemsSource) yield break;
            foreach (var item in itemsSource)
            {
                var row = grid.ItemContainerGenerator.ContainerFromItem(item) as System.Windows.Controls.DataGridRow;
                if (null != row) yield return row;
            }
        }
        #endregion

        #region Get Manifest Data Table
        /// <summary>
        /// Returns a table with five fixed bill rows. Its layout is close to GetManifDataTable, but
        /// it uses DSPNAME instead of DESTINATIONDSPNAME and has no status or handling-unit
        /// columns.
        /// </summary>
        private DataTable GetManifestDataTable()
        {
            DataTable dtManifDataTable = new DataTable();
            dtManifDataTable.Columns.Add("BILLID");
            dtManifDataTable.Columns.Add("BILLNUMBER");
            dtManifDataTable.Columns.Add("DSPNAME");
            dtManifDataTable.Columns.Add("LOCATIONDISPLAY");
            dtManifDataTable.Columns.Add("FLAGDISPLAY");
            dtManifDataTable.Columns.Add("TOTALPIECESLOADED");
            dtManifDataTable.Columns.Add("TOTALWEIGHTLOADED");
            dtManifDataTable.Columns.Add("ISLEAVEONBOARD");
            dtManifDataTable.Columns.Add("ISLOCKED");
            dtManifDataTable.Columns.Add("NA");
            dtManifDataTable.Columns.Add("RBTEXT");

            dtManifDataTable.Rows.Add("001", "024-1568101", "010-CHA", "010.TLR", "Poison", "3", "3100", "N", "Y", "N", "LOB");
            dtManifDataTable.Rows.Add("002", "024-1568001", "010-CHA", "010.BAY", "Misload", "6", "6160", "Y", "N", "N", "LO");
            dtManifDataTable.Rows.Add("003", "053-2489789", "001-RIC", "055.TLR", "Next Day", "4", "1375", "N", "Y", "N", "LOB");
            dtManifDataTable.Rows.Add("004", "024-1568050", "019-ABD", "005.BAY", "Missed Weigh", "1", "250", "Y", "N", "N", "LO");
            dtManifDataTable.Rows.Add("005", "051-1735687", "105-FTM", "820.TLR", "Consumable", "5", "3145", "N", "N", "N", "LOB");

            return dtManifDataTable;
        }
        #endregion

        #region btnSave Click
        /// <summary>
        /// After confirmation, records the visible grid answers, serializes all saved answers and
        /// sends them. On success it keeps the returned transaction id and checks rbtnSurvey; on
        /// failure the first row's CODE picks the message.
        /// </summary>
        private void btnSaveManifest_Click(object sender, RoutedEventArgs e)
        {
            string Errormsg = string.Empty;

            if (MsgBox("Are you sure you want to Save the Manifest?", "MobileSupervisor", true, true))
            {
                try
                {
                    string outputXML = string.Empty;
                    int outid = 0;
                    GetManifestAnswers(dgManifest);
                    GetManifestXML();
                    DataTable dtReasons = manifestPresenter.UpdateManifestDetailsFromXML(ref outputXML, "MS-HRC-LOD-TLR", strManifestXML, ref outid, this.ManifestID);

                    // Only the flag is checked here; dtReasons is read only on failure.
                    if (outputXML == "N")
                    {

                        // The transaction id is kept for ChangeTrailerActivity.
                        this.ManifestTransationID = outid;
                        rbtnSurvey.IsChecked = true;
                    }
                    else
                    {
                        if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004")//code FMA0004
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0027")//code FMA0027
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0053")//code FMA0053
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0052")//code FMA0052
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0052").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")//code FMA9997
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")//code FMA9999
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                        }
                    }
                }

                catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException dex)
                {
                    DataLayerCustomerException(dex);
                }
                catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException sex)
                {
                    MsgBox(sex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnSaveManifest_Click Errormessage: " + ex.Message;
                    MsgBox(Errormsg, "MobileSupervisor", false, false);
                }
            }
        }
        #endregion

        #region QuestionAnswer Arrays
        /// <summary>
        /// True when any saved answer has this bill id.
        /// </summary>
        private bool IsBillIDExist(string BillID)
        {
            IEnumerable<QuestionAnswerManifest> checkBillID = from QuestionAnswerManifest QAM in ManifestQueAns where (QAM.BillID == BillID) select QAM;
            return checkBillID.Any() && checkBillID.Count() > 0;
        }
        /// <summary>
        /// True when a saved answer matches the bill id and all three values exactly, meaning
        /// nothing has changed.
        /// </summary>
        private bool IsArrayObjectSame(string BillID, string LOBValue, string LockValue, string NAValue)
        {
            IEnumerable<QuestionAnswerManifest> checkBillID = from QuestionAnswerManifest QAM in ManifestQueAns where (QAM.BillID == BillID && QAM.LOB == LOBValue && QAM.Lock == LockValue && QAM.NA == NAValue) select QAM;
            return checkBillID.Any() && checkBillID.Count() > 0;
        }
        /// <summary>
        /// Index of the bill's saved answer, or -1 unless exactly one entry has that id.
        /// GetManifestAnswers keeps ids unique, so an existing bill always resolves.
        /// </summary>
        private int GetIndexWithBillID(string BillID)
        {
            IEnumerable<QuestionAnswerManifest> checkBillID = from QuestionAnswerManifest QAM in ManifestQueAns where (QAM.BillID == BillID) select QAM;
            if (checkBillID.Any() && checkBillID.Count() == 1)
            {

                return ManifestQueAns.IndexOf(checkBillID.ElementAt(0));
            }
            return -1;
        }
        #endregion
        #region Format dataTable
        /// <summary>
        /// Turns the server's LOB and Lock values into booleans, with "Y" or "True" meaning true,
        /// and sets NA when both are false. The stored booleans print as "True" and "False", which
        /// is what GetManifestAnswers compares against.
        /// </summary>
        private void FormatManifestDataTable()
        {
            foreach (DataRow child in dtManifest.Rows)
            {
                child["ISLEAVEONBOARD"] = ((child["ISLEAVEONBOARD"] != null && (child["ISLEAVEONBOARD"].ToString() == "Y" || child["ISLEAVEONBOARD"].ToString() == "True")) ? 1 : 0) != 0;
                child["ISLOCKED"] = ((child["ISLOCKED"] != null && (child["ISLOCKED"].ToString() == "Y" || child["ISLOCKED"].ToString() == "True")) ? 1 : 0) != 0;
                child["NA"] = ((child["ISLEAVEONBOARD"].ToString() == "False" && child["ISLOCKED"].ToString() == "False" ) ? 1 : 0) != 0;
            }

        }
        #endregion

        #endregion
        #endregion
        #endregion

        #region Display Manifest meathods

        /// <summary>
        /// Reads the manifest header for the location and fills the header fields; when searchType
        /// is empty only the error label is cleared. Totals depend on strLoadFilter: loaded for
        /// "L", pending minus loaded for a single space, pending for "*". With 20 pending and 12
        /// loaded bills, the pending filter shows 8. It also sets ManifestID.
        /// </summary>
        private void DisplayManifestHeader(string SearchCode, string searchType)
        {
            lblErrorMsg.Content = string.Empty;
            if (!string.IsNullOrEmpty(searchType))
            {
                string Errormsg = string.Empty;
                try
                {
                    string outflag = string.Empty;
                    // The dot is handled as in BindLocationData: the dot and the character after
                    // it are removed.
                    int indx = SearchCode.Trim().IndexOf(".");

                    String number;
                    number = indx == -1 ? SearchCode : SearchCode.Trim().Remove(indx, 2);

                    DataTable dtReasons = manifestPresenter.searchManifest(ref outflag, number, searchType);
                    _OriginID = dtReasons.Rows[0]["ORIGINID"].ToString().Trim();
                    _DestinationID = dtReasons.Rows[0]["DESTINATIONID"].ToString().Trim();
                    _CurrentID = dtReasons.Rows[0]["CURRENTID"].ToString().Trim();
                    _ManifestNumber = dtReasons.Rows[0]["MANIFESTNUMBER"].ToString().Trim();
                    if (outflag == "N")
                    {
                        //if a row found set controls
                        txtDoor.Text = number;
                        txtTlrID.Text = dtReasons.Rows[0]["UNIT"] != null ? dtReasons.Rows[0]["UNIT"].ToString().Trim() : string.Empty;
                        txtManifestID.Text = dtReasons.Rows[0]["MANIFESTNUMBER"] != null ? MaskNos(dtReasons.Rows[0]["MANIFESTNUMBER"].ToString().Trim()) : string.Empty;
                        if (strLoadFilter == "L")
                        {
                            txtBills.Text = dtReasons.Rows[0]["TOTALBILLSLOADED"] != null ? dtReasons.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty;
                            txtUnits.Text = dtReasons.Rows[0]["TOTALHUSLOADED"] != null ? dtReasons.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty;
                            // Weights are shown with thousands separators through N0.
                            txtWt.Text = dtReasons.Rows[0]["TOTALWEIGHTLOADED"] != null ? string.Format("{0:N0}", dtReasons.Rows[0]["TOTALWEIGHTLOADED"]) : string.Empty;
                        }
                        else if(strLoadFilter == " ")//Pending
                        {
                            // Pending figures are differences of two columns, and both must parse
                            // as integers.
                            txtBills.Text = (Convert.ToInt32(dtReasons.Rows[0]["TOTALBILLSPENDING"] != null ? dtReasons.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty) - Convert.ToInt32(dtReasons.Rows[0]["TOTALBILLSLOADED"] != null ? dtReasons.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty)).ToString();
                            txtUnits.Text = (Convert.ToInt32(dtReasons.Rows[0]["TOTALHUSPENDING"] != null ? dtReasons.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty) - Convert.ToInt32(dtReasons.Rows[0]["TOTALHUSLOADED"] != null ? dtReasons.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty)).ToString();
                            txtWt.Text = (Convert.ToInt32(dtReasons.Rows[0]["TOTALWEIGHTPENDING"] != null ? dtReasons.Rows[0]["TOTALWEIGHTPENDING"].ToString().Trim() : string.Empty) - Convert.ToInt32(dtReasons.Rows[0]["TOTALWEIGHTLOADED"] != null ? dtReasons.Rows[0]["TOTALWEIGHTLOADED"].ToString().Trim() : string.Empty)).ToString();
                        }
                        else if (strLoadFilter == "*")
                        {
                            txtBills.Text = dtReasons.Rows[0]["TOTALBILLSPENDING"] != null ? dtReasons.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty;
                            txtUnits.Text = dtReasons.Rows[0]["TOTALHUSPENDING"] != null ? dtReasons.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty;
                            txtWt.Text = dtReasons.Rows[0]["TOTALWEIGHTPENDING"] != null ? string.Format("{0:N0}", dtReasons.Rows[0]["TOTALWEIGHTPENDING"]) : string.Empty;
                        }
                        TotalBillsPending.Text = dtReasons.Rows[0]["TOTALBILLSPENDING"] != null ? dtReasons.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty;
                        
                        TotalPiecesPending.Text = dtReasons.Rows[0]["TOTALHUSPENDING"] != null ? dtReasons.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty;
                        TotalWeightPending.Text = dtReasons.Rows[0]["TOTALWEIGHTPENDING"] != null ? string.Format("{0:N0}", dtReasons.Rows[0]["TOTALWEIGHTPENDING"]) : string.Empty;
                        string percentof = dtReasons.Rows[0]["TRAILERCUBETHISLEG"] != null ? dtReasons.Rows[0]["TRAILERCUBETHISLEG"].ToString().Trim() : string.Empty;
                        txtCube.Text = percentof + "%";
                        txtLocalWght.Text = dtReasons.Rows[0]["LOCALWEIGHT"] != null ? string.Format("{0:N0}", dtReasons.Rows[0]["LOCALWEIGHT"]) : string.Empty;
                        TotalBillsLoaded.Text = dtReasons.Rows[0]["TOTALBILLSLOADED"] != null ? dtReasons.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty;
                        TotalPiecesLoaded.Text = dtReasons.Rows[0]["TOTALHUSLOADED"] != null ? dtReasons.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty;
                        TotalWeightLoaded.Text = dtReasons.Rows[0]["TOTALWEIGHTLOADED"] != null ? string.Format("{0:N0}", dtReasons.Rows[0]["TOTALWEIGHTLOADED"]) : string.Empty;
                        Htxt.Text = dtReasons.Rows[0]["FLAGCLASSCODE1"] != null ? dtReasons.Rows[0]["FLAGCLASSCODE1"].ToString().Trim() : string.Empty;
                        HtxtCount.Text = dtReasons.Rows[0]["FLAGCLASSCOUNT1"] != null ? dtReasons.Rows[0]["FLAGCLASSCOUNT1"].ToString().Trim() : "0";
                        Ctxt.Text = dtReasons.Rows[0]["FLAGCLASSCODE2"] != null ? dtReasons.Rows[0]["FLAGCLASSCODE2"].ToString().Trim() : string.Empty;
                        CtxtCount.Text = dtReasons.Rows[0]["FLAGCLASSCOUNT2"] != null ? dtReasons.Rows[0]["FLAGCLASSCOUNT2"].ToString().Trim() : "0";
                        Gtxt.Text = dtReasons.Rows[0]["FLAGCLASSCODE3"] != null ? dtReasons.Rows[0]["FLAGCLASSCODE3"].ToString().Trim() : string.Empty;
                        GtxtCount.Text = dtReasons.Rows[0]["FLAGCLASSCOUNT3"] != null ? dtReasons.Rows[0]["FLAGCLASSCOUNT3"].ToString().Trim() : "0";
                        Ntxt.Text = dtReasons.Rows[0]["FLAGCLASSCODE4"] != null ? dtReasons.Rows[0]["FLAGCLASSCODE4"].ToString().Trim() : string.Empty;
                        NtxtCount.Text = dtReasons.Rows[0]["FLAGCLASSCOUNT4"] != null ? dtReasons.Rows[0]["FLAGCLASSCOUNT4"].ToString().Trim() : "0";
                        Otxt.Text = dtReasons.Rows[0]["FLAGCLASSCODE5"] != null ? dtReasons.Rows[0]["FLAGCLASSCODE5"].ToString().Trim() : string.Empty;
                        OtxtCount.Text = dtReasons.Rows[0]["FLAGCLASSCOUNT5"] != null ? dtReasons.Rows[0]["FLAGCLASSCOUNT5"].ToString().Trim() : "0";

                        string pendingWt = string.Empty;
                        pendingWt = (Convert.ToInt32(dtReasons.Rows[0]["TOTALWEIGHTPENDING"] != null ? dtReasons.Rows[0]["TOTALWEIGHTPENDING"] : string.Empty) - Convert.ToInt32(dtReasons.Rows[0]["TOTALWEIGHTLOADED"] != null ? dtReasons.Rows[0]["TOTALWEIGHTLOADED"] : string.Empty)).ToString();

                        // ManifestID is taken from the row's ID; later saves, cubes and closes all
                        // use it.
                        this.ManifestID = dtReasons.Rows[0]["ID"] != null ? Convert.ToInt32(dtReasons.Rows[0]["ID"].ToString().Trim()) : 0;
                        this.txtHeaderTitle.Text = dtReasons.Rows[0]["histLocationActivityCode"] != null ? dtReasons.Rows[0]["histLocationActivityCode"].ToString().Trim() : string.Empty;
                    }
                    else
                    {
                        // On failure, FMA0004 and FMA0007 show nothing and leave the header fields
                        // as they were.
                        if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0003")//code FMA0003
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9999")//code FMA9999
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA9997")//code FMA9997
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dtReasons.Rows[0]["CODE"].ToString() == "FMA0004" || dtReasons.Rows[0]["CODE"].ToString() == "FMA0007") //code FMA0004
                        {
                        }

                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtReasons.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                        }
                    }
                }

                catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException dex)
                {
                    DataLayerCustomerException(dex);
                }
                catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException sex)
                {
                    MsgBox(sex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    Errormsg = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:DisplayManifestHeader Errormessage: " + ex.Message;
                    MsgBox(Errormsg, "MobileSupervisor", false, false);
                }
            }
        }

        /// <summary>
        /// Inserts a dash after the first three characters of a value that has at least eight
        /// characters and no dash, so "12345678" gives "123-45678". Any other value is returned
        /// unchanged.
        /// </summary>
        private string MaskNos(string unMask)
        {
            if (!string.IsNullOrEmpty(unMask) && unMask.Length >= 8 && !unMask.Contains('-'))
            {
                return unMask.Substring(0, 3) + "-" + unMask.Substring(3);
            }
            return unMask;
        }
        
        #endregion
        #region frmFreightBillへ
        /// <summary>
        /// The hyperlink's NavigateUri carries the pro number; a non-empty one opens the freight
        /// bill page for it.
        /// </summary>
        private void hlnkFrightBill_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyperlink = e.OriginalSource as Hyperlink;
            if (hyperlink != null && hyperlink.NavigateUri != null)
            {
                string strProNo = string.Empty;
                strProNo = (hyperlink.NavigateUri).ToString().Trim();
                if (strProNo != string.Empty)
                {
                    frmFreightBill frmBillProof = new frmFreightBill(strProNo);
                    NavigationService.Navigate(frmBillProof);
                }
            }

        }

        #endregion


        #region Final Answers
        private void rbtnFinal_Checked(object sender, RoutedEventArgs e)
        {
            btnWzNext.Content = "Next";
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// A left click opens the image's context menu, placed at the image.
        /// </summary>
        private void MenuItems_MouseDown(object sender, MouseButtonEventArgs e)
        {
          
            if (e.ChangedButton == MouseButton.Left)
            {
                Image img = sender as Image;

                ContextMenu contextMenu = img.ContextMenu;
                contextMenu.PlacementTarget = img;
                contextMenu.IsOpen = true;
            }
        }


        #region Refresh
        /// <summary>
        /// Refreshes by tab: the header for tab 0, the manifest grid for tab 1. The header is read
        /// again afterwards in every case.
        /// </summary>
        private void Refresh_Loaded_btn_Click(object sender, RoutedEventArgs e)
        {
            if (tcBill.SelectedIndex == 0)
            {
               
                DisplayManifestHeader(_LocationNumber, _DoororBay);

            }
            else if (tcBill.SelectedIndex == 1)
            {
                BindManifestData();

            }
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }
        #endregion


        /// <summary>
        /// Rebinds the manifest grid only when its tab is selected.
        /// </summary>
        private void UpdateStatusAndBind()
        {
            if (tcBill.SelectedIndex == 1)
            {
                BindManifestData();
            }
        }
        #region View Views
        /// <summary>
        /// The three view buttons set the filter and mark themselves with the yellow brush that
        /// Refresh_btn1_Click checks later. They then reload the grid and the header so the totals
        /// match the filter.
        /// </summary>
        private void View_Manifest_btn_Click(object sender, RoutedEventArgs e)
        {
            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;

            this.txtView.Text = "Manifest";
            this.stkManifestPnltext.Text = "View Manifest Bills";
            strLoadFilter = "L";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }

        private void View_Pending_btn_Click(object sender, RoutedEventArgs e)
        {
            button2.Focus();
            button2.Foreground = Brushes.Yellow;
            button1.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;
            this.txtView.Text = "Active";
            stkManifestPnltext.Text = "View Active Bills";
            strLoadFilter = " ";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }

        private void View_All_btn_Click(object sender, RoutedEventArgs e)
        {
            button3.Focus();
            button1.Foreground = Brushes.LightGray;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.Yellow;
            this.txtView.Text = "All";
            stkManifestPnltext.Text = "View All Bills";
            strLoadFilter = "*";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }
        #endregion


        /// <summary>
        /// Returns paging to page 1 at offset 0.
        /// </summary>
        private void ResetpageIndex()
        {
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
        }
        /// <summary>
        /// Selection changes bubble up from controls inside the tabs, so only the tab control's own
        /// change is handled. Tab 1 restores the filter from txtView and reloads from page 1; tab 2
        /// loads active bills from page 1; tab 0 hides the view buttons and paging.
        /// </summary>
        private void tcBill_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != sender)
            {
                return;
            }
            if (tcBill.SelectedIndex != 0)
            {
                brdPaging.Visibility = System.Windows.Visibility.Visible;
            }
            // When no manifest was found, no tab reloads data.
            if (ManifestID != 0)
            {
                if (tcBill.SelectedIndex == 0)
                {
                    button1.Visibility = System.Windows.Visibility.Hidden;
                    button2.Visibility = System.Windows.Visibility.Hidden;
                    button3.Visibility = System.Windows.Visibility.Hidden;
                    brdPaging.Visibility = System.Windows.Visibility.Hidden;
                }

                if (tcBill.SelectedIndex == 1)
                {
                    button1.Visibility = System.Windows.Visibility.Visible;
                    button2.Visibility = System.Windows.Visibility.Visible;
                    button3.Visibility = System.Windows.Visibility.Visible;
                    if (txtView.Text == "Manifest")
                    {
                        strLoadFilter = "L";
                        this.txtView.Text = "Manifest";
                        button1.Focus();
                        button1.Foreground = Brushes.Yellow;
                        button2.Foreground = Brushes.LightGray;
                        button3.Foreground = Brushes.LightGray;
                        stkManifestPnltext.Text = "View Manifest Bills";
                    }
                    else if (txtView.Text == "Active")
                    {
                        button2.Focus();
                        button2.Foreground = Brushes.Yellow;
                        button1.Foreground = Brushes.LightGray;
                        button3.Foreground = Brushes.LightGray;
                        this.txtView.Text = "Active";
                        stkManifestPnltext.Text = "View Active Bills";
                        strLoadFilter = " ";
                    }
                    else if (txtView.Text == "All")
                    {
                        button1.Foreground = Brushes.LightGray;
                        button2.Foreground = Brushes.LightGray;
                        button3.Foreground = Brushes.Yellow;
                        this.txtView.Text = "All";
                        stkManifestPnltext.Text = "View All Bills";
                        strLoadFilter = "*";
                    }
                    ResetpageIndex();
                    BindManifestData();
                    DisplayManifestHeader(_LocationNumber, _DoororBay);
                }
                else if (tcBill.SelectedIndex == 2)
                {
                    button1.Visibility = System.Windows.Visibility.Hidden;
                    button2.Visibility = System.Windows.Visibility.Hidden;
                    button3.Visibility = System.Windows.Visibility.Hidden;
                    ResetpageIndex();
                    BindActiveManifestData();
                }
            }
        }


        /// <summary>
        /// Jumps to the manifest tab with the loaded filter and reloads. Setting SelectedIndex also
        /// fires tcBill_SelectionChanged.
        /// </summary>
        private void Hyperlink_Loaded(object sender, RoutedEventArgs e)
        {


            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;
            this.stkManifestPnltext.Text = "View Manifest Bills";
            this.tcBill.SelectedIndex = 1;
            strLoadFilter = "L";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }
        /// <summary>
        /// Shows all bills with filter "*" and highlights button3.
        /// </summary>
        private void Hyperlink_Pending(object sender, RoutedEventArgs e)
        {

            button3.Focus();
            button3.Foreground = Brushes.Yellow;
            button2.Foreground = Brushes.LightGray;
            button1.Foreground = Brushes.LightGray;
            stkManifestPnltext.Text = "View All Bills";
            this.tcBill.SelectedIndex = 1;
            strLoadFilter = "*";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }

        /// <summary>
        /// Shows active bills with the pending filter and leaves the button highlights unchanged.
        /// </summary>
        private void Hyperlink_Active(object sender, RoutedEventArgs e)
        {
            this.stkManifestPnltext.Text = "View Active Bills";
            this.tcBill.SelectedIndex = 1;
            strLoadFilter = " ";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }

        /// <summary>
        /// Finds the current view by comparing each button's foreground with the shared
        /// Brushes.Yellow instance. This works because the view handlers assign that same instance.
        /// Tabs 0 and 2 also reread the header and the active bills.
        /// </summary>
        private void Refresh_btn1_Click(object sender, RoutedEventArgs e)
        {
            if (button1.Foreground == Brushes.Yellow)
            {
                this.strLoadFilter = "L";
                BindData();
            }
            else if (button2.Foreground == Brushes.Yellow)
            {
                this.strLoadFilter = " ";

                BindData();
            }
            else if (button3.Foreground == Brushes.Yellow)
            {
                this.strLoadFilter = "*";

                BindData();
            }
            if (tcBill.SelectedIndex == 0 || tcBill.SelectedIndex == 2)
            {
                DisplayManifestHeader(_LocationNumber, _DoororBay);
                ResetpageIndex();
                BindActiveManifestData();
            }
        }

        /// <summary>
        /// Reloads the grid from page 1, then the header.
        /// </summary>
        private void BindData()
        {
            ResetpageIndex();
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }

        /// <summary>
        /// Switching to tab 2 loads the active bills through tcBill_SelectionChanged.
        /// </summary>
        private void Hyperlink_ActiveBills(object sender, RoutedEventArgs e)
        {
            this.tcBill.SelectedIndex = 2;
        }

        /// <summary>
        /// The button's content is the pro number; a non-empty one opens the freight bill page for
        /// it.
        /// </summary>
        private void Pro_btn_TouchDown(object sender, TouchEventArgs e)
        {
            string strProNo = ((System.Windows.Controls.Button)sender).Content.ToString().Trim();
            if (strProNo != string.Empty)
            {
                frmFreightBill frmBillProof = new frmFreightBill(strProNo);
                NavigationService.Navigate(frmBillProof);
            }
        }

        /// <summary>
        /// Click version of the same navigation to the freight bill page.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string strProNo = ((System.Windows.Controls.Button)sender).Content.ToString().Trim();
            if (strProNo != string.Empty)
            {
                frmFreightBill frmBillProof = new frmFreightBill(strProNo);
                NavigationService.Navigate(frmBillProof);
            }
        }

        #endregion
    }

    #region Supporting Classes

    /// <summary>
    /// Row model for the Bills list; AddRecordToBillGrid fills every property except Pieces.
    /// </summary>
    public class Bill
    {
        /// <summary>
        /// Gets or sets the pro number.
        /// </summary>
        /// <value>
        /// The pro number.
        /// </value>
        public string ProNumber { get; set; }

        /// <summary>
        /// Gets or sets the pieces.
        /// </summary>
        /// <value>
        /// The pieces.
        /// </value>
        public string Pieces { get; set; }

        /// <summary>
        /// Gets or sets the destination.
        /// </summary>
        /// <value>
        /// The destination.
        /// </value>
        public string Destination { get; set; }

        /// <summary>
        /// Gets or sets the door.
        /// </summary>
        /// <value>
        /// The door.
        /// </value>
        public string Door { get; set; }

        /// <summary>
        /// Gets or sets the flags.
        /// </summary>
        /// <value>
        /// The flags.
        /// </value>
        public string Flags { get; set; }

        /// <summary>
        /// Gets or sets the units.
        /// </summary>
        /// <value>
        /// The units.
        /// </value>
        public string Units { get; set; }

        /// <summary>
        /// Gets or sets the weight.
        /// </summary>
        /// <value>
        /// The weight.
        /// </value>
        public string Weight { get; set; }

        /// <summary>
        /// Gets or sets the lob.
        /// </summary>
        /// <value>
        /// The lob.
        /// </value>
        public string LOB { get; set; }

        /// <summary>
        /// Gets or sets the lock.
        /// </summary>
        /// <value>
        /// The lock.
        /// </value>
        public string Lock { get; set; }
    }
    #endregion

}
