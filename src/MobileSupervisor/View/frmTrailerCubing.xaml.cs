/*
 * Runs a WPF page where a supervisor records how full trailer sections A to D are, as floor and
 * height percentages, and sends them to a cube service. Opening for a hold record finds the
 * manifest at its door or bay, loads any saved cubing, picks a trailer length and fires the lock
 * button, which loads trailer specs and fills the eight entry boxes. A keypad steered by
 * focusOrder writes into the boxes. TextChanged handlers validate each value and recompute local
 * percentages, and a change to the last height runs the service calculation. The save toggle then
 * calculates or updates, carrying totals and the timestamp between calls.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using MobileSupervisor.View.Controls;

namespace MobileSupervisor.View
{

    public partial class frmTrailerCubing : Page, ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces.IManifestView, ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces.ICubeView
    {
        /// <summary>
        /// Digit buffer for the keypad. Keys append to it and it is copied into the box at
        /// focusOrder. It is emptied each time a box receives two or three characters and focus
        /// moves on.
        /// </summary>
        private string _text = "";
        #region [Declarations]
        /// <summary>
        /// Manifest key taken from the ID column by CallSearchManifest and sent by
        /// getManifestCubing and UpdateManifestCubing. It stays 0 when the parameterless
        /// constructor is used, because that path never searches.
        /// </summary>
        private long ManifestID { get; set; }

        /// <summary>
        /// Rows from getTrailerSpecsByLength for the locked length, or null when that lookup
        /// failed.
        /// </summary>
        public DataTable dtTrailerSpecs { set; get; }
        /// <summary>
        /// Saved cubing for ManifestID, or null when none came back or the call failed.
        /// BindTrailerCubicSection expects one row holding per-section floor, height and cube
        /// columns plus the update timestamp.
        /// </summary>
        public DataTable dtManifestCubing { set; get; }

        int TrailerCubeThisLeg { get; set; }
        /// <summary>
        /// Timestamp string read from CHARUPDATETIMESTAMP, or a fixed default when no cubing
        /// exists, and sent with each update. After an update it is replaced by the value the
        /// service hands back through dataLayerError.
        /// </summary>
        String UpdateTimestamp { get; set; }
        /// <summary>
        /// Trailer total cube and this-leg cube from the last service calculation.
        /// UpdateManifestCubing sends these without recomputing, so an update carries whatever the
        /// last calculation returned, or 0 if none ran.
        /// </summary>
        int gbl_TrlTotcube { get; set; }
        int gbl_Trlcubeleg { get; set; }
        /// <summary>
        /// Trailer length read from the saved cubing row. The hold-record constructor uses it to
        /// preselect the combo box.
        /// </summary>
        int TrailerLength { get; set; }
        private ZaltatecIT.MobileSupervisor.Services.Entities.LoginType _logintype = null;
        /// <summary>
        /// Login details shared through Application.Current.Properties. If that entry is missing,
        /// the cast yields null and the getter then hands out a new empty LoginType instead of
        /// null.
        /// </summary>
        public ZaltatecIT.MobileSupervisor.Services.Entities.LoginType objLoginType
        {
            get {
                if (_logintype == null) {
                    _logintype = new ZaltatecIT.MobileSupervisor.Services.Entities.LoginType();
                }
                return _logintype;
            }
            set { _logintype = value; }
        }

        /// <summary>
        /// Four per-section entries in A, B, C, D order. BindTrailerCubicSection reads indexes 0 to
        /// 3 as sections A to D.
        /// </summary>
        private List<CubicSection> lstCubicSection = new List<CubicSection>();
        /// <summary>
        /// Per-section lists built from the saved cubing row and concatenated into lstCubicSection.
        /// In the no-cubing case each one receives a single zero entry.
        /// </summary>
        private List<CubicSection> lstCubicASection = new List<CubicSection>();
        private List<CubicSection> lstCubicBSection = new List<CubicSection>();
        private List<CubicSection> lstCubicCSection = new List<CubicSection>();
        private List<CubicSection> lstCubicDSection = new List<CubicSection>();

        private List<HeightScale> heightScaleList = new List<HeightScale>();
        private string _DoororBay = null;
        private string _LocationNumber = null;

        public delegate void DelUpdateSealText(string text);
        /// <summary>
        /// Callback invoked with the keypad buffer after the X key removes a character. Nothing is
        /// called while it is unset.
        /// </summary>
        public DelUpdateSealText UpdateSealText;
        private string appName = "MobileSupervisor";
        private ZaltatecIT.MobileSupervisor.Presenters.ManifestPresenter manifestPresenter;
        private ZaltatecIT.MobileSupervisor.Presenters.CubePresenter cubePresenter;
        /// <summary>
        /// Slot that keypad keys write to, from 1 to 8. Odd numbers are floors and even numbers are
        /// heights, A through D, so 1 is FloorA, 2 is HeightA and 8 is HeightD. The GotFocus
        /// handlers and the keys keep it in step with the focused box, wrapping from 8 back to 1.
        /// </summary>
        int focusOrder = 1;

        /// <summary>
        /// Specs for the locked trailer length. The percentage methods use the values of its last
        /// element.
        /// </summary>
        private List<TrailerSpec> TrailerSpecList = new List<TrailerSpec>();

        #endregion [Declarations]

        #region [Constructor]
        /// <summary>
        /// Opens without a hold record. The header gets fixed values from the parameterless
        /// CallSearchManifest, ManifestID stays 0, and the first listed trailer length is
        /// preselected with the combo box enabled.
        /// </summary>
        public frmTrailerCubing()
        {
            InitializeComponent();

            // Add event handlers for Home and unload button
            footerUnload.ButtonMouseup += footerUnload_ButtonMouseup;
            headerManagePnl.OnButtonClick += headerManagePnl_OnButtonClick;

            // Create new instances of the Manifest and Cube Presenters
            manifestPresenter = new ZaltatecIT.MobileSupervisor.Presenters.ManifestPresenter(this);
            // Both presenters must exist before BindTrailerLenght and the searches below, which
            // call them.
            cubePresenter = new ZaltatecIT.MobileSupervisor.Presenters.CubePresenter(this);
            objLoginType = (ZaltatecIT.MobileSupervisor.Services.Entities.LoginType)Application.Current.Properties["objLoginType"];

            //Trailer length
            BindTrailerLenght();
            // Index 0 is the first length returned by the service. BindTrailerLenght either leaves
            // at least one item or throws, so this index exists.
            cmbTrailerLength.SelectedIndex = 0;

            // btnLockTrailer_Click only acts while the combo box is enabled.
            cmbTrailerLength.IsEnabled = true;
            CallSearchManifest();
        }

        /// <summary>
        /// Opens for a hold record. The header and ManifestID come from a search by the record's
        /// location and door or bay. The trailer length comes from the saved cubing, else from the
        /// record's length, else from cubicLenght.
        /// </summary>
        public frmTrailerCubing(ZaltatecIT.MobileSupervisor.Services.Entities.HoldActive objholdActive, string cubicLenght)
        {
            InitializeComponent();

            // Add event handlers for Home and unload button
            footerUnload.ButtonMouseup += footerUnload_ButtonMouseup;
            headerManagePnl.OnButtonClick += headerManagePnl_OnButtonClick;

            // Create new instances of the Manifest and Cube Presenters
            manifestPresenter = new ZaltatecIT.MobileSupervisor.Presenters.ManifestPresenter(this);
            cubePresenter = new ZaltatecIT.MobileSupervisor.Presenters.CubePresenter(this);

            // The door or bay becomes the search type and the location number the search key for
            // CallSearchManifest.
            _DoororBay = objholdActive.DoororBay;
            _LocationNumber = objholdActive.LocationNumber;

            objLoginType = (ZaltatecIT.MobileSupervisor.Services.Entities.LoginType)Application.Current.Properties["objLoginType"];

            //Trailer length
            BindTrailerLenght();

            // Must run before getManifestCubing, because that lookup uses the ManifestID this
            // search sets.
            CallSearchManifest(_LocationNumber, _DoororBay);
            // This fetch also sets TrailerLength. The cubing is fetched again later through
            // BindTrailerCubicSection when the lock logic runs.
            dtManifestCubing = getManifestCubing();
            int index = -1;
            // No saved cubing, so the length comes from the hold record. Example with combo items
            // 28, 40, 53: a record length of 53 selects index 2 and cubicLenght is ignored. A
            // record length of 48 is not listed, so index stays -1 and a cubicLenght of "40"
            // selects index 1, or index 0 if 40 is not listed either. A record length of 0 leaves
            // nothing selected.
            if (dtManifestCubing == null)
            {
                int cubenumber;
                if (objholdActive.TrailerLength != 0)
                {
                    // Converts the record's length to int, because IndexOf matches the boxed int
                    // items in the combo box by Equals.
                    Int32.TryParse(objholdActive.TrailerLength.ToString(), out cubenumber);
                    index = cmbTrailerLength.Items.IndexOf(cubenumber);
                    cmbTrailerLength.SelectedIndex = index == -1 ? 0 : index;
                }
                if (objholdActive.TrailerLength == 0)
                {
                    cmbTrailerLength.SelectedIndex = -1;
                }
                else if (index == -1)
                {
                    Int32.TryParse(cubicLenght, out cubenumber);
                    index = cmbTrailerLength.Items.IndexOf(cubenumber);
                    cmbTrailerLength.SelectedIndex = index == -1 ? 0 : index;
                }

            }
            else
            {
                // Saved cubing exists, so the length stored with it is selected, falling back to
                // the first item.
                index = cmbTrailerLength.Items.IndexOf(TrailerLength);
                cmbTrailerLength.SelectedIndex = index == -1 ? 0 : index;
            }

            // The keypad and save button stay hidden until ShowHidePanel, reached through the lock
            // logic, shows them for a valid length.
            bdrKeyPad.Visibility = Visibility.Collapsed;
            btnSave.Visibility = Visibility.Collapsed;
            // Raising Click runs the lock logic as if the button were pressed, provided the combo
            // box is enabled. With a length above 0 it loads specs and fills the boxes. With no
            // selection, SelectedValue converts to 0, so the lock button is only revealed and no
            // warning appears unless that button was already visible.
            btnLock.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        #endregion [Constructor]

        #region[Event controls]
        /// <summary>
        /// The header button returns to the previous page when the navigation journal has one;
        /// otherwise nothing happens.
        /// </summary>
        private void headerManagePnl_OnButtonClick(object sender, MouseButtonEventArgs e)
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }
        /// <summary>
        /// The footer button navigates to Role.xaml.
        /// </summary>
        void footerUnload_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
            NavigationService.Navigate(new Uri("Role.xaml", UriKind.Relative));
        }
        #endregion [Event controls]

        #region[Calculating methods]
        /// <summary>
        /// Computes one section's fill percentage locally and writes it to that section's
        /// percentage box. The section volume is Sectionfeet × TrailerHeight × TrailerWidth. Floor
        /// and height come from the boxes, with empty or non-numeric text counting as 0. Example:
        /// 13 × 9 × 8 = 936. Floor 80 and height 50 give 0.8 × 936 × 0.5 = 374.4, rounded to 374.
        /// Then 374 / 936 × 100 = 39.96, shown as 40. With no specs the volume is 0 and the result
        /// is NaN. A section other than A to D writes nothing.
        /// </summary>
        private void CalculateAllSections(string section)
        {
            double cubicHeight = 0;
            double cubicFloor = 0;
            string cubicCode = string.Empty;

            decimal trailerMaxCubeThisSection;
            decimal sectionSize = 0;
            decimal trailerHeight = 0;
            decimal trailerWidth = 0;

            foreach (TrailerSpec obj in TrailerSpecList)
            {
                cubicCode = obj.SectionCube.ToString();
                sectionSize = obj.Sectionfeet;
                trailerHeight = obj.TrailerHeight;
                trailerWidth = obj.TrailerWidth;
            }
            // The loop keeps only the last spec's section size, height and width; with a single
            // spec row, that row is the locked trailer.
            trailerMaxCubeThisSection = sectionSize * trailerHeight * trailerWidth;
            if (section == "A")
            {
                Double.TryParse(txtHeightA.Text, out cubicHeight);
                Double.TryParse(txtFloorA.Text, out cubicFloor);

            }
            else if (section == "B")
            {
                Double.TryParse(txtHeightB.Text, out cubicHeight);
                Double.TryParse(txtFloorB.Text, out cubicFloor);
            }

            if (section == "C")
            {
                Double.TryParse(txtHeightC.Text, out cubicHeight);
                Double.TryParse(txtFloorC.Text, out cubicFloor);
            }
            if (section == "D")
            {
                Double.TryParse(txtHeightD.Text, out cubicHeight);
                Double.TryParse(txtFloorD.Text, out cubicFloor);
            }

            // Turns the entered percentages into fractions, e.g. 80 becomes 0.8.
            cubicHeight = cubicHeight / 100;
            cubicFloor = cubicFloor / 100;
            // Math.Round uses banker's rounding, so a product of exactly 374.5 becomes 374. Apart
            // from this inner rounding the volume cancels out, so the result stays close to floor
            // × height / 100.
            double dblpercent = Math.Round(Math.Round((cubicFloor) * Convert.ToDouble(trailerMaxCubeThisSection) * (cubicHeight)) / Convert.ToDouble(trailerMaxCubeThisSection) * 100);
            if (section == "A") { txtCubicPercentageA.Text = dblpercent.ToString(); }
            else if (section == "B") { txtCubicPercentageB.Text = dblpercent.ToString(); }
            else if (section == "C") { txtCubicPercentageC.Text = dblpercent.ToString(); }
            else if (section == "D") { txtCubicPercentageD.Text = dblpercent.ToString(); }

        }
        /// <summary>
        /// A height field left empty (cleared with the C key) counts as 0.
        /// </summary>
        private short HeightPct(TextBox txtHeight)
        {
            short height;
            // Int16.TryParse leaves 0 both for empty or non-numeric text and for values outside
            // Int16 range, such as "40000".
            Int16.TryParse(txtHeight.Text, out height);
            return height;
        }
        /// <summary>
        /// Runs when the last height box changes. It refreshes the four local percentages, then
        /// asks the cube service for totals if every floor box has text. The per-section cubes come
        /// back through ref arguments that are not kept; only the total and the leg cube are
        /// stored. After any service call the save button reads Update, so the next save press
        /// sends the update.
        /// </summary>
        private void calcManifestCubing()
        {
            string databaseError = string.Empty;
            string retResult = string.Empty;
            int trailerTotCube = 0;
            int trailerUnLoadCube = 0;
            int trailerLoadedCube = 0;
            int trailerLoadThisLeg = 0;
            int trailerCubeThisLeg = 0;
            int Count = 0;
            DataTable dtOutPut = null;

            // Local percentages are refreshed even when the service call below is skipped.
            CalculateAllSections("A");
            CalculateAllSections("B");
            CalculateAllSections("C");
            CalculateAllSections("D");

            // The service is called only when all four floor fields hold text. A height field left
            // empty (cleared with the C key) counts as 0.
            if (!string.IsNullOrEmpty(txtFloorA.Text) && !string.IsNullOrEmpty(txtFloorB.Text) && !string.IsNullOrEmpty(txtFloorC.Text) && !string.IsNullOrEmpty(txtFloorD.Text))
            {
                // Convert.ToInt16 throws on text that is not a number. The floor TextChanged
                // handlers clear such text, so here each floor box holds an integer no greater
                // than 100. SelectedValue is the chosen length, or 0 when nothing is selected.
                dtOutPut = cubePresenter.calcManifestCubing(ref databaseError, ref Count, Convert.ToInt16(txtFloorA.Text), HeightPct(txtHeightA), ref trailerUnLoadCube, Convert.ToInt16(txtFloorB.Text), HeightPct(txtHeightB), ref trailerLoadedCube, Convert.ToInt16(txtFloorC.Text), HeightPct(txtHeightC), ref trailerLoadThisLeg, Convert.ToInt16(txtFloorD.Text), HeightPct(txtHeightD), ref trailerTotCube, ref trailerCubeThisLeg, Convert.ToInt32(cmbTrailerLength.SelectedValue));

                // "N" means success, and the leg cube is shown. Any value other than "Y" stores
                // the totals in the fields used by the update.
                if (databaseError == "N")
                {
                    TotCube.Text = trailerCubeThisLeg.ToString();
                    gbl_TrlTotcube = trailerTotCube;
                    gbl_Trlcubeleg = trailerCubeThisLeg;
                }
                else if (databaseError == "Y")
                {
                    // When the flag is Y, the first row of the returned table carries the CODE and
                    // HELPMESSAGE columns.
                    string errorCode = dtOutPut.Rows[0]["CODE"].ToString();

                    // Codes in this list show their stored description from ErrorCodes; any other
                    // code shows the service's help text.
                    if ((errorCode == "FMA0003") || (errorCode == "FMA0002") || (errorCode == "FMA0004") || (errorCode == "FMA0008") || (errorCode == "FMA0026") || (errorCode == "FMA0027") || (errorCode == "FMA0052") || (errorCode == "FMA9997"))
                    {
                        MsgBox(ErrorCodes.GetErrorDescription(errorCode).ToString(), appName);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtOutPut.Rows[0]["HELPMESSAGE"].ToString(), appName);
                    }
                }
                else
                {
                    // These two values are what UpdateManifestCubing sends. They are also stored
                    // by a successful calculation.
                    gbl_TrlTotcube = trailerTotCube;
                    gbl_Trlcubeleg = trailerCubeThisLeg;
                }

                btnSave.Content = "Update";

            }
        }
        #endregion[Calculation methods]

        #region[Button events]
        /// <summary>
        /// The save toggle serves as both Calculate and Update, driven by its caption. If the click
        /// leaves it checked and it reads Calculate, it runs the same calculation as
        /// calcManifestCubing and switches the caption to Update. In every other case, including a
        /// click that unchecks it, it sends the update after a confirmation prompt.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string databaseError = string.Empty;
            string retResult = string.Empty;
            int trailerTotCube = 0;
            int trailerUnLoadCube = 0;
            int trailerLoadedCube = 0;
            int trailerLoadThisLeg = 0;
            int trailerCubeThisLeg = 0;
            int Count = 0;
            DataTable dtOutPut = null;

            // sender is cast to ToggleButton. IsChecked is null only for a three-state button,
            // which Convert.ToBoolean turns into false.
            if (Convert.ToBoolean((sender as ToggleButton).IsChecked) && btnSave.Content.ToString() == "Calculate")
            {

                CalculateAllSections("A");
                CalculateAllSections("B");
                CalculateAllSections("C");
                CalculateAllSections("D");

                if (!string.IsNullOrEmpty(txtFloorA.Text) && !string.IsNullOrEmpty(txtFloorB.Text) && !string.IsNullOrEmpty(txtFloorC.Text) && !string.IsNullOrEmpty(txtFloorD.Text))
                {
                    dtOutPut = cubePresenter.calcManifestCubing(ref databaseError, ref Count, Convert.ToInt16(txtFloorA.Text), HeightPct(txtHeightA), ref trailerUnLoadCube, Convert.ToInt16(txtFloorB.Text), HeightPct(txtHeightB), ref trailerLoadedCube, Convert.ToInt16(txtFloorC.Text), HeightPct(txtHeightC), ref trailerLoadThisLeg, Convert.ToInt16(txtFloorD.Text), HeightPct(txtHeightD), ref trailerTotCube, ref trailerCubeThisLeg, Convert.ToInt32(cmbTrailerLength.SelectedValue));

                    if (databaseError == "N")
                    {
                        TotCube.Text = trailerCubeThisLeg.ToString();
                        gbl_TrlTotcube = trailerTotCube;
                        gbl_Trlcubeleg = trailerCubeThisLeg;
                    }
                    else if (databaseError == "Y")
                    {
                        string errorCode = dtOutPut.Rows[0]["CODE"].ToString();

                        // Listed codes show their stored description; any other code shows
                        // HELPMESSAGE from the first row.
                        if ((errorCode == "FMA0003") || (errorCode == "FMA0002") || (errorCode == "FMA0004") || (errorCode == "FMA0008") || (errorCode == "FMA0026") || (errorCode == "FMA0027") || (errorCode == "FMA0052") || (errorCode == "FMA9997") || (errorCode == "FMA9999"))
                        {
                            MsgBox(ErrorCodes.GetErrorDescription(errorCode).ToString(), appName);
                        }
                        else
                        {
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtOutPut.Rows[0]["HELPMESSAGE"].ToString(), appName);
                        }
                    }
                    else
                    {
                        gbl_TrlTotcube = trailerTotCube;
                        gbl_Trlcubeleg = trailerCubeThisLeg;
                    }

                    btnSave.Content = "Update";

                }
            }
            else
            {
                // Passing false asks for confirmation and leaves the page after a successful
                // update.
                UpdateManifestCubing(false);
            }

        }
        /// <summary>
        /// Sends the eight entered values, the last calculated totals, the chosen length,
        /// ManifestID and UpdateTimestamp to the cube service. With prevPage false the user must
        /// answer YES, and a successful update navigates back, or to frmFrame.xaml when there is no
        /// previous page. With prevPage true both the prompt and the navigation are skipped. A NO
        /// answer makes no call and shows nothing.
        /// </summary>
        private void UpdateManifestCubing(bool prevPage)
        {
            string databaseError = string.Empty;
            string dataLayerError = string.Empty;
            DataTable dtOutPut = null;

            bool retconfirm = false;

            if (!prevPage)
            {
                // MsgBox returns true only when the dialog result is true, so a dialog that is
                // closed or fails counts as NO.
                retconfirm = MsgBox("Press YES to Update Cubing for trailer " + txtTrailer.Text.ToString(), appName, true, true);
            }
            else
            {
                retconfirm = true;
            }
            if (retconfirm)
            {
                // The WaitCursor object lives only for the service call, because using disposes it
                // when the block ends.
                using (new Utility.WaitCursor())
                {
                    // The four floor fields must parse as Int16 here; an empty height counts as 0.
                    // The leg cube is narrowed to Int16, so a value above 32767 throws.
                    dtOutPut = cubePresenter.updateManifestCubing(ref databaseError, UpdateTimestamp, ManifestID, Convert.ToInt16(txtFloorA.Text), HeightPct(txtHeightA), Convert.ToInt16(txtFloorB.Text), HeightPct(txtHeightB), Convert.ToInt16(txtFloorC.Text), HeightPct(txtHeightC), Convert.ToInt16(txtFloorD.Text), HeightPct(txtHeightD), Convert.ToInt32(gbl_TrlTotcube), Convert.ToInt64(cmbTrailerLength.SelectedValue), Convert.ToInt16(gbl_Trlcubeleg), ref dataLayerError);
                }
                //Store Update TimeStamp
                UpdateTimestamp = dataLayerError;
            }
            // databaseError is still empty when the user answered NO, so neither branch runs. Only
            // a Y flag shows an error; any other flag counts as success for navigation.
            if (databaseError == "Y")
            {
                string errorCode = dtOutPut.Rows[0]["CODE"].ToString();

                if ((errorCode == "FMA0003") || (errorCode == "FMA0002") || (errorCode == "FMA0004") || (errorCode == "FMA0008") || (errorCode == "FMA0026") || (errorCode == "FMA0027") || (errorCode == "FMA0052") || (errorCode == "FMA9997") || (errorCode == "FMA9999"))
                {
                    MsgBox(ErrorCodes.GetErrorDescription(errorCode).ToString(), appName);
                }
                else if (dtOutPut.Rows[0]["CODE"].ToString() == "FMA0134")
                {
                    // These two codes get fixed messages about cube versus loaded bills and end
                    // the method without navigating.
                    MsgBox("Trailer cube cannot be 0 if bills are loaded.", appName);
                    return;
                }
                else if (dtOutPut.Rows[0]["CODE"].ToString() == "FMA0135")
                {
                    MsgBox("Trailer cube must be 0 if no bills are loaded. Hit Clear and Update the cubing", appName);
                    return;
                }
                else
                {
                    MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtOutPut.Rows[0]["HELPMESSAGE"].ToString(), appName);
                }
            }
            else if (!prevPage && retconfirm)
            {
                // A confirmed, successful update leaves the page.
                if (NavigationService.CanGoBack)
                {
                    NavigationService.GoBack();
                }
                else
                {
                    NavigationService.Navigate(new Uri("frmFrame.xaml", UriKind.Relative));
                }
            }

        }
        /// <summary>
        /// Public entry that zeroes all eight boxes and saves them with no prompt and no
        /// navigation. Each assignment raises TextChanged when the text actually changes. Setting
        /// HeightD last then triggers calcManifestCubing, which refreshes gbl_TrlTotcube and
        /// gbl_Trlcubeleg from the service before UpdateManifestCubing sends them.
        /// </summary>
        public void CubingProcess()
        {
            txtFloorA.Text = "00";
            txtHeightA.Text = "00";
            txtFloorB.Text = "00";
            txtHeightB.Text = "00";
            txtFloorC.Text = "00";
            txtHeightC.Text = "00";
            txtFloorD.Text = "00";
            txtHeightD.Text = "00";
            UpdateManifestCubing(true);
        }
        /// <summary>
        /// Fetches the spec rows for one trailer length. When the flag is N it returns the table.
        /// Otherwise it shows the message for the returned CODE and returns null. Exceptions are
        /// shown in a message box, and the method then returns whatever table it already had, which
        /// is null if the presenter call itself threw.
        /// </summary>
        private DataTable getTrailerSpecsByLength(int Trllength)
        {
            DataTable dtLocalTrl = null;
            string databaseError = "";
            string errormessage = string.Empty;

            try
            {
                dtLocalTrl = cubePresenter.getTrailerSpecsByLength(ref databaseError, Trllength);

                if (dtLocalTrl == null || databaseError != "N")
                {
                    if (dtLocalTrl.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), appName);
                    }
                    else if (dtLocalTrl.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), appName);
                    }
                    else if (dtLocalTrl.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), appName);
                    }
                    else if (dtLocalTrl.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), appName);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtLocalTrl.Rows[0]["HELPMESSAGE"].ToString(), appName);
                    }

                    dtLocalTrl = null;
                }
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException exdtLocalTrl)
            {
                DataLayerCustomException(exdtLocalTrl);
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException exService)
            {
                MsgBox(exService.Errormessage.ToString(), appName);
            }
            catch (Exception x)
            {
                // Generic failures report the page type, the method name and the exception
                // message.
                errormessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:getTrailerSpecsByLength" + " Errormessage: " + x.Message;
                MsgBox(errormessage, appName);
            }

            return dtLocalTrl;
        }
        /// <summary>
        /// Reads the saved cubing for ManifestID. On success it also stores TRAILERLENGTH in
        /// TrailerLength and returns the table; otherwise it returns null after handling the CODE.
        /// FMA0004 shows no message. It sets the save caption to Calculate instead, which
        /// BindTrailerCubicSection treats as the signal to start from zeros.
        /// </summary>
        private DataTable getManifestCubing()
        {
            DataTable dtmanifestCubing = null;
            string databaseError = "";
            string errormessage = string.Empty;

            try
            {
                dtmanifestCubing = cubePresenter.getManifestCubing(ref databaseError, ManifestID);

                if (dtmanifestCubing != null && databaseError == "N")
                {
                    // Convert.ToInt32 needs TRAILERLENGTH to hold a whole number. Blank text makes
                    // it throw, and the generic catch reports that.
                    TrailerLength = Convert.ToInt32((dtmanifestCubing.Rows[0]["TRAILERLENGTH"] != null) ? dtmanifestCubing.Rows[0]["TRAILERLENGTH"].ToString().Trim() : string.Empty);
                }
                else
                {
                    if (dtmanifestCubing.Rows[0]["CODE"].ToString() == "FMA0003")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), appName);
                    }
                    else if (dtmanifestCubing.Rows[0]["CODE"].ToString() == "FMA0004")
                    {
                        btnSave.Content = "Calculate";
                    }
                    else if (dtmanifestCubing.Rows[0]["CODE"].ToString() == "FMA9997")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), appName);
                    }
                    else if (dtmanifestCubing.Rows[0]["CODE"].ToString() == "FMA9999")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), appName);
                    }
                    else if (dtmanifestCubing.Rows[0]["CODE"].ToString() == "FMA0007")
                    {
                        MsgBox(ErrorCodes.GetErrorDescription("FMA0007").ToString(), appName);
                    }
                    else
                    {
                        MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtmanifestCubing.Rows[0]["HELPMESSAGE"].ToString(), appName);
                    }
                    dtmanifestCubing = null;
                }
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException exdtManifestCubing)
            {
                DataLayerCustomException(exdtManifestCubing);
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException exService)
            {
                MsgBox(exService.Errormessage.ToString(), appName);
            }
            catch (Exception x)
            {
                errormessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:getManifestCubing" + " Errormessage: " + x.Message;
                MsgBox(errormessage, appName);
            }

            return dtmanifestCubing;
        }
        /// <summary>
        /// Locks the chosen length and loads everything that depends on it. It acts only while the
        /// combo box is enabled, and a length above 0 disables the box, so later clicks do nothing.
        /// The specs become TrailerSpecList, the blank section list is rebuilt, and ShowHidePanel
        /// fills the boxes and shows the keypad. If the spec lookup fails, the combo box stays
        /// disabled and the panel stays hidden.
        /// </summary>
        private void btnLockTrailer_Click(object sender, RoutedEventArgs e)
        {
            if (cmbTrailerLength.IsEnabled)
            {
                // Convert.ToInt32 turns a missing selection (null) into 0.
                int trllen = Convert.ToInt32(cmbTrailerLength.SelectedValue);
                if (trllen > 0)
                {
                    cmbTrailerLength.IsEnabled = false;

                    dtTrailerSpecs = getTrailerSpecsByLength(trllen);
                    if (dtTrailerSpecs != null)
                    {
                        // Field<decimal> needs each of these columns typed as decimal. Another
                        // column type, or a DBNull value in one of these non-nullable fields,
                        // throws InvalidCastException.
                        TrailerSpecList = (from row in dtTrailerSpecs.AsEnumerable()
                                           select new TrailerSpec()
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
                        ShowHidePanel();
                    }

                }
                else if (trllen == 0)
                {
                    // The warning appears only when the lock button is already visible. The first
                    // pass, such as the constructor's automatic click, just reveals the button.
                    if (btnLock.Visibility == Visibility.Visible)
                    {
                        MsgBox("Unable to determine the Trailer Length. Please select the valid Trailer Length from the Trailer Length drop down list and Click Lock Button", appName);
                    }
                    btnLock.Visibility = Visibility.Visible;
                }
            }
        }
        private void rbtnSection_Checked(object sender, RoutedEventArgs e)
        {

        }
        #endregion[Button events]

        #region[DataBinding methods]
        /// <summary>
        /// Parameterless variant that fills the header boxes with fixed values and leaves
        /// ManifestID unset.
        /// </summary>
        void CallSearchManifest()
        {
            txtDoor.Text = "001";
            txtTrailer.Text = "531441";
            txtManifest.Text = "001-56594";
            txtBills.Text = "5";
            txtUnits.Text = "19";
            txtWeight.Text = "14,032";
        }
        /// <summary>
        /// Rebuilds lstCubicSection as four empty sections in A to D order and refills
        /// heightScaleList with eight label strings pairing feet with percentages, up to 8'=100%.
        /// Both lists are cleared first, so repeated calls do not pile up entries.
        /// </summary>
        void CallCubicManifest()
        {
            lstCubicSection.Clear();
            lstCubicSection.Add(new CubicSection()
            {
                Section = "A",
            });
            lstCubicSection.Add(new CubicSection()
            {
                Section = "B",
            });
            lstCubicSection.Add(new CubicSection()
            {
                Section = "C",
            });
            lstCubicSection.Add(new CubicSection()
            {
                Section = "D",
            });

            heightScaleList.Clear();
            heightScaleList.Add(new HeightScale()
            {
                Scale = "1'=12%",
            });
            heightScaleList.Add(new HeightScale()
            {
                Scale = "2'=25%",
            });
            heightScaleList.Add(new HeightScale()
            {
                Scale = "3'=37%",
            });
            heightScaleList.Add(new HeightScale()
            {
                Scale = "4'=50%",
            });
            heightScaleList.Add(new HeightScale()
            {
                Scale = "5'=63%",
            });
            heightScaleList.Add(new HeightScale()
            {
                Scale = "6'=75%",
            });
            heightScaleList.Add(new HeightScale()
            {
                Scale = "7'=88%",
            });
            heightScaleList.Add(new HeightScale()
            {
                Scale = "8'=100%",
            });
        }

        /// <summary>
        /// Loads the trailer lengths for the combo box as ints. Each row's values are joined with "
        /// ; ", rows are joined with commas, and the string is then split on commas and converted.
        /// Example: rows 28, 40 and 53 give "28,40,53" and items 28, 40, 53. Each row must hold
        /// exactly one integer column. A second column yields text like "28 ; 1", and an empty
        /// table yields a single empty string; Convert.ToInt32 rejects both with a FormatException.
        /// </summary>
        void BindTrailerLenght()
        {
            string databaseError = string.Empty;

            DataTable trailerLengths = null;

            trailerLengths = cubePresenter.getTrailerLengthsDrop(ref databaseError);

            string output = (string.Join(",", trailerLengths.Rows.OfType<DataRow>().Select(x => string.Join(" ; ", x.ItemArray))));

            List<int> lstTrailerLength = new List<int>();
            output.Split(',').ToList().ForEach(p => { lstTrailerLength.Add(Convert.ToInt32(p)); }); ;

            // The items are boxed ints, which is why the constructors search them with an int in
            // IndexOf.
            cmbTrailerLength.ItemsSource = lstTrailerLength;
        }

        /// <summary>
        /// Fills the eight boxes from the saved cubing, or from zeros when the caption reads
        /// Calculate, as getManifestCubing sets it for FMA0004. When neither applies, the boxes
        /// keep their current text. The percentage boxes receive CubicPercentage here, and
        /// CalculateFullPercentage in ShowHidePanel then overwrites them.
        /// </summary>
        private void BindTrailerCubicSection()
        {
            dtManifestCubing = getManifestCubing();

            if (dtManifestCubing != null)
            {
                UpdateTimestamp = dtManifestCubing.Rows[0]["CHARUPDATETIMESTAMP"].ToString();
                // Field<Int16> needs these columns typed as Int16; a DBNull or another type throws
                // InvalidCastException. Each list gets one entry per table row, so with exactly
                // one row the concatenation puts A, B, C, D at indexes 0 to 3.
                lstCubicASection = (from row in dtManifestCubing.AsEnumerable()
                                    select new CubicSection()
                                    {
                                        Section = "A",
                                        CubicFloor = row.Field<Int16>("TRAILERAFLOORPCT"),
                                        CubicHeight = row.Field<Int16>("TRAILERAHEIGHTPCT"),
                                        CubicFeet = row.Field<Int16>("TRAILERACUBE")
                                    }).ToList();

                lstCubicBSection = (from row in dtManifestCubing.AsEnumerable()
                                    select new CubicSection()
                                    {
                                        Section = "B",
                                        CubicFloor = row.Field<Int16>("TRAILERBFLOORPCT"),
                                        CubicHeight = row.Field<Int16>("TRAILERBHEIGHTPCT"),
                                        CubicFeet = row.Field<Int16>("TRAILERBCUBE")
                                    }).ToList();

                lstCubicCSection = (from row in dtManifestCubing.AsEnumerable()
                                    select new CubicSection()
                                    {
                                        Section = "C",
                                        CubicFloor = row.Field<Int16>("TRAILERCFLOORPCT"),
                                        CubicHeight = row.Field<Int16>("TRAILERCHEIGHTPCT"),
                                        CubicFeet = row.Field<Int16>("TRAILERCCUBE")
                                    }).ToList();

                lstCubicDSection = (from row in dtManifestCubing.AsEnumerable()
                                    select new CubicSection()
                                    {
                                        Section = "D",
                                        CubicFloor = row.Field<Int16>("TRAILERDFLOORPCT"),
                                        CubicHeight = row.Field<Int16>("TRAILERDHEIGHTPCT"),
                                        CubicFeet = row.Field<Int16>("TRAILERDCUBE")
                                    }).ToList();
            }
            else if (btnSave.Content.ToString() == "Calculate")
            {
                // These Add calls append to whatever the section lists already hold. After a fresh
                // page load, each list ends up with one zero entry.
                lstCubicASection.Add(new CubicSection()
                {
                    Section = "A",
                    CubicFloor = 0,
                    CubicHeight = 0,
                    CubicFeet = 0
                });
                lstCubicBSection.Add(new CubicSection()
                {
                    Section = "B",
                    CubicFloor = 0,
                    CubicHeight = 0,
                    CubicFeet = 0
                });
                lstCubicCSection.Add(new CubicSection()
                {
                    Section = "C",
                    CubicFloor = 0,
                    CubicHeight = 0,
                    CubicFeet = 0
                });
                lstCubicDSection.Add(new CubicSection()
                {
                    Section = "D",
                    CubicFloor = 0,
                    CubicHeight = 0,
                    CubicFeet = 0
                });
                // A fixed default timestamp is sent with the first update when no cubing has been
                // saved.
                UpdateTimestamp = "0001-01-01.00.00.00.000000";
            }

            if (btnSave.Content.ToString() == "Calculate" || dtManifestCubing != null)
            {
                lstCubicSection = lstCubicASection
                                   .Concat(lstCubicBSection)
                                   .Concat(lstCubicCSection)
                                   .Concat(lstCubicDSection)
                                   .ToList();


                // Floors are set before heights so that all four floors already hold text when
                // HeightD triggers the service calculation.
                txtFloorA.Text = lstCubicSection[0].CubicFloor.ToString();
                txtFloorB.Text = lstCubicSection[1].CubicFloor.ToString();
                txtFloorC.Text = lstCubicSection[2].CubicFloor.ToString();
                txtFloorD.Text = lstCubicSection[3].CubicFloor.ToString();

                // Each assignment raises TextChanged when the text changes. Heights A to C
                // recompute their percentage, and HeightD, set last, calls calcManifestCubing.
                // That call contacts the service and leaves the caption reading Update.
                txtHeightA.Text = lstCubicSection[0].CubicHeight.ToString();
                txtHeightB.Text = lstCubicSection[1].CubicHeight.ToString();
                txtHeightC.Text = lstCubicSection[2].CubicHeight.ToString();
                txtHeightD.Text = lstCubicSection[3].CubicHeight.ToString();

                txtCubicPercentageA.Text = lstCubicSection[0].CubicPercentage.ToString();
                txtCubicPercentageB.Text = lstCubicSection[1].CubicPercentage.ToString();
                txtCubicPercentageC.Text = lstCubicSection[2].CubicPercentage.ToString();
                txtCubicPercentageD.Text = lstCubicSection[3].CubicPercentage.ToString();
            }
        }

        private void UpdateFloorText(string text)
        {
            SetPercentValue((txtFloorA), text);
        }

        private void UpdateHeightText(string text)
        {
            SetPercentValue(txtHeightA, text);
        }

        /// <summary>
        /// Performs the same computation as CalculateAllSections for one section's percentage box;
        /// see that method for the formula and a worked example. ShowHidePanel and the height
        /// TextChanged handlers call it.
        /// </summary>
        private void CalculateFullPercentage(string section)
        {
            double cubicHeight = 0;
            double cubicFloor = 0;
            string cubicCode = string.Empty;

            decimal trailerMaxCubeThisSection;
            decimal sectionSize = 0;
            decimal trailerHeight = 0;
            decimal trailerWidth = 0;

            foreach (TrailerSpec obj in TrailerSpecList)
            {
                cubicCode = obj.SectionCube.ToString();
                sectionSize = obj.Sectionfeet;
                trailerHeight = obj.TrailerHeight;
                trailerWidth = obj.TrailerWidth;
            }
            trailerMaxCubeThisSection = sectionSize * trailerHeight * trailerWidth;
            if (section == "A")
            {
                Double.TryParse(txtHeightA.Text, out cubicHeight);
                Double.TryParse(txtFloorA.Text, out cubicFloor);

            }
            else if (section == "B")
            {
                Double.TryParse(txtHeightB.Text, out cubicHeight);
                Double.TryParse(txtFloorB.Text, out cubicFloor);
            }
            else if (section == "C")
            {
                Double.TryParse(txtHeightC.Text, out cubicHeight);
                Double.TryParse(txtFloorC.Text, out cubicFloor);
            }
            else if (section == "D")
            {
                Double.TryParse(txtHeightD.Text, out cubicHeight);
                Double.TryParse(txtFloorD.Text, out cubicFloor);
            }

            cubicHeight = cubicHeight / 100;
            cubicFloor = cubicFloor / 100;
            double dblpercent = Math.Round(Math.Round((cubicFloor) * Convert.ToDouble(trailerMaxCubeThisSection) * (cubicHeight)) / Convert.ToDouble(trailerMaxCubeThisSection) * 100);
            if (section == "A") { txtCubicPercentageA.Text = dblpercent.ToString(); }
            else if (section == "B") { txtCubicPercentageB.Text = dblpercent.ToString(); }
            else if (section == "C") { txtCubicPercentageC.Text = dblpercent.ToString(); }
            else if (section == "D") { txtCubicPercentageD.Text = dblpercent.ToString(); }

        }
        #endregion[DataBinding methods]

        #region[Set decimal methods]
        /// <summary>
        /// Writes text into a box only when it is an integer no greater than 100. Empty text writes
        /// "0". Any other non-numeric text, or a value above 100, leaves the box unchanged.
        /// Example: "85" is written, "150" and "8a" are ignored, and "" writes "0".
        /// </summary>
        static void SetPercentValue(TextBox txt, string text)
        {
            var iValue = 0;
            if (!int.TryParse(text, out iValue))
            {
                if (text == string.Empty)
                {
                    txt.Text = "0";
                }
                return;
            }

            if (iValue > 100)
            {
                return;
            }

            txt.Text = text;
        }
        #endregion[Set decimal methods]

        #region[Search Manifest]

        /// <summary>
        /// Inserts a hyphen after the first three characters of a manifest number that has at least
        /// eight characters and no hyphen, so "12345678" becomes "123-45678". Shorter, empty or
        /// already hyphenated values come back unchanged.
        /// </summary>
        private string MaskNos(string unMask)
        {
            if (!string.IsNullOrEmpty(unMask) && unMask.Length >= 8 && !unMask.Contains("-"))
            {
                return unMask.Substring(0, 3) + "-" + unMask.Substring(3);
            }
            else
                return unMask;
        }

        /// <summary>
        /// Method for Searching manifest by location
        /// </summary>
        private void CallSearchManifest(string SearchCode, string searchType)
        {
            // An empty searchType skips the lookup entirely, leaving the header and ManifestID
            // untouched.
            if (!string.IsNullOrEmpty(searchType))
            {
                string errormessage = string.Empty;
                try
                {
                    string databaseError = string.Empty;
                    // A dot and the character after it are removed, so "12.5" becomes "12". The
                    // index is found on the trimmed text. A dot in last position makes Remove
                    // throw, and the generic catch reports that.
                    int point = SearchCode.Trim().IndexOf(".");
                    string location = (point == -1) ? SearchCode : SearchCode.Trim().Remove(point, 2);

                    DataTable dtlocationdetails = manifestPresenter.searchManifest(ref databaseError, location, searchType);

                    if (databaseError == "N")
                    {
                        txtDoor.Text = location;
                        txtTrailer.Text = (dtlocationdetails.Rows[0]["UNIT"] != null) ? dtlocationdetails.Rows[0]["UNIT"].ToString().Trim() : string.Empty;
                        txtManifest.Text = (dtlocationdetails.Rows[0]["MANIFESTNUMBER"] != null) ? MaskNos(dtlocationdetails.Rows[0]["MANIFESTNUMBER"].ToString().Trim()) : string.Empty;
                        txtBills.Text = (dtlocationdetails.Rows[0]["TOTALBILLSLOADED"] != null) ? dtlocationdetails.Rows[0]["TOTALBILLSLOADED"].ToString().Trim() : string.Empty;
                        txtUnits.Text = (dtlocationdetails.Rows[0]["TOTALHUSLOADED"] != null) ? dtlocationdetails.Rows[0]["TOTALHUSLOADED"].ToString().Trim() : string.Empty;
                        // {0:N0} formats the weight with group separators and no decimals, e.g.
                        // 14032 becomes 14,032 in an en-US culture.
                        txtWeight.Text = (dtlocationdetails.Rows[0]["TOTALWEIGHTLOADED"] != null) ? string.Format("{0:N0}", dtlocationdetails.Rows[0]["TOTALWEIGHTLOADED"]) : string.Empty;
                        // Convert.ToInt32 limits the ID to int range even though ManifestID is a
                        // long.
                        ManifestID = (dtlocationdetails.Rows[0]["ID"] != null) ? Convert.ToInt32(dtlocationdetails.Rows[0]["ID"].ToString().Trim()) : 0;
                    }
                    else
                    {
                        if (dtlocationdetails.Rows[0]["CODE"].ToString() == "FMA0003")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0003").ToString(), appName);
                        }
                        else if (dtlocationdetails.Rows[0]["CODE"].ToString() == "FMA9999")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9999").ToString(), appName);
                        }
                        else if (dtlocationdetails.Rows[0]["CODE"].ToString() == "FMA9997")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA9997").ToString(), appName);
                        }
                        else if (dtlocationdetails.Rows[0]["CODE"].ToString() == "FMA0004")
                        {
                            MsgBox(ErrorCodes.GetErrorDescription("FMA0004").ToString(), appName);
                        }
                        else if (dtlocationdetails.Rows[0]["CODE"].ToString() != "FMA0007")
                        {
                            // Reached for any code not matched above except FMA0007, which shows
                            // no message at all.
                            MsgBox("Unknown Error. Please contact Help Desk if error continues. " + dtlocationdetails.Rows[0]["HELPMESSAGE"].ToString(), appName);
                            dtlocationdetails = null;
                        }
                    }
                }
                catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException exLocation)
                {
                    DataLayerCustomException(exLocation);
                }
                catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException exService)
                {
                    MsgBox(exService.Errormessage.ToString(), appName);
                }
                catch (Exception x)
                {
                    errormessage = "ViewName: MobileSupervisor.View ClassType:" + this.GetType().Name + " MethodName:DisplayManifestHeader" + " Errormessage: " + x.Message;
                    MsgBox(errormessage, appName);
                }
            }
        }

        /// <summary>
        /// A data-layer message containing "communication error" is replaced by the NETWORKERROR
        /// description; any other message is shown as it is.
        /// </summary>
        private void DataLayerCustomException(ZaltatecIT.ExceptionHelper.DataLayerCustomException ex)
        {
            if (ex.Errormessage.Contains("communication error"))
            {
                MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
            }
            else
            {
                MsgBox(ex.Errormessage.ToString(), appName);
            }
        }

        /// <summary>
        /// With no length or a length of 0, hides the lock button, keypad and save button.
        /// Otherwise it fills the boxes, shows the keypad and save button, and recomputes all four
        /// percentages, replacing whatever the binding put in the percentage boxes. The lock button
        /// ends up hidden in both cases.
        /// </summary>
        private void ShowHidePanel()
        {
            // object.Equals compares the boxed selected value with an int 0, so only an int item
            // equal to 0 matches.
            if (cmbTrailerLength.SelectedIndex == -1 || object.Equals(cmbTrailerLength.SelectedValue, 0))
            {
                // Hide the Lock button
                btnLock.Visibility = Visibility.Hidden;
                // Hide the keypad panel
                bdrKeyPad.Visibility = Visibility.Collapsed;
                btnSave.Visibility = Visibility.Collapsed;
            }
            else
            {
                BindTrailerCubicSection();
                // Hide the Lock button
                btnLock.Visibility = Visibility.Hidden;
                // Show the keypad panel
                bdrKeyPad.Visibility = Visibility.Visible;
                btnSave.Visibility = Visibility.Visible;

                CalculateFullPercentage("A");
                CalculateFullPercentage("B");
                CalculateFullPercentage("C");
                CalculateFullPercentage("D");
            }
        }
        private void GenerateChart()
        {
            var brush = GetChartBrush();
            for (int i = 0; i < lstCubicSection.Count; i++)
            {
                CubicSection obj = lstCubicSection[i];

                Border border = new Border();
                border.Background = Brushes.Transparent;
                border.Width = 100;
                border.Height = 100;
                border.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                border.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                border.BorderThickness = new Thickness(1);
                border.BorderBrush = Brushes.Silver;


                Border border1 = new Border()
                {
                    Background = brush,
                    Width = obj.CubicFloor,
                    Height = obj.CubicHeight,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                    BorderThickness = new Thickness(0),
                };

                TextBlock text = new TextBlock()
                {
                    Text = obj.CubicPercentage.ToString(),
                    FontSize = 12,
                };
                text.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                text.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                text.FontWeight = FontWeights.Bold;
                text.Foreground = Brushes.White;

                border1.Child = text;
                border.Child = border1;
            }
        }

        /// <summary>
        /// Builds a left-to-right horizontal gradient with four stops. The stops at 0.5 and 0.51
        /// are one hundredth apart, which gives an almost hard colour edge at the middle.
        /// </summary>
        private static LinearGradientBrush GetChartBrush()
        {
            LinearGradientBrush myLinearGradientBrush = new LinearGradientBrush();

            myLinearGradientBrush.StartPoint = new Point(0, 0.5);
            myLinearGradientBrush.EndPoint = new Point(1, 0.5);

            GradientStop myGradientStop1 = new GradientStop();
            myGradientStop1.Color = (Color)ColorConverter.ConvertFromString("#0c9c23");
            myGradientStop1.Offset = 0.0;
            myLinearGradientBrush.GradientStops.Add(myGradientStop1);

            GradientStop myGradientStop2 = new GradientStop();
            myGradientStop2.Color = (Color)ColorConverter.ConvertFromString("#0fb81d");
            myGradientStop2.Offset = 0.5;
            myLinearGradientBrush.GradientStops.Add(myGradientStop2);

            GradientStop myGradientStop3 = new GradientStop();
            myGradientStop3.Color = (Color)ColorConverter.ConvertFromString("#44bf4b");
            myGradientStop3.Offset = 0.51;
            myLinearGradientBrush.GradientStops.Add(myGradientStop3);

            GradientStop myGradientStop4 = new GradientStop();
            myGradientStop4.Color = (Color)ColorConverter.ConvertFromString("#a5d0a0");
            myGradientStop4.Offset = 0.9;
            myLinearGradientBrush.GradientStops.Add(myGradientStop4);

            return myLinearGradientBrush;
        }
        #endregion [Search Manifest]

        #region[Keypad events]
        /// <summary>
        /// Handles every keypad key; the key's label is the Text of the TextBlock inside the
        /// clicked Border. X removes the last buffered character and passes the buffer to
        /// UpdateSealText without touching the boxes. 100 writes 100 into the box at focusOrder and
        /// C clears that box; both then move focus to the next box. OK does nothing. Any other
        /// label is appended to the buffer and shown in the current box.
        /// </summary>
        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            switch (((sender as Border).Child as TextBlock).Text)
            {
                case "X":
                    if (_text.Length == 0)
                    {
                        return;
                    }
                    _text = _text.Remove(_text.Length - 1);

                    if (UpdateSealText != null)
                    {
                        UpdateSealText(_text);
                    }
                    break;
                // Clearing before assigning guarantees a TextChanged with the new value even when
                // the box already reads 100, because assigning the same text raises no event.
                case "100":
                    if (focusOrder == 1)
                    {
                        txtFloorA.Text = string.Empty;
                        txtFloorA.Text = "100";
                        txtHeightA.Focus();
                        focusOrder = 2;
                    }
                    else if (focusOrder == 2)
                    {
                        txtHeightA.Text = string.Empty;
                        txtHeightA.Text = "100";
                        txtFloorB.Focus();
                        focusOrder = 3;
                    }
                    else if (focusOrder == 3)
                    {
                        txtFloorB.Text = string.Empty;
                        txtFloorB.Text = "100";
                        txtHeightB.Focus();
                        focusOrder = 4;
                    }
                    else if (focusOrder == 4)
                    {
                        txtHeightB.Text = string.Empty;
                        txtHeightB.Text = "100";
                        txtFloorC.Focus();
                        focusOrder = 5;
                    }
                    else if (focusOrder == 5)
                    {
                        txtFloorC.Text = string.Empty;
                        txtFloorC.Text = "100";
                        txtHeightC.Focus();
                        focusOrder = 6;
                    }
                    else if (focusOrder == 6)
                    {
                        txtHeightC.Text = string.Empty;
                        txtHeightC.Text = "100";
                        txtFloorD.Focus();
                        focusOrder = 7;
                    }
                    else if (focusOrder == 7)
                    {
                        txtFloorD.Text = string.Empty;
                        txtFloorD.Text = "100";
                        txtHeightD.Focus();
                        focusOrder = 8;
                    }
                    else if (focusOrder == 8)
                    {
                        txtHeightD.Text = string.Empty;
                        txtHeightD.Text = "100";
                        txtFloorA.Focus();
                        focusOrder = 1;
                    }
                    break;
                // A cleared box fails the TextChanged parse and stays empty. An empty height is
                // later sent as 0, but an empty floor stops calcManifestCubing from calling the
                // service.
                case "C":
                    if (focusOrder == 1)
                    {
                        txtFloorA.Text = string.Empty;
                        txtHeightA.Focus();
                        focusOrder = 2;
                    }
                    else if (focusOrder == 2)
                    {
                        txtHeightA.Text = string.Empty;
                        txtFloorB.Focus();
                        focusOrder = 3;
                    }
                    else if (focusOrder == 3)
                    {
                        txtFloorB.Text = string.Empty;
                        txtHeightB.Focus();
                        focusOrder = 4;
                    }
                    else if (focusOrder == 4)
                    {
                        txtHeightB.Text = string.Empty;
                        txtFloorC.Focus();
                        focusOrder = 5;
                    }
                    else if (focusOrder == 5)
                    {
                        txtFloorC.Text = string.Empty;
                        txtHeightC.Focus();
                        focusOrder = 6;
                    }
                    else if (focusOrder == 6)
                    {
                        txtHeightC.Text = string.Empty;
                        txtFloorD.Focus();
                        focusOrder = 7;
                    }
                    else if (focusOrder == 7)
                    {
                        txtFloorD.Text = string.Empty;
                        txtHeightD.Focus();
                        focusOrder = 8;
                    }
                    else if (focusOrder == 8)
                    {
                        txtHeightD.Text = string.Empty;
                        txtFloorA.Focus();
                        focusOrder = 1;
                    }
                    break;
                case "OK":
                    break;
                // Typing advances after two characters. Pressing 8 then 5 shows 8, then 85, and
                // focus moves to the next box with the buffer emptied, so a one-digit value is
                // typed as 05. If the buffer reaches three characters, leading zeros are trimmed,
                // so "050" would show 50.
                default:
                    _text = _text + ((sender as Border).Child as TextBlock).Text;

                    if (focusOrder == 1)
                    {
                        txtFloorA.Text = string.Empty;
                        txtFloorA.Text = _text;
                        if (txtFloorA.Text.Length == 2 || txtFloorA.Text.Length == 3)
                        {
                            if (txtFloorA.Text.Length == 3)
                            {
                                txtFloorA.Text = _text.TrimStart('0');
                            }
                            txtHeightA.Focus();
                            focusOrder = 2;
                            _text = string.Empty;
                        }
                    }
                    else if (focusOrder == 2)
                    {
                        txtHeightA.Text = string.Empty;
                        txtHeightA.Text = _text;
                        if (txtHeightA.Text.Length == 2 || txtHeightA.Text.Length == 3)
                        {
                            if (txtHeightA.Text.Length == 3)
                            {
                                txtHeightA.Text = _text.TrimStart('0');
                            }
                            txtFloorB.Focus();
                            focusOrder = 3;
                            _text = string.Empty;
                        }
                    }
                    else if (focusOrder == 3)
                    {
                        txtFloorB.Text = string.Empty;
                        txtFloorB.Text = _text;
                        if (txtFloorB.Text.Length == 2 || txtFloorB.Text.Length == 3)
                        {
                            if (txtFloorB.Text.Length == 3)
                            {
                                txtFloorB.Text = _text.TrimStart('0');
                            }
                            txtHeightB.Focus();
                            focusOrder = 4;
                            _text = string.Empty;
                        }
                    }
                    else if (focusOrder == 4)
                    {
                        txtHeightB.Text = string.Empty;
                        txtHeightB.Text = _text;
                        if (txtHeightB.Text.Length == 2 || txtHeightB.Text.Length == 3)
                        {
                            if (txtHeightB.Text.Length == 3)
                            {
                                txtHeightB.Text = _text.TrimStart('0');
                            }
                            txtFloorC.Focus();
                            focusOrder = 5;
                            _text = string.Empty;
                        }
                    }
                    else if (focusOrder == 5)
                    {
                        txtFloorC.Text = string.Empty;
                        txtFloorC.Text = _text;
                        if (txtFloorC.Text.Length == 2 || txtFloorC.Text.Length == 3)
                        {
                            if (txtFloorC.Text.Length == 3)
                            {
                                txtFloorC.Text = _text.TrimStart('0');
                            }
                            txtHeightC.Focus();
                            focusOrder = 6;
                            _text = string.Empty;
                        }
                    }
                    else if (focusOrder == 6)
                    {
                        txtHeightC.Text = string.Empty;
                        txtHeightC.Text = _text;
                        if (txtHeightC.Text.Length == 2 || txtHeightC.Text.Length == 3)
                        {
                            if (txtHeightC.Text.Length == 3)
                            {
                                txtHeightC.Text = _text.TrimStart('0');
                            }
                            txtFloorD.Focus();
                            focusOrder = 7;
                            _text = string.Empty;
                        }
                    }
                    else if (focusOrder == 7)
                    {
                        txtFloorD.Text = string.Empty;
                        txtFloorD.Text = _text;
                        if (txtFloorD.Text.Length == 2 || txtFloorD.Text.Length == 3)
                        {
                            if (txtFloorD.Text.Length == 3)
                            {
                                txtFloorD.Text = _text.TrimStart('0');
                            }
                            txtHeightD.Focus();
                            focusOrder = 8;
                            _text = string.Empty;
                        }
                    }
                    else if (focusOrder == 8)
                    {
                        txtHeightD.Text = string.Empty;
                        txtHeightD.Text = _text;
                        if (txtHeightD.Text.Length == 2 || txtHeightD.Text.Length == 3)
                        {
                            if (txtHeightD.Text.Length == 3)
                            {
                                txtHeightD.Text = _text.TrimStart('0');
                            }
                            txtFloorA.Focus();
                            focusOrder = 1;
                            _text = string.Empty;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Each GotFocus handler resets focusOrder to its box's slot, so tapping a box sends keypad
        /// input there. It also selects the box's existing text.
        /// </summary>
        private void txtHeightD_GotFocus(object sender, RoutedEventArgs e)
        {
            focusOrder = 8;
            (sender as TextBox).SelectAll();
        }

        private void txtFloorA_GotFocus(object sender, RoutedEventArgs e)
        {
            focusOrder = 1;
            (sender as TextBox).SelectAll();
        }

        private void txtHeightA_GotFocus(object sender, RoutedEventArgs e)
        {
            focusOrder = 2;
            (sender as TextBox).SelectAll();
        }

        private void txtFloorB_GotFocus(object sender, RoutedEventArgs e)
        {
            focusOrder = 3;
            (sender as TextBox).SelectAll();
        }

        private void txtHeightB_GotFocus(object sender, RoutedEventArgs e)
        {
            focusOrder = 4;
            (sender as TextBox).SelectAll();
        }

        private void txtFloorC_GotFocus(object sender, RoutedEventArgs e)
        {
            focusOrder = 5;
            (sender as TextBox).SelectAll();
        }

        private void txtHeightC_GotFocus(object sender, RoutedEventArgs e)
        {
            focusOrder = 6;
            (sender as TextBox).SelectAll();
        }

        private void txtFloorD_GotFocus(object sender, RoutedEventArgs e)
        {
            focusOrder = 7;
            (sender as TextBox).SelectAll();
        }

        /// <summary>
        /// Fills a preset: sections A and B at floor 100 and height 80, sections C and D at floor
        /// 80 and height 80. Clearing all boxes first makes each one raise TextChanged with its new
        /// value. HeightD is set last, so the service calculation it triggers sees all four floors.
        /// </summary>
        private void button3_Click(object sender, RoutedEventArgs e)
        {
            txtFloorA.Text = string.Empty;
            txtHeightA.Text = string.Empty;
            txtFloorB.Text = string.Empty;
            txtHeightB.Text = string.Empty;
            txtFloorC.Text = string.Empty;
            txtHeightC.Text = string.Empty;
            txtFloorD.Text = string.Empty;
            txtHeightD.Text = string.Empty;

            txtFloorA.Text = "100";
            txtHeightA.Text = "80";
            txtFloorB.Text = "100";
            txtHeightB.Text = "80";
            txtFloorC.Text = "80";
            txtHeightC.Text = "80";
            txtFloorD.Text = "80";
            txtHeightD.Text = "80";
        }
        /// <summary>
        /// Zeroes all eight boxes the same way and returns focus to FloorA. Setting HeightD to 0
        /// still triggers a service calculation.
        /// </summary>
        private void button4_Click(object sender, RoutedEventArgs e)
        {
            txtFloorA.Text = string.Empty;
            txtHeightA.Text = string.Empty;
            txtFloorB.Text = string.Empty;
            txtHeightB.Text = string.Empty;
            txtFloorC.Text = string.Empty;
            txtHeightC.Text = string.Empty;
            txtFloorD.Text = string.Empty;
            txtHeightD.Text = string.Empty;

            txtFloorA.Text = "0";
            txtHeightA.Text = "0";
            txtFloorB.Text = "0";
            txtHeightB.Text = "0";
            txtFloorC.Text = "0";
            txtHeightC.Text = "0";
            txtFloorD.Text = "0";
            txtHeightD.Text = "0";
            txtFloorA.Focus();

        }
        /// <summary>
        /// Moves focus one box back, wrapping from FloorA (1) to HeightD (8).
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            if (focusOrder == 1)
            {
                txtHeightD.Focus();
                focusOrder = 8;
            }
            else if (focusOrder == 2)
            {
                txtFloorA.Focus();
                focusOrder = 1;
            }
            else if (focusOrder == 3)
            {
                txtHeightA.Focus();
                focusOrder = 2;
            }
            else if (focusOrder == 4)
            {
                txtFloorB.Focus();
                focusOrder = 3;
            }
            else if (focusOrder == 5)
            {
                txtHeightB.Focus();
                focusOrder = 4;
            }
            else if (focusOrder == 6)
            {
                txtFloorC.Focus();
                focusOrder = 5;
            }
            else if (focusOrder == 7)
            {
                txtHeightC.Focus();
                focusOrder = 6;
            }
            else if (focusOrder == 8)
            {
                txtFloorD.Focus();
                focusOrder = 7;
            }
        }
        /// <summary>
        /// Moves focus one box forward, wrapping from HeightD (8) to FloorA (1).
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            if (focusOrder == 1)
            {
                txtHeightA.Focus();
                focusOrder = 2;
            }
            else if (focusOrder == 2)
            {
                txtFloorB.Focus();
                focusOrder = 3;
            }
            else if (focusOrder == 3)
            {
                txtHeightB.Focus();
                focusOrder = 4;
            }
            else if (focusOrder == 4)
            {
                txtFloorC.Focus();
                focusOrder = 5;
            }
            else if (focusOrder == 5)
            {
                txtHeightC.Focus();
                focusOrder = 6;
            }
            else if (focusOrder == 6)
            {
                txtFloorD.Focus();
                focusOrder = 7;
            }
            else if (focusOrder == 7)
            {
                txtHeightD.Focus();
                focusOrder = 8;
            }
            else if (focusOrder == 8)
            {
                txtFloorA.Focus();
                focusOrder = 1;
            }
        }
        /// <summary>
        /// Height handlers accept an integer of at most 100 after trimming. Anything else, such as
        /// empty text or 150, clears the box and stops. Clearing re-enters the handler with empty
        /// text, which fails the parse and ends there. A valid value refreshes this section's
        /// percentage and marks the save button as Calculate.
        /// </summary>
        private void txtHeightB_TextChanged(object sender, TextChangedEventArgs e)
        {
            int num = 0;
            if (int.TryParse(txtHeightB.Text.Trim(), out num))
            {
                if (Convert.ToInt32(txtHeightB.Text.Trim()) > 100)
                {
                    txtHeightB.Text = "";
                    return;
                }

                CalculateFullPercentage("B");
            }
            else
            {
                txtHeightB.Text = "";
                return;
            }

            btnSave.Content = "Calculate";
        }
        private void txtHeightC_TextChanged(object sender, TextChangedEventArgs e)
        {
            int num = 0;
            if (int.TryParse(txtHeightC.Text.Trim(), out num))
            {
                if (Convert.ToInt32(txtHeightC.Text.Trim()) > 100)
                {
                    txtHeightC.Text = "";
                    return;
                }

                CalculateFullPercentage("C");
            }
            else
            {
                txtHeightC.Text = "";
                return;
            }
            btnSave.Content = "Calculate";
        }
        /// <summary>
        /// Unlike the other height boxes, a valid HeightD runs the full service calculation through
        /// calcManifestCubing. When that call reaches the service, the caption ends as Update
        /// rather than Calculate.
        /// </summary>
        private void txtHeightD_TextChanged(object sender, TextChangedEventArgs e)
        {
            int num = 0;
            if (int.TryParse(txtHeightD.Text.Trim(), out num))
            {
                if (Convert.ToInt32(txtHeightD.Text.Trim()) > 100)
                {
                    txtHeightD.Text = "";
                    return;
                }

                CalculateFullPercentage("D");

            }
            else
            {
                txtHeightD.Text = "";
                return;
            }
            calcManifestCubing();
        }
        /// <summary>
        /// Floor handlers validate like the height handlers but do not recompute the percentage. A
        /// changed floor only marks the save button as Calculate; its percentage updates when a
        /// height changes or a calculation runs.
        /// </summary>
        private void txtFloorA_TextChanged(object sender, TextChangedEventArgs e)
        {
            int num = 0;
            if (int.TryParse(txtFloorA.Text.Trim(), out num))
            {
                if (Convert.ToInt32(txtFloorA.Text.Trim()) > 100)
                {
                    txtFloorA.Text = "";
                    return;
                }
            }
            else
            {
                txtFloorA.Text = "";
                return;
            }
            btnSave.Content = "Calculate";
        }

        private void txtFloorB_TextChanged(object sender, TextChangedEventArgs e)
        {
            int num = 0;
            if (int.TryParse(txtFloorB.Text.Trim(), out num))
            {
                if (Convert.ToInt32(txtFloorB.Text.Trim()) > 100)
                {
                    txtFloorB.Text = "";
                    return;
                }
            }
            else
            {
                txtFloorB.Text = "";
                return;
            }
            btnSave.Content = "Calculate";
        }

        private void txtFloorC_TextChanged(object sender, TextChangedEventArgs e)
        {
            int num = 0;
            if (int.TryParse(txtFloorC.Text.Trim(), out num))
            {
                if (Convert.ToInt32(txtFloorC.Text.Trim()) > 100)
                {
                    txtFloorC.Text = "";
                    return;
                }
            }
            else
            {
                txtFloorC.Text = "";
                return;
            }
            btnSave.Content = "Calculate";
        }

        private void txtFloorD_TextChanged(object sender, TextChangedEventArgs e)
        {
            int num = 0;
            if (int.TryParse(txtFloorD.Text.Trim(), out num))
            {
                if (Convert.ToInt32(txtFloorD.Text.Trim()) > 100)
                {
                    txtFloorD.Text = "";
                    return;
                }
            }
            else
            {
                txtFloorD.Text = "";
                return;
            }
            btnSave.Content = "Calculate";
        }

        private void txtHeightA_TextChanged(object sender, TextChangedEventArgs e)
        {
            int num = 0;
            if (int.TryParse(txtHeightA.Text.Trim(), out num))
            {
                if (Convert.ToInt32(txtHeightA.Text.Trim()) > 100)
                {
                    txtHeightA.Text = "";
                    return;
                }
                CalculateFullPercentage("A");
            }
            else
            {
                txtHeightA.Text = "";
                return;
            }
            btnSave.Content = "Calculate";
        }
        #endregion[Keypad events]

        #region[Toggle Button Messages]

        /// <summary>
        /// Swaps the two panels. While the toggle is checked and reads "5", Brd1 is shown and Brd5
        /// is hidden; in every other state Brd5 is shown and Brd1 is hidden.
        /// </summary>
        private void btnToggle_Click(object sender, RoutedEventArgs e)
        {
            if (Convert.ToBoolean((sender as ToggleButton).IsChecked) && btnToggle.Content.ToString() == "5")
            {
                Brd5.Visibility = Visibility.Hidden;
                Brd1.Visibility = Visibility.Visible;
            }
            else
            {
                Brd1.Visibility = Visibility.Hidden;
                Brd5.Visibility = Visibility.Visible;
            }
        }
        #endregion[Toggle Button Messages]
        #region MessageBox
        /// <summary>
        /// This is a message box method which display the message in a pop up window
        /// </summary>
        /// <param name="DialogMsg">string</param>
        /// <param name="Title">string</param>
        /// <returns></returns>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                // The pop-up is modal and kept on top, and ShowDialog blocks until it closes.
                frmAlertPopUp frm = new frmAlertPopUp(DialogMsg, Title);
                frm.Topmost = true;

                if (OkButton)
                {
                    // OkButton relabels the OK button as YES. The cancel button always reads NO
                    // but stays hidden unless DisplayCancelButton is true.
                    frm.BtnOKText = "YES";
                }

                frm.BtnCancelText = "NO";

                if (!DisplayCancelButton)
                {
                    frm.DisplayCancel = Visibility.Hidden;
                }
                bool? result;

                result = frm.ShowDialog();
                // Casting a null dialog result throws. The catch turns that, and any failure while
                // building the pop-up, into false.
                return (bool)result;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion MessageBox
    }
}
