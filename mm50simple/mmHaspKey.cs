/*
 * Wraps the mm10Licence manager: returns the PC identifier, reports whether the licence is
 * network-based, and turns a failed check into an exception.
 */
using System;

using mm10Licence;

namespace mm50simple
{
    public static class mmHaspKey
    {
        public static String getHaspID() => mm10LicenceManager.Util.getPcID();

        public static int isOK()
        {
            // On failure the manager's message text becomes the exception message. On success the
            // method returns 0.
            var ret = mm10LicenceManager.isTryOk(out var s, out var _, true);
            if (!ret)
            {
                throw new Exception(s);
            }
            return 0;

        }

        /// <summary>
        /// Always returns 0 and sets yy to 0.
        /// </summary>
        public static int checkPayLicence(out int yy)
        {
            yy = 0;
            return 0;
        }
        public static bool isLicenceNetwork => mm10LicenceManager.isLicenceNetwork();

    }
}
