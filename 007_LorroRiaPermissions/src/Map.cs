/*
 * Builds view objects for a map by grouping images by their VirtualZone. MapDTO picks the zones
 * and creates one ZoneDTO per zone, passing every image and the criteria along. Each ZoneDTO reads
 * display flags from a ConfigSettings record and keeps only its own zone's images. It computes
 * ordering, colour parameters and values lazily on each read of Images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.service;
using com.rendaria.lorroria.security;

namespace LorroRiaPermissions
{
    public class MapDTO
    {
        public Map Map { get; set; }
        public List<ZoneDTO> ZonesDTO { get; private set; }
        
        public MapDTO(Map map, List<ImageDBG> images, String criteria) 
        {
            Map = map;
            ZonesDTO = new List<ZoneDTO>();
            List<Zone> zones = new List<Zone>();
            // Without a background image, every distinct zone among the images is used. Otherwise
            // only zones whose Map.Id matches this map are used.
            if (Map.BackgroundImage == null)
            {
                // Distinct compares Zone objects with Zone's own equality, so the same zone must
                // come through as an equal object to appear once.
                zones = images.Select(x => x.VirtualZone).Distinct().ToList();
            }
            else
            {
                zones = images.Select(x => x.VirtualZone).Where(x => x.Map.Id == Map.Id).Distinct().ToList();
            }    
            foreach (Zone zone in zones)
            {
                ZonesDTO.Add(new ZoneDTO(zone, images, criteria));
            }
        }
    }

    public class ZoneDTO
    {
        private Boolean showScore;
        private Boolean showGroup;
        private Boolean showModerate;
        private Zone zone;

        public Zone Zone 
        {
            get { return zone;}
            private set { zone = value ;}
        }

        private List<ImageDBG> images;
        private String criteria;

        public String Criteria
        {
            get {
                // Only the displayed form swaps underscores for spaces, e.g. "High_Risk" becomes
                // "High Risk". Lookups below use the raw field.
                return criteria.Replace("_", " "); 
            }

            private set {
                criteria = value; 
            }
        }

        public List<ImageDBG> Images
        { 
            get {
                if (images != null) {
                    // Each read re-sorts by criteria value, highest first, stores the sorted list
                    // back, and rewrites the Virtual* colour and score fields on every image.
                    // Reading twice repeats this work.
                    images = images.OrderByDescending(x => x.ClientData.GetValueByCriteria(criteria, showScore)).ToList<ImageDBG>();
                    foreach (ImageDBG image in images) {
                        image.VirtualLowColorParameters = image.ClientData.GetParametersAndValuesForColor(com.rendaria.lorroria.dao.ZoneColor.Cyan, showScore, showGroup, showModerate);
                        image.VirtualMiddleColorParameters = image.ClientData.GetParametersAndValuesForColor(com.rendaria.lorroria.dao.ZoneColor.Yellow, showScore, showGroup, showModerate);
                        image.VirtualHighColorParameters = image.ClientData.GetParametersAndValuesForColor(com.rendaria.lorroria.dao.ZoneColor.Red, showScore, showGroup, showModerate);
                        image.VirtualScoreOne = image.ClientData.ScoreOne;
                        image.VirtualScoreTwo = image.ClientData.ScoreTwo;
                    }
                    return images; 
                } else {
                    return null; 
                }
            }

            private set { 
                images = value; 
            }
        }

        public ZoneColor ZoneColor
        {
            get
            {
                if (images != null) {
                    // This goes through the Images property, so the list is sorted first and index
                    // 0 is the highest-valued image. Each zone from MapDTO comes from at least one
                    // image carrying it, so the list is not empty there.
                    return Images[0].ClientData.GetColorByCriteria(criteria, showModerate);
                } else {
                    return com.rendaria.lorroria.dao.ZoneColor.None; 
                }
            }
         }

        public Double CriteriaValue { 
            get {
                if (Images != null) {
                    return Images[0].ClientData.GetValueByCriteria(criteria, showScore);
                }
                else {
                    // The value is -1.0 only when the image list was never set.
                    return -1.0; 
                }
            }
        }

        public ZoneDTO(Zone zone, List<ImageDBG> images, String criteria) 
        {
            // The flags come from the ConfigSettings record keyed "DBG_Default_UI_User", loaded
            // through the shared NHibernate session.
            ConfigSettings conf = NHibernateManager.FluentSession.Load<ConfigSettings>("DBG_Default_UI_User");
            showScore = conf.ClientSettingsScore;
            showGroup = conf.ClientSettingsGroup;
            showModerate = conf.ClientSettingsModerate;
            Zone = zone;
            // This assignment goes through the private setter, so no sorting or colour work
            // happens during construction.
            Images = images.Where(x => x.VirtualZone.Id == zone.Id).ToList();
            this.criteria = criteria;
        }
    }
}
