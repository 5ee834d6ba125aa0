/*
 * Decides at application start whether to hand control to the auto-updater or to open the login
 * page. OnStartup first calls CheckforAutoDeploy, which stores the update URL in the shared
 * HttpUrl field and, when auto-deploy is switched on, asks the updater whether a newer version is
 * needed. If one is needed, the updater is started and no start page is set. Otherwise the last
 * saved user name is read from isolated storage, and the login page is chosen only if the
 * configured IBM i client folder exists. Any exception on the way falls back to opening the login
 * page.
 */
namespace MobileSupervisor.View
{
using System;
using System.Configuration;
using System.Windows;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Set by CheckforAutoDeploy and read by OnStartup right after it, so the check must run
        /// before the updater is started.
        /// </summary>
        string HttpUrl = string.Empty;
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                if (CheckforAutoDeploy())
                {
                    AutoUpdaterDotNET.AutoUpdater.Start(HttpUrl);
                }
                else
                {
                    System.IO.IsolatedStorage.IsolatedStorageFile isoFile = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForAssembly();
                    // OpenOrCreate means the first run finds an empty file, the loop below reads
                    // nothing, and "UserName" stays unset.
                    System.IO.StreamReader isoStream = new System.IO.StreamReader(new System.IO.IsolatedStorage.IsolatedStorageFileStream("isotest", System.IO.FileMode.OpenOrCreate, isoFile));
                    if (isoStream != null)
                    {
                        while (!isoStream.EndOfStream) 
                        { 
                            // Each line overwrites the previous one, so when the file has several
                            // lines only the last is kept.
                            Application.Current.Properties["UserName"] = isoStream.ReadLine(); 
                        }
                        isoStream.Close();
                    }

                    //Check that the IBM i Series client folder exists. It is required on the same system.
                    if (!System.IO.Directory.Exists(ConfigurationManager.AppSettings["IBMiSeriesDir"].ToString()))
                    {
                        string strDialogMsg = "IBM i Series might not install in the system, please contact help desk.";
                        string strTitle = "eDock";
                        // No StartupUri is set on this path, so no login page opens after the
                        // message.
                        MsgBox(strDialogMsg, strTitle);
                    }
                    else
                    {
                        Application.Current.StartupUri = new System.Uri("frmLogin.xaml", System.UriKind.RelativeOrAbsolute);
                    }
                }
            }
            catch (System.Exception) {
                // This also catches a missing configuration key or a failing update check, so
                // errors there still lead to the login page.
                Application.Current.StartupUri = new System.Uri("frmLogin.xaml", System.UriKind.RelativeOrAbsolute);  
            }
        }

        /// <summary>     
        /// Show Custom message box to the user.     
        /// </summary>     
        /// <param name="DialogMsg"></param>     
        /// <param name="Title"></param>     
        /// <returns></returns> 
        public bool MsgBox(string DialogMsg, string Title, bool DisplayCancelButton = false, bool OkButton = false)
        {
            // Shown topmost and modal; the dialog result is returned, and the Cancel button stays
            // hidden unless it is asked for.
            frmAlertPopUp msg = new frmAlertPopUp(DialogMsg, Title);
            msg.Topmost = true;
            if (OkButton)
            {
                msg.BtnOKText = "YES";
            }
            msg.BtnCancelText = "NO";
            if (!DisplayCancelButton)
            {
                msg.DisplayCancel = System.Windows.Visibility.Hidden;
            }
            return msg.ShowDialog().Value;
        }

        /// <summary>
        /// Returns True or false by checking whether Autodeploy Setting available in configuration file and compared with server version
        /// </summary>
        /// <returns></returns>
        private bool CheckforAutoDeploy()
        {
            bool returnValue = false;
            try
            {
                    HttpUrl = ConfigurationManager.AppSettings["HttpUrl"].ToString();
                    // Exact, case-sensitive match: "yes" or any other value leaves the result
                    // false without contacting the update server.
                    if (ConfigurationManager.AppSettings["AutoDeploy"].ToString() == "YES")
                    {
                        returnValue = AutoUpdaterDotNET.AutoUpdater.IsUpdateRequired(HttpUrl);
                    }
            }
            catch (Exception)
            {
                // Rethrown unchanged so that the catch in OnStartup opens the login page instead.
                throw;
            }
            return returnValue;
        }
    }
}
