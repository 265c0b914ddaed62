/*
 * Answers whether an email address can be used for a new account. It returns true only when the
 * address is well formed and no stored User has exactly that email. A missing, malformed or taken
 * address raises ArgumentException instead of returning false.
 */
using log4net;

using NHibernate;
using NHibernate.Criterion;

using com.rendaria.lorroria.dao;


using ServiceStack.ServiceInterface;
using System;
using System.Net.Mail;
using System.Net.NetworkInformation;

namespace LorroRiaPermissions
{
    public class EmailValidationService : Service
    {
        static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public bool Get(EmailValidationRequest evr)
        {
            // A null request and a blank or whitespace-only email take the same error path as a
            // malformed address.
            if (evr != null && !string.IsNullOrWhiteSpace(evr.Email))
            {
                if (!IsValidEmail(evr.Email))
                {
                    throw new ArgumentException("Email address is not valid");
                }
                else
                {
                    log.Debug("Checking email address: " + evr.Email);

                    // The match is an exact equality in the query, so any difference in the stored
                    // string counts as a different address.
                    var count = NHibernateManager.FluentSession.QueryOver<User>()
                        .Where(x => x.Email == evr.Email)
                        .RowCount();

                    if (count == 0) return true;
                    else throw new ArgumentException("Email address is already taken");
                }
            }
            else
            {
                throw new ArgumentException("Email address is not valid");
            }

        }

        /// <summary>
        /// This relies on the MailAddress constructor throwing on input it cannot parse. Any
        /// exception counts as invalid, and the parsed object is discarded.
        /// </summary>
        bool IsValidEmail(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
