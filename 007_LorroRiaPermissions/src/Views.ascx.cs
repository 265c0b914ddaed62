using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LorroRiaPermissions
{
    /// <summary>
    /// Settings of a view the application can display.
    /// </summary>
    [Serializable()]
    public class View
    {
        /// <summary>
        /// Instances are kept in the Views control's ViewState, which is why the class is
        /// [Serializable]. Every field goes through that serialization.
        /// </summary>
        private String viewName;
        private String swfName;
        private bool timelineEnabled = false;
        private bool pagingEnabled = true;
        private bool showFlashView = false;
        private bool showMapView = false;
        private bool showGalleryView = false;
        private bool showBackgroundView = false;
        /// <summary>
        /// -1 is the default. The presets use it for every view except the two Flash views, which
        /// use 100.
        /// </summary>
        private int maxResults = -1;

        public View()
        {}

        /// <summary>
        /// The bools are positional and in a different order from the fields, so check the order
        /// when adding a preset. swfName stays null here.
        /// </summary>
        public View(bool pagingEnabled, bool showFlashView, bool showMapView, 
            bool showGalleryView, bool timelineEnabled, bool showBackgroundView,
            int maxResults, String viewName) 
        {
            this.timelineEnabled = timelineEnabled;
            this.pagingEnabled = pagingEnabled;
            this.showFlashView = showFlashView;
            this.showMapView = showMapView;
            this.showGalleryView = showGalleryView;
            this.maxResults = maxResults;
            this.viewName = viewName;
            this.showBackgroundView = showBackgroundView;
        }

        /// <summary>
        /// Only the Flash presets use this overload to name a swf.
        /// </summary>
        public View(bool pagingEnabled, bool showFlashView, bool showMapView, 
            bool showGalleryView, bool timelineEnabled, bool showBackgroundView,
            int maxResults, String viewName, String swfname) : this(pagingEnabled, showFlashView,
            showMapView, showGalleryView, timelineEnabled, showBackgroundView, maxResults, viewName) 
        {
            this.swfName = swfname;
        }

        public int MaxResults
        {
            get { return maxResults; }
            set { maxResults = value; }
        }
        public bool TimelineEnabled
        {
            get { return timelineEnabled; }
            set { timelineEnabled = value; }
        }
        public bool PagingEnabled
        {
            get { return pagingEnabled; }
            set { pagingEnabled = value; }
        }
        public bool ShowFlashView
        {
            get { return showFlashView; }
            set { showFlashView = value; }
        }
        public bool ShowGalleryView
        {
            get { return showGalleryView; }
            set { showGalleryView = value; }
        }
        public bool ShowMapView
        {
            get { return showMapView; }
            set { showMapView = value; }
        }
        public bool ShowBackground
        {
            get { return showBackgroundView; }
            set { showBackgroundView = value; }
        }
        public String ViewName
        {
            get { return viewName; }
            set { viewName = value; }
        }
        public String SwfName
        {
            get { return swfName; }
            set { swfName = value; }
        }
    }

    /// <summary>
    /// User control that controls the view the application should currently use 
    /// based on user input.
    /// </summary>
    public class Views : System.Web.UI.UserControl
    {
        /// <summary>
        /// For actionable buttons, the click event handler.
        /// </summary>
        /// <param name="sender">Object that triggered the call.</param>
        /// <param name="e">Event arguments object.</param>
        public delegate void ClickEventHandler(object sender, EventArgs e);


        // This is how someone subscribes to the event
        /// <summary>
        /// Click event handler.
        /// </summary>
        public event ClickEventHandler Click;

        /// <summary>
        /// Overridable method called when a click event is fired.
        /// </summary>
        /// <param name="e">Event arguments object.</param>
        public virtual void OnClick(EventArgs e)
        {
            // fire the click event meaning it will run all the linked operations
            if (Click != null)
                Click(this, e);
        }

        /// <summary>
        /// Gets the current view.
        /// </summary>
        public View CurrentView
        {
            // The first read stores the Web Gallery default, the same preset as
            // lbWebGalleryView_Click, so a plain read writes to ViewState.
            get 
            {
                if (this.ViewState["currentView"] == null)
                    this.CurrentView = new View(true, false, false, true, 
                        false, false, -1, "Web Gallery");
                // The cast throws if something other than a View was stored under "currentView".
                return (View)this.ViewState["currentView"]; 
            }
            set { this.ViewState["currentView"] = value; }
        }

        /// <summary>
        /// Handles the flash curve button clicked event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Event args.</param>
        public virtual void lbWebFlashCurve_Click(Object sender, EventArgs args)
        {
            // Each handler replaces the whole View before raising Click, so subscribers read the
            // new CurrentView.
            CurrentView = new View(false, true, false, false, false, false, 100, "Flash Curve", "carousel");
            OnClick(args);
        }

        /// <summary>
        /// Handles the web view button clicked event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Event args.</param>
        public virtual void lbWebGalleryView_Click(Object sender, EventArgs args)
        {
            // This preset has to stay equal to the default built by the CurrentView getter, or the
            // first page and a later click on Web Gallery would differ.
            CurrentView = new View(true, false, false, true, false, false, -1, "Web Gallery");
            OnClick (args);
        }

        /// <summary>
        /// Handles the flash flat button clicked event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Event args.</param>
        public virtual void lbWebFlashFlat_Click(Object sender, EventArgs args)
        {
            // Like Flash Curve, this preset disables paging and uses 100 as MaxResults.
            CurrentView = new View(false, true, false, false, false, false, 100, "Flash Flat", "wall");
            OnClick (args);
        }

        /// <summary>
        /// Handles the map button clicked event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Event args.</param>
        public virtual void lbWebMapView_Click(Object sender, EventArgs args)
        {
            // Map, Timeline and Background each set only their own flag and turn paging off.
            CurrentView = new View(false, false, true, false, false, false, -1, "Map View");
            OnClick(args);
        }

        /// <summary>
        /// Handles the timeline view button clicked event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Event args.</param>
        public virtual void lbTimeline_Click(Object sender, EventArgs args)
        {
            CurrentView = new View(false, false, false, false, true, false, -1, "Timeline");
            OnClick(args);
        }
        
        /// <summary>
        /// Handles the background view button clicked event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Event args.</param>
        public virtual void lbBackground_Click(Object sender, EventArgs args) 
        {
            CurrentView = new View(false, false, false, false, false, true, -1, "Background");
            OnClick(args);
        }

        /// <summary>
        /// Handles the page load event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Event args.</param>
        protected void Page_Load(object sender, System.EventArgs args)
        {
        }
    }
}
