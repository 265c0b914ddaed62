/*
 * Maps Session onto the sessions table, loading its User by outer join on user_key in the same
 * query.
 */
using FluentNHibernate.Mapping;

namespace com.rendaria.lorroria.dao
{
    public class SessionMapping : ClassMap<Session>
    {
        public SessionMapping()
        {
            Table("sessions");
            Id(x => x.Id, "id");
            Map(x => x.SessionId, "sessionId");
            Map(x => x.StartTime, "start_time");
            References(x => x.User).Class(typeof(User)).Fetch.Join().Column("user_key");
        }
    }
}
