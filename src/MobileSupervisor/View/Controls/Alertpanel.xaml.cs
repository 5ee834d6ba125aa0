/*
 * Shows a panel of alert-category radio buttons, each labelled with its current alert count and
 * coloured by that count, and opens the managed alert list for the category the user picks. The
 * constructor takes the login from the application properties, builds an AlertPresenter with this
 * control as its view, loads the counts once and hooks its own Clicked event. Each radio button's
 * click handler raises Clicked, whose handler maps the checked button to a class id and navigates
 * to a new frmManageAlertsList for it. The refresh button reloads the counts, and errors while
 * loading are reported through MsgBox.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace MobileSupervisor.View.Controls
{
    /// <summary>
    /// Interaction logic for Alertpanel.xmal.cs
    /// </summary>
    public partial class Alertpanel : UserControl, IAlertView
    {
        /// <summary>
        /// Raised by every category radio button's click handler with that handler's sender and
        /// arguments; the constructor subscribes Alertpanel_Clicked, and because the event is
        /// public other subscribers can be added too, running in subscription order.
        /// </summary>
        public delegate void ButtonClick(object sender, RoutedEventArgs e);
        public event ButtonClick Clicked;

        /// <summary>
        /// Created in the constructor with this control as its IAlertView and used by
        /// SetAlertsCount to fetch the counts.
        /// </summary>
        AlertPresenter alertPresenter;

        /// <summary>
        /// Class id of the category last chosen: 0 after construction, then 1 to 7 or 9 as set by
        /// Alertpanel_Clicked; it is handed to the alert list page.
        /// </summary>
        int ClassIDManageAlerts { get; set; }
        /// <summary>
        /// Last table returned by GetAlertCount; SetAlertsCount reads its first eight rows by
        /// position.
        /// </summary>
        private DataTable dtAlertCounts { get; set; }

        /// <summary>
        /// Contains the login details
        /// </summary>
        LoginType _logintype;

        /// <summary>
        /// Public properties
        /// </summary>
        public LoginType objLoginType
        {
            get
            {
                // Lazily creates an empty LoginType so the getter never returns null, even when
                // the application property was missing or null.
                if (_logintype == null)
                {
                    _logintype = new LoginType();

                }
                return _logintype;
            }
            set { _logintype = value; }
        }

        public Alertpanel()
        {
            // Returns before InitializeComponent so the designer neither reads application
            // properties nor calls the presenter; in that case no presenter or Clicked handler is
            // set up.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            InitializeComponent();

            // A missing or null entry makes this null, which the objLoginType getter replaces with
            // a new LoginType on first read.
            objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            alertPresenter = new AlertPresenter(this);
            ClassIDManageAlerts = 0;
            // Counts are loaded once here and change afterwards only through further calls to
            // SetAlertsCount, such as the refresh button's.
            SetAlertsCount();
            this.Clicked += Alertpanel_Clicked;
        }

        private void Alertpanel_Clicked(object sender, RoutedEventArgs e)
        {            
            bool isMessage = true;
            // Checks the buttons in a fixed order and takes the first one checked: ids 1 to 7 for
            // misload through scale and 9 for conflict. If none of these is checked,
            // ClassIDManageAlerts keeps its previous value, which is 0 before the first choice.
            if (rbtnMisLoad.IsChecked == true)
            {
                // Only the misload choice also stores its class id in the application-wide
                // properties; the other branches leave that entry as it was.
                Application.Current.Properties["ClassID"] = 1;
                ClassIDManageAlerts = 1;
            }
            else if (rbtnException.IsChecked == true)
            {
                ClassIDManageAlerts = 2;
            }
            else if (rbtnClose.IsChecked == true)
            {
                ClassIDManageAlerts = 3;
            }
            else if (rbtnCut.IsChecked == true)
            {
                ClassIDManageAlerts = 4;
            }
            else if (rbtnHot.IsChecked == true)
            {
                ClassIDManageAlerts = 5;
            }
            else if (rbtnHeld.IsChecked == true)
            {
                ClassIDManageAlerts = 6;
            }
            else if (rbtnScale.IsChecked == true)
            {
                ClassIDManageAlerts = 7;
            }
            else if (rbtnConflict.IsChecked == true)
            {
                ClassIDManageAlerts = 9;
            }
            // GetNavigationService finds the navigation host that contains this control and
            // returns null when there is none.
            var navigationService = NavigationService.GetNavigationService(this);
            // A new list page is built on every click, so nothing carries over from an earlier
            // visit to it.
            var obj = new frmManageAlertsList();
            if (isMessage)
            {
                // The class id is assigned first, then GetAlerts runs on the page before Navigate
                // shows it.
                obj.ClassID = ClassIDManageAlerts;
                obj.GetAlerts();
                navigationService.Navigate(obj);
            }
        }

        private void Border_GotTouchCapture(object sender, TouchEventArgs e)
        {

        }

        private void btnMisLoad_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Each category handler, rbtOSD_Click included, only forwards to Clicked; the category is
        /// then read from the IsChecked states in Alertpanel_Clicked, not from sender.
        /// </summary>
        private void rbtnMisLoad_Click(object sender, RoutedEventArgs e)
        {

            Clicked(sender, e);
        }

        private void rbtnException_Click(object sender, RoutedEventArgs e)
        {
            Clicked(sender, e);
        }

        private void rbtnConflict_Click(object sender, RoutedEventArgs e)
        {
            Clicked(sender, e);
        }

        private void rbtnClose_Click(object sender, RoutedEventArgs e)
        {
            Clicked(sender, e);
        }

        private void rbtnCut_Click(object sender, RoutedEventArgs e)
        {
            Clicked(sender, e);
        }

        private void rbtnHot_Click(object sender, RoutedEventArgs e)
        {
            Clicked(sender, e);
        }

        private void rbtnHeld_Click(object sender, RoutedEventArgs e)
        {
            Clicked(sender, e);
        }

        private void rbtnScale_Click(object sender, RoutedEventArgs e)
        {
            Clicked(sender, e);
        }

        private void rbtOSD_Click(object sender, RoutedEventArgs e)
        {
            Clicked(sender, e);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            SetAlertsCount();
        }

        /// <summary>
        /// To set alert count to each Alert button
        /// </summary>
        public  void SetAlertsCount()
        {
            string strerrmsg = string.Empty;
            try
            {
                int intClassID = 0;
                // Class id 0 is sent together with the facility of the logged-in user; a null
                // table leaves every label and style unchanged.
                dtAlertCounts = alertPresenter.GetAlertCount(intClassID, objLoginType.FacilityID);
                if (dtAlertCounts != null)
                {
                    // Rows are read by position: rows 0 to 7 are misload, exception, close, cut,
                    // hot, held, scale and conflict, in that order. A table with fewer than eight
                    // rows makes the row indexer throw, and the general catch reports it.
                    int alertMisLoad = dtAlertCounts.Rows[0]["CNT"] != null ? Convert.ToInt32(dtAlertCounts.Rows[0]["CNT"]) : 0;
                    int alertExceptions = dtAlertCounts.Rows[1]["CNT"] != null ? Convert.ToInt32(dtAlertCounts.Rows[1]["CNT"]) : 0;
                    int alertClose = dtAlertCounts.Rows[2]["CNT"] != null ? Convert.ToInt32(dtAlertCounts.Rows[2]["CNT"]) : 0;
                    int alertCut = dtAlertCounts.Rows[3]["CNT"] != null ? Convert.ToInt32(dtAlertCounts.Rows[3]["CNT"]) : 0;
                    int alertHot = dtAlertCounts.Rows[4]["CNT"] != null ? Convert.ToInt32(dtAlertCounts.Rows[4]["CNT"]) : 0;
                    int alertHeld = dtAlertCounts.Rows[5]["CNT"] != null ? Convert.ToInt32(dtAlertCounts.Rows[5]["CNT"]) : 0;
                    int alertScale = dtAlertCounts.Rows[6]["CNT"] != null ? Convert.ToInt32(dtAlertCounts.Rows[6]["CNT"]) : 0;
                    // Conflict is row 7 here but class id 9 in Alertpanel_Clicked.
                    int alertConflict = dtAlertCounts.Rows[7]["CNT"] != null ? Convert.ToInt32(dtAlertCounts.Rows[7]["CNT"]) : 0;
                    // Each label is the category name, a line break and the count in brackets,
                    // e.g. a misload count of 4 shows "Misload" above "(4)".
                    rbtnMisLoad.Content = "Misload\n" + "(" + alertMisLoad.ToString() + ")";
                    rbtnException.Content = "Exception\n" + "(" + alertExceptions.ToString() + ")";
                    rbtnClose.Content = "Close\n" + "(" + alertClose.ToString() + ")";
                    rbtnCut.Content = "Cut\n" + "(" + alertCut.ToString() + ")";
                    rbtnHot.Content = "Hot\n" + "(" + alertHot.ToString() + ")";
                    rbtnHeld.Content = "Held\n" + "(" + alertHeld.ToString() + ")";
                    rbtnScale.Content = "Scale\n" + "(" + alertScale.ToString() + ")";
                    rbtnConflict.Content = "Conflict\n" + "(" + alertConflict.ToString() + ")";

                    // Style by count: 0 gray, 1 green, 2 yellow, 3 or more red; e.g. a count of 5
                    // fails the first three tests and gets RedRadioAlertButtonStyle. A negative
                    // count matches no branch and keeps the current style. The same thresholds
                    // apply to every category below, and FindResource throws if a key is not
                    // found, which the general catch reports.
                    if (alertMisLoad == 0)
                    {
                        rbtnMisLoad.Style = (Style)this.FindResource("RadioGrayAlertButtonStyle");
                    }
                    else if (alertMisLoad == 1)
                    {
                        rbtnMisLoad.Style = (Style)this.FindResource("RadioGreenAlertButtonStyle");
                    }
                    else if (alertMisLoad == 2)
                    {
                        rbtnMisLoad.Style = (Style)this.FindResource("RadioYellowAlertButtonStyle");
                    }
                    else if (alertMisLoad >= 3)
                    {
                        rbtnMisLoad.Style = (Style)this.FindResource("RedRadioAlertButtonStyle");
                    }


                    if (alertExceptions == 0)
                    {
                        rbtnException.Style = (Style)this.FindResource("RadioGrayAlertButtonStyle");
                    }
                    else if (alertExceptions == 1)
                    {
                        rbtnException.Style = (Style)this.FindResource("RadioGreenAlertButtonStyle");
                    }
                    else if (alertExceptions == 2)
                    {
                        rbtnException.Style = (Style)this.FindResource("RadioYellowAlertButtonStyle");
                    }
                    else if (alertExceptions >= 3)
                    {
                        rbtnException.Style = (Style)this.FindResource("RedRadioAlertButtonStyle");
                    }


                    if (alertClose == 0)
                    { 
                        rbtnClose.Style = (Style)this.FindResource("RadioGrayAlertButtonStyle");
                    }
                    else if (alertClose == 1)
                    {
                        rbtnClose.Style = (Style)this.FindResource("RadioGreenAlertButtonStyle");
                    }
                    else if (alertClose == 2)
                    {
                        rbtnClose.Style = (Style)this.FindResource("RadioYellowAlertButtonStyle");
                    }
                    else if (alertClose >= 3)
                    {
                        rbtnClose.Style = (Style)this.FindResource("RedRadioAlertButtonStyle");
                    }



                    if (alertCut == 0)
                    {
                        rbtnCut.Style = (Style)this.FindResource("RadioGrayAlertButtonStyle");
                    }
                    else if (alertCut == 1)
                    {
                        rbtnCut.Style = (Style)this.FindResource("RadioGreenAlertButtonStyle");
                    }
                    else if (alertCut == 2)
                    {
                        rbtnCut.Style = (Style)this.FindResource("RadioYellowAlertButtonStyle");
                    }
                    else if (alertCut >= 3)
                    {
                        rbtnCut.Style = (Style)this.FindResource("RedRadioAlertButtonStyle");
                    }


                    if (alertHot == 0)
                    {
                        rbtnHot.Style = (Style)this.FindResource("RadioGrayAlertButtonStyle");
                    }
                    else if (alertHot == 1)
                    {
                        rbtnHot.Style = (Style)this.FindResource("RadioGreenAlertButtonStyle");
                    }
                    else if (alertHot == 2)
                    {
                        rbtnHot.Style = (Style)this.FindResource("RadioYellowAlertButtonStyle");
                    }
                    else if (alertHot >= 3)
                    {
                        rbtnHot.Style = (Style)this.FindResource("RedRadioAlertButtonStyle");
                    }


                    if (alertHeld == 0)
                    {
                        rbtnHeld.Style = (Style)this.FindResource("RadioGrayAlertButtonStyle");
                    }
                    else if (alertHeld == 1)
                    {
                        rbtnHeld.Style = (Style)this.FindResource("RadioGreenAlertButtonStyle");
                    }
                    else if (alertHeld == 2)
                    {
                        rbtnHeld.Style = (Style)this.FindResource("RadioYellowAlertButtonStyle");
                    }
                    else if (alertHeld >= 3)
                    {
                        rbtnHeld.Style = (Style)this.FindResource("RedRadioAlertButtonStyle");
                    }


                    if (alertScale == 0)
                    {
                        rbtnScale.Style = (Style)this.FindResource("RadioGrayAlertButtonStyle");
                    }
                    else if (alertScale == 1)
                    {
                        rbtnScale.Style = (Style)this.FindResource("RadioGreenAlertButtonStyle");
                    }
                    else if (alertScale == 2)
                    {
                        rbtnScale.Style = (Style)this.FindResource("RadioYellowAlertButtonStyle");
                    }
                    else if (alertScale >= 3)
                    {
                        rbtnScale.Style = (Style)this.FindResource("RedRadioAlertButtonStyle");
                    }

                    if (alertConflict == 0)
                    {
                        rbtnConflict.Style = (Style)this.FindResource("RadioGrayAlertButtonStyle");
                    }
                    else if (alertConflict == 1)
                    {
                        rbtnConflict.Style = (Style)this.FindResource("RadioGreenAlertButtonStyle");
                    }
                    else if (alertConflict == 2)
                    {
                        rbtnConflict.Style = (Style)this.FindResource("RadioYellowAlertButtonStyle");
                    }
                    else if (alertConflict >= 3)
                    {
                        rbtnConflict.Style = (Style)this.FindResource("RedRadioAlertButtonStyle");
                    }
                }
            }
            catch (ZaltatecIT.ExceptionHelper.DataLayerCustomException ex)
            {
                // Data-layer errors whose message contains "communication error" show the
                // NETWORKERROR description instead of the raw text; the match is case-sensitive.
                if (ex.Errormessage.Contains("communication error"))
                {
                    this.MsgBox(ErrorCodes.GetErrorDescription("NETWORKERROR").ToString(), "DataLayerCustomException");
                }
                else
                {
                    this.MsgBox(ex.Errormessage.ToString(), "MobileSupervisor");
                }
            }
            catch (ZaltatecIT.ExceptionHelper.ServiceLayerCustomException ex)
            {

                // Service-layer errors show their own message text.
                this.MsgBox((ex.Errormessage.ToString()), "MobileSupervisor");
            }

            catch (Exception ex)
            {
                // Any other exception, such as a short count table or a missing style resource, is
                // shown with the view name, class name and exception message.
                strerrmsg = "ViewName: MobileSupervisor.View" + " ClassType:" + this.GetType().Name + " " + "MethodName:btnPrev_Click" + " " + "Errormessage: " + ex.Message;
                this.MsgBox(strerrmsg, "MobileSupervisor");
            }
        }

        /// <summary>
        /// Shows a modal, topmost frmAlertPopUp and returns its dialog result. The cancel button is
        /// hidden unless DisplayCancelButton is true, the OK button reads YES only when OkButton is
        /// true, and the cancel text is always set to NO. Any exception, including a null dialog
        /// result when Value is read, returns false.
        /// </summary>
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            try
            {
                frmAlertPopUp popUp = new frmAlertPopUp(DialogMsg, Title);
                popUp.Topmost = true;
                if (OkButton)
                {
                    popUp.BtnOKText = "YES";
                }
                popUp.BtnCancelText = "NO";
                if (!DisplayCancelButton)
                {
                    popUp.DisplayCancel = Visibility.Hidden;
                }
                bool? result = popUp.ShowDialog();
                return result.Value;
            }
            catch (Exception)
            {
                return false;
            }
        }       
    }
}
