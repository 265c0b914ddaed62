/*
 * Returns the custom metadata view for one image. It loads the image by the request Id and answers
 * 404 when the Id is 0 or no image exists. Otherwise it returns every metadata definition together
 * with only that image's metadata values. All queries run on the shared
 * NHibernateManager.FluentSession, not on the injected session factory.
 */
using com.rendaria.lorroria.dao;

using ServiceStack.ServiceInterface;
using ServiceStack.Common.Web;

using NHibernate;
using NHibernate.Criterion;

using System.Collections.Generic;

namespace LorroRiaPermissions
{
    public class CustomMetaDataDTOResponse
    {
        public IList<CustomMetadataDefinition> CustomMetadataDefinitions { get; set; }

        public IList<ImageCustomMetadata> ImageCustomMetadatas { get; set; }
    }

    public class CustomMetadataService : Service
    {
        public ISessionFactory NHSessionFactory { get; set; }

        public CustomMetadataService(ISessionFactory sessionFactory)
        {
            NHSessionFactory = sessionFactory;
        }

        public object Get(CustomMetaDataDTO request)
        {
            ImageDBG img = null;

            // An Id of 0 skips the lookup, so img stays null and the request falls through to the
            // 404 below.
            if (request.Id != 0)
            {
                img = NHibernateManager.FluentSession.Get<ImageDBG>(request.Id);
            }

            if (img == null)
            {
                throw HttpError.NotFound("Not found");
            }

            CustomMetaDataDTOResponse c = new CustomMetaDataDTOResponse();
            // Definitions are not filtered by image, so the client gets the full list of fields
            // even when the image has values for none of them.
            c.CustomMetadataDefinitions = NHibernateManager.FluentSession
                        .CreateCriteria<CustomMetadataDefinition>()
                        .List<CustomMetadataDefinition>();

            // The property path "ImageDBG.Id" filters on the foreign key of the image association.
            // For Id 17, only rows linked to image 17 come back.
            c.ImageCustomMetadatas = NHibernateManager.FluentSession
                            .CreateCriteria<ImageCustomMetadata>()
                            .Add(Restrictions.Eq("ImageDBG.Id", request.Id))
                            .List<ImageCustomMetadata>();

            return c;
        }
    }
}
