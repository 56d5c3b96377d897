using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace update.Lib.Reflection
{
    /// <summary>
    /// Builds compiled delegates that create instances, in place of slower reflection calls.
    /// </summary>
    public static class ReflectionTools
    {
        /// <summary>
        /// Builds a delegate that creates an instance of the type with its parameterless constructor.
        /// </summary>
        public static Func<object> BuildInstanceCreator(Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));

            return Expression.Lambda<Func<object>>(Expression.Convert(Expression.New(type), typeof(object))).Compile();
        }

        /// <summary>
        /// Builds a delegate that calls the constructor with the arguments that it is given, each converted to
        /// the type of its parameter.
        /// </summary>
        public static InstanceCreator BuildInstanceCreator(ConstructorInfo constructor)
        {
            if (constructor == null)
                throw new ArgumentNullException(nameof(constructor));

            ParameterExpression args = Expression.Parameter(typeof(object[]), "args");
            Expression[] arguments = constructor.GetParameters()
                .Select((p, i) => (Expression)Expression.Convert(Expression.ArrayIndex(args, Expression.Constant(i)), p.ParameterType))
                .ToArray();
            Expression body = Expression.Convert(Expression.New(constructor, arguments), typeof(object));
            return Expression.Lambda<InstanceCreator>(body, args).Compile();
        }
    }
}
