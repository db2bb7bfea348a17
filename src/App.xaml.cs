/*
 * Application object that builds the phone frame, loads saved settings at start-up and exposes the
 * stored OAuth tokens as static properties. The constructor hooks unhandled exceptions, creates
 * the PhoneApplicationFrame, and only then loads AppSettings into CurrentAppSettings, which the
 * token properties read. The frame becomes the root visual once its first navigation completes.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Diagnostics;
using System.Xml.Serialization;

namespace MyPaint
{
    public partial class App : Application
    {
        /// <summary>
        /// Single shared settings instance, set once in the constructor; pages change its
        /// properties and call Save on it to persist them.
        /// </summary>
        public static AppSettings CurrentAppSettings { get; private set; }

        public static string AccessToken
        {
            get { return CurrentAppSettings.AccessToken; }
        }
        public static string RefleshToken
        {
            get { return CurrentAppSettings.RefleshToken; }
        }
        public static DateTime TokenDate
        {
            get { return CurrentAppSettings.TokenDate; }
        }
        public static bool TokenIsValid
        {
            // Compares calendar dates only, so a token stamped today stays valid until midnight;
            // stamped yesterday gives Days = 1 and false. An unset TokenDate is DateTime.MinValue,
            // which gives a large count and false.
            get { DateTime date =  DateTime.Now; return (date.Date - TokenDate.Date).Days <= 0; }
        }


        public PhoneApplicationFrame RootFrame { get; private set; }
        public App()
        {
            // Hooked first so failures during component or frame setup also reach the handler.
            UnhandledException += Application_UnhandledException;
            InitializeComponent();
            InitializePhoneApplication();
            if (System.Diagnostics.Debugger.IsAttached)
            {
                Application.Current.Host.Settings.EnableFrameRateCounter = false;
            }
            // Runs after the frame exists; until this line the static token properties have no
            // settings object to read.
            CurrentAppSettings = AppSettings.Load();
        }

        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Only breaks into an attached debugger and leaves the event's Handled flag unset.
        /// </summary>
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        private bool phoneApplicationInitialized = false;
        private void InitializePhoneApplication()
        {
            // The flag turns repeated calls into no-ops, so only one frame and one set of handlers
            // exist.
            if (phoneApplicationInitialized)
            {
                return;
            }
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;
            phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // The frame is shown only after its first navigation completes; the handler then
            // detaches itself so this runs once.
            if (RootVisual != RootFrame)
            {
                RootVisual = RootFrame;
            }
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

    }
}
