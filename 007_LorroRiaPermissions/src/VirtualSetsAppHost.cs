/*
 * Configures the ServiceStack host for the JSON services in this assembly. The constructor
 * registers the NHibernate session factory in the Funq container, which lets services that take an
 * ISessionFactory constructor argument receive it. Configure sets camel-case JSON and maps the
 * REST routes.
 */
using System.Reflection;
using com.rendaria.lorroria.dao;
using Funq;
using ServiceStack.Configuration;
using ServiceStack.Text;
using ServiceStack.WebHost.Endpoints;
using NHibernate;
using NHibernate.Criterion;

namespace LorroRiaPermissions
{
    public class VirtualSetsAppHost : AppHostBase
    {
        readonly IContainerAdapter _containerAdapter;

        public VirtualSetsAppHost(ISessionFactory sessionFactory) //Tell ServiceStack the name and where to find your web services
                : base("Backbone.js TODO", typeof(VirtualSetsService).Assembly)
        {
            Container.Register(sessionFactory);

            SetConfig(new EndpointHostConfig
            {
                DebugMode = false,
                DefaultContentType = "application/json"
            });
        }

        public override void Configure(Container container)
        {
            container.Adapter = _containerAdapter;

            // JSON property names go out camel-cased, so FilteredSets is serialized as
            // filteredSets.
            JsConfig.EmitCamelCaseNames = true;


            //Register all your routes with ServiceStack
            Routes
              .Add<VirtualSetsGroup>("/virtualsets")
              .Add<VirtualSetsGroup>("/virtualsets/{Id}")

              .Add<User>("/users")
              .Add<User>("/users/{Id}")

               .Add<CustomMetaDataDTO>("/custommetadata/{Id}");
        }
    }
}
