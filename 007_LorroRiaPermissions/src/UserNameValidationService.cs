/*
 * Checks whether a proposed username can be registered. The name must be at least four characters
 * long and contain only characters the pattern accepts. No existing User may have it as LogicalId.
 * A true result means the name is free; every rejection is thrown as an ArgumentException.
 */
using log4net;

using NHibernate;
using NHibernate.Criterion;

using ServiceStack.ServiceInterface;
using System;
using System.Text.RegularExpressions;

using com.rendaria.lorroria.dao;

namespace LorroRiaPermissions
{
    public class UserNameValidationService : Service
    {
        static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public bool Get(UserNameValidationRequest unvr)
        {
            // Length counts every character, so "ab c" (four characters with a space) passes this
            // check.
            if (unvr != null && !string.IsNullOrWhiteSpace(unvr.Username) && unvr.Username.Length > 3)
            {
                if (!isAlphaNumeric(unvr.Username))
                {
                    throw new ArgumentException("Only letter and digits are allowe in usernames");
                }

                log.Debug("Checking username: " + unvr.Username);

                // The row-count projection checks availability without loading users, and
                // FutureValue's Value runs the query right away. The comparison is an exact match
                // against LogicalId.
                var count = NHibernateManager.FluentSession.CreateCriteria<User>()
                    .Add(Restrictions.Eq("LogicalId", unvr.Username))
                    .SetProjection(Projections.RowCount()).FutureValue<int>().Value;


                if (count == 0) return true;
                else throw new ArgumentException("Username is already taken");

            }
            else throw new ArgumentException("Username must be at least 4 letter long");
        }

        public static bool isAlphaNumeric(string strToCheck)
        {
            // The pattern accepts ASCII letters, digits, whitespace and commas. An empty string
            // also matches, because of the * quantifier.
            Regex objAlphaNumericPattern = new Regex("^[a-zA-Z0-9\\s,]*$");
            return objAlphaNumericPattern.IsMatch(strToCheck);
        }

    }
}
