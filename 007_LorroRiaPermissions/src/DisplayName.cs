/*
 * Reads a property's display name from MVC model metadata, using a lambda that picks the property,
 * so labels defined by attributes can be used outside views.
 */
using System;
using System.Linq.Expressions;
using System.Web.Mvc;
using System.ComponentModel.DataAnnotations;


namespace LorroRiaPermissions
{
    public static class DisplayName
    {
        public static string GetDisplayName<TModel, TProperty>(this TModel model, Expression<Func<TModel, TProperty>> expression)
        {
            return ModelMetadata.FromLambdaExpression(expression, new ViewDataDictionary<TModel>(model)).DisplayName;
        }
    }
}
