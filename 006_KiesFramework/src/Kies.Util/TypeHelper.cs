/*
 * Takes the names of members from expressions, so that a property-change notice names its property
 * without a string literal.
 */
using System;
using System.Linq.Expressions;

namespace Kies.Util
{
    public static class TypeHelper
    {
        /// <summary>
        /// The name of the property that the expression reads, such as "TaskStatus" for
        /// () =&gt; TaskStatus.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            return ((MemberExpression)expression.Body).Member.Name;
        }
    }
}
