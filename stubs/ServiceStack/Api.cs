// Stand-in for ServiceStack v3: the service base, route attribute, HTTP error, JSON switch and Funq container.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStack.ServiceInterface
{
    /// <summary>
    /// Empty in this stub, unlike ServiceStack's Service, which gives its subclasses the current
    /// request, the response and other helpers.
    /// </summary>
    public class Service
    {
    }
}

namespace ServiceStack.ServiceHost
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RouteAttribute : Attribute
    {
        public RouteAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; set; }
    }
}

namespace ServiceStack.Common.Web
{
    public class HttpError : Exception
    {
        public HttpError(int statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; private set; }

        public static HttpError NotFound(string message)
        {
            return new HttpError(404, message);
        }
    }
}

namespace ServiceStack.Text
{
    public static class JsConfig
    {
        public static bool EmitCamelCaseNames { get; set; }
    }
}

namespace ServiceStack.Configuration
{
    public interface IContainerAdapter
    {
    }
}

namespace Funq
{
    public class Container
    {
        readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public ServiceStack.Configuration.IContainerAdapter Adapter { get; set; }

        public void Register<T>(T instance)
        {
            instances[typeof(T)] = instance;
        }

        // Builds type through its widest constructor, passing registered instances.
        internal object Create(Type type)
        {
            var ctor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            return ctor.Invoke(ctor.GetParameters().Select(p =>
            {
                object o;
                if (!instances.TryGetValue(p.ParameterType, out o))
                    throw new InvalidOperationException("No registration for " + p.ParameterType + " needed by " + type);
                return o;
            }).ToArray());
        }
    }
}
