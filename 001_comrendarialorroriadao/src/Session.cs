using System;

namespace com.rendaria.lorroria.dao
{    
    /// <summary>
    /// A session identifier string tied to a User and the time it started.
    /// </summary>
    [Serializable]
    public class Session
    {
        /*
         * 		id					bigint (20) NOT NULL auto_increment,
			sessionId			varchar(64),
			start_time			datetime,
			user_key			varchar(8),
         */

        private int _id;
        private User _user;
        private String _sessionId;
        /// <summary>
        /// A non-nullable DateTime, so an unset start time holds DateTime.MinValue rather than
        /// null.
        /// </summary>
        private DateTime _startTime;

        /**
             * Return the id
             * @return the id
             */
        public virtual int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /**
         * Return the user
         * @return the user
         */
        public virtual User User
        {
            get { return _user; }
            set { this._user = value; }
        }

        /**
         * Return the sessionId
         * @return the sessionId
         */
        public virtual String SessionId
        {
            get { return _sessionId; }
            set { _sessionId = value; }
        }

 

        /**
         * Return the startTime
         * @return the startTime
         */
        public virtual DateTime StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        /**
        * Tests two instances for equality.  Checks the following attributes:
        * id
        * sessionId
        * user
        * startTime
        * 
        * If any of these are not true returns false.
        * @param obj
        * @return 
        * 
        *     	id					bigint (20) NOT NULL auto_increment,
			sessionId			varchar(64),
			start_time			datetime,
			user_key			varchar(8),
        */
        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(this, obj))
                return true;
            return Equals(obj as Session);
        }

        #region IEquatable<Session> Members

        public virtual bool Equals(Session obj)
        {
            if (obj == null)
                return false;

            // All four fields must match. The User comparison uses User's own Equals, so two
            // sessions for equal but separate User objects still compare equal.
            if (!Object.Equals(StartTime, obj.StartTime))
                return false;
            if (!Object.Equals(User, obj.User))
                return false;
            if (!Object.Equals(SessionId, obj.SessionId))
                return false;
            if (!Object.Equals(Id, obj.Id))
                return false;

            return true;
        }

        #endregion

        public override int GetHashCode()
        {
            int i = 1;
            // Hashes the same four fields Equals compares. StartTime is always included, even when
            // it is left at its default.
            i = i * 397 ^ (Id != 0 ? Id.GetHashCode() : 0);
            i = i * 397 ^ (SessionId != null ? SessionId.GetHashCode() : 0);
            i = i * 397 ^ ( (User != null) ? User.GetHashCode() : 0);
            i = i * 397 ^ StartTime.GetHashCode() ;
            return i;
        }

 

    }
}
