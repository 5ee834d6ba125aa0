/*
 * Runs the close-after-unload flow for one door. DisplayManifestHeader and BindLocationData load
 * the header and the location summary, the tcBill grid tabs let the user mark bills, and a survey
 * wizard steps through Rate pages, Seal, Check pages and Open. Bill edits collect in
 * ManifestQueAns across grid pages and are saved as XML, which returns the ManifestTransationID
 * sent with the close. GetAnswers copies survey answers from shared question objects into two
 * dictionaries on each Next. btnOpen_Click serializes those answers and calls
 * ChangeTrailerActivity, calling again with other flags for some result codes.
 * DisplayManifestHeader must set ManifestID before any manifest call.
 */
using ZaltatecIT.ExceptionHelper;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.CommonShared;
using MobileSupervisor.View.Controls;
using MobileSupervisor.View.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Xml;
using System.Xml.Serialization;

namespace MobileSupervisor.View
{
    public partial class frmCloseUnloadtrailer : Page, ISurveyview, IManifestView, ILocationview
    {
        #region GlobleVariableSection

        /// <summary>
        /// All three presenters get this page as their view in the constructor. surveryPresenter
        /// serves survey questions, survey controls and the ChangeTrailerActivity close call.
        /// manifestPresenter serves the header search, the bill grids, saves and coding.
        /// locationPresenter serves the door summary shown in the Location panel.
        /// </summary>
        private readonly ManifestPresenter manifestPresenter;
        private readonly SurveyPresenter surveryPresenter;
        private readonly LocationPresenter locationPresenter;

        /// <summary>
        /// MsgBox reuses this popup as long as its Isclosed flag is not true, and builds a new one
        /// once it is. btnOpen_Click reads ButtonContent after MsgBox returns to tell YES from NO,
        /// so this field must still point at the popup that was just shown.
        /// </summary>
        private frmCloseUnloadTrailerPopUp frmAlert;
        /// <summary>
        /// MsgBoxFilpBills uses this popup under the same reuse rule. A closed instance is replaced
        /// before the next prompt, and each prompt hands it this page through frmCloseUnloadTlr.
        /// </summary>
        private frmCloseUnloadTrailerFlipBillsPopUp frmFlipBillsPopup;
        /// <summary>
        /// View_LOB_btn_Click creates a new one for each destination prompt. The destination
        /// handler calls Close on it after a successful leave-on-board save.
        /// </summary>
        private frmLeaveOnBoardDestination frmLeaveOnBoardDestination;
        /// <summary>
        /// Alert panel for most messages and confirmations on this page. Wherever the code needs a
        /// yes/no answer it uses the four-argument MsgBox form with true, true, and the bool result
        /// decides whether the action goes ahead.
        /// </summary>
        private readonly Controls.Alertpanel alrtPnlMain;
        private LoginType _logintype;
        /// <summary>
        /// The getter creates an empty LoginType when none is held, so reading objLoginType never
        /// yields null, even when the application property read in the constructor was missing and
        /// null was assigned.
        /// </summary>
        public LoginType objLoginType
        {
            get
            {
                return _logintype ?? (_logintype = new LoginType());
            }
            set { _logintype = value; }
        }

        /// <summary>
        /// Paging state for the bill tabs. PageSize is rows per page, PageIndex counts from 1,
        /// startIndex is a zero-based row offset and TotalRecords is the row count of the current
        /// source. On page 2, startIndex is 6 and the manifest service is asked for rows starting
        /// at 7. ResetpageIndex puts these back to 1, 0 and 0.
        /// </summary>
        private int PageSize = 6;
        private int PageIndex { get; set; }
        private int TotalRecords { get; set; }
        private int startIndex { get; set; }

        /// <summary>
        /// Door values are copied once from the HoldActive in the constructor. _LocationNumber and
        /// _doororBay feed the DisplayManifestHeader calls, and _locationid and
        /// _LocationUpdatedTimestamp go to each ChangeTrailerActivity call.
        /// </summary>
        private HoldActive _objholdActive { get; set; }
        private readonly string _doororBay;
        private readonly string _LocationNumber;
        private readonly string _LocationUpdatedTimestamp;
        private readonly long _locationid;

        // Manifest data
        private System.Data.DataTable dtManifest { get; set; }
        /// <summary>
        /// Total bill count the service reports for the Manifest tab. GetManifDataTable copies it
        /// into TotalRecords to size the last page.
        /// </summary>
        private int manifestrecCount { get; set; }

        // Active data
        private System.Data.DataTable dtAManifest { get; set; }

        //Clear Data
        private System.Data.DataTable dtManifestClear { get; set; }
        /// <summary>
        /// Total the service reports for the Clear tab. GetClearManifDataTable uses it the same
        /// way.
        /// </summary>
        private int manifestClearrecCount { get; set; }

        // XML - Manifest
        private string strManifestXML { get; set; }
        /// <summary>
        /// Holds one QuestionAnswerManifest per bill id, with its LOB, Lock, N/A and CLR strings.
        /// The collectors append new bills and replace a changed entry by removing it and appending
        /// a fresh one. So each bill keeps a single entry, and changed bills move to the end.
        /// GetManifestXML serializes the whole list, including bills from pages no longer shown.
        /// </summary>
        private readonly ArrayList ManifestQueAns = new ArrayList();

        /// <summary>
        /// Flip flag that getLocationSummary returns by reference in BindLocationData.
        /// </summary>
        private string strIsFlip { get; set; }
        /// <summary>
        /// DisplayManifestHeader sets this from the header row's ID column, and it is 0 until then.
        /// tcBill_SelectionChanged loads no grid while it is 0. The manifest calls and the close
        /// calls all pass it.
        /// </summary>
        private int ManifestID { get; set; }
        /// <summary>
        /// Transaction id returned by UpdateManifestDetailsFromXML after a bill save or a
        /// leave-on-board save. btnOpen_Click and frmSelectTemplatePopUp receive it, and it stays 0
        /// if nothing was saved.
        /// </summary>
        private int ManifestTransationID { get; set; }
        /// <summary>
        /// The LOB, Lock and N/A radio clicks set this to true, and it goes back to false when a
        /// save is confirmed. While it is true, rbtnSurvey_Checked asks before leaving the bill
        /// grids.
        /// </summary>
        private bool IsRbtbbill;

        /// <summary>
        /// DisplayManifestHeader fills DefinitionAction, OwnerFacility and RemoteManifestStatus
        /// from the header row. The constructor reads them to decide whether button5 stays visible.
        /// </summary>
        private string DefinitionAction { get; set; }
        /// <summary>
        /// Same HoldActive as _objholdActive. It is handed to the alert popup and to
        /// frmSelectTemplatePopUp.
        /// </summary>
        private HoldActive holdActiveObj { get; set; }

        private string OwnerFacility { get; set; }
        private string RemoteManifestStatus { get; set; }
        /// <summary>
        /// Load filter passed to GetManifestDetails and used to pick the header totals: "*" for
        /// View Manifest (button1), " " for View Unloaded (button2) and "L" for OnBoard (button3).
        /// For "L" the row builders copy TOTALHUSPENDING into TOTALPIECESLOADED; for the other two
        /// they copy TOTALHUSLOADED.
        /// </summary>
        private string  strLoadFilter { get; set; }
        /// <summary>
        /// Destination picked in the leave-on-board popup. GetManifestAnswersForLOB compares it
        /// with each grid row's DESTINATIONDSPNAME.
        /// </summary>
        private string strDestination { get; set; }

        /// <summary>
        /// MANIFESTCLASS from the location summary. "ROAD" collapses the Clear tab, and the
        /// bills-left-on-board branch of btnOpen_Click tests for "CITY".
        /// </summary>
        private string strManifestclass { get; set; }
        /// <summary>
        /// Copied from the HoldActive. With "N" the wizard skips the Rate and Check pages: Next
        /// jumps straight to Open, and Back goes from Open to Seal.
        /// </summary>
        private string surveyRequiredAtFacility { get; set; }
        #endregion GlobleVariableSection

        /// <summary>
        /// Builds the page for one door. Controls come first and the presenters next, because
        /// DisplayManifestHeader below uses both. DisplayManifestHeader also fills ManifestID,
        /// DefinitionAction, OwnerFacility and RemoteManifestStatus, which the STRIP check reads
        /// afterwards.
        /// </summary>
        public frmCloseUnloadtrailer(HoldActive objholdActive)
        {
            InitializeComponent();
            this.surveyRequiredAtFacility = objholdActive.surveyRequiredAtFacility;
            holdActiveObj = objholdActive;
            // The Freight radio starts checked and the unsaved-edit flag starts cleared, so the
            // first switch to the survey asks no question.
            rdbtnFright.IsChecked = true;
            IsRbtbbill = false;
            // The header and footer controls raise their own events, and the back handler and the
            // role-page handler are attached here.
            this.footerUnload.ButtonMouseup += footerUnload_ButtonMouseup;
            this.hedearOpenUnloadPnl.OnButtonClick += hedearOpenUnloadPnl_OnButtonClick;
            // Each presenter is built with this page as its view, matching the three view
            // interfaces the class implements.
            this.surveryPresenter = new SurveyPresenter(this);
            this.manifestPresenter = new ManifestPresenter(this);
            this.locationPresenter = new LocationPresenter(this);
            // Login data is taken from the application properties. Its FacilityID is compared with
            // OwnerFacility below and sent to CodeManifestBills.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];

            // The alert panel and both popups exist before any message can be raised.
            // DisplayManifestHeader and BindLocationData, called below, report their errors
            // through alrtPnlMain.
            alrtPnlMain = new Controls.Alertpanel();
            frmAlert = new frmCloseUnloadTrailerPopUp(holdActiveObj);
            frmFlipBillsPopup = new frmCloseUnloadTrailerFlipBillsPopUp();
            // Same starting values as ResetpageIndex: first page, zero offset, no rows counted
            // yet.
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            _objholdActive = objholdActive;

            // button3 is highlighted and strLoadFilter is "L" at the same time. Refresh_btn1_Click
            // later works out the filter from whichever of button1 to button3 is yellow, so the
            // colour and the filter must agree.
            button3.Focus();

            button1.Foreground = Brushes.LightGray;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.Yellow;
            strLoadFilter = "L";
            // Door values from the HoldActive stay fixed for the page's life; being readonly,
            // these fields can only be set here.
            _doororBay = objholdActive.DoororBay;
            _locationid = objholdActive.locationid;
            _LocationNumber = objholdActive.LocationNumber;
            _LocationUpdatedTimestamp = objholdActive.LocationUpdatedTimestamp;
            // ManifestID stays 0 until DisplayManifestHeader finds the manifest. If the search
            // fails it stays 0, and the bill tabs load nothing.
            ManifestID = 0;
            ManifestTransationID = 0;
            // The lookup uses the full location number and the door-or-bay type. It fills the
            // freight header totals and the manifest fields read by the next check.
            DisplayManifestHeader(_LocationNumber, _doororBay);

           
                // button5 is hidden only when all three tests hold: the definition action is
                // STRIP, the owner facility equals the logged-in FacilityID as text, and the
                // remote status is one of the four listed codes. A failed header search leaves
                // these fields null, so the button then stays visible.
                if (DefinitionAction == "STRIP")
                {
                    if (OwnerFacility == objLoginType.FacilityID.ToString())
                    {
                        if (RemoteManifestStatus == "TBU" || RemoteManifestStatus == "OTR" || RemoteManifestStatus == "PUD" || RemoteManifestStatus == "CLO")
                        {
                            button5.Visibility = Visibility.Hidden;
                        }
                    }
                }

                // strManifestclass is filled only by BindLocationData, so it runs before this
                // check.
                BindLocationData(_objholdActive);
                // Any class other than ROAD keeps the Clear tab visible, including a null left by
                // a failed location lookup.
                Clear.Visibility = (strManifestclass == "ROAD") ? Visibility.Collapsed : Visibility.Visible;
                // Paging and the three filter buttons start hidden. tcBill_SelectionChanged shows
                // paging for tabs other than 0 and the filter buttons for tab 1.
                brdPaging.Visibility = Visibility.Hidden;

                button1.Visibility = Visibility.Hidden;
                button2.Visibility = Visibility.Hidden;
                button3.Visibility = Visibility.Hidden;
            
        }


       /// <summary>
       /// Header button: goes back in the navigation journal only when there is an entry to return
       /// to. Otherwise the click does nothing.
       /// </summary>
       private void hedearOpenUnloadPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (this.NavigationService.CanGoBack)
            {
                this.NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Footer button: navigates to Role.xaml when the page is hosted in a navigation service.
        /// </summary>
        private void footerUnload_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
            if (this.NavigationService != null)
            {
                this.NavigationService.Navigate(new Uri("Role.xaml", UriKind.Relative));
            }
        }

        #region Survey tab Section

        /// <summary>
        /// Raw question table from GetQuestionsDataTable. It is null when the service reported no
        /// questions.
        /// </summary>
        public DataTable dtQuestions { get; set; }
        /// <summary>
        /// Raw table of control definitions, fetched again each time the Survey tab opens.
        /// </summary>
        public DataTable dtSurveyControls { get; set; }
        /// <summary>
        /// Answered check questions keyed by QuestionId, kept in step with the controls by
        /// GetAnswers. Its count fills tblChkItems on the Open page, and btnOpen_Click serializes
        /// it together with the rate answers.
        /// </summary>
        private readonly Dictionary<long, SurveyActionQuestions> FinalCheckAnswerList = new Dictionary<long, SurveyActionQuestions>();
        /// <summary>
        /// Rate counterpart of the check dictionary. Its count also decides whether the Rate page
        /// adds progress in CaluculatePercentage.
        /// </summary>
        private readonly Dictionary<long, SurveyActionQuestions> FinalRateAnswerList = new Dictionary<long, SurveyActionQuestions>();
        /// <summary>
        /// rbtnSurvey_Checked fills these two lists from _SurveyQuestions by CategoryType, CKITM
        /// into the check list and RDITM into the rate list. Both reference the same objects as the
        /// full list, so answers survive when the split is redone.
        /// </summary>
        private List<SurveyActionQuestions> _checkQuestions = new List<SurveyActionQuestions>();
        private List<SurveyActionQuestions> _rateQuestions = new List<SurveyActionQuestions>();
        /// <summary>
        /// Control definitions. A question gets a control only when one of these matches both its
        /// ControlType and its CategoryType.
        /// </summary>
        private List<SurveyActionControls> _SurveyActionControls;
        /// <summary>
        /// Fetched once per page instance. Each control's Tag points at one of these objects and
        /// the option handlers write AnswerValue into it. That is how answers persist across wizard
        /// pages and across visits to the Survey tab.
        /// </summary>
        private List<SurveyActionQuestions> _SurveyQuestions;
        /// <summary>
        /// Questions per wizard page. The Skip/Take paging, the last-page formulas and the progress
        /// percentages all use it.
        /// </summary>
        private const int maxShowRecord = 3;
        /// <summary>
        /// Check items used by GetCheckedSelectedItem, which appends the temporary list to the
        /// final one.
        /// </summary>
        private readonly List<SurveyCheckItem> _tempFinalSurveyCheckItems = new List<SurveyCheckItem>();
        private readonly List<SurveyCheckItem> FinalSurveyCheckItems = new List<SurveyCheckItem>();
        /// <summary>
        /// Category codes that split the questions into the check list and the rate list.
        /// </summary>
        public const string catagory_Check = "CKITM";
        public const string catagory_Rate = "RDITM";
        /// <summary>
        /// Zero-based wizard page numbers for the Check and Rate lists. Page n shows the questions
        /// at positions 3n to 3n+2.
        /// </summary>
        private int checkPageIndex;
        private int ratePageIndex;
        /// <summary>
        /// Set to true once the last Check page passes validation. From then on
        /// CaluculatePercentage shows 100%.
        /// </summary>
        private bool isLastPage;

        #region Grid Events

        /// <summary>
        /// Loads up to 100 survey questions (page 1, size 100) for action MS-CLS-UNL-TLR. A table
        /// returned with error code "N" is passed back as is; otherwise the first row's CODE picks
        /// a message. FMA0007 returns null with no message, which rbtnSurvey_Checked treats as no
        /// survey, sending the wizard to Open. Caught exceptions are shown, and the method returns
        /// whatever table was assigned, null if the call itself threw.
        /// </summary>
        private DataTable GetQuestionsDataTable()
        {
            DataTable dtQuestions = null;
            string strErrCode = "";
            int pTotal = 0;
            try
            {
                dtQuestions = surveryPresenter.getSurveyActionQuestions(ref strErrCode, 1, 100, ref pTotal, "Y", "MS-CLS-UNL-TLR", "*", "R");

                // Success needs no further work; the table is returned below.
                if (dtQuestions != null && strErrCode == "N")
                {

                }
                else if (dtQuestions.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                }
                else if (dtQuestions.Rows[0]["CODE"].ToString() == "FMA9997")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9997"), "MobileSupervisor");
                }
                else if (dtQuestions.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                }
                else if (dtQuestions.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    // Treated as "no questions" rather than as an error, so GetQuestions leaves
                    // _SurveyQuestions null.
                    dtQuestions = null;
                }
                else
                {
                    // Any code not listed gets a generic text with the row's HELPMESSAGE appended.
                    alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtQuestions.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                }
            }
            catch (DataLayerCustomException ex)
            {
                // Data-layer communication failures get the generic network message. Other
                // data-layer errors show their own text.
                if (ex.Errormessage.Contains("communication error"))
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                    alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException ex)
            {
                alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:GetQuestionsDataTable" + " Errormessage: " + ex.Message;
                alrtPnlMain.MsgBox(Message, "MobileSupervisor");
            }
            return dtQuestions;
        }

