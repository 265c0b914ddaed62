/*
 * Static helpers for hashing a password with MD5 and for generating random passwords.
 */
using System;
using System.Text;

namespace com.rendaria.lorroria.security
{
    public class Util
    {
        public static string EncodePasswordMD5(string originalPassword)
        {
            //Declarations
            Byte[] originalBytes;
            Byte[] encodedBytes;
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            originalBytes = ASCIIEncoding.Default.GetBytes(originalPassword);
            encodedBytes = md5.ComputeHash(originalBytes);
            // The output is hex byte pairs joined by hyphens, for example "1A-2B-...".
            return BitConverter.ToString(encodedBytes);
        }

        public static string GetStrongPassword()
        {
            // The password is 8 characters long and has no required minimum of non-alphanumeric
            // characters.
            return System.Web.Security.Membership.GeneratePassword(8,0);
        }
    }
}
