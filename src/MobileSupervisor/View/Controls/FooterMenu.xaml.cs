/*
 * Handles the footer buttons of the supervisor screens. Most handlers build a new page and
 * navigate the NavigationService that hosts this control to it, so the control has to sit inside a
 * navigation host. Other buttons open modal dialogs or log out. Logging out clears the stored
 * login and returns to the main window. The About button shows a box built from the login object
 * in Application.Current.Properties, the assembly version, the connection string, the machine name
 * and a host IP address.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Media.Animation;
using MobileSupervisor.View;
using ZaltatecIT.MobileSupervisor.Services.Entities;
using System.Reflection;
using System.Configuration;
using System.Net;
using DockSupervisor.View;
using System.Windows.Threading;

namespace MobileSupervisor.View.Controls
{
    /// <summary>
    /// Interaction logic for FooterMenu.xaml
    /// </summary>
    public partial class FooterMenu : UserControl
    {
        public FooterMenu()
        {
            InitializeComponent();
            // Subscribes an empty handler so ButtonMouseup always has at least one target.
            ButtonMouseup += new MouseUpdelegate(FooterMenu_ButtonMouseup);
        }
        public event MouseUpdelegate ButtonMouseup;
        private void FooterMenu_ButtonMouseup(object sender, MouseButtonEventArgs e)
        {
        }
        public delegate void MouseUpdelegate(object sender, MouseButtonEventArgs e);
        private void brnRole_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Label_TouchEnter(object sender, TouchEventArgs e)
        {
        }

        private void Label_GotFocus(object sender, RoutedEventArgs e)
        {
          
        }

        private void StackPanel_TouchEnter(object sender, TouchEventArgs e)
        {
            
        }

        private void StackPanel_GotFocus(object sender, RoutedEventArgs e)
        {
            
        }
                private void StackPanel_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {

        }

        private void StackPanel_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Opens frmMessage modally; ShowDialog blocks until that window closes.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            frmMessage objfrmMssage = new frmMessage();
            objfrmMssage.ShowDialog();
        }

        /// <summary>
        /// Logs out: clears the stored login, closes the window that contains this footer and shows
        /// the application's main window again.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Application.Current.Properties["objLoginType"] = string.Empty;
            Window.GetWindow(this).Close();
            Application.Current.MainWindow.Show();
        }

        /// <summary>
        /// Each navigation handler creates a fresh page, so no page instance is reused between
        /// visits. GetNavigationService finds the nearest navigation host above this control.
        /// </summary>
        private void btnHome_Click(object sender, RoutedEventArgs e)
        {
            frmFrame objWin = new frmFrame();
            NavigationService.GetNavigationService(this).Navigate(objWin);
        }

        /// <summary>
        /// Builds the About text only when a LoginType object is stored under objLoginType;
        /// otherwise the click does nothing. Each line is a tab-aligned label and value pair, and
        /// the lines are joined with newlines.
        /// </summary>
        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            LoginType objLoginType = (LoginType)Application.Current.Properties["objLoginType"];
            string environment = string.Empty;

            if (objLoginType != null)
            {
                string userName = "User: \t\t" + objLoginType.Operatorid;
                userName = userName + "\nFacility: \t\t" + objLoginType.FacilityName;
                string version = "Version: \t\t" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // Requires a connection string named DOCKAutomationConnection in the application
                // configuration.
                string value = ConfigurationManager.ConnectionStrings["DOCKAutomationConnection"].ConnectionString;

                // The environment label comes from substrings of the connection string, tested in
                // order; the first match wins, and if none matches the label stays empty. The
                // TFMADATA test must come before FMADATA: any string containing TFMADATA also
                // contains FMADATA and would otherwise be labelled Level 20.
                if (value.Contains("DEVELOPDR") && value.Contains("TFMADATA"))
                {
                    environment = "Environment: \tDevelopement Level 10";
                }
                else if (value.Contains("DEVELOPDR") && value.Contains("FMADATA"))
                {
                    environment = "Environment: \tDevelopement Level 20";
                }
                else if (value.Contains("CDOCQA"))
                {
                    environment = "Environment: \tQA Level 30";
                }
                else if (value.Contains("CDOCP1"))
                {
                    environment = "Environment: \tProduction";
                }

                // Environment here is System.Environment, not the local string named environment.
                string CompName = "Comp. Name: \t" + Environment.MachineName;
                 
                string strHostName = Dns.GetHostName();

                // With more than two host addresses, the third is shown; with two, the second;
                // otherwise the first. The host entry is looked up again for each access.
                string Ip = Dns.GetHostEntry(strHostName).AddressList.Length > 2 ? Dns.GetHostEntry(strHostName).AddressList[2].ToString() : Dns.GetHostEntry(strHostName).AddressList.Length > 1 ? Dns.GetHostEntry(strHostName).AddressList[1].ToString() : Dns.GetHostEntry(strHostName).AddressList[0].ToString();


                userName = userName + "\n" + version + "\n" + environment + "\n" + CompName + "\nIP: \t\t" + Ip;
                // Shown as a modal alert titled About, with its cancel button hidden.
                frmAlertPopUp objFrm = new frmAlertPopUp(userName, "About");
                objFrm.DisplayCancel = System.Windows.Visibility.Hidden;
                objFrm.ShowDialog();
            }
        }

        private void btnLock_Click(object sender, RoutedEventArgs e)
        {
            frmLockBills objFrom = new frmLockBills();
            NavigationService.GetNavigationService(this).Navigate(objFrom);
        }

        private void btnBill_Click(object sender, RoutedEventArgs e)
        {
            // Opens the freight bill page with an empty string argument, the same value on every
            // click.
            frmFreightBill objWin = new frmFreightBill("");
            NavigationService.GetNavigationService(this).Navigate(objWin);
        }

        private void btnDock_Click(object sender, RoutedEventArgs e)
        {
            frmDockView objDockView = new frmDockView();
            NavigationService.GetNavigationService(this).Navigate(objDockView);
        }

        private void Button_Alert(object sender, RoutedEventArgs e)
        {
            frmManageAlertsList objAlertList = new frmManageAlertsList();
            NavigationService.GetNavigationService(this).Navigate(objAlertList);
        }

        private void Manifest_Click_(object sender, RoutedEventArgs e)
        {
            // Opens the manifest page with two empty strings and zero, the same values on every
            // click.
            frmManifestDetails objManifestList = new frmManifestDetails("","",0);
            NavigationService.GetNavigationService(this).Navigate(objManifestList);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void BillPlanning_Click(object sender, RoutedEventArgs e)
        {
           frmBillPlanning objFormPlanning = new frmBillPlanning();
           NavigationService.GetNavigationService(this).Navigate(objFormPlanning);
        }

        private void btnMoves_Click(object sender, RoutedEventArgs e)
        {
            frmMoves objForm = new frmMoves();
            NavigationService.GetNavigationService(this).Navigate(objForm);
        }
    }
}