        /// <summary>
        /// Maps each question row onto a SurveyActionQuestions, reading the id as Int64 and the
        /// other columns as strings. When the table is null, _SurveyQuestions keeps its previous
        /// value, which is null on the first call. If the mapping throws, the exception is shown
        /// and the previous list is returned.
        /// </summary>
        public List<SurveyActionQuestions> GetQuestions()
        {
            try
            {
                dtQuestions = GetQuestionsDataTable();
                if (dtQuestions != null)
                {
                    _SurveyQuestions = (from row in dtQuestions.AsEnumerable()
                                                                     select new SurveyActionQuestions
                                                                     {
                                                                         QuestionId = row.Field<Int64>("SURVEYQUESTIONID"),
                                                                         Question = row.Field<String>("SURVEYQUESTIONLONGDESC"),
                                                                         ControlType = row.Field<string>("SURVEYQUESTIONTYPECODE"),
                                                                         CategoryType = row.Field<String>("SURVEYCATEGORYCODE"),
                                                                         QuestionCode = row.Field<String>("SURVEYQUESTIONLONGCODE"),
                                                                         IsRequired = row.Field<string>("IsRequired")
                                                                     }).ToList();
                }
            }
            catch (Exception ex)
            {
                var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:GetQuestions" + " Errormessage: " + ex.Message;
                alrtPnlMain.MsgBox(Message, "MobileSupervisor");
            }
            return _SurveyQuestions;
        }

