// Stand-in for the Dialogue System's SymbolExtensions: the method that a lambda calls, for Lua.RegisterFunction.
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace PixelCrushers.DialogueSystem
{
    public static class SymbolExtensions
    {
        /// <summary>GetMethodInfo(() => Foo(0)) gives Foo's MethodInfo.</summary>
        public static MethodInfo GetMethodInfo(Expression<Action> expression)
        {
            return ((MethodCallExpression)expression.Body).Method;
        }
    }
}
