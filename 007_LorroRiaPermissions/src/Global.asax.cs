/*
 * Sets up the application once at start: logging, URL routes, model validation, the NHibernate
 * session factory with a join interceptor, default UI settings in application state and, if
 * enabled, an email-processing timer. Each request then gets its own NHibernate session, opened at
 * BeginRequest and stored through NHibernateManager. At EndRequest that session is flushed if it
 * has pending changes and then closed. So the factory must be built in Application_Start before
 * any request uses it. Authentication can sign a user in from a sessionid request value, and temp
 * files under /files/ are cleaned at application end and at most about once a day when sessions
 * end.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using log4net;
using log4net.Appender;
using log4net.Layout;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using NHibernate;
using com.rendaria.lorroria.service;
using com.rendaria.lorroria.util;
using com.rendaria.lorroria.dao;

using NHibernate.Tool.hbm2ddl;

namespace LorroRiaPermissions
{
    // Note: For instructions on enabling IIS6 or IIS7 classic mode, 
    // visit http://go.microsoft.com/?LinkId=9394801

    
    public class Global : System.Web.HttpApplication
    {
        /// <summary>
        /// Instance field starting at construction time, so Session_End cleans up only once a day
        /// has passed since this instance last cleaned or was created.
        /// </summary>
        private DateTime lastCleanupRun = DateTime.Now;

        public const string CONFIG_SETTINGS = "config_settings";

        /// <summary>
        /// Root of the /files/ folder, captured at start so that cleanup can run later without a
        /// request context.
        /// </summary>
        private static String serverTempRoot;

        //Static reference to log4net
        private static readonly ILog log = log4net.LogManager.GetLogger(
    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Only the exact lowercase value "true" enables the timer; "True" does not.
        /// </summary>
        protected static bool emailProcessingEnabled = "true".Equals(ConfigurationManager.AppSettings["EnableEmailProcessing"]);

        private System.Threading.Timer serviceTimer;
        
        /// <summary>
        /// DateTime.MinValue means idle; any other value is the start time of a mailbox run in
        /// progress.
        /// </summary>
        private DateTime _workStartTime = DateTime.MinValue;

        /// <summary>
        /// Maps a route to Default.aspx by building that page from its virtual path and telling it
        /// which view to show.
        /// </summary>
        public class ViewsRouteHandler : IRouteHandler
        {
            private string _virtualPath;
            private string _viewName;
            public ViewsRouteHandler(string virtualPath, string viewName)
            {
                _virtualPath = virtualPath;
                _viewName = viewName;
            }

            public System.Web.IHttpHandler GetHttpHandler(RequestContext requestContext)
            {
                // The page instance is created for every request, so setting selectedView does not
                // leak between requests.
                Default ui = System.Web.Compilation.BuildManager.CreateInstanceFromVirtualPath(_virtualPath, typeof(System.Web.UI.Page)) as Default;
                ui.selectedView = _viewName;
                return ui;
            }
        }

        private interface IMapDisplay : System.Web.IHttpHandler
        {
            String ViewName { get; set; }
        }

        /// <summary>
        /// Runs on a timer thread with no HttpContext, so it opens its own session from the factory
        /// instead of using NHibernateManager.FluentSession, which throws without a context.
        /// </summary>
        private void ProcessEmailOnTimer(Object state)
        {
            log.Debug("Timer trigger!");

            // Skips a tick while a run is busy; for example, a mailbox pass that takes 45 seconds
            // causes the tick at 30 seconds to log a warning and return.
            if (_workStartTime != DateTime.MinValue)
            {
                log.Debug("Warning! Worker busy since " + _workStartTime.ToLongTimeString());
                return;
            }

            _workStartTime = DateTime.Now;

            try
            {

                using (NHibernate.ISession session = NHibernateManager.FluentFactory.OpenSession())
                {
                    EmailUploadService service = new EmailUploadService(session, FileUtils.GetPlatformFileUtils());

                    // Pending changes are flushed only after the mailbox has been processed.
                    service.ProcessMailbox();

                    session.Flush();
                    session.Close();
                }
            }
            catch (Exception except)
            {
                // Errors are logged and not rethrown, so the timer keeps firing on later ticks.
                log.Error("Error! " + except.Message);
            }
            finally
            {
                // Reset in finally so that a failed run does not block every later tick.
                _workStartTime = DateTime.MinValue;

            }

        }

        private void RunCleanupFolders()
        {
            // Cleans the temp files under /files/, including the download previews, and records
            // the time for the daily check.
            FileUtils.CleanTempFolder(serverTempRoot);
            lastCleanupRun = DateTime.Now;
        }

        protected virtual void Application_Start(object sender, EventArgs e)
        {
            // Maps the root of /files/ while a request context is available.
            serverTempRoot = HttpContext.Current.Server.MapPath("/files/");
            

            // Reads log4net settings from the application configuration before anything logs.
            log4net.Config.XmlConfigurator.Configure();

            RegisterRoutes(RouteTable.Routes);

            //// Disable normal error validation since we are handling it in the ajax validator package now
            ModelValidatorProviders.Providers.Clear();
            // Replaces the default validator providers with data-annotation validation only.
            ModelValidatorProviders.Providers.Add(new DataAnnotationsModelValidatorProvider());
            // Non-nullable value-type properties are no longer implicitly required.
            DataAnnotationsModelValidatorProvider.AddImplicitRequiredAttributeForValueTypes = false;

            try
            {
                //Register NHibernate and setup db connection and session factory
                NHibernate.Cfg.Configuration fluentConfiguration = new NHibernate.Cfg.Configuration();
                // The interceptor has to be set before Configure and before the factory is built,
                // or its sessions will not use it.
                fluentConfiguration.SetInterceptor(new StraitJoinInterceptor(Application));
                fluentConfiguration.Configure();
                NHibernate.ISessionFactory fluentNhibernateSessionFactory = FluentNHibernate.Cfg.Fluently.Configure(fluentConfiguration)
                    .Mappings(m =>
                        {
                            // Loads every Fluent mapping from the assembly that contains User.
                            m.FluentMappings.AddFromAssemblyOf<User>();
                        })
                    .BuildSessionFactory();


                // Shared by all requests and by the timer; BeginRequest relies on it being set
                // here.
                NHibernateManager.FluentFactory = fluentNhibernateSessionFactory;


                //Set up the services that use Dependency Injection
                new VirtualSetsAppHost(NHibernateManager.FluentFactory).Init();

                log.Debug("NHibernate Started. Loading configuration.");
                // A separate short-lived session, because no per-request session exists during
                // Application_Start.
                NHibernate.ISession ses = NHibernateManager.FluentFactory.OpenSession();
                //Load and set global configurations that are needed by the application
                Application[CONFIG_SETTINGS] = ses.Get<ConfigSettings>("DBG_Default_UI_User");
                
                ses.Close();

                if (emailProcessingEnabled)
                {
                    TimerCallback tcb = this.ProcessEmailOnTimer;
                    // First run after 1000 ms, then every 30000 ms.
                    serviceTimer = new System.Threading.Timer(tcb, null, 1000, 30000); //delay first run by one second to finish initializing, then repeat every 30 secs
                }

            }
            catch (System.Exception except)
            {
                throw except;
            }

        }//Application_Start

        protected virtual void Session_Start(object sender, EventArgs e)
        {

        }//Session_Start

        protected virtual void Application_BeginRequest(object sender, EventArgs e)
        {
            try
            {
                // One session per request, stored in HttpContext.Items; Download and other pages
                // read it through NHibernateManager.FluentSession.
                NHibernateManager.FluentSession = NHibernateManager.FluentFactory.OpenSession();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }

        }//Application_BeginRequest

        protected virtual void Application_EndRequest(object sender, EventArgs e)
        {
            if (NHibernateManager.FluentSession != null)
            {
                if (NHibernateManager.FluentSession.IsOpen)
                {
                    //Let's make sure that the session is flushed and does not have pending uncommitted writes to the DB.
                    if (NHibernateManager.FluentSession.IsDirty())
                    {
                        try
                        {
                            NHibernateManager.FluentSession.Flush();
                        }
                        catch (Exception)
                        {
                            log.Error("Failed to Flush session in End_request");
                        }
                    }

                    //Close the session
                    NHibernateManager.FluentSession.Close();
                }
            }
        }//Application_EndRequest

        protected void Application_AuthenticateRequest(Object sender, EventArgs e)
        {
            // Builds the security principal before any check of whether the request is
            // authenticated.
            UserUtility.CreateSecurityPrincipal();

            if (!Request.IsAuthenticated)
            {

                // Request[...] looks in the query string, form, cookies and server variables, so a
                // sessionid in any of them signs the user in.
                if (!String.IsNullOrEmpty(Request["sessionid"]))
                {
                    UserUtility.SignIn(Request["sessionid"], true);
                }
            }

        }//Application_AuthenticateRequest 

        protected virtual void Application_Error(object sender, EventArgs e)
        {

        }//Application_Error

        protected virtual void Session_End(object sender, EventArgs e)
        {
            // For example, with a last run at 09:00 on one day, a session ending at 08:59 the next
            // day does not clean up, but one ending at 09:01 does.
            if (lastCleanupRun.AddDays(1) < DateTime.Now)
                RunCleanupFolders();
        }//Session_End

        protected virtual void Application_End(object sender, EventArgs e)
        {
            RunCleanupFolders();
        }//Application_End

        private static void RegisterRoutes(RouteCollection routes)
        {
            // Ignore rules come first, because routes are matched in order; they keep API calls,
            // .aspx pages, .asmx services, .axd handlers and favicon requests away from the view
            // and MVC routes.
            routes.IgnoreRoute("api/{*pathInfo}");
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            routes.IgnoreRoute("{resource}.aspx/{*pathInfo}");
            routes.IgnoreRoute("{resource}.asmx/{*pathInfo}");
            routes.IgnoreRoute("{*allasmx}", new { allasmx = @".*\.asmx(/.*)?" });
            routes.IgnoreRoute("{*allaxd}", new { allaxd = @".*\.axd(/.*)?" });
            routes.IgnoreRoute("{*allaspx}", new { allaspx = @".*\.aspx(/.*)?" });
            routes.IgnoreRoute("{*favicon}", new { favicon = @"(.*/)?favicon.ico(/.*)?" });

            RouteTable.Routes.Add("MapView", new Route("map", new ViewsRouteHandler("~/Default.aspx", "map")));
            // The empty path, meaning the site root, opens the gallery view, the same as /gallery.
            RouteTable.Routes.Add("GalleryView", new Route("", new ViewsRouteHandler("~/Default.aspx", "gallery")));
            RouteTable.Routes.Add("GalleryViewUrl", new Route("gallery", new ViewsRouteHandler("~/Default.aspx", "gallery")));
            RouteTable.Routes.Add("CurvatureView", new Route("curve", new ViewsRouteHandler("~/Default.aspx", "curve")));
            RouteTable.Routes.Add("WallView", new Route("wall", new ViewsRouteHandler("~/Default.aspx", "wall")));
            RouteTable.Routes.Add("Timeline", new Route("timeline", new ViewsRouteHandler("~/Default.aspx", "timeline")));
            RouteTable.Routes.Add("Background", new Route("background", new ViewsRouteHandler("~/Default.aspx", "background")));



            // Added last, so the MVC catch-all only sees URLs that no ignore rule or view route
            // matched.
            routes.MapRoute(
                "Default", // Route name
                "{controller}/{action}/{id}", // URL with parameters
                new { controller = "Home", action = "Index", id = UrlParameter.Optional } // Parameter defaults
            );
        }
    }//Class Global
}
