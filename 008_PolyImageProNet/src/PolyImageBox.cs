using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace PolyImageProNet
{
	/// <summary>
	/// An image display box with scaling, scrolling, transition effects and area selection.
	/// </summary>
	public class PolyImageBox : System.Windows.Forms.Control
	{
		// delegates
		/// <summary>
		/// A Delegate for Mouse Down events.
		/// </summary>
		public delegate void MouseDownEvent(MouseEventArgs e);
		/// <summary>
		/// A Delegate for Mouse Move events.
		/// </summary>
		public delegate void MouseMoveEvent(MouseEventArgs e);
		/// <summary>
		/// A Delegate for Mouse Up events.
		/// </summary>
		public delegate void MouseUpEvent(MouseEventArgs e);
		// events
		/// <summary>
		/// An event that delegates for Mouse Move events can subscribe to.
		/// </summary>
		public event PolyImageBox.MouseMoveEvent eMouseMove;
		/// <summary>
		/// An event that delegates for Mouse Up events can subscribe to.
		/// </summary>
		public event PolyImageBox.MouseUpEvent eMouseUp;
		/// <summary>
		/// An event that delegates for Mouse Down events can subscribe to.
		/// </summary>
		public event PolyImageBox.MouseDownEvent eMouseDown;
		/// <summary>
		/// An enum of possible mouse modes or functions.
		/// </summary>
		public enum MouseFunctionType
		{
			/// <summary>The mouse has no function.</summary>
			NoMouseFunction=0,
			/// <summary>The mouse is used to select a rectangular area.</summary>
			AreaSelectFunction=1,
			/// <summary>The mouse is used to pan the image when the mouse is moved with a button down.</summary>
			PanningFunction=2,
			/// <summary>The mouse is use to zoom in and out.</summary>
			ZoomingFunction=3,
			/// <summary>The mouse is used to make freehand selections.</summary>
			FreehandSelectFunction=4
		};
		/// <summary>
		/// The current mouse mode or function.
		/// </summary>
		public MouseFunctionType MouseFunction=MouseFunctionType.PanningFunction;
		// private attributes
		private PolyImagePro m_P=new PolyImagePro();
		// display attributes
		private Point m_Origin=new Point(0,0);
		private Point m_Offset=new Point(0,0);
		private bool m_AutoScale=true;
		private double m_ActualScale=1.0;
		private double m_Scale=1.0;
		private double m_ExpansionLimit=1.0;
		private double m_Gamma=2.2;
		private bool m_ShowTransparency=true;
		private ResampleType m_ResampleType=ResampleType.NearestNeighbor;
		private bool m_OpenWithTransition=false;
		private TransitionEffectType m_Effect=TransitionEffectType.RandomEffect;
		private int m_EffectSpeed=50;
		private bool m_CenterImage=false;
		private bool m_Dissolve=false;
		private bool m_FullyEraseBackground=false;
		private Border3DStyle m_BorderStyle= Border3DStyle.Flat;
		private bool m_TransitionArmed=false;
		/// <summary>
		/// The origin (upper left corner) of the display.
		/// </summary>
		[DescriptionAttribute("The offset in image pixels of the top left corner of the displayed image.")]
		[Browsable(false)]
		public Point origin { get {return m_Origin;} set
															{
																// is the origin changing
																bool changing=(value!=m_Origin);
																m_Origin=value;
																// only do anything if origin has changed and in manualScale mode
																if (changing && !m_AutoScale)
																{
																	// now refresh
																	m_Scrolling=true;
																	// Refresh repaints synchronously while m_Scrolling
																	// is true, so OnPaint skips the 3D border; the bar
																	// values are set afterwards and the flag cleared
																	// only once both bars match the new origin.
																	Refresh();
																	if (hScrollBar.Visible) hScrollBar.Value=m_Origin.X;
																	if (vScrollBar.Visible) vScrollBar.Value=m_Origin.Y;
																	m_Scrolling=false;
																}
															} }
		/// <summary>
		/// The offset to the upper left corner of the displayed image.
		/// </summary>
		[DescriptionAttribute("Offset to upper left corner of displayed image. Zero if image is not centered.")]
		[Browsable(false)]
		public Point offset { get {return m_Offset;} }
		/// <summary>
		/// The actual scale of the displayed image.
		/// </summary>
		[DescriptionAttribute("Scale factor for displayed image. (Calculated if autoScaleDisplay is true.)")]
		[Browsable(false)]
		public double actualScale { get {return m_ActualScale;} }
		/// <summary>
		/// True if the selection rectangle (selectingBox) is valid.
		/// </summary>
		[DescriptionAttribute("True if the image has a valid selection rectangle.")]
		[Browsable(false)]
		public bool validOpRect { get {return m_OpRect.X >= 0;} }
		/// <summary>
		/// Get a reference to the stored PolyImagePro object.
		/// </summary>
		public PolyImagePro ImageProcessor { get {return m_P;} }
		// display settings properties
		/// <summary>
		/// True if the displayed image should be auto-scaled to fit the display box.
		/// False to use the displayScale manual scale factor instead.
		/// </summary>
		[CategoryAttribute("Image Display Options")]
		[DefaultValue(true)]
		[BindableAttribute(true)]
		[System.ComponentModel.Description("Auto scale the image to fit the display window.")]
		public bool autoScaleDisplay { get {return m_AutoScale;} set
																		{
																			bool changed=(value!=m_AutoScale);
																			m_AutoScale=value;
																			// only do anything if something has changed
																			if (changed) resetDisplayInfo();
																		} }
		/// <summary>
		/// Scale factor for the image display. Only used if autoScaleDisplay is false.
		/// </summary>
		[CategoryAttribute("Image Display Options")]
		[DefaultValue(1.0)]
		[BindableAttribute(true)]
		[System.ComponentModel.Description("The scale to use during image display.")]
		public double displayScale { get {return m_Scale;} set
																		{
																			// did scale change
																			bool changed=(value!=m_Scale);
																			m_Scale=value;
																			// only do anything if scale changed and autoScale is false
																			if (changed && !m_AutoScale) resetDisplayInfo();
																		} }
		/// <summary>
		/// This limits the scale to use if needed to expand an image.
		/// </summary>
		[CategoryAttribute("Image Display Options")]
		[DefaultValue(1.0)]
		[BindableAttribute(true)]
		[System.ComponentModel.Description("The limit to use when expanding small images to fit the display.")]
		public double expansionLimit { get {return m_ExpansionLimit;} set
																	{
																		// did limit change
																		bool changed=(value!=m_ExpansionLimit);
																		m_ExpansionLimit=value;
																		// only do anything if scale changed and autoScale is true
																		if (changed && m_AutoScale) Invalidate();
																	} }
		/// <summary>
		/// The gamma factor to use when displaying an image.
		/// </summary>
		[CategoryAttribute("Image Display Options")]
		[DefaultValue(2.2)]
		[BindableAttribute(true)]
		[System.ComponentModel.Description("The gamma factor to apply during image display.")]
		public double gamma { get {return m_Gamma;} set
													{
														bool changed=(value!=m_Gamma);
														m_Gamma=value;
														if (changed)
														{
															PolyImageProDLL.cSetProcessingGamma(value);
															Invalidate();
														}
													} }
		/// <summary>
		/// True if image transparencies should be shown when drawing an image.
		/// </summary>
		[CategoryAttribute("Image Display Options")]
		[DefaultValue(true)]
		[BindableAttribute(true)]
		[System.ComponentModel.Description("Show image transparencies during display.")]
		public bool showTransparency { get {return m_ShowTransparency;} set {if (value!=m_ShowTransparency) Invalidate();m_ShowTransparency=value;} }
		/// <summary>
		/// The re-sampling technique to use when drawing an image.
		/// </summary>
		[CategoryAttribute("Image Display Options")]
		[DefaultValue(ResampleType.NearestNeighbor)]
		[BindableAttribute(true)]
		[System.ComponentModel.Description("The image resampling method to use during display.")]
		public ResampleType resampleType { get {return m_ResampleType;} set {if (value!=m_ResampleType) Invalidate();m_ResampleType=value;} }
		/// <summary>
		/// True if the image window should be centered.
		/// </summary>
		[CategoryAttribute("Image Display Options")]
		[BindableAttribute(true)]
		[DefaultValue(false)]
		[System.ComponentModel.Description("True if the image window is to be centered.")]
		public bool centerImage { get {return m_CenterImage;} set {m_CenterImage=value;Invalidate();} }
		/// <summary>
		/// True if the display should transition with an open effect when first loaded.
		/// </summary>
		[CategoryAttribute("Image Display Options")]
		[BindableAttribute(true)]
		[DefaultValue(false)]
		[System.ComponentModel.Description("Transition effect used for display after load.")]
		public bool openWithTransition { get {return m_OpenWithTransition;} set {m_OpenWithTransition=value;} }
		/// <summary>
		/// The opening transition effect to use when first drawn.
		/// </summary>
		[CategoryAttribute("Image Display Options")]
		[BindableAttribute(true)]
		[DefaultValue(TransitionEffectType.RandomEffect)]
		[System.ComponentModel.Description("The transition effect used for display after load.")]
		public TransitionEffectType effect { get {return m_Effect;} set {m_Effect=value;} }
		/// <summary>
		/// The speed of the transition effect.
		/// </summary>
		[CategoryAttribute("Image Display Options")]
		[DefaultValue(50)]
		[BindableAttribute(true)]
		[System.ComponentModel.Description("Transition effect speed. 1 is fastest, 100 is slowest.")]
		public int effectSpeed { get {return m_EffectSpeed;} set {m_EffectSpeed=value;} }
		/// <summary>
		/// True if the image should first dissolved out in the transitioning effect.
		/// </summary>
		[CategoryAttribute("Image Display Options")]
		[DefaultValue(false)]
		[BindableAttribute(true)]
		[System.ComponentModel.Description("True if an existing image is to be dissolved during a transition effect.")]
		public bool dissolve { get {return m_Dissolve;} set {m_Dissolve=value;} }
		/// <summary>
		/// True if the background should be fully erased in the transitioning effect.
		/// </summary>
		[CategoryAttribute("Image Display Options")]
		[DefaultValue(false)]
		[BindableAttribute(true)]
		[System.ComponentModel.Description("True if the image window is to be completely erased during a transition effect.")]
		public bool fullyEraseBackground { get {return m_FullyEraseBackground;} set {m_FullyEraseBackground=value;} }
		/// <summary>
		/// Border style of the display.
		/// </summary>
		[CategoryAttribute("Appearance")]
		[BindableAttribute(true)]
		[DescriptionAttribute("Specifies the style of the three-dimensional border.")]
		[DefaultValue(Border3DStyle.Flat)]
		public Border3DStyle BorderStyle { get {return m_BorderStyle;} set {if (m_BorderStyle!=value) {m_BorderStyle=value;Invalidate();}} }
		// private attributes
		private VScrollBar vScrollBar=new VScrollBar();
		private HScrollBar hScrollBar=new HScrollBar();
		private Rectangle m_OpRect=new Rectangle(-1,-1,0,0);
		private AreaPenColor m_PenColor=new AreaPenColor();			// used to outline a rectangular area
		private System.Windows.Forms.Timer m_AreaTimer=new System.Windows.Forms.Timer();
		private bool m_Scrolling=false;
		private DrawingState m_DrawingState=DrawingState.Idle;
		private Point m_SelectionOrigin;
		private Box m_SelectingBox;
		private Rectangle m_PreviousOpRect;
		private SizingSpotType m_BoxAnchor;
		// called when an image load completes
		private void loadComplete(bool success)
		{
			// Transitions force auto scale on and arm the next paint, so the effect always plays
			// on a fitted image; m_AutoScale is set directly, without the property setter, so the
			// display info is not reset here.
			if (m_OpenWithTransition)
			{
				m_AutoScale=true;
				m_TransitionArmed=true;
			}
			// start at upper-left
			m_Origin.X=0;
			m_Origin.Y=0;
			// A new load drops any selection; the X of -1 is the marker validOpRect checks for "no
			// selection".
			m_OpRect=new Rectangle(-1,-1,0,0);
			imageChanged();
		}
		// called when the active image changes
		private void imageChanged()
		{
			// set the scrollbar ranges and values
			ImageInfo imageInfo;
			if (m_P.getImageInfo(out imageInfo))
			{
				// but first check for reasonable origin
				if (m_Origin.X>=imageInfo.width || m_Origin.Y>=imageInfo.height)
				{
					// origin is out of bounds: start at upper-left
					m_Origin.X=0;
					m_Origin.Y=0;
				}
				// now set scrollbars
				setBarRange(hScrollBar,imageInfo.width,ClientRectangle.Width);
				setBarRange(vScrollBar,imageInfo.height,ClientRectangle.Height);
			}
			// hide/show scrollbars, etc
			setScrollBarStates();
			Invalidate();
		}
		// called when the selection rectangle changes
		private void opRectChanged(Rectangle rect)
		{
			m_OpRect=rect;
			// start or stop the rectangle drawing timer
			if (rect.X>=0)
			{
				// there is a selection rectangle
				m_AreaTimer.Start();
			}
			else
			{
				m_AreaTimer.Stop();
				// Stopping the timer alone would leave the last outline on screen, so a full
				// repaint erases it.
				Invalidate();	// erase area box
			}
		}
		/// <summary>
		/// Instantiates a new PolyImageBox object with default (window) display settings.
		/// </summary>
		/// <remarks>
		/// Display settings are not persistent (e.g. auto scale will not be saved).
		/// </remarks>
		public PolyImageBox()
		{
			// set up scrollbars
			vScrollBar.Dock=DockStyle.Right;
			vScrollBar.Visible=false;
			Controls.Add(vScrollBar);
			hScrollBar.Dock=DockStyle.Bottom;
			hScrollBar.Visible=false;
			Controls.Add(hScrollBar);
			vScrollBar.Scroll+=new ScrollEventHandler(OnVScroll);
			hScrollBar.Scroll+=new ScrollEventHandler(OnHScroll);
			// event handler registration
			m_P.LoadComplete+=new PolyImagePro.LoadCompleteEvent(loadComplete);
			m_P.ImageChanged+=new PolyImagePro.ImageChangedEvent(imageChanged);
			m_P.OpRectangleChanged+=new PolyImagePro.OpRectangleEvent(opRectChanged);
			// display settings
			m_AreaTimer.Tick+=new System.EventHandler(OnTimer);
			// 50 ms gives 20 redraws per second of the selection outline.
			m_AreaTimer.Interval=50;	// 20 frames per second
			// Gamma is a process-wide processing setting, so every new box sets it again from its
			// own default of 2.2.
			PolyImageProDLL.cSetProcessingGamma(m_Gamma);
		}
		/// <summary>
		/// The destructor for PolyImageBox objects.
		/// </summary>
		~PolyImageBox()
		{
			Dispose(false);
		}
		/// <summary>
		/// Copies display settings and images from a specified PolyImageBox object to this object.
		/// </summary>
		/// <param name="box">The PolyImageBox from which display settings and images are copied.</param>
		public void copyFrom(PolyImageBox box)
		{
			// The image processor is replaced with a copy of the other box's processor; no display
			// settings of this box are changed, and the selection is cleared.
			m_P=new PolyImagePro(box.m_P);
			m_P.LoadComplete+=new PolyImagePro.LoadCompleteEvent(loadComplete);
			m_P.ImageChanged+=new PolyImagePro.ImageChangedEvent(imageChanged);
			m_P.OpRectangleChanged+=new PolyImagePro.OpRectangleEvent(opRectChanged);
			m_P.setOpRectangle(new Rectangle(-1,-1,0,0));
			Invalidate();
		}
		/// <summary>
		/// Loads the next page of an animated GIF.
		/// </summary>
		/// <remarks>
		/// Useful to call in a timer site for a simple way to animate the animated GIF.
		/// </remarks>
		public void loadNextAnimatedGIFPage()
		{
			// OnPaintBackground does nothing, so a plain Invalidate would not erase the previous
			// page; drawing straight into a DC from CreateGraphics repaints the whole area right
			// away.
			if (m_P.loadNextAnimatedGIFPage(BackColor))
			{
				// got a new page so repaint (must force erase -- does not come for free in OnPaint)
				Rectangle area=clientArea();
				Graphics g=CreateGraphics();
				IntPtr graphicsDC=g.GetHdc();
				try
				{
					// The transition argument is false here, so changing pages never plays an
					// opening effect.
					m_P.drawImage(graphicsDC,area,BackColor,m_AutoScale,m_Scale,m_ExpansionLimit,m_ResampleType,m_Gamma,m_ShowTransparency,m_CenterImage,m_Origin,out m_Offset,out m_ActualScale,false,m_Effect,m_EffectSpeed,m_Dissolve,m_FullyEraseBackground);
				}
				finally
				{
					g.ReleaseHdc(graphicsDC);
					g.Dispose();
				}
			}
		}
		// mouse handling including code for modifying / sizing the bounding box
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button==MouseButtons.Left)
			{
				m_SelectionOrigin=new Point(e.X,e.Y);
				// The hit test must run before the selection is cleared below, because sizingSpot
				// returns NoSpot once validOpRect is false.
				m_BoxAnchor=sizingSpot(m_SelectionOrigin);
				if (validOpRect)
				{
					// The selection is kept in client coordinates so the drag can be measured
					// against it; clearing the op rectangle stops the outline timer, and Update
					// repaints at once to remove the old outline before the rubber-band box is
					// drawn.
					m_PreviousOpRect=image2Client(m_OpRect);
					m_P.setOpRectangle(new Rectangle(-1,-1,0,0));
					Update();
				}
				if (m_BoxAnchor==SizingSpotType.NoSpot)
				{
					m_DrawingState=DrawingState.StartSelected;
				}
				else
				{
					// Box works in screen coordinates, so the client rectangle is converted before
					// the box is built.
					m_SelectingBox=new Box(RectangleToScreen(m_PreviousOpRect));
					m_DrawingState=DrawingState.ModifyingBox;
				}
			}
			// call event if interested
			Point p=getMousePoint(e);
			// Subscribers get image coordinates and are only called when the pointer is over the
			// image; getMousePoint returns (-1,-1) otherwise.
			if (p.X>=0 && p.Y>=0 && (eMouseDown!=null)) eMouseDown(new MouseEventArgs(e.Button,e.Clicks,p.X,p.Y,e.Delta));
		}
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			switch (m_DrawingState)
			{
				case DrawingState.ModifyingBox:		handleMouseMoveModifying(e);	break;
				case DrawingState.StartSelected:	handleMouseMoveStart(e);			break;
				case DrawingState.Selecting:			handleMouseMoveSelecting(e);	break;
				default:		updateCursor(e);																		break;
			}
			// call event for any interested delegates
			Point p=getMousePoint(e);
			if (p.X>=0 && p.Y>=0 && (eMouseMove!=null)) eMouseMove(new MouseEventArgs(e.Button,e.Clicks,p.X,p.Y,e.Delta));
		}
		/// <summary>
		/// Returns (-1,-1) if no image is loaded or the point falls outside the image bounds.
		/// </summary>
		private Point getMousePoint(MouseEventArgs e)
		{
			// get current image position and size
			ImageInfo imageInfo;
			Point retVal=new Point(-1,-1);
			if (m_P.getImageInfo(out imageInfo))
			{
				// translate client coordinates to image (for delegate call)
				Point p=client2Image(new Point(e.X,e.Y));
				// only report points inside the image
				Rectangle imageRect=new Rectangle(0,0,(int)imageInfo.width,(int)imageInfo.height);
				// Rectangle.Contains leaves out the right and bottom edges, so for a 100-wide
				// image X ranges from 0 to 99.
				if (imageRect.Contains(p)) retVal=p;
			}
			return retVal;
		}
		// mouse handling including code for modifying / sizing the bounding box
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// modify op rect, etc.
			switch (m_DrawingState)
			{
				// A click that never moved more than 3 pixels in both directions leaves no
				// selection behind.
				case DrawingState.StartSelected:
					m_DrawingState=DrawingState.Idle;
					break;
				case DrawingState.Selecting:
				case DrawingState.ModifyingBox:
					// Box.draw is called a final time to take the rubber-band outline off the
					// screen before the result is stored.
					m_SelectingBox.draw();			// erase box
					Capture=false;
					m_DrawingState=DrawingState.Idle;
					// modify op rect
					ImageInfo imageInfo;
					if (m_P.getImageInfo(out imageInfo))
					{
						// translate to image coordinates
						Rectangle r=client2Image(RectangleToClient(m_SelectingBox.boundary()));
						// ensure rectangle is plus-defined
						if (r.Width<0)
						{
							r.Width=-r.Width;
							r.X=r.X-r.Width;
						}
						if (r.Height<0)
						{
							r.Height=-r.Height;
							r.Y=r.Y-r.Height;
						}
						// now intersect it with entire image to rectify partial selections
						r.Intersect(Rectangle.FromLTRB(0,0,(int)imageInfo.width,(int)imageInfo.height));
						if (!r.IsEmpty)
						{
							m_P.setOpRectangle(r);
						}
					}
					break;
			}
			// call event for any interested delegates
			Point p2=getMousePoint(e);
			if (p2.X>=0 && p2.Y>=0 && (eMouseUp!=null)) eMouseUp(new MouseEventArgs(e.Button,e.Clicks,p2.X,p2.Y,e.Delta));
		}
		protected override void OnPaint(PaintEventArgs pe)
		{
			Rectangle area=clientArea();
			// draw a suitable border if neccessary (we have to, because we are suppressing
			// background erasure below).
			if (!(m_Scrolling || m_TransitionArmed))
				ControlPaint.DrawBorder3D(pe.Graphics,ClientRectangle,m_BorderStyle,Border3DSide.All);
			// draw the image and (perhaps) the area rectangle
			IntPtr graphicsDC=pe.Graphics.GetHdc();
			// Offset and actual scale are written back on every paint, and the client/image
			// translations depend on them, so coordinates are only accurate after the first paint
			// with the current settings.
			m_P.drawImage(graphicsDC,area,BackColor,m_AutoScale,m_Scale,m_ExpansionLimit,m_ResampleType,m_Gamma,m_ShowTransparency,m_CenterImage,m_Origin,out m_Offset,out m_ActualScale,m_TransitionArmed,m_Effect,m_EffectSpeed,m_Dissolve,m_FullyEraseBackground);
			// The transition plays only once: the flag is cleared after the first paint that
			// passes it, and every later paint draws without an effect.
			m_TransitionArmed=false;
			pe.Graphics.ReleaseHdc(graphicsDC);

		}
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			resetDisplayInfo();
		}
		//If we do not do this, the control is filled with the background
		//color before the OnPaint is called resulting in a flicker.
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}
		// scroll bar event handlers
		private void OnVScroll(object sender, ScrollEventArgs e)
		{
			ImageInfo imageInfo;
			if (m_P.getImageInfo(out imageInfo))
			{
				int newOrigin=m_Origin.Y;
				switch (e.Type)
				{
					case ScrollEventType.LargeDecrement:
						newOrigin-=vScrollBar.LargeChange;
						break;
					case ScrollEventType.LargeIncrement:
						newOrigin+=vScrollBar.LargeChange;
						break;
					case ScrollEventType.SmallDecrement:
						newOrigin-=vScrollBar.SmallChange;
						break;
					case ScrollEventType.SmallIncrement:
						newOrigin+=vScrollBar.SmallChange;
						break;
					case ScrollEventType.EndScroll:
						m_Scrolling=false;
						break;
					case ScrollEventType.First:
					case ScrollEventType.Last:
						break;
					case ScrollEventType.ThumbPosition:
					case ScrollEventType.ThumbTrack:
						newOrigin=vScrollBar.Value;
						break;
				}
				// if new origin is valid
				if (newOrigin!=m_Origin.Y && newOrigin>=0 && newOrigin<=(int)imageInfo.height)
				{
					// Keep scrolled inbounds of original image.
					// For example, we don't want to display area with 200 to
					// 400 if the image is only 300 high.
					Rectangle area=clientArea();
					// Clamps so the view never runs past the bottom: with a 300-pixel image and a
					// 200-pixel view at scale 1, the origin is at most 100.
					int maxDisplayedHeight=(int)(area.Height/m_Scale);
					int testLargestOrigin=newOrigin+maxDisplayedHeight;
					if (testLargestOrigin>(int)imageInfo.height)
					{
						newOrigin=(int)imageInfo.height-maxDisplayedHeight;
						vScrollBar.Value=newOrigin;
					}
					m_Origin.Y=newOrigin;
					m_Scrolling=true;
					Invalidate();
				}
			}
		}
		private void OnHScroll(object sender, ScrollEventArgs e)
		{
			ImageInfo imageInfo;
			if (m_P.getImageInfo(out imageInfo))
			{
				int newOrigin=m_Origin.X;
				switch (e.Type)
				{
					case ScrollEventType.LargeDecrement:
						newOrigin-=hScrollBar.LargeChange;
						break;
					case ScrollEventType.LargeIncrement:
						newOrigin+=hScrollBar.LargeChange;
						break;
					case ScrollEventType.SmallDecrement:
						newOrigin-=hScrollBar.SmallChange;
						break;
					case ScrollEventType.SmallIncrement:
						newOrigin+=hScrollBar.SmallChange;
						break;
					case ScrollEventType.EndScroll:
						m_Scrolling=false;
						break;
					case ScrollEventType.First:
					case ScrollEventType.Last:
						break;
					case ScrollEventType.ThumbPosition:
					case ScrollEventType.ThumbTrack:
						newOrigin=hScrollBar.Value;
						break;
				}
				// if new origin is valid
				if (newOrigin!=m_Origin.X && newOrigin>=0 && newOrigin<=(int)imageInfo.width)
				{
					// Keep scrolled inbounds of original image.
					// For example, we don't want to display area with 200 to
					// 400 if the image is only 300 wide.
					Rectangle area=clientArea();
					// With a 300-wide image and a 200-wide area at scale 1.0, an origin of 150 is
					// pulled back to 100.
					int maxDisplayedWidth=(int)(area.Width/m_Scale);
					int testLargestOrigin=newOrigin+maxDisplayedWidth;
					if (testLargestOrigin>(int)imageInfo.width)
					{
						newOrigin=(int)imageInfo.width-maxDisplayedWidth;
						hScrollBar.Value=newOrigin;
					}
					m_Origin.X=newOrigin;
					m_Scrolling=true;
					Invalidate();
				}
			}
		}
		// client<->image translation routines
		private Rectangle image2Client(Rectangle imageRect)
		{
			Rectangle clientRect=new Rectangle();
			// set up actual origin
			Point aOrigin;
			// In auto-scale mode the whole image is fitted, so the scroll origin is ignored.
			if (m_AutoScale)
				aOrigin=new Point(0,0);
			else
				aOrigin=m_Origin;
			double xOriginOffset=aOrigin.X*m_ActualScale;
			double yOriginOffset=aOrigin.Y*m_ActualScale;
			double xScaled=((double)imageRect.X)*m_ActualScale;
			double yScaled=((double)imageRect.Y)*m_ActualScale;
			clientRect.X=(int)(xScaled-xOriginOffset);
			clientRect.Y=(int)(yScaled-yOriginOffset);
			// Sizes are rounded to the nearest pixel, while positions are truncated.
			clientRect.Width=(int)(0.5+((double)imageRect.Width)*m_ActualScale);
			clientRect.Height=(int)(0.5+((double)imageRect.Height)*m_ActualScale);
			clientRect.Offset(m_Offset);
			return clientRect;
		}
		private Rectangle client2Image(Rectangle clientRect)
		{
			Rectangle imageRect=new Rectangle();
			// set up actual origin
			Point aOrigin;
			if (m_AutoScale)
				aOrigin=new Point(0,0);
			else
				aOrigin=m_Origin;
			double xOriginOffset=aOrigin.X;
			double yOriginOffset=aOrigin.Y;
			// The inverse of image2Client: remove the centring offset, then undo the scale, then
			// add the origin; e.g. client X 110 with offset 10 at scale 2 and origin 5 gives image
			// X 55.
			double xScaled=(clientRect.X-m_Offset.X)/m_ActualScale;
			double yScaled=(clientRect.Y-m_Offset.Y)/m_ActualScale;
			imageRect.X=(int)(xScaled+xOriginOffset+0.5);
			imageRect.Y=(int)(yScaled+yOriginOffset+0.5);
			imageRect.Width=(int)(0.5+((double)clientRect.Width)/m_ActualScale);
			imageRect.Height=(int)(0.5+((double)clientRect.Height)/m_ActualScale);
			return imageRect;
		}
		private Point client2Image(Point clientPoint)
		{
			Point imagePoint=new Point();
			// set up actual origin
			Point aOrigin;
			if (m_AutoScale)
				aOrigin=new Point(0,0);
			else
				aOrigin=m_Origin;
			double xOriginOffset=aOrigin.X;
			double yOriginOffset=aOrigin.Y;
			double xScaled=(clientPoint.X-m_Offset.X)/m_ActualScale;
			double yScaled=(clientPoint.Y-m_Offset.Y)/m_ActualScale;
			imagePoint.X=(int)(xScaled+xOriginOffset+0.5);
			imagePoint.Y=(int)(yScaled+yOriginOffset+0.5);
			return imagePoint;
		}
		private Rectangle clientArea()
		{
			Rectangle area=ClientRectangle;
			// adjust for scrollbars
			if (hScrollBar.Visible) area.Height-=hScrollBar.Height;
			if (vScrollBar.Visible) area.Width-=vScrollBar.Width;
			// A non-flat border takes Border3DSize on each side; on a side where a scrollbar is
			// docked only the opposite border is taken off, and without one an extra pixel is also
			// removed.
			if (m_BorderStyle!=Border3DStyle.Flat)
			{
				// and their borders
				Size borderSize=SystemInformation.Border3DSize;
				int adjWidth;
				if (vScrollBar.Visible)
					adjWidth=area.Width-borderSize.Width;
				else
					adjWidth=area.Width-borderSize.Width*2-1;
				int adjHeight;
				if (hScrollBar.Visible)
					adjHeight=area.Height-borderSize.Height;
				else
					adjHeight=area.Height-borderSize.Height*2-1;
				area=new Rectangle(area.X+borderSize.Width,area.Y+borderSize.Height,adjWidth,adjHeight);
			}
			return area;
		}
		// scroll bar helpers
		private void setScrollBarStates()
		{
			// scroll bars show automatically if needed. SB knows this; only need
			// to determine which scroll bars to show.
			ImageInfo imageInfo = new ImageInfo();
			// don't show if autosize active, or image not valid
			if (!m_AutoScale && m_P.getImageInfo(out imageInfo))
			{
				// get current client area (within potential scroll bars)
				Rectangle area=ClientRectangle;
				if (m_BorderStyle!=Border3DStyle.Flat)
				{
					// and their borders
					Size borderSize=SystemInformation.Border3DSize;
					// The bar checks use the scale the user set, not m_ActualScale, because bars
					// appear only in manual-scale mode.
					area.Height-=borderSize.Height*2-1;
					area.Width-=borderSize.Width*2-1;
				}
				// offsets for scroll bar drawing
				long width=(long)(imageInfo.width*m_Scale);
				long height=(long)(imageInfo.height*m_Scale);
				// iteratively test two times to see if either or both scroll bars should be shown
				bool showVertical=(area.Height<height);
				bool showHorizontal=(area.Width<width);
				// Two passes are enough: showing one bar can make the other needed, and after that
				// nothing else can change.
				for (int i=1;i<=2;i++)
				{
					// if only one bar is shown, the room it takes may make the other one necessary
					if (!showVertical && showHorizontal)
						showVertical=(area.Height-hScrollBar.Height<height);
					if (!showHorizontal && showVertical)
						showHorizontal=(area.Width-vScrollBar.Width<width);
				}
				// now adjust scrollbars and scroll positions accordingly
				hScrollBar.Visible=showHorizontal;
				vScrollBar.Visible=showVertical;
				// The bars must be visible and have their ranges set before they take the origin
				// values; imageChanged sets the ranges before calling this.
				hScrollBar.Value=m_Origin.X;
				vScrollBar.Value=m_Origin.Y;
			}
			else
			{
				hScrollBar.Visible=false;
				vScrollBar.Visible=false;
			}
		}
		private void setBarRange(ScrollBar bar, long dimension, int clientDimension)
		{
			// what is range ... it's in image space not scaled space
			bar.Maximum=(int)dimension;
			// small change ... handle special case of magnification
			if (m_Scale>1.0)
				bar.SmallChange=1;
			else
				bar.SmallChange=(int)(1.0/m_Scale);	// image space increment from client space one
			// large change ... 90% of client dimension to get a decent overlap
			bar.LargeChange=(int)((clientDimension/m_Scale)*.9);
		}
		private void OnTimer(Object myObject, EventArgs myEventArgs)
		{
			if (validOpRect)
			{
				Graphics g=CreateGraphics();
				try
				{
					drawArea(g);
				}
				finally
				{
					g.Dispose();
				}
			}
		}
		private void resetDisplayInfo()
		{
			hScrollBar.Visible=false;
			vScrollBar.Visible=false;
			// Cached display data is dropped so the next paint works out layout and scale again,
			// then the bars are rebuilt.
			m_P.deleteDisplayInfo();
			imageChanged();
		}
		//  draw rectangle around processing rectangle
		private void drawArea(Graphics g)
		{
			// The pen colour is read on every timer tick, so the outline colour can change from
			// one redraw to the next.
			Pen pen=new Pen(m_PenColor.color());
			// image domain coordinates (must translate to client domain)
			Rectangle r=image2Client(m_OpRect);
			g.DrawRectangle(pen,r);
		}
		// selecting and modifying the bounding box
		private enum DrawingState{Idle,StartSelected,Selecting,ModifyingBox};
		private bool inBox(Point location, Size offset, Size size, Point cursorPoint)
		{
			// Builds a hit box of the given size centred on location plus offset; for a 6x6 box
			// this means 3 pixels on each side of the point.
			Point center=new Point(location.X+offset.Width,location.Y+offset.Height);
			center.Offset(-size.Width/2,-size.Height/2);
			Rectangle boundary=new Rectangle(center,size);
			return boundary.Contains(cursorPoint);
		}
		private void updateCursor(MouseEventArgs e)
		{
			if (validOpRect)
			{
				Point p=new Point(e.X,e.Y);
				switch(sizingSpot(p))
				{
					case SizingSpotType.TopLeft:	// fallthrough
					case SizingSpotType.BotRight:	Cursor=Cursors.SizeNWSE;	break;
					case SizingSpotType.TopRight:	// fallthrough
					case SizingSpotType.BotLeft:	Cursor=Cursors.SizeNESW;	break;
					case SizingSpotType.TopMid:		// fallthrough
					case SizingSpotType.BotMid:		Cursor=Cursors.SizeNS;		break;
					case SizingSpotType.LeftMid:	// fallthrough
					case SizingSpotType.RightMid:	Cursor=Cursors.SizeWE;		break;
					case SizingSpotType.InsideBox:	Cursor=Cursors.SizeAll;		break;
					default:	Cursor=Cursors.Arrow;						break;
				}
			}
			else
				Cursor=Cursors.Arrow;
		}
		private enum SizingSpotType{TopLeft,TopMid,TopRight,	LeftMid,RightMid,	BotLeft,BotMid,BotRight,	InsideBox,NoSpot};
		private SizingSpotType sizingSpot(Point cursorPoint)
		{
			SizingSpotType spot=SizingSpotType.NoSpot;
			if (validOpRect)
			{
				Rectangle region=image2Client(m_OpRect);
				// eight boxes to check, plus inside box (move entire box->inside box)
				Size cornerBoxSize=new Size(6,6);
				Size horBoxSize=new Size(region.Width,6);
				Size vertBoxSize=new Size(6,region.Height);
				// 8 boxes
				if (inBox(region.Location,new Size(0,0),cornerBoxSize,cursorPoint))
					spot=SizingSpotType.TopLeft;
				else if (inBox(region.Location,new Size(region.Width,0),cornerBoxSize,cursorPoint))
					spot=SizingSpotType.TopRight;
				else if (inBox(region.Location,new Size(region.Width,region.Height),cornerBoxSize,cursorPoint))
					spot=SizingSpotType.BotRight;
				else if (inBox(region.Location,new Size(0,region.Height),cornerBoxSize,cursorPoint))
					spot=SizingSpotType.BotLeft;
				else if (inBox(region.Location,new Size(region.Width/2,0),horBoxSize,cursorPoint))
					spot=SizingSpotType.TopMid;
				else if (inBox(region.Location,new Size(region.Width/2,region.Height),horBoxSize,cursorPoint))
					spot=SizingSpotType.BotMid;
				else if (inBox(region.Location,new Size(0,region.Height/2),vertBoxSize,cursorPoint))
					spot=SizingSpotType.LeftMid;
				else if (inBox(region.Location,new Size(region.Width,region.Height/2),vertBoxSize,cursorPoint))
					spot=SizingSpotType.RightMid;
				else if (region.Contains(cursorPoint))
					spot=SizingSpotType.InsideBox;
			}
			return spot;
		}
		private void handleMouseMoveModifying(MouseEventArgs e)
		{
			// Every move starts again from the rectangle saved at mouse down plus the total
			// movement, so rounding errors do not pile up.
			Rectangle newRegion=new Rectangle(m_PreviousOpRect.X,m_PreviousOpRect.Y,m_PreviousOpRect.Width,m_PreviousOpRect.Height);
			Point delta=new Point(e.X-m_SelectionOrigin.X,e.Y-m_SelectionOrigin.Y);
			switch(m_BoxAnchor)
			{
				case SizingSpotType.InsideBox:	newRegion.Offset(delta);		break;
				// Only the dragged edges move; dragging an edge past the one opposite gives a
				// negative size, which OnMouseUp puts right.
				case SizingSpotType.TopLeft:	newRegion=Rectangle.FromLTRB(m_PreviousOpRect.Left+delta.X,m_PreviousOpRect.Top+delta.Y,m_PreviousOpRect.Right,m_PreviousOpRect.Bottom);		break;
				case SizingSpotType.TopMid:		newRegion=Rectangle.FromLTRB(m_PreviousOpRect.Left,m_PreviousOpRect.Top+delta.Y,m_PreviousOpRect.Right,m_PreviousOpRect.Bottom);						break;
				case SizingSpotType.TopRight:	newRegion=Rectangle.FromLTRB(m_PreviousOpRect.Left,m_PreviousOpRect.Top+delta.Y,m_PreviousOpRect.Right+delta.X,m_PreviousOpRect.Bottom);			break;
				case SizingSpotType.LeftMid:	newRegion=Rectangle.FromLTRB(m_PreviousOpRect.Left+delta.X,m_PreviousOpRect.Top,m_PreviousOpRect.Right,m_PreviousOpRect.Bottom);						break;
				case SizingSpotType.RightMid:	newRegion=Rectangle.FromLTRB(m_PreviousOpRect.Left,m_PreviousOpRect.Top,m_PreviousOpRect.Right+delta.X,m_PreviousOpRect.Bottom);						break;
				case SizingSpotType.BotLeft:	newRegion=Rectangle.FromLTRB(m_PreviousOpRect.Left+delta.X,m_PreviousOpRect.Top,m_PreviousOpRect.Right,m_PreviousOpRect.Bottom+delta.Y);			break;
				case SizingSpotType.BotMid:		newRegion=Rectangle.FromLTRB(m_PreviousOpRect.Left,m_PreviousOpRect.Top,m_PreviousOpRect.Right,m_PreviousOpRect.Bottom+delta.Y);						break;
				case SizingSpotType.BotRight:	newRegion=Rectangle.FromLTRB(m_PreviousOpRect.Left,m_PreviousOpRect.Top,m_PreviousOpRect.Right+delta.X,m_PreviousOpRect.Bottom+delta.Y);			break;
			}
			// convert rect back to screen rect before feeding to changing box
			m_SelectingBox.move(RectangleToScreen(newRegion));
		}
		private void handleMouseMoveStart(MouseEventArgs e)
		{
			if ((MouseFunction==MouseFunctionType.AreaSelectFunction) || (MouseFunction==MouseFunctionType.FreehandSelectFunction))
			{
				// if mouse moves more than 3 pixels
				if ((Math.Abs(m_SelectionOrigin.X-e.X)>3) && (Math.Abs(m_SelectionOrigin.Y-e.Y)>3))
				{
					Rectangle r=Rectangle.FromLTRB(m_SelectionOrigin.X,m_SelectionOrigin.Y,e.X,e.Y);
					m_DrawingState=DrawingState.Selecting;
					m_SelectingBox=new Box(RectangleToScreen(r));
				}
			}
		}
		private void handleMouseMoveSelecting(MouseEventArgs e)
		{
			if ((MouseFunction==MouseFunctionType.AreaSelectFunction) || (MouseFunction==MouseFunctionType.FreehandSelectFunction))
			{
				Rectangle r=Rectangle.FromLTRB(m_SelectionOrigin.X,m_SelectionOrigin.Y,e.X,e.Y);
				m_SelectingBox.move(RectangleToScreen(r));
				// capture mouse in case it leaves for mouse-up
				Capture=true;
			}
		}
		// disposal
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					// The processor and the area timer are only disposed on an explicit Dispose; from
					// the finalizer they are left for their own finalization.
					m_AreaTimer.Dispose();
					if (m_P!=null)	{m_P.Dispose();m_P=null;}
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	}
}
