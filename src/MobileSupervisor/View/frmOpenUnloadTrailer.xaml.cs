#region Reference

using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.ExceptionHelper;
using System.Collections.Generic;
using System.Data;
using MobileSupervisor.View.Utility;
using System.Windows.Controls;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using MobileSupervisor.View.Controls;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using System.Windows.Navigation;
using System.Collections;
using System.Windows.Documents;
#endregion 

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for OpenUnloadTrailer.xaml
    /// </summary>
    public partial class frmOpenUnloadtrailer : Page, ISurveyview, IManifestView, ILocationview
    {

        #region Declaration

        #region Local Variable
        /// <summary>
        /// The three presenters are created in the constructor with this page as their view.
        /// Manifest reads and saves go through manifestPresenter; survey questions, control
        /// definitions and the final trailer change go through surveryPresenter; the location
        /// summary goes through locationPresenter.
        /// </summary>
        private ManifestPresenter manifestPresenter { get; set; }
        private SurveyPresenter surveryPresenter { get; set; }
        private LocationPresenter locationPresenter { get; set; }
        frmLeaveOnBoardDestination frmLeaveOnBoardDestination;
        LoginType _logintype;
        /// <summary>
        /// The getter creates an empty LoginType when none is set, so reading objLoginType always
        /// yields an object. The constructor overwrites it with the value stored in
        /// Application.Current.Properties under "objLoginType".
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
            set { _logintype = value; }
        }
        /// <summary>
        /// PageIndex is the 1-based number of the grid page on screen and startIndex the 0-based
        /// offset of its first row. BindManifestData sends startIndex + 1 to the service, so page 2
        /// with a page size of 6 asks for rows starting at 7.
        /// </summary>
        private int PageIndex { get; set; }
        /// <summary>
        /// TotalRecords is copied from manifestrecCount in GetManifDataTable, or set to the full
        /// row count in GetManifAllDataTable; the Next paging step and the last-page row count both
        /// depend on it.
        /// </summary>
        private int TotalRecords { get; set; }
        private int startIndex { get; set; }
        /// <summary>
        /// These location values are copied once from the HoldActive argument. _LocationNumber and
        /// _DoororBay go to DisplayManifestHeader on every refresh; _locationid and
        /// _LocationUpdatedTimestamp go to ChangeTrailerActivity when the trailer is opened.
        /// </summary>
        int _facilityid = 0;
        string _DoororBay = string.Empty;
        string _LocationNumber = string.Empty;
        string _LocationUpdatedTimestamp = string.Empty;
        Int64 _locationid = 0;
        /// <summary>
        /// Destination picked in the leave-on-board dialog; GetManifestAnswersForLOB compares it
        /// with each grid row's destination column.
        /// </summary>
        private string strDestination { get; set; }
        /// <summary>
        /// Holds the rows of the most recent manifest call: one page in BindManifestData, or up to
        /// 1000 rows in BindManifestAllData. It is reshaped into a new table before binding rather
        /// than bound directly.
        /// </summary>
        private DataTable dtManifest { get; set; }
        /// <summary>
        /// One QuestionAnswerManifest per bill id holding the leave-on-board, lock and NA flags as
        /// strings. The list outlives grid reloads, so choices on earlier pages survive paging and
        /// are restored by RestoreManifestAnswers, and the whole list is serialized by
        /// GetManifestXML on each save.
        /// </summary>
        ArrayList ManifestQueAns = new ArrayList();
        /// <summary>
        /// Total record count returned by the last successful GetManifestDetails call in
        /// BindManifestData.
        /// </summary>
        private int manifestrecCount { get; set; }
        /// <summary>
        /// ManifestID starts at 0 and is set by DisplayManifestHeader from the header's ID column;
        /// tcBill_SelectionChanged loads the grid only when it is non-zero. ManifestTransationID is
        /// set by a successful manifest save and passed to ChangeTrailerActivity, so it stays 0 if
        /// the trailer is opened without saving.
        /// </summary>
        private int ManifestID { get; set; }
        private int ManifestTransationID { get; set; }
        /// <summary>
        /// Filled by DisplayManifestHeader and read by the constructor's check that hides button5
        /// for a STRIP manifest owned by the login facility in one of four remote statuses.
        /// </summary>
        private string DefinitionAction { get; set; }
        private string OwnerFacility { get; set; }
        private string RemoteManifestStatus { get; set; }
        #endregion

        #region Local Variable For Survey

        /// <summary>
        /// Page index for the Bills list in btnNext_Click and btnPreview_Click, and for the
        /// combined question list in LoadQuestions_back.
        /// </summary>
        int currentPageIndex = 0;
        /// <summary>
        /// Category codes that split _SurveyQuestions in rbtnSurvey_Checked: CKITM questions go to
        /// the check pages and RDITM questions to the rate pages.
        /// </summary>
        public const string catagory_Check = "CKITM";
        public const string catagory_Rate = "RDITM";
        /// <summary>
        /// Set once the last rate page passes validation; CaluculatePercentage then shows 100 %
        /// instead of computing a stage value.
        /// </summary>
        bool isLastPage = false;
        /// <summary>
        /// Each wizard page shows at most this many questions; the loaders skip maxShowRecord times
        /// the page index, so page 2 shows questions 6, 7 and 8 counting from 0.
        /// </summary>
        const int maxShowRecord = 3;
        /// <summary>
        /// Answer-choice definitions per question type and category; a question is shown only when
        /// an entry with the same ControlType and CategoryType exists.
        /// </summary>
        List<SurveyActionControls> _SurveyActionControls;
        List<SurveyActionQuestions> _SurveyQuestions;
        public DataTable dtQuestions { get; set; }
        public DataTable dtSurveyControls { get; set; }
        /// <summary>
        /// 0-based page numbers within _checkQuestions and _rateQuestions; the wizard Back and Next
        /// handlers move them and the two loaders read them.
        /// </summary>
        int checkPageIndex = 0;
        int ratePageIndex = 0;
        const int maxChkListItem = 4;
        private string strIsFlip { get; set; }
        /// <summary>
        /// Copied from the HoldActive argument. The value "N" removes the check and rate steps in
        /// rbtnSurvey_Checked and makes Next jump straight to the Open page.
        /// </summary>
        string surveyRequiredAtFacility { get; set; }
        /// <summary>
        /// Rebuilt by GetManifestXML immediately before each UpdateManifestDetailsFromXML call.
        /// </summary>
        string strManifestXML { get; set; }
        /// <summary>
        /// Answered questions keyed by QuestionId, one dictionary per panel. GetAnswers adds,
        /// replaces or removes entries, btnOpen_Click serializes both, and LoadValuesOpenTab shows
        /// their counts.
        /// </summary>
        Dictionary<Int64, SurveyActionQuestions> FinalCheckAnswerList = new Dictionary<Int64, SurveyActionQuestions>();
        Dictionary<Int64, SurveyActionQuestions> FinalRateAnswerList = new Dictionary<Int64, SurveyActionQuestions>();
        /// <summary>
        /// Bill grid page size; the same value is sent to the service as the row count and used in
        /// all paging arithmetic.
        /// </summary>
        private int PageSize = 6;
        /// <summary>
        /// Filled by AddRecordToBillGrid; only its count is read, by btnNext_Click.
        /// </summary>
        List<Bill> Bills = new List<Bill>();
        List<SurveyActionQuestions> _checkQuestions = new List<SurveyActionQuestions>();
        List<SurveyActionQuestions> _rateQuestions = new List<SurveyActionQuestions>();
        /// <summary>
        /// GetCheckedSelectedItem appends tempFinalSurveyCheckItems onto FinalSurveyCheckItems.
        /// </summary>
        List<SurveyCheckItem> tempFinalSurveyCheckItems = new List<SurveyCheckItem>();
        List<SurveyCheckItem> FinalSurveyCheckItems = new List<SurveyCheckItem>();
        #endregion
        /// <summary>
        /// Selects the bill view: "L" for on board, "*" for the whole manifest and a single space
        /// for unloaded, matching the three view buttons. It is sent to GetManifestDetails and
        /// decides which count columns the header and grid show.
        /// </summary>
        private string strLoadFilter { get; set; }
        /// <summary>
        /// The header's LOCATIONDISPLAY value after MaskNos; btnOpen_Click refuses to open unless
        /// it contains "-TLR".
        /// </summary>
        private string strLocationDisplay { get; set; }
        /// <summary>
        /// Kept so BindLocationData can run again whenever the user switches to the location view.
        /// </summary>
        private HoldActive _objholdActive { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// This is the constructor for this class object
        /// </summary>
        public frmOpenUnloadtrailer(HoldActive objholdActive)
        {
            // InitializeComponent has to run first because every following line touches named XAML
            // elements.
            InitializeComponent();
            rdbtnFright.IsChecked = true;
            this.surveyRequiredAtFacility = objholdActive.surveyRequiredAtFacility;
            // The footer button leaves for Role.xaml and the header button goes back in the
            // journal.
            footerUnload.ButtonMouseup += new FooterMenu.MouseUpdelegate(footerUnload_ButtonMouseup);
            hedearOpenUnloadPnl.OnButtonClick += new WindowHeaderPanel.ClickOnButton(hedearOpenUnloadPnl_OnButtonClick);
            surveryPresenter = new SurveyPresenter(this);
            manifestPresenter = new ManifestPresenter(this);
            locationPresenter = new LocationPresenter(this);
            // If the key is absent the cast yields null, and the objLoginType getter then
            // substitutes an empty LoginType.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            // Paging starts on page 1 at row offset 0 with no known total.
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            // The on-board view (button3, filter "L") is the starting view: it is painted yellow
            // and the other two grey. Refresh_btn1_Click later reads these colours to find the
            // active view.
            button3.Focus();
            button1.Foreground = Brushes.LightGray;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.Yellow;
            strLoadFilter = "L";
            _objholdActive = objholdActive;
            _facilityid = objholdActive.Facilityid;
            _DoororBay = objholdActive.DoororBay;
            _locationid = objholdActive.locationid;
            _LocationNumber = objholdActive.LocationNumber;
            _LocationUpdatedTimestamp = objholdActive.LocationUpdatedTimestamp;

            // Both ids start at 0; DisplayManifestHeader on the next line sets ManifestID when the
            // service finds a manifest for the door.
            this.ManifestID = 0;
            this.ManifestTransationID = 0;
            // Must run before the STRIP check below because it fills DefinitionAction,
            // OwnerFacility and RemoteManifestStatus; if the header call fails those stay null and
            // the check does nothing.
            DisplayManifestHeader(_LocationNumber, _DoororBay);
            // For a STRIP manifest owned by the login facility, button5 is hidden when the remote
            // status is TBU, OTR, PUD or CLO.
            if (this.DefinitionAction == "STRIP")
            {
                if (this.OwnerFacility == objLoginType.FacilityID.ToString())
                {
                    if (this.RemoteManifestStatus == "TBU" || this.RemoteManifestStatus == "OTR" || this.RemoteManifestStatus == "PUD" || this.RemoteManifestStatus == "CLO")
                    {
                        button5.Visibility = Visibility.Hidden;
                    }
                }
            }
            // The paging bar and the three view buttons start hidden; tcBill_SelectionChanged
            // shows them when the bill tab is selected and a manifest is present.
            this.brdPaging.Visibility = System.Windows.Visibility.Hidden;
            
            button1.Visibility = System.Windows.Visibility.Hidden;
            button2.Visibility = System.Windows.Visibility.Hidden;
            button3.Visibility = System.Windows.Visibility.Hidden;
        }

        #endregion

        #region  Events

        /// <summary>
        /// Goes back one page in the navigation journal when there is one, otherwise does nothing.
        /// </summary>
        private void hedearOpenUnloadPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        /// <summary>
        /// Leaves this page for Role.xaml by relative URI, without returning through the journal.
        /// </summary>
        private void footerUnload_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
            NavigationService.Navigate(new Uri("Role.xaml", UriKind.Relative));
        }

        #endregion

        #region Methods For Surgey

        /// <summary>
        /// Only delegates to AddRecordToBillGrid, so each call adds ten more bills to Bills.
        /// </summary>
        private void BindBillGrid()
        {
            AddRecordToBillGrid();
        }
        private void AddRecordToBillGrid()
        {
            // Adds ten bills with fixed destination, door, flag, unit and weight values and random
            // pro numbers. GetRandom(3) yields four characters and GetRandom(7) eight, so a pro
            // number looks like 0123-05551234.
            for (int i = 0; i < 10; i++)
            {
                Bill bill = new Bill();
                bill.ProNumber = GetRandom(3) + "-" + GetRandom(7);
                bill.Destination = "010-CHA";
                bill.Door = "010";
                bill.Flags = "Inspection";
                bill.Units = "3";
                bill.Weight = "3100";
                bill.LOB = "";
                bill.Lock = "";
                Bills.Add(bill);
            }
        }

        /// <summary>
        /// Returns "0" followed by length random digits. The upper bound of Random.Next is
        /// exclusive, so each digit is 0 to 8, and a call with length 3 returns four characters.
        /// </summary>
        private static string GetRandom(int length)
        {
            Random r = new Random();
            int minimumvalue = 0;
            int maximumvalue = 9;
            string str = "0";
            for (int i = 0; i < length; i++)
            {
                str += r.Next(minimumvalue, maximumvalue);
            }
            return str;
        }
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Bills.Count / 8 is integer division before the conversion, so with 10 bills the
            // limit is 1 and the index stops at 1. Only the index changes here; nothing is
            // redrawn.
            if (currentPageIndex == System.Convert.ToInt32(System.Math.Ceiling(System.Convert.ToDouble(Bills.Count / 8))))
            {
                return;
            }
            currentPageIndex++;
        }

        /// <summary>
        /// Steps currentPageIndex back by one, stopping at 0.
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            if (currentPageIndex == 0)
            {
                return;
            }
            currentPageIndex--;
        }

        #region Manifest Load

        #region Get Data From Service SP_GET_REASONANDDAMAGECODES
        /// <summary>
        /// Fetches survey questions for activity MS-OPN-UNL-TLR, asking for page 1 with up to 100
        /// rows. Returns the table on success; on a reported error it shows the message for
        /// FMA0003, FMA9997 or FMA9999 (FMA0007 shows nothing) and returns null.
        /// </summary>
        private DataTable GetQuestionsDataTable()
        {
            DataTable dt = null;
            string errorStatus = "";
            int totalRecords = 0;
            try
            {
                // errorStatus and totalRecords come back through ref; on this page an errorStatus
                // of "N" always means the call succeeded.
                dt = surveryPresenter.getSurveyActionQuestions(ref errorStatus, 1, 100, ref totalRecords, "Y", "MS-OPN-UNL-TLR", "*", "R");

                // On failure the service table carries the error code in the CODE column of its
                // first row.
                if (dt == null || errorStatus != "N")
                {
                    if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                    }

                    // Every failure path returns null, so GetQuestions keeps its previous list.
                    dt = null;
                }
            }
            catch (DataLayerCustomException dtex)
            {
                // Data-layer errors go through the DataLayerCustomException helper, which replaces
                // communication failures with the network error text.
                DataLayerCustomException(dtex);
            }
            catch (ServiceLayerCustomException svex)
            {
                MsgBox(svex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are shown with the class and method name; dt keeps
                // whatever was assigned before the throw.
                errorStatus = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetQuestionsDataTable Errormessage: " + ex.Message;
                MsgBox(errorStatus, "MobileSupervisor", false, false);
            }
            return dt;
        }
        #endregion

        #region Format DataTable With Entity
        /// <summary>
        /// Turns the question table into SurveyActionQuestions objects. When the table is null, the
        /// list from an earlier call is returned unchanged, which is null before the first
        /// successful load.
        /// </summary>
        public List<SurveyActionQuestions> GetQuestions()
        {
            string errormsz = string.Empty;
            try
            {
                dtQuestions = GetQuestionsDataTable();
                if (dtQuestions != null)
                {
                    _SurveyQuestions = (from row in dtQuestions.AsEnumerable()
                                        select new SurveyActionQuestions()
                                        {
                                            // Field<Int64> needs SURVEYQUESTIONID to be a non-null
                                            // 64-bit value, otherwise the cast throws and the
                                            // catch below shows the error; the string fields read
                                            // DBNull as null.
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
                errormsz = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetQuestions Errormessage: " + ex.Message;
                MsgBox(errormsz, "MobileSupervisor", false, false);
            }
            // Returns the field itself, so the caller and _SurveyQuestions share one list.
            return _SurveyQuestions;
        }
        #endregion

        #region  Get Data LocDatEngine Table

        #region Get Data From Service SP_GET_SURVEYACTIONCONTROL
        /// <summary>
        /// Same pattern as GetQuestionsDataTable for the answer-control definitions of
        /// MS-OPN-UNL-TLR, except that FMA0007 also shows its message here.
        /// </summary>
        private DataTable GetSurveyActionControlsDataTable()
        {
            DataTable dt = null;
            int totalRecords = 0;
            string errorStatus = string.Empty;
            try
            {
                dt = surveryPresenter.getSurveyActionControls(ref errorStatus, ref totalRecords, "MS-OPN-UNL-TLR", "*");

                if (dt == null || errorStatus != "N")
                {
                    if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), "MobileSupervisor", false, false);
                    }
                    dt = null;
                }
            }
            catch (DataLayerCustomException dtex)
            {
                DataLayerCustomException(dtex);
            }
            catch (ServiceLayerCustomException svex)
            {
                MsgBox(svex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                errorStatus = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetSurveyActionControlsDataTable Errormessage: " + ex.Message;
                MsgBox(errorStatus, "MobileSupervisor", false, false);
            }
            return dt;
        }
        #endregion

        #region Format DataTable With Entity
        /// <summary>
        /// Builds _SurveyActionControls from the control table; nothing is assigned when the table
        /// is null, so an earlier list stays in place.
        /// </summary>
        private void GetSurveyActionControls()
        {
            string msz = string.Empty;
            try
            {
                dtSurveyControls = GetSurveyActionControlsDataTable();
                if (dtSurveyControls != null)
                {
                    _SurveyActionControls = (from row in dtSurveyControls.AsEnumerable()
                                             select new SurveyActionControls()
                                             {
                                                 // ControlValues joins the five answer columns with
                                                 // commas. Field<string> gives null for DBNull and
                                                 // string concatenation treats null as empty, so a
                                                 // row with only Yes and No becomes "Yes,No,,,".
                                                 ControlType = row.Field<string>("SURVEYQUESTIONTYPECODE"),
                                                 ControlValues = row.Field<string>("ANSWERTEXT1") + "," + row.Field<string>("ANSWERTEXT2")
                                                                 + "," + row.Field<string>("ANSWERTEXT3") + "," + row.Field<string>("ANSWERTEXT4")
                                                                 + "," + row.Field<string>("ANSWERTEXT5")

                                             ,
                                                 CategoryType = row.Field<string>("SURVEYCATEGORYCODE")
                                             }).ToList();
                }
            }
            catch (Exception ex)
            {
                msz = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetSurveyActionControls Errormessage: " + ex.Message;
                MsgBox(msz, "MobileSupervisor", false, false);
            }
        }
        #endregion

        #endregion 

        #region Load Tabs
        /// <summary>
        /// Collects answered questions from the controls currently in both panels. btnWzNext_Click
        /// calls it first, so the answers on the page being left are recorded before the panel is
        /// rebuilt for the next page.
        /// </summary>
        public void GetAnswers()
        {
            // Toggles and rate lists are read from both panels, by their runtime type name.
            foreach (var item in stkpnlCheck.Children)
            {
                if (item.GetType().Name == "UCToogleButton")
                {
                    SurveyActionQuestions question = (item as UCToogleButton).Tag as SurveyActionQuestions;
                    if (!string.IsNullOrEmpty(question.AnswerValue))
                    {
                        // Remove comes before Add because Dictionary.Add throws on an existing
                        // key, while Remove on a missing key just returns false; together they act
                        // as an upsert.
                        FinalCheckAnswerList.Remove(question.QuestionId);
                        FinalCheckAnswerList.Add(question.QuestionId, question);
                    }
                    else if (FinalCheckAnswerList.ContainsKey(question.QuestionId))
                    {
                        // An answer cleared since the last visit drops the question, so the count
                        // on the Open page falls.
                        FinalCheckAnswerList.Remove(question.QuestionId);
                    }
                }
                else if (item.GetType().Name == "RateList")
                {
                    SurveyActionQuestions question = (item as RateList).Tag as SurveyActionQuestions;
                    // Rate lists in this panel use a shorter form of the same upsert: remove
                    // first, then add back only if answered.
                    FinalCheckAnswerList.Remove(question.QuestionId);
                    if (!string.IsNullOrEmpty(question.AnswerValue))
                        FinalCheckAnswerList.Add(question.QuestionId, question);
                }
            }
            // The rate panel is scanned the same way into FinalRateAnswerList.
            foreach (var item in stkpnlRate.Children)
            {
                if (item.GetType().Name == "RateList")
                {
                    SurveyActionQuestions question = (item as RateList).Tag as SurveyActionQuestions;
                    if (!string.IsNullOrEmpty(question.AnswerValue))
                    {
                        FinalRateAnswerList.Remove(question.QuestionId);
                        FinalRateAnswerList.Add(question.QuestionId, question);
                    }
                    else if (FinalRateAnswerList.ContainsKey(question.QuestionId))
                    {
                        FinalRateAnswerList.Remove(question.QuestionId);
                    }
                }
                else if (item.GetType().Name == "UCToogleButton")
                {
                    SurveyActionQuestions question = (item as UCToogleButton).Tag as SurveyActionQuestions;
                    FinalRateAnswerList.Remove(question.QuestionId);
                    if (!string.IsNullOrEmpty(question.AnswerValue))
                        FinalRateAnswerList.Add(question.QuestionId, question);
                }
            }
        }

        /// <summary>
        /// Rebuilds the check panel for checkPageIndex and makes the survey page visible even when
        /// there is nothing to show. Each control is tagged with its question object, so answers
        /// chosen through OptionChanged land on the objects in _checkQuestions and reappear when
        /// the page is rebuilt.
        /// </summary>
        private void LoadCheckItemQuestions()
        {
            stkPnlSurveyPage.Visibility = Visibility.Visible;
            stkpnlCheck.Children.Clear();
            if (_checkQuestions == null || _checkQuestions.Count == 0) { return; }
            if (_SurveyActionControls == null || _SurveyActionControls.Count == 0) { return; }
            // Skip and Take pick the current page: with 7 check questions, page 2 skips 6 and
            // takes the single remaining question.
            List<SurveyActionQuestions> ttoggle = _checkQuestions.Skip(maxShowRecord * checkPageIndex).Take(maxShowRecord).ToList();
            foreach (var question in ttoggle)
            {
                // A question with no matching control definition, or with a type other than BOLYN,
                // RB05 or RB03, is left off the page.
                var ttControl = _SurveyActionControls.FirstOrDefault(p => p.ControlType == question.ControlType && p.CategoryType == question.CategoryType);
                if (ttControl != null)
                {
                    switch (question.ControlType)
                    {
                        case "BOLYN":
                            {
                                // CheckState null starts the toggle with no choice; a stored
                                // AnswerValue is reapplied below through SetSelectedRadioButton.
                                UCToogleButton thisToggleButton = new UCToogleButton()
                                {
                                    QuestionText = question.Question,
                                    CheckState = null,
                                    ToogleValues = ttControl.ResultValues,
                                    Tag = question
                                };
                                // Reset is handed to the control; an option change writes the
                                // chosen text into the question's AnswerValue.
                                thisToggleButton.ResetButtonClick += new UCToogleButton.ButtonClickEventHandler(thisToggleButton_ResetButtonClick);
                                thisToggleButton.OptionChanged += new UCToogleButton.OptionChangedEventHandler(thisToggleButton_OptionChanged);
                                if (string.IsNullOrEmpty(question.AnswerValue))
                                {
                                    thisToggleButton.CheckState = null;
                                }
                                else
                                {
                                    thisToggleButton.SetSelectedRadioButton(question.AnswerValue);
                                }
                                stkpnlCheck.Children.Add(thisToggleButton);
                                break;
                            }
                        // RB05 and RB03 build the same RateList; the choices come from the
                        // matching control definition.
                        case "RB05":
                            RateList thisRateControl = new RateList()
                            {
                                RadioButtonValues = ttControl.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            thisRateControl.OptionChanged += new RateList.OptionChangedEventHandler(thisRateControl_OptionChanged);
                            thisRateControl.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlCheck.Children.Add(thisRateControl);
                            break;
                        case "RB03":
                            RateList thisRateControl1 = new RateList()
                            {
                                RadioButtonValues = ttControl.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            thisRateControl1.OptionChanged += new RateList.OptionChangedEventHandler(thisRateControl_OptionChanged);
                            thisRateControl1.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlCheck.Children.Add(thisRateControl1);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Same as LoadCheckItemQuestions for _rateQuestions into stkpnlRate using ratePageIndex,
        /// but it leaves page visibility to its callers.
        /// </summary>
        private void LoadRateItemQuestions()
        {
            stkpnlRate.Children.Clear();
            if (_rateQuestions == null || _rateQuestions.Count == 0) { return; }
            if (_SurveyActionControls == null || _SurveyActionControls.Count == 0) { return; }
            // After Back from rate page 0 the index is -1; Skip with a negative count skips
            // nothing, so the first three questions are built.
            List<SurveyActionQuestions> ttoggle = _rateQuestions.Skip(maxShowRecord * ratePageIndex).Take(maxShowRecord).ToList();
            foreach (var question in ttoggle)
            {
                var ttControl = _SurveyActionControls.FirstOrDefault(p => p.ControlType == question.ControlType && p.CategoryType == question.CategoryType);
                if (ttControl != null)
                {
                    // The switch trims ControlType, so a code with trailing spaces still picks a
                    // control here, while the lookup above compares the untrimmed code.
                    switch (question.ControlType.Trim())
                    {
                        case "BOLYN":
                            {
                                UCToogleButton thisToggleButton = new UCToogleButton()
                                {
                                    QuestionText = question.Question,
                                    CheckState = null,
                                    ToogleValues = ttControl.ResultValues,
                                    Tag = question
                                };
                                thisToggleButton.ResetButtonClick += new UCToogleButton.ButtonClickEventHandler(thisToggleButton_ResetButtonClick);
                                thisToggleButton.OptionChanged += new UCToogleButton.OptionChangedEventHandler(thisToggleButton_OptionChanged);
                                if (string.IsNullOrEmpty(question.AnswerValue))
                                {
                                    thisToggleButton.CheckState = null;
                                }
                                else
                                {
                                    thisToggleButton.SetSelectedRadioButton(question.AnswerValue);
                                }
                                stkpnlRate.Children.Add(thisToggleButton);
                                break;
                            }
                        case "RB05":
                            RateList thisRateControl = new RateList()
                            {
                                RadioButtonValues = ttControl.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            thisRateControl.OptionChanged += new RateList.OptionChangedEventHandler(thisRateControl_OptionChanged);
                            thisRateControl.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlRate.Children.Add(thisRateControl);
                            break;
                        case "RB03":
                            RateList thisRateControl1 = new RateList()
                            {
                                RadioButtonValues = ttControl.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            thisRateControl1.OptionChanged += new RateList.OptionChangedEventHandler(thisRateControl_OptionChanged);
                            thisRateControl1.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlRate.Children.Add(thisRateControl1);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Pages through all questions of both categories using currentPageIndex and builds them
        /// into the check panel exactly like LoadCheckItemQuestions.
        /// </summary>
        private void LoadQuestions_back()
        {
            stkpnlCheck.Children.Clear();
            if (_SurveyQuestions == null || _SurveyQuestions.Count == 0) { return; }
            if (_SurveyActionControls == null || _SurveyActionControls.Count == 0) { return; }
            List<SurveyActionQuestions> ttoggle = _SurveyQuestions.Skip(maxShowRecord * currentPageIndex).Take(maxShowRecord).ToList();
            foreach (var question in ttoggle)
            {
                var ttControl = _SurveyActionControls.FirstOrDefault(p => p.ControlType == question.ControlType && p.CategoryType == question.CategoryType);
                if (ttControl != null)
                {
                    switch (question.ControlType)
                    {
                        case "BOLYN":
                            {
                                UCToogleButton thisToggleButton = new UCToogleButton()
                                {
                                    QuestionText = question.Question,
                                    CheckState = null,
                                    ToogleValues = ttControl.ResultValues,
                                    Tag = question
                                };
                                thisToggleButton.ResetButtonClick += new UCToogleButton.ButtonClickEventHandler(thisToggleButton_ResetButtonClick);
                                thisToggleButton.OptionChanged += new UCToogleButton.OptionChangedEventHandler(thisToggleButton_OptionChanged);
                                if (string.IsNullOrEmpty(question.AnswerValue))
                                {
                                    thisToggleButton.CheckState = null;
                                }
                                else
                                {
                                    thisToggleButton.SetSelectedRadioButton(question.AnswerValue);
                                }
                                stkpnlCheck.Children.Add(thisToggleButton);
                                break;
                            }
                        case "RB05":
                            RateList thisRateControl = new RateList()
                            {
                                RadioButtonValues = ttControl.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            thisRateControl.OptionChanged += new RateList.OptionChangedEventHandler(thisRateControl_OptionChanged);
                            thisRateControl.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlCheck.Children.Add(thisRateControl);
                            break;
                        case "RB03":
                            RateList thisRateControl1 = new RateList()
                            {
                                RadioButtonValues = ttControl.ResultValues,
                                QuestionText = question.Question,
                                Tag = question
                            };
                            thisRateControl1.OptionChanged += new RateList.OptionChangedEventHandler(thisRateControl_OptionChanged);
                            thisRateControl1.SetSelectedRadioButton(question.AnswerValue);
                            stkpnlCheck.Children.Add(thisRateControl1);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the Open page summary only while that page is visible: the counts of both answer
        /// dictionaries and the seal number text.
        /// </summary>
        private void LoadValuesOpenTab()
        {
            if (stkpnlOpenPage.Visibility == Visibility.Visible)
            {
                this.tblChkItems.Text = FinalCheckAnswerList.Count.ToString();
                this.tblRateItems.Text = FinalRateAnswerList.Count.ToString();
                this.tblSealNUmber.Text = txtVarifyNumber.Text;
            }
        }
        #endregion

        #region
        /// <summary>
        /// Progress stages: check pages cover 0 to 25, the seal page is 25, rate pages 50 to 75 and
        /// the last page 100. With integer arithmetic, 7 check questions on page 2 give 6 * 25 / 7
        /// = 21, and 10 rate questions on page 1 give 3 * 25 / 10 + 50 = 57.
        /// </summary>
        private void CaluculatePercentage()
        {
            if (!isLastPage)
            {
                int percent = 0;
                if (stkPnlSurveyPage.Visibility == Visibility.Visible)
                {
                    // The check stage adds nothing until at least one check answer has been
                    // collected.
                    if (FinalCheckAnswerList.Count > 0) { percent += (checkPageIndex * maxShowRecord) * 25 / _checkQuestions.Count; }
                }
                else if (stkpnlSealPage.Visibility == Visibility.Visible)
                {
                    percent += 25;
                }
                else if (stkPnlRatePage.Visibility == Visibility.Visible)
                {
                    percent += (_rateQuestions.Count > 0 ? (ratePageIndex * maxShowRecord) * 25 / _rateQuestions.Count : 0) + 50;
                }
                this.tblPercentage.Text = percent + " % ";
                // At 0 the bar keeps its previous width; otherwise it gets that share of the
                // container's rendered width, so ActualWidth is 0 until the container has been
                // laid out.
                if (percent > 0)
                {
                    this.brdStatus.Width = (brdStatusConatainer.ActualWidth * percent) / 100;
                }
            }
            else
            {
                // Once the last page is reached the bar is filled regardless of which page is
                // visible.
                int percent = 100;
                this.tblPercentage.Text = percent + " % ";
                this.brdStatus.Width = brdStatusConatainer.ActualWidth;
            }

        }
        #endregion

        /// <summary>
        /// Syncs the four step radio buttons to whichever wizard page is visible, testing survey,
        /// seal, rate and open in that order.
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
                // Showing the seal page through here always resets the seal choice, overwriting
                // any seal number typed earlier.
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

        #region Controls Events
        /// <summary>
        /// Stores the chosen radio button's content text as the tagged question's AnswerValue and
        /// clears the red warning line; GetAnswers later reads that value.
        /// </summary>
        private void thisToggleButton_OptionChanged(UCToogleButton sender, RadioButton radioButton, bool? checkedState)
        {
            (sender.Tag as SurveyActionQuestions).AnswerValue = radioButton.Content.ToString();
            tblCheck.Text = "";
            tblCheck.Foreground = Brushes.Black;
        }
        /// <summary>
        /// Reset is handled entirely by the control.
        /// </summary>
        private void thisToggleButton_ResetButtonClick(UCToogleButton thisControl, object sender)
        {
            thisControl.ResetValue();
        }
        /// <summary>
        /// Same as the toggle handler, but the warning line is left as it is.
        /// </summary>
        private void thisRateControl_OptionChanged(RateList sender, RadioButton radioButton, bool? checkedState)
        {
            (sender.Tag as SurveyActionQuestions).AnswerValue = radioButton.Content.ToString();
        }

        #endregion
        #region Button Events 
        /// <summary>
        /// Moves the wizard one step back through Open, rate pages, Seal and check pages, and makes
        /// Next visible again in every case.
        /// </summary>
        private void btnWzBack_Click(object sender, RoutedEventArgs e)
        {
            btnWzNext.Visibility = Visibility.Visible;
            if (stkpnlOpenPage.Visibility == Visibility.Visible)
            {
                // With no survey required the only earlier step is Seal, which is reset to None
                // and re-enabled.
                if (this.surveyRequiredAtFacility == "N")
                {
                    stkpnlOpenPage.Visibility = Visibility.Collapsed;
                    rbtnSeal.Visibility = Visibility.Visible;
                    stkpnlSealPage.Visibility = Visibility.Visible;
                    rbtnSeal.IsChecked = true;
                    rbtnSeal.IsEnabled = true;
                    btnWzNext.Content = "Next";
                    CheckDefaultSeal();
                }
                else
                {
                    stkpnlOpenPage.Visibility = Visibility.Collapsed;
                    // Back from Open lands on the last rate page. C# integer division truncates
                    // toward zero, so with no rate questions (0 - 1) / 3 gives 0.
                    ratePageIndex = Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_rateQuestions.Count - 1) / maxShowRecord)));
                    stkPnlRatePage.Visibility = Visibility.Visible;
                    LoadRateItemQuestions();
                    CheckedRadioButton();
                }
            }
            else if (stkPnlRatePage.Visibility == Visibility.Visible)
            {
                // From the first rate page Back shows the seal page; the decrement below still
                // runs, leaving ratePageIndex at -1 until Next on the seal page sets it to 0
                // again.
                if (ratePageIndex == 0)
                {
                    stkpnlSealPage.Visibility = Visibility.Visible;
                    stkPnlRatePage.Visibility = Visibility.Collapsed;
                }
                ratePageIndex--;
                LoadRateItemQuestions();
                CheckedRadioButton();
            }
            else if (stkpnlSealPage.Visibility == Visibility.Visible)
            {
                // With no survey required, Back from Seal does nothing.
                if (surveyRequiredAtFacility == "N")
                {
                }
                else if (checkPageIndex == 0 && Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_checkQuestions.Count - 1) / maxShowRecord))) == 0)
                {
                    // Single check page: the survey page is shown again at page 0.
                    stkpnlSealPage.Visibility = Visibility.Collapsed;
                    stkPnlSurveyPage.Visibility = Visibility.Visible;
                    LoadCheckItemQuestions();
                    CheckedRadioButton();
                }
                else
                {
                    stkpnlSealPage.Visibility = Visibility.Collapsed;
                    stkPnlSurveyPage.Visibility = Visibility.Visible;
                    // Otherwise Back from Seal lands on the last check page; 7 check questions
                    // give page 2.
                    checkPageIndex = Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_checkQuestions.Count - 1) / maxShowRecord)));
                    LoadCheckItemQuestions();
                    CheckedRadioButton();
                }
            }
            else
            {
                // On the check pages Back stops at page 0 and otherwise steps back one page.
                if (checkPageIndex == 0)
                {
                    return;
                }
                checkPageIndex--;
                LoadCheckItemQuestions();

            }
        }
        /// <summary>
        /// Moves the wizard forward after harvesting answers with GetAnswers. Inside the check or
        /// rate section it advances the page index; on a section's last page it validates required
        /// questions and then shows the next step, in the order Check, Seal, Rate, Open.
        /// </summary>
        private void btnWzNext_Click(object sender, RoutedEventArgs e)
        {
            bool ischecked = false;
            this.GetAnswers();
            btnWzNext.Content = "Next";
            // With no survey required, Next from any page jumps to Open, and the Open branch below
            // then hides Next and fills the summary.
            if (this.surveyRequiredAtFacility == "N")
            {
                stkpnlCheck.Visibility = Visibility.Collapsed;
                stkpnlSealPage.Visibility = Visibility.Collapsed;
                rbtnOpen.IsChecked = true;
                tblCheck.Text = "";
                tblCheck.Foreground = Brushes.Black;
                stkpnlOpenPage.Visibility = Visibility.Visible;

            }
            // Open has no further step, so Next is hidden and the summary refreshed.
            if (stkpnlOpenPage.Visibility == Visibility.Visible)
            {
                btnWzNext.Content = "";
                btnWzNext.Visibility = Visibility.Hidden;
                LoadValuesOpenTab();
            }
            else if (stkPnlRatePage.Visibility == Visibility.Visible)
            {
                // The last rate page is reached when the index equals (Count - 1) / maxShowRecord in
                // integer division. For example, 7 questions give pages 0, 1 and 2.
                if (ratePageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_rateQuestions.Count - 1) / maxShowRecord))))
                {
                    foreach (var item in stkpnlRate.Children)
                    {
                        // Only RateList children of stkpnlRate are checked; a BOLYN toggle is
                        // skipped. A required question left unanswered turns its text red and
                        // blocks moving on. Every unanswered one on the page is marked, not only
                        // the first.
                        if (!(item is RateList))
                            continue;
                        if (string.IsNullOrEmpty(((item as RateList).Tag as SurveyActionQuestions).AnswerValue) && ((item as RateList).Tag as SurveyActionQuestions).IsRequired == "Y")
                        {
                            tblCheck.Text = "Please provide a response to highlighted (red) Question(s)";
                            tblCheck.Foreground = Brushes.Red;
                            (item as RateList).txtDisName.Foreground = Brushes.Red;
                            ischecked = true;
                        }
                    }
                    // Any unanswered required question stops the step here with the page
                    // unchanged.
                    if (ischecked) { return; }
                    stkpnlOpenPage.Visibility = Visibility.Visible;
                    stkPnlRatePage.Visibility = Visibility.Collapsed;
                    LoadValuesOpenTab();
                    btnWzNext.Content = "";
                    btnWzNext.Visibility = Visibility.Hidden;
                    // isLastPage makes CaluculatePercentage report 100.
                    isLastPage = true;
                    CheckedRadioButton();
                    CaluculatePercentage();
                    ischecked = false;
                }
                else
                {
                    // Not yet the last rate page: load the next three questions and update
                    // progress; no validation runs.
                    ratePageIndex++;
                    LoadRateItemQuestions();
                    CaluculatePercentage();
                }
            }
            else if (stkpnlSealPage.Visibility == Visibility.Visible)
            {
                // Seal to Rate always starts at rate page 0.
                stkpnlSealPage.Visibility = Visibility.Collapsed;
                ratePageIndex = 0;
                LoadRateItemQuestions();
                stkPnlRatePage.Visibility = Visibility.Visible;
                CheckedRadioButton();
                CaluculatePercentage();
            }
            else
            {
                // Check section with a single page: page 0 is also the last, so validation runs
                // before moving to Seal; 3 check questions give (3 - 1) / 3 = 0.
                if (checkPageIndex == 0 && Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_checkQuestions.Count - 1) / maxShowRecord))) == 0)
                {
                    foreach (var item in stkpnlCheck.Children)
                    {
                        // The same required-answer rule applies to toggles. Only UCToogleButton
                        // children of stkpnlCheck are checked; an RB03/RB05 rate list is skipped.
                        if (!(item is UCToogleButton))
                            continue;
                        if (string.IsNullOrEmpty(((item as UCToogleButton).Tag as SurveyActionQuestions).AnswerValue) && ((item as UCToogleButton).Tag as SurveyActionQuestions).IsRequired == "Y")
                        {
                            tblCheck.Text = "Please provide a response to highlighted (red) Question(s)";
                            tblCheck.Foreground = Brushes.Red;
                            (item as UCToogleButton).txtDisplaytext.Foreground = Brushes.Red;
                            ischecked = true;
                        }
                    }
                    if (ischecked) { return; }
                    tblCheck.Text = "";
                    tblCheck.Foreground = Brushes.Black;
                    stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                    stkpnlSealPage.Visibility = Visibility.Visible;
                    CheckedRadioButton();
                    CaluculatePercentage();
                    ischecked = false;
                }
                else if (checkPageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_checkQuestions.Count - 1) / maxShowRecord))))
                {
                    // Last of several check pages, for example page 2 of 7 questions: the same
                    // validation runs before moving to Seal.
                    foreach (var item in stkpnlCheck.Children)
                    {
                        if (!(item is UCToogleButton))
                            continue;
                        if (string.IsNullOrEmpty(((item as UCToogleButton).Tag as SurveyActionQuestions).AnswerValue) && ((item as UCToogleButton).Tag as SurveyActionQuestions).IsRequired == "Y")
                        {
                            tblCheck.Text = "Please provide a response to highlighted (red) Question(s)";
                            tblCheck.Foreground = Brushes.Red;
                            (item as UCToogleButton).txtDisplaytext.Foreground = Brushes.Red;
                            ischecked = true;
                        }
                    }
                    if (ischecked) { return; }
                    tblCheck.Text = "";
                    tblCheck.Foreground = Brushes.Black;
                    stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                    stkpnlSealPage.Visibility = Visibility.Visible;
                    CheckedRadioButton();
                    CaluculatePercentage();
                    ischecked = false;
                }
                else
                {
                    // An earlier check page simply advances; its required questions are not
                    // checked here.
                    checkPageIndex++;
                    LoadCheckItemQuestions();
                    CaluculatePercentage();
                }
            }
        }

        /// <summary>
        /// Opens the trailer for unloading after a YES confirmation. The location must be a
        /// trailer, judged by "-TLR" in the header's location display. Survey answers become XML
        /// through Utility.CreateXMLFile and are sent with the seal number, seal reason code,
        /// manifest id, location timestamp and the transaction id from a manifest save; on success
        /// the app navigates to frmFrame.xaml.
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            DataTable dt = null;
            string errorStatus = string.Empty;
            int locactionActivityslogtransactionID = 0;
            string strErrorMsg = string.Empty;

            // A null location display, as when the header lookup failed, is handled like a
            // non-trailer location.
            if (strLocationDisplay == null || !strLocationDisplay.ToUpper().Contains("-TLR"))
            {
                MsgBox("Return Trailer To Yard And Bring Back For Reopen", "MobileSupervisor", false, false);
                return;
            }
            // MsgBox with both flags shows YES and NO and returns true only for YES.
            if (MsgBox("Press YES to Open trailer " + txtTlrID.Text.ToString() + " for Unload." + Environment.NewLine + "Warning:There is no Reversal Option so you will have to close the trailer once it has been opened.",
                "MobileSupervisor", true, true))
            {
                try
                {
                    // WaitCursor covers only the XML building and the service call; it is disposed
                    // before any message box appears.
                    using (new WaitCursor())
                    {
                        Utility.Utility objUtility = new Utility.Utility();
                        string strXML = objUtility.CreateXMLFile(FinalCheckAnswerList, FinalRateAnswerList);
                        // When no seal reason was chosen, seal number NONE and reason OSC-NONE are
                        // sent.
                        if (txtsealreascode.Text == string.Empty)
                        {
                            txtVarifyNumber.Text = "NONE";
                            txtsealreascode.Text = "OSC-NONE";
                        }

                        dt = surveryPresenter.ChangeTrailerActivity(ref errorStatus, "MS-OPN-UNL-TLR", _locationid, txtVarifyNumber.Text, txtsealreascode.Text, ManifestID, _LocationUpdatedTimestamp, strXML, ManifestTransationID, "N", "N", ref locactionActivityslogtransactionID, ref strErrorMsg, "N", "N", "N", "N");
                    }

                    // Success here is a null table with status "N"; any returned table is read as
                    // an error row.
                    if (dt == null && errorStatus == "N")
                    {
                        NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0002")
                    {
                        // FMA0002 gets its own text instead of the lookup: the door's status
                        // changed after the open began.
                        MsgBox("Cannot Open. Status of Door has Changed after starting your Open.", "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0008")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0008").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0026")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0026").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0027")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0052")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0052").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0053")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0054")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0054").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }

                }
                catch (DataLayerCustomException dtex)
                {
                    DataLayerCustomException(dtex);
                }
                catch (ServiceLayerCustomException svex)
                {
                    MsgBox(svex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    errorStatus = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnOpen_Click Errormessage: " + ex.Message;
                    MsgBox(errorStatus, "MobileSupervisor", false, false);
                }
            }
        }
        #endregion

        #endregion

        #region Events 

        /// <summary>
        /// Freight view: the survey panel is collapsed and the freight panel shown.
        /// </summary>
        private void rdbtnFright_Checked(object sender, RoutedEventArgs e)
        {
            stkPnlsurveyMain.Visibility = Visibility.Collapsed;
            stkPnlFreight.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Entering the survey hides the seal, rate and open pages, fetches questions and control
        /// definitions from the service on every entry, splits the questions into check and rate
        /// lists and loads both panels at their current page indexes.
        /// </summary>
        private void rbtnSurvey_Checked(object sender, RoutedEventArgs e)
        {
            string errormsz = string.Empty;
            try
            {
                stkpnlSealPage.Visibility = Visibility.Collapsed;
                stkPnlRatePage.Visibility = Visibility.Collapsed;
                stkpnlOpenPage.Visibility = Visibility.Collapsed;
                btnWzNext.Visibility = Visibility.Visible;
                btnWzNext.Content = "Next";
                if (rbtnOpen.IsChecked == true)
                {
                    btnWzNext.Visibility = Visibility.Hidden;
                }
                stkPnlFreight.Visibility = Visibility.Collapsed;
                stkPnlsurveyMain.Visibility = Visibility.Visible;
                this.GetQuestions();
                GetSurveyActionControls();
                // If the question fetch failed, _checkQuestions and _rateQuestions keep their
                // earlier lists.
                if (_SurveyQuestions != null)
                {
                    _checkQuestions = _SurveyQuestions.Where(p => p.CategoryType == catagory_Check).ToList();
                    _rateQuestions = _SurveyQuestions.Where(p => p.CategoryType == catagory_Rate).ToList();
                }
                // No survey required: the check and rate steps are disabled and collapsed and only
                // the Open page is shown.
                if (this.surveyRequiredAtFacility == "N")
                {
                    rbtnRate.IsEnabled = false;
                    rbtnRate.Visibility = Visibility.Collapsed;
                    stkPnlRatePage.Visibility = Visibility.Collapsed;
                    rbtnCheck.IsEnabled = false;
                    rbtnCheck.Visibility = Visibility.Collapsed;
                    stkpnlCheck.Visibility = Visibility.Collapsed;
                    stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                    stkpnlOpenPage.Visibility = Visibility.Visible;
                    CheckedRadioButton();
                }
                else
                {
                    LoadCheckItemQuestions();
                    LoadRateItemQuestions();
                    CheckedRadioButton();
                }
            }
            catch (Exception ex)
            {
                errormsz = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:rbtnSurvey_Checked Errormessage: " + ex.Message;
                MsgBox(errormsz, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Resets the seal step to None. Unlike rbtnNone_Checked, it leaves the seal box and keypad
        /// enabled and writes "NONE" in capitals.
        /// </summary>
        private void CheckDefaultSeal()
        {
            this.rbtnNone.IsChecked = true;
            this.txtVarifyNumber.IsEnabled = true;
            this.txtVarifyNumber.Text = "NONE";
            this.txtsealreascode.Text = "OSC-NONE";
            this.btnOpenKeyPad.IsEnabled = true;
            txtVarifyNumber.Focus();
        }
        /// <summary>
        /// Check and Rate steps both restore the Next caption.
        /// </summary>
        private void rbtnCheck_Checked(object sender, RoutedEventArgs e)
        {
            btnWzNext.Content = "Next";
        }

        private void rbtnRate_Checked(object sender, RoutedEventArgs e)
        {
            btnWzNext.Content = "Next";
        }

        /// <summary>
        /// Open is the last step, so Next is hidden.
        /// </summary>
        private void rbtnOpen_Checked(object sender, RoutedEventArgs e)
        {
            btnWzNext.Content = "";
            btnWzNext.Visibility = Visibility.Hidden;
        }
        #endregion

        #region Seal Code Textbox
        /// <summary>
        /// Goes back one page in the journal when there is one.
        /// </summary>
        private void btnback_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        /// <summary>
        /// On-screen keypad handler; each key is a Border whose TextBlock child holds the key text.
        /// Digits append, OK shows the Open button once any text exists, X deletes the last
        /// character and hides Open when the box becomes empty; any other key text is ignored.
        /// </summary>
        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The placeholder text is cleared before the first key is applied.
            if (txtVarifyNumber.Text == "Verify Seal Number")
            {
                txtVarifyNumber.Clear();
            }
            var keyText = ((sender as Border).Child as TextBlock).Text;
            switch (keyText)
            {
                case "1":
                    txtVarifyNumber.Text = txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                    break;
                case "2":
                    txtVarifyNumber.Text = txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                    break;
                case "3":
                    txtVarifyNumber.Text = txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                    break;
                case "4":
                    txtVarifyNumber.Text = txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                    break;
                case "5":
                    txtVarifyNumber.Text = txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                    break;
                case "6":
                    txtVarifyNumber.Text = txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                    break;
                case "7":
                    txtVarifyNumber.Text = txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                    break;
                case "8":
                    txtVarifyNumber.Text = txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                    break;
                case "9":
                    txtVarifyNumber.Text = txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                    break;
                case "0":
                    txtVarifyNumber.Text = txtVarifyNumber.Text + ((sender as Border).Child as TextBlock).Text;
                    break;
                case "OK":
                    if (txtVarifyNumber.Text.Length > 0)
                    {
                        btnOpen.Visibility = Visibility.Visible;
                    }
                    break;
                case "X":
                    if (txtVarifyNumber.Text.Length == 0)
                    {
                        return;
                    }
                    // Worked example: "123" then X gives "12"; two more X presses leave "" and
                    // collapse btnOpen.
                    txtVarifyNumber.Text = txtVarifyNumber.Text.Remove(txtVarifyNumber.Text.Length - 1);
                    if (txtVarifyNumber.Text.Length < 1)
                    {
                        btnOpen.Visibility = Visibility.Collapsed;
                        return;
                    }
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Marks an item selected by giving the image's grandparent Border the
        /// BorderSelectedCompltedItms style and copying the image's Tag onto it; the image must sit
        /// in a StackPanel inside a Border.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Image)
            {
                (((sender as Image).Parent as StackPanel).Parent as Border).Style = this.FindResource("BorderSelectedCompltedItms") as Style;
                ((((sender as Image).Parent as StackPanel).Parent) as Border).Tag = (sender as Image).Tag;
            }
        }
        /// <summary>
        /// Same structure, restoring the BorderDetailItems style.
        /// </summary>
        private void ImageUnCheck_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Image)
            {
                (((sender as Image).Parent as StackPanel).Parent as Border).Style = this.FindResource("BorderDetailItems") as Style;
                ((((sender as Image).Parent as StackPanel).Parent) as Border).Tag = (sender as Image).Tag;
            }
        }

        /// <summary>
        /// Appends every item of tempFinalSurveyCheckItems to FinalSurveyCheckItems and returns
        /// that field list; each call appends again, so two calls with two temporary items add four
        /// entries.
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
        /// Depth-first search of the visual tree in pre-order: each child is tested before its own
        /// children, so the first match found wins. Returns default(T), null for reference types,
        /// when nothing matches or the element has no children.
        /// </summary>
        private T FindFirstElementInVisualTree<T>(DependencyObject parentElement) where T : DependencyObject
        {
            int count = VisualTreeHelper.GetChildrenCount(parentElement);
            if (count == 0)
            {
                return default(T);
            }
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parentElement, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }
                T result = FindFirstElementInVisualTree<T>(child);
                if (result != null)
                {
                    return result;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Verify: empty seal box, entry and keypad enabled, reason OSC-VERIFY.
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
        /// Lock: fixed text "Lock", entry and keypad disabled, reason OSC-LOCK.
        /// </summary>
        private void rbtnLock_Checked(object sender, RoutedEventArgs e)
        {
            txtVarifyNumber.Text = "Lock";
            txtVarifyNumber.IsEnabled = false;
            txtsealreascode.Text = "OSC-LOCK";
            btnOpenKeyPad.IsEnabled = false;
        }

        /// <summary>
        /// None: fixed text "None", entry and keypad disabled, reason OSC-NONE.
        /// </summary>
        private void rbtnNone_Checked(object sender, RoutedEventArgs e)
        {
            txtVarifyNumber.Text = "None";
            txtVarifyNumber.IsEnabled = false;
            txtsealreascode.Text = "OSC-NONE";
            btnOpenKeyPad.IsEnabled = false;
        }

        /// <summary>
        /// New: like Verify, with reason OSC-NEW.
        /// </summary>
        private void rbtnNew_Checked(object sender, RoutedEventArgs e)
        {
            txtVarifyNumber.IsEnabled = true;
            txtVarifyNumber.Focus();
            txtVarifyNumber.Text = "";
            txtsealreascode.Text = "OSC-NEW";
            btnOpenKeyPad.IsEnabled = true;
        }

        /// <summary>
        /// Shows the numeric keypad as a modal dialog; its UpdateSealText event writes through
        /// UpdateSelaText.
        /// </summary>
        private void btnOpenKeyPad_Click(object sender, RoutedEventArgs e)
        {
            NumericKeyPad keyPad = new NumericKeyPad();
            keyPad.UpdateSealText += new NumericKeyPad.DelUpdateSealText(UpdateSelaText);
            keyPad.ShowDialog();
        }

        /// <summary>
        /// Replaces the whole seal text with the keypad's value.
        /// </summary>
        private void UpdateSelaText(string text)
        {
            txtVarifyNumber.Text = text;
        }
        #endregion

        #region Previous Next Button Event

        /// <summary>
        /// Steps the grid back one page: startIndex drops by PageSize but not below 0, so 12
        /// becomes 6 and 6 becomes 0. BindManifestData then saves the current rows' answers and
        /// loads the new page.
        /// </summary>
        private void btnPrevManifest_Click(object sender, RoutedEventArgs e)
        {
            string errormsz = string.Empty;
            try
            {
                PageIndex -= 1;
                if (startIndex > PageSize)
                {
                    startIndex -= PageSize;
                }
                else
                {
                    startIndex = 0;
                }
                BindManifestData();
            }
            catch (DataLayerCustomException dtex)
            {
                DataLayerCustomException(dtex);
            }
            catch (ServiceLayerCustomException svex)
            {
                MsgBox(svex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                errormsz = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrevManifest_Click Errormessage: " + ex.Message;
                MsgBox(errormsz, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Steps forward: startIndex grows by PageSize while another page starts before
        /// TotalRecords, otherwise it snaps to the last multiple of PageSize. With 14 records,
        /// startIndex 6 becomes 12, and a second Next gives (14 / 6) * 6 = 12 again.
        /// </summary>
        private void btnNextManifest_Click(object sender, RoutedEventArgs e)
        {
            string errormsz = string.Empty;
            try
            {
                PageIndex += 1;
                if (startIndex + PageSize < TotalRecords)
                {
                    startIndex += PageSize;
                }
                else
                {
                    startIndex = (TotalRecords / PageSize) * PageSize;
                }
                BindManifestData();
            }
            catch (DataLayerCustomException dtex)
            {
                DataLayerCustomException(dtex);
            }
            catch (ServiceLayerCustomException svex)
            {
                MsgBox(svex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                errormsz = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNextManifest_Click Errormessage: " + ex.Message;
                MsgBox(errormsz, "MobileSupervisor", false, false);
            }
        }
        #endregion
        #endregion

        #region Manifest Opearations

        /// <summary>
        /// Copies the current service page into a 15-column grid table. The row count is PageSize
        /// unless this is the final page, where it is TotalRecords minus the rows on earlier pages:
        /// 14 records on PageIndex 3 give 14 - 12 = 2. Saved answers are restored into dtManifest
        /// first, so they override the server's flags.
        /// </summary>
        private DataTable GetManifDataTable()
        {
            DataTable dtdyamic = new DataTable();
            dtdyamic.Columns.Add("BILLID");
            dtdyamic.Columns.Add("BILLNUMBER");
            dtdyamic.Columns.Add("DESTINATIONDSPNAME");
            dtdyamic.Columns.Add("LOCATIONDISPLAY");
            dtdyamic.Columns.Add("FLAGDISPLAY");
            dtdyamic.Columns.Add("BILLSTATUS");
            dtdyamic.Columns.Add("TOTALPIECESLOADED");
            dtdyamic.Columns.Add("TOTALHUSLOADED");
            dtdyamic.Columns.Add("TOTALWEIGHTLOADED");
            dtdyamic.Columns.Add("TOTALHUSPENDING");
            dtdyamic.Columns.Add("TOTALWEIGHTPENDING");
            dtdyamic.Columns.Add("ISLEAVEONBOARD");
            dtdyamic.Columns.Add("ISLOCKED");
            dtdyamic.Columns.Add("NA");
            dtdyamic.Columns.Add("RBTEXT");
            TotalRecords = manifestrecCount;
            int manifestRecCount = 0;
            if ((startIndex + PageSize) < TotalRecords)
            {
                manifestRecCount = PageSize;
            }
            else
            {
                manifestRecCount = TotalRecords - (PageIndex - 1) * PageSize;
            }
            RestoreManifestAnswers();
            int cnt = 0;
            for (int i = 0; i < manifestRecCount; i++)
            {
                // ImportRow matches columns by name, so grid columns missing from dtManifest stay
                // empty.
                dtdyamic.ImportRow(dtManifest.Rows[i]);
                // The pieces column shows TOTALHUSPENDING in the on-board view and TOTALHUSLOADED
                // in the manifest and unloaded views.
                if (strLoadFilter == "L")
                {
                    dtdyamic.Rows[cnt]["TOTALPIECESLOADED"] = dtdyamic.Rows[cnt]["TOTALHUSPENDING"] != null ? dtdyamic.Rows[cnt]["TOTALHUSPENDING"] : string.Empty;
                }
                else if (strLoadFilter == "*")
                {
                    dtdyamic.Rows[cnt]["TOTALPIECESLOADED"] = dtdyamic.Rows[cnt]["TOTALHUSLOADED"] != null ? dtdyamic.Rows[cnt]["TOTALHUSLOADED"] : string.Empty;
                }
                else if (strLoadFilter == " ")
                {
                    dtdyamic.Rows[cnt]["TOTALPIECESLOADED"] = dtdyamic.Rows[cnt]["TOTALHUSLOADED"] != null ? dtdyamic.Rows[cnt]["TOTALHUSLOADED"] : string.Empty;
                }
                // Inserts a dash after the first three characters of the trimmed bill number:
                // 0241568101 becomes 024-1568101.
                dtdyamic.Rows[cnt]["BILLNUMBER"] = dtdyamic.Rows[cnt]["BILLNUMBER"] != null ? (dtdyamic.Rows[cnt]["BILLNUMBER"].ToString().Trim()).Substring(0, 3) + "-" + (dtdyamic.Rows[cnt]["BILLNUMBER"].ToString().Trim()).Substring(3) : string.Empty;
                cnt += 1;
            }
            return dtdyamic;
        }

        /// <summary>
        /// Reloads the current grid page. It first saves the checkbox state of the rows being
        /// replaced into ManifestQueAns, then fetches PageSize rows from 1-based row startIndex + 1
        /// for the current filter, converts the flag columns to booleans and binds the reshaped
        /// table and pager labels.
        /// </summary>
        private void BindManifestData()
        {
            lblErrorMsg.Content = string.Empty;
            string errormsz = String.Empty;
            try
            {
                if (dgManifest.HasItems)
                {
                    GetManifestAnswers(dgManifest);
                }
                string errorStatus = string.Empty;
                int totalRecords = 0;
                dtManifest = manifestPresenter.GetManifestDetails(ref errorStatus, (startIndex + 1), PageSize, "ID", "ASC", ref totalRecords, ManifestID, strLoadFilter);
                // The service table gains an NA column so FormatManifestDataTable and
                // RestoreManifestAnswers can write it.
                dtManifest.Columns.Add("NA");
                if (dtManifest != null && errorStatus == "N")
                {
                    // The service's total drives paging through manifestrecCount and TotalRecords.
                    manifestrecCount = totalRecords;
                    FormatManifestDataTable();
                    dgManifest.ItemsSource = GetManifDataTable().DefaultView;
                    CommonShared.CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);
                }
                else
                {
                    if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else
                    {
                        // Codes other than FMA0003 and FMA9999 empty the grid and pager labels
                        // without a dialog.
                        dgManifest.ItemsSource = null;
                        lblOn.Text = "";
                        lblTotalPg.Text = "";
                    }
                }
            }
            catch (DataLayerCustomException dtex)
            {
                DataLayerCustomException(dtex);
            }
            catch (ServiceLayerCustomException svex)
            {
                MsgBox(svex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                errormsz = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindManifestData Errormessage: " + ex.Message;
                MsgBox(errormsz, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Shows frmAlertPopUp modally and returns its dialog result. DisplayCancelButton shows the
        /// NO button and OkButton relabels OK as YES; any exception while showing returns false,
        /// which callers treat as NO.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                frmAlertPopUp alertPopUp = new frmAlertPopUp(DialogMsg, Title);
                alertPopUp.Topmost = true;
                if (OkButton)
                {
                    alertPopUp.BtnOKText = "YES";
                }
                // The cancel caption is always NO, and the button stays hidden unless requested.
                alertPopUp.BtnCancelText = "NO";
                if (!DisplayCancelButton)
                {
                    alertPopUp.DisplayCancel = Visibility.Hidden;
                }
                bool? dialogResult = alertPopUp.ShowDialog();
                return dialogResult.Value;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Captures the leave-on-board, lock and NA checkbox values of the grid's rows into
        /// ManifestQueAns. Item positions 0, 11, 12 and 13 are BILLID, ISLEAVEONBOARD, ISLOCKED and
        /// NA in the column order built by GetManifDataTable, so that order must not change.
        /// </summary>
        public void GetManifestAnswers(DataGrid dg)
        {
            foreach (DataGridRow row in GetDataGridRows(dg))
            {
                string strBillID = string.Empty;
                string strLOB = string.Empty;
                string strLock = string.Empty;
                string strNA = string.Empty;
                string tempAN = string.Empty;
                DataRowView rowView = (DataRowView)row.DataContext;
                strBillID = rowView.Row.ItemArray[0].ToString();
                strLOB = rowView.Row.ItemArray[11].ToString();
                strLock = rowView.Row.ItemArray[12].ToString();
                strNA = rowView.Row.ItemArray[13].ToString();
                // A bill with no box ticked is recorded as NA True, so a fully cleared row is
                // saved as not applicable.
                if (strLOB == "False" && strLock == "False" && strNA == "False")
                {
                    strLOB = "False";
                    strLock = "False";
                    strNA = "True";
                    tempAN = "False";
                }
                // New bills are appended; a bill whose flags changed is removed and appended
                // again, which keeps one entry per bill so GetIndexWithBillID finds exactly one.
                // Unchanged bills keep their place.
                if (!IsBillIDExist(strBillID))
                {
                    ManifestQueAns.Add(new QuestionAnswerManifest(strBillID, strLOB, strLock, strNA, tempAN));
                }
                else
                {
                    if (!IsArrayObjectSame(strBillID, strLOB, strLock, strNA))
                    {
                        int index = GetIndexWithBillID(strBillID);
                        ManifestQueAns.RemoveAt(index);
                        ManifestQueAns.Add(new QuestionAnswerManifest(strBillID, strLOB, strLock, strNA, tempAN));
                    }
                }
            }
        }

        /// <summary>
        /// Writes saved flags back over matching bills in dtManifest, so a page revisited after
        /// paging shows the user's earlier choices rather than the server's.
        /// </summary>
        public void RestoreManifestAnswers()
        {
            foreach (DataRow dr in dtManifest.Rows)
            {
                string strBillID = dr["BILLID"].ToString();
                if (IsBillIDExist(strBillID))
                {
                    int index = GetIndexWithBillID(strBillID);
                    QuestionAnswerManifest savedAnswer = (QuestionAnswerManifest)ManifestQueAns[index];
                    dr["ISLEAVEONBOARD"] = savedAnswer.LOB;
                    dr["ISLOCKED"] = savedAnswer.Lock;
                    dr["NA"] = savedAnswer.NA;
                }
            }
        }

        /// <summary>
        /// Serializes ManifestQueAns into strManifestXML. The empty namespace pair stops the
        /// serializer adding its default xsi and xsd declarations, the writer omits its own
        /// declaration, and a fixed "&lt;?xml version='1.0' ?&gt;" header is prepended instead.
        /// </summary>
        private void GetManifestXML()
        {
            QuestionAnswerHeaderManifest manifestHeader = new QuestionAnswerHeaderManifest();
            manifestHeader.Items = ManifestQueAns.ToArray();
            XmlSerializer serializer = new XmlSerializer(typeof(QuestionAnswerHeaderManifest));
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            namespaces.Add("", "");
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UnicodeEncoding(false, false);
            settings.Indent = false;
            settings.OmitXmlDeclaration = true;
            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, settings))
                {
                    serializer.Serialize(xmlWriter, manifestHeader, namespaces);
                }
                strManifestXML = "<?xml version='1.0' ?>" + stringWriter.ToString();
            }
        }

        /// <summary>
        /// Yields the row containers the grid has generated. ContainerFromItem returns null for
        /// items without a container, such as rows virtualized out of view, and those are skipped,
        /// so GetManifestAnswers only records rows that have been realized.
        /// </summary>
        public IEnumerable<DataGridRow> GetDataGridRows(DataGrid grid)
        {
            IEnumerable itemsSource = grid.ItemsSource;
            if (itemsSource == null)
            {
                // With no ItemsSource there are no rows. Callers check dg.HasItems first.
                yield break;
            }
            foreach (var item in itemsSource)
            {
                DataGridRow row = grid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                if (row != null)
                {
                    yield return row;
                }
            }
        }

        /// <summary>
        /// Returns a fixed five-row table in the shorter 11-column layout without any service call.
        /// </summary>
        private DataTable GetManifestDataTable()
        {
            DataTable dtdyamic = new DataTable();
            dtdyamic.Columns.Add("BILLID");
            dtdyamic.Columns.Add("BILLNUMBER");
            dtdyamic.Columns.Add("DSPNAME");
            dtdyamic.Columns.Add("LOCATIONDISPLAY");
            dtdyamic.Columns.Add("FLAGDISPLAY");
            dtdyamic.Columns.Add("TOTALPIECESLOADED");
            dtdyamic.Columns.Add("TOTALWEIGHTLOADED");
            dtdyamic.Columns.Add("ISLEAVEONBOARD");
            dtdyamic.Columns.Add("ISLOCKED");
            dtdyamic.Columns.Add("NA");
            dtdyamic.Columns.Add("RBTEXT");
            dtdyamic.Rows.Add("001", "024-1568101", "010-CHA", "010.TLR", "Poison", "3", "3100", "N", "Y", "N", "LOB");
            dtdyamic.Rows.Add("002", "024-1568001", "010-CHA", "010.BAY", "Misload", "6", "6160", "Y", "N", "N", "LO");
            dtdyamic.Rows.Add("003", "053-2489789", "001-RIC", "055.TLR", "Next Day", "4", "1375", "N", "Y", "N", "LOB");
            dtdyamic.Rows.Add("004", "024-1568050", "019-ABD", "005.BAY", "Missed Weigh", "1", "250", "Y", "N", "N", "LO");
            dtdyamic.Rows.Add("005", "051-1735687", "105-FTM", "820.TLR", "Consumable", "5", "3145", "N", "N", "N", "LOB");
            return dtdyamic;
        }

        /// <summary>
        /// Saves the manifest flags after a YES: captures the grid rows, serializes every stored
        /// answer and sends them under activity MS-OPN-UNL-TLR. On success the returned log
        /// transaction id is kept for btnOpen_Click and rbtnSurvey is checked to move on to the
        /// survey.
        /// </summary>
        private void btnSaveManifest_Click(object sender, RoutedEventArgs e)
        {
            string errormsz = string.Empty;
            if (MsgBox("Are you sure you want to Save the Manifest?", "MobileSupervisor", true, true))
            {
                try
                {
                    string errorStatus = string.Empty;
                    int locactionActivityslogtransationID = 0;
                    GetManifestAnswers(dgManifest);
                    GetManifestXML();
                    DataTable dt = manifestPresenter.UpdateManifestDetailsFromXML(ref errorStatus, "MS-OPN-UNL-TLR", strManifestXML, ref locactionActivityslogtransationID, ManifestID);
                    if (errorStatus == "N")
                    {
                        ManifestTransationID = locactionActivityslogtransationID;
                        rbtnSurvey.IsChecked = true;
                    }
                    else
                    {
                        if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0027")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0053")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0052")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0052").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                        }
                    }
                }
                catch (DataLayerCustomException dtex)
                {
                    DataLayerCustomException(dtex);
                }
                catch (ServiceLayerCustomException svex)
                {
                    MsgBox(svex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    errormsz = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnSaveManifest_Click Errormessage: " + ex.Message;
                    MsgBox(errormsz, "MobileSupervisor", false, false);
                }
            }
        }

        /// <summary>
        /// True when ManifestQueAns holds an entry for the bill id.
        /// </summary>
        private bool IsBillIDExist(string BillID)
        {
            IEnumerable<QuestionAnswerManifest> ttQAnsling = ManifestQueAns.Cast<QuestionAnswerManifest>().Where(QAM => QAM.BillID == BillID);
            return ttQAnsling.Any() && ttQAnsling.Count() > 0;

        }

        /// <summary>
        /// True only when an entry for the bill has exactly these three flag strings;
        /// GetManifestAnswers uses it to leave unchanged bills alone.
        /// </summary>
        private bool IsArrayObjectSame(string BillID, string LOBValue, string LockValue, string NAValue)
        {
            IEnumerable<QuestionAnswerManifest> ttQansLING = ManifestQueAns.Cast<QuestionAnswerManifest>().Where(QAM => QAM.BillID == BillID && QAM.LOB == LOBValue && QAM.Lock == LockValue && QAM.NA == NAValue);
            return ttQansLING.Any() && ttQansLING.Count() > 0;
        }

        /// <summary>
        /// Position of the bill's entry in ManifestQueAns, or -1 when there is none or more than
        /// one.
        /// </summary>
        private int GetIndexWithBillID(string BillID)
        {
            IEnumerable<QuestionAnswerManifest> ttQansLING = ManifestQueAns.Cast<QuestionAnswerManifest>().Where(QAM => QAM.BillID == BillID);
            if (ttQansLING.Any() && ttQansLING.Count() == 1)
            {
                return ManifestQueAns.IndexOf(ttQansLING.ElementAt(0));
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Normalizes dtManifest flags: "Y" or "True" becomes true and anything else false, and NA
        /// is true only when both are false. Leave-on-board "N" with lock "Y" gives false, true and
        /// NA false.
        /// </summary>
        private void FormatManifestDataTable()
        {
            foreach (DataRow dr in dtManifest.Rows)
            {
                dr["ISLEAVEONBOARD"] = (dr["ISLEAVEONBOARD"] != null && (dr["ISLEAVEONBOARD"].ToString() == "Y" || dr["ISLEAVEONBOARD"].ToString() == "True")) ? true : false;
                dr["ISLOCKED"] = (dr["ISLOCKED"] != null && (dr["ISLOCKED"].ToString() == "Y" || dr["ISLOCKED"].ToString() == "True")) ? true : false;
                // NA reads the already converted values through Convert.ToString, which gives
                // "False" for a false boolean.
                dr["NA"] = ((Convert.ToString(dr["ISLEAVEONBOARD"]) == "False") && (Convert.ToString(dr["ISLOCKED"]) == "False")) ?
                    true : false;
            }
        }


        /// <summary>
        /// Displays the manifest header information for the door.
        /// </summary>
        private void DisplayManifestHeader(string SearchCode, string searchType)
        {
            lblErrorMsg.Content = string.Empty;
            // An empty door-or-bay type skips the lookup, leaving the header fields and ManifestID
            // as they were.
            if (!string.IsNullOrEmpty(searchType))
            {
                string errormsz = string.Empty;
                try
                {
                    string errorStatus = string.Empty;
                    // The dot and the one character after it are removed from the trimmed code, so
                    // "010.1" becomes "010"; a code without a dot is passed as given.
                    int index = SearchCode.Trim().IndexOf(".");
                    string strdoor = index == -1 ? SearchCode : SearchCode.Trim().Remove(index, 2); //floor door code from front panel label
                    DataTable dt = manifestPresenter.searchManifest(ref errorStatus, strdoor, searchType);
                    if (errorStatus == "N")
                    {
                        txtDoor.Text = strdoor;
                        txtTlrID.Text = dt.Rows[0]["UNIT"] != null ? dt.Rows[0]["UNIT"].ToString().Trim() : string.Empty;
                        txtManifestID.Text = dt.Rows[0]["MANIFESTNUMBER"] != null ? MaskNos(dt.Rows[0]["MANIFESTNUMBER"].ToString().Trim()) : string.Empty;
                        strLocationDisplay = dt.Rows[0]["LOCATIONDISPLAY"] != null ? MaskNos(dt.Rows[0]["LOCATIONDISPLAY"].ToString().Trim()) : string.Empty;


                        // The bills, units and weight boxes follow the filter: pending totals for
                        // on board, loaded totals for the manifest view, and loaded minus pending
                        // for unloaded, so 20 loaded and 5 pending bills show 15.
                        if (strLoadFilter == "L")
                        {
                            txtBills.Text = dt.Rows[0]["TOTALBILLSPENDING"] != null ? dt.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty;
                            txtUnits.Text = dt.Rows[0]["TOTALHUSPENDING"] != null ? dt.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty;
                            // {0:N0} adds group separators and no decimals, so 12500 shows as
                            // 12,500 in an English culture.
                            txtWt.Text = dt.Rows[0]["TOTALWEIGHTPENDING"] != null ? string.Format("{0:N0}", dt.Rows[0]["TOTALWEIGHTPENDING"]) : string.Empty;

                        }
                        else if (strLoadFilter == "*")
                        {
                            txtBills.Text = dt.Rows[0]["TOTALBILLSLOADED"] != null ? dt.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty;
                            txtUnits.Text = dt.Rows[0]["TOTALHUSLOADED"] != null ? dt.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty;
                            txtWt.Text = dt.Rows[0]["TOTALWEIGHTLOADED"] != null ? string.Format("{0:N0}", dt.Rows[0]["TOTALWEIGHTLOADED"]) : string.Empty;
                        }
                        else if (strLoadFilter == " ")
                        {
                            txtBills.Text = (Convert.ToInt32(dt.Rows[0]["TOTALBILLSLOADED"] != null ? dt.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty) - Convert.ToInt32(dt.Rows[0]["TOTALBILLSPENDING"] != null ? dt.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty)).ToString();
                            txtUnits.Text = (Convert.ToInt32(dt.Rows[0]["TOTALHUSLOADED"] != null ? dt.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty) - Convert.ToInt32(dt.Rows[0]["TOTALHUSPENDING"] != null ? dt.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty)).ToString();
                            txtWt.Text = (Convert.ToInt32(dt.Rows[0]["TOTALWEIGHTLOADED"] != null ? dt.Rows[0]["TOTALWEIGHTLOADED"].ToString().Trim() : string.Empty) - Convert.ToInt32(dt.Rows[0]["TOTALWEIGHTPENDING"] != null ? dt.Rows[0]["TOTALWEIGHTPENDING"].ToString().Trim() : string.Empty)).ToString();
                        }
                        // ManifestID comes from the ID column; later grid loads, saves, coding and
                        // the open call all use it.
                        ManifestID = dt.Rows[0]["ID"] != null ? Convert.ToInt32(dt.Rows[0]["ID"].ToString().Trim()) : 0;
                        string hasLiveMafinest = dt.Rows[0]["HASLIVEMANIFEST"] != null ? dt.Rows[0]["HASLIVEMANIFEST"].ToString().Trim() : string.Empty;
                        // Green background when the door has a live manifest, yellow otherwise.
                        stkpnlManifest.Background = hasLiveMafinest == "Y" ? Brushes.LimeGreen : Brushes.Yellow;
                        DefinitionAction = dt.Rows[0]["DEFINITIONACTION"] != null ? dt.Rows[0]["DEFINITIONACTION"].ToString().Trim() : string.Empty;
                        OwnerFacility = dt.Rows[0]["OWNERFACILITYID"] != null ? dt.Rows[0]["OWNERFACILITYID"].ToString().Trim() : string.Empty;
                        RemoteManifestStatus = dt.Rows[0]["RemoteManifestStatus"] != null ? dt.Rows[0]["RemoteManifestStatus"].ToString().Trim() : string.Empty;
                        string tltrcube = dt.Rows[0]["TRAILERCUBETHISLEG"] != null ? dt.Rows[0]["TRAILERCUBETHISLEG"].ToString().Trim() : string.Empty;
                        txtCubicPct.Text = tltrcube + "%";
                        txtLocalWght.Text = dt.Rows[0]["LOCALWEIGHT"] != null ? string.Format("{0:N0}", dt.Rows[0]["LOCALWEIGHT"]) : string.Empty;

                        // Five flag class codes with their counts; a count falls back to "0" text
                        // when the cell is null.
                        Htxt.Text = dt.Rows[0]["FLAGCLASSCODE1"] != null ? dt.Rows[0]["FLAGCLASSCODE1"].ToString().Trim() : string.Empty; ;
                        HtxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT1"] != null ? dt.Rows[0]["FLAGCLASSCOUNT1"].ToString().Trim() : "0";
                        Ctxt.Text = dt.Rows[0]["FLAGCLASSCODE2"] != null ? dt.Rows[0]["FLAGCLASSCODE2"].ToString().Trim() : string.Empty;
                        CtxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT2"] != null ? dt.Rows[0]["FLAGCLASSCOUNT2"].ToString().Trim() : "0";
                        Gtxt.Text = dt.Rows[0]["FLAGCLASSCODE3"] != null ? dt.Rows[0]["FLAGCLASSCODE3"].ToString().Trim() : string.Empty;
                        GtxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT3"] != null ? dt.Rows[0]["FLAGCLASSCOUNT3"].ToString().Trim() : "0";
                        Ntxt.Text = dt.Rows[0]["FLAGCLASSCODE4"] != null ? dt.Rows[0]["FLAGCLASSCODE4"].ToString().Trim() : string.Empty;
                        NtxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT4"] != null ? dt.Rows[0]["FLAGCLASSCOUNT4"].ToString().Trim() : "0";
                        Otxt.Text = dt.Rows[0]["FLAGCLASSCODE5"] != null ? dt.Rows[0]["FLAGCLASSCODE5"].ToString().Trim() : string.Empty;
                        OtxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT5"] != null ? dt.Rows[0]["FLAGCLASSCOUNT5"].ToString().Trim() : "0";
                        ManifestStatustxt.Text = dt.Rows[0]["HISTLOCATIONACTIVITYSHORTDES"] != null ? dt.Rows[0]["HISTLOCATIONACTIVITYSHORTDES"].ToString().Trim() : string.Empty;

                        TotalBillsLoaded.Text = dt.Rows[0]["TOTALBILLSLOADED"] != null ? dt.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty;
                        TotalPiecesLoaded.Text = dt.Rows[0]["TOTALHUSLOADED"] != null ? dt.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty;
                        TotalWeightLoaded.Text = dt.Rows[0]["TOTALWEIGHTLOADED"] != null ? dt.Rows[0]["TOTALWEIGHTLOADED"].ToString().Trim() : string.Empty;

                        TotalBills.Text = dt.Rows[0]["TOTALBILLSLOADED"] != null ? dt.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty;
                        TotalPieces.Text = dt.Rows[0]["TOTALHUSLOADED"] != null ? dt.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty;
                        TotalWeight.Text = dt.Rows[0]["TOTALWEIGHTLOADED"] != null ? dt.Rows[0]["TOTALWEIGHTLOADED"].ToString().Trim() : string.Empty;

                        // These boxes get loaded minus pending, and the lines after set the totals
                        // to loaded minus that figure, which equals pending: 20 loaded and 5
                        // pending bills give 15 in TotalBillsPending and 5 in TotalBills.
                        TotalBillsPending.Text = (Convert.ToInt32(dt.Rows[0]["TOTALBILLSLOADED"] != null ? dt.Rows[0]["TOTALBILLSLOADED"] : string.Empty) - Convert.ToInt32(dt.Rows[0]["TOTALBILLSPENDING"] != null ? dt.Rows[0]["TOTALBILLSPENDING"] : string.Empty)).ToString();
                        TotalPiecesPending.Text = (Convert.ToInt32(dt.Rows[0]["TOTALHUSLOADED"] != null ? dt.Rows[0]["TOTALHUSLOADED"] : string.Empty) - Convert.ToInt32(dt.Rows[0]["TOTALHUSPENDING"] != null ? dt.Rows[0]["TOTALHUSPENDING"] : string.Empty)).ToString();
                        TotalWeightPending.Text = (Convert.ToInt32(dt.Rows[0]["TOTALWEIGHTLOADED"] != null ? dt.Rows[0]["TOTALWEIGHTLOADED"] : string.Empty) - Convert.ToInt32(dt.Rows[0]["TOTALWEIGHTPENDING"] != null ? dt.Rows[0]["TOTALWEIGHTPENDING"] : string.Empty)).ToString();

                        TotalBills.Text = (Convert.ToInt32(TotalBillsLoaded.Text) - Convert.ToInt32(TotalBillsPending.Text)).ToString();
                        TotalPieces.Text = (Convert.ToInt32(TotalPiecesLoaded.Text) - Convert.ToInt32(TotalPiecesPending.Text)).ToString();
                        string totalweight = string.Empty;
                        totalweight = (Convert.ToInt32(TotalWeightLoaded.Text) - Convert.ToInt32(TotalWeightPending.Text)).ToString();
                        // The weight is parsed to int again so it can be shown with group
                        // separators.
                        TotalWeight.Text = string.Format("{0:N0}", Convert.ToInt32(totalweight)).ToString();
                    }
                    else
                    {
                        if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                        {
                            // FMA0004 and FMA0007 put a message in the label instead of a dialog.
                            lblErrorMsg.Content = "No Data meets your search criteria.";
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            lblErrorMsg.Content = "No Data meets your search criteria.";
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                        }
                    }
                }
                catch (DataLayerCustomException dtex)
                {
                    DataLayerCustomException(dtex);
                }
                catch (ServiceLayerCustomException svex)
                {
                    MsgBox(svex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    errormsz = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:DisplayManifestHeader Errormessage: " + ex.Message;
                    MsgBox(errormsz, "MobileSupervisor", false, false);
                }
            }
        }
        /// <summary>
        /// Masks the raw number by placing a dash after its first three characters.
        /// </summary>
        private string MaskNos(string unMask)
        {
            // Only values of 8 or more characters without a dash change: "05324897" becomes
            // "053-24897", while shorter or already dashed values come back unchanged.
            if (!string.IsNullOrEmpty(unMask) && unMask.Length >= 8)
            {
                if (!unMask.Contains('-'))
                    return unMask.Substring(0, 3) + "-" + unMask.Substring(3);
            }

            return unMask;
        }

        /// <summary>
        /// Opens the freight bill page for the bill number stored as the hyperlink's NavigateUri
        /// text; a link without one does nothing.
        /// </summary>
        private void hlnkFrightBill_Click(object sender, RoutedEventArgs e)
        {
            var hyperlink = e.OriginalSource as Hyperlink;
            if (hyperlink != null && hyperlink.NavigateUri != null)
            {
                string bill = string.Empty;
                bill = hyperlink.NavigateUri.ToString().Trim();
                if (bill != string.Empty)
                {
                    frmFreightBill freighBill = new frmFreightBill(bill);
                    NavigationService.Navigate(freighBill);
                }
            }
        }

        /// <summary>
        /// Toggles freight and location views by the button's caption, which must match exactly,
        /// three spaces included; both branches write these same captions. The location view
        /// reloads the location summary and the freight view reloads the manifest header.
        /// </summary>
        private void rdbtnFright_Click(object sender, RoutedEventArgs e)
        {
            if (rdbtnFright.Content.ToString() == "Freight   >>")
            {
                rdbtnFright.Content = "Location   >>";
                Loc.Visibility = Visibility.Visible;
                Fri.Visibility = Visibility.Collapsed;
                BindLocationData(_objholdActive);
            }
            else
            {
                rdbtnFright.Content = "Freight   >>";
                Loc.Visibility = Visibility.Collapsed;
                Fri.Visibility = Visibility.Visible;
                DisplayManifestHeader(_LocationNumber, _DoororBay);
            }
        }

        /// <summary>
        /// Loads the door's location summary into the location view. The door code is cut at its
        /// dot as in DisplayManifestHeader, a unit of "*None" shows as VACANT, and a manifest class
        /// of CITY hides grid column index 7.
        /// </summary>
        private void BindLocationData(HoldActive objholdActive)
        {
            if (objLoginType != null)
            {
                string errormsz = string.Empty;
                try
                {
                    string errorStatus = string.Empty;
                    // This local strIsFlip receives the service value and is copied to the field
                    // only on success.
                    string strIsFlip = string.Empty;
                    int index = objholdActive.LocationNumber.Trim().IndexOf(".");
                    string strdoor = index == -1 ? objholdActive.LocationNumber : objholdActive.LocationNumber.Trim().Remove(index, 2); //floor door code from front panel label
                    DataTable dt = locationPresenter.getLocationSummary(ref errorStatus, objholdActive.Facilityid, objholdActive.DoororBay, strdoor, ref strIsFlip);
                    if (dt != null && errorStatus == "N")
                    {
                        this.strIsFlip = strIsFlip;
                        tbDoor.Text = strdoor;
                        tbTrailer.Text = dt.Rows[0]["UNIT"].ToString().Trim() == "*None" ? "VACANT" : dt.Rows[0]["UNIT"].ToString().Trim();
                        tbOrigin.Text = dt.Rows[0]["ORIGINSHORTNAME"].ToString();
                        tbDestination.Text = dt.Rows[0]["DESTINATIONSHORTNAME"].ToString();
                        tbDefination.Text = dt.Rows[0]["USEDISPLAY"].ToString();
                        tbOwner.Text = dt.Rows[0]["LOCATIONOWNERPROFILE"].ToString();
                        tbHTxt.Text = dt.Rows[0]["FLAGCLASSCODE1"] != null ? dt.Rows[0]["FLAGCLASSCODE1"].ToString().Trim() : string.Empty;
                        tbHTxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT1"] != null ? dt.Rows[0]["FLAGCLASSCOUNT1"].ToString().Trim() : "0";
                        tbCTxt.Text = dt.Rows[0]["FLAGCLASSCODE2"] != null ? dt.Rows[0]["FLAGCLASSCODE2"].ToString().Trim() : string.Empty;
                        tbCTxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT2"] != null ? dt.Rows[0]["FLAGCLASSCOUNT2"].ToString().Trim() : "0";
                        tbGTxt.Text = dt.Rows[0]["FLAGCLASSCODE3"] != null ? dt.Rows[0]["FLAGCLASSCODE3"].ToString().Trim() : string.Empty;
                        tbGTxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT3"] != null ? dt.Rows[0]["FLAGCLASSCOUNT3"].ToString().Trim() : "0";
                        tbNTxt.Text = dt.Rows[0]["FLAGCLASSCODE4"] != null ? dt.Rows[0]["FLAGCLASSCODE4"].ToString().Trim() : string.Empty;
                        tbNTxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT4"] != null ? dt.Rows[0]["FLAGCLASSCOUNT4"].ToString().Trim() : "0";
                        tbOTxt.Text = dt.Rows[0]["FLAGCLASSCODE5"] != null ? dt.Rows[0]["FLAGCLASSCODE5"].ToString().Trim() : string.Empty;
                        tbOTxtCount.Text = dt.Rows[0]["FLAGCLASSCOUNT5"] != null ? dt.Rows[0]["FLAGCLASSCOUNT5"].ToString().Trim() : "0";
                        LocStatustxt.Text = dt.Rows[0]["LOCACTIVITYSHORTDESC"] != null ? dt.Rows[0]["LOCACTIVITYSHORTDESC"].ToString().Trim() : string.Empty;
                        string strDisplayClass = dt.Rows[0]["MANIFESTCLASS"] != null ? dt.Rows[0]["MANIFESTCLASS"].ToString().Trim() : string.Empty;
                        dgManifest.Columns[7].Visibility = (strDisplayClass == "CITY") == true ? System.Windows.Visibility.Hidden :
                        System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0035")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0035").ToString(), "MobileSupervisor", false, false);
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                        }
                    }
                }
                catch (DataLayerCustomException dtex)
                {
                    DataLayerCustomException(dtex);
                }
                catch (ServiceLayerCustomException svex)
                {
                    MsgBox(svex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    errormsz = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindReasonsData Errormessage: " + ex.Message;
                    MsgBox(errormsz, "MobileSupervisor", false, false);
                }
            }
        }

        /// <summary>
        /// Asks the service to code the manifest's bills for the login facility and, on success,
        /// shows the total and coded counts returned through the out parameters.
        /// </summary>
        private void btn_code_manifest_Click(object sender, RoutedEventArgs e)
        {
            lblErrorMsg.Content = string.Empty;
            string errormsz = string.Empty;
            int stgC = 0;
            int stgCC = 0;
            if (MsgBox("Are you sure you want to Code the Manifest?", "MobileSupervisor", true, true))
            {
                try
                {
                    string errorStatus = string.Empty;
                    DataTable dt = manifestPresenter.CodeManifestBills(out errorStatus, Convert.ToInt32(objLoginType.FacilityID), ManifestID, out stgC, out stgCC);
                    if (errorStatus == "N")
                    {
                        MsgBox("TotalBillCount: " + stgC + Environment.NewLine + "TotalCodedBillCount: " + stgCC, "CodeManifestBills", false, false);
                    }
                    else
                    {
                        if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[1]["CODE"].ToString() == "FMA0004")
                        {
                            lblErrorMsg.Content = "No Data meets your search criteria for Code Manifest";
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            lblErrorMsg.Content = "No Data meets your search criteria.";
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                        }
                    }
                }
                catch (DataLayerCustomException dtex)
                {
                    DataLayerCustomException(dtex);
                }
                catch (ServiceLayerCustomException svex)
                {
                    MsgBox(svex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    errormsz = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btn_code_manifest_Click Errormessage: " + ex.Message;
                    MsgBox(errormsz, "MobileSupervisor", false, false);
                }
            }
        }

        /// <summary>
        /// Opens the image's own context menu on a left click, placed at the image.
        /// </summary>
        private void MenuItems_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                Image menuicon = sender as Image;
                ContextMenu cmenu = menuicon.ContextMenu;
                cmenu.PlacementTarget = menuicon;
                cmenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Same coding request as btn_code_manifest_Click for a second control; only the variable
        /// names and one label text differ.
        /// </summary>
        private void Code_Manifest_btn_Click(object sender, RoutedEventArgs e)
        {
            lblErrorMsg.Content = string.Empty;
            string errormsz = string.Empty;
            int totalcount = 0;
            int codecount = 0;
            if (MsgBox("Are you sure you want to Code the Manifest?", "MobileSupervisor", true, true))
            {
                try
                {
                    string errorStatus = string.Empty;
                    DataTable dt = manifestPresenter.CodeManifestBills(out errorStatus, Convert.ToInt32(objLoginType.FacilityID), ManifestID, out totalcount, out codecount);
                    if (errorStatus == "N")
                    {
                        MsgBox("TotalBillCount: " + totalcount + Environment.NewLine + "TotalCodedBillCount: " + codecount, "CodeManifestBills", false, false);
                    }

                    else
                    {
                        if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[1]["CODE"].ToString() == "FMA0004")
                        {
                            lblErrorMsg.Content = "No Data meets your search criteria.";
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0007")
                        {
                            lblErrorMsg.Content = "No Data meets your search criteria.";
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                        }
                    }
                }
                catch (DataLayerCustomException dtex)
                {
                    DataLayerCustomException(dtex);
                }
                catch (ServiceLayerCustomException svex)
                {
                    MsgBox(svex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    errormsz = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btn_code_manifest_Click Errormessage: " + ex.Message;
                    MsgBox(errormsz, "MobileSupervisor", false, false);
                }
            }
        }

        /// <summary>
        /// Switches to the manifest filter and reloads grid and header without resetting the page
        /// position.
        /// </summary>
        private void Refresh_btn_Click(object sender, RoutedEventArgs e)
        {
            strLoadFilter = "*";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }
        /// <summary>
        /// Returns paging to page 1 at row 0; the next bind sets the real total.
        /// </summary>
        private void ResetpageIndex()
        {
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
        }

        /// <summary>
        /// Manifest view: retitles the headers, paints button1 yellow, sets filter "*", returns to
        /// page 1 and reloads grid and header.
        /// </summary>
        private void View_Manifest_btn_Click(object sender, RoutedEventArgs e)
        {
            txtBillsheader.Text = "Manifest Bills";
            txtUnitsheader.Text = "Manifest units";
            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;
            txtHeader.Text = "Select Bills to Leave on Board or Lock - View Manifest";
            strLoadFilter = "*";
            ResetpageIndex();
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }

        /// <summary>
        /// Unloaded view: same steps with button2 and the single-space filter.
        /// </summary>
        private void View_Unloaded_btn_Click(object sender, RoutedEventArgs e)
        {
            txtBillsheader.Text = "Unloaded Bills";
            txtUnitsheader.Text = "Unloaded units";
            button2.Focus();
            button2.Foreground = Brushes.Yellow;
            button1.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;
            txtHeader.Text = "Select Bills to Leave on Board or Lock - View Unloaded";
            strLoadFilter = " ";
            ResetpageIndex();
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }

        /// <summary>
        /// On-board view: same steps with button3 and filter "L".
        /// </summary>
        private void View_Pending_btn_Click(object sender, RoutedEventArgs e)
        {
            txtBillsheader.Text = "OnBoard Bills";
            txtUnitsheader.Text = "OnBoard units";
            button3.Focus();
            button1.Foreground = Brushes.LightGray;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.Yellow;
            txtHeader.Text = "Select Bills to Leave on Board or Lock - View On Board";
            strLoadFilter = "L";
            ResetpageIndex();
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }

        /// <summary>
        /// Opens the leave-on-board destination picker for the current manifest in a borderless 650
        /// by 500 modal NavigationWindow; picking a destination raises dgvDestinationMouseup,
        /// handled below while the dialog is still open.
        /// </summary>
        private void View_LOB_btn_Click(object sender, RoutedEventArgs e)
        {
            NavigationWindow mnvWindow = new NavigationWindow();
            this.frmLeaveOnBoardDestination = new frmLeaveOnBoardDestination(ManifestID);
            mnvWindow.NavigationService.Navigate(this.frmLeaveOnBoardDestination);
            this.frmLeaveOnBoardDestination.dgvDestinationMouseup += new frmLeaveOnBoardDestination.dgvDestinationdelegate(frmLeaveOnBoardDestination_dgvDestinationMouseup);
            mnvWindow.WindowState = WindowState.Normal;
            mnvWindow.WindowStyle = WindowStyle.None;
            mnvWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            mnvWindow.ResizeMode = ResizeMode.NoResize;
            mnvWindow.AllowsTransparency = false;
            mnvWindow.BorderBrush = Brushes.Black;
            mnvWindow.BorderThickness = new Thickness(3);
            mnvWindow.Background = new SolidColorBrush(Colors.Beige);
            mnvWindow.Height = 500;
            mnvWindow.Width = 650;
            mnvWindow.ShowDialog();
        }

        /// <summary>
        /// After a YES, reads the chosen destination from column 0 of the picker grid's selected
        /// row, loads every bill into the grid, marks those for that destination as leave-on-board
        /// and saves all stored answers under MS-CLS-UNL-TLR. On success the transaction id is
        /// kept, the paged view is rebound and the picker closed.
        /// </summary>
        private void frmLeaveOnBoardDestination_dgvDestinationMouseup(object sender, EventArgs e)
        {
            string errormsz = string.Empty;
            if (MsgBox("Are you sure you want to Leave on Board  for the destination selected?", "MobileSupervisor", true, true))
            {
                try
                {
                    DataRowView dataRow = (sender as DataGrid).SelectedItem as DataRowView;
                    strDestination = dataRow.Row.ItemArray[0].ToString().Trim();
                    int locactionActivityslogtransationID = 0;
                    // Loading all rows, up to 1000, lets bills from every page be marked, not only
                    // the page on screen.
                    BindManifestAllData();
                    GetManifestAnswersForLOB(dgManifest);
                    GetManifestXML();
                    string errorStatus = string.Empty;
                    DataTable dt = manifestPresenter.UpdateManifestDetailsFromXML(ref errorStatus, "MS-CLS-UNL-TLR", strManifestXML, ref locactionActivityslogtransationID, ManifestID);
                    if (errorStatus == "N")
                    {
                        ManifestTransationID = locactionActivityslogtransationID;
                        // BindManifestData first captures the checkbox state of the full list now
                        // in the grid, then shows the current page again.
                        BindManifestData();
                        this.frmLeaveOnBoardDestination.Close();
                    }
                    else
                    {
                        if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0004")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0027")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0027").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0053")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0053").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA0052")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0052").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9997")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                        }
                        else if (dt.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                        }
                    }
                }
                catch (DataLayerCustomException dtex)
                {
                    DataLayerCustomException(dtex);
                }
                catch (ServiceLayerCustomException svex)
                {
                    MsgBox(svex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    errormsz = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:frmLeaveOnBoardDestination_dgvDestinationMouseup Errormessage: " + ex.Message;
                    MsgBox(errormsz, "MobileSupervisor", false, false);
                }
            }
        }

        /// <summary>
        /// Loads up to 1000 bills with the manifest filter into dtManifest and binds them all at
        /// once; unlike BindManifestData it neither saves the grid's current checkboxes first nor
        /// updates the pager labels.
        /// </summary>
        private void BindManifestAllData()
        {
            lblErrorMsg.Content = string.Empty;
            string errormsz = String.Empty;
            try
            {
                string errorStatus = string.Empty;
                int totalRecords = 0;
                dtManifest = manifestPresenter.GetManifestDetails(ref errorStatus, 1, 1000, "ID", "ASC", ref totalRecords, ManifestID, "*");
                dtManifest.Columns.Add("NA");
                if (dtManifest != null && errorStatus == "N")
                {
                    FormatManifestDataTable();
                    dgManifest.ItemsSource = GetManifAllDataTable().DefaultView;
                }
                else
                {
                    if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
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
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifest.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
            }
            catch (DataLayerCustomException dtex)
            {
                DataLayerCustomException(dtex);
            }
            catch (ServiceLayerCustomException svex)
            {
                MsgBox(svex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                errormsz = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindManifestData Errormessage: " + ex.Message;
                MsgBox(errormsz, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Shows the network error description when the message contains "communication error",
        /// otherwise the exception's own message.
        /// </summary>
        private void DataLayerCustomException(DataLayerCustomException ex)
        {
            if (ex.Errormessage.Contains("communication error"))
            {
                MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
            }
            else
            {
                MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Like GetManifDataTable but copies every row of dtManifest, sets TotalRecords to that
        /// count and does not restore saved answers.
        /// </summary>
        private DataTable GetManifAllDataTable()
        {
            DataTable dtdyamic = new DataTable();
            dtdyamic.Columns.Add("BILLID");
            dtdyamic.Columns.Add("BILLNUMBER");
            dtdyamic.Columns.Add("DESTINATIONDSPNAME");
            dtdyamic.Columns.Add("LOCATIONDISPLAY");
            dtdyamic.Columns.Add("FLAGDISPLAY");
            dtdyamic.Columns.Add("BILLSTATUS");
            dtdyamic.Columns.Add("TOTALPIECESLOADED");
            dtdyamic.Columns.Add("TOTALHUSLOADED");
            dtdyamic.Columns.Add("TOTALWEIGHTLOADED");
            dtdyamic.Columns.Add("TOTALHUSPENDING");
            dtdyamic.Columns.Add("TOTALWEIGHTPENDING");
            dtdyamic.Columns.Add("ISLEAVEONBOARD");
            dtdyamic.Columns.Add("ISLOCKED");
            dtdyamic.Columns.Add("NA");
            dtdyamic.Columns.Add("RBTEXT");
            TotalRecords = dtManifest.Rows.Count;
            int cnt = 0;
            for (int i = 0; i < TotalRecords; i++)
            {
                dtdyamic.ImportRow(dtManifest.Rows[i]);
                if (strLoadFilter == "L")
                {
                    dtdyamic.Rows[cnt]["TOTALPIECESLOADED"] = dtdyamic.Rows[cnt]["TOTALHUSPENDING"] != null ? dtdyamic.Rows[cnt]["TOTALHUSPENDING"] : string.Empty;
                }
                else if (strLoadFilter == "*")
                {
                    dtdyamic.Rows[cnt]["TOTALPIECESLOADED"] = dtdyamic.Rows[cnt]["TOTALHUSLOADED"] != null ? dtdyamic.Rows[cnt]["TOTALHUSLOADED"] : string.Empty;
                }
                else if (strLoadFilter == " ")
                {
                    dtdyamic.Rows[cnt]["TOTALPIECESLOADED"] = dtdyamic.Rows[cnt]["TOTALHUSLOADED"] != null ? dtdyamic.Rows[cnt]["TOTALHUSLOADED"] : string.Empty;
                }
                dtdyamic.Rows[cnt]["BILLNUMBER"] = dtdyamic.Rows[cnt]["BILLNUMBER"] != null ? (dtdyamic.Rows[cnt]["BILLNUMBER"].ToString().Trim()).Substring(0, 3) + "-" + (dtdyamic.Rows[cnt]["BILLNUMBER"].ToString().Trim()).Substring(3) : string.Empty;
                cnt += 1;
            }
            return dtdyamic;
        }

        /// <summary>
        /// Marks each grid item whose destination column (position 2) equals strDestination as
        /// leave-on-board only, with the same add-or-replace rule as GetManifestAnswers. It walks
        /// dg.Items rather than row containers, so rows out of view are included; bills for other
        /// destinations keep whatever is stored.
        /// </summary>
        public void GetManifestAnswersForLOB(DataGrid dg)
        {
            foreach (DataRowView drv in dg.Items)
            {
                string strBillID = string.Empty;
                string strLOB = string.Empty;
                string strLock = string.Empty;
                string strNA = string.Empty;
                string strDest = string.Empty;
                string tempAN = "False";
                strBillID = drv.Row.ItemArray[0].ToString().Trim();
                strDest = drv.Row.ItemArray[2].ToString().Trim();
                if (strDestination == strDest)
                {
                    strLOB = "True";
                    strLock = "False";
                    strNA = "False";
                    tempAN = "False";
                    if (!IsBillIDExist(strBillID))
                    {
                        ManifestQueAns.Add(new QuestionAnswerManifest(strBillID, strLOB, strLock, strNA, tempAN));
                    }
                    else
                    {
                        QuestionAnswerManifest ttQuestionAnswerManifest = new QuestionAnswerManifest(strBillID, strLOB, strLock, strNA, tempAN);
                        if (!IsArrayObjectSame(strBillID, strLOB, strLock, strNA))
                        {
                            int index = GetIndexWithBillID(strBillID);
                            ManifestQueAns.RemoveAt(index);
                            ManifestQueAns.Add(new QuestionAnswerManifest(strBillID, strLOB, strLock, strNA, tempAN));
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Refreshes the active view, found by which view button is painted yellow; the test
        /// compares with the same Brushes.Yellow instance the view handlers assign. Paging returns
        /// to page 1.
        /// </summary>
        private void Refresh_btn1_Click(object sender, RoutedEventArgs e)
        {
            if (button1.Foreground == Brushes.Yellow)
            {
                this.strLoadFilter = "*";
                ResetpageIndex();
                BindManifestData();
                DisplayManifestHeader(_LocationNumber, _DoororBay);
            }
            else if (button2.Foreground == Brushes.Yellow)
            {
                this.strLoadFilter = " ";
                ResetpageIndex();
                BindManifestData();
                DisplayManifestHeader(_LocationNumber, _DoororBay);
            }
            else if (button3.Foreground == Brushes.Yellow)
            {
                this.strLoadFilter = "L";
                ResetpageIndex();
                BindManifestData();
                DisplayManifestHeader(_LocationNumber, _DoororBay);
            }
        }

        /// <summary>
        /// Switches to the bill tab in manifest view without resetting paging. The header lookup
        /// uses the first three characters of _LocationNumber, which must be at least three
        /// characters long.
        /// </summary>
        private void Hyperlink_Loaded(object sender, RoutedEventArgs e)
        {
            button1.Focus();
            button1.Foreground = Brushes.Yellow;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;
            txtHeader.Text = "Select Bills to Leave on Board or Lock - View Manifest";
            tcBill.SelectedIndex = 1;
            this.strLoadFilter = "*";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber.Substring(0, 3), _DoororBay);
        }

        /// <summary>
        /// Same as Hyperlink_Loaded but selects the unloaded view, filter single space.
        /// </summary>
        private void Hyperlink_Pending(object sender, RoutedEventArgs e)
        {
            button2.Focus();
            button2.Foreground = Brushes.Yellow;
            button1.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.LightGray;
            txtHeader.Text = "Select Bills to Leave on Board or Lock - View Unloaded";
            tcBill.SelectedIndex = 1;
            this.strLoadFilter = " ";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber.Substring(0, 3), _DoororBay);
        }

        /// <summary>
        /// Same as Hyperlink_Loaded but selects the on-board view, filter "L".
        /// </summary>
        private void Hyperlink_Active(object sender, RoutedEventArgs e)
        {
            button3.Focus();
            button1.Foreground = Brushes.LightGray;
            button2.Foreground = Brushes.LightGray;
            button3.Foreground = Brushes.Yellow;
            txtHeader.Text = "Select Bills to Leave on Board or Lock - View OnBoard";
            tcBill.SelectedIndex = 1;
            this.strLoadFilter = "L";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber.Substring(0, 3), _DoororBay);
        }

        private void tcBill_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from selectors inside the tabs, such as the grid, so
            // only events raised by tcBill itself are handled.
            if (e.OriginalSource != sender)
            {
                return;
            }
            if (tcBill.SelectedIndex != 0)
            {
                brdPaging.Visibility = System.Windows.Visibility.Visible;
            }
            // With a manifest, tab 1 derives the filter from the header text: the manifest and
            // unloaded titles map to "*" and a space, any other title to "L", which covers both
            // "View On Board" and "View OnBoard".
            if (this.ManifestID != 0)
            {
                if (tcBill.SelectedIndex == 1)
                {
                    if (this.txtHeader.Text == "Select Bills to Leave on Board or Lock - View Manifest")
                    {
                        this.strLoadFilter = "*";
                    }
                    else if (this.txtHeader.Text == "Select Bills to Leave on Board or Lock - View Unloaded")
                    {
                        this.strLoadFilter = " ";
                    }
                    else
                    {
                        this.strLoadFilter = "L";
                    }
                    ResetpageIndex();
                    BindManifestData();
                    button1.Visibility = System.Windows.Visibility.Visible;
                    button2.Visibility = System.Windows.Visibility.Visible;
                    button3.Visibility = System.Windows.Visibility.Visible;
                }
                // Tab 0 hides the view buttons and the paging bar.
                if (tcBill.SelectedIndex == 0)
                {
                    button1.Visibility = System.Windows.Visibility.Hidden;
                    button2.Visibility = System.Windows.Visibility.Hidden;
                    button3.Visibility = System.Windows.Visibility.Hidden;
                    brdPaging.Visibility = System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// A touch on a pro-number button opens the freight bill page for the button's text; empty
        /// content does nothing.
        /// </summary>
        private void Pro_btn_TouchDown(object sender, TouchEventArgs e)
        {
            string bill = ((Button)sender).Content.ToString().Trim();
            if (bill != string.Empty)
            {
                frmFreightBill freighBill = new frmFreightBill(bill);
                NavigationService.Navigate(freighBill);
            }
        }

        /// <summary>
        /// Click counterpart of Pro_btn_TouchDown with the same navigation.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string bill = ((Button)sender).Content.ToString().Trim();
            if (bill != string.Empty)
            {
                frmFreightBill freighBill = new frmFreightBill(bill);
                NavigationService.Navigate(freighBill);
            }
        }
    }
}
