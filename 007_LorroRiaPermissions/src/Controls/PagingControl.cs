using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace LorroRiaPermissions.Controls
{
    /// <summary>
    /// Paging control.
    /// </summary>
    public class PagingControl : WebControl, INamingContainer
    {

        /// <summary>
        /// Delegate for Click event handler.
        /// </summary>
        /// <param name="sender">System event sender object.</param>
        /// <param name="e">Event info object.</param>
        public delegate void ClickHandler(object sender, ClickEventArgs e);

        // this event is raised, when pageButton is clicked.
        /// <summary>
        /// Controls.ClickEvent.
        /// </summary>
        public event ClickHandler ButtonClick = null;

        /// <summary>
        /// Gets or sets the current page being displayed by this control.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                // A missing value reads as page 1, and so does a stored zero or negative value, so
                // any int may be stored and the getter still never returns less than 1.
                if (this.ViewState["CurrentPage"] == null)
                {
                    return 1;
                }
                else
                {
                    // The unboxing cast throws InvalidCastException if anything other than a boxed
                    // int was stored under this key.
                    int currentPage = (int)this.ViewState["CurrentPage"];
                    if (currentPage <= 0)
                    {
                        // reset the page number
                        return 1;
                    }
                    else
                    {
                        return currentPage;
                    }
                }
            }
            set
            {
                this.ViewState["CurrentPage"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the total number of items.
        /// </summary>
        public int ItemsCount
        {
            get
            {
                // Defaults to 1, and values of 0 or below also read back as 1, so the pager always
                // shows at least one page.
                if (this.ViewState["ItemsCount"] == null)
                {
                    return 1;
                }
                else
                {
                    int ItemsCount = (int)this.ViewState["ItemsCount"];
                    if (ItemsCount <= 0)
                    {
                        // reset the value
                        return 1;
                    }
                    else
                    {
                        return ItemsCount;
                    }
                }
            }
            set
            {
                this.ViewState["ItemsCount"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of pages to display at a given time in this control before ellipsis.
        /// </summary>
        public int PagesInControl
        {
            get
            {
                // Reads as at least 1, so the window of page links always holds at least one page.
                if (this.ViewState["PagesInControl"] == null)
                {
                    return 1;
                }
                else
                {
                    int PagesInControl = (int)this.ViewState["PagesInControl"];
                    if (PagesInControl <= 0)
                    {
                        // reset the value
                        return 1;
                    }
                    else
                    {
                        return PagesInControl;
                    }
                }
            }
            set
            {
                this.ViewState["PagesInControl"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of images per page to display.
        /// </summary>
        public int ItemsOnPage
        {
            get
            {
                // Never reads below 1, which keeps the division in CreateChildControls from
                // dividing by zero.
                if (this.ViewState["ItemsOnPage"] == null)
                {
                    return 1;
                }
                else
                {
                    int ItemsOnPage = (int)this.ViewState["ItemsOnPage"];
                    if (ItemsOnPage <= 0)
                    {
                        // reset the value
                        return 1;
                    }
                    else
                    {
                        return ItemsOnPage;
                    }
                }
            }
            set
            {
                this.ViewState["ItemsOnPage"] = value;
            }
        }

        /// <summary>
        /// Gets or sets this control's string tag. Not used unless you implement
        /// your own search operation and need a tag/ID variable.
        /// </summary>
        public String Tag
        {
            get
            {
                if (ViewState["Tag"] == null)
                {
                    return String.Empty;
                }
                else
                {
                    return ViewState["Tag"].ToString();
                }
            }
            set
            {
                ViewState["Tag"] = value;
            }
        }

        /// <summary>
        /// Reinitalizes this control. Useful when the control is used in an UpdatePanel.
        /// </summary>
        public void ReCreateControl()
        {
            // Clears and rebuilds the children from the current ViewState values, so it picks up
            // changes made after the first build.
            CreateChildControls();
        }

        /// <summary>
        /// Creates this control.
        /// </summary>
        protected override void CreateChildControls()
        {
            // kill any previous child controls if postback generated new child controls
            Controls.Clear();

            // calculate how many pages shall be displayed in the pager
            int NumberOfPages = ItemsCount / ItemsOnPage;

            // add one more page if the last page is not full
            if ((ItemsCount - NumberOfPages * ItemsOnPage) > 0)
            {
                // Ceiling division: 25 items at 10 per page give 25 / 10 = 2 with 5 left over, so
                // 3 pages.
                NumberOfPages += 1;
            }

            // if the current page is out of rank - return it to the last page
            if (CurrentPage > NumberOfPages)
            {
                // This writes the clamped page back to ViewState, so later reads and the page
                // reported by PageButton_Command use the corrected value.
                CurrentPage = NumberOfPages;
            }

            HtmlTable tbl = new HtmlTable();	// create the nested table
            tbl.CellPadding = 0;						// to display the contents centered and with the margins
            tbl.CellSpacing = 0;						// we need a nested table here

            tbl.Attributes.Add("class", "pager-panel");	// set the css-style for the pager panel
            HtmlTableRow row = new HtmlTableRow();					// create a row the nested table
            HtmlTableCell cell = new HtmlTableCell();				// create a cell in the row

            // a dummy control to add to the table cell
            ImageButton iButton;
            LinkButton lButton;

            // a dummy image to decorate the table
            Image img = new Image();
            // Spacer image at the start of the row; the end of the row gets the same one.
            img.ImageUrl = "~/img/1.gif";
            cell.Controls.Add(img);
            row.Controls.Add(cell);

            // insert the first page and previous page buttons
            if (CurrentPage == 1 | NumberOfPages == 0)
            {
                // if we are on the first page disable the First button

                // we are adding an inactive first page
                cell = new HtmlTableCell();
                img = new Image();
                img.ImageUrl = "~/img/first_act.png";
                cell.Controls.Add(img);
                row.Controls.Add(cell);

                // we are adding an inactive previous page button
                cell = new HtmlTableCell();
                img = new Image();
                img.ImageUrl = "~/img/prev_act.png";
                cell.Controls.Add(img);
                row.Controls.Add(cell);
            }
            else
            {
                // we are adding the First Page button
                cell = new HtmlTableCell();
                iButton = new ImageButton();
                // Fixed IDs, under this naming container, let the buttons be recreated with the
                // same IDs on postback, so the posted Command event reaches PageButton_Command.
                iButton.ID = "lnkFirst";
                iButton.Command += new CommandEventHandler(this.PageButton_Command);
                iButton.CommandArgument = "1";
                iButton.CausesValidation = false;
                iButton.ImageUrl = "~/img/first.png";
                cell.Controls.Add(iButton);
                row.Controls.Add(cell);

                // we are adding the Previous Page button
                cell = new HtmlTableCell();
                iButton = new ImageButton();
                iButton.ID = "lnkPrev";
                iButton.Command += new CommandEventHandler(this.PageButton_Command);
                // The target page travels as a string in CommandArgument and is parsed back in
                // PageButton_Command.
                iButton.CommandArgument = Convert.ToString((CurrentPage - 1));
                iButton.CausesValidation = false;
                iButton.ImageUrl = "~/img/prev.png";
                cell.Controls.Add(iButton);
                row.Controls.Add(cell);
            }

            // define the start and the end pages

            int FirstPage = 1;
            int LastPage = NumberOfPages;

            // the total number of pages is more than the number of pages to display, so the pager will be divided
            // we are in the first group of the pages - ok
            // we are in the last group of the pages - ok
            // we are somewhere in the mids - divide it and display the center
            if (NumberOfPages > PagesInControl)
            {
                // Window example with 20 pages and PagesInControl 5: page 3 shows 1..5, page 17
                // (above 20 - 5) shows 16..20, page 8 shows 8..12. Page 5 is not below 5, so it
                // falls to the last branch and shows 5..9.
                if (CurrentPage < PagesInControl)
                {
                    LastPage = PagesInControl;
                }
                else if (CurrentPage > (NumberOfPages - PagesInControl))
                {
                    // The last group always ends at NumberOfPages and holds exactly PagesInControl
                    // links.
                    FirstPage = (NumberOfPages - (PagesInControl - 1));
                }
                else
                {
                    // In the middle, the window starts at the current page instead of centring on
                    // it.
                    FirstPage = CurrentPage;
                    LastPage = CurrentPage + (PagesInControl - 1);
                }
            }

            // this loop makes all the work - creates the pagenumber and navigation buttons
            for (int i = FirstPage; i <= LastPage; i++)
            {
                // The current page is plain text with no button, so it cannot post back.
                if (i == CurrentPage)
                {
                    // Here we mark the current page with different color
                    cell = new HtmlTableCell();
                    cell.Attributes.Add("class", "pagerSelected");
                    cell.Align = "center";
                    cell.Controls.Add(new LiteralControl(i.ToString()));
                    row.Controls.Add(cell);
                }
                else
                {
                    // other pages also act as the buttons
                    cell = new HtmlTableCell();

                    // Set the cell attributes to look like a HyperLink and center within
                    cell.Attributes.Add("class", "pagerLink");
                    cell.Align = "center";

                    // create a link button to show the page number and handle click events
                    lButton = new LinkButton();
                    lButton.CssClass = "pagerLink";
                    // The ID is unique per page number, so the link for a given page keeps its ID
                    // between postbacks when the window still contains it.
                    lButton.ID = "lnk" + i.ToString();
                    lButton.Command += new CommandEventHandler(PageButton_Command);
                    lButton.CommandArgument = i.ToString();
                    lButton.CausesValidation = false;
                    lButton.Text = i.ToString();
                    cell.Controls.Add(lButton);
					
                    row.Controls.Add(cell);
                }
            }

            // adding the next and the last page buttons
            if (CurrentPage == NumberOfPages | NumberOfPages == 0)
            {
                // if we are on the last page do not make the link - 
                // that is the protection fro the case, when this control is placed on UpdatePanel

                // add an inactive next button
                cell = new HtmlTableCell();
                img = new Image();
                img.ImageUrl = "~/img/next_act.png";
                cell.Controls.Add(img);
                row.Controls.Add(cell);

                // add an inactive last page button
                cell = new HtmlTableCell();
                img = new Image();
                img.ImageUrl = "~/img/last_act.png";
                cell.Controls.Add(img);
                row.Controls.Add(cell);
            }
            else
            {
                // not on the last page, so make it active

                cell = new HtmlTableCell();

                iButton = new ImageButton();
                iButton.ID = "lnkNext";
                iButton.Command += new CommandEventHandler(this.PageButton_Command);
                iButton.CommandArgument = Convert.ToString((CurrentPage + 1));
                iButton.CausesValidation = false;
                iButton.ImageUrl = "~/img/next.png";
                cell.Controls.Add(iButton);
                row.Controls.Add(cell);

                cell = new HtmlTableCell();

                iButton = new ImageButton();
                iButton.ID = "lnkLast";
                iButton.Command += new CommandEventHandler(this.PageButton_Command);
                // Last jumps straight to the final page computed above.
                iButton.CommandArgument = NumberOfPages.ToString();
                iButton.CausesValidation = false;
                iButton.ImageUrl = "~/img/last.png";
                cell.Controls.Add(iButton);
                row.Controls.Add(cell);
            }

            // Closing spacer that mirrors the one at the start of the row.
            cell = new HtmlTableCell();
            img = new Image();
            img.ImageUrl = "~/img/1.gif";
            cell.Controls.Add(img);
            row.Controls.Add(cell);

            tbl.Controls.Add(row);

            // add all the controls into Controls collection 
            // to track the postback and handle events
            this.Controls.Add(tbl);
        }

        /// <summary>
        /// Handles the Command event of the PageButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.CommandEventArgs"/> instance containing the event data.</param>
        private void PageButton_Command(object sender, CommandEventArgs e)
        {
            // update the Current Page
            CurrentPage = Convert.ToInt32(e.CommandArgument.ToString());

            // create the new child control
            CreateChildControls();

            // create the event object
            ClickEventArgs eClick = new ClickEventArgs();
            // Read after the rebuild, so handlers receive the clamped page and not always the raw
            // argument.
            eClick.EventArg = CurrentPage;

            // raise the click event 
            FireButtonClick(eClick);
        }


        /// <summary>
        /// Fires the Control's Button Clicked Event Handler.
        /// </summary>
        /// <param name="e">The <see cref="LorroRiaPermissions.Controls.ClickEventArgs"/> instance containing the event data.</param>
        protected virtual void FireButtonClick(ClickEventArgs e)
        {
            // With no subscribers, the page change is still applied but nothing is raised.
            if (ButtonClick != null)
            {
                // user has subscribed, fire the event to his handlers
                // the event will be handled on the page
                ButtonClick(this, e);
            }
        }
    }

    /// <summary>
    /// Click event args.
    /// </summary>
    public class ClickEventArgs : EventArgs
    {
        /// <summary>
        /// Click event argument.
        /// </summary>
        public int EventArg;
    }

}
