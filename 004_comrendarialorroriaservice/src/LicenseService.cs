/*
 * Supplies license key strings from stored configuration to the PhotoMidTier.Registration base
 * class.
 */
using com.rendaria.lorroria.dao;

namespace com.rendaria.lorroria.service
{
    public class LicenseService : PhotoMidTier.Registration
    {
        /// <summary>
        /// Read on each ReadLicenseKeys call; the constructor does not check it for null.
        /// </summary>
        private readonly ConfigSettings settings;

        public LicenseService(ConfigSettings aConfigSettings)
        {
            this.settings = aConfigSettings;
        }

        /// <summary>
        /// Copies the seven key strings from settings and returns true. Without settings it returns
        /// false and leaves every ref argument as passed in.
        /// </summary>
        protected override bool ReadLicenseKeys(ref string strOldKeys, ref string str623EntKeys, ref string str623ROKeys, ref string str623PerKeys, ref string str65EntKeys, ref string str65ROKeys, ref string str65PerKeys)
        {
            if (this.settings != null)
            {
                strOldKeys = this.settings.strOldKeys;
                str623EntKeys = this.settings.str623EntKeys;
                str623ROKeys = this.settings.str623ROKeys;
                str623PerKeys = this.settings.str623PerKeys;
                str65EntKeys = this.settings.str65EntKeys;
                str65ROKeys = this.settings.str65ROKeys;
                str65PerKeys = this.settings.str65PerKeys;
                return true;
            }
            return false;
        }
    }
}
