/*
 * Answers a POST of image ids with those images grouped by map. Post loads the images with their
 * related rows and finds the Zone whose Name matches each image's client zone name. It drops any
 * image with no such zone, then builds one MapDTO per distinct map of the remaining images,
 * handing each the whole image list and the request's Criteria. The response also carries the
 * ClientSettingsGroup flag of the "DBG_Default_UI_User" settings. Every exception leaves as an
 * ApplicationException with only the original message.
 */
using com.rendaria.lorroria.dao;
using ServiceStack.ServiceHost;
using ServiceStack.ServiceInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace LorroRiaPermissions
{
    /// <summary>
    /// Request body: the ids of the images to look up, and a criteria string passed unchanged to
    /// each MapDTO.
    /// </summary>
    [Route("/ImageForBackground/idarray")]
    public class ImageForBackgroundRequest
    {
        public int[] IdArray { get; set; }
        public string Criteria { get; set; }
    }

    public class ImageForBackgroundResponse
    {
        public List<MapDTO> maps { get; set; }
        public bool groups { get; set; }
    }

    public class ImageForBackgroundService : Service
    {
        public ImageForBackgroundResponse Post(ImageForBackgroundRequest backgroundImage)
        {
            try
            {
                // The ArgumentException raised here is caught below and rethrown as an
                // ApplicationException.
                if (backgroundImage == null || backgroundImage.IdArray == null)
                {
                    //bad request
                    throw new ArgumentException("There are no any ids for images.");
                }
                string criteria = backgroundImage.Criteria;
                List<ImageDBG> images = new List<ImageDBG>();

                // Outer joins keep an image that lacks one of the joined rows; the joins repeat
                // rows, hence Distinct. ImageLog is not aliased "sorttable", since
                // StraitJoinInterceptor rewrites such a query for inner joins.
                images = NHibernateManager.FluentSession.CreateCriteria<ImageDBG>()
                            .CreateAlias("ImageCustomMetadatas", "icm", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                            .CreateAlias("ImageKeywords", "ik", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                            .CreateAlias("ImageAttributes", "ia", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                            .CreateAlias("ImageGPS", "igps", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                            .CreateAlias("ImageIPTC", "iptc", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                            .CreateAlias("ImageLog", "il", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                            .CreateAlias("ImageInfo", "ii", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                            .CreateAlias("FullTextSearch", "fts", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                            .Add(NHibernate.Criterion.Restrictions.In("Id", backgroundImage.IdArray)).List<ImageDBG>().Distinct().ToList();

                List<string> zonesNames = new List<string>();
                zonesNames = images.Select(x => x.ClientData.ZoneName).Distinct().ToList();

                List<Zone> zones = new List<Zone>();
                zones = NHibernateManager.FluentSession.CreateCriteria<Zone>().Add(NHibernate.Criterion.Restrictions.In("Name", zonesNames)).List<Zone>().Distinct().ToList();

                // The caller gets null, not an empty response, when no image or no zone matched.
                if (images.Count == 0 || zones.Count == 0 || zonesNames.Count == 0)
                {
                    return null;
                }

                // Walks backwards so that removing images[i] leaves the indexes still to visit
                // unchanged. Taking [0] of an empty match throws, and the catch drops that image;
                // with duplicate zone names the first match wins.
                for (int i = images.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        images[i].VirtualZone = zones.Where(x => x.Name == images[i].ClientData.ZoneName).Distinct().ToList()[0];
                    }
                    catch
                    {
                        images.Remove(images[i]);
                    }
                }

                List<Map> maps = new List<Map>();
                maps = images.Select(x => x.VirtualZone.Map).Distinct().ToList();

                List<MapDTO> response = new List<MapDTO>();
                // Reached only when the loop removed every image; then one MapDTO is built from an
                // empty Map and the empty list.
                if (maps.Count == 0)
                {
                    response.Add(new MapDTO(new Map(), images, criteria));
                }
                else
                {
                    foreach (Map mp in maps)
                    {
                        response.Add(new MapDTO(mp, images, criteria));
                    }
                }

                return new ImageForBackgroundResponse
                {
                    maps = response,
                    groups = NHibernateManager.FluentSession.Load<ConfigSettings>("DBG_Default_UI_User").ClientSettingsGroup
                };
            }
            catch (Exception ex)
            {
                // Only the message survives; the original exception type and stack trace are lost.
                throw new ApplicationException(ex.Message);
            }
        }
    }
}
