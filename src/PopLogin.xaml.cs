/*
 * A WPF login window hosts a web browser, sends it to a sign-in page for one of four providers
 * chosen by Ini_Dlg, and watches the pages it loads to tell when sign-in ends. Facebook and
 * Windows Live results are stored through FB_Obj.Set_Reg_KeyValue as "email" plus a "LoginBy"
 * code, and kept in the public email field. For Facebook, Google and phone logins a background
 * poller, check_null_source, reads the browser address on the UI dispatcher and closes the window
 * by raising button1's click. Window_Closing clears exit_flag to stop that poller and stops the
 * Google receiver thread. Ini_Dlg must run after construction, because it creates webBrowser1,
 * which every handler uses.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.IO;

using System.Threading;
using System.Runtime.Serialization.Json;

using Facebook;
using Microsoft.Live;
using Newtonsoft.Json.Linq;

namespace GUICTLIB
{
    /// <summary>
    /// PopLogin.xaml 的互動邏輯
    /// </summary>
    public partial class PopLogin : Window
    {
        /// <summary>
        /// Passed to LiveAuthClient in Login_WL; only the Windows Live path reads it.
        /// </summary>
        private const string ClientID = "YOUR_WINDOWS_LIVE_CLIENT_ID";

        /// <summary>
        /// Builds the Facebook start address and checks its login state; its Set_Reg_KeyValue also
        /// stores the Windows Live result.
        /// </summary>
        private FB_Auth FB_Obj = new FB_Auth();
        public Google_Auth Google_Obj = new Google_Auth();

        /// <summary>
        /// Null until Load_web, called from Ini_Dlg, assigns it.
        /// </summary>
        public System.Windows.Controls.WebBrowser webBrowser1;

        /// <summary>
        /// Loop condition of check_null_source. Either the poller, once it sees a finishing
        /// address, or Window_Closing sets it false, so it is shared between the poller thread and
        /// the UI thread.
        /// </summary>
        public bool exit_flag = true;
        /// <summary>
        /// At most one poller per window: both load handlers start it only while this is null.
        /// </summary>
        private Thread Check_null_thread = null;
        /// <summary>
        /// Set only by Login_Google; Window_Closing treats a non-null value as the sign that gr.hl
        /// must be stopped.
        /// </summary>
        private Thread t = null;

        private GoogleReciver gr = new GoogleReciver();

        private LiveAuthClient liveAuthClient = null;
        private LiveConnectClient liveConnectClient = null;
        /// <summary>
        /// Address prefix of the Live redirect page; it stays null unless Login_WL ran.
        /// </summary>
        private string endUrl = null;
        /// <summary>
        /// Stays empty unless the Facebook or Windows Live path finds an address.
        /// </summary>
        public string email = "";

        public PopLogin()
        {
            InitializeComponent();
            Com_Btn.Set_But_On_Off(1, false);
        }

        private void Load_web()
        {
            try
            {
                // Any exception is swallowed, leaving webBrowser1 as it was.
                this.webBrowser1 = new GUICTLIB.Wb(this._webBrowserPlacementTarget).WebBrowser;
            }
            catch (Exception e) { }
        }

        public void Ini_Dlg(int Sel)
        {

            this.Load_web();
            // Sel 0 is Facebook, 1 Google, 2 the local phone page, 3 Windows Live; any other value
            // only creates the browser.
            switch (Sel)
            {
                case 0:
                    this.LoginTitle.Content = "Login with Facebook";
                    this.Login_FB();
                    this.webBrowser1.LoadCompleted +=
                         new System.Windows.Navigation.LoadCompletedEventHandler(this.FB_webBrowser1_LoadCompleted);
                    break;

                case 1:
                    this.LoginTitle.Content = "Login with Google";
                    this.Login_Google();
                    this.webBrowser1.LoadCompleted +=
                         new System.Windows.Navigation.LoadCompletedEventHandler(this.Google_webBrowser1_LoadCompleted);
                    break;

                case 2:
                    this.LoginTitle.Content = "Login with Phone ID";
                    // The phone page reuses the Google load handler, so the same address markers
                    // end it.
                    this.Login_Phone();
                    this.webBrowser1.LoadCompleted +=
                         new System.Windows.Navigation.LoadCompletedEventHandler(this.Google_webBrowser1_LoadCompleted);
                    break;

                case 3:
                    this.LoginTitle.Content = "Login with Windows Live";
                    this.Login_WL();
                    this.webBrowser1.LoadCompleted +=
                         new System.Windows.Navigation.LoadCompletedEventHandler(this.WL_webBrowser1_LoadCompleted);
                    break;

            }

        }

        private void Login_WL()
        {
            // Requests the account's email addresses, which OnAuthCompleted reads from the
            // "emails" entry.
            string[] scopes = new string[] { "wl.emails" };

            liveAuthClient = new LiveAuthClient(ClientID);

            string url = liveAuthClient.GetLoginUrl(scopes);
            endUrl = "https://login.live.com/oauth20_desktop.srf";

            this.webBrowser1.Navigate(url);
        }

        private void WL_webBrowser1_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e) {

            string uriString = e.Uri.AbsoluteUri;
            // Every page load fires this; only loads of the redirect page are passed on, so the
            // sign-in form pages are ignored.
            if (uriString.StartsWith(endUrl))
            {
                AuthResult result = new AuthResult(new Uri(uriString));
                OnAuthCompleted(result);
            }
        }

        /// <summary>
        /// Exchanges the code for a session, fetches "me", and takes the "account" entry of
        /// "emails" as the address. Being async void, it returns to the caller at the first await.
        /// </summary>
        private async void OnAuthCompleted(AuthResult result)
        {
            if (result.AuthorizeCode != null)
            {
                try
                {

                    LiveConnectSession session = await liveAuthClient.ExchangeAuthCodeAsync(result.AuthorizeCode);
                    liveConnectClient = new LiveConnectClient(session);
                    LiveOperationResult operationResult = await liveConnectClient.GetAsync("me");

                    IDictionary<string, object> dict = operationResult.Result;
                    // A missing "emails" key or a value of another type throws an exception that
                    // neither catch block below handles.
                    foreach (var pair in (IDictionary<string, object>)dict["emails"])
                    {
                        if (pair.Key.Equals("account"))
                        {
                            this.FB_Obj.Set_Reg_KeyValue("email",(string) pair.Value);
                            // "3" matches Sel 3 in Ini_Dlg.
                            this.FB_Obj.Set_Reg_KeyValue("LoginBy", "3");
                            this.email = (string)pair.Value;
                            this.Close();
                        }
                    }
                }
                catch (LiveAuthException authExp)
                {
                    // On either Live failure the window closes with email left empty.
                    this.Close();
                }
                catch (LiveConnectException connExp)
                {
                    this.Close();
                }
            }
            else
            {
                this.Close();
            }
        }

        private void Login_FB()
        {
            System.Uri uri  = this.FB_Obj.Login_FB();
            this.webBrowser1.Navigate(uri);
        }

        private void FB_webBrowser1_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e) {

             // Runs on every load; when the status check passes, the address it found is stored.
             // Closing is left to the poller, which watches for "#_=_".
             if (this.FB_Obj.Check_Login_Status(this.webBrowser1.Source))
             {
                 this.FB_Obj.Set_Reg_KeyValue("email", this.FB_Obj.FB_email);
                 // "0" matches Sel 0 in Ini_Dlg.
                 this.FB_Obj.Set_Reg_KeyValue("LoginBy", "0");
                 this.email = this.FB_Obj.FB_email;
             }
             if(this.Check_null_thread==null)
             {
                  this.Check_null_thread = new Thread(new ParameterizedThreadStart(check_null_source));
                  this.Check_null_thread.IsBackground = true;
                  // A null argument selects the Facebook checks in check_null_source.
                  this.Check_null_thread.Start(null);
             }
        }

        private void Login_Phone()
        {
            // Loads Login_phone.html from the entry assembly's folder as a local file address.
            string path = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\Login_phone.html";
             System.Uri uri = new Uri(path);
            this.webBrowser1.Source = uri;
        }

        private void Login_Google() 
        {
           System.Uri uri = new Uri(this.Google_Obj.Google_Uri());
            
           // gr.ThreadProg receives this window. The thread is not marked background;
           // Window_Closing stops gr.hl and aborts it.
           t = new Thread(new ParameterizedThreadStart(gr.ThreadProg));
           t.Start(this);
           this.webBrowser1.Source = uri;
        }

        private void Google_webBrowser1_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e) {

            if(this.Check_null_thread==null)
            {
                 this.Check_null_thread = new Thread(new ParameterizedThreadStart(check_null_source));
                 this.Check_null_thread.IsBackground = true;
                 // The argument is the marker searched for in the address; on a machine named PC1
                 // it is "/Login.xml?Type=Google&FromDev=Google_PCPC1".
                 this.Check_null_thread.Start("/Login.xml?Type=Google&FromDev=Google_PC"+Environment.MachineName);
            }

         }

        /// <summary>
        /// Facebook mode (null argument): a null Source raises the close click without clearing
        /// exit_flag, and an address with "#_=_" stops the loop and closes. Marker mode stops and
        /// closes on a null Source, "&amp;error=access_denied", the marker itself, or
        /// "Google_login.html". Each check runs through Dispatcher.Invoke because the browser
        /// belongs to the UI thread.
        /// </summary>
        private void check_null_source(object check_str)
        {
            String Uri = (String)check_str;
            while (this.exit_flag)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // The window may have closed while this call waited.
                    if (!this.exit_flag)
                    {
                        return;
                    }
                    if (Uri == null)
                    {
                        if (this.webBrowser1.Source == null)
                        {
                            // exit_flag stays set here; the click closes the window and
                            // Window_Closing clears it.
                            this.button1.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        }
                        else
                        {
                            if (this.webBrowser1.Source.AbsoluteUri.IndexOf("#_=_") != -1)
                            {
                                this.exit_flag = false;
                                this.button1.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            }
                        }
                    }
                    else
                    {
                        if (this.webBrowser1.Source == null)
                        {
                            this.exit_flag = false;
                            this.button1.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        }
                        else if (this.webBrowser1.Source.AbsoluteUri.IndexOf("&error=access_denied") != -1)
                        {
                            this.exit_flag = false;
                            this.button1.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        }
                        else if (this.webBrowser1.Source.AbsoluteUri.IndexOf(Uri) != -1)
                        {
                            this.exit_flag = false;
                            this.button1.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        }
                        else if (this.webBrowser1.Source.AbsoluteUri.IndexOf("Google_login.html") != -1)
                        {
                            this.exit_flag = false;
                            // This sleep runs inside the dispatched action, so the UI thread is
                            // held for 500 ms before the close.
                            System.Threading.Thread.Sleep(500);
                            this.button1.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        }
                    }



                }));
                // About ten checks a second.
                System.Threading.Thread.Sleep(100);
            }

        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Holding the left button while moving drags the window.
                this.DragMove();
            }
        }

        private void button1_Click_1(object sender, RoutedEventArgs e)
        {
            // The poller closes the window by raising this click.
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Ends the poller however the window closes.
            this.exit_flag = false;
            try
            {
                if(this.t!=null)
                {
                    // If stopping or aborting throws, a message box appears and closing still goes
                    // ahead, since e.Cancel is never set.
                    this.gr.hl.Stop();   
                    this.t.Abort();
                }
            }
            catch
            {
                MessageBox.Show("close fail!!!");
            }

        }
    }
}
