/*
 * Builds the process-wide NHibernate session factory from the NHibernate configuration plus every
 * Fluent ClassMap in User's assembly, and keeps it in a static field. Configure() uses the
 * configuration as is, and Configure(string) overrides only the connection string in memory.
 * Configure(string, bool) also copies the LorroRiaPermissions folder into the per-user config
 * folder. It then rewrites the connection string in the copied bin\hibernate.cfg.xml, so the copy
 * must happen first. Each successful Configure replaces the factory.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml;
using com.rendaria.lorroria.dao;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using NHibernate;
using NHibernate.Tool.hbm2ddl;
using Configuration = NHibernate.Cfg.Configuration;

namespace com.rendaria.lorroria {
  /// <summary>
  /// NHibernate configuration
  /// </summary>
  public class NHibernateContext {

    private const string WEBAPP_FOLDER_NAME = "LorroRiaPermissions";
    /// <summary>
    /// Stays null until a Configure overload succeeds or the setter assigns it. A failed Configure
    /// leaves the previous factory in place.
    /// </summary>
    private static ISessionFactory fluentFactory;
    private static Action<MappingConfiguration> BuildSchema;
    private static Action<MappingConfiguration> UpdateSchema;
    private static Action<MappingConfiguration> DropSchema;

    #region Properties

    public static ISessionFactory FluentFactory {
      get {
        return fluentFactory;
      }
      set {
        fluentFactory = value;
      }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Update ConnectionString in hibernate configuration
    /// </summary>
    /// <param name="connectionString">database connection string</param>
    public static void UpdateHibernateConfig(string connectionString) {
      // Resolves to <per-user config folder>\LorroRiaPermissions\bin\hibernate.cfg.xml, the
      // folder CopyWebAppFolder fills. The copy must exist first or Load fails.
      string hibernateConfigPath = Path.Combine(Path.Combine(Path.Combine(Path.GetDirectoryName(
        ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath),
        WEBAPP_FOLDER_NAME), "bin"), "hibernate.cfg.xml");

      UpdateHibernateConfig(connectionString, hibernateConfigPath);
    }

    /// <summary>
    /// Update ConnectionString in hibernate configuration
    /// </summary>
    /// <param name="connectionString">database connection string</param>
    /// <param name="hibernateConfigPath">path to hibernate configuratin file</param>
    public static void UpdateHibernateConfig(string connectionString, string hibernateConfigPath) {
      // The checks are case-insensitive substring tests. For example, "Server=db;Database=app"
      // passes, gains a ";" and then ends with "Convert Zero DateTime = True;".
      if (String.IsNullOrEmpty(connectionString)) {
        throw new Exception("Connection String cannot be blank!");
      }
      if (!connectionString.ToLower().Contains("server")) {
        throw new Exception("Connection String is not valid! Server is not defined.");
      }
      if (!connectionString.ToLower().Contains("database")) {
        throw new Exception("Connection String is not valid! Database is not defined.");
      }
      if (!connectionString.ToLower().Contains("convert zero datetime")) {
        if (!connectionString.EndsWith(";")) {
          connectionString += ";";
        }
        connectionString += "Convert Zero DateTime = True;";
      }

      XmlDocument doc = new XmlDocument();
      // With no resolver, Load does not fetch external DTDs or entities referenced by the file.
      doc.XmlResolver = null;
      doc.Load(hibernateConfigPath);
      XmlNamespaceManager nsMgr = new XmlNamespaceManager(doc.NameTable);
      // The config elements sit in the NHibernate configuration namespace, so the XPath needs this
      // prefix or SelectSingleNode finds nothing.
      nsMgr.AddNamespace("HC", "urn:nhibernate-configuration-2.2");
      XmlNode connectionStringNode = doc.SelectSingleNode(
        "//HC:session-factory/HC:property[@name='connection.connection_string']", nsMgr);
      // If the file has no connection.connection_string property, the node is null and this
      // assignment throws NullReferenceException.
      connectionStringNode.InnerText = connectionString;
      doc.Save(hibernateConfigPath);
    }

    /// <summary>
    /// Copy LorroRiaPermissions folder to working directory
    /// </summary>
    /// <param name="copyWebApp"></param>
    public static void CopyWebAppFolder(bool copyWebApp) {
      string lorroRiaWebAppPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, WEBAPP_FOLDER_NAME);
      string lorroRiaDestFolder = Path.Combine(Path.GetDirectoryName(
        ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath), WEBAPP_FOLDER_NAME);

      // Copies only when the destination is missing or copyWebApp is true; an existing copy is
      // otherwise left alone. Directories are created first so every File.Copy target folder
      // exists. Files already in the destination that are absent from the source stay there.
      if (!Directory.Exists(lorroRiaDestFolder) || copyWebApp) {
        //*** Application folder is the source, user configuration folder is the destination
        foreach (string dirPath in Directory.GetDirectories(lorroRiaWebAppPath, "*",
            SearchOption.AllDirectories))
          Directory.CreateDirectory(dirPath.Replace(lorroRiaWebAppPath, lorroRiaDestFolder));
        //Copy All the files & Replaces any files with the same name
        foreach (string newPath in Directory.GetFiles(lorroRiaWebAppPath, "*.*",
            SearchOption.AllDirectories))
          File.Copy(newPath, newPath.Replace(lorroRiaWebAppPath,
            lorroRiaDestFolder), true);
      }
    }

    /// <summary>
    /// NHibernate configuration
    /// </summary>
    public static void Configure() {
      // Configure() reads NHibernate's default configuration. Fluent then adds all ClassMaps from
      // User's assembly, such as the user, role and permission mappings.
      Configuration cfg = new Configuration();
      cfg.Configure();
      ISessionFactory sessionFactory = Fluently.Configure(cfg).
        Mappings(m => m.FluentMappings.AddFromAssemblyOf<User>())
        .BuildSessionFactory();
      // Nothing is wrapped here, unlike the overloads below, so mapping or connection errors reach
      // the caller as thrown.
      fluentFactory = sessionFactory;

    }

    public static void Configure(string connectionString, bool copyWebApp) {
      try {

        Configuration cfg = new Configuration();
        // The factory uses connectionString exactly as given. Only the file written by
        // UpdateHibernateConfig gets the Convert Zero DateTime suffix.
        cfg.Configure()
          .SetProperty("connection.connection_string", connectionString);

        // Must run before UpdateHibernateConfig, which loads the copied bin\hibernate.cfg.xml and
        // fails if it is missing.
        CopyWebAppFolder(copyWebApp);
        UpdateHibernateConfig(connectionString);

        ISessionFactory sessionFactory = Fluently.Configure(cfg).
          Mappings(m => m.FluentMappings.AddFromAssemblyOf<User>())
          .BuildSessionFactory();
        fluentFactory = sessionFactory;
      }
      catch (Exception ex) {
        // Any failure, such as a rejected connection string, a failed copy or a factory build
        // error, surfaces with this generic message and the cause as InnerException.
        throw new Exception("Can't access database. Please try again later.", ex);
      }
    }

    public static void Configure(string connectionString) {
      try {
        Configuration cfg = new Configuration();
        // Changes only the in-memory setting; no files are copied or rewritten, and the string is
        // neither validated nor extended.
        cfg.Configure().SetProperty("connection.connection_string", connectionString);

        ISessionFactory sessionFactory = Fluently.Configure(cfg).
          Mappings(m => m.FluentMappings.AddFromAssemblyOf<User>())
          .BuildSessionFactory();
        fluentFactory = sessionFactory;
      }
      catch (Exception ex) {
        throw new Exception("Can't access database. Please try again later.", ex);
      }

    }
    #endregion

  }
}
