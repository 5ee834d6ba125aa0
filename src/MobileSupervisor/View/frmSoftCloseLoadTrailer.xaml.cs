/*
 * Runs the supervisor's soft close of a trailer at a door or bay. The page shows the manifest
 * header and bill grids, a survey wizard (rate pages, then seal, then check pages, then an open
 * summary) and the soft-close action. The constructor creates four presenters that call back into
 * this page. It then loads the manifest header, which sets ManifestID, before the active-bill
 * count that needs it. Survey answers live on the SurveyActionQuestions objects kept in control
 * Tags and are copied into two dictionaries on each Next. Manifest grid choices are kept in
 * ManifestQueAns across pages and serialized to XML on save. Service calls return a DataTable and
 * a status string; the code treats "N" as success and otherwise shows a message chosen by the
 * first row's CODE.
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
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Xml;
using System.Xml.Serialization;

namespace MobileSupervisor.View
{
    /// <summary>
    /// Interaction logic for frmSoftCloseLoadTrailer.xaml
    /// </summary>
    public partial class frmSoftCloseLoadTrailer : Page, ISurveyview, IManifestView, IBillView, ILocationview
    {
        /// <summary>
        /// Each presenter is built with this page as its view, which is why the class implements
        /// the four view interfaces.
        /// </summary>
        private ManifestPresenter manifestPresenter;
        private SurveyPresenter surveryPresenter;
        private BillPresenter billPresenter;
        private LocationPresenter locationPresenter;       
        /// <summary>
        /// Taken from the hold-active object and passed to the attracted-bills query after
        /// conversion to int.
        /// </summary>
        private long _atdoordefinitionid;
        /// <summary>
        /// The same page size slices both the check and rate question lists and scales the progress
        /// figure in CaluculatePercentage.
        /// </summary>
        private const int maxShowRecord = 3; //Show maximum 3 records (Questions + Radiobutton controls) in one page        
        /// <summary>
        /// Backing field for objLoginType, whose getter creates an empty LoginType when this is
        /// null.
        /// </summary>
        private LoginType _logintype;
        /// <summary>
        /// Copied from the hold-active object in the constructor.
        /// </summary>
        private int _facilityid;        
        private string _DoororBay;
        /// <summary>
        /// Full location number from the hold-active object; some filter handlers pass only its
        /// first three characters to DisplayManifestHeader.
        /// </summary>
        private string _LocationNumber;
        /// <summary>
        /// Sent unchanged to ChangeTrailerActivity when the trailer is soft closed.
        /// </summary>
        private string _LocationUpdatedTimestamp;
        /// <summary>
        /// Location id sent to ChangeTrailerActivity on soft close.
        /// </summary>
        private long _locationid;
        /// <summary>
        /// Sum of UNITQUANTITY over the rows GetAttractDataTable copied in its last run, shown by
        /// BindAttractData.
        /// </summary>
        private int pieces; // pieces
        /// <summary>
        /// Sum of WEIGHT over the same rows, reset and rebuilt with pieces.
        /// </summary>
        private int weights; // weights
        /// <summary>
        /// Holds QuestionAnswerManifest entries, one per BillID, so leave-on-board, lock and NA
        /// choices survive manifest paging until GetManifestXML serializes them.
        /// </summary>
        private ArrayList ManifestQueAns = new ArrayList();
        private int MaxPageSize = 1000;
        /// <summary>
        /// Rows per manifest or attracted page; used both as the fetch size sent to the service and
        /// in the local row-count arithmetic.
        /// </summary>
        private int PageSize = 6;
        /// <summary>
        /// Zero-based page counter moved by btnNext_Click and btnPreview_Click and used by
        /// LoadQuestions_back to slice _SurveyQuestions.
        /// </summary>
        private int currentPageIndex = 0;
        /// <summary>
        /// Filled by AddRecordToBillGrid; each call appends ten more entries.
        /// </summary>
        private List<Bill> Bills = new List<Bill>();
        /// <summary>
        /// Kept so BindLocationData can be called again each time the Freight/Location toggle shows
        /// the location panel.
        /// </summary>
        private ZaltatecIT.MobileSupervisor.Services.Entities.HoldActive _objholdActive { get; set; }

        #region Survey Private variables

        public const string catagory_Check = "CKITM";
        public const string catagory_Rate = "RDITM";
        /// <summary>
        /// Set when the last check page passes validation; after that CaluculatePercentage reports
        /// 100%.
        /// </summary>
        private bool isLastPage = false;
        /// <summary>
        /// Zero-based page into _checkQuestions; page n shows items n*3 to n*3+2.
        /// </summary>
        private int checkPageIndex;
        /// <summary>
        /// Zero-based page into _rateQuestions, sliced the same way as checkPageIndex.
        /// </summary>
        private int ratePageIndex;
        private const int maxChkListItem = 4;

        /// <summary>
        /// Control definitions matched to questions by ControlType and CategoryType; without them
        /// the loaders add no controls.
        /// </summary>
        private List<SurveyActionControls> _SurveyActionControls;
        private List<SurveyActionQuestions> _SurveyQuestions;
        /// <summary>
        /// Keyed by QuestionId and holding only answered check questions; its count is shown on the
        /// open page.
        /// </summary>
        private Dictionary<long, SurveyActionQuestions> FinalCheckAnswerList = new Dictionary<long, SurveyActionQuestions>();
        /// <summary>
        /// Keyed by QuestionId and holding only answered rate questions; a non-empty list enables
        /// the rate-page progress figure.
        /// </summary>
        private Dictionary<long, SurveyActionQuestions> FinalRateAnswerList = new Dictionary<long, SurveyActionQuestions>();
        /// <summary>
        /// Source list paged by LoadCheckItemQuestions; when empty, the loader clears the panel and
        /// adds nothing.
        /// </summary>
        private List<SurveyActionQuestions> _checkQuestions = new List<SurveyActionQuestions>();
        /// <summary>
        /// Source list paged by LoadRateItemQuestions, with the same empty-list behavior as
        /// _checkQuestions.
        /// </summary>
        private List<SurveyActionQuestions> _rateQuestions = new List<SurveyActionQuestions>();
        /// <summary>
        /// Items appended to FinalSurveyCheckItems on every GetCheckedSelectedItem call.
        /// </summary>
        private List<SurveyCheckItem> tempFinalSurveyCheckItems = new List<SurveyCheckItem>();
        private List<SurveyCheckItem> FinalSurveyCheckItems = new List<SurveyCheckItem>();
        #endregion

        #region pagesettings
        /// <summary>
        /// One-based page number; with PageSize 6, page 3 covers rows 13 to 18.
        /// </summary>
        private int PageIndex { get; set; }
        /// <summary>
        /// Set from the record count of whichever grid was built last, so attracted and manifest
        /// tabs overwrite each other's value.
        /// </summary>
        private int TotalRecords { get; set; }
        /// <summary>
        /// Zero-based row offset; fetches send startIndex + 1, so offset 6 asks the service for
        /// rows starting at 7.
        /// </summary>
        private int startIndex { get; set; }
        #endregion

        #region Manifest private variables
        /// <summary>
        /// Current page of manifest bills from the service, with an NA column added and flags
        /// turned into booleans by FormatManifestDataTable.
        /// </summary>
        private DataTable dtManifest { get; set; }
        /// <summary>
        /// Total manifest rows reported by the last GetManifestDetails call, copied into
        /// TotalRecords when the grid table is built.
        /// </summary>
        int manifestRecCount { get; set; }

        /// <summary>
        /// All active bills for the manifest; GetAManifDataTable slices it locally by startIndex.
        /// </summary>
        private DataTable dtAManifest { get; set; }
        /// <summary>
        /// Stores the message id returned by the location summary call.
        /// </summary>
        private string strIsFlip { get; set; }
        /// <summary>
        /// Current page of attracted bills; GetAttractDataTable rewrites its ISLOCKED and
        /// BILLNUMBER values in place.
        /// </summary>
        private DataTable dtAttract { get; set; }
        int attractRecCount { get; set; }

        /// <summary>
        /// Built by GetManifestXML and sent by btnSaveManifest_Click.
        /// </summary>
        private string strManifestXML { get; set; }
        /// <summary>
        /// Zero until DisplayManifestHeader reads the header row's ID; tcBill_SelectionChanged
        /// binds nothing while it is zero.
        /// </summary>
        private int ManifestID { get; set; }
        /// <summary>
        /// Transaction id returned by a successful manifest save.
        /// </summary>
        private int ManifestTransationID { get; set; }
        /// <summary>
        /// Manifest view filter: "L" is set for manifest bills, "*" for all bills and a single
        /// space for active bills. It also chooses which totals DisplayManifestHeader and
        /// GetManifDataTable show.
        /// </summary>
        private string strLoadFilter { get; set; }
        #endregion

        #region  IViewInterface

        /// <summary>
        /// Exposed through the view interface and refilled on each GetQuestions call.
        /// </summary>
        public DataTable dtQuestions { get; set; }
        public DataTable dtSurveyControls { get; set; }
        #endregion
        /// <summary>
        /// Reads never return null: the getter replaces a null backing field with a new LoginType
        /// on first access.
        /// </summary>
        public LoginType objLoginType
        {
            get
            {
                if (_logintype == null)
                    _logintype = new LoginType();

                return _logintype;
            }
            set
            {
                _logintype = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="frmSoftCloseLoadTrailer" /> class.
        /// </summary>
        /// <param name="objholdActive">The objhold active.</param>
        public frmSoftCloseLoadTrailer(ZaltatecIT.MobileSupervisor.Services.Entities.HoldActive objholdActive)
        {
            // The handlers below reference named XAML elements, so InitializeComponent must run
            // before any of them.
            InitializeComponent();
            footerUnload.ButtonMouseup += new FooterMenu.MouseUpdelegate(footerUnload_ButtonMouseup);
            hedearOpenUnloadPnl.OnButtonClick += new WindowHeaderPanel.ClickOnButton(hedearOpenUnloadPnl_OnButtonClick);
            // The presenters must exist before DisplayManifestHeader and BindActiveManifestData
            // run at the end of the constructor.
            surveryPresenter = new SurveyPresenter(this);
            manifestPresenter = new ManifestPresenter(this);
            locationPresenter = new LocationPresenter(this);
            billPresenter = new BillPresenter(this);
            stkPnlsurveyMain.Visibility = Visibility.Collapsed;
            // If the application property is missing, the cast stores null, and the getter then
            // hands out a fresh LoginType.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];          
            // Paging starts on page 1 at offset 0 with no known total, and the filter starts as a
            // single space, the active-bills value.
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
            strLoadFilter = " ";
            // The yellow foreground marks the selected filter button; Refresh_btn1_Click reads
            // these colors to pick the filter.
            button2.Focus();
            button2.Foreground = System.Windows.Media.Brushes.Yellow;
            button1.Foreground = System.Windows.Media.Brushes.LightGray;
            button3.Foreground = System.Windows.Media.Brushes.LightGray;
            // The hold-active values are copied into fields because later handlers read the
            // fields, not the object.
            _facilityid = objholdActive.Facilityid;
            _DoororBay = objholdActive.DoororBay;
            _objholdActive = objholdActive;
            _locationid = objholdActive.locationid;
            _LocationNumber = objholdActive.LocationNumber;
            _LocationUpdatedTimestamp = objholdActive.LocationUpdatedTimestamp;
            _atdoordefinitionid = objholdActive.atdoordefinitionid;
            // Reset before the header call so that a failed header lookup leaves ManifestID at 0.
            ManifestID = 0;
            ManifestTransationID = 0;
            // Must run before BindActiveManifestData because it sets ManifestID, which the
            // active-bills call sends.
            DisplayManifestHeader(_LocationNumber, _DoororBay);
            BindActiveManifestData();            
        }
            
        #region Event Handlers

        /// <summary>
        /// Goes back only when the navigation history has an entry; otherwise the click does
        /// nothing.
        /// </summary>
        private void hedearOpenUnloadPnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
        }

        private void footerUnload_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
            // Navigates by relative URI to the role page instead of going back through history.
            this.NavigationService.Navigate(new Uri("Role.xaml", UriKind.Relative));

        }

        #endregion

        #region Binding Bills Grid
        /// <summary>
        /// Appends to Bills rather than replacing it, so each call adds another ten rows.
        /// </summary>
        private void BindBillGrid()
        {
            AddRecordToBillGrid();
        }

        /// <summary>
        /// Every entry gets the same fixed destination, door, flag, units and weight; only the PRO
        /// number varies.
        /// </summary>
        private void AddRecordToBillGrid()
        {
            for (int index = 0; index < 10; index++)
            {
                Bill obj = new Bill();
                // GetRandom(3) returns four characters and GetRandom(7) eight, so the result looks
                // like 0123-04567812.
                obj.ProNumber = GetRandom(3) + "-" + GetRandom(7);
                obj.Destination = "010-CHA";
                obj.Door = "010";
                obj.Flags = "Inspection";
                obj.Units = "3";
                obj.Weight = "3100";
                obj.LOB = "";
                obj.Lock = "";
                Bills.Add(obj);
            }
        }
        private static string GetRandom(int length)
        {
            Random r = new Random();

            // The result always starts with "0", so a length of n gives n + 1 characters.
            string reliveCode = "0";

            for (int index = 0; index < length; index++)
            {
                // Random.Next(0, 9) excludes its upper bound, so each appended digit is 0 to 8.
                reliveCode += r.Next(0, 9);
            }
            return reliveCode;
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Bills.Count / 8 is integer division done before the conversion, so Math.Ceiling gets
            // a whole number. With 10 bills the limit is 10 / 8 = 1, and the index stops at 1.
            if (currentPageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble(Bills.Count / 8))))
                return;
            currentPageIndex++;
        }

        /// <summary>
        /// Stops at zero so the index never goes negative.
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            if (currentPageIndex == 0)
                return;
            currentPageIndex--;
        }

        #endregion

        #region Survey

        /// <summary>
        /// Fetches survey questions and returns the table even when an error was reported, leaving
        /// callers to map whatever came back.
        /// </summary>
        private DataTable GetQuestionsDataTable()
        {
            DataTable dt = null;
            string strResultStatus = string.Empty;
            int intTotalRecords = 0;

            try
            {
                // Asks for rows 1 to 100 with action code "MS-CLS-UNL-TLR", the same code used by
                // the controls query and the manifest save; intTotalRecords is filled but not
                // used.
                dt = surveryPresenter.getSurveyActionQuestions(ref strResultStatus,
                    1,
                    100,
                    ref intTotalRecords,
                    "Y",
                    "MS-CLS-UNL-TLR",
                    "*",
                    "R");
                // Any status other than "N" is an error, and the message is chosen from the CODE
                // column of the first row.
                if (dt == null || strResultStatus != "N")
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
                    else
                    {
                        // Codes without their own branch show a generic text with the row's
                        // HELPMESSAGE appended.
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
            }
            catch (DataLayerCustomException ex)
            {
                // Data-layer errors whose text contains "communication error" get the shared
                // network message; others show their own text.
                if (ex.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                else
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException ssvcex)
            {
                MsgBox(ssvcex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are reported with the class and method name so the popup
                // says where the failure happened.
                string sMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetQuestionsDataTable Errormessage: " + ex.Message;
                MsgBox(sMessage, "MobileSupervisor", false, false);
            }
            return dt;
        }

        /// <summary>
        /// Message box
        /// </summary>
        /// <param name="DialogMsg"></param>
        /// <param name="Title"></param>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            // Shows frmAlertPopUp modally on top. OkButton relabels OK as YES, the cancel button
            // is labelled NO and hidden unless DisplayCancelButton is set. The result is the
            // dialog's answer; an exception, including a null result failing the bool cast,
            // returns false.
            try
            {
                frmAlertPopUp objAlertPopUp = new frmAlertPopUp(DialogMsg, Title);
                objAlertPopUp.Topmost = true;

                if (OkButton)
                    objAlertPopUp.BtnOKText = "YES";

                objAlertPopUp.BtnCancelText = "NO";

                if (!DisplayCancelButton) objAlertPopUp.DisplayCancel = Visibility.Hidden;

                return (bool)objAlertPopUp.ShowDialog();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the questions table and maps each row to a SurveyActionQuestions; on any exception
        /// it shows a message and returns the previous _SurveyQuestions value.
        /// </summary>
        public List<SurveyActionQuestions> GetQuestions()
        {
            string sMessage = string.Empty;
            try
            {
                dtQuestions = GetQuestionsDataTable();
                // Field<long> and Field<string> throw if a column's type differs, so the service
                // schema must give SURVEYQUESTIONID as a long.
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
                sMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetQuestions Errormessage: " + ex.Message;
                MsgBox(sMessage, "MobileSupervisor", false, false);
            }
            return _SurveyQuestions;
        }

        /// <summary>
        /// Same fetch and error mapping as GetQuestionsDataTable, but for the answer-control
        /// definitions tied to the same action code.
        /// </summary>
        private DataTable GetSurveyActionControlsDataTable()
        {
            DataTable dt = null;
            int intTotalRecords = 0;
            string strResultStatus = string.Empty;
            try
            {
                // Only the status and count come back by ref; the count is not used.
                dt = surveryPresenter.getSurveyActionControls(ref strResultStatus, ref intTotalRecords, "MS-CLS-UNL-TLR", "*");

                if (dt == null || strResultStatus != "N")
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
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dt.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
            }
            catch (DataLayerCustomException ex)
            {
                if (ex.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                else
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException ssvcex)
            {
                MsgBox(ssvcex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                string sMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetSurveyActionControlsDataTable Errormessage: " + ex.Message;
                MsgBox(sMessage, "MobileSupervisor", false, false);
            }
            return dt;
        }

        /// <summary>
        /// Turns the control table into SurveyActionControls; a failure shows a message and leaves
        /// _SurveyActionControls as it was.
        /// </summary>
        private void GetSurveyActionControls()
        {
            string sMessage = string.Empty;

            try
            {
                dtSurveyControls = GetSurveyActionControlsDataTable();
                // The five answer texts are joined with commas, and a null text adds nothing.
                // "Yes", "No" and three nulls become "Yes,No,,,".
                _SurveyActionControls = dtSurveyControls.AsEnumerable().Select(row => new SurveyActionControls
                {
                    ControlType = row.Field<string>("SURVEYQUESTIONTYPECODE"),
                    ControlValues = row.Field<string>("ANSWERTEXT1") + "," + row.Field<string>("ANSWERTEXT2") + "," + row.Field<string>("ANSWERTEXT3") + "," + row.Field<string>("ANSWERTEXT4") + "," + row.Field<string>("ANSWERTEXT5"),
                    CategoryType = row.Field<string>("SURVEYCATEGORYCODE")
                }).ToList();
            }
            catch (Exception ex)
            {
                sMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:GetSurveyActionControls Errormessage: " + ex.Message;
                MsgBox(sMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Copies answers from the controls on screen into the two final dictionaries. Answered
        /// questions replace any earlier entry for the same QuestionId; unanswered ones are
        /// removed, so clearing an answer takes it out of the counts.
        /// </summary>
        public void GetAnswers()
        {
            // Only controls on the current page are on the panel, so answers from other pages stay
            // in the dictionaries as they were last recorded.
            foreach (object itm in stkpnlCheck.Children)
            {
                Type objType = itm.GetType();
                // The test compares exact type names, so a subclass of UCToogleButton would not
                // match.
                if (objType.Name == nameof(UCToogleButton))
                {
                    if (!string.IsNullOrEmpty(((itm as UCToogleButton).Tag as SurveyActionQuestions).AnswerValue))
                    {
                        // Remove before Add because Dictionary.Add throws on a duplicate key;
                        // Remove on a missing key just returns false.
                        FinalCheckAnswerList.Remove(((itm as UCToogleButton).Tag as SurveyActionQuestions).QuestionId);
                        FinalCheckAnswerList.Add(((itm as UCToogleButton).Tag as SurveyActionQuestions).QuestionId, ((itm as UCToogleButton).Tag as SurveyActionQuestions));
                    }
                    else if(FinalCheckAnswerList.ContainsKey(((itm as UCToogleButton).Tag as SurveyActionQuestions).QuestionId))
                    {
                        FinalCheckAnswerList.Remove(((itm as UCToogleButton).Tag as SurveyActionQuestions).QuestionId);
                    }
                }
                else if (objType.Name == nameof(RateList))
                {
                    // RB03 and RB05 check questions are shown as RateList in the check panel.
                    SurveyActionQuestions question = (itm as RateList).Tag as SurveyActionQuestions;
                    // Removing first and re-adding only when answered has the same effect as the
                    // toggle branch above.
                    FinalCheckAnswerList.Remove(question.QuestionId);
                    if (!string.IsNullOrEmpty(question.AnswerValue))
                        FinalCheckAnswerList.Add(question.QuestionId, question);
                }
            }
            // The rate panel is handled the same way, but its answers go to FinalRateAnswerList.
            foreach (object itm in stkpnlRate.Children)
            {
                Type objType = itm.GetType();
                if (objType.Name == nameof(RateList))
                {
                    if (!string.IsNullOrEmpty(((itm as RateList).Tag as SurveyActionQuestions).AnswerValue))
                    {
                        FinalRateAnswerList.Remove(((itm as RateList).Tag as SurveyActionQuestions).QuestionId);
                        FinalRateAnswerList.Add(((itm as RateList).Tag as SurveyActionQuestions).QuestionId, ((itm as RateList).Tag as SurveyActionQuestions));
                    }
                    else if(FinalRateAnswerList.ContainsKey(((itm as RateList).Tag as SurveyActionQuestions).QuestionId))
                    {
                        FinalRateAnswerList.Remove(((itm as RateList).Tag as SurveyActionQuestions).QuestionId);
                    }
                }
                else if (objType.Name == nameof(UCToogleButton))
                {
                    // BOLYN rate questions are shown as UCToogleButton in the rate panel.
                    SurveyActionQuestions question = (itm as UCToogleButton).Tag as SurveyActionQuestions;
                    FinalRateAnswerList.Remove(question.QuestionId);
                    if (!string.IsNullOrEmpty(question.AnswerValue))
                        FinalRateAnswerList.Add(question.QuestionId, question);
                }
            }
        }

        /// <summary>
        /// Rebuilds the check panel for the page in checkPageIndex. Each question needs a control
        /// definition with the same ControlType and CategoryType; questions without one, or with a
        /// type not in the switch, are left out. Saved answers are restored so paging back shows
        /// earlier choices.
        /// </summary>
        private void LoadCheckItemQuestions()
        {
            // Cleared first so an early return leaves an empty panel instead of the previous page.
            stkpnlCheck.Children.Clear();

            if (_checkQuestions == null || _checkQuestions.Count == 0)
            {
                return;
            }
            if (_SurveyActionControls == null || _SurveyActionControls.Count == 0)
            {
                return;
            }

            // With checkPageIndex 1 this takes items at indices 3, 4 and 5; a short last page
            // simply yields fewer.
            foreach (var question in _checkQuestions.Skip(maxShowRecord * checkPageIndex).Take(maxShowRecord).ToList())
            {
                // The first definition that matches both codes is used; later duplicates are
                // ignored.
                var control = _SurveyActionControls.FirstOrDefault(p => p.ControlType == question.ControlType && p.CategoryType == question.CategoryType);

                if (control != null)
                {
                    // The switch compares the raw code, so a code with trailing spaces matches no
                    // case here; LoadRateItemQuestions trims before it switches.
                    switch (question.ControlType)
                    {
                        case "BOLYN":
                            {
                                // The question object itself goes in Tag, so answers written by
                                // the handlers land on the shared question instance.
                                UCToogleButton thisToggleButton = new UCToogleButton
                                {
                                    QuestionText = question.Question,
                                    CheckState = null,
                                    ToogleValues = control.ResultValues,
                                    Tag = question
                                };
                                // Handlers are added to each newly built control; cleared controls
                                // leave the panel and are not reused.
                                thisToggleButton.ResetButtonClick += ThisToggleButton_ResetButtonClick;
                                thisToggleButton.OptionChanged += ThisToggleButton_OptionChanged;

                                // A missing answer leaves the toggle with no state; otherwise the
                                // stored text selects the matching option.
                                if (string.IsNullOrEmpty(question.AnswerValue))
                                    thisToggleButton.CheckState = null;
                                else
                                    thisToggleButton.SetSelectedRadioButton(question.AnswerValue);

                                stkpnlCheck.Children.Add(thisToggleButton);
                            }
                            break;
                        // RB05 and RB03 share one branch and differ only in the values supplied by
                        // the control definition.
                        case "RB05":
                        case "RB03":
                            {
                                // RateList takes its option labels from the definition;
                                // OptionChanged writes the chosen label back to the question.
                                RateList thisRateControl = new RateList
                                {
                                    RadioButtonValues = control.ResultValues,
                                    QuestionText = question.Question,
                                    Tag = question
                                };

                                thisRateControl.OptionChanged += ThisRateControl_OptionChanged;
                                thisRateControl.SetSelectedRadioButton(question.AnswerValue);
                                stkpnlCheck.Children.Add(thisRateControl);

                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the rate page visible before the empty checks, so the page shows even when nothing
        /// can be loaded.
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

            // Slices _rateQuestions by ratePageIndex in steps of maxShowRecord, as the check
            // loader does.
            foreach (var question in _rateQuestions.Skip(maxShowRecord * ratePageIndex).Take(maxShowRecord).ToList())
            {
                var control = _SurveyActionControls.FirstOrDefault(p => p.ControlType == question.ControlType && p.CategoryType == question.CategoryType);

                if (control != null)
                {
                    // The code is trimmed here, so padded codes such as "RB03 " still match.
                    switch (question.ControlType.Trim())
                    {
                        case "BOLYN":
                            {
                                UCToogleButton thisToggleButton = new UCToogleButton
                                {
                                    QuestionText = question.Question,
                                    CheckState = null,
                                    ToogleValues = control.ResultValues,
                                    Tag = question
                                };

                                thisToggleButton.ResetButtonClick += ThisToggleButton_ResetButtonClick;
                                thisToggleButton.OptionChanged += ThisToggleButton_OptionChanged;
                                if (string.IsNullOrEmpty(question.AnswerValue))
                                    thisToggleButton.CheckState = null;
                                else
                                    thisToggleButton.SetSelectedRadioButton(question.AnswerValue);

                                stkpnlRate.Children.Add(thisToggleButton);
                            }
                            break;
                        case "RB05":
                        case "RB03":
                            {
                                RateList thisRateControl = new RateList
                                {
                                    RadioButtonValues = control.ResultValues,
                                    QuestionText = question.Question,
                                    Tag = question
                                };

                                thisRateControl.OptionChanged += ThisRateControl_OptionChanged;
                                thisRateControl.SetSelectedRadioButton(question.AnswerValue);
                                stkpnlRate.Children.Add(thisRateControl);

                            }
                            break;
                    }
                }
            }
        }     

        /// <summary>
        /// Builds the check panel from the full _SurveyQuestions list, paged by currentPageIndex
        /// instead of checkPageIndex, using the same control matching as LoadCheckItemQuestions.
        /// </summary>
        private void LoadQuestions_back()
        {
            stkpnlCheck.Children.Clear();

            if (_SurveyQuestions == null || _SurveyQuestions.Count == 0)
            {
                return;
            }
            if (_SurveyActionControls == null || _SurveyActionControls.Count == 0)
            {
                return;
            }

            // currentPageIndex is also the bill-grid page counter, so those buttons move this
            // slice too.
            foreach (var question in _SurveyQuestions.Skip(maxShowRecord * currentPageIndex).Take(maxShowRecord).ToList())
            {
                var control = _SurveyActionControls.FirstOrDefault(p => p.ControlType == question.ControlType && p.CategoryType == question.CategoryType);
                
                if (control != null)
                {
                    switch (question.ControlType)
                    {
                        case "BOLYN":
                            {
                                UCToogleButton thisToggleButton = new UCToogleButton
                                {
                                    QuestionText = question.Question,
                                    CheckState = null,
                                    ToogleValues = control.ResultValues,
                                    Tag = question
                                };

                                thisToggleButton.ResetButtonClick += ThisToggleButton_ResetButtonClick;
                                thisToggleButton.OptionChanged += ThisToggleButton_OptionChanged;
                                if (string.IsNullOrEmpty(question.AnswerValue))
                                    thisToggleButton.CheckState = null;
                                else
                                    thisToggleButton.SetSelectedRadioButton(question.AnswerValue);

                                stkpnlCheck.Children.Add(thisToggleButton);
                            }
                            break;
                        case "RB05":
                        case "RB03":
                            {
                                RateList thisRateControl = new RateList
                                {
                                    RadioButtonValues = control.ResultValues,
                                    QuestionText = question.Question,
                                    Tag = question
                                };

                                thisRateControl.OptionChanged += ThisRateControl_OptionChanged;
                                thisRateControl.SetSelectedRadioButton(question.AnswerValue);

                                stkpnlCheck.Children.Add(thisRateControl);

                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the open-page summary only while that page is visible: answered check and rate
        /// counts and the seal text as entered.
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

        /// <summary>
        /// Sets the progress text and bar for the visible wizard page. The survey branch has its
        /// own explanation; the seal page is a fixed 25%, and the rate page counts up from 0 only
        /// once a rate answer is recorded.
        /// </summary>
        private void CaluculatePercentage()
        {
            int _perc = 0;
            // After the last check page passes validation, isLastPage is true and the else branch
            // shows 100%.
            if (!isLastPage)
            {
                if (stkPnlSurveyPage.Visibility == Visibility.Visible)
                {
                    // On the check pages progress runs from 50% upward in steps of the page size,
                    // scaled to 25 points. With 9 check questions, page 2 gives (2*3*25)/9 + 50 =
                    // 66%. This divides by _checkQuestions.Count, so an empty list stays at 50%.
                    _perc = _perc + (_checkQuestions.Count == 0 ? 0 : ((checkPageIndex  * maxShowRecord ) * 25) / _checkQuestions.Count) + 50;
                }
                else if (stkpnlSealPage.Visibility == Visibility.Visible)
                {
                    // The seal page is a fixed 25%, whatever has been answered.
                    _perc = _perc + 25;
                }
                else if (stkPnlRatePage.Visibility == Visibility.Visible && FinalRateAnswerList.Count > 0)
                {
                    // With 6 rate questions on rate page 1 this gives (1*3*25)/6 = 75/6 = 12 by
                    // integer division.
                    _perc = _perc + ((ratePageIndex * maxShowRecord) * 25) / _rateQuestions.Count ;
                }
                tblPercentage.Text = _perc + " % ";
                // A result of 0 updates the text but leaves the bar width as it was.
                if (_perc > 0)
                {
                    // The bar is that share of the container's rendered width: 66% of a 400-wide
                    // container gives 264.
                    brdStatus.Width = (brdStatusConatainer.ActualWidth * _perc) / 100;
                }
            }
            else
            {
                // The last page forces 100% and a full-width bar, whatever the question counts.
                _perc = 100;
                this.tblPercentage.Text = _perc + " % ";
                brdStatus.Width = brdStatusConatainer.ActualWidth;
            }
            
        }

        /// <summary>
        /// Checks the step radio button of the first visible panel, tested in the order survey,
        /// seal, rate, open, and unchecks the rest.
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

        /// <summary>
        /// Stores the chosen option's content text as the answer and clears any red validation
        /// message.
        /// </summary>
        private void ThisToggleButton_OptionChanged(UCToogleButton sender, RadioButton radioButton, bool? checkedState)
        {
            (sender.Tag as SurveyActionQuestions).AnswerValue = (radioButton.Content).ToString();
            // Clearing tblCheck here removes the message set by btnWzNext_Click once the user
            // answers.
            tblCheck.Text = "";
            tblCheck.Foreground = System.Windows.Media.Brushes.Black;
        }

        /// <summary>
        /// Resetting is left to the control; no answer dictionary changes until the next
        /// GetAnswers.
        /// </summary>
        private void ThisToggleButton_ResetButtonClick(UCToogleButton thisControl, object sender)
        {
            thisControl.ResetValue();
        }

        /// <summary>
        /// Stores the selected label on the question; unlike the toggle handler it leaves tblCheck
        /// alone.
        /// </summary>
        private void ThisRateControl_OptionChanged(RateList sender, RadioButton radioButton, bool? checkedState)
        {
            (sender.Tag as SurveyActionQuestions).AnswerValue = radioButton.Content.ToString();
        }

        /// <summary>
        /// Steps the wizard backward: open page to the last check page, check pages toward the seal
        /// page, seal page to the last rate page, rate pages toward page 0.
        /// </summary>
        private void btnWzBack_Click(object sender, RoutedEventArgs e)
        {
            // Next is shown again because the open page hides it.
            btnWzNext.Visibility = Visibility.Visible;
            if (stkpnlOpenPage.Visibility == Visibility.Visible)
            {
                stkpnlOpenPage.Visibility = Visibility.Collapsed;
                // (Count - 1) / 3 is integer division done before the conversion: 7 questions give
                // 6 / 3 = 2, the page holding the seventh item. An empty list gives -1 / 3 = 0.
                checkPageIndex = Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_checkQuestions.Count - 1) / maxShowRecord)));
                stkPnlSurveyPage.Visibility = Visibility.Visible;
                LoadCheckItemQuestions();
                CheckedRadioButton();
            }
            else if (stkPnlSurveyPage.Visibility == Visibility.Visible)
            {
                // On the first check page the seal panel is shown in place of the survey panel.
                if (checkPageIndex == 0)
                {
                    stkpnlSealPage.Visibility = Visibility.Visible;
                    stkpnlRate.Visibility = Visibility.Collapsed;
                    stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                }
                checkPageIndex--;
                LoadCheckItemQuestions();
                CheckedRadioButton();
            }
            else if (stkpnlSealPage.Visibility == Visibility.Visible)
            {
                // From the seal page, go to the last rate page, found with the same arithmetic as
                // the check pages.
                stkpnlSealPage.Visibility = Visibility.Collapsed;
                ratePageIndex = Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_rateQuestions.Count - 1) / maxShowRecord)));
                stkpnlRate.Visibility = Visibility.Visible;
                LoadRateItemQuestions();
                CheckedRadioButton();
            }
            else
            {
                // Rate pages step back but stop at page 0; Back does nothing on the first rate
                // page.
                if (ratePageIndex == 0)
                    return;
                ratePageIndex--;
                LoadRateItemQuestions();
            }           
        }

        /// <summary>
        /// Moves the wizard forward. Rate pages lead to the seal page, the seal page to check page
        /// 0, and check pages to the open summary. The last rate and check pages first check that
        /// required questions on screen are answered.
        /// </summary>
        private void btnWzNext_Click(object sender, RoutedEventArgs e)
        {
            bool isError = false;
            // Answers are collected before any branch so the counts and the open summary include
            // the current page.
            GetAnswers();
            // The label is reset here; the open-page branches blank it again.
            btnWzNext.Content = "Next";
            // On the open page Next does nothing but hide itself and refresh the summary.
            if (stkpnlOpenPage.Visibility == Visibility.Visible)
            {
                btnWzNext.Content ="";
                btnWzNext.Visibility = Visibility.Hidden;
                LoadValuesOpenTab();
            }
            else if (stkPnlRatePage.Visibility == Visibility.Visible)
            {
                // The last rate page index is (Count - 1) / 3; with 6 questions that is 5 / 3 = 1.
                if (ratePageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_rateQuestions.Count - 1) / maxShowRecord))))
                {
                    foreach (var ctrl in stkpnlRate.Children)
                    {
                        // Only RateList children of stkpnlRate are checked here. A BOLYN question
                        // on a rate page is added as a UCToogleButton and is skipped.
                        if (!(ctrl is RateList))
                            continue;
                        // A question blocks progress only when its answer is empty and IsRequired
                        // is exactly "Y".
                        if (string.IsNullOrEmpty(((ctrl as RateList).Tag as SurveyActionQuestions).AnswerValue))
                        {
                            // Every missing required row on the page is marked red before
                            // returning, not just the first.
                            if (((ctrl as RateList).Tag as SurveyActionQuestions).IsRequired == "Y")
                            {
                                tblCheck.Text = "You have not provided a response for the row(s) highlighted below";
                                tblCheck.Foreground = System.Windows.Media.Brushes.Red;
                                (ctrl as RateList).txtDisName.Foreground = System.Windows.Media.Brushes.Red;
                                isError = true;
                            }
                        }
                    }

                    // On a validation error the user stays on the same page with the rows
                    // highlighted.
                    if (isError)
                    {
                        return;
                    }
                    // The rate and survey panels are collapsed and the seal panel shown; the step
                    // marker and progress then follow.
                    stkPnlRatePage.Visibility = Visibility.Collapsed;
                    stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                    stkpnlSealPage.Visibility = Visibility.Visible;
                    CheckedRadioButton();
                    CaluculatePercentage();
                    isError = false;
                }
                else
                {
                    // Not on the last rate page, so show the next slice and recompute progress.
                    ratePageIndex++;
                    LoadRateItemQuestions();
                    CaluculatePercentage();
                }
            }
            else if (stkpnlSealPage.Visibility == Visibility.Visible)
            {
                stkpnlSealPage.Visibility = Visibility.Collapsed;
                // Entering the check pages from the seal page always starts at check page 0.
                checkPageIndex = 0;
                LoadCheckItemQuestions();
                stkPnlSurveyPage.Visibility = Visibility.Visible;
                CheckedRadioButton();
                CaluculatePercentage(); 
              
            }
            else
            {
                // Same last-page test as the rate branch, but over _checkQuestions.
                if (checkPageIndex == Convert.ToInt32(Math.Ceiling(Convert.ToDouble((_checkQuestions.Count - 1) / maxShowRecord))))
                {
                    foreach (var ctrl in stkpnlCheck.Children)
                    {
                        // Only UCToogleButton children are checked here. RB03 and RB05 questions
                        // added as RateList are skipped.
                        if (!(ctrl is UCToogleButton))
                            continue;
                        // Required BOLYN rows without an answer turn their text red and mark the
                        // page as failing.
                        if (string.IsNullOrEmpty(((ctrl as UCToogleButton).Tag as SurveyActionQuestions).AnswerValue))
                        {
                            if (((ctrl as UCToogleButton).Tag as SurveyActionQuestions).IsRequired == "Y")
                            {
                                tblCheck.Text = "You have not provided a response for the row(s) highlighted below";
                                tblCheck.Foreground = System.Windows.Media.Brushes.Red;
                                (ctrl as UCToogleButton).txtDisplaytext.Foreground = System.Windows.Media.Brushes.Red;
                                isError = true;
                            }
                        }                        
                    }

                    // Stops here so the open page is not shown while required check answers are
                    // missing.
                    if (isError)
                    {
                        return;
                    }

                    // The message is cleared before moving on so the open page does not show stale
                    // red text.
                    tblCheck.Text = "";
                    tblCheck.Foreground = System.Windows.Media.Brushes.Black;
                    stkPnlSurveyPage.Visibility = Visibility.Collapsed;
                    stkpnlOpenPage.Visibility = Visibility.Visible;
                    stkPnlRatePage.Visibility = Visibility.Collapsed;
                    // Set before CaluculatePercentage so the bar jumps to 100%.
                    isLastPage = true;
                    CheckedRadioButton();
                    CaluculatePercentage();
                    // Called after the open panel is made visible, because LoadValuesOpenTab does
                    // nothing while it is hidden.
                    LoadValuesOpenTab();
                    btnWzNext.Content = "";
                    btnWzNext.Visibility = Visibility.Hidden;
                    isError = false;
                }
                else
                {
                    checkPageIndex++;
                    LoadCheckItemQuestions();
                    CaluculatePercentage();
                }
            }
        }

        /// <summary>
        /// Asks for YES/NO confirmation, then calls ChangeTrailerActivity with the soft-close
        /// action code. Success means a null table with status "N" and moves to frmFrame.xaml; any
        /// other result shows a message picked from the first row's CODE.
        /// </summary>
        private void btnSoftClose_Click(object sender, RoutedEventArgs e)
        {
            string strResultStatus = "";
            DataTable dt = null;
            string ssMessage = string.Empty;
            int intNumberofDockedTrailersAtFacility = 0;

            // MsgBox with both flags shows YES and NO, and only YES returns true.
            if (MsgBox("Press YES to Soft Close trailer " + txtTlrID.Text.ToString() + Environment.NewLine + "Warning:Soft Close will stop new Unlocked bills from being dropped to trailer. Use Reverse Soft Close if new move is needed.", "MobileSupervisor", true, true))
            {
                try
                {
                    // The wait cursor is disposed when the using block ends, so it covers only the
                    // service call.
                    using (new WaitCursor())
                    {
                        // Sends the location id, ManifestID and the stored location timestamp,
                        // plus the fixed seal code "OSC-NONE"; the docked-trailer count and
                        // message come back by ref.
                        dt = surveryPresenter.ChangeTrailerActivity(ref strResultStatus, "MS-SFC-LOD-TLR", _locationid, "", "OSC-NONE", ManifestID, _LocationUpdatedTimestamp, "", 0,"N","N",ref intNumberofDockedTrailersAtFacility, ref ssMessage,"N","N","N","N");
                    }
                    // Both conditions must hold; a returned table or another status goes to the
                    // CODE lookup below.
                    if (dt == null && strResultStatus == "N")
                    {
                        NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0002")
                    {
                        // This code shows a fixed sentence instead of the ErrorCodes text.
                        MsgBox("Cannot Close. Status of Door has Changed after starting your Close.", "MobileSupervisor", false, false);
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
                catch (DataLayerCustomException ex)
                {
                    if (ex.Errormessage.Contains("communication error"))
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    else
                        MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (ServiceLayerCustomException ssvcex)
                {
                    MsgBox(ssvcex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    string sMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnOpen_Click Errormessage: " + ex.Message;
                    MsgBox(sMessage, "MobileSupervisor", false, false);
                }
            }
        }

        /// <summary>
        /// Shows the freight panel in place of the survey panel.
        /// </summary>
        private void rdbtnFright_Checked(object sender, RoutedEventArgs e)
        {
            stkPnlsurveyMain.Visibility = Visibility.Collapsed;
            stkPnlFreight.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The branch is chosen by the button's current label, so the text "Freight   &gt;&gt;"
        /// with three spaces must match exactly. The Location view fetches the summary again on
        /// every switch.
        /// </summary>
        private void rdbtnFright_Click(object sender, RoutedEventArgs e)
        {
            if (rdbtnFright.Content.ToString() == "Freight   >>")
            {
                rdbtnFright.Content = "Location   >>";
                Loc.Visibility = Visibility.Visible;
                Fri.Visibility = Visibility.Collapsed;
                // Uses the hold-active object saved in the constructor, not the copied fields.
                BindLocationData(_objholdActive);
            }
            else
            {
                rdbtnFright.Content = "Freight   >>";
                Loc.Visibility = Visibility.Collapsed;
                Fri.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Fills the location panel from the location summary service. The location number is
        /// stripped of its dot part first; any exception shows a message box and leaves the fields
        /// as they were.
        /// </summary>
        private void BindLocationData(ZaltatecIT.MobileSupervisor.Services.Entities.HoldActive objholdActive)
        {
            // The objLoginType getter never returns null, so this body always runs.
            if (objLoginType != null)
            {
                string strResultStatus = string.Empty;
                string strMessageID = string.Empty;
                try
                {
                    string strLocationNumber = string.Empty;
                    // Searches the trimmed text, but an untrimmed number without a dot is used as
                    // is.
                    int TharLocationdIndex = objholdActive.LocationNumber.Trim().IndexOf(".");

                    // Remove(index, 2) drops the dot and the one character after it, so "12.3"
                    // becomes "12". A number ending in a dot makes Remove throw, which the general
                    // catch reports.
                    strLocationNumber = TharLocationdIndex == -1 ? objholdActive.LocationNumber : objholdActive.LocationNumber.Trim().Remove(TharLocationdIndex, 2);

                    // Facility id and door-or-bay come from the hold object; the message id comes
                    // back by ref.
                    DataTable LocationSummary = locationPresenter.getLocationSummary(ref strResultStatus, objholdActive.Facilityid, objholdActive.DoororBay, strLocationNumber, ref strMessageID);

                    // Only the first summary row is read; success needs a non-null table and
                    // status "N".
                    if (LocationSummary != null && strResultStatus == "N")
                    {
                        // The returned message id is stored in strIsFlip.
                        strIsFlip = strMessageID;

                        tbDoor.Text = strLocationNumber;
                        // A unit of "*None" is displayed as VACANT; any other unit is shown
                        // trimmed.
                        tbTrailer.Text = LocationSummary.Rows[0]["UNIT"].ToString().Trim() == "*None" ? "VACANT" : LocationSummary.Rows[0]["UNIT"].ToString().Trim();
                        tbOrigin.Text = LocationSummary.Rows[0]["ORIGINSHORTNAME"].ToString();
                        tbDestination.Text = LocationSummary.Rows[0]["DESTINATIONSHORTNAME"].ToString();
                        tbDefination.Text = LocationSummary.Rows[0]["USEDISPLAY"].ToString();
                        tbOwner.Text = LocationSummary.Rows[0]["LOCATIONOWNERPROFILE"].ToString();
                        // A database null comes back as DBNull.Value, which passes the != null
                        // test and prints as empty text, so a missing count shows blank rather
                        // than "0".
                        tbHTxt.Text = LocationSummary.Rows[0]["FLAGCLASSCODE1"] != null ? LocationSummary.Rows[0]["FLAGCLASSCODE1"].ToString().Trim() : string.Empty;
                        tbHTxtCount.Text = LocationSummary.Rows[0]["FLAGCLASSCOUNT1"] != null ? LocationSummary.Rows[0]["FLAGCLASSCOUNT1"].ToString().Trim() : "0";
                        tbCTxt.Text = LocationSummary.Rows[0]["FLAGCLASSCODE2"] != null ? LocationSummary.Rows[0]["FLAGCLASSCODE2"].ToString().Trim() : string.Empty;
                        tbCTxtCount.Text = LocationSummary.Rows[0]["FLAGCLASSCOUNT2"] != null ? LocationSummary.Rows[0]["FLAGCLASSCOUNT2"].ToString().Trim() : "0";
                        tbGTxt.Text = LocationSummary.Rows[0]["FLAGCLASSCODE3"] != null ? LocationSummary.Rows[0]["FLAGCLASSCODE3"].ToString().Trim() : string.Empty;
                        tbGTxtCount.Text = LocationSummary.Rows[0]["FLAGCLASSCOUNT3"] != null ? LocationSummary.Rows[0]["FLAGCLASSCOUNT3"].ToString().Trim() : "0";
                        tbNTxt.Text = LocationSummary.Rows[0]["FLAGCLASSCODE4"] != null ? LocationSummary.Rows[0]["FLAGCLASSCODE4"].ToString().Trim() : string.Empty;
                        tbNTxtCount.Text = LocationSummary.Rows[0]["FLAGCLASSCOUNT4"] != null ? LocationSummary.Rows[0]["FLAGCLASSCOUNT4"].ToString().Trim() : "0";
                        tbOTxt.Text = LocationSummary.Rows[0]["FLAGCLASSCODE5"] != null ? LocationSummary.Rows[0]["FLAGCLASSCODE5"].ToString().Trim() : string.Empty;
                        tbOTxtCount.Text = LocationSummary.Rows[0]["FLAGCLASSCOUNT5"] != null ? LocationSummary.Rows[0]["FLAGCLASSCOUNT5"].ToString().Trim() : "0";
                        LocStatustxt.Text = LocationSummary.Rows[0]["LOCACTIVITYSHORTDESC"] != null ? LocationSummary.Rows[0]["LOCACTIVITYSHORTDESC"].ToString().Trim() : string.Empty;
                    }
                    else if (LocationSummary.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (LocationSummary.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (LocationSummary.Rows[0]["CODE"].ToString() == "FMA0035")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0035").ToString(), "MobileSupervisor", false, false);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + LocationSummary.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (DataLayerCustomException cex)
                {
                    MsgBox(cex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (ServiceLayerCustomException ssvcex)
                {
                    MsgBox(ssvcex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    string sMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindReasonsData Errormessage: " + ex.Message;
                    MsgBox(sMessage, "MobileSupervisor", false, false);
                }
            }
        }

        /// <summary>
        /// Shows the survey panel in place of the freight panel.
        /// </summary>
        private void rbtnSurvey_Checked(object sender, RoutedEventArgs e)
        {
            stkPnlFreight.Visibility = Visibility.Collapsed;
            stkPnlsurveyMain.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Entering the check step shows "Next" again.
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
        /// The open step has no next page, so the button is blanked and hidden.
        /// </summary>
        private void rbtnOpen_Checked(object sender, RoutedEventArgs e)
        {
            btnWzNext.Content = "";
            btnWzNext.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Same guarded back navigation as the header button.
        /// </summary>
        private void btnback_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
                NavigationService.GoBack();
        }

        /// <summary>
        /// Handles the on-screen keypad for the seal number. Digit keys append their digit, OK
        /// shows btnOpen when text is present and X deletes the last character. The key label is
        /// read from the Border's TextBlock child.
        /// </summary>
        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The placeholder text is cleared on the first key press so digits are not appended to
            // it.
            if (txtVarifyNumber.Text == "Verify Seal Number")
            {
                txtVarifyNumber.Clear();
            }
            // If the sender is not a Border holding a TextBlock, the as-casts yield null and
            // reading Text throws.
            string bordertext = ((((sender as Border).Child) as TextBlock).Text);

            // Every digit case appends the label, so "1" then "2" gives "12".
            switch (bordertext)
            {
                case "1":
                    this.txtVarifyNumber.Text = txtVarifyNumber.Text + ((((sender as Border).Child) as TextBlock).Text);
                    break;
                case "2":
                    this.txtVarifyNumber.Text = txtVarifyNumber.Text + ((((sender as Border).Child) as TextBlock).Text);
                    break;
                case "3":
                    this.txtVarifyNumber.Text = txtVarifyNumber.Text + ((((sender as Border).Child) as TextBlock).Text);
                    break;
                case "4":
                    this.txtVarifyNumber.Text = txtVarifyNumber.Text + ((((sender as Border).Child) as TextBlock).Text);
                    break;
                case "5":
                    this.txtVarifyNumber.Text = txtVarifyNumber.Text + ((((sender as Border).Child) as TextBlock).Text);
                    break;
                case "6":
                    this.txtVarifyNumber.Text = txtVarifyNumber.Text + ((((sender as Border).Child) as TextBlock).Text);
                    break;
                case "7":
                    this.txtVarifyNumber.Text = txtVarifyNumber.Text + ((((sender as Border).Child) as TextBlock).Text);
                    break;
                case "8":
                    this.txtVarifyNumber.Text = txtVarifyNumber.Text + ((((sender as Border).Child) as TextBlock).Text);
                    break;
                case "9":
                    this.txtVarifyNumber.Text = txtVarifyNumber.Text + ((((sender as Border).Child) as TextBlock).Text);
                    break;
                case "0":
                    this.txtVarifyNumber.Text = txtVarifyNumber.Text + ((((sender as Border).Child) as TextBlock).Text);
                    break;
                case "OK":
                    // btnResult is fixed at true, so a non-empty number shows btnOpen.
                    bool btnResult = true;
                    // OK with an empty entry changes nothing.
                    if ((txtVarifyNumber.Text.Length) > 0)
                    {
                        if (btnResult)
                        {
                            btnOpen.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            btnOpen.Visibility = Visibility.Collapsed;
                        }
                    }
                    break;
                case "X":
                    // X on an empty entry does nothing, which keeps Remove from getting a -1
                    // index.
                    if ((txtVarifyNumber.Text.Length) == 0)
                        break;
                    // Drops only the last character: "123" becomes "12".
                    this.txtVarifyNumber.Text = txtVarifyNumber.Text.Remove(txtVarifyNumber.Text.Length - 1);
                    // Once the entry is empty, btnOpen is hidden again.
                    if ((txtVarifyNumber.Text.Length) < 1)
                        btnOpen.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Marks an item as selected by giving the Border that holds the image's StackPanel the
        /// selected style and copying the image's Tag to it.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The image must sit in a StackPanel inside a Border; any other nesting makes a cast
            // yield null and the assignment throw.
            if (sender is Image)
            {
                (((sender as Image).Parent as StackPanel).Parent as Border).Style = FindResource("BorderSelectedCompltedItms") as Style;
                (((sender as Image).Parent as StackPanel).Parent as Border).Tag = (sender as Image).Tag;
            }
        }

        /// <summary>
        /// Undoes the selection style, using the same image-in-StackPanel-in-Border layout.
        /// </summary>
        private void ImageUnCheck_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Image)
            {
                (((sender as Image).Parent as StackPanel).Parent as Border).Style = FindResource("BorderDetailItems") as Style;
                (((sender as Image).Parent as StackPanel).Parent as Border).Tag = (sender as Image).Tag;
            }
        }

        /// <summary>
        /// Appends tempFinalSurveyCheckItems to FinalSurveyCheckItems and returns the combined
        /// list.
        /// </summary>
        public List<SurveyCheckItem> GetCheckedSelectedItem()
        {
            List<SurveyCheckItem> ttFinallist = new List<SurveyCheckItem>();
            // ttFinallist gets a copy of the items taken before the append and is not returned.
            FinalSurveyCheckItems.ForEach(p => { ttFinallist.Add(p); });

            // Each call appends the temp items again, so calling twice leaves them in the list
            // twice.
            foreach (SurveyCheckItem item in tempFinalSurveyCheckItems)
            {
                FinalSurveyCheckItems.Add(item);
            }
            // The returned list is the field itself, so changes by the caller affect later calls.
            return FinalSurveyCheckItems;
        }

        #endregion

        /// <summary>
        /// Depth-first search of the visual tree for the first element of type T. Each child is
        /// tested before its subtree, and later siblings are searched only after earlier subtrees.
        /// The result is null when nothing matches.
        /// </summary>
        private T FindFirstElementInVisualTree<T>(DependencyObject parentElement) where T : DependencyObject
        {
            // A leaf with no visual children ends this branch of the search.
            var count = VisualTreeHelper.GetChildrenCount(parentElement);

            if (count == 0)
                return null;

            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parentElement, i);

                // A child that is a T is returned at once, without looking inside it for deeper
                // matches.
                if (child != null && child is T)
                {
                    return (T)child;
                }
                else
                {
                    // A null from a subtree means no match there, so the loop goes on to the next
                    // sibling.
                    var result = FindFirstElementInVisualTree<T>(child);
                    if (result != null)
                        return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Verify enables entry and clears the box so a seal number can be typed; the reason code
        /// becomes OSC-VERIFY.
        /// </summary>
        private void rbtnVerify_Checked(object sender, RoutedEventArgs e)
        {
            txtVarifyNumber.IsEnabled = true;
            txtVarifyNumber.Focus();
            txtVarifyNumber.Text = "";
            // txtsealreascode holds the reason code chosen by the seal radio buttons.
            txtsealreascode.Text = "OSC-VERIFY";
            btnOpenKeyPad.IsEnabled = true;
        }

        /// <summary>
        /// Lock puts the fixed word "Lock" in the seal box and disables entry; LoadValuesOpenTab
        /// then shows "Lock" as the seal number.
        /// </summary>
        private void rbtnLock_Checked(object sender, RoutedEventArgs e)
        {
            // The box holds a word, not a number, while Lock or None is chosen.
            txtVarifyNumber.Text = "Lock";
            txtVarifyNumber.IsEnabled = false;
            txtsealreascode.Text = "OSC-LOCK";
            btnOpenKeyPad.IsEnabled = false;
        }

        /// <summary>
        /// None works like Lock, with "None" as the text and OSC-NONE as the code.
        /// </summary>
        private void rbtnNone_Checked(object sender, RoutedEventArgs e)
        {
            txtVarifyNumber.Text = "None";
            txtVarifyNumber.IsEnabled = false;
            txtsealreascode.Text = "OSC-NONE";
            btnOpenKeyPad.IsEnabled = false;
        }

        /// <summary>
        /// New behaves like Verify except that the reason code is OSC-NEW.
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
        /// Opens the numeric keypad as a modal dialog; UpdateSelaText copies its text into the seal
        /// box.
        /// </summary>
        private void btnOpenKeyPad_Click(object sender, RoutedEventArgs e)
        {
            NumericKeyPad numericPad = new NumericKeyPad();
            // Each click makes a new keypad, so the handler is added to a fresh instance every
            // time.
            numericPad.UpdateSealText += UpdateSelaText;
            // ShowDialog blocks until the keypad closes.
            numericPad.ShowDialog();
        }
        /// <summary>
        /// Replaces the whole seal text with the keypad's value, whereas the on-page keypad
        /// appends.
        /// </summary>
        private void UpdateSelaText(string text)
        {
            txtVarifyNumber.Text = text;
        }

        /// <summary>
        /// Goes back one page of whichever grid tab is selected, then rebinds through
        /// UpdateStatusAndBind.
        /// </summary>
        private void btnPrevManifest_Click(object sender, RoutedEventArgs e)
        {
            string sMessage = string.Empty;
            try
            {

                // PageIndex is reduced before the rebind so the row count for a short page uses
                // the new value.
                PageIndex = PageIndex - 1;
                // An offset of 12 becomes 6; an offset of 6 or less becomes 0, since the test is
                // strictly greater.
                if (startIndex > PageSize)
                {
                    startIndex -= PageSize;
                }
                else
                {
                    startIndex = 0;
                }
                // Tab 0 has no paged grid, so nothing is refetched there.
                UpdateStatusAndBind();
            }
            catch (DataLayerCustomException cex)
            {
                if (cex.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                else
                    MsgBox(cex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException ssvcex)
            {
                MsgBox(ssvcex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                sMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnPrevManifest_Click Errormessage: " + ex.Message;
                MsgBox(sMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Goes forward one page of the selected grid tab, then rebinds.
        /// </summary>
        private void btnNextManifest_Click(object sender, RoutedEventArgs e)
        {
            string sMessage = string.Empty;
            try
            {

                // PageIndex goes up by one before the offset is checked.
                PageIndex = PageIndex + 1;
                // With 14 records, offset 0 becomes 6 because 6 < 14.
                if (startIndex + PageSize < TotalRecords)
                {
                    startIndex += PageSize;
                }
                else
                {
                    // If no further page starts inside the total, the offset is set to the start
                    // of the last partial block: 14 records give (14 / 6) * 6 = 12.
                    startIndex = (TotalRecords / PageSize) * PageSize;
                }
                UpdateStatusAndBind();
            }
            catch (DataLayerCustomException cex)
            {
                if (cex.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                else
                    MsgBox(cex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException ssvcex)
            {
                MsgBox(ssvcex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                sMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnNextManifest_Click Errormessage: " + ex.Message;
                MsgBox(sMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Rebinds only the paged tabs: 1 is attracted bills and 2 is the manifest.
        /// </summary>
        private void UpdateStatusAndBind()
        {
            if (tcBill.SelectedIndex == 1)
            {
                BindAttractData();
            }
            else if (tcBill.SelectedIndex == 2)
            {
                BindManifestData();
            }
        }

        #region Unloading Manifest 
        /// <summary>
        /// Bind bills filter
        /// </summary>
        private DataTable GetManifDataTable()
        {
            // Builds the grid's table. GetManifestAnswers reads BILLID, ISLEAVEONBOARD, ISLOCKED
            // and NA at positions 0, 11, 12 and 13, so the column order must stay as listed.
            DataTable dt = new DataTable();
            dt.Columns.Add("BILLID");
            dt.Columns.Add("BILLNUMBER");
            dt.Columns.Add("DESTINATIONDSPNAME");
            dt.Columns.Add("LOCATIONDISPLAY");
            dt.Columns.Add("FLAGDISPLAY");
            dt.Columns.Add("BILLSTATUS");
            dt.Columns.Add("TOTALHUSLOADED");
            dt.Columns.Add("TOTALPIECESLOADED");
            dt.Columns.Add("TOTALWEIGHTLOADED");
            dt.Columns.Add("TOTALHUSPENDING");
            dt.Columns.Add("TOTALWEIGHTPENDING");
            dt.Columns.Add("ISLEAVEONBOARD");
            dt.Columns.Add("ISLOCKED");
            dt.Columns.Add("NA");
            dt.Columns.Add("RBTEXT");
            // The manifest count becomes the shared total used by paging.
            TotalRecords = manifestRecCount;

            // A full page is copied when more rows follow; otherwise the rest is counted from
            // PageIndex: 14 records on page 3 gives 14 - 2*6 = 2.
            int bal = 0;
            if (startIndex + PageSize < TotalRecords)
            {
                bal = PageSize;
            }
            else
            {
                bal = TotalRecords - (PageIndex - 1) * PageSize;
            }

            // Saved choices are written back into dtManifest first, so returning to a page shows
            // the user's earlier edits.
            RestoreManifestAnswers();

            int Index = 0;
            // The loop starts at row 0 because the service already returned only the requested
            // page.
            for (int index = 0; index < bal; index++)
            {
                dt.ImportRow(dtManifest.Rows[index]);
                // Column TOTALPIECESLOADED is reused for display: loaded handling units for "L",
                // pending ones for "*" and " ".
                if (strLoadFilter == "L")
                {
                    dt.Rows[Index]["TOTALPIECESLOADED"] = dt.Rows[Index]["TOTALHUSLOADED"] != null ? dt.Rows[Index]["TOTALHUSLOADED"] : string.Empty;
                }
                else if (strLoadFilter == "*")
                {
                    dt.Rows[Index]["TOTALPIECESLOADED"] = dt.Rows[Index]["TOTALHUSPENDING"] != null ? dt.Rows[Index]["TOTALHUSPENDING"] : string.Empty;
                }
                else if (strLoadFilter == " ")
                {
                    dt.Rows[Index]["TOTALPIECESLOADED"] = dt.Rows[Index]["TOTALHUSPENDING"] != null ? dt.Rows[Index]["TOTALHUSPENDING"] : string.Empty;
                }

                // A dash is put after the first three characters: "0241568101" becomes
                // "024-1568101". A value shorter than three characters makes Substring throw,
                // which BindManifestData's catch reports.
                dt.Rows[Index]["BILLNUMBER"] = dt.Rows[Index]["BILLNUMBER"] != null ? (dt.Rows[Index]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dt.Rows[Index]["BILLNUMBER"].ToString().Trim().Substring(3)) : string.Empty;
                Index++;
            }
            return dt;
        }

        /// <summary>
        /// Fetches one page of bills attracted by the door definition, sorted by LOCATIONDISPLAY
        /// ascending, and binds the attracted grid, totals and paging controls. Error codes go to
        /// popups, except the no-data code, which sets an inline label.
        /// </summary>
        private void BindAttractData()
        {
            string strResultStatus = string.Empty;
            lblErrorMsg.Content = string.Empty;
            try
            {
                string sMessage = string.Empty;
                int intTotalRecords = 0;
                // The service offset is one-based, so startIndex 6 asks for rows from 7. The
                // definition id is narrowed to int.
                dtAttract = billPresenter.getBillsAttractedByDefinition(ref sMessage, startIndex + 1, PageSize, "LOCATIONDISPLAY", "ASC", ref intTotalRecords, Convert.ToInt32(_atdoordefinitionid), 3);

                // Success needs a non-null table and status "N".
                if (dtAttract != null && sMessage == "N")
                {
                    attractRecCount = intTotalRecords;
                    dgAttract.ItemsSource = GetAttractDataTable().DefaultView;
                    AttractedBills.Text = intTotalRecords.ToString();
                    // The bill count is the full total, while pieces and weight sum only the rows
                    // on this page.
                    AttractedPieces.Text = pieces.ToString();
                    AttractedWeight.Text = weights.ToString();
                    // TotalRecords was just set by GetAttractDataTable, so the pager reflects the
                    // attracted count.
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);
                }
                else if (dtAttract.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtAttract.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtAttract.Rows[0]["CODE"].ToString() == "FMA0007")
                {
                    // This code shows the inline label rather than a popup and leaves the grid as
                    // it was.
                    lblErrorMsg.Content = "No Data meets your search criteria.";
                }
                else
                {
                    MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtAttract.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (DataLayerCustomException cex)
            {
                if (cex.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                else
                    MsgBox(cex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException ssvcex)
            {
                MsgBox(ssvcex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                string sMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindAttractData Errormessage: " + ex.Message;
                MsgBox(sMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Refreshes the manifest grid for the current filter and page. The grid's current choices
        /// are saved first; then the page is fetched, an NA column added, flags normalized and the
        /// display table bound.
        /// </summary>
        private void BindManifestData()
        {
            string strResultStatus = string.Empty;
            lblErrorMsg.Content = string.Empty;
            try
            {
                // Choices on the page being replaced are saved first; without this, edits made on
                // it would be lost on a page change.
                if (dgManifest.HasItems)
                {
                    GetManifestAnswers(dgManifest);
                }

                string sMessage = string.Empty;
                int intTotalRecords = 0;
                // Sorted by ID ascending and filtered by strLoadFilter, starting at the one-based
                // row startIndex + 1.
                dtManifest = manifestPresenter.GetManifestDetails(ref sMessage, startIndex + 1, PageSize, "ID", "ASC", ref intTotalRecords, ManifestID, strLoadFilter);
                // The NA column is added so FormatManifestDataTable and RestoreManifestAnswers
                // have a place to write.
                dtManifest.Columns.Add("NA");
                // The count must be stored before GetManifDataTable, which copies it into
                // TotalRecords.
                if (dtManifest != null && sMessage == "N")
                {
                    manifestRecCount = intTotalRecords;
                    // Flags must be normalized before building the view, since GetManifestAnswers
                    // compares them as "True"/"False".
                    FormatManifestDataTable();
                    // The grid binds to a new DataView of a copied table, not to dtManifest.
                    dgManifest.ItemsSource = GetManifDataTable().DefaultView;
                    CommonMethods.SetPagination(PageSize, PageIndex, TotalRecords, btnNextManifest, btnPreviousManifest, lblOn, lblTotalPg);
                }
                else if (dtManifest.Rows[0]["CODE"].ToString() == "FMA0003")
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
                    // No data clears the grid and the page labels so an old page is not left on
                    // screen.
                    dgManifest.ItemsSource = null;
                    lblOn.Text = "";
                    lblTotalPg.Text = "";
                }
                else
                {
                    MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtManifest.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (DataLayerCustomException cex)
            {
                if (cex.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                else
                    MsgBox(cex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException ssvcex)
            {
                MsgBox(ssvcex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                string sMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindManifestData Errormessage: " + ex.Message;
                MsgBox(sMessage, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Opens the freight bill page for the PRO number held in the hyperlink's NavigateUri.
        /// </summary>
        private void hlnkFrightBill_Click(object sender, RoutedEventArgs e)
        {
            // Only hyperlinks with a NavigateUri lead anywhere; other sources are ignored.
            var obj = e.OriginalSource as Hyperlink;
            if (obj != null && obj.NavigateUri != null)
            {
                string strPRO = string.Empty;
                strPRO = obj.NavigateUri.ToString().Trim();
                if (strPRO != string.Empty)
                {
                    frmFreightBill objfrmFreightBill = new frmFreightBill(strPRO);
                    NavigationService.Navigate(objfrmFreightBill);
                }
            }
        }

        /// <summary>
        /// Saves each visible row's leave-on-board, lock and NA values into ManifestQueAns. New
        /// bills are appended; a bill whose values changed is removed and appended again at the
        /// end.
        /// </summary>
        public void GetManifestAnswers(DataGrid dg)
        {
            // Only rows with generated containers are read, so rows not yet realized by the grid
            // are not saved here.
            foreach (DataGridRow dataRow in GetDataGridRows(dg))
            {
                string BillID = string.Empty;
                string LOBValue = string.Empty;
                string LockValue = string.Empty;
                string NAValue = string.Empty;
                string RBValue = string.Empty;
                // Values are read by position: 0 is BILLID and 11, 12 and 13 are ISLEAVEONBOARD,
                // ISLOCKED and NA in the table from GetManifDataTable.
                BillID = ((DataRowView)(dataRow.DataContext)).Row.ItemArray[0].ToString();
                LOBValue = ((DataRowView)(dataRow.DataContext)).Row.ItemArray[11].ToString();
                LockValue = ((DataRowView)(dataRow.DataContext)).Row.ItemArray[12].ToString();
                NAValue = ((DataRowView)(dataRow.DataContext)).Row.ItemArray[13].ToString();
                // A row with nothing ticked is saved as NA "True" with RBValue "False"; in other
                // cases RBValue stays empty.
                if (LOBValue == "False" && LockValue == "False" && NAValue == "False")
                {
                    LOBValue = "False";
                    LockValue = "False";
                    NAValue = "True";
                    RBValue = "False";
                }
                // An absent bill is simply appended.
                if (!IsBillIDExist(BillID))
                {
                    ManifestQueAns.Add(
                        new QuestionAnswerManifest(
                            BillID,
                            LOBValue,
                            LockValue,
                            NAValue,
                            RBValue));

                }
                else
                {
                    QuestionAnswerManifest temp = new QuestionAnswerManifest(
                             BillID,
                             LOBValue,
                             LockValue,
                             NAValue,
                             RBValue);
                    // Only a change in LOB, Lock or NA replaces the entry; RBValue is not part of
                    // the comparison.
                    if (!IsArrayObjectSame(BillID, LOBValue, LockValue, NAValue))
                    {
                        // GetIndexWithBillID gives -1 unless exactly one entry matches; since a
                        // bill is only added when absent, one match is expected.
                        int index = GetIndexWithBillID(BillID);
                        ManifestQueAns.RemoveAt(index);
                        ManifestQueAns.Add(
                        new QuestionAnswerManifest(
                            BillID,
                            LOBValue,
                            LockValue,
                            NAValue,
                            RBValue));
                    }
                }
            }
        }

        /// <summary>
        /// Writes saved LOB, Lock and NA values back into matching dtManifest rows so a refetched
        /// page shows earlier choices.
        /// </summary>
        public void RestoreManifestAnswers()
        {
            // Runs over dtManifest, so it needs the NA column added by BindManifestData.
            foreach (DataRow dtRow in dtManifest.Rows)
            {
                string BillID = dtRow["BILLID"].ToString();
                // Bills never saved keep the flags the service returned.
                if (IsBillIDExist(BillID))
                {
                    int index = GetIndexWithBillID(BillID);
                    QuestionAnswerManifest temp = (QuestionAnswerManifest)ManifestQueAns[index];
                    dtRow["ISLEAVEONBOARD"] = temp.LOB;
                    dtRow["ISLOCKED"] = temp.Lock;
                    dtRow["NA"] = temp.NA;

                }
            }
        }

        /// <summary>
        /// Serializes ManifestQueAns to XML in strManifestXML for the save call.
        /// </summary>
        private void GetManifestXML()
        {
            // Items is filled with the list's current contents, in insertion order.
            QuestionAnswerHeaderManifest topicObj = new QuestionAnswerHeaderManifest();
            topicObj.Items = ManifestQueAns.ToArray();
            // The root is QuestionAnswerHeaderManifest, so its serialization attributes set the
            // element names.
            XmlSerializer ObjSerializer = new XmlSerializer(typeof(QuestionAnswerHeaderManifest));
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // An empty prefix mapped to an empty namespace stops the serializer from adding its
            // default xmlns attributes.
            ns.Add("", "");
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UnicodeEncoding(false, false); // no BOM in a .NET string
            settings.Indent = false;
            // The writer omits its own declaration because one is added by hand below.
            settings.OmitXmlDeclaration = true;

            using (StringWriter textWriter = new StringWriter())
            {
                // The XmlWriter is disposed before the StringWriter is read, which flushes all
                // output into it.
                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
                {
                    ObjSerializer.Serialize(xmlWriter, topicObj, ns);
                }
                // A single-quoted declaration is put in front of the serialized text.
                strManifestXML = @"<?xml version='1.0' ?>" + textWriter.ToString();
            }
        }

        public IEnumerable<DataGridRow> GetDataGridRows(DataGrid grid)
        {
            var itemsSource = grid.ItemsSource;
            // When the grid has no ItemsSource, no rows are yielded. Callers only reach here after
            // checking HasItems or after a bind.
            if (null == itemsSource) yield break;
            foreach (var item in itemsSource)
            {
                // ContainerFromItem returns null for items whose row has not been generated, and
                // these are skipped.
                var row = grid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                if (null != row) yield return row;
            }
        }

        /// <summary>
        /// Builds a table with five fixed rows; its column set and order differ from
        /// GetManifDataTable's.
        /// </summary>
        DataTable GetManifestDataTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("BILLID");
            dt.Columns.Add("BILLNUMBER");
            dt.Columns.Add("DSPNAME");
            dt.Columns.Add("LOCATIONDISPLAY");
            dt.Columns.Add("FLAGDISPLAY");
            dt.Columns.Add("TOTALPIECESLOADED");
            dt.Columns.Add("TOTALWEIGHTLOADED");
            dt.Columns.Add("ISLEAVEONBOARD");
            dt.Columns.Add("ISLOCKED");
            dt.Columns.Add("NA");
            dt.Columns.Add("RBTEXT");
            dt.Rows.Add("001", "024-1568101", "010-CHA", "010.TLR", "Poison", "3", "3100", "N", "Y", "N", "LOB");
            dt.Rows.Add("002", "024-1568001", "010-CHA", "010.BAY", "Misload", "6", "6160", "Y", "N", "N", "LO");
            dt.Rows.Add("003", "053-2489789", "001-RIC", "055.TLR", "Next Day", "4", "1375", "N", "Y", "N", "LOB");
            dt.Rows.Add("004", "024-1568050", "019-ABD", "005.BAY", "Missed Weigh", "1", "250", "Y", "N", "N", "LO");
            dt.Rows.Add("005", "051-1735687", "105-FTM", "820.TLR", "Consumable", "5", "3145", "N", "N", "N", "LOB");

            return dt;
        }

        /// <summary>
        /// Get Attract Bill grid datatable
        /// </summary>
        private DataTable GetAttractDataTable()
        {
            // Builds the attracted grid's table. It also rewrites ISLOCKED to "True"/"False" and
            // formats BILLNUMBER inside dtAttract, and it recomputes pieces and weights.
            DataTable dt = new DataTable();
            dt.Columns.Add("BILLID");
            dt.Columns.Add("LOCATIONDISPLAY");
            dt.Columns.Add("TRAILERNUMBER");
            dt.Columns.Add("STACKPOSITION");
            dt.Columns.Add("BILLNUMBER");
            dt.Columns.Add("DESTINATIONFACILITYDISPLAYNAME");
            dt.Columns.Add("FLAGDISPLAY");
            dt.Columns.Add("UNITQUANTITY");
            dt.Columns.Add("BILLSTATUS");
            dt.Columns.Add("WEIGHT");
            dt.Columns.Add("ISLOCKED");
            // The attracted count becomes the shared TotalRecords, replacing any manifest total.
            TotalRecords = attractRecCount;

            // Same page-size rule as GetManifDataTable: a full page if more rows follow, otherwise
            // the remainder from PageIndex.
            int bal = 0;
            if (startIndex + PageSize < TotalRecords)
            {
                bal = PageSize;
            }
            else
            {
                bal = TotalRecords - (PageIndex - 1) * PageSize;
            }
            pieces = 0;
            weights = 0;
            for (int index = 0; index < bal; index++)
            {
                // Only "Y" becomes "True"; any other value, empty included, becomes "False".
                if (dtAttract.Rows[index]["ISLOCKED"].ToString() == "Y")
                {
                    dtAttract.Rows[index]["ISLOCKED"] = "True";
                }
                else
                {
                    dtAttract.Rows[index]["ISLOCKED"] = "False";
                }
                // A dash is put after the third character, as in the manifest table.
                dtAttract.Rows[index]["BILLNUMBER"] = dtAttract.Rows[index]["BILLNUMBER"] != null ? (dtAttract.Rows[index]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dtAttract.Rows[index]["BILLNUMBER"].ToString().Trim().Substring(3)) : string.Empty;
                // pieces and weights are reset before this loop. Each call adds this page's
                // units and weight to the totals for the current bind.
                pieces = pieces + Convert.ToInt32(dtAttract.Rows[index]["UNITQUANTITY"]);
                weights = weights + Convert.ToInt32(dtAttract.Rows[index]["WEIGHT"]);

                // Values are copied after the changes above, so the grid sees the formatted bill
                // number and lock text.
                dt.ImportRow(dtAttract.Rows[index]);

            }

            return dt;
        }

        /// <summary>
        /// After YES on a confirmation, saves the current page's choices, serializes all saved
        /// choices and sends them with ManifestID. Success stores the returned transaction id and
        /// shows nothing.
        /// </summary>
        private void btnSaveManifest_Click(object sender, RoutedEventArgs e)
        {
            string sMessage = string.Empty;
            // Nothing is saved unless the user answers YES.
            if (MsgBox("Are you sure you want to Save the Manifest?", "MobileSupervisor", true, true))
            {
                try
                {

                    string strResultStatus = string.Empty;
                    int intTransactionID = 0;
                    // The visible page is read first so its unsaved changes are in the XML.
                    GetManifestAnswers(dgManifest);
                    GetManifestXML();
                    // Uses the same action code as the survey queries; the transaction id comes
                    // back by ref.
                    DataTable dt = manifestPresenter.UpdateManifestDetailsFromXML(ref strResultStatus, "MS-CLS-UNL-TLR",strManifestXML, ref intTransactionID, ManifestID);
                    // Only the status decides success; the returned table is read only on failure.
                    if (strResultStatus == "N")
                    {
                        ManifestTransationID = intTransactionID;
                    }
                    else if (dt.Rows[0]["CODE"].ToString() == "FMA0003")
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
                catch (DataLayerCustomException cex)
                {
                    if (cex.Errormessage.Contains("communication error"))
                        MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                    else
                        MsgBox(cex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (ServiceLayerCustomException ssvcex)
                {
                    MsgBox(ssvcex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    sMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:btnSaveManifest_Click Errormessage: " + ex.Message;

                    MsgBox(sMessage, "MobileSupervisor", false, false);
                }
            }
        }

        /// <summary>
        /// True when any saved entry has the given BillID.
        /// </summary>
        private bool IsBillIDExist(string BillID)
        {
            // Cast throws if ManifestQueAns holds anything other than QuestionAnswerManifest.
            var temp = from QuestionAnswerManifest QAM
                       in ManifestQueAns.Cast<QuestionAnswerManifest>()
                       where QAM.BillID == BillID
                       select QAM;
            // Both tests ask whether the sequence is non-empty, so the result equals Any().
            return temp.Any() && temp.Count() > 0;
        }

        /// <summary>
        /// True when a saved entry for the bill has exactly these LOB, Lock and NA strings.
        /// </summary>
        private bool IsArrayObjectSame(string BillID, string LOBValue, string LockValue, string NAValue)
        {
            var temp = from QuestionAnswerManifest QAM
                       in ManifestQueAns.Cast<QuestionAnswerManifest>()
                       where QAM.BillID == BillID && QAM.LOB == LOBValue && QAM.Lock == LockValue && QAM.NA == NAValue
                       select QAM;
            return temp.Any() && temp.Count() > 0;
        }

        /// <summary>
        /// Returns the list index of the bill's entry, or -1 when there is none or more than one.
        /// </summary>
        private int GetIndexWithBillID(string BillID)
        {
            var temp = from QuestionAnswerManifest QAM
                       in ManifestQueAns.Cast<QuestionAnswerManifest>()
                       where QAM.BillID == BillID
                       select QAM;
            // The query is enumerated again by Count and ElementAt.
            if (temp.Any() && temp.Count() == 1)
            {
                return ManifestQueAns.IndexOf(temp.ElementAt(0));
            }
            // -1 passed to RemoveAt would throw, so callers first check that the bill exists.
            return -1;
        }

        /// <summary>
        /// Turns ISLEAVEONBOARD and ISLOCKED into true/false, counting "Y" and "True" as true, and
        /// sets NA true when both are false.
        /// </summary>
        private void FormatManifestDataTable()
        {
            foreach (DataRow row in dtManifest.Rows)
            {
                // A DBNull value passes the != null test but matches neither string, so it becomes
                // false.
                row["ISLEAVEONBOARD"] = (row["ISLEAVEONBOARD"] != null && (row["ISLEAVEONBOARD"].ToString() == "Y" || row["ISLEAVEONBOARD"].ToString() == "True")) ? true : false;
                row["ISLOCKED"] = (row["ISLOCKED"] != null && (row["ISLOCKED"].ToString() == "Y" || row["ISLOCKED"].ToString() == "True")) ? true : false;
                // The two flags were just written as booleans, whose text is "True" or "False", so
                // comparing with "False" works.
                row["NA"] = (row["ISLEAVEONBOARD"].ToString() == "False" && row["ISLOCKED"].ToString() == "False") ? true : false;
            }
        }
        #endregion

        /// <summary>
        /// Looks up the manifest header for a location and fills the header fields, totals and flag
        /// counts. It also sets ManifestID, which every later manifest call needs. Which bill, unit
        /// and weight totals show depends on strLoadFilter.
        /// </summary>
        private void DisplayManifestHeader(string SearchCode, string searchType)
        {
            lblErrorMsg.Content = string.Empty;
            // An empty door-or-bay value skips the whole lookup and leaves ManifestID unchanged.
            if (!string.IsNullOrEmpty(searchType))
            {
                string sMessage = string.Empty;
                try
                {
                    string strResultStatus = string.Empty;
                    // The dot part is removed with the same rule as BindLocationData.
                    int TharLocationdIndex = SearchCode.Trim().IndexOf(".");

                    string strLocationNumber = TharLocationdIndex == -1 ? SearchCode : SearchCode.Trim().Remove(TharLocationdIndex, 2);

                    // The search uses the stripped number and the door-or-bay type.
                    DataTable ManifestHeaderData = manifestPresenter.searchManifest(ref strResultStatus, strLocationNumber, searchType);
                    // Success is decided by status alone, and then only the first row is read.
                    if (strResultStatus == "N")
                    {
                        txtDoor.Text = strLocationNumber;
                        txtTlrID.Text = ManifestHeaderData.Rows[0]["UNIT"] != null ? ManifestHeaderData.Rows[0]["UNIT"].ToString().Trim() : string.Empty;
                        txtManifestID.Text = ManifestHeaderData.Rows[0]["MANIFESTNUMBER"] != null ? MaskNos(ManifestHeaderData.Rows[0]["MANIFESTNUMBER"].ToString().Trim()) : string.Empty;

                        // "L" shows the loaded totals from the header row.
                        if (strLoadFilter == "L")
                        {
                            txtBills.Text = ManifestHeaderData.Rows[0]["TOTALBILLSLOADED"] != null ? ManifestHeaderData.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty;
                            txtUnits.Text = ManifestHeaderData.Rows[0]["TOTALHUSLOADED"] != null ? ManifestHeaderData.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty;
                            // "{0:N0}" adds group separators and no decimals, so 12345 shows as
                            // 12,345 in an en-US culture.
                            txtWt.Text = ManifestHeaderData.Rows[0]["TOTALWEIGHTLOADED"] != null ? string.Format("{0:N0}", ManifestHeaderData.Rows[0]["TOTALWEIGHTLOADED"]) : string.Empty;
                        }
                        else if (strLoadFilter == " ")
                        {
                            // The active filter shows pending minus loaded: 20 pending and 5
                            // loaded bills display 15. An empty value makes Convert.ToInt32 throw,
                            // which the general catch reports.
                            txtBills.Text = (Convert.ToInt32(ManifestHeaderData.Rows[0]["TOTALBILLSPENDING"] != null ? ManifestHeaderData.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty) - Convert.ToInt32(ManifestHeaderData.Rows[0]["TOTALBILLSLOADED"] != null ? ManifestHeaderData.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty)).ToString();
                            txtUnits.Text = (Convert.ToInt32(ManifestHeaderData.Rows[0]["TOTALHUSPENDING"] != null ? ManifestHeaderData.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty) - Convert.ToInt32(ManifestHeaderData.Rows[0]["TOTALHUSLOADED"] != null ? ManifestHeaderData.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty)).ToString();
                            txtWt.Text = (Convert.ToInt32(ManifestHeaderData.Rows[0]["TOTALWEIGHTPENDING"] != null ? ManifestHeaderData.Rows[0]["TOTALWEIGHTPENDING"].ToString().Trim() : string.Empty) - Convert.ToInt32(ManifestHeaderData.Rows[0]["TOTALWEIGHTLOADED"] != null ? ManifestHeaderData.Rows[0]["TOTALWEIGHTLOADED"].ToString().Trim() : string.Empty)).ToString();
                        }
                        else if (strLoadFilter == "*")
                        {
                            // "*" shows the pending totals unchanged.
                            txtBills.Text = ManifestHeaderData.Rows[0]["TOTALBILLSPENDING"] != null ? ManifestHeaderData.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty;
                            txtUnits.Text = ManifestHeaderData.Rows[0]["TOTALHUSPENDING"] != null ? ManifestHeaderData.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty;
                            txtWt.Text = ManifestHeaderData.Rows[0]["TOTALWEIGHTPENDING"] != null ? string.Format("{0:N0}", ManifestHeaderData.Rows[0]["TOTALWEIGHTPENDING"]) : string.Empty;
                        }
                        // Pending and loaded totals are also shown in their own fields, whatever
                        // the filter.
                        TotalBillsPending.Text = ManifestHeaderData.Rows[0]["TOTALBILLSPENDING"] != null ? ManifestHeaderData.Rows[0]["TOTALBILLSPENDING"].ToString().Trim() : string.Empty;
                        TotalPiecesPending.Text = ManifestHeaderData.Rows[0]["TOTALHUSPENDING"] != null ? ManifestHeaderData.Rows[0]["TOTALHUSPENDING"].ToString().Trim() : string.Empty;
                        TotalWeightPending.Text = ManifestHeaderData.Rows[0]["TOTALWEIGHTPENDING"] != null ? string.Format("{0:N0}", ManifestHeaderData.Rows[0]["TOTALWEIGHTPENDING"]) : string.Empty;

                        // The cube value is shown as text with "%" added; it is not parsed.
                        string traileCubeThisLeg = ManifestHeaderData.Rows[0]["TRAILERCUBETHISLEG"] != null ? ManifestHeaderData.Rows[0]["TRAILERCUBETHISLEG"].ToString().Trim() : string.Empty;
                        txtCubicPct.Text = traileCubeThisLeg + "%";
                        // Local weight uses the same separator format as the other weights.
                        txtLocalWght.Text = ManifestHeaderData.Rows[0]["LOCALWEIGHT"] != null ? string.Format("{0:N0}", ManifestHeaderData.Rows[0]["LOCALWEIGHT"]) : string.Empty;

                        TotalBillsLoaded.Text = ManifestHeaderData.Rows[0]["TOTALBILLSLOADED"] != null ? ManifestHeaderData.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty;
                        TotalPiecesLoaded.Text = ManifestHeaderData.Rows[0]["TOTALHUSLOADED"] != null ? ManifestHeaderData.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty;
                        TotalWeightLoaded.Text = ManifestHeaderData.Rows[0]["TOTALWEIGHTLOADED"] != null ? string.Format("{0:N0}", ManifestHeaderData.Rows[0]["TOTALWEIGHTLOADED"]) : string.Empty;

                        Htxt.Text = ManifestHeaderData.Rows[0]["FLAGCLASSCODE1"] != null ? ManifestHeaderData.Rows[0]["FLAGCLASSCODE1"].ToString().Trim() : string.Empty;
                        HtxtCount.Text = ManifestHeaderData.Rows[0]["FLAGCLASSCOUNT1"] != null ? ManifestHeaderData.Rows[0]["FLAGCLASSCOUNT1"].ToString().Trim() : "0";

                        Ctxt.Text = ManifestHeaderData.Rows[0]["FLAGCLASSCODE2"] != null ? ManifestHeaderData.Rows[0]["FLAGCLASSCODE2"].ToString().Trim() : string.Empty;
                        CtxtCount.Text = ManifestHeaderData.Rows[0]["FLAGCLASSCOUNT2"] != null ? ManifestHeaderData.Rows[0]["FLAGCLASSCOUNT2"].ToString().Trim() : "0";

                        Gtxt.Text = ManifestHeaderData.Rows[0]["FLAGCLASSCODE3"] != null ? ManifestHeaderData.Rows[0]["FLAGCLASSCODE3"].ToString().Trim() : string.Empty;
                        GtxtCount.Text = ManifestHeaderData.Rows[0]["FLAGCLASSCOUNT3"] != null ? ManifestHeaderData.Rows[0]["FLAGCLASSCOUNT3"].ToString().Trim() : "0";

                        Ntxt.Text = ManifestHeaderData.Rows[0]["FLAGCLASSCODE4"] != null ? ManifestHeaderData.Rows[0]["FLAGCLASSCODE4"].ToString().Trim() : string.Empty;
                        NtxtCount.Text = ManifestHeaderData.Rows[0]["FLAGCLASSCOUNT4"] != null ? ManifestHeaderData.Rows[0]["FLAGCLASSCOUNT4"].ToString().Trim() : "0";

                        Otxt.Text = ManifestHeaderData.Rows[0]["FLAGCLASSCODE5"] != null ? ManifestHeaderData.Rows[0]["FLAGCLASSCODE5"].ToString().Trim() : string.Empty;
                        OtxtCount.Text = ManifestHeaderData.Rows[0]["FLAGCLASSCOUNT5"] != null ? ManifestHeaderData.Rows[0]["FLAGCLASSCOUNT5"].ToString().Trim() : "0";

                        string totalWeigthPending = string.Empty;

                        totalWeigthPending = (Convert.ToInt32(ManifestHeaderData.Rows[0]["TOTALWEIGHTPENDING"] != null ? ManifestHeaderData.Rows[0]["TOTALWEIGHTPENDING"] : string.Empty) - Convert.ToInt32(ManifestHeaderData.Rows[0]["TOTALWEIGHTLOADED"] != null ? ManifestHeaderData.Rows[0]["TOTALWEIGHTLOADED"] : string.Empty)).ToString();

                        // ManifestID comes from this header row, so a wrong location here sends
                        // every later manifest query to another manifest.
                        ManifestID = ManifestHeaderData.Rows[0]["ID"] != null ? Convert.ToInt32(ManifestHeaderData.Rows[0]["ID"].ToString().Trim()) : 0;
                        txtHeaderTitle.Text = ManifestHeaderData.Rows[0]["histLocationActivityCode"] != null ? ManifestHeaderData.Rows[0]["histLocationActivityCode"].ToString().Trim() : string.Empty;

                    }
                    else if (ManifestHeaderData.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (ManifestHeaderData.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (ManifestHeaderData.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), "MobileSupervisor", false, false);
                    }
                    else if (ManifestHeaderData.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        // Both no-data codes set the inline label instead of opening a popup.
                        lblErrorMsg.Content = "No Data meets your search criteria.";
                    }
                    else if (ManifestHeaderData.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        lblErrorMsg.Content = "No Data meets your search criteria.";
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + ManifestHeaderData.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                    }
                }
                catch (DataLayerCustomException ex)
                {
                    MsgBox(ex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (ServiceLayerCustomException ssvcex)
                {
                    MsgBox(ssvcex.Errormessage.ToString(), "MobileSupervisor", false, false);
                }
                catch (Exception ex)
                {
                    sMessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:DisplayManifestHeader Errormessage: " + ex.Message;
                    MsgBox(sMessage, "MobileSupervisor", false, false);
                }
            }
        }

        /// <summary>
        /// Asks for the active bills of ManifestID and shows their count. The table stays in
        /// dtAManifest for GetAManifDataTable.
        /// </summary>
        private void BindActiveManifestData()
        {
            lblErrorMsg.Content = string.Empty;
            string sMessage = string.Empty;
            int intBillCount = 0;
            try
            {
                string strResultStatus = string.Empty;

                // Called right after DisplayManifestHeader in the constructor and in
                // Refresh_btn1_Click, so ManifestID is already current.
                dtAManifest = manifestPresenter.getActiveBillsForManifest(ref strResultStatus, ManifestID, "D", ref intBillCount);

                // Only the count reaches the screen on success; no grid is bound here.
                if (dtAManifest != null && strResultStatus == "N")
                {
                    TotalBills.Text = intBillCount.ToString();

                }
                else if (dtAManifest.Rows[0]["CODE"].ToString() == "FMA0003")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), "MobileSupervisor", false, false);
                }
                else if (dtAManifest.Rows[0]["CODE"].ToString() == "FMA9999")
                {
                    MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), "MobileSupervisor", false, false);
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
                    MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtAManifest.Rows[0]["HELPMESSAGE"].ToString(), "MobileSupervisor", false, false);
                }
            }
            catch (DataLayerCustomException cex)
            {
                if (cex.Errormessage.Contains("communication error"))
                    MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException", false, false);
                else
                    MsgBox(cex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (ServiceLayerCustomException ssvcex)
            {
                MsgBox(ssvcex.Errormessage.ToString(), "MobileSupervisor", false, false);
            }
            catch (Exception ex)
            {
                string sMessage1 = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:BindManifestData Errormessage: " + ex.Message;
                MsgBox(sMessage1, "MobileSupervisor", false, false);
            }
        }

        /// <summary>
        /// Builds a page from dtAManifest by slicing locally, since that table holds every active
        /// bill, unlike the service-paged manifest and attracted tables.
        /// </summary>
        private DataTable GetAManifDataTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("BILLID");
            dt.Columns.Add("BILLNUMBER");
            dt.Columns.Add("MANIFESTID");
            dt.Columns.Add("MANIFESTNUMBER");
            dt.Columns.Add("CURRENTMOVEID");

            // The total is the full row count of the local table.
            TotalRecords = dtAManifest.Rows.Count;

            int bal = 0;
            // The end row is exclusive: with 14 rows and offset 6 it is 12; with offset 12 it is
            // the full 14.
            if (startIndex + PageSize < TotalRecords)
            {
                bal = startIndex + PageSize;
            }
            else
            {
                bal = TotalRecords;
            }
            int Index = 0;
            // Source rows go from startIndex, while the copy's row index starts at 0.
            for (int index = startIndex; index < bal; index++)
            {
                dt.ImportRow(dtAManifest.Rows[index]);
                // A dash is put after the third character, as in the other bill tables.
                dt.Rows[Index]["BILLNUMBER"] = dt.Rows[Index]["BILLNUMBER"] != null ? (dt.Rows[Index]["BILLNUMBER"].ToString().Trim().Substring(0, 3) + "-" + dt.Rows[Index]["BILLNUMBER"].ToString().Trim().Substring(3)) : string.Empty;
                Index++;
            }
            return dt;
        }

        /// <summary>
        /// Mask Numbers
        /// </summary>
        private string MaskNos(string unMask)
        {
            // Numbers of at least 8 characters without a dash get one after the third: "12345678"
            // becomes "123-45678". Shorter or already dashed values come back unchanged.
            if (!string.IsNullOrEmpty(unMask) && unMask.Length >= 8 && !unMask.Contains('-'))
            {
                return unMask.Substring(0, 3) + "-" + unMask.Substring(3);
            }
            return unMask;
        }

        /// <summary>
        /// Set back page values
        /// </summary>
        private void ResetpageIndex()
        {
            // Returns paging to page 1 at offset 0 before a fresh bind on a tab or filter change.
            PageIndex = 1;
            TotalRecords = 0;
            startIndex = 0;
        }

        /// <summary>
        /// Reacts to tab changes: it shows or hides paging and filter buttons and binds the
        /// attracted or manifest data for the new tab.
        /// </summary>
        private void tcBill_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from selectors inside the tabs, such as the grids; only
            // the tab control's own change passes.
            if (e.OriginalSource != sender)
            {
                return;
            }
            // Tabs 1 and 2 show the pager; tab 0 hides it below, but only once a manifest is
            // known.
            if (tcBill.SelectedIndex != 0)
            {
                brdPaging.Visibility = Visibility.Visible;
            }
            // With no manifest loaded, switching tabs binds nothing.
            if (ManifestID != 0)
            {
                if (tcBill.SelectedIndex == 1)
                {
                    ResetpageIndex();
                    BindAttractData();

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
                // The filter is taken from the panel text, so that text must be set before the tab
                // changes; "View Active Bills" falls to the else branch and gives the single-space
                // filter.
                if (tcBill.SelectedIndex == 2)
                {
                    if (stkManifestPnltext.Text == "View Manifest Bills")
                    {
                        strLoadFilter = "L";
                    }
                    else if (stkManifestPnltext.Text == "View All Bills")
                    {
                        strLoadFilter = "*";
                    }
                    else
                    {
                        strLoadFilter = " ";
                    }
                    // Paging is reset so the new filter starts on its first page.
                    ResetpageIndex();
                    BindManifestData();

                    button1.Visibility = Visibility.Visible;
                    button2.Visibility = Visibility.Visible;
                    button3.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Opens the image's context menu on a left click, placed at the image.
        /// </summary>
        private void MenuItems_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                var image = sender as Image;
                // The sender must be an Image with a ContextMenu; otherwise the next line throws.
                var ctx = image.ContextMenu;
                ctx.PlacementTarget = image;
                ctx.IsOpen = true;
            }
        }       

        #region eventClicks

        /// <summary>
        /// Refresh_loaded method
        /// </summary>
        private void Refresh_Loaded_btn_Click(object sender, RoutedEventArgs e)
        {
            // Rebinds the selected tab; tab 0 only refreshes the header.
            if (tcBill.SelectedIndex == 0)
            {
                DisplayManifestHeader(_LocationNumber, _DoororBay);
            }
            else if(tcBill.SelectedIndex == 1)
            {
                BindAttractData();
            }
            else if (tcBill.SelectedIndex == 2)
            {
                BindManifestData();
            }
            // The header is refreshed again after any tab, so on tab 0 it runs twice.
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }
        /// <summary>
        /// View Manifest
        /// </summary>
        private void View_Manifest_btn_Click(object sender, RoutedEventArgs e)
        {
            // Sets the manifest filter "L", highlights button1 for Refresh_btn1_Click, rebinds the
            // manifest page and refreshes the header with the full location number.
            txtBillsheader.Text = "Manifest Bills";
            txtUnitsheader.Text = "Manifest Units";
            button1.Focus();
            button1.Foreground = System.Windows.Media.Brushes.Yellow;
            button2.Foreground = System.Windows.Media.Brushes.LightGray;
            button3.Foreground = System.Windows.Media.Brushes.LightGray;
            stkManifestPnltext.Text = "View Manifest Bills";
            strLoadFilter = "L";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }
        /// <summary>
        /// View Pending
        /// </summary>
        private void View_Pending_btn_Click(object sender, RoutedEventArgs e)
        {
            // Sets the active filter (a single space), highlights button2 and rebinds, keeping the
            // current page offset.
            txtBillsheader.Text = "Active Bills";
            txtUnitsheader.Text = "Active Units";
            button2.Focus();
            button2.Foreground = System.Windows.Media.Brushes.Yellow;
            button1.Foreground = System.Windows.Media.Brushes.LightGray;
            button3.Foreground = System.Windows.Media.Brushes.LightGray;
            stkManifestPnltext.Text = "View Active Bills";
            strLoadFilter = " ";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber, _DoororBay);
        }
        /// <summary>
        /// View All
        /// </summary>
        private void View_All_btn_Click(object sender, RoutedEventArgs e)
        {
            // Sets the "*" filter and highlights button3; the header is looked up with only the
            // first three characters of the location number.
            txtBillsheader.Text = "All Bills";
            txtUnitsheader.Text = "All Units";
            button3.Focus();
            button1.Foreground = System.Windows.Media.Brushes.LightGray;
            button2.Foreground = System.Windows.Media.Brushes.LightGray;
            button3.Foreground = System.Windows.Media.Brushes.Yellow;
            stkManifestPnltext.Text = "View All Bills";
            strLoadFilter = "*";
            BindManifestData();
            // Substring(0, 3) needs a location number of at least three characters.
            DisplayManifestHeader(_LocationNumber.Substring(0, 3), _DoororBay);
        }

        /// <summary>
        /// Switches to the manifest tab with the "L" filter and button1 highlighted. The header is
        /// looked up with the first three characters of the location number.
        /// </summary>
        private void Hyperlink_Loaded(object sender, RoutedEventArgs e)
        {
            button1.Focus();
            button1.Foreground = System.Windows.Media.Brushes.Yellow;
            button2.Foreground = System.Windows.Media.Brushes.LightGray;
            button3.Foreground = System.Windows.Media.Brushes.LightGray;
            stkManifestPnltext.Text = "View Manifest Bills";
            // If the tab was not already 2, this raises SelectionChanged, which resets paging and
            // binds using the panel text set just above; the explicit bind below then runs again.
            tcBill.SelectedIndex = 2;
            strLoadFilter = "L";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber.Substring(0, 3), _DoororBay);
        }

        /// <summary>
        /// Switches to the manifest tab with the all-bills "*" filter and button3 highlighted.
        /// </summary>
        private void Hyperlink_Pending(object sender, RoutedEventArgs e)
        {
            button3.Focus();
            button1.Foreground = System.Windows.Media.Brushes.LightGray;
            button2.Foreground = System.Windows.Media.Brushes.LightGray;
            button3.Foreground = System.Windows.Media.Brushes.Yellow;
            stkManifestPnltext.Text = "View All Bills";
            tcBill.SelectedIndex = 2;
            strLoadFilter = "*";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber.Substring(0, 3), _DoororBay);
        }

        /// <summary>
        /// Switches to the manifest tab with the active-bills filter and button2 highlighted.
        /// </summary>
        private void Hyperlink_Active(object sender, RoutedEventArgs e)
        {
            button2.Focus();
            button2.Foreground = System.Windows.Media.Brushes.Yellow;
            button1.Foreground = System.Windows.Media.Brushes.LightGray;
            button3.Foreground = System.Windows.Media.Brushes.LightGray;
            stkManifestPnltext.Text = "View Active Bills";
            tcBill.SelectedIndex = 2;
            strLoadFilter = " ";
            BindManifestData();
            DisplayManifestHeader(_LocationNumber.Substring(0, 3), _DoororBay);
        }

        /// <summary>
        /// Refreshes using the filter of whichever button is yellow. It resets paging, rebinds the
        /// manifest page, the header and the active-bill count, then refreshes the header or
        /// attracted grid for tab 0 or 1.
        /// </summary>
        private void Refresh_btn1_Click(object sender, RoutedEventArgs e)
        {
            // The test is an == comparison on brush objects, matching the Brushes.Yellow value the
            // filter handlers assign.
            if (button1.Foreground == System.Windows.Media.Brushes.Yellow)
            {
                strLoadFilter = "L";
                ResetpageIndex();
                BindManifestData();
                DisplayManifestHeader(_LocationNumber, _DoororBay);
                BindActiveManifestData();
            }
            else if (button2.Foreground == System.Windows.Media.Brushes.Yellow)
            {
                strLoadFilter = " ";
                ResetpageIndex();
                BindManifestData();
                DisplayManifestHeader(_LocationNumber, _DoororBay);
                BindActiveManifestData();
            }
            else if (button3.Foreground == System.Windows.Media.Brushes.Yellow)
            {
                strLoadFilter = "*";
                ResetpageIndex();
                BindManifestData();
                DisplayManifestHeader(_LocationNumber, _DoororBay);
                BindActiveManifestData();
            }
            // On tab 0 the header is loaded once more after the filter branch.
            if (tcBill.SelectedIndex == 0)
            {
                DisplayManifestHeader(_LocationNumber, _DoororBay);
            }
            if (tcBill.SelectedIndex == 1)
            {
                ResetpageIndex();
                BindAttractData();
            }
        }

        /// <summary>
        /// Only changes the tab; tcBill_SelectionChanged does the paging reset and the binding.
        /// </summary>
        private void Hyperlink_Attracted(object sender, RoutedEventArgs e)
        {
            tcBill.SelectedIndex = 1;
        }

        private void Tlr_btn_TouchUp(object sender, TouchEventArgs e)
        {
        }

        /// <summary>
        /// Uses the button's trimmed content as the PRO number and opens the freight bill page;
        /// empty content does nothing.
        /// </summary>
        private void Pro_btn_TouchDown(object sender, TouchEventArgs e)
        {
            var obj = ((Button)sender).Content.ToString().Trim();
            if (obj != string.Empty)
            {
                frmFreightBill objfrmFreightBill = new frmFreightBill(obj);
                NavigationService.Navigate(objfrmFreightBill);
            }
        }

        /// <summary>
        /// Same as the touch handler, for mouse clicks.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var obj = ((Button)sender).Content.ToString().Trim();
            if (obj != string.Empty)
            {
                frmFreightBill objfrmFreightBill = new frmFreightBill(obj);
                NavigationService.Navigate(objfrmFreightBill);
            }
        }       

        #endregion
    }
}
