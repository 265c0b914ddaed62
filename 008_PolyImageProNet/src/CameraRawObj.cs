using System;

namespace PolyImageProNet {
    /// <summary>
    /// Wraps one native camera raw handle. A handle of 0 means no image is loaded. Most members
    /// check validImage first and then either do nothing or return zeros.
    /// </summary>
    public class CameraRawObj : IDisposable {
        public delegate void LoadCompleteEvent(bool success);
        public event LoadCompleteEvent LoadComplete;

        public delegate void ProgressEvent(short percentComplete);
        public event ProgressEvent OperationProgress;

        #region Data Members
        /// <summary>
        /// This is 0 until a load succeeds, and it is set back to 0 once the native image is
        /// destroyed.
        /// </summary>
        private uint m_Raw = 0;

        /// <summary>
        /// Only the constructor assigns this, through the native load call's out parameter.
        /// </summary>
        private string m_ErrorMessage;

        // We have to hang onto a reference to our callBack method delegate, or the Garbage Collector will get it!
        private CallBackDelegate m_CallBack;
        #endregion // Data Members

        public CameraRawObj(
            string fileName,
            RawInterpolationMethod method
        ) {
            m_CallBack = new CallBackDelegate(callBack);
            // The load runs inside the constructor. If it fails, the handle stays 0, so validImage
            // reads false and lastErrorMessage holds the reason.
            m_Raw = PolyImageProDLL.cLoadCameraRawExPW(
                        fileName,
                        method,
                        m_CallBack,
                        0,
                        out m_ErrorMessage
                    );
        }

        #region IDisposable and derived destructor
        ~CameraRawObj() {
            // Ensure that Dispose() is ONLY called when the object is collected by GC
            Dispose(false);
        }

        /// <summary>
        /// Release internal resources before release by the Garbage Collector.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            // The native image is already freed at this point, so the finalizer is no longer
            // needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The native image is unmanaged, so it is destroyed whether or not disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            // Destroy the camera raw data
            if (m_Raw != 0) {
                PolyImageProDLL.cDestroyCameraRaw(m_Raw);
                // Resetting the handle makes a repeated Dispose call a no-op and turns every later
                // call into the no-image path.
                m_Raw = 0;
            }
        }
        #endregion // IDisposable Methods

        #region Public Properties
        public bool validImage {
            get {
                return (m_Raw != 0);
            }
        }

        /// <summary>
        /// Returns the internal handle for use by the underlying PolyImagePro calls.
        /// Returns 0 if the class does not contain a valid raw file.
        /// </summary>
        public uint handle {
            get {
                return m_Raw;
            }
        }

        /// <summary>
        /// Returns the last error message reported from calling the constructor with
        /// the file name, or string.Empty if no error occurred.
        /// </summary>
        public string lastErrorMessage {
            get {
                return m_ErrorMessage;
            }
        }

        /// <summary>
        /// Gets/Sets the color temperature in degrees Kelvin (kdegK) of the raw file image, which will
        /// also determine the neccesary white balance adjustment.
        /// </summary>
        public int colorTemperature {
            get {
                if (validImage) {
                    return PolyImageProDLL.cRAW_GetColorTemperature(m_Raw);
                }

                // Reads as 0 when no image is loaded.
                return 0;
            }
            set {
                if (validImage) {
                    // Values outside 0..65535 wrap in the ushort cast. For example, 70000 is sent
                    // as 4464 and -1 as 65535.
                    PolyImageProDLL.cRAW_SetColorTemperature(m_Raw, (ushort)value);
                }
            }
        }

        /// <summary>
        /// Reduces the size of the RAW image according to the constraints of the passed box.
        /// </summary>
        /// <param name="boxWidth">The width of the box in pixels. Pass 0 to not constrain weidth.</param>
        /// <param name="boxHeight">The height of the box in pixels. Pass 0 to not constrain height.</param>
        public void reduceSize(int boxWidth, int boxHeight) {
            if(validImage) {
                // Both sizes are cast to ushort, so they must lie in 0..65535. 0 leaves that side
                // unconstrained.
                PolyImageProDLL.cRAW_ReduceSize(m_Raw, (ushort)boxWidth, (ushort)boxHeight);
            }
        }

        /// <summary>
        /// Sets the CIECAM02 parameters (Background Luminance, Adapting Luminance, and Surround Type) used
        /// by this raw image when decoding.
        /// </summary>
        /// <param name="Yb">The background luminance to use when computing the viewing conditions. Set to 0 to
        /// use the default (20 percent gray).</param>
        /// <param name="La">The global adapting luminance in cd/m^2. Set to 0.0 to use the default (20% of the
        /// reference white).</param>
        /// <param name="surround">The surround conditions.</param>
        public void setCIECAM02Params(double Yb, double La, CIECAM02_Surround surround) {
            if (validImage) {
                PolyImageProDLL.cRAW_SetCIECAM02Params(m_Raw, Yb, La, surround);
            }
        }