        /// <summary>
        /// Same request pattern as GetQuestionsDataTable, for the control definitions. The one
        /// difference is that FMA0007 is shown as a message rather than turned into null.
        /// </summary>
        private DataTable GetSurveyActionControlsDataTable()
        {
            DataTable dtQuestionsControlss = null;
            int pTotal = 0;
            string strErrCode = string.Empty;
            try
            {
                dtQuestionsControlss = surveryPresenter.getSurveyActionControls(ref strErrCode, ref pTotal, "MS-CLS-UNL-TLR", "*");

                // Success leaves the table to be returned below.
                if (dtQuestionsControlss != null && strErrCode == "N")
                {

                }
                else if (dtQuestionsControlss.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                }
                else if (dtQuestionsControlss.Rows[0]["CODE"].ToString() == "FMA9997")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9997"), "MobileSupervisor");
                }
                else if (dtQuestionsControlss.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                }
                else if (dtQuestionsControlss.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0007"), "MobileSupervisor");
                }
                else
                {
                    alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtQuestionsControlss.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                }
            }
            catch (DataLayerCustomException ex)
            {
                if (ex.Errormessage.Contains("communication error"))
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                    alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException ex)
            {
                alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:GetSurveyActionControlsDataTable" + " Errormessage: " + ex.Message;
                alrtPnlMain.MsgBox(Message, "MobileSupervisor");
            }
            return dtQuestionsControlss;
        }

        /// <summary>
        /// Turns each control row into a SurveyActionControls whose ControlValues joins the five
        /// answer texts with commas. String concatenation turns a null text into an empty piece, so
        /// "Yes" and "No" followed by three nulls give "Yes,No,,,". Any exception, including one
        /// caused by a null table, is reported and the previous list stays.
        /// </summary>
        private void GetSurveyActionControls()
        {
            try
            {
                dtSurveyControls = GetSurveyActionControlsDataTable();
                _SurveyActionControls = (from row in dtSurveyControls.AsEnumerable()
                                         select new SurveyActionControls
                                         {
                                             ControlType = row.Field<string>("SURVEYQUESTIONTYPECODE"),
                                             ControlValues = row.Field<String>("ANSWERTEXT1") + "," + row.Field<String>("ANSWERTEXT2") + "," + row.Field<String>("ANSWERTEXT3") + "," + row.Field<String>("ANSWERTEXT4") + "," + row.Field<String>("ANSWERTEXT5"),
                                             CategoryType = row.Field<String>("SURVEYCATEGORYCODE"),
                                         }).ToList();
            }
            catch (Exception ex)
            {
                var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:GetSurveyActionControls" + " Errormessage: " + ex.Message;
                alrtPnlMain.MsgBox(Message, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Copies the answers on the current wizard page into FinalCheckAnswerList and
        /// FinalRateAnswerList. Answered questions are stored by QuestionId and unanswered ones
        /// removed. Questions on other pages are not touched, so answers from earlier pages stay.
        /// btnWzNext_Click calls this before any validation, so the dictionaries reflect the page
        /// being left even when Next is refused.
        /// </summary>
        public void GetAnswers()
        {
            foreach (var cntrl in stkpnlCheck.Children)
            {
                string strTypeName = cntrl.GetType().Name;
                // Controls are told apart by type name. In the check panel, BOLYN questions are
                // UCToogleButton controls and RB05 and RB03 questions are RateList controls.
                if (strTypeName == "UCToogleButton")
                {
                    if (!string.IsNullOrEmpty((((UCToogleButton)cntrl).Tag as SurveyActionQuestions).AnswerValue))
                    {
                        // Removing first lets Add replace an existing entry; Dictionary.Add would
                        // throw on a duplicate QuestionId.
                        FinalCheckAnswerList.Remove((((UCToogleButton)cntrl).Tag as SurveyActionQuestions).QuestionId);
                        FinalCheckAnswerList.Add((((UCToogleButton)cntrl).Tag as SurveyActionQuestions).QuestionId, (cntrl as UCToogleButton).Tag as SurveyActionQuestions);
                    }
                    else if (FinalCheckAnswerList.ContainsKey((((UCToogleButton)cntrl).Tag as SurveyActionQuestions).QuestionId))
                    {
                        // A question whose answer was cleared is dropped, so the Open page count
                        // goes down.
                        FinalCheckAnswerList.Remove((((UCToogleButton)cntrl).Tag as SurveyActionQuestions).QuestionId);
                    }
                }
                else if (strTypeName == "RateList")
                {
                    // RB05 and RB03 check questions are shown as RateList in the check panel.
                    var question = ((RateList)cntrl).Tag as SurveyActionQuestions;
                    // Remove on an absent key just returns false. This pair therefore clears and
                    // re-adds without a ContainsKey test.
                    FinalCheckAnswerList.Remove(question.QuestionId);
                    if (!string.IsNullOrEmpty(question.AnswerValue))
                    {
                        FinalCheckAnswerList.Add(question.QuestionId, question);
                    }
                }
            }

            foreach (var cntrl in stkpnlRate.Children)
            {
                string strTypeName = cntrl.GetType().Name;
                if (strTypeName == "RateList")
                {
                    // Same replace-or-remove rule as in the check panel, applied to the rate
                    // answers.
                    if (!string.IsNullOrEmpty((((RateList)cntrl).Tag as SurveyActionQuestions).AnswerValue))
                    {
                        FinalRateAnswerList.Remove((((RateList)cntrl).Tag as SurveyActionQuestions).QuestionId);
                        FinalRateAnswerList.Add((((RateList)cntrl).Tag as SurveyActionQuestions).QuestionId, (cntrl as RateList).Tag as SurveyActionQuestions);
                    }
                    else if (FinalRateAnswerList.ContainsKey((((RateList)cntrl).Tag as SurveyActionQuestions).QuestionId))
                    {
                        FinalRateAnswerList.Remove((((RateList)cntrl).Tag as SurveyActionQuestions).QuestionId);
                    }
                }
                else if (strTypeName == "UCToogleButton")
                {
                    // BOLYN rate questions are shown as UCToogleButton in the rate panel.
                    var question = ((UCToogleButton)cntrl).Tag as SurveyActionQuestions;
                    FinalRateAnswerList.Remove(question.QuestionId);
                    if (!string.IsNullOrEmpty(question.AnswerValue))
                    {
                        FinalRateAnswerList.Add(question.QuestionId, question);
                    }
                }
            }
        }

        private void LoadCheckItemQuestions()
        {
            // The panel is cleared first, so the early returns below leave it empty rather than
            // showing the previous page.
            stkpnlCheck.Children.Clear();
            if (_checkQuestions == null || _checkQuestions.Count == 0)
            {
                return;
            }

            if (_SurveyActionControls == null || _SurveyActionControls.Count == 0)
            {
                return;
            }

            // Skip(3 * index).Take(3): with 7 questions, index 2 skips 6 and shows only the
            // seventh. Skip treats a negative count as zero, so index -1 shows the first three.
            List<SurveyActionQuestions> PagingQuestions = _checkQuestions.Skip(maxShowRecord * checkPageIndex).Take(maxShowRecord).ToList();
            
            foreach (var question in PagingQuestions)
            {
                // The first definition with the same ControlType and CategoryType supplies the
                // answer labels. A question without a match gets no control, and so does a
                // question whose type is not one of the three below.
                var ActionControls = _SurveyActionControls.FirstOrDefault(p => (p.ControlType == question.ControlType && p.CategoryType == question.CategoryType));
                if (ActionControls != null)
                {
                    switch (question.ControlType)
                    {
                        case "BOLYN":
                            // Tag holds the question object itself, so the option handlers write
                            // the chosen text straight into the shared question.
                            var thisControlTB = new UCToogleButton
                            {
                                QuestionText = question.Question,
                                CheckState = null,
                                ToogleValues = ActionControls.ResultValues,
                                Tag = question,
                            };
                            thisControlTB.ResetButtonClick += thisToggleButton_ResetButtonClick;
                            thisControlTB.OptionChanged += thisToggleButton_OptionChanged;
                            // A question answered on an earlier visit gets its choice selected
                            // again, so moving between pages keeps answers on screen.
                            if (String.IsNullOrEmpty(question.AnswerValue))
                            {
                                thisControlTB.CheckState = null;
                            }
                            else
                            {
                                thisControlTB.SetSelectedRadioButton(question.AnswerValue);
                            }
                            this.stkpnlCheck.Children.Add(thisControlTB);
                            continue;

                        // RB05 and RB03 are built the same way. They differ only in how many
                        // labels ActionControls supplies.
                        case "RB05":
                            // RadioButton List of 5 values
                            var thisControlRBL = new RateList
                            {
                                RadioButtonValues = ActionControls.ResultValues,
                                QuestionText = question.Question,
                                Tag = question,
                            };
                            thisControlRBL.OptionChanged += thisRateControl_OptionChanged;
                            thisControlRBL.SetSelectedRadioButton(question.AnswerValue);
                            this.stkpnlCheck.Children.Add(thisControlRBL);
                            continue;

                        case "RB03":
                            // RadioButton List of 3 values

                            var thisControlRBL3 = new RateList
                            {
                                RadioButtonValues = ActionControls.ResultValues,
                                QuestionText = question.Question,
                                Tag = question,
                            };
                            thisControlRBL3.OptionChanged += thisRateControl_OptionChanged;
                            thisControlRBL3.SetSelectedRadioButton(question.AnswerValue);
                            this.stkpnlCheck.Children.Add(thisControlRBL3);
                            continue;
                    }
                }
            }
        }

        /// <summary>
        /// Rate counterpart of LoadCheckItemQuestions, paged by ratePageIndex. It makes the Rate
        /// page visible before anything else, so even an empty rate list shows that page. This is
        /// how rbtnSurvey_Checked opens the wizard on Rate.
        /// </summary>
        private void LoadRateItemQuestions()
        {
            stkPnlRatePage.Visibility = Visibility.Visible;
            stkpnlRate.Children.Clear();
            if (_rateQuestions == null || _rateQuestions.Count == 0)
            {
                return;
            }

            if (_SurveyActionControls == null || _SurveyActionControls.Count == 0)
            {
                return;
            }

            // Same paging arithmetic as the check list: 6 rate questions on page 1 give Skip 3 and
            // Take 3.
            List<SurveyActionQuestions> PagingQuestions = _rateQuestions.Skip(maxShowRecord * ratePageIndex).Take(maxShowRecord).ToList();

            foreach (var question in PagingQuestions)
            {
                var ActionControls = _SurveyActionControls.FirstOrDefault(p => (p.ControlType == question.ControlType && p.CategoryType == question.CategoryType));
                if (ActionControls != null)
                {
                    // The type is trimmed before it is matched against the case labels. The
                    // definition lookup above compares the untrimmed values.
                    switch (question.ControlType.Trim())
                    {
                        case "BOLYN":
                            var thisControlTB = new UCToogleButton
                            {
                                QuestionText = question.Question,
                                CheckState = null,
                                ToogleValues = ActionControls.ResultValues,
                                Tag = question,
                            };
                            thisControlTB.ResetButtonClick += thisToggleButton_ResetButtonClick;
                            thisControlTB.OptionChanged += thisToggleButton_OptionChanged;
                            if (String.IsNullOrEmpty(question.AnswerValue))
                            {
                                thisControlTB.CheckState = null;
                            }
                            else
                            {
                                thisControlTB.SetSelectedRadioButton(question.AnswerValue);
                            }
                            this.stkpnlRate.Children.Add(thisControlTB);
                            continue;

                        case "RB05":
                            // RadioButton List of 5 values
                            var thisControlRBL = new RateList
                            {
                                RadioButtonValues = ActionControls.ResultValues,
                                QuestionText = question.Question,
                                Tag = question,
                            };
                            thisControlRBL.OptionChanged += thisRateControl_OptionChanged;
                            thisControlRBL.SetSelectedRadioButton(question.AnswerValue);
                            this.stkpnlRate.Children.Add(thisControlRBL);
                            continue;

                        case "RB03":
                            // RadioButton List of 3 values

                            var thisControlRBL3 = new RateList
                            {
                                RadioButtonValues = ActionControls.ResultValues,
                                QuestionText = question.Question,
                                Tag = question,
                            };
                            thisControlRBL3.OptionChanged += thisRateControl_OptionChanged;
                            thisControlRBL3.SetSelectedRadioButton(question.AnswerValue);
                            this.stkpnlRate.Children.Add(thisControlRBL3);
                            continue;
                    }
                }
            }
        }

        #endregion Grid Events

        #region Options Values

        /// <summary>
        /// Fills the Open page summary with the stored check and rate answer counts and the seal
        /// text. It does this only while the Open panel is visible.
        /// </summary>
        private void LoadValuesOpenTab()
        {
            if (stkpnlOpenPage.Visibility == Visibility.Visible)
            {
                tblChkItems.Text = FinalCheckAnswerList.Count.ToString();
                tblRateItems.Text = FinalRateAnswerList.Count.ToString();
                tblSealNUmber.Text = txtVarifyNumber.Text;
            }
        }

        #endregion Options Values

        #region Options

        /// <summary>
        /// Sets the progress text and bar from the visible wizard panel. The Seal page shows 25%.
        /// Once a rate answer is stored, the Rate page shows ratePageIndex * 25 * 3 / count, so
        /// with 6 rate questions page 1 shows 12% and page 0 shows 0%. When isLastPage is set, the
        /// bar is full and the text reads 100%.
        /// </summary>
        private void CaluculatePercentage()
        {
            int percantage = 0;

            if (isLastPage == false)
            {
                if (stkPnlSurveyPage.Visibility == Visibility.Visible)
                {
                    // Progress on the Check pages starts at 50% and adds 25% spread across the
                    // pages. For 9 questions on page 1 this is 50 + 1*25*3/9 = 58, with integer
                    // arithmetic. An empty question list adds nothing past 50%.
                    percantage += 50 + (_checkQuestions.Count == 0 ? 0 : checkPageIndex * 25 * maxShowRecord / _checkQuestions.Count);
                }
                else if (stkpnlSealPage.Visibility == Visibility.Visible)
                {
                    percantage += 25;
                }
                else if (stkPnlRatePage.Visibility == Visibility.Visible)
                {
                    // Without any stored rate answer the Rate page stays at 0%, whatever page is
                    // shown.
                    if (FinalRateAnswerList.Count > 0)
                    {
                        percantage += ratePageIndex * 25 * maxShowRecord / _rateQuestions.Count;
                    }
                }

                tblPercentage.Text = percantage + " % ";
                // A result of 0% leaves the bar width as it was, because the width is only changed
                // for positive values.
                if (percantage > 0)
                {
                    // The bar's width is the container's rendered width scaled by the percentage:
                    // 58% of a 400-pixel container is 232.
                    brdStatus.Width = brdStatusConatainer.ActualWidth * percantage / 100;
                }
            }
            else
            {
                percantage = 100;
                tblPercentage.Text = percantage + " % ";
                brdStatus.Width = brdStatusConatainer.ActualWidth;
            }
        }

        /// <summary>
        /// Checks the step radio that matches the visible panel. It tests Survey, Seal, Rate and
        /// Open in that order, so the first visible one wins. Landing on Seal also resets the seal
        /// choice to None through CheckDefaultSeal, so any seal number typed earlier is replaced
        /// whenever this runs with Seal showing.
        /// </summary>
        private void CheckedRadioButton()
        {
            if (stkPnlSurveyPage.Visibility == Visibility.Visible)
            {
                rbtnCheck.IsChecked = true;
                rbtnRate.IsChecked = false;
                rbtnSeal.IsChecked = false;
                rbtnOpen.IsChecked = false;
            }
            else if (stkpnlSealPage.Visibility == Visibility.Visible)
            {
                rbtnCheck.IsChecked = false;
                rbtnRate.IsChecked = false;
                rbtnSeal.IsChecked = true;
                rbtnOpen.IsChecked = false;
                CheckDefaultSeal();
            }
            else if (stkPnlRatePage.Visibility == Visibility.Visible)
            {
                rbtnCheck.IsChecked = false;
                rbtnRate.IsChecked = true;
                rbtnSeal.IsChecked = false;
                rbtnOpen.IsChecked = false;
            }
            else if (stkpnlOpenPage.Visibility == Visibility.Visible)
            {
                rbtnCheck.IsChecked = false;
                rbtnRate.IsChecked = false;
                rbtnSeal.IsChecked = false;
                rbtnOpen.IsChecked = true;
            }
        }

        #endregion Options

        #region Option Events

        /// <summary>
        /// Stores the chosen button's text as the question's answer and clears any red validation
        /// message on the Check page.
        /// </summary>
        private void thisToggleButton_OptionChanged(UCToogleButton sender, RadioButton radioButton, bool? checkedState)
        {
            (sender.Tag as SurveyActionQuestions).AnswerValue = radioButton.Content.ToString();
            tblCheck.Text = "";
            tblCheck.Foreground = Brushes.Black;
        }

        /// <summary>
        /// The control resets itself.
        /// </summary>
        private void thisToggleButton_ResetButtonClick(UCToogleButton thisControl, Object sender)
        {
            thisControl.ResetValue();
        }

        /// <summary>
        /// Rate-control counterpart: stores the chosen text and clears the Rate page message.
        /// </summary>
        private void thisRateControl_OptionChanged(RateList sender, RadioButton radioButton, bool? checkedState)
        {
            (sender.Tag as SurveyActionQuestions).AnswerValue = radioButton.Content.ToString();
            tblRate.Text = "";
            tblRate.Foreground = Brushes.Black;
        }

        #endregion Option Events

        #region Button Events

        /// <summary>
        /// Moves the wizard one step back; the forward order is Rate pages, Seal, Check pages,
        /// Open. From Open it goes to Seal when no survey is required, and otherwise to the last
        /// Check page. On Check page 0 it goes to Seal, from Seal to the last Rate page, and on
        /// Rate page 0 it stays put. Answers are not collected here; the page being left keeps only
        /// what its handlers already wrote into the question objects.
        /// </summary>
        private void btnWzBack_Click(object sender, RoutedEventArgs e)
        {
            // Next is shown again, because the Open page hides it.
            btnWzNext.Visibility = Visibility.Visible;
            if (stkpnlOpenPage.Visibility == Visibility.Visible)
            {
                #region MyRegion

                if (surveyRequiredAtFacility == "N")
                {
                    #region To Seal Page

                    stkpnlOpenPage.Visibility = Visibility.Collapsed;

                    // The Seal radio is enabled and checked again, and the seal fields go back to
                    // None.
                    rbtnSeal.Visibility = Visibility.Visible;
                    stkpnlSealPage.Visibility = Visibility.Visible;
                    rbtnSeal.IsChecked = true;
                    rbtnSeal.IsEnabled = true;

                    btnWzNext.Content = "Next";
                    CheckDefaultSeal();
                    #endregion To Seal Page
                }
                else
                {
                    #region Check Rate
                    stkpnlOpenPage.Visibility = Visibility.Collapsed;

                    // Integer division happens before Math.Ceiling, so the index of the last Check
                    // page is (Count - 1)/3. For example, 7 questions give 2, the third page
                    // holding the seventh question.
                    checkPageIndex = Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_checkQuestions.Count - 1) / maxShowRecord)));
                    stkPnlSurveyPage.Visibility = Visibility.Visible;
                    LoadCheckItemQuestions();
                    CheckedRadioButton();

                    #endregion Rate
                }

                #endregion MyRegion
            }
            else if (stkPnlSurveyPage.Visibility == Visibility.Visible)
            {

                #region Check

                // On the first Check page, Back leaves for Seal. The index still drops to -1
                // below, which LoadCheckItemQuestions treats as page 0, and the next Next from
                // Seal sets it back to 0.
                if (checkPageIndex == 0)
                {
                    stkpnlSealPage.Visibility = Visibility.Visible;

                    // The inner rate panel is collapsed here. Going back again from Seal makes it
                    // visible.
                    stkpnlRate.Visibility = Visibility.Collapsed;
                    stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                }

                checkPageIndex = checkPageIndex - 1;
                LoadCheckItemQuestions();
                #endregion Check

                // With Seal now visible, this checks the Seal radio and resets the seal fields.
                CheckedRadioButton();
            }
            else if (stkpnlSealPage.Visibility == Visibility.Visible)
            {
                #region Seal Page
                // Without a required survey there are no Rate pages to return to, so Back stops at
                // Seal.
                if (surveyRequiredAtFacility == "N")
                {
                    return;
                }
                else
                {
                    stkpnlSealPage.Visibility = Visibility.Collapsed;
                    // Last Rate page index, using the same integer rule as the Check pages. 6
                    // questions give 5/3 = 1, and an empty list gives -1/3, which truncates to 0.
                    ratePageIndex = Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_rateQuestions.Count - 1) / maxShowRecord)));
                    stkpnlRate.Visibility = Visibility.Visible;

                    LoadRateItemQuestions();
                }

                #endregion Seal Page
                // LoadRateItemQuestions made the Rate page visible, so the Rate radio is checked
                // here.
                CheckedRadioButton();
            }
            else
            {
                #region Rate

                // Rate page 0 is the first step of the wizard, so Back does nothing there.
                if (ratePageIndex == 0)
                {
                  return;
                }

                ratePageIndex = ratePageIndex - 1;
                LoadRateItemQuestions();
                #endregion Rate
            }
        }

        /// <summary>
        /// Moves the wizard one step forward after storing the current page's answers. On the last
        /// Rate page and on every Check page, required questions left blank are marked red and
        /// block the move. The other Rate pages and the Seal page advance without checks. Reaching
        /// Open hides Next and fills the summary.
        /// </summary>
        private void btnWzNext_Click(object sender, RoutedEventArgs e)
        {
            bool IsError = false;
            GetAnswers();
            // Any label such as the blank one left on Open is replaced; the Open branch below
            // blanks it again.
            btnWzNext.Content = "Next";

            // A facility that needs no survey goes to Open from any step. This block makes Open
            // visible, and the branch below then handles it.
            if(surveyRequiredAtFacility == "N")
            {
                stkpnlCheck.Visibility = Visibility.Collapsed;
                stkpnlSealPage.Visibility = Visibility.Collapsed;
                rbtnOpen.IsChecked = true;
                tblCheck.Text = "";
                tblCheck.Foreground = Brushes.Black;
                stkpnlOpenPage.Visibility = Visibility.Visible;
            }

            if (stkpnlOpenPage.Visibility == Visibility.Visible)
            {
                btnWzNext.Content = "";
                btnWzNext.Visibility = Visibility.Hidden;
                // The summary shows the answer counts that GetAnswers has just updated.
                LoadValuesOpenTab();
            }
            else if (stkPnlRatePage.Visibility == Visibility.Visible)
            {
                #region Rate
                #region ErrorChecknot skiped any question
                // On Rate the last index is (Count - 1)/3, the same last page as the Check rule.
                // With 6 questions, index 1 is the last page.
                if (ratePageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_rateQuestions.Count - 1) / maxShowRecord))))
                {
                    #region Error
                    // Every blank required RateList on the page is marked before the method
                    // returns, so the user sees all missing rows at once. Answered and optional
                    // rows keep their colour.
                    foreach (var rateItemControl in stkpnlRate.Children)
                    {
                        // BOLYN rate questions are UCToogleButton controls and are skipped.
                        if (!(rateItemControl is RateList))
                        {
                            continue;
                        }
                        if (string.IsNullOrEmpty((((RateList)rateItemControl).Tag as SurveyActionQuestions).AnswerValue))
                        {
                            if ((((RateList)rateItemControl).Tag as SurveyActionQuestions).IsRequired == "Y")
                            {
                                tblRate.Text = "You have not provided a response for the row(s) highlighted below";
                                tblRate.Foreground = Brushes.Red;
                                ((RateList)rateItemControl).txtDisName.Foreground = Brushes.Red;
                                IsError = true;
                            }
                        }
                    }
                    #endregion Error

                    // The wizard stays on this page until each required rate question is answered.
                    if (IsError == true)
                    {
                        return;
                    }
                    #region NonError

                    // With Rate done, Seal is shown and progress reads 25%.
                    stkPnlRatePage.Visibility = Visibility.Collapsed;
                    stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                    stkpnlSealPage.Visibility = Visibility.Visible;
                    CheckedRadioButton();
                    CaluculatePercentage();

                    #endregion NonError
                }

                #endregion

                else
                {
                    // Rate pages before the last one advance without validation.
                    ratePageIndex = ratePageIndex + 1;
                    LoadRateItemQuestions();
                    CaluculatePercentage();

                }
                #endregion Rate
            }
            else if (stkpnlSealPage.Visibility == Visibility.Visible)
            {
                #region Seal Page

               
                    // Seal is not validated. The seal fields are sent as they stand when the
                    // trailer is closed, or as NONE if the reason is empty.
                    stkpnlSealPage.Visibility = Visibility.Collapsed;

                    // Coming from Seal, the Check list starts from its first page.
                    checkPageIndex = 0;
                    LoadCheckItemQuestions();
                    stkPnlSurveyPage.Visibility = Visibility.Visible;

              
                #endregion Seal Page
                CheckedRadioButton();
                // With the Survey panel visible, progress shows 50% for page 0.
                CaluculatePercentage();
            }
            else
            {

            #region check

                #region ErrorChecknot skiped any question
                // This is the index of the last Check page. Only on this page does
                // Next validate the answers and move on to the Close page.
                if (checkPageIndex >= Convert.ToInt32(Math.Ceiling(Convert.ToDouble(_checkQuestions.Count) / maxShowRecord) - 1))
                {
                    #region Error
                    // The bound above is Ceiling(Count / 3.0) - 1. 7 questions give 3 - 1 = 2, and
                    // an empty list gives -1, so page 0 already counts as last and Next goes
                    // straight to Open. Each blank required toggle on the page is marked red
                    // before the result is checked.
                    foreach (var checkItemControl in stkpnlCheck.Children)
                    {
                        // RB05 and RB03 check questions are RateList controls and are skipped.
                        if (!(checkItemControl is UCToogleButton))
                        {
                            continue;
                        }
                        if (string.IsNullOrEmpty((((UCToogleButton)checkItemControl).Tag as SurveyActionQuestions).AnswerValue))
                        {
                            if ((((UCToogleButton)checkItemControl).Tag as SurveyActionQuestions).IsRequired == "Y")
                            {
                                tblCheck.Text = "You have not provided a response for the row(s) highlighted below";
                                tblCheck.Foreground = Brushes.Red;
                                ((UCToogleButton)checkItemControl).txtDisplaytext.Foreground = Brushes.Red;
                                IsError = true;
                            }
                        }
                    }
                    #endregion Error

                    // One blank required toggle is enough to keep the user on the last Check page.
                    if (IsError == true)
                    {
                        return;
                    }
                    else
                    {
                        // A last page that passes clears any earlier red message.
                        tblCheck.Text = "";
                        tblCheck.Foreground = Brushes.Black;
                    }
                    #region NonError

                    stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                    stkpnlOpenPage.Visibility = Visibility.Visible;
                    stkPnlRatePage.Visibility = Visibility.Collapsed;
                    // From now on isLastPage makes CaluculatePercentage show 100%.
                    isLastPage = true;
                    CheckedRadioButton();
                    CaluculatePercentage();
                    LoadValuesOpenTab();
                    btnWzNext.Content = "";
                    // Open is the final step, so Next disappears and closing is left to the Open
                    // page's own button.
                    btnWzNext.Visibility = Visibility.Hidden;

                    #endregion NonError
                    return;
                }
                #endregion

                else
                {
                    #region ErrorChecknot skiped any question
                    // Check pages before the last one get the same required-answer check before
                    // advancing.
                    foreach (var checkItemControl in stkpnlCheck.Children)
                    {
                        // RB05 and RB03 check questions are RateList controls and are skipped.
                        if (!(checkItemControl is UCToogleButton))
                        {
                            continue;
                        }
                        if (string.IsNullOrEmpty((((UCToogleButton)checkItemControl).Tag as SurveyActionQuestions).AnswerValue))
                        {
                            if ((((UCToogleButton)checkItemControl).Tag as SurveyActionQuestions).IsRequired == "Y")
                            {
                                tblCheck.Text = "You have not provided a response for the row(s) highlighted below";
                                tblCheck.Foreground = Brushes.Red;
                                ((UCToogleButton)checkItemControl).txtDisplaytext.Foreground = Brushes.Red;
                                IsError = true;
                            }
                        }
                    }
                    #endregion Error

                    if (IsError == true)
                    {
                        return;
                    }
                    #region Nonerror

                    // Progress then adds page * 25 * 3 / count to the 50% base, as worked out in
                    // CaluculatePercentage.
                    checkPageIndex = checkPageIndex + 1;
                    LoadCheckItemQuestions();
                    CaluculatePercentage();

                    #endregion Nonerror

                }
            }

            #endregion check

        }

        #endregion Button Events

        #endregion Survey tab Section

        #region Alert Section
        /// <summary>
        /// Shows this page's own popup and returns its dialog result. A popup whose Isclosed is
        /// true is replaced with a new one before Show, and the cancel button is hidden unless
        /// requested. ShowDialog blocks until the popup closes, and the Value of its nullable
        /// result is returned. Afterwards frmAlert still points at this popup, so callers can read
        /// ButtonContent.
        /// </summary>
        public bool MsgBox(string DialogMsg, string title, bool DisplayCancelButton = false)
        {

            if (frmAlert.Isclosed != true)
            {
                frmAlert.Show(DialogMsg, title);
            }
            else
            {
                frmAlert = new frmCloseUnloadTrailerPopUp(holdActiveObj);
                frmAlert.Show(DialogMsg, title);
            }

            if (DisplayCancelButton == false)
            {
                frmAlert.DisplayCancel = Visibility.Hidden;
            }

            var ReturnVal = frmAlert.ShowDialog();
            return ReturnVal.Value;
        }
        
        /// <summary>
        /// Same pattern for the flip-bills popup. Each prompt first hands the popup this page
        /// through frmCloseUnloadTlr.
        /// </summary>
        public bool MsgBoxFilpBills(string DialogMsg, string title, bool DisplayCancelButton = false)
        {
            if (frmFlipBillsPopup.Isclosed != true)
            {
                frmFlipBillsPopup.frmCloseUnloadTlr = this;
                frmFlipBillsPopup.Show(DialogMsg, title);
            }
            else
            {
                frmFlipBillsPopup = new frmCloseUnloadTrailerFlipBillsPopUp();
                frmFlipBillsPopup.frmCloseUnloadTlr = this;
                frmFlipBillsPopup.Show(DialogMsg, title);
            }

            if (DisplayCancelButton == false)
            {
                frmFlipBillsPopup.DisplayCancel = Visibility.Hidden;
            }

            var ReturnVal = frmFlipBillsPopup.ShowDialog();
            return ReturnVal.Value;
        }
       
        #endregion Alert Section

        #region Message Events

        /// <summary>
        /// Closes the trailer after confirmation. It builds the survey XML, turns an empty seal
        /// reason into NONE and calls ChangeTrailerActivity; a null table with trailerNum "N" means
        /// success and returns to frmFrame.xaml. Otherwise the first row's CODE picks a message or
        /// a follow-up. Some codes ask the user and call again with other values for the flag pair
        /// after ManifestTransationID and for the final four flags. Every call reuses the same XML,
        /// seal values, ManifestID and ManifestTransationID.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            string trailerNum = string.Empty;
            string message = string.Empty;
            int RemaingBills = 0;
            // The warning says the close has no reversal. Only YES goes ahead.
            if (alrtPnlMain.MsgBox("Press YES to Close trailer " + txtTlrID.Text + " for Unload." + Environment.NewLine + @"Warning:There is no Reversal Option so you have to re-open the trailer once it has been closed.", "MobileSupervisor", true, true))
            {
                try
                {
                    System.Windows.Forms.Cursor.Position = new System.Drawing.Point(0, 0);
                    DataTable dtManifest;
                    string strQueAnsXML;
                    // This wait cursor covers only the XML building and the first call; each later
                    // call opens its own.
                    using (new WaitCursor())
                    {
                        // Built from the two answer dictionaries as GetAnswers last left them.
                        strQueAnsXML = new Utility.Utility().CreateXMLFile(FinalCheckAnswerList, FinalRateAnswerList);
                        // With no seal reason, the call gets NONE and OSC-NONE instead of empty
                        // text. The two fields change on screen as well.
                        if (txtsealreascode.Text == string.Empty)
                        {
                            txtVarifyNumber.Text = "NONE";
                            txtsealreascode.Text = "OSC-NONE";
                        }
                        // First attempt: the flag pair and the final four flags are all N.
                        dtManifest = surveryPresenter.ChangeTrailerActivity(ref trailerNum, "MS-CLS-UNL-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, ManifestID, _LocationUpdatedTimestamp, strQueAnsXML, ManifestTransationID, "N", "N", ref RemaingBills, ref message, "N", "N", "N", "N");
                    }
                    // Success is signalled by a null table together with trailerNum "N" returned
                    // by reference.
                    if (dtManifest == null && trailerNum == "N")
                    {
                        this.NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0002")
                    {
                        // FMA0002 gets a fixed message about the door status instead of the
                        // catalogue text.
                        alrtPnlMain.MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0008")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0008"), "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0004"), "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0026")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0026"), "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0027")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0027"), "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0052")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0052"), "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0053")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0053"), "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0054")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0054"), "MobileSupervisor");
                    }

                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9997"), "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0107")
                    {
                        alrtPnlMain.MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0106")
                    {
                        alrtPnlMain.MsgBox("Can not close bill with Active bills.", "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0126")
                    {
                        alrtPnlMain.MsgBox("Cannot mix Road and City bills on Flip trailer", "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0141")
                    {
                        // FMA0141 offers to show the bills in the way. Accepting switches to the
                        // Freight view and selects tab 3, whose selection handler loads the active
                        // bills.
                        if (alrtPnlMain.MsgBox("Cannot close trailer with active bill movement.Do you want to see the Active Bills?", "MobileSupervisor", true, true))
                        {
                            rdbtnFright.IsChecked = true;
                            tcBill.SelectedIndex = 3;
                        }
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0151")
                    {
                        // FMA0151 asks the user to confirm a flip. Yes repeats the call with the
                        // flag pair Y, Y and the final four Y, N, N, Y; success then opens
                        // frmSelectTemplatePopUp instead of returning to the frame. No shows the
                        // destination tab and selects tab 3.
                        if (alrtPnlMain.MsgBox("Trailer has multiple Bill Destinations.  Are you sure you want to Flip?", "MobileSupervisor", true, true))
                        {
                            using (new WaitCursor())
                            {
                                dtManifest = surveryPresenter.ChangeTrailerActivity(ref trailerNum, "MS-CLS-UNL-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, ManifestID, _LocationUpdatedTimestamp, strQueAnsXML, ManifestTransationID, "Y", "Y", ref RemaingBills, ref message, "Y", "N", "N", "Y");
                            }

                            if ((dtManifest == null) && (trailerNum == "N"))
                            {
                                using (new WaitCursor())
                                {
                                    // The template popup receives the same HoldActive, manifest,
                                    // transaction, seal and XML values, plus "Y".
                                    var activityScreen = new frmSelectTemplatePopUp(holdActiveObj, ManifestID, ManifestTransationID, txtVarifyNumber.Text, txtsealreascode.Text, strQueAnsXML, "Y");
                                    if (this.NavigationService != null)
                                    {
                                        this.NavigationService.Navigate(activityScreen);
                                    }
                                }
                            }
                            else
                            {
                                // Any result other than success on the flip call ends with a retry
                                // message; the user stays on the page.
                                alrtPnlMain.MsgBox("Unable to Flip. Please Retry.", "MobileSupervisor");
                            }
                        }
                        else
                        {
                            TabDestination.Visibility = Visibility.Visible;
                            tcBill.SelectedIndex = 3;
                        }
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0113")
                    {
                        // FMA0113 shows the bills-left count, filled by reference by the first
                        // call, in this page's popup with a cancel button. A true result with
                        // ButtonContent YES takes the branch below. Otherwise, if ButtonContent is
                        // NO, the else-if further down runs whatever the result was, and any other
                        // button does nothing.
                        if ((MsgBox("There are (" + RemaingBills + ") Bills Left On Board." + Environment.NewLine + "Press button to make Trailer Ready for:", "MobileSupervisor", true) == true) && (frmAlert.ButtonContent == "YES"))
                        {

                            using (new WaitCursor())
                            {
                                // Both branches send the same arguments: the flag pair Y, Y and
                                // the final four N, N, N, Y.
                                if (strManifestclass == "CITY")
                                {
                                    dtManifest = surveryPresenter.ChangeTrailerActivity(ref trailerNum, "MS-CLS-UNL-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, ManifestID, _LocationUpdatedTimestamp, strQueAnsXML, ManifestTransationID, "Y", "Y", ref RemaingBills, ref message, "N", "N", "N", "Y");
                                }
                                else
                                {
                                    dtManifest = surveryPresenter.ChangeTrailerActivity(ref trailerNum, "MS-CLS-UNL-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, ManifestID, _LocationUpdatedTimestamp, strQueAnsXML, ManifestTransationID, "Y", "Y", ref RemaingBills, ref message, "N", "N", "N", "Y");
                                }
                            }

                            // Success opens the template popup. FMA0182 asks again through the
                            // flip-bills popup, and any other code is mapped to a message below.
                            if ((dtManifest == null) && (trailerNum == "N"))
                            {
                                using (new WaitCursor())
                                {
                                    var activityScreen = new frmSelectTemplatePopUp(holdActiveObj, ManifestID, ManifestTransationID, txtVarifyNumber.Text, txtsealreascode.Text, strQueAnsXML, "Y");
                                    if (this.NavigationService != null)
                                    {
                                        this.NavigationService.Navigate(activityScreen);
                                    }
                                }
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0182")
                            {
                                // Confirming repeats the call with the final four set to Y, Y, N,
                                // Y. Declining leaves the method with no further message.
                                if (MsgBoxFilpBills("Trailer " + txtTlrID.Text + " has " + RemaingBills + " bill(s) that would allow a flip only to a Trap trailer. Are you sure you want to continue with Flip Unload trailer?", "MobileSupervisor", true))
                                {
                                    using (new WaitCursor())
                                    {
                                        dtManifest = surveryPresenter.ChangeTrailerActivity(ref trailerNum, "MS-CLS-UNL-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, ManifestID, _LocationUpdatedTimestamp, strQueAnsXML, ManifestTransationID, "Y", "Y", ref RemaingBills, ref message, "Y", "Y", "N", "Y");
                                    }

                                    if ((dtManifest == null) && (trailerNum == "N"))
                                    {
                                        using (new WaitCursor())
                                        {
                                            var activityScreen = new frmSelectTemplatePopUp(holdActiveObj, ManifestID, ManifestTransationID, txtVarifyNumber.Text, txtsealreascode.Text, strQueAnsXML, "Y");
                                            if (this.NavigationService != null)
                                            {
                                                this.NavigationService.Navigate(activityScreen);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        alrtPnlMain.MsgBox("Unable to Flip this trailer. Please Retry.", "MobileSupervisor");
                                    }
                                }
                                else
                                {
                                    return;
                                }
                            }
                            else
                            {
                                // FMA0183 stops with a message about locked bills. The codes after
                                // it mostly repeat the first result's mapping, with a few extra
                                // codes.
                                if(dtManifest.Rows[0]["CODE"].ToString() == "FMA0183")
                                {
                                    alrtPnlMain.MsgBox("Locked bills exist. Unlock bills before close.", "MobileSupervisor");
                                    return;
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                                {
                                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0002")
                                {
                                    alrtPnlMain.MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", "MobileSupervisor");
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0008")
                                {
                                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0008"), "MobileSupervisor");
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0004")
                                {
                                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0004"), "MobileSupervisor");
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0026")
                                {
                                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0026"), "MobileSupervisor");
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0027")
                                {
                                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0027"), "MobileSupervisor");
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0052")
                                {
                                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0052"), "MobileSupervisor");
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0053")
                                {
                                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0053"), "MobileSupervisor");
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0054")
                                {
                                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0054"), "MobileSupervisor");
                                } 
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9997")
                                {
                                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9997"), "MobileSupervisor");
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9999")
                                {
                                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0102")
                                {
                                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0102"), "MobileSupervisor");
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0108")
                                {
                                    alrtPnlMain.MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor");
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0107")
                                {
                                    alrtPnlMain.MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor");
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA00140")
                                {
                                    if (alrtPnlMain.MsgBox("Cannot close trailer with active bill movement.Do you want to see the Active Bills?", "MobileSupervisor", true, true))
                                    {
                                        rdbtnFright.IsChecked = true;
                                        tcBill.SelectedIndex = 2;
                                    }
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0126")
                                {
                                    alrtPnlMain.MsgBox("Cannot mix Road and City bills on Flip trailer", "MobileSupervisor");
                                }
                                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0151")
                                {
                                    // Here a confirmed flip goes to the template popup without
                                    // another service call. Declining shows the destination tab.
                                    if (alrtPnlMain.MsgBox("Trailer has multiple Bill Destinations.  Are you sure you want to Flip?", "MobileSupervisor", true, true))
                                    {
                                        using (new WaitCursor())
                                        {
                                            var activityScreen = new frmSelectTemplatePopUp(holdActiveObj, ManifestID, ManifestTransationID, txtVarifyNumber.Text, txtsealreascode.Text, strQueAnsXML, "Y");
                                            if (this.NavigationService != null)
                                            {
                                                this.NavigationService.Navigate(activityScreen);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        TabDestination.Visibility = Visibility.Visible;
                                        tcBill.SelectedIndex = 3;
                                    }
                                }
                                else
                                {
                                    // Unlisted codes from the follow-up call get the generic text
                                    // with that row's HELPMESSAGE.
                                    alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifest.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                                }
                            }
                        }
                        else if (frmAlert.ButtonContent == "NO")
                        {
                            using (new WaitCursor())
                            {
                                dtManifest = surveryPresenter.ChangeTrailerActivity(ref trailerNum, "MS-CLS-UNL-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, ManifestID, _LocationUpdatedTimestamp, strQueAnsXML, ManifestTransationID, "Y", "N", ref RemaingBills, ref message, "N", "N", "N", "Y");
                            }

                            if ((dtManifest == null) && (trailerNum == "N"))
                            {
                                using (new WaitCursor())
                                {
                                    dtManifest = surveryPresenter.ChangeTrailerActivity(ref trailerNum, "MS-CLS-UNL-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, ManifestID, _LocationUpdatedTimestamp, strQueAnsXML, ManifestTransationID, "Y", "N", ref RemaingBills, ref message, "N", "N", "N", "N");
                                }

                                if ((dtManifest == null) && (trailerNum == "N"))
                                {
                                    this.NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                                }
                                else
                                {
                                    alrtPnlMain.MsgBox(dtManifest.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor");
                                }
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                            {
                                alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0002")
                            {
                                alrtPnlMain.MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", "MobileSupervisor");
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0008")
                            {
                                alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0008"), "MobileSupervisor");
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0004")
                            {
                                alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0004"), "MobileSupervisor");
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0026")
                            {
                                alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0026"), "MobileSupervisor");
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0027")
                            {
                                alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0027"), "MobileSupervisor");
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0052")
                            {
                                alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0052"), "MobileSupervisor");
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0053")
                            {
                                alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0053"), "MobileSupervisor");
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0054")
                            {
                                alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0054"), "MobileSupervisor");
                            }

                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9997")
                            {
                                alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9997"), "MobileSupervisor");
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9999")
                            {
                                alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0102")
                            {
                                alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0102"), "MobileSupervisor");
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0108")
                            {
                                alrtPnlMain.MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor");
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0107")
                            {
                                alrtPnlMain.MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor");
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA00140")
                            {
                                if (alrtPnlMain.MsgBox("Cannot close trailer with active bill movement.Do you want to see the Active Bills?", "MobileSupervisor", true, true))
                                {
                                    rdbtnFright.IsChecked = true;
                                    tcBill.SelectedIndex = 2;
                                }
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0126")
                            {
                                alrtPnlMain.MsgBox("Cannot mix Road and City bills on Flip trailer", "MobileSupervisor");
                            }
                            else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0151")
                            {
                                if (alrtPnlMain.MsgBox("Trailer has multiple Bill Destinations.  Are you sure you want to Flip?", "MobileSupervisor", true, true))
                                {
                                    using (new WaitCursor())
                                    {
                                        // A confirmed flip on the NO path calls again with the
                                        // final four Y, N, N, Y. On success it returns to the
                                        // frame rather than opening the template popup.
                                        dtManifest = surveryPresenter.ChangeTrailerActivity(ref trailerNum, "MS-CLS-UNL-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, ManifestID, _LocationUpdatedTimestamp, strQueAnsXML, ManifestTransationID, "Y", "Y", ref RemaingBills, ref message, "Y", "N", "N", "Y");
                                    }

                                    if ((dtManifest == null) && (trailerNum == "N"))
                                    {
                                        this.NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                                    }
                                    else
                                    {
                                        alrtPnlMain.MsgBox("Unable to Flip. Please Retry.", "MobileSupervisor");
                                    }
                                }
                                else
                                {
                                    TabDestination.Visibility = Visibility.Visible;
                                    tcBill.SelectedIndex = 3;
                                }
                            }
                            else
                            {
                                alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifest.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                            }
                        }
                    }

                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0119")
                    {
                        using (new WaitCursor())
                        {
                            dtManifest = surveryPresenter.ChangeTrailerActivity(ref trailerNum, "MS-CLS-UNL-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, ManifestID, _LocationUpdatedTimestamp, strQueAnsXML, ManifestTransationID, "N", "Y", ref RemaingBills, ref message, "N", "N", "N", "Y");
                        }

                        if ((dtManifest == null) && (trailerNum == "N"))
                        {
                            this.NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0002")
                        {
                            alrtPnlMain.MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", "MobileSupervisor");
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0008")
                        {
                            alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0008"), "MobileSupervisor");
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0004")
                        {
                            alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0004"), "MobileSupervisor");
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0026")
                        {
                            alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0026"), "MobileSupervisor");
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0027")
                        {
                            alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0027"), "MobileSupervisor");
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0052")
                        {
                            alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0052"), "MobileSupervisor");
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0053")
                        {
                            alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0053"), "MobileSupervisor");
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0054")
                        {
                            alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0054"), "MobileSupervisor");
                        }

                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9997")
                        {
                            alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9997"), "MobileSupervisor");
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0102")
                        {
                            alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0102"), "MobileSupervisor");
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0108")
                        {
                            alrtPnlMain.MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor");
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0107")
                        {
                            alrtPnlMain.MsgBox("Cannot close trailer with active bill movement.", "MobileSupervisor");
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA00140")
                        {
                            if (alrtPnlMain.MsgBox("Cannot close trailer with active bill movement.Do you want to see the Active Bills?", "MobileSupervisor", true, true))
                            {
                                rdbtnFright.IsChecked = true;
                                tcBill.SelectedIndex = 2;
                            }
                        }
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0126")
                        {
                            alrtPnlMain.MsgBox("Cannot mix Road and City bills on Flip trailer", "MobileSupervisor");
                        }               
                        else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0119")
                        {
                            alrtPnlMain.MsgBox("Trailer " + txtTlrID.Text + " is a City Unload and cannot be Closed Until completely stripped", "MobileSupervisor");
                            rdbtnFright.IsChecked = true;
                        }
                        else
                        {

                            alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifest.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                        }
                    }
                    else
                    {

                        // Any first-call code not handled above gets the generic text with the
                        // row's HELPMESSAGE.
                        alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifest.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                    }
                    else
                        alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
                }
                catch (ServiceLayerCustomException ex)
                {
                    alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
                }
                catch (Exception ex)
                {
                    // trailerNum is reused here only to build the message text.
                    trailerNum = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:btnOpen_Click" + " Errormessage: " + ex.Message;
                    alrtPnlMain.MsgBox(trailerNum, "MobileSupervisor");
                }
            }
        
        }

        #endregion Message Events

      #region Freight Page Events
        /// <summary>
        /// Swaps the survey panel for the freight panel.
        /// </summary>
        private void rdbtnFright_Checked(object sender, RoutedEventArgs e)
        {
            this.stkPnlsurveyMain.Visibility = Visibility.Collapsed;
            this.stkPnlFreight.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Toggles between the Location and Freight panels, using the radio's content text as the
        /// state. "Freight   &gt;&gt;" means Location is about to be shown, and its summary is
        /// reloaded; otherwise the freight header is reloaded. In both cases paging is reset and
        /// the Clear grid is fetched again.
        /// </summary>
        private void rdbtnFright_Click(object sender, RoutedEventArgs e)
        {
             if (rdbtnFright.Content.ToString() == "Freight   >>")
             {
                 this.rdbtnFright.Content = "Location   >>";
                 this.Loc.Visibility = Visibility.Visible;
                 this.Fri.Visibility = Visibility.Collapsed;
                 this.BindLocationData(_objholdActive);
             }
             else
             {
                 this.rdbtnFright.Content = "Freight   >>";
                 this.Loc.Visibility = Visibility.Collapsed;
                 this.Fri.Visibility = Visibility.Visible;
                 this.DisplayManifestHeader(_LocationNumber, _doororBay);

             }
             ResetpageIndex();
             BindClearManifestData();

        }

        /// <summary>
        /// Fills the Location panel from getLocationSummary and records the flip flag and the
        /// manifest class. The location number loses any subpart: the first dot and the character
        /// after it are removed, so "105.2" becomes "105", and a number without a dot is used
        /// untrimmed. Unit "*None" shows as VACANT. Error codes from the first row pick a message,
        /// and exceptions are caught and shown.
        /// </summary>
        private void BindLocationData(HoldActive objholdActive)
        {
           
            if (objLoginType != null)
            {
                try
                {
                    string strErrCode = string.Empty;
                    string strIsFlip = string.Empty;
                    int locationSubpartIndexof = objholdActive.LocationNumber.Trim().IndexOf(".");
                    string locationNumber = locationSubpartIndexof == -1 ? objholdActive.LocationNumber : objholdActive.LocationNumber.Trim().Remove(locationSubpartIndexof, 2);
                    DataTable dtManifest = locationPresenter.getLocationSummary(ref strErrCode, objholdActive.Facilityid, objholdActive.DoororBay, locationNumber, ref strIsFlip);
                    if (dtManifest != null && strErrCode == "N")
                    {
                        this.strIsFlip = strIsFlip;
                        this.tbDoor.Text = locationNumber;
                        this.tbTrailer.Text = (dtManifest.Rows[0]["UNIT"].ToString().Trim() == "*None") ? "VACANT" : dtManifest.Rows[0]["UNIT"].ToString().Trim();
                        this.tbOrigin.Text = dtManifest.Rows[0]["ORIGINSHORTNAME"].ToString();
                        this.tbDestination.Text = dtManifest.Rows[0]["DESTINATIONSHORTNAME"].ToString();
                        this.tbDefination.Text = dtManifest.Rows[0]["USEDISPLAY"].ToString();
                        this.tbOwner.Text = dtManifest.Rows[0]["LOCATIONOWNERPROFILE"].ToString();
                        // A DataRow gives DBNull.Value, not null, for an empty cell, so these
                        // tests pass and DBNull prints as an empty string. The "0" fallback
                        // applies only to an actual null.
                        this.tbHTxt.Text = dtManifest.Rows[0]["FLAGCLASSCODE1"] != null ? dtManifest.Rows[0]["FLAGCLASSCODE1"].ToString().Trim() : string.Empty;
                        this.tbHTxtCount.Text = dtManifest.Rows[0]["FLAGCLASSCOUNT1"] != null ? dtManifest.Rows[0]["FLAGCLASSCOUNT1"].ToString().Trim() : "0";
                        this.tbCTxt.Text = dtManifest.Rows[0]["FLAGCLASSCODE2"] != null ? dtManifest.Rows[0]["FLAGCLASSCODE2"].ToString().Trim() : string.Empty;
                        this.tbCTxtCount.Text = dtManifest.Rows[0]["FLAGCLASSCOUNT2"] != null ? dtManifest.Rows[0]["FLAGCLASSCOUNT2"].ToString().Trim() : "0";
                        this.tbGTxt.Text = dtManifest.Rows[0]["FLAGCLASSCODE3"] != null ? dtManifest.Rows[0]["FLAGCLASSCODE3"].ToString().Trim() : string.Empty;
                        this.tbGTxtCount.Text = dtManifest.Rows[0]["FLAGCLASSCOUNT3"] != null ? dtManifest.Rows[0]["FLAGCLASSCOUNT3"].ToString().Trim() : "0";
                        this.tbNTxt.Text = dtManifest.Rows[0]["FLAGCLASSCODE4"] != null ? dtManifest.Rows[0]["FLAGCLASSCODE4"].ToString().Trim() : string.Empty;
                        this.tbNTxtCount.Text = dtManifest.Rows[0]["FLAGCLASSCOUNT4"] != null ? dtManifest.Rows[0]["FLAGCLASSCOUNT4"].ToString().Trim() : "0";
                        this.tbOTxt.Text = dtManifest.Rows[0]["FLAGCLASSCODE5"] != null ? dtManifest.Rows[0]["FLAGCLASSCODE5"].ToString().Trim() : string.Empty;
                        this.tbOTxtCount.Text = dtManifest.Rows[0]["FLAGCLASSCOUNT5"] != null ? dtManifest.Rows[0]["FLAGCLASSCOUNT5"].ToString().Trim() : "0";
                        this.LocStatustxt.Text = dtManifest.Rows[0]["LOCACTIVITYSHORTDESC"] != null ? dtManifest.Rows[0]["LOCACTIVITYSHORTDESC"].ToString().Trim() : string.Empty;
                        // The constructor reads this right after the call to set the Clear tab's
                        // visibility.
                        this.strManifestclass = dtManifest.Rows[0]["MANIFESTCLASS"] != null ? dtManifest.Rows[0]["MANIFESTCLASS"].ToString().Trim() : string.Empty;
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0004"), "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0035")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0035"), "MobileSupervisor");
                    }
                    else
                    {
                        alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifest.Rows[0]["HELPMESSAGE"], "MobileSupervisor"); 
                    }
                }

                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                    }
                    else alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
                }
                catch (ServiceLayerCustomException ex)
                {
                    alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
                }
                catch (Exception ex)
                {
                    var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:BindReasonsData" + " Errormessage: " + ex.Message;
                    alrtPnlMain.MsgBox(Message, "MobileSupervisor");
                }
            }
        }
        /// <summary>
        /// Switches to the survey wizard. If there are unsaved radio edits on the bill grids the
        /// user is asked first, and declining puts the Freight radio back. The wizard panels are
        /// collapsed, then the Rate list is loaded, so the wizard opens on a Rate page, or on Open
        /// when there are no questions. The page indices are kept, so reopening shows whichever
        /// Rate page was last set.
        /// </summary>
        private void rbtnSurvey_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
               
                if (IsRbtbbill)
                {
                    if(!alrtPnlMain.MsgBox("Did you Forget to hit the SAVE button? Are you sure you want to continue?", "MobileSupervisor", true, true))
                    {
                        rdbtnFright.IsChecked = true;
                        return;
                    }
                }
                stkPnlFreight.Visibility = Visibility.Collapsed;
                stkpnlSealPage.Visibility = Visibility.Collapsed;
                stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                stkpnlOpenPage.Visibility = Visibility.Collapsed;
                btnWzNext.Visibility = Visibility.Visible;
                btnWzNext.Content = "Next";
                // If Open is already checked, Next stays hidden.
                if (rbtnOpen.IsChecked == true)
                {
                    btnWzNext.Visibility = Visibility.Hidden;
                }
                stkPnlsurveyMain.Visibility = Visibility.Visible;
                // Questions are fetched once and keep their answers. Controls are fetched again
                // each time the Survey tab opens, and the check and rate lists are rebuilt.
                if (_SurveyQuestions == null)
                {
                    // On failure GetQuestions shows its own message and leaves the list null. The
                    // check below then gives an Open-only wizard.
                    GetQuestions();
                }
                GetSurveyActionControls();
                if (_SurveyQuestions != null)
                {

                    // Both lists are rebuilt from the same question objects, so earlier answers
                    // carry over.
                    _checkQuestions = _SurveyQuestions.Where(p => p.CategoryType == catagory_Check).ToList();
                    _rateQuestions = _SurveyQuestions.Where(p => p.CategoryType == catagory_Rate).ToList();
                }
                // No questions: the Rate and Check steps are hidden and disabled, and Open is
                // shown directly.
                if (_SurveyQuestions == null)
                {
                    rbtnRate.IsEnabled = false;
                    rbtnRate.Visibility = Visibility.Collapsed;
                    stkPnlRatePage.Visibility = Visibility.Collapsed;
                    rbtnCheck.IsEnabled = false;
                    rbtnCheck.Visibility = Visibility.Collapsed;
                    stkpnlCheck.Visibility = Visibility.Collapsed;
                    stkpnlOpenPage.Visibility = Visibility.Visible;
                    CheckedRadioButton();
                }
                else
                {
                    
                    // LoadRateItemQuestions shows the Rate page, and CheckedRadioButton then
                    // checks the Rate radio.
                    LoadRateItemQuestions();
                    CheckedRadioButton();

                }
            }
            catch (Exception ex)
            {
                var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:BindReasonsData" + " Errormessage: " + ex.Message;
                alrtPnlMain.MsgBox(Message, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Resets the seal step to None: fixed text and OSC-NONE reason, input and keypad disabled,
        /// None radio checked.
        /// </summary>
        private void CheckDefaultSeal()
        {
            txtVarifyNumber.Text = "None";
            txtVarifyNumber.IsEnabled = false;
            txtsealreascode.Text = "OSC-NONE";
            btnOpenKeyPad.IsEnabled = false;
            rbtnNone.IsChecked = true;
        }

        private void rbtnCheck_Checked(object sender, RoutedEventArgs e)
        {
            btnWzNext.Content = "Next";
        }
        private void rbtnRate_Checked(object sender, RoutedEventArgs e)
        {
            btnWzNext.Content = "Next";
        }
        private void rbtnOpen_Checked(object sender, RoutedEventArgs e)
        {
            btnWzNext.Content = "";
            btnWzNext.Visibility = Visibility.Hidden;
        }

        #endregion Freight Page Events

        #region Seal Page Events

        /// <summary>
        /// Appends every item of _tempFinalSurveyCheckItems to FinalSurveyCheckItems and returns
        /// that field. The temporary list is not cleared, so each call appends its items again: two
        /// calls with 2 temporary items add 4.
        /// </summary>
        public List<SurveyCheckItem> GetCheckedSelectedItem()
        {
            List<SurveyCheckItem> ttFinallist = new List<SurveyCheckItem>();
            FinalSurveyCheckItems.ForEach(p =>
            {
                ttFinallist.Add(p);
            });

            foreach (var listitem in _tempFinalSurveyCheckItems)
            {
                FinalSurveyCheckItems.Add(listitem);
            }
            return FinalSurveyCheckItems;
        }
        /// <summary>
        /// Verify and New take a typed seal number. The box is cleared, focused and enabled along
        /// with the keypad, and the reason code becomes OSC-VERIFY or OSC-NEW.
        /// </summary>
        private void rbtnVerify_Checked(object sender, RoutedEventArgs e)
        {
            txtVarifyNumber.IsEnabled = true;
            txtVarifyNumber.Focus();
            txtVarifyNumber.Text = "";
            txtsealreascode.Text = "OSC-VERIFY";
            btnOpenKeyPad.IsEnabled = true;
        }
        /// <summary>
        /// Lock and None fill in fixed text with OSC-LOCK or OSC-NONE, and disable the input and
        /// the keypad.
        /// </summary>
        private void rbtnLock_Checked(object sender, RoutedEventArgs e)
        {
            txtVarifyNumber.Text = "Lock";
            txtVarifyNumber.IsEnabled = false;
            txtsealreascode.Text = "OSC-LOCK";
            btnOpenKeyPad.IsEnabled = false;
        }

        private void rbtnNone_Checked(object sender, RoutedEventArgs e)
        {
            txtVarifyNumber.Text = "None";
            txtVarifyNumber.IsEnabled = false;
            txtsealreascode.Text = "OSC-NONE";
            btnOpenKeyPad.IsEnabled = false;
        }

        private void rbtnNew_Checked(object sender, RoutedEventArgs e)
        {
            txtVarifyNumber.IsEnabled = true;
            txtVarifyNumber.Focus();
            txtVarifyNumber.Text = "";
            txtsealreascode.Text = "OSC-NEW";
            btnOpenKeyPad.IsEnabled = true;
        }

        /// <summary>
        /// Opens the numeric keypad as a modal dialog. Its UpdateSealText event writes the entered
        /// text into the seal box.
        /// </summary>
        private void btnOpenKeyPad_Click(object sender, RoutedEventArgs e)
        {
            NumericKeyPad keyPad = new NumericKeyPad();
            keyPad.UpdateSealText += UpdateSelaText;
            keyPad.ShowDialog();
        }

        private void UpdateSelaText(string text)
        {
            txtVarifyNumber.Text = text;
        }

        #endregion Seal Page Events

        #region Manifest Events

        #region Pagination Events
        /// <summary>
        /// Steps the bill grid one page back. startIndex drops by PageSize when it is above
        /// PageSize and otherwise goes to 0, so 12 becomes 6 and 6 becomes 0. Only the Manifest tab
        /// (1) and the Clear tab (2) are fetched again.
        /// </summary>
        private void btnPrevManifest_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PageIndex -= 1;
                if (startIndex > PageSize)
                    startIndex -= PageSize;
                else
                    startIndex = 0;
                if (tcBill.SelectedIndex == 1)
                {

                    BindManifestData();

                }

                else if (tcBill.SelectedIndex == 2)
                {
                    BindClearManifestData();
                }
            }
            catch (DataLayerCustomException ex)
            {
                if (ex.Errormessage.Contains("communication error"))
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException ex)
            {
                alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:btnPrevManifest_Click" + " Errormessage: " + ex.Message;
                alrtPnlMain.MsgBox(Message, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Steps one page forward. If another page fits below TotalRecords the offset grows by
        /// PageSize; otherwise it snaps to the last whole multiple. With 14 records, an offset of
        /// 12 stays at (14 / 6) * 6 = 12.
        /// </summary>
        private void btnNextManifest_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                PageIndex += 1;

                if (startIndex + PageSize < (TotalRecords))
                    startIndex += PageSize;
                else
                    startIndex = (TotalRecords / PageSize) * PageSize;
                if (tcBill.SelectedIndex == 1)
                {
                    BindManifestData();
                }
                else if(tcBill.SelectedIndex==2)
                {
                     BindClearManifestData();
                }
            }
            catch (DataLayerCustomException ex)
            {
                if (ex.Errormessage.Contains("communication error"))
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException ex)
            {
                alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:btnNextManifest_Click" + " Errormessage: " + ex.Message;
                alrtPnlMain.MsgBox(Message, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Back to the first page with no row count. Used whenever the filter or the tab changes.
        /// </summary>
        private void ResetpageIndex()
        {
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
        }
        #endregion Pagination Events

        #region Manifest XML Process

        #region GetDataTable

        /// <summary>
        /// Builds the Clear tab's page table from dtManifestClear, which already holds only the
        /// requested page. The row count is PageSize, except on the last page, where it is
        /// TotalRecords - (PageIndex - 1) * PageSize: 14 records on page 3 give 2. ImportRow copies
        /// only columns whose names match. Bill numbers get a hyphen after the third character, so
        /// 1234567 shows as 123-4567.
        /// </summary>
        private DataTable GetClearManifDataTable()
        {
            DataTable dtManifest = new DataTable();
            dtManifest.Columns.Add("BILLID");
            dtManifest.Columns.Add("BILLNUMBER");
            dtManifest.Columns.Add("DESTINATIONDSPNAME");
            dtManifest.Columns.Add("LOCATIONDISPLAY");
            dtManifest.Columns.Add("FLAGDISPLAY");
            dtManifest.Columns.Add("BILLSTATUS");
            dtManifest.Columns.Add("TOTALPIECESLOADED");
            dtManifest.Columns.Add("TOTALHUSLOADED");
            dtManifest.Columns.Add("TOTALWEIGHTLOADED");
            dtManifest.Columns.Add("TOTALHUSPENDING");
            dtManifest.Columns.Add("TOTALWEIGHTPENDING");
            dtManifest.Columns.Add("CLR");
            dtManifest.Columns.Add("RBTEXT");

            TotalRecords = manifestClearrecCount;
            int noOfRecords;
            if (startIndex + PageSize < TotalRecords)
                noOfRecords = PageSize;
            else
                noOfRecords = TotalRecords - ((PageIndex - 1) * PageSize);

            // Reapplies the stored leave-on-board, lock and N/A answers to the dtManifest rows.
            RestoreManifestAnswers();
            int i = 0;
            for (int j = 0; j < noOfRecords; j++)
            {
                dtManifest.ImportRow(dtManifestClear.Rows[j]);
                // The displayed piece count follows the load filter: TOTALHUSPENDING for "L",
                // TOTALHUSLOADED for "*" and for " ".
                if (strLoadFilter == "L") dtManifest.Rows[i]["TOTALPIECESLOADED"] = dtManifest.Rows[i]["TOTALHUSPENDING"] ?? string.Empty;
                else if (strLoadFilter == "*") dtManifest.Rows[i]["TOTALPIECESLOADED"] = dtManifest.Rows[i]["TOTALHUSLOADED"] ?? string.Empty;
                else if (strLoadFilter == " ") dtManifest.Rows[i]["TOTALPIECESLOADED"] = dtManifest.Rows[i]["TOTALHUSLOADED"] ?? string.Empty;
                dtManifest.Rows[i]["BILLNUMBER"] = dtManifest.Rows[i]["BILLNUMBER"] != null ? dtManifest.Rows[i]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dtManifest.Rows[i]["BILLNUMBER"].ToString().Trim().Substring(3) : string.Empty;
                i++;
            }

            return dtManifest;
        }

        /// <summary>
        /// Manifest tab page table, with the same sizing and formatting rules as the Clear table
        /// plus the ISLEAVEONBOARD, ISLOCKED and NA columns. Their order puts them at ItemArray
        /// positions 11, 12 and 13, which GetManifestAnswers reads by index.
        /// </summary>
        private DataTable GetManifDataTable()
        {
            DataTable dtManifestPage = new DataTable();
            dtManifestPage.Columns.Add("BILLID");
            dtManifestPage.Columns.Add("BILLNUMBER");
            dtManifestPage.Columns.Add("DESTINATIONDSPNAME");
            dtManifestPage.Columns.Add("LOCATIONDISPLAY");
            dtManifestPage.Columns.Add("FLAGDISPLAY");
            dtManifestPage.Columns.Add("BILLSTATUS");
            dtManifestPage.Columns.Add("TOTALPIECESLOADED");
            dtManifestPage.Columns.Add("TOTALHUSLOADED");
            dtManifestPage.Columns.Add("TOTALWEIGHTLOADED");
            dtManifestPage.Columns.Add("TOTALHUSPENDING");
            dtManifestPage.Columns.Add("TOTALWEIGHTPENDING");
            dtManifestPage.Columns.Add("ISLEAVEONBOARD");
            dtManifestPage.Columns.Add("ISLOCKED");
            dtManifestPage.Columns.Add("NA");
            dtManifestPage.Columns.Add("RBTEXT");

            TotalRecords = manifestrecCount;
            int noOfRecords;
            if (startIndex + PageSize < TotalRecords)
                noOfRecords = PageSize;
            else
                noOfRecords = TotalRecords - ((PageIndex - 1) * PageSize);
            
            // Stored answers overwrite the server values in dtManifest, so choices made on other
            // pages or before a refresh reappear in the grid.
            RestoreManifestAnswers();
            int i = 0;
            for (int j = 0; j < noOfRecords; j++)
            {
                dtManifestPage.ImportRow(dtManifest.Rows[j]);
                if (strLoadFilter == "L") dtManifestPage.Rows[i]["TOTALPIECESLOADED"] = dtManifestPage.Rows[i]["TOTALHUSPENDING"] ?? string.Empty;
                else if (strLoadFilter == "*") dtManifestPage.Rows[i]["TOTALPIECESLOADED"] = dtManifestPage.Rows[i]["TOTALHUSLOADED"] ?? string.Empty;
                else if (strLoadFilter == " ") dtManifestPage.Rows[i]["TOTALPIECESLOADED"] = dtManifestPage.Rows[i]["TOTALHUSLOADED"] ?? string.Empty;
                dtManifestPage.Rows[i]["BILLNUMBER"] = dtManifestPage.Rows[i]["BILLNUMBER"] != null ? dtManifestPage.Rows[i]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dtManifestPage.Rows[i]["BILLNUMBER"].ToString().Trim().Substring(3) : string.Empty;
                i++;
            }

            return dtManifestPage;
        }

        /// <summary>
        /// Active bills table for one page. dtAManifest holds every active bill, so the rows are
        /// sliced here, from startIndex up to startIndex + PageSize or to the end. With 8 bills and
        /// offset 6, that is rows 6 and 7.
        /// </summary>
        private DataTable GetAManifDataTable()
        {
            DataTable dtAManifestPage = new DataTable();
            dtAManifestPage.Columns.Add("BILLID");
            dtAManifestPage.Columns.Add("BILLNUMBER");
            dtAManifestPage.Columns.Add("MANIFESTID");
            dtAManifestPage.Columns.Add("MANIFESTNUMBER");
            dtAManifestPage.Columns.Add("CURRENTMOVEID");
            dtAManifestPage.Columns.Add("OPENPROFILEVALUE");
            dtAManifestPage.Columns.Add("OPENPROFILENAME");
            dtAManifestPage.Columns.Add("TOTALUNITSONMANIFEST");
            dtAManifestPage.Columns.Add("TOTALUNITSFORBILL");

            TotalRecords = dtAManifest.Rows.Count;
            int noOfRecords;
            if (startIndex + PageSize < TotalRecords)
            {
                noOfRecords = startIndex + PageSize;
            }
            else
            {
                noOfRecords = TotalRecords;
            }

            int j = 0;
            for (int i = startIndex; i < noOfRecords; i++)
            {
                dtAManifestPage.ImportRow(dtAManifest.Rows[i]);
                dtAManifestPage.Rows[j]["BILLNUMBER"] = dtAManifestPage.Rows[j]["BILLNUMBER"] != null ? dtAManifestPage.Rows[j]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dtAManifestPage.Rows[j]["BILLNUMBER"].ToString().Trim().Substring(3) : string.Empty;
                j++;
            }

            return dtAManifestPage;
        }

        /// <summary>
        /// Copies every row of dtManifest without paging, for the leave-on-board flow, which needs
        /// all bills in dgManifest at once. Stored answers are not reapplied here.
        /// </summary>
        private DataTable GetManifAllDataTable()
        {
            DataTable dtManifestAll = new DataTable();
            dtManifestAll.Columns.Add("BILLID");
            dtManifestAll.Columns.Add("BILLNUMBER");
            dtManifestAll.Columns.Add("DESTINATIONDSPNAME");
            dtManifestAll.Columns.Add("LOCATIONDISPLAY");
            dtManifestAll.Columns.Add("FLAGDISPLAY");
            dtManifestAll.Columns.Add("BILLSTATUS");
            dtManifestAll.Columns.Add("TOTALPIECESLOADED");
            dtManifestAll.Columns.Add("TOTALHUSLOADED");
            dtManifestAll.Columns.Add("TOTALWEIGHTLOADED");
            dtManifestAll.Columns.Add("TOTALHUSPENDING");
            dtManifestAll.Columns.Add("TOTALWEIGHTPENDING");
            dtManifestAll.Columns.Add("ISLEAVEONBOARD");
            dtManifestAll.Columns.Add("ISLOCKED");
            dtManifestAll.Columns.Add("NA");
            dtManifestAll.Columns.Add("RBTEXT");

            TotalRecords = dtManifest.Rows.Count;
            int j = 0;
            for (int i = 0; i < TotalRecords; i++)
            {
                dtManifestAll.ImportRow(dtManifest.Rows[i]);
                if (strLoadFilter == "L") dtManifestAll.Rows[j]["TOTALPIECESLOADED"] = dtManifestAll.Rows[j]["TOTALHUSPENDING"] ?? string.Empty;
                else if (strLoadFilter == "*") dtManifestAll.Rows[j]["TOTALPIECESLOADED"] = dtManifestAll.Rows[j]["TOTALHUSLOADED"] ?? string.Empty;
                else if (strLoadFilter == " ") dtManifestAll.Rows[j]["TOTALPIECESLOADED"] = dtManifestAll.Rows[j]["TOTALHUSLOADED"] ?? string.Empty;
                dtManifestAll.Rows[j]["BILLNUMBER"] = dtManifestAll.Rows[j]["BILLNUMBER"] != null ? dtManifestAll.Rows[j]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dtManifestAll.Rows[j]["BILLNUMBER"].ToString().Trim().Substring(3) : string.Empty;
                j++;
            }
            return dtManifestAll;
        }

        #endregion GetDataTable

        #region BindData
        /// <summary>
        /// Refreshes the Manifest grid for the current page and filter. Answers on the rows now
        /// shown are stored first, so paging or a filter change keeps them. The service returns one
        /// page starting at startIndex + 1. On success the page is formatted, stored answers are
        /// reapplied and the pager is updated from TotalRecords.
        /// </summary>
        private void BindManifestData()
        {
            lblErrorMsg.Content = string.Empty;
            try
            {
                if (dgManifest.HasItems)
                {
                    GetManifestAnswers(this.dgManifest);
                }
                string strErrCode = string.Empty;
                int pTotal = 0;
                dtManifest = manifestPresenter.GetManifestDetails(ref strErrCode, startIndex + 1, this.PageSize, "ID", "ASC", ref pTotal, ManifestID, strLoadFilter);
                // NA is added here for the grid's N/A column, so the returned table must not
                // already hold a column of that name.
                dtManifest.Columns.Add("NA");
                if (dtManifest != null && strErrCode == "N")
                {
                    manifestrecCount = pTotal;
                    FormatManifestDataTable();
                    dgManifest.ItemsSource = GetManifDataTable().DefaultView;
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);
                }
                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                }
                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                }
                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    // FMA0007 empties the grid and the pager labels without a message.
                    dgManifest.ItemsSource = null;
                    lblOn.Text = "";
                    lblTotalPg.Text = "";
                }
                else
                {
                    alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifest.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                }
            }
            catch (DataLayerCustomException ex)
            {
                if (ex.Errormessage.Contains("communication error"))
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                    alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException ex)
            {
                alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:BindManifestData" + " Errormessage: " + ex.Message;
                alrtPnlMain.MsgBox(Message, "MobileSupervisor");
            }
        }
        /// <summary>
        /// Clear tab counterpart of BindManifestData. The filter is always "L", the CLR answers on
        /// the rows now shown are stored first, and a CLR column is added for the grid.
        /// </summary>
        private void BindClearManifestData()
        {
            lblErrorMsg.Content = string.Empty;
            try
            {
                if (dgManifestClear.HasItems)
                {
                    this.GetClearManifestAnswers(this.dgManifestClear);
                }
                string strErrCode = string.Empty;
                int pTotal = 0;
                dtManifestClear = manifestPresenter.GetManifestDetails(ref strErrCode, startIndex + 1, this.PageSize, "ID", "ASC", ref pTotal, ManifestID, "L");
                dtManifestClear.Columns.Add("CLR");
                if (dtManifestClear != null && strErrCode == "N")
                {
                    manifestClearrecCount = pTotal;
                    FormatManifestDataTable();
                    dgManifestClear.ItemsSource = GetClearManifDataTable().DefaultView;
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);
                }
                else if (dtManifestClear.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                }
                else if (dtManifestClear.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                }
                else if (dtManifestClear.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    // No rows: the label explains, and the grid and the pager labels are cleared.
                    lblErrorMsg.Content = "No Data meets your search criteria.";
                    dgManifestClear.ItemsSource = null;
                    lblOn.Text = "";
                    lblTotalPg.Text = "";
                }
                else
                {
                    alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifestClear.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                }
            }
            catch (DataLayerCustomException ex)
            {
                if (ex.Errormessage.Contains("communication error"))
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                    alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException ex)
            {
                alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:BindClearManifestData" + " Errormessage: " + ex.Message;
                alrtPnlMain.MsgBox(Message, "MobileSupervisor");
            }
        }
       
        /// <summary>
        /// Loads every active bill for the manifest in one call, with option "D". The service total
        /// goes to TotalActiveBills. A total of 0 leaves the grid empty; otherwise
        /// GetAManifDataTable slices out the current page.
        /// </summary>
        private void BindActiveManifestData()
        {
            lblErrorMsg.Content = string.Empty;
            int pTotal = 0;
            try
            {
                string strErrCode = string.Empty;
                dtAManifest = manifestPresenter.getActiveBillsForManifest(ref strErrCode, ManifestID, "D", ref pTotal);
                if (dtAManifest != null && strErrCode == "N")
                {
                    TotalActiveBills.Text = pTotal.ToString();
                    dgAManifest.ItemsSource = pTotal == 0 ? null : GetAManifDataTable().DefaultView;
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);
                }
                else if (dtAManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                }
                else if (dtAManifest.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                }
                else if (dtAManifest.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    lblErrorMsg.Content = "No Data meets your search criteria.";
                    dgManifest.ItemsSource = null;
                    lblOn.Text = "";
                    lblTotalPg.Text = "";
                }
                else
                {
                    alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtAManifest.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                }
            }
            catch (DataLayerCustomException ex)
            {
                if (ex.Errormessage.Contains("communication error"))
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                    alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException ex)
            {
                alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:BindManifestData" + " Errormessage: " + ex.Message;
                alrtPnlMain.MsgBox(Message, "MobileSupervisor");
            }
        }
        /// <summary>
        /// Fetches up to 1000 bills with filter "*", starting at row 1, and binds all of them to
        /// dgManifest. Answers on the rows shown before are not collected first, and
        /// manifestrecCount keeps its previous value.
        /// </summary>
        private void BindManifestAllData()
        {
            lblErrorMsg.Content = string.Empty;
            try
            {
                string strErrCode = string.Empty;
                int pTotal = 0;
                dtManifest = manifestPresenter.GetManifestDetails(ref strErrCode, 1, 1000, "ID", "ASC", ref pTotal, ManifestID, "*");
                dtManifest.Columns.Add("NA");
                if (dtManifest != null && strErrCode == "N")
                {
                    FormatManifestDataTable();
                    dgManifest.ItemsSource = GetManifAllDataTable().DefaultView;
                }
                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                }
                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                }
                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    lblErrorMsg.Content = "No Data meets your search criteria.";
                    dgManifest.ItemsSource = null;
                    lblOn.Text = "";
                    lblTotalPg.Text = "";
                }
                else
                {
                    alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifest.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                }
            }
            catch (DataLayerCustomException ex)
            {
                if (ex.Errormessage.Contains("communication error"))
                {
                    alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                }
                else
                    alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (ServiceLayerCustomException ex)
            {
                alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
            }
            catch (Exception ex)
            {
                var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:BindManifestData" + " Errormessage: " + ex.Message;
                alrtPnlMain.MsgBox(Message, "MobileSupervisor");
            }
        }
        #endregion BindData

        #region GetAnswers

        /// <summary>
        /// Records the Clear tab's choices for each realized grid row: bill id from column 0 and
        /// CLR from column 11, matching the Clear table's column order. A bill already marked
        /// leave-on-board on the Manifest tab is stored again with False values. The replace rule
        /// below is the same one GetManifestAnswers uses.
        /// </summary>
        public void GetClearManifestAnswers(DataGrid dg)
        {
            foreach (DataGridRow row in GetDataGridRows(dg))
            {
                // All Clear grid rows are recorded with LOB, Lock and N/A "False"; only CLR is read
                // from the row.
                string LOBValue = "False";
                string LockValue = "False";
                string NAValue = "False";
                string billId = ((System.Data.DataRowView)(row.DataContext)).Row.ItemArray[0].ToString();
                string CLRValue = ((System.Data.DataRowView)(row.DataContext)).Row.ItemArray[11].ToString();

                // A new bill is appended. A bill whose stored values differ is removed and
                // appended again, and an identical one is left as is.
                if (IsBillIDExist(billId) == false)
                {
                    ManifestQueAns.Add(new QuestionAnswerManifest(billId, LOBValue, LockValue, NAValue, CLRValue));
                }
                else
                {
                    if (IsArrayObjectSame(billId, LOBValue, LockValue, NAValue, CLRValue) == false)
                    {
                        int index = GetIndexWithBillID(billId);
                        ManifestQueAns.RemoveAt(index);
                        ManifestQueAns.Add(new QuestionAnswerManifest(billId, LOBValue, LockValue, NAValue, CLRValue));
                    }
                }
            }
        }
        /// <summary>
        /// Records the Manifest tab's choices for each realized row from columns 11 to 13. A row
        /// with all three False is stored as N/A True, so an unanswered bill counts as N/A. CLR is
        /// always "False" here.
        /// </summary>
        public void GetManifestAnswers(DataGrid dg)
        {
            foreach (DataGridRow row in GetDataGridRows(dg))
            {
                string CLRValue = "False";
                string billId = ((System.Data.DataRowView)(row.DataContext)).Row.ItemArray[0].ToString();
                string LOBValue = ((System.Data.DataRowView)(row.DataContext)).Row.ItemArray[11].ToString();
                string LockValue = ((System.Data.DataRowView)(row.DataContext)).Row.ItemArray[12].ToString();
                string NAValue = ((System.Data.DataRowView)(row.DataContext)).Row.ItemArray[13].ToString();

                if (LOBValue == "False" && LockValue == "False" && NAValue == "False")
                {
                    LOBValue = "False";
                    LockValue = "False";
                    NAValue = "True";
                    CLRValue = "False";
                }
                if (IsBillIDExist(billId) == false)
                {
                    ManifestQueAns.Add(new QuestionAnswerManifest(billId, LOBValue, LockValue, NAValue, CLRValue));
                }
                else
                {
                    if (IsArrayObjectSame(billId, LOBValue, LockValue, NAValue, CLRValue) == false)
                    {
                        int index = GetIndexWithBillID(billId);
                        ManifestQueAns.RemoveAt(index);
                        ManifestQueAns.Add(new QuestionAnswerManifest(billId, LOBValue, LockValue, NAValue, CLRValue));
                    }
                }
            }
        }
        #endregion GetAnswers

        #region RestoreAnswers

        /// <summary>
        /// Copies stored CLR values back onto the dtManifestClear rows by bill id.
        /// </summary>
        public void RestoreClearManifestAnswers()
        {
            foreach (System.Data.DataRow row in dtManifestClear.Rows)
            {
                string billId = row["BILLID"].ToString();
                if (IsBillIDExist(billId) == true)
                {
                    int index = GetIndexWithBillID(billId);
                    QuestionAnswerManifest QAMRow = (QuestionAnswerManifest)ManifestQueAns[index];
                    row["CLR"] = QAMRow.CLR;
                }
            }
        }
        /// <summary>
        /// Copies the stored LOB, Lock and N/A strings onto matching dtManifest rows. Bills without
        /// an entry keep their formatted server values.
        /// </summary>
        public void RestoreManifestAnswers()
        {
            if (dtManifest != null)
            {
                foreach (System.Data.DataRow row in dtManifest.Rows)
                {
                    string billId = row["BILLID"].ToString();
                    if (IsBillIDExist(billId) == true)
                    {
                        int index = GetIndexWithBillID(billId);
                        QuestionAnswerManifest QAMRow = (QuestionAnswerManifest)ManifestQueAns[index];
                        row["ISLEAVEONBOARD"] = QAMRow.LOB;
                        row["ISLOCKED"] = QAMRow.Lock;
                        row["NA"] = QAMRow.NA;
                    }
                }
            }
        }
        #endregion RestoreAnswers

        #region XMLGenreation
       
        /// <summary>
        /// Serializes every ManifestQueAns entry inside a QuestionAnswerHeaderManifest into
        /// strManifestXML. The empty prefix and namespace pair drops the default xmlns attributes.
        /// The writer's own declaration is omitted, and a short version-only declaration is put in
        /// front instead.
        /// </summary>
        private void GetManifestXML()
        {
            QuestionAnswerHeaderManifest QAH = new QuestionAnswerHeaderManifest();
            QAH.Items = ManifestQueAns.ToArray();
            XmlSerializer serializer = new XmlSerializer(typeof(QuestionAnswerHeaderManifest));
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            XmlWriterSettings set = new XmlWriterSettings
            {
                Encoding = new System.Text.UnicodeEncoding(false, false),
                Indent = false,
                OmitXmlDeclaration = true
            };

            using (StringWriter textWriter = new StringWriter())
            {
                // The XmlWriter is disposed before textWriter is read, which flushes its output
                // into the StringWriter.
                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, set))
                {
                    serializer.Serialize(xmlWriter, QAH, ns);
                }
                // Concatenation calls the StringWriter's ToString, which returns the whole
                // serialized text.
                strManifestXML = "<?xml version='1.0' ?>" + textWriter;
            }
        }
        #endregion XMLGenreation

        #endregion Manifest XML Process

        #endregion Manifest Events
        #region Save Events
        /// <summary>
        /// Yields the DataGridRow containers that exist for the grid's items. With row
        /// virtualization, items scrolled out of view may have no container and are skipped, so
        /// callers see only realized rows. As an iterator, it runs only as the caller enumerates
        /// it.
        /// </summary>
        public IEnumerable<DataGridRow> GetDataGridRows(DataGrid grid)
        {
            var itemsSource = grid.ItemsSource;
            if (null == itemsSource)
            {
                yield break;
            }
            foreach (var item in itemsSource)
            {
                var row = grid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                if (null != row)
                {
                    yield return row;
                }
            }
        }

        /// <summary>
        /// Saves the bill choices after confirmation. It collects the shown rows of the selected
        /// tab, serializes every stored entry and sends them with action MS-CLS-UNL-TLR. On success
        /// the returned transaction id is kept for the close call and the survey radio is checked.
        /// </summary>
        private void btnSaveManifest_Click(object sender, RoutedEventArgs e)
        {
            lblErrorMsg.Content = string.Empty;
            if (alrtPnlMain.MsgBox("Press YES to Save all changes to Manifest Bills.", "MobileSupervisor", true, true))
            {
                try
                {
                    // Cleared as soon as the user confirms, whether or not the save then succeeds.
                    IsRbtbbill = false;
                    string strErrCode = string.Empty;
                    int TransationID = 0;
                    if(tcBill.SelectedIndex == 1)
                    {
                        GetManifestAnswers(this.dgManifest);
                    }
                    else if (tcBill.SelectedIndex == 2)
                    {
                        GetClearManifestAnswers(this.dgManifestClear);
                    }
                    // The XML carries entries from both tabs and from earlier pages, not just the
                    // rows on screen.
                    GetManifestXML();
                    DataTable dt = manifestPresenter.UpdateManifestDetailsFromXML(ref strErrCode, "MS-CLS-UNL-TLR", strManifestXML, ref TransationID, ManifestID);
                    if (strErrCode == "N")
                    {
                        ManifestTransationID = TransationID;
                        lblErrorMsg.Content = "Manifest data saved, Transation ID: " + TransationID;
                        // IsRbtbbill is already false, so the survey switch does not ask about
                        // unsaved edits.
                        rbtnSurvey.IsChecked = true;
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0004"), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0027")
                    {
                        // For FMA0027 the service's own HELPMESSAGE is shown rather than the
                        // catalogue text.
                        alrtPnlMain.MsgBox(dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0053")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0053"), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0052")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0052"), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9997"), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                    }
                    else
                    {
                        alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                    }
                    
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                    }
                    else
                        alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
                }
                catch (ServiceLayerCustomException ex)
                {
                    alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
                }
                catch (Exception ex)
                {
                    var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:btnSaveManifest_Click" + " Errormessage: " + ex.Message;
                    alrtPnlMain.MsgBox(Message, "MobileSupervisor");
                }
            }

            #endregion Save Events
        }

        #region Other Methods

        #region Manifest
        /// <summary>
        /// True when any stored entry has exactly this bill id, compared as ordinal strings.
        /// </summary>
        private bool IsBillIDExist(string BillID)
        {
            var result = from QAM in ManifestQueAns.Cast<QuestionAnswerManifest>()
                         where QAM.BillID == BillID
                         select QAM;
            return result.Any() && result.Count() > 0;
        }
        /// <summary>
        /// True when an entry matches the bill id and all four values, meaning nothing changed for
        /// that bill.
        /// </summary>
        private bool IsArrayObjectSame(string BillID, string LOBValue, string LockValue, string NAValue, string CLRValue)
        {
            var result = from QAM in ManifestQueAns.Cast<QuestionAnswerManifest>()
                         where QAM.BillID == BillID && QAM.LOB == LOBValue && QAM.Lock == LockValue && QAM.NA == NAValue && QAM.CLR == CLRValue
                         select QAM;
            return result.Any() && result.Count() > 0;
        }
        /// <summary>
        /// Position of the bill's entry, or -1 when there is none or more than one. The collectors
        /// keep one entry per bill, so the found case is the normal one.
        /// </summary>
        private int GetIndexWithBillID(string BillID)
        {
            var result = from QAM in ManifestQueAns.Cast<QuestionAnswerManifest>()
                         where QAM.BillID == BillID
                         select QAM;
            if (result.Any() && result.Count() == 1)
            {
                return ManifestQueAns.IndexOf(result.ElementAt(0));
            }
            return -1;
        }

        #endregion Manifest

        #region CommonMethods
        /// <summary>
        /// Normalises the grid source for the selected tab, whichever method called it. On tab 1,
        /// ISLEAVEONBOARD and ISLOCKED become true for "Y" or "True" and false otherwise, and NA is
        /// true only when both are false: "Y" and "N" give True, False, False. On tab 2, every CLR
        /// is reset to false.
        /// </summary>
        private void FormatManifestDataTable()
        {
            if (tcBill.SelectedIndex == 1)
            {
                foreach (DataRow row in dtManifest.Rows)
                {
                    row["ISLEAVEONBOARD"] = (row["ISLEAVEONBOARD"] != null && (row["ISLEAVEONBOARD"].ToString() == "Y" || row["ISLEAVEONBOARD"].ToString() == "True"));
                    row["ISLOCKED"] = (row["ISLOCKED"] != null && (row["ISLOCKED"].ToString() == "Y" || row["ISLOCKED"].ToString() == "True"));
                    row["NA"] = (row["ISLEAVEONBOARD"].ToString() == "False" && row["ISLOCKED"].ToString() == "False");
                }
            }
            if (tcBill.SelectedIndex == 2)
            {
                foreach (DataRow row in dtManifestClear.Rows)
                {
                    row["CLR"] = false;
                }
            }
        }
        /// <summary>
        /// Searches for the manifest at this location and fills the freight header. An empty
        /// searchType skips everything. The location number loses its subpart as in
        /// BindLocationData. Totals follow the load filter; for " " they are loaded minus pending,
        /// so 10 loaded bills with 4 pending show 6. It also sets ManifestID, DefinitionAction,
        /// OwnerFacility and RemoteManifestStatus from the first row.
        /// </summary>
        private void DisplayManifestHeader(string SearchCode, string searchType)
        {
            lblErrorMsg.Content = string.Empty;
            if (!string.IsNullOrEmpty(searchType))
            {
                try
                {
                    string strErrCode = string.Empty;
                    int locationSubpartIndexof = SearchCode.Trim().IndexOf(".");
                    string locationNumber = locationSubpartIndexof == -1 ? SearchCode : SearchCode.Trim().Remove(locationSubpartIndexof, 2);
                    DataTable dtManifest = manifestPresenter.searchManifest(ref strErrCode,locationNumber, searchType);
                    if (dtManifest != null && strErrCode == "N")
                    {
                        txtDoor.Text = locationNumber;
                        txtTlrID.Text = dtManifest.Rows[0]["UNIT"] != null ? dtManifest.Rows[0]["UNIT"].ToString().Trim() : string.Empty;
                        txtManifestID.Text = dtManifest.Rows[0]["MANIFESTNUMBER"] != null ? MaskNos(dtManifest.Rows[0]["MANIFESTNUMBER"].ToString().Trim()) : string.Empty;
                        if (strLoadFilter == "L")
                        {
                            txtBills.Text = dtManifest.Rows[0]["TOTALBILLSPENDING"] != null ? dtManifest.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty;
                            txtUnits.Text = dtManifest.Rows[0]["TOTALHUSPENDING"] != null ? dtManifest.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty;
                            // N0 formats with group separators and no decimals in the current
                            // culture; 12345 shows as 12,345 in en-US.
                            txtWt.Text = dtManifest.Rows[0]["TOTALWEIGHTPENDING"] != null ? string.Format("{0:N0}", dtManifest.Rows[0]["TOTALWEIGHTPENDING"]) : string.Empty;
                        }
                        else if (strLoadFilter == "*")
                        {
                            txtBills.Text = dtManifest.Rows[0]["TOTALBILLSLOADED"] != null ? dtManifest.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty;
                            txtUnits.Text = dtManifest.Rows[0]["TOTALHUSLOADED"] != null ? dtManifest.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty;
                            txtWt.Text = dtManifest.Rows[0]["TOTALWEIGHTLOADED"] != null ? string.Format("{0:N0}", dtManifest.Rows[0]["TOTALWEIGHTLOADED"]) : string.Empty;
                        }
                        else if (strLoadFilter == " ")
                        {
                            txtBills.Text = (Convert.ToInt32(dtManifest.Rows[0]["TOTALBILLSLOADED"] != null ? dtManifest.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty) - Convert.ToInt32(dtManifest.Rows[0]["TOTALBILLSPENDING"] != null ? dtManifest.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty)).ToString();
                            txtUnits.Text = (Convert.ToInt32(dtManifest.Rows[0]["TOTALHUSLOADED"] != null ? dtManifest.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty) - Convert.ToInt32(dtManifest.Rows[0]["TOTALHUSPENDING"] != null ? dtManifest.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty)).ToString();
                            txtWt.Text = (Convert.ToInt32(dtManifest.Rows[0]["TOTALWEIGHTLOADED"] != null ? dtManifest.Rows[0]["TOTALWEIGHTLOADED"].ToString().Trim() : string.Empty) - Convert.ToInt32(dtManifest.Rows[0]["TOTALWEIGHTPENDING"] != null ? dtManifest.Rows[0]["TOTALWEIGHTPENDING"].ToString().Trim() : string.Empty)).ToString();
                        }
                        string cubicPct = dtManifest.Rows[0]["TRAILERCUBETHISLEG"] != null ? dtManifest.Rows[0]["TRAILERCUBETHISLEG"].ToString().Trim() : string.Empty;
                        txtCubicPct.Text = cubicPct + "%";
                        txtLocalWght.Text = dtManifest.Rows[0]["LOCALWEIGHT"] != null ? string.Format("{0:N0}", dtManifest.Rows[0]["LOCALWEIGHT"]) : string.Empty;
                         // Later manifest and close calls use this id.
                         ManifestID = dtManifest.Rows[0]["ID"] != null ? Convert.ToInt32(dtManifest.Rows[0]["ID"].ToString().Trim()) : 0;
                        DefinitionAction = dtManifest.Rows[0]["DEFINITIONACTION"] != null ? dtManifest.Rows[0]["DEFINITIONACTION"].ToString().Trim() : string.Empty;

                        OwnerFacility = dtManifest.Rows[0]["OWNERFACILITYID"] != null ? dtManifest.Rows[0]["OWNERFACILITYID"].ToString().Trim() : string.Empty;

                        RemoteManifestStatus = dtManifest.Rows[0]["RemoteManifestStatus"] != null ? dtManifest.Rows[0]["RemoteManifestStatus"].ToString().Trim() : string.Empty;

                        Htxt.Text = dtManifest.Rows[0]["FLAGCLASSCODE1"] != null ? dtManifest.Rows[0]["FLAGCLASSCODE1"].ToString().Trim() : string.Empty;
                        HtxtCount.Text = dtManifest.Rows[0]["FLAGCLASSCOUNT1"] != null ? dtManifest.Rows[0]["FLAGCLASSCOUNT1"].ToString().Trim() : "0";
                        Ctxt.Text = dtManifest.Rows[0]["FLAGCLASSCODE2"] != null ? dtManifest.Rows[0]["FLAGCLASSCODE2"].ToString().Trim() : string.Empty;
                        CtxtCount.Text = dtManifest.Rows[0]["FLAGCLASSCOUNT2"] != null ? dtManifest.Rows[0]["FLAGCLASSCOUNT2"].ToString().Trim() : "0";
                        Gtxt.Text = dtManifest.Rows[0]["FLAGCLASSCODE3"] != null ? dtManifest.Rows[0]["FLAGCLASSCODE3"].ToString().Trim() : string.Empty;
                        GtxtCount.Text = dtManifest.Rows[0]["FLAGCLASSCOUNT3"] != null ? dtManifest.Rows[0]["FLAGCLASSCOUNT3"].ToString().Trim() : "0";
                        Ntxt.Text = dtManifest.Rows[0]["FLAGCLASSCODE4"] != null ? dtManifest.Rows[0]["FLAGCLASSCODE4"].ToString().Trim() : string.Empty;
                        NtxtCount.Text = dtManifest.Rows[0]["FLAGCLASSCOUNT4"] != null ? dtManifest.Rows[0]["FLAGCLASSCOUNT4"].ToString().Trim() : "0";
                        Otxt.Text = dtManifest.Rows[0]["FLAGCLASSCODE5"] != null ? dtManifest.Rows[0]["FLAGCLASSCODE5"].ToString().Trim() : string.Empty;
                        OtxtCount.Text = dtManifest.Rows[0]["FLAGCLASSCOUNT5"] != null ? dtManifest.Rows[0]["FLAGCLASSCOUNT5"].ToString().Trim() : "0";
                        ManifestStatustxt.Text = dtManifest.Rows[0]["HISTLOCATIONACTIVITYSHORTDES"] != null ? dtManifest.Rows[0]["HISTLOCATIONACTIVITYSHORTDES"].ToString().Trim() : string.Empty;

                        // The lower totals are worked out in two steps. The "Pending" fields hold
                        // loaded minus pending, and the plain totals take loaded minus that. With
                        // 10 loaded and 4 pending, TotalBillsPending shows 6 and TotalBills shows
                        // 4.
                        TotalBillsLoaded.Text = dtManifest.Rows[0]["TOTALBILLSLOADED"] != null ? dtManifest.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty;
                        TotalPiecesLoaded.Text = dtManifest.Rows[0]["TOTALHUSLOADED"] != null ? dtManifest.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty;
                        TotalWeightLoaded.Text = dtManifest.Rows[0]["TOTALWEIGHTLOADED"] != null ? dtManifest.Rows[0]["TOTALWEIGHTLOADED"].ToString() : string.Empty;
                        TotalBillsPending.Text = (Convert.ToInt32(dtManifest.Rows[0]["TOTALBILLSLOADED"] ?? string.Empty) - Convert.ToInt32(dtManifest.Rows[0]["TOTALBILLSPENDING"] ?? string.Empty)).ToString();
                        TotalPiecesPending.Text = (Convert.ToInt32(dtManifest.Rows[0]["TOTALHUSLOADED"] ?? string.Empty) - Convert.ToInt32(dtManifest.Rows[0]["TOTALHUSPENDING"] ?? string.Empty)).ToString();
                        TotalWeightPending.Text = (Convert.ToInt32(dtManifest.Rows[0]["TOTALWEIGHTLOADED"] ?? string.Empty) - Convert.ToInt32(dtManifest.Rows[0]["TOTALWEIGHTPENDING"] ?? string.Empty)).ToString();
                        TotalBills.Text = (Convert.ToInt32(TotalBillsLoaded.Text) - Convert.ToInt32(TotalBillsPending.Text)).ToString();
                        TotalPieces.Text = (Convert.ToInt32(TotalPiecesLoaded.Text) - Convert.ToInt32(TotalPiecesPending.Text)).ToString();
                        string TotalWeightval = (Convert.ToInt32(TotalWeightLoaded.Text) - Convert.ToInt32(TotalWeightPending.Text)).ToString();
                        TotalWeight.Text = string.Format("{0:N0}", Convert.ToInt32(TotalWeightval));
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9997"), "MobileSupervisor");
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        // FMA0004 and FMA0007 only set the label; the header keeps its previous
                        // values.
                        lblErrorMsg.Content = "No Data meets your search criteria.";
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        lblErrorMsg.Content = "No Data meets your search criteria.";
                    }
                    else
                    {
                        alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifest.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                    }
                    else
                        alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
                }
                catch (ServiceLayerCustomException ex)
                {
                    alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
                }
                catch (Exception ex)
                {
                    var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:DisplayManifestHeader" + " Errormessage: " + ex.Message;
                    alrtPnlMain.MsgBox(Message, "MobileSupervisor");
                }
            }
        }
        /// <summary>
        /// Puts a hyphen after the third character of values at least 8 characters long that have
        /// no hyphen, so 12345678 becomes 123-45678. Shorter, empty or already hyphenated values
        /// are returned unchanged.
        /// </summary>
        private string MaskNos(string unMask)
        {
            if ((!string.IsNullOrEmpty(unMask)) && (unMask.Length >= 8) && (!unMask.Contains('-')))
            {
                return unMask.Substring(0, 3) + "-" + unMask.Substring(3);
            }
            else
                return unMask;
        }

        /// <summary>
        /// Fetches one page of city bill errors, newest id first, when a manifest is known. On
        /// success the table is returned. Error codes show a message and the error table is
        /// returned. With no manifest, or when the call throws, the result is null.
        /// </summary>
        public DataTable BindCityManifestBillErrors()
        {
            DataTable dtManifestBillErrors = null;
            if (ManifestID > 0)
            {
                lblErrorMsg.Content = string.Empty;
                try
                {
                    string strErrCode = string.Empty;
                    int pTotal = 0;
                    dtManifestBillErrors = manifestPresenter.GetCityManifestBillErrors(ref strErrCode, startIndex + 1, this.PageSize, "ID", "DESC", ref pTotal, ManifestID);
                    if (dtManifestBillErrors != null && strErrCode == "N")
                    {
                        return dtManifestBillErrors;
                    }
                    else if (dtManifestBillErrors.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                    }
                    else if (dtManifestBillErrors.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                    }
                    else if (dtManifestBillErrors.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                    }
                    else
                    {
                        alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifestBillErrors.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                    }
                    else
                        alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
                }
                catch (ServiceLayerCustomException ex)
                {
                    alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
                }
                catch (Exception ex)
                {
                    var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:BindCityManifestBillErrors" + " Errormessage: " + ex.Message;
                    alrtPnlMain.MsgBox(Message, "MobileSupervisor");
                }
            }
            return dtManifestBillErrors;
        }

        // Code Manifest Code
        private void Code_Manifest_btn_Click(object sender, RoutedEventArgs e)
        {
            // After confirmation, codes the manifest's bills for the user's facility and reports
            // the total and coded counts returned through the out parameters.
            lblErrorMsg.Content = string.Empty;
            int totalBillCount = 0;
            int totalCodedBillCount = 0;
            if (alrtPnlMain.MsgBox("Are you sure you want to Code the Manifest?", "MobileSupervisor", true, true))
            {
                try
                {
                    string strErrCode = string.Empty;
                    DataTable dt = manifestPresenter.CodeManifestBills(out strErrCode, Convert.ToInt32(objLoginType.FacilityID), ManifestID, out totalBillCount, out totalCodedBillCount);
                    if (strErrCode == "N")
                    {
                        alrtPnlMain.MsgBox("TotalBillCount: " + totalBillCount + Environment.NewLine + "TotalCodedBillCount: " + totalCodedBillCount, "CodeManifestBills");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9997"), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        lblErrorMsg.Content = "No Data meets your search criteria.";
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        lblErrorMsg.Content = "No Data meets your search criteria.";
                    }
                    else
                    {
                        alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                    }
                    else
                        alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
                }
                catch (ServiceLayerCustomException ex)
                {
                    alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
                }
                catch (Exception ex)
                {
                    var Message = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:btn_code_manifest_Click" + " Errormessage: " + ex.Message;
                    alrtPnlMain.MsgBox(Message, "MobileSupervisor");
                }
            }
        }

        private void rbtnSeal_Checked(object sender, RoutedEventArgs e)
        {

        }
        #endregion CommonMethods

        /// <summary>
        /// View Manifest: highlights button1, sets filter "*" and reloads the grid from the first
        /// page along with the header. tcBill_SelectionChanged reads txtHeader's text to restore
        /// this filter.
        /// </summary>
        private void View_Manifest_btn_Click(object sender, RoutedEventArgs e)
        {
            txtBillsheader.Text = "Manifest Bills";
            txtUnitsheader.Text = "Manifest Units";
            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;
            txtHeader.Text = "Select Bills to Leave on Board or Lock - View Manifest";
            strLoadFilter = "*";
            ResetpageIndex();
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _doororBay);
        }

        /// <summary>
        /// View Unloaded: the same steps with button2 and filter " ".
        /// </summary>
        private void View_Unloaded_btn_Click(object sender, RoutedEventArgs e)
        {
            txtBillsheader.Text = "Unloaded Bills";
            txtUnitsheader.Text = "Unloaded Units";
            button2.Focus();
            button2.Foreground = Brushes.Yellow;
            button1.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;
            txtHeader.Text = "Select Bills to Leave on Board or Lock - View Unloaded";
            strLoadFilter = " ";
            ResetpageIndex();
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _doororBay);
        }

        /// <summary>
        /// OnBoard: the same steps with button3 and filter "L".
        /// </summary>
        private void View_Pending_btn_Click(object sender, RoutedEventArgs e)
        {
            txtBillsheader.Text = "OnBoard Bills";
            txtUnitsheader.Text = "OnBoard Units";
            button3.Focus();
            button1.Foreground = Brushes.LightGray;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.Yellow;

            txtHeader.Text = "Select Bills to Leave on Board or Lock - View OnBoard";
            strLoadFilter = "L";
            ResetpageIndex();
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _doororBay);
        }

        /// <summary>
        /// Shows the destination picker modally in a new borderless, fixed-size window, 650 by 500,
        /// centred on screen. The mouse-up handler is attached before ShowDialog, which blocks
        /// until the window closes.
        /// </summary>
        private void View_LOB_btn_Click(object sender, RoutedEventArgs e)
        {
            NavigationWindow navWindow = new NavigationWindow();
            this.frmLeaveOnBoardDestination = new frmLeaveOnBoardDestination(this.ManifestID);
            navWindow.NavigationService.Navigate(this.frmLeaveOnBoardDestination);
            this.frmLeaveOnBoardDestination.dgvDestinationMouseup += frmLeaveOnBoardDestination_dgvDestinationMouseup;
            navWindow.WindowState = System.Windows.WindowState.Normal;
            navWindow.WindowStyle = System.Windows.WindowStyle.None;
            navWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            navWindow.ResizeMode = System.Windows.ResizeMode.NoResize;
            navWindow.AllowsTransparency = false;
            navWindow.BorderBrush = Brushes.Black;
            navWindow.BorderThickness = new Thickness(3);
            navWindow.Background = new SolidColorBrush(Colors.Beige);
            navWindow.Height = 500;
            navWindow.Width = 650;
            navWindow.ShowDialog();
        }
        
        /// <summary>
        /// Marks every bill of the picked destination as leave-on-board and saves at once. Column 0
        /// of the picked row gives the destination. All bills are loaded into dgManifest so the
        /// marking sees every row, not just one page, and the stored entries are then serialized
        /// and sent. On success the transaction id is kept, the paged grid is bound again and the
        /// picker is closed.
        /// </summary>
        private void frmLeaveOnBoardDestination_dgvDestinationMouseup(object sender, EventArgs e)
        {
            string strErrCode = string.Empty;
           
            if (alrtPnlMain.MsgBox("Are you sure you want to Leave on Board  for the destination selected?", "MobileSupervisor", true, true))
            {
                try
                {
                    var item = (sender as DataGrid).SelectedItem as DataRowView;
                   
                    strDestination = item.Row.ItemArray[0].ToString().Trim();
                   

                    int TransationID = 0;
                        BindManifestAllData();
                        GetManifestAnswersForLOB(this.dgManifest);

                    GetManifestXML();
                    DataTable dt = manifestPresenter.UpdateManifestDetailsFromXML(ref strErrCode, "MS-CLS-UNL-TLR", strManifestXML, ref TransationID, ManifestID);
                    if (strErrCode == "N")
                    {
                        ManifestTransationID = TransationID;
                        // Rebinding brings the grid back to the paged view, and the new
                        // leave-on-board entries are reapplied to its rows.
                        BindManifestData();
                        this.frmLeaveOnBoardDestination.Close();
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0003"), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0004"), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0027")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0027"), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0053")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0053"), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0052")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA0052"), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9997"), "MobileSupervisor");
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("FMA9999"), "MobileSupervisor");
                    }
                    else
                    {
                        alrtPnlMain.MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"], "MobileSupervisor");
                    }

                }
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                    {
                        alrtPnlMain.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR"), "DataLayerCustomException");
                    }
                    else
                        alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
                }
                catch (ServiceLayerCustomException ex)
                {
                    alrtPnlMain.MsgBox(ex.Errormessage, "MobileSupervisor");
                }
                catch (Exception ex)
                {
                    strErrCode = "ViewName: MobileSupervisor.View" + " ClassType:" + GetType().Name + " MethodName:frmLeaveOnBoardDestination_dgvDestinationMouseup" + " Errormessage: " + ex.Message;
                    alrtPnlMain.MsgBox(strErrCode, "MobileSupervisor");
                }
            } 
        }
        /// <summary>
        /// Reads dg.Items, the whole bound list, rather than only realized rows. Bills whose
        /// DESTINATIONDSPNAME (column 2) equals strDestination get LOB True and the rest False.
        /// Other bills keep their stored entries.
        /// </summary>
        public void GetManifestAnswersForLOB(DataGrid dg)
        {
            foreach (DataRowView dataRowView in dg.Items)
            {
                string billId = dataRowView.Row.ItemArray[0].ToString().Trim();
                string DesName = dataRowView.Row.ItemArray[2].ToString().Trim();

                if (strDestination == DesName)
                {
                    string LOBValue = "True";
                    string LockValue = "False";
                    string NAValue = "False";
                    string CLRValue = "False";

                    if (IsBillIDExist(billId) == false)
                    {
                        ManifestQueAns.Add(new QuestionAnswerManifest(billId, LOBValue, LockValue, NAValue, CLRValue));
                    }
                    else
                    {
                        if (IsArrayObjectSame(billId, LOBValue, LockValue, NAValue, CLRValue) == false)
                        {
                            int index = GetIndexWithBillID(billId);
                            ManifestQueAns.RemoveAt(index);
                            ManifestQueAns.Add(new QuestionAnswerManifest(billId, LOBValue, LockValue, NAValue, CLRValue));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the current view. The highlighted filter button picks the filter and reloads the
        /// Manifest grid and header, whatever tab is selected. After that, tabs 0 and 3 also reload
        /// the header and the active bills, and tab 2 reloads the Clear grid.
        /// </summary>
        private void Refresh_btn1_Click(object sender, RoutedEventArgs e)
        {
            if (button1.Foreground == Brushes.Yellow)
            {
                strLoadFilter = "*";
                ResetpageIndex();
                BindManifestData();
                DisplayManifestHeader(_LocationNumber, _doororBay);
            }
            else if (button2.Foreground == Brushes.Yellow)
            {
                strLoadFilter = " ";
                ResetpageIndex();
                BindManifestData();
                DisplayManifestHeader(_LocationNumber, _doororBay);
            }
            else if (button3.Foreground == Brushes.Yellow)
            {
                strLoadFilter = "L";
                ResetpageIndex();
                BindManifestData();
                DisplayManifestHeader(_LocationNumber, _doororBay);
            }

            if (tcBill.SelectedIndex == 3)
            {
                ResetpageIndex();
                DisplayManifestHeader(_LocationNumber, _doororBay);
                BindActiveManifestData();
            }
            if (tcBill.SelectedIndex == 0)
            {
                DisplayManifestHeader(_LocationNumber, _doororBay);
                ResetpageIndex();
                BindActiveManifestData();
            }
            if (tcBill.SelectedIndex == 2)
            {
                ResetpageIndex();
                BindClearManifestData();
            }
        }

        /// <summary>
        /// Loads data for the newly selected bill tab. SelectionChanged bubbles up from child
        /// selectors such as the grids, so events not raised by tcBill itself are ignored. Tab 1
        /// restores the filter from txtHeader and shows the filter buttons, tab 2 loads Clear, tab
        /// 0 hides paging, and tab 3 loads the active bills.
        /// </summary>
        private void tcBill_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != sender)
            {
                return;
            }
            // Paging shows on every tab except 0, even before a manifest is known.
            if (tcBill.SelectedIndex != 0)
            {
                brdPaging.Visibility = Visibility.Visible;
            }
            // Nothing loads while ManifestID is 0, so a failed header search leaves every tab
            // empty.
            if (ManifestID != 0)
            {
                if (tcBill.SelectedIndex == 1)
                {
                    if (txtHeader.Text == "Select Bills to Leave on Board or Lock - View Manifest")
                    {
                        strLoadFilter = "*";
                    }
                    else if (txtHeader.Text == "Select Bills to Leave on Board or Lock - View Unloaded")
                    {
                        strLoadFilter = " ";
                    }
                    else
                    {
                        strLoadFilter = "L";
                    }
                    
                    ResetpageIndex();
                    BindManifestData();
                    btnSaveManifest.Visibility = Visibility.Visible;
                    button1.Visibility = Visibility.Visible;
                    button2.Visibility = Visibility.Visible;
                    button3.Visibility = Visibility.Visible;
                }

                if (tcBill.SelectedIndex == 2)
                {
                    ResetpageIndex();
                    BindClearManifestData();
                    btnSaveManifest.Visibility = Visibility.Visible;
                    button1.Visibility = Visibility.Hidden;
                    button2.Visibility = Visibility.Hidden;
                    button3.Visibility = Visibility.Hidden;
                }
                if (tcBill.SelectedIndex == 0)
                {
                    button1.Visibility = Visibility.Hidden;
                    button2.Visibility = Visibility.Hidden;
                    button3.Visibility = Visibility.Hidden;
                    brdPaging.Visibility = Visibility.Hidden;
                }
            
                if (tcBill.SelectedIndex == 3)
                {
                    button1.Visibility = Visibility.Hidden;
                    button2.Visibility = Visibility.Hidden;
                    button3.Visibility = Visibility.Hidden;
                    ResetpageIndex();
                    BindActiveManifestData();
                    // The Save button is hidden on the Active tab, and the Manifest and Clear
                    // tabs show it again.
                    btnSaveManifest.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Manifest link: highlights button1, switches to tab 1 and loads with filter "*".
        /// txtHeader is set before the tab switch, so tcBill_SelectionChanged, raised when the tab
        /// changes, works out the same filter. The header search uses only the first three
        /// characters of the location number.
        /// </summary>
        private void Hyperlink_Loaded(object sender, RoutedEventArgs e)
        {
            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;
            txtHeader.Text = "Select Bills to Leave on Board or Lock - View Manifest";
            tcBill.SelectedIndex = 1;
            strLoadFilter = "*";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber.Substring(0, 3), _doororBay);
        }

        /// <summary>
        /// Unloaded link: the same steps with button2 and filter " ".
        /// </summary>
        private void Hyperlink_Pending(object sender, RoutedEventArgs e)
        {
            button2.Focus();
            button2.Foreground = Brushes.Yellow;
            button1.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;
            txtHeader.Text = "Select Bills to Leave on Board or Lock - View Unloaded";
            tcBill.SelectedIndex = 1;
            strLoadFilter = " ";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber.Substring(0, 3), _doororBay);
        }

        /// <summary>
        /// OnBoard link: the same steps with button3 and filter "L".
        /// </summary>
        private void Hyperlink_Active(object sender, RoutedEventArgs e)
        {
            button3.Focus();
            button1.Foreground = Brushes.LightGray;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.Yellow;
            txtHeader.Text = "Select Bills to Leave on Board or Lock - View OnBoard";
            tcBill.SelectedIndex = 1;
            strLoadFilter = "L";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber.Substring(0, 3), _doororBay);
        }

        /// <summary>
        /// Selecting tab 3 lets tcBill_SelectionChanged load the active bills.
        /// </summary>
        private void Hyperlink_ActiveBills(object sender, RoutedEventArgs e)
        {
            tcBill.SelectedIndex = 3;
        }
        
        /// <summary>
        /// Opens the freight bill page for the number shown on the touched button, in its displayed
        /// hyphenated form. An empty caption does nothing.
        /// </summary>
        private void Pro_btn_TouchDown(object sender, TouchEventArgs e)
        {
            string billnumber = ((System.Windows.Controls.Button)sender).Content.ToString().Trim();
            if (billnumber != string.Empty)
            {
                frmFreightBill frbill = new frmFreightBill(billnumber);
                this.NavigationService.Navigate(frbill);
            }
        }

        /// <summary>
        /// Mouse-click counterpart of the touch handler, with the same empty-caption rule.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string billnumber = ((System.Windows.Controls.Button)sender).Content.ToString().Trim();
            if (billnumber != string.Empty)
            {
                frmFreightBill frbill = new frmFreightBill(billnumber);
                this.NavigationService.Navigate(frbill);
            }
        }
        private void hedearOpenUnloadPnl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion Other Methods

        /// <summary>
        /// Any LOB, Lock or N/A click marks the grids as having unsaved edits until the next
        /// confirmed save.
        /// </summary>
        private void rbLOB_Click(object sender, RoutedEventArgs e)
        {
            IsRbtbbill = true;
        }
        private void rbLock_Click(object sender, RoutedEventArgs e)
        {
            IsRbtbbill = true;
        }
        private void rbNA_Click(object sender, RoutedEventArgs e)
        {
            IsRbtbbill = true;
        }

    }
}
