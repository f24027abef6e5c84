// Stand-in for tolua's DelegateTraits<T> and DelegateFactory: turn a Lua function (with an
// optional self table) into a C# delegate of a given type that calls it.
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace LuaInterface
{
	public static class DelegateTraits<T> where T : Delegate
	{
		public static T Create(LuaFunction func)
		{
			return (T)DelegateFactory.Create(typeof(T), func, null);
		}

		public static T Create(LuaFunction func, LuaTable self)
		{
			return (T)DelegateFactory.Create(typeof(T), func, self);
		}
	}

	internal static class DelegateFactory
	{
		static readonly MethodInfo s_invoke = typeof(LuaDelegateTarget).GetMethod("Invoke");

		/// <summary>
		/// A delegate of the given type whose call passes its arguments to the Lua function (after
		/// self, when given) and gives back the function's first result as the return type.
		/// </summary>
		public static Delegate Create(Type delegateType, LuaFunction func, LuaTable self)
		{
			if (func == null)
			{
				return null;
			}
			MethodInfo signature = delegateType.GetMethod("Invoke");
			ParameterInfo[] parameters = signature.GetParameters();
			ParameterExpression[] arguments = new ParameterExpression[parameters.Length];
			Expression[] boxed = new Expression[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				arguments[i] = Expression.Parameter(parameters[i].ParameterType, parameters[i].Name);
				boxed[i] = Expression.Convert(arguments[i], typeof(object));
			}
			LuaDelegateTarget target = new LuaDelegateTarget(func, self, signature.ReturnType);
			Expression call = Expression.Call(Expression.Constant(target), s_invoke, Expression.NewArrayInit(typeof(object), boxed));
			Expression body;
			if (signature.ReturnType == typeof(void))
			{
				body = Expression.Block(typeof(void), call);
			}
			else
			{
				body = Expression.Convert(call, signature.ReturnType);
			}
			return Expression.Lambda(delegateType, body, arguments).Compile();
		}
	}

	/// <summary>
	/// What a delegate made from a Lua function calls.
	/// </summary>
	internal sealed class LuaDelegateTarget
	{
		readonly LuaFunction m_func;
		readonly LuaTable m_self;
		readonly Type m_return_type;

		internal LuaDelegateTarget(LuaFunction func, LuaTable self, Type return_type)
		{
			m_func = func;
			m_self = self;
			m_return_type = return_type;
		}

		public object Invoke(object[] args)
		{
			object[] results = m_func.Invoke(m_self, args);
			if (m_return_type == typeof(void))
			{
				return null;
			}
			object result = results.Length > 0 ? results[0] : null;
			if (result == null)
			{
				return m_return_type.IsValueType ? Activator.CreateInstance(m_return_type) : null;
			}
			if (!m_return_type.IsInstanceOfType(result) && result is IConvertible && (m_return_type.IsPrimitive || m_return_type.IsEnum))
			{
				return m_return_type.IsEnum ? Enum.ToObject(m_return_type, Convert.ToInt64(result)) : Convert.ChangeType(result, m_return_type);
			}
			return result;
		}
	}
}
