/*
 * Builds maps from label to value that describe one image for a report, choosing the properties
 * from a specification of Show flags. The constructor collects the specification's property names
 * with "Show" stripped. GetGeneralFields walks the properties of ImageDBG, ImageInfo, ImageGPS and
 * ImageIPTC, and GetStandartFields walks those of ImageAttributes and ImageKeywords. Both go
 * through AddFieldsToDictionary, which keeps names whose flag is true and labels them by display
 * name via ReceivePropertyLabel. The title block's specification is used when the image is the
 * report's title block image, otherwise the report's image specification. Results accumulate in
 * the builder's own dictionaries, which the returned DTOs share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.rendaria.lorroria.dao;
using System.Reflection;
using System.Linq.Expressions;

namespace LorroRiaPermissions
{
    public class FieldsBuilder
    {
        /// <summary>
        /// Specification names with "Show" removed; a property is only a candidate in
        /// AddFieldsToDictionary if its name is in this list.
        /// </summary>
        List<string> imageInfoSpecNames { get; set; }
        public ReportModel ReportModel { get; set; }
        public ImageDBG Image { get; set; }
        /// <summary>
        /// Filled in place and handed to the DTO as the same instance, so the DTO sees any later
        /// additions.
        /// </summary>
        public Dictionary<string, string> FieldsAndValues { get; set; }
        public Dictionary<string, string> StandartFieldsDictionary { get; set; }

        public FieldsBuilder(ReportModel reportModel, ImageDBG image)
        {
            this.imageInfoSpecNames = new List<string>();
            this.FieldsAndValues = new Dictionary<string, string>();
            this.StandartFieldsDictionary = new Dictionary<string, string>();

            this.ReportModel = reportModel;
            this.Image = image;

            Assembly curAssm = this.GetType().Assembly;
            // Reads LorroRiaPermissions.ImageInfoSpec from this assembly, not from the dao
            // assembly; for example a property "ShowTitle" yields "Title", which then matches an
            // entity property named Title.
            this.imageInfoSpecNames = this.ProcessSpecification(this.FormPropertyNames(curAssm, "LorroRiaPermissions.ImageInfoSpec")); 
        }

        public GeneralFieldsDTO GetGeneralFields()
        {
            // The title block specification applies only when a title block image exists and its
            // Id equals this image's Id; any other image uses ImageInfoSpecification.
            FormDictionaryOfFields(!(this.ReportModel.TitleBlockImgDto != null && this.Image.Id == this.ReportModel.TitleBlockImgDto.Id) ? this.ReportModel.ImageInfoSpecification : this.ReportModel.Settings.TitleBlock.InfoSpecification);
            GeneralFieldsDTO genFields = new GeneralFieldsDTO
            {
                ReportModel = this.ReportModel,
                Image = this.Image,
                FieldsAndValues = this.FieldsAndValues
            };
            return genFields;
        }

        public StandartFieldsDTO GetStandartFields()
        {
            FormDictionaryOfStandartFields(!(this.ReportModel.TitleBlockImgDto != null && this.Image.Id == this.ReportModel.TitleBlockImgDto.Id) ? this.ReportModel.ImageInfoSpecification : this.ReportModel.Settings.TitleBlock.InfoSpecification);
            StandartFieldsDTO standartFields = new StandartFieldsDTO
            {
                ReportModel = this.ReportModel,
                Image = this.Image,
                StandartFieldsDictionary = this.StandartFieldsDictionary
            };
            return standartFields;

        }

        #region privates
        void FormDictionaryOfStandartFields(ImageInfoSpec infoSpec)
        {
            // Entity property names come from the dao assembly that holds ImageDBG.
            Assembly currentAssembly = typeof(ImageDBG).Assembly;
            List<string> imageInfoProperties = FormPropertyNames(currentAssembly, "com.rendaria.lorroria.dao.ImageAttributes");
            List<string> imageKeywordsProperties = FormPropertyNames(currentAssembly, "com.rendaria.lorroria.dao.ImageKeywords");


            AddFieldsToDictionary(imageInfoProperties, Image.ImageAttributes, infoSpec, this.StandartFieldsDictionary);
            AddFieldsToDictionary(imageKeywordsProperties, Image.ImageKeywords, infoSpec, this.StandartFieldsDictionary);

        }

        void FormDictionaryOfFields(ImageInfoSpec infoSpec)
        {
            Assembly currentAssembly = typeof(ImageDBG).Assembly;
            List<string> imageInfoProperties = FormPropertyNames(currentAssembly, "com.rendaria.lorroria.dao.ImageInfo");
            List<string> imageGpsProperties = FormPropertyNames(currentAssembly, "com.rendaria.lorroria.dao.ImageGPS");
            List<string> imageIptcProperties = FormPropertyNames(currentAssembly, "com.rendaria.lorroria.dao.ImageIPTC");
            List<string> imageDBGProperties = FormPropertyNames(currentAssembly, "com.rendaria.lorroria.dao.ImageDBG");

            // Order matters: a repeated label makes Add throw and the catch drops it, so when two
            // entities yield the same label, the one added first (ImageDBG before ImageInfo, GPS
            // and IPTC) is kept.
            AddFieldsToDictionary(imageDBGProperties, Image, infoSpec, this.FieldsAndValues);
            AddFieldsToDictionary(imageInfoProperties, Image.ImageInfo, infoSpec, this.FieldsAndValues);
            AddFieldsToDictionary(imageGpsProperties, Image.ImageGPS, infoSpec, this.FieldsAndValues);
            AddFieldsToDictionary(imageIptcProperties, Image.ImageIPTC, infoSpec, this.FieldsAndValues);


        }
        void AddFieldsToDictionary(List<string> namesOfFields, object parentField, ImageInfoSpec infoSpec, Dictionary<string, string> targetDictionary)
        {
            // A null report, specification or entity adds nothing; for example an image with no
            // ImageGPS contributes no GPS fields.
            if (this.ReportModel != null && infoSpec != null && parentField != null)
            {
                Type type = parentField.GetType();
                foreach (var name in namesOfFields)
                {
                    // The empty catch turns any failure for one name into skipping just that name:
                    // a missing Show property, a flag that is not bool, a missing entity property,
                    // or a duplicate label.
                    try
                    {
                        if (this.imageInfoSpecNames.Contains(name))
                        {
                            // The specification must have a property named "Show" plus the entity
                            // property name, holding a bool.
                            if ((bool)infoSpec.GetType().GetProperty("Show" + name).GetValue(infoSpec, null))
                            {
                                var valueToRetrieve = type.GetProperty(name).GetValue(parentField, null);
                                // When empty values are not allowed, values whose text is "" or
                                // "0" are dropped, so an int field of 0 never appears; a null
                                // value also ends up skipped through the catch.
                                if (!this.ReportModel.Settings.IsAllowEmpty)
                                {
                                    if (String.IsNullOrEmpty(valueToRetrieve.ToString()) || valueToRetrieve.ToString() == "0")
                                        continue;
                                }
                                else
                                {
                                    // When empty values are allowed, null becomes "" and is added
                                    // as an empty string.
                                    if (valueToRetrieve == null)
                                        valueToRetrieve = "";
                                }
                                

                                string propertyLabel;
                                // The runtime type's full name picks the TEntity used for labels;
                                // any type not listed falls back to the raw property name.
                                switch (type.FullName)
                                {
                                    case "com.rendaria.lorroria.dao.ImageAttributes":
                                        propertyLabel = ReceivePropertyLabel<ImageAttributes>(name, parentField);
                                        break;
                                    case "com.rendaria.lorroria.dao.ImageInfo":
                                        propertyLabel = ReceivePropertyLabel<ImageInfo>(name, parentField);
                                        break;
                                    case "com.rendaria.lorroria.dao.ImageKeywords":
                                        propertyLabel = ReceivePropertyLabel<ImageKeywords>(name, parentField);
                                        break;
                                    case "com.rendaria.lorroria.dao.ImageGPS":
                                        propertyLabel = ReceivePropertyLabel<ImageGPS>(name, parentField);
                                        break;
                                    case "com.rendaria.lorroria.dao.ImageIPTC":
                                        propertyLabel = ReceivePropertyLabel<ImageIPTC>(name, parentField);
                                        break;
                                    case "com.rendaria.lorroria.dao.ImageDBG":
                                        propertyLabel = ReceivePropertyLabel<ImageDBG>(name, parentField);
                                        break;
                                    default:
                                        propertyLabel = name;
                                        break;
                                }
                                targetDictionary.Add(propertyLabel, valueToRetrieve.ToString());
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }
        }
        /// <summary>
        /// Returns propName's display name through MVC metadata, trying lambda return types in
        /// turn, because a typed Expression.Lambda accepts the body only when the property type
        /// fits the delegate's return type. The first attempt that succeeds wins; if every attempt
        /// fails, the result is "".
        /// </summary>
        string ReceivePropertyLabel<TEntity>(string propName, object parentField) where TEntity : class
        {
            string labelValue = "";
            // The parameter is typed to parentField's runtime type, and the typed lambdas below
            // need that to be exactly TEntity.
            ParameterExpression nameProp = Expression.Parameter(parentField.GetType(), "x");
            MemberExpression convertedProperty = Expression.Property(nameProp, propName);

            try
            {
                // Covers reference-typed properties such as string, which fit object without
                // conversion.
                var displayName = ((TEntity)parentField).GetDisplayName(Expression.Lambda<Func<TEntity, object>>(convertedProperty, new ParameterExpression[] { nameProp }));
                labelValue = displayName;
                return labelValue;
            }
            catch { }
            try
            {
                // Only a property of exactly int? fits; a plain int property is left to the last
                // attempt.
                var displayName = ((TEntity)parentField).GetDisplayName(Expression.Lambda<Func<TEntity, int?>>(convertedProperty, new ParameterExpression[] { nameProp }));
                labelValue = displayName;
                return labelValue;
            }
            catch { }
            try
            {
                var displayName = ((TEntity)parentField).GetDisplayName(Expression.Lambda<Func<TEntity, decimal?>>(convertedProperty, new ParameterExpression[] { nameProp }));
                labelValue = displayName;
                return labelValue;
            }
            catch { }
            try
            {
                var displayName = ((TEntity)parentField).GetDisplayName(Expression.Lambda<Func<TEntity, bool?>>(convertedProperty, new ParameterExpression[] { nameProp }));
                labelValue = displayName;
                return labelValue;
            }
            catch { }
            try
            {
                var displayName = ((TEntity)parentField).GetDisplayName(Expression.Lambda<Func<TEntity, DateTime?>>(convertedProperty, new ParameterExpression[] { nameProp }));
                labelValue = displayName;
                return labelValue;
            }
            catch { }
            try
            {
                // Any other property, such as a plain int, decimal, bool or DateTime, gets a lambda
                // typed to the property itself.
                var lambda = Expression.Lambda(typeof(Func<,>).MakeGenericType(typeof(TEntity), convertedProperty.Type), convertedProperty, nameProp);
                // Builds Func<TEntity, T> at run time and calls the generic GetDisplayName through
                // reflection, because T is only known from the property.
                labelValue = (string)typeof(DisplayName).GetMethod("GetDisplayName").MakeGenericMethod(typeof(TEntity), convertedProperty.Type).Invoke(null, new object[] { parentField, lambda });
                return labelValue;
            }
            catch { }

            // Reached only when every attempt has failed, leaving the initial empty string.
            return labelValue;

        }
        /// <summary>
        /// typeName must exist in the assembly, or GetType returns null and GetProperties throws.
        /// Returns the names of the type's public properties.
        /// </summary>
        List<string> FormPropertyNames(Assembly assembly, string typeName)
        {
            Type imageInfoIype = assembly.GetType(typeName);
            PropertyInfo[] props = imageInfoIype.GetProperties();
            List<string> names = this.FormNames(props);
            return names;
        }
        List<string> FormNames(PropertyInfo[] info)
        {
            List<string> result = new List<string>();
            for (int i = 0; i < info.Length; i++)
            {
                result.Add(info[i].Name);
            }
            return result;
        }
        /// <summary>
        /// Removes every "Show" in place and returns the same list, for example "ShowDate" becomes
        /// "Date".
        /// </summary>
        List<string> ProcessSpecification(List<string> unProcessedNames)
        {
            for (int i = unProcessedNames.Count - 1; i >= 0; i--)
            {
                unProcessedNames[i] = unProcessedNames[i].Replace("Show", "");
            }
            return unProcessedNames;
        }
        #endregion privates
    }
}
