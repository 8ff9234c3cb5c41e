/*
 * Calls a public static method of a given type by name through reflection and returns its result,
 * or null when the name is empty. A TargetException is rethrown as DynamicInvokeException with
 * code ERROR_161.
 */
using RenveRex.Utility.Exceptions;
using System;
using System.Reflection;

namespace RenveRex.Utility
{
	public static class DynamicInvoke
	{
		public static object InvokeMethod(Type metodType, string methodName, object[] parameters)
		{
			try
			{
				if (!String.IsNullOrEmpty(methodName))
				{
			        var invoker = metodType.GetMethod(methodName);
			        return invoker.Invoke(null, parameters);
				}
				else
				{
					return null;
				}
			}
			catch (TargetException e)
			{
				throw new DynamicInvokeException("ERROR_161", e.Message, e, "DynamicInvoke.InvokeMethod");
			}
		}
	}
}
