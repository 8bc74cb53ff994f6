/*
 * Builds dotted member-path strings from lambda expressions, optionally extended with extra name
 * segments or prefixed with the source type name.
 */
using System;
using System.Linq.Expressions;

namespace Ixledex.Systems;

public static class NameOf<TSource>
{
    public static string Full(Expression<Func<TSource, object>> expression, params string[] names)
    {
        var memberExpr = expression.Body as MemberExpression;
        if (memberExpr == null)
        {
            // Because the lambda returns object, a value-type member arrives wrapped in a Convert
            // node, so the member access is unwrapped from it.
            var unaryExpression = expression.Body as UnaryExpression;
            if (unaryExpression?.NodeType == ExpressionType.Convert)
            {
                memberExpr = unaryExpression.Operand as MemberExpression;
            }
        }

        var propertyName = memberExpr!.ToString();
        // This strips the lambda parameter: x => x.Address.Street gives "x.Address.Street", then
        // "Address.Street". With the name "Zip" added, the result is "Address.Street.Zip".
        propertyName = propertyName[(propertyName.IndexOf('.') + 1)..];
        var suffix = Full(names);

        return string.IsNullOrEmpty(suffix) ? propertyName : $"{propertyName}.{suffix}";
    }

    public static string? Full(params string[] names)
    {
        return names is not null && names.Length != 0 ? string.Join('.', names) : default;
    }

    public static string All(Expression<Func<TSource, object>> expression, params string[] names)
    {
        // When TSource is named Order, the same call here gives "Order.Address.Street".
        return $"{typeof(TSource).Name}.{NameOf<TSource>.Full(expression, names)}";
    }
}