        /// <summary>
        /// Gets the CIECAM02 Viewing Parameters.
        /// </summary>
        /// <param name="Yb">The background luminance in cd/m^2</param>
        /// <param name="La">The global adapting luminance in cd/m^2.</param>
        /// <param name="surround">The surround conditions.</param>
        public void getCIECAM02Params(
            out double Yb,
            out double La,
            out CIECAM02_Surround surround
        ) {
            if (validImage) {
                PolyImageProDLL.cRAW_GetCIECAM02Params(
                    m_Raw,
                    out Yb,
                    out La,
                    out surround
                );
            } else {
                // Out parameters must be assigned on every path. These are placeholders for when
                // no image is loaded.
                Yb = 0;
                La = 0;
                surround = CIECAM02_Surround.Average_Surround;
            }
        }

        /// <summary>
        /// Set the white balance calculated from the neutral area.
        /// </summary>
        /// <param name="pixelRow">The pixel row.</param>
        /// <param name="pixelCol">The pixel column.</param>
        /// <param name="edgeLength">The SQUARE area to calculate from (min of 3, must be odd). Calculation
        /// is at the middle of area, which is the center of the top-left pixel if even.</param>
        /// <returns>true if success, false otherwise.</returns>
        public bool setNeutralFromRegion(long pixelRow, long pixelCol, long edgeLength) {
            // The long arguments are cast to uint, so negative values wrap to large ones. Any
            // nonzero native result counts as success.
            return (0 != PolyImageProDLL.cRAW_SetNeutralFromRegion(m_Raw, (uint)pixelRow, (uint)pixelCol, (uint)edgeLength));
        }

        /// <summary>
        /// Makes an internal calculation of the color-temperature necessary to ensure accurate white-balance.
        /// </summary>
        public void setAutoWB() {
            PolyImageProDLL.cRAW_SetAutoWB(m_Raw);
        }

        /// <summary>
        /// Gets the width of the image.
        /// </summary>
        public int width {
            get {
                if (validImage) {
                    return PolyImageProDLL.cRAW_GetWidth(m_Raw);
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets the height of the image.
        /// </summary>
        public int height {
            get {
                if (validImage) {
                    return PolyImageProDLL.cRAW_GetHeight(m_Raw);
                }

                return 0;
            }
        }

        /// <summary>
        /// Sets the limits to be used by the contrast adjustment algorithm.
        /// </summary>
        /// <param name="lowDiscardPercentage">The percentage to discard from the low-end.</param>
        /// <param name="highDiscardPercentage">The percentage to discard from the high-end.</param>
        /// <param name="gamma">The value of gamma to use after adjustment</param>
        public void setContrastAdjustLimits(byte lowDiscardPercentage, byte highDiscardPercentage, double gamma) {
            if(validImage) {
                PolyImageProDLL.cRAW_SetContrastAdjustLimits(m_Raw, lowDiscardPercentage, highDiscardPercentage, gamma);
            }
        }

        /// <summary>
        /// Gets the limits used from the contrast adjustment algorithm.
        /// </summary>
        /// <param name="lowDiscardPercentage">The percentage to discard from the low-end.</param>
        /// <param name="highDiscardPercentage">The percentage to discard from the high-end.</param>
        /// <param name="gamma">The value of gamma to use after adjustment</param>
        public void getContrastAdjustLimits(out byte lowDiscardPercentage, out byte highDiscardPercentage, out double gamma) {
            if (validImage) {
                PolyImageProDLL.cRAW_GetContrastAdjustLimits(
                    m_Raw, 
                    out lowDiscardPercentage,
                    out highDiscardPercentage,
                    out gamma
                );
            } else {
                // These zero placeholders are not usable contrast limits. They only satisfy the
                // out parameters when no image is loaded.
                lowDiscardPercentage = 0;
                highDiscardPercentage = 0;
                gamma = 0;
            }
        }

        public void copySettings(CameraRawObj cameraRaw) {
            // Both objects must hold an image, otherwise nothing happens. The argument is only
            // dereferenced when this object is valid, and a null argument then throws.
            if(validImage && cameraRaw.validImage) {
                PolyImageProDLL.cRAW_CopySettings(m_Raw, cameraRaw.m_Raw);
            }
        }
        #endregion // Public Properties

        #region Private Methods
        private void fireLoadCompleteEvent(bool result) {
            // The event is null while no handler is attached.
            if(LoadComplete != null) {
                LoadComplete(result);
            }
        }

        // This is a callback method that provides a way for the PolyImagePro DLL to communicate
        // progress during certain operations.
        private void callBack(uint arg, Int16 percentComplete) {
            // The native code calls this during operations. The arg value is not used; only the
            // percentage is forwarded.
            if (OperationProgress != null) {
                OperationProgress(percentComplete);
            }
        }
        #endregion // Private Methods
    }
}
