/*
 * Gives the whole application one NHibernate session factory and one session per HTTP request,
 * kept in HttpContext.Items under the key "fluentSession". The session is null until it is set,
 * and reading it throws when there is no HttpContext. GetSessionWithoutHttpContext covers code
 * that runs outside a request: each call builds a new factory from configuration, without the
 * interceptor set in Application_Start, and opens a session from it.
 */
using System;
using System.Web;

using NHibernate;
using NHibernate.Cfg;

using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;

public class NHibernateManager
{
    //NHibernate session and session factory classes
    private static NHibernate.ISessionFactory fluentFactory;

    private static NHibernate.ISession GetSessionFromContext(string contextItemId)
    {
        NHibernate.ISession objectReference;

        if (HttpContext.Current == null)
        {
            String errorMessage = "HttpContext is not loaded. Can't proceed.";
            throw new Exception(errorMessage);
        }
        
        // Returns null rather than throwing when no session has been stored yet for this request.
        if (HttpContext.Current.Items.Contains(contextItemId))
        {
            objectReference = (NHibernate.ISession)HttpContext.Current.Items[contextItemId];
        }
        else
        {
            return null;
        }

        return objectReference;
    }

    private static void SetSessionInContext(string contextItemId, NHibernate.ISession session)
    {
        // Replaces an existing entry because Items.Add would throw on a duplicate key.
        if (HttpContext.Current.Items.Contains(contextItemId))
        {
            HttpContext.Current.Items[contextItemId] = session;
        }
        else
        {
            HttpContext.Current.Items.Add(contextItemId, session);
        }
    }
    
    public static NHibernate.ISession FluentSession
    {
        get { return GetSessionFromContext("fluentSession"); }
        set { SetSessionInContext("fluentSession", value); }
    }

    public static NHibernate.ISessionFactory FluentFactory
    {
        get { return fluentFactory; }
        set { fluentFactory = value; }
    }

    /// <summary>
    /// Refuses to run inside a request so that web code uses the per-request session; each call
    /// pays the full cost of building a factory.
    /// </summary>
    public static NHibernate.ISession GetSessionWithoutHttpContext()
    {
        if (HttpContext.Current != null)
        {
            String errorMessage = "HttpContext is loaded. Use NHibernateManager.Session property instead of GetSessionWithoutHttpContext method.";
            throw new Exception(errorMessage);
        }
        
        Configuration configuration = new Configuration();
        configuration.Configure();
        NHibernate.ISessionFactory fluentNhibernateSessionFactory = FluentNHibernate.Cfg.Fluently.Configure(configuration)
            .Mappings(m =>
            {
                m.FluentMappings.AddFromAssemblyOf<com.rendaria.lorroria.dao.User>();
            })
            .BuildSessionFactory();

        return fluentNhibernateSessionFactory.OpenSession(); 
    }
}
