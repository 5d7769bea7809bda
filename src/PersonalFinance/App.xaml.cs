using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Wintellect.Sterling;
using Wintellect.Sterling.Database;
using Wintellect.Sterling.IsolatedStorage;

namespace PersonalFinance
{
    public partial class App : Application
    {
        // PhoneApplicationService.Launching -- Handler for whenever the app is launched
        // PhoneApplicationService.Activated -- Handler for whenever app is activated after being dormant
        // PhoneApplicationService.Deactivated -- Handler for whenever app is deactivated
        // PhoneApplicationService.Closing -- Handler for the app is closed
        /// <summary>
        /// Gets the root frame of the phone application.
        /// </summary>
        /// <value>The root frame of the phone application.</value>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Constructor for the Application object.
        /// </summary>
        public App()
        {
            // Global handler for uncaught exceptions.
            UnhandledException += Application_UnhandledException;

            // Show graphics profiling information while debugging.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // Display the current frame rate counters.
                Current.Host.Settings.EnableFrameRateCounter = true;

            }

            // Standard Silverlight initialization
            InitializeComponent();

            // Phone-specific initialization
            InitializePhoneApplication();
        }

        void RootFrame_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // A navigation has failed; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Code to execute on Unhandled Exceptions
        /// </summary>
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                System.Diagnostics.Debugger.Break();
            }
        }

        #region Phone application initialization

        // Avoid double-initialization
        private bool phoneApplicationInitialized = false;

        // Do not add any additional code to this method
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;

            // Create the frame but don't set it as RootVisual yet; this allows the splash
            // screen to remain active until the application is ready to render.
            RootFrame = new PhoneApplicationFrame();
            
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // Handle navigation failures
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Ensure we don't initialize again
            phoneApplicationInitialized = true;
        }

        // Do not add any additional code to this method
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // Set the root visual to allow the application to render
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // Remove this handler since it is no longer needed
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion

        /// <summary>
        /// These are static, so every page shares one engine and database through App.Database for
        /// the life of the process.
        /// </summary>
        private static ISterlingDatabaseInstance _database;
        private static SterlingEngine _engine;
        private static SterlingDefaultLogger _logger;
        /// <summary>
        /// Gets the Sterling Database Instance.
        /// </summary>
        /// <value>The Sterling Database Instance.</value>
        public static ISterlingDatabaseInstance Database
        {
            get { return _database; }
        }
        /// <summary>
        /// Starts up all of the database services
        /// </summary>
        private void _ActivateEngine()
        {
            // The engine is built anew on both launch and activation, so Save and Query calls only
            // work between one of those events and the next deactivation or close.
            _engine = new SterlingEngine();
            // The logger is created before Activate so it is in place for the engine start-up and
            // registration; _DeactivateEngine detaches it.
            _logger = new SterlingDefaultLogger(SterlingLogLevel.Information);
            _engine.Activate();
            // RegisterDatabase returns the instance that App.Database hands out; until this runs,
            // App.Database is null and any query throws.
            _database = _engine.SterlingDatabase.RegisterDatabase<PersonalFinanceDatabase>
                   (new IsolatedStorageDriver());
        }

        // Code to execute when the application is launching (eg, from Start)
        // This code will not execute when the application is reactivated
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            _ActivateEngine();
        }

        // Code to execute when the application is activated (brought to foreground)
        // This code will not execute when the application is first launched
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // Activation after being dormant runs the full start-up again, because
            // _DeactivateEngine disposed the engine and cleared the fields.
            _ActivateEngine();
        }

        // Code to execute when the application is deactivated (sent to background)
        // This code will not execute when the application is closing
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            _DeactivateEngine();
        }

        // Code to execute when the application is closing (eg, user hit Back)
        // This code will not execute when the application is deactivated
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            _DeactivateEngine();
        }
        /// <summary>
        /// Shuts down all the services
        /// </summary>
        private void _DeactivateEngine()
        {
            // This assumes _ActivateEngine has already run; if it has not, _logger and _engine are
            // null and this throws.
            _logger.Detach();
            _engine.Dispose();
            // The fields are cleared so nothing holds on to the disposed engine or database.
            _database = null;
            _engine = null;
        }
    }
}
