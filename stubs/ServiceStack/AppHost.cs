// Stand-in for ServiceStack v3: the app host, its routes and the handler factory that runs services at /api.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using Funq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using ServiceStack.Common.Web;
using ServiceStack.ServiceHost;
using ServiceStack.ServiceInterface;
using ServiceStack.Text;

namespace ServiceStack.ServiceHost
{
    public class ServiceRoutes
    {
        internal readonly List<Tuple<Type, string[]>> All = new List<Tuple<Type, string[]>>();

        public ServiceRoutes Add<T>(string path)
        {
            return Add(typeof(T), path);
        }

        internal ServiceRoutes Add(Type requestType, string path)
        {
            All.Add(Tuple.Create(requestType, path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)));
            return this;
        }

        // The request type whose route matches segments, with the {Var} values taken from the path.
        internal Type Match(string[] segments, Dictionary<string, string> vars)
        {
            foreach (var r in All)
            {
                // A route can match only a path with exactly as many segments, and the first match
                // in registration order wins. ServiceStack also accepts wildcard variables such as
                // {Path*} that take the rest of the path; this stub treats them as ordinary
                // one-segment variables.
                if (r.Item2.Length != segments.Length)
                    continue;
                vars.Clear();
                int i = 0;
                for (; i < segments.Length; i++)
                {
                    if (r.Item2[i].StartsWith("{") && r.Item2[i].EndsWith("}"))
                        vars[r.Item2[i].Trim('{', '}')] = HttpUtility.UrlDecode(segments[i]);
                    else if (!string.Equals(r.Item2[i], segments[i], StringComparison.OrdinalIgnoreCase))
                        break;
                }
                if (i == segments.Length)
                    return r.Item1;
            }
            return null;
        }
    }
}

namespace ServiceStack.WebHost.Endpoints
{
    public class EndpointHostConfig
    {
        public bool DebugMode { get; set; }
        public string DefaultContentType { get; set; }
    }

    public abstract class AppHostBase
    {
        internal static AppHostBase Instance;
        internal EndpointHostConfig Config = new EndpointHostConfig { DefaultContentType = "application/json" };
        internal readonly Dictionary<Type, Type> ServiceFor = new Dictionary<Type, Type>();
        readonly Assembly[] assemblies;

        protected AppHostBase(string serviceName, params Assembly[] assembliesWithServices)
        {
            assemblies = assembliesWithServices;
            Container = new Container();
            Routes = new ServiceRoutes();
        }

        public Container Container { get; private set; }
        public ServiceRoutes Routes { get; private set; }

        public void SetConfig(EndpointHostConfig config)
        {
            Config = config;
        }

        public abstract void Configure(Container container);

        public void Init()
        {
            Configure(Container);
            foreach (var type in assemblies.SelectMany(a => a.GetTypes()))
            {
                foreach (RouteAttribute r in type.GetCustomAttributes(typeof(RouteAttribute), false))
                    Routes.Add(type, r.Path);
                if (typeof(Service).IsAssignableFrom(type) && !type.IsAbstract)
                    foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.GetParameters().Length == 1))
                        ServiceFor[m.GetParameters()[0].ParameterType] = type;
            }
            Instance = this;
        }
    }

    public class ServiceStackHttpHandlerFactory : IHttpHandlerFactory, IHttpHandler
    {
        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            return this;
        }

        public void ReleaseHandler(IHttpHandler handler) { }

        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            var host = AppHostBase.Instance;
            var req = context.Request;
            var res = context.Response;
            // Like ServiceStack.Text: camelCase names only for properties (dictionary keys stay), enums by name;
            // an entity met again below itself (NHibernate back references) is left out instead of looping.
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                Converters = { new StringEnumConverter() },
                ContractResolver = JsConfig.EmitCamelCaseNames ? new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy() } : new DefaultContractResolver()
            };
            // Every response uses DefaultContentType, whatever the Accept header or a format query
            // value asks for; ServiceStack picks the response format from those.
            res.ContentType = host.Config.DefaultContentType;
            try
            {
                // "~/api/a/b" -> a, b: the first segment is where this factory is mapped.
                var segments = VirtualPathUtility.ToAppRelative(req.Path).Split('/').Skip(2).Where(s => s.Length > 0).ToArray();
                var vars = new Dictionary<string, string>();
                var requestType = host.Routes.Match(segments, vars);
                Type serviceType;
                if (requestType == null || !host.ServiceFor.TryGetValue(requestType, out serviceType))
                    throw HttpError.NotFound("No service for " + req.Path);
                var method = serviceType.GetMethods().FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == requestType
                    && string.Equals(m.Name, req.HttpMethod, StringComparison.OrdinalIgnoreCase));
                if (method == null)
                    throw new HttpError(405, req.HttpMethod + " is not served for " + requestType.Name);

                var json = new JObject();
                // Only a body whose Content-Type mentions json is read, whereas ServiceStack also
                // binds XML and the other formats it supports.
                if ((req.ContentType ?? "").Contains("json"))
                {
                    var body = new StreamReader(req.InputStream).ReadToEnd();
                    if (body.Trim().Length > 0)
                        json = JObject.Parse(body);
                }
                foreach (var values in new[] { req.QueryString, req.Form })
                    foreach (string key in values.AllKeys.Where(k => k != null))
                        Set(json, key, values[key]);
                foreach (var v in vars)
                    Set(json, v.Key, v.Value);

                var result = method.Invoke(host.Container.Create(serviceType), new[] { json.ToObject(requestType) });
                if (result is string)
                    res.Write((string)result);
                else if (result != null)
                    res.Write(JsonConvert.SerializeObject(result, settings));
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException)
                    e = e.InnerException;
                res.Clear();
                res.ContentType = host.Config.DefaultContentType;
                res.StatusCode = e is HttpError ? ((HttpError)e).StatusCode : e is ArgumentException || e is JsonException ? 400 : 500;
                res.Write(JsonConvert.SerializeObject(new
                {
                    ResponseStatus = new { ErrorCode = e.GetType().Name, e.Message, StackTrace = host.Config.DebugMode ? e.ToString() : null }
                }, settings));
            }
        }

        static void Set(JObject json, string key, string value)
        {
            var old = json.Property(key, StringComparison.OrdinalIgnoreCase);
            if (old != null)
                old.Remove();
            json[key] = value;
        }
    }
}
