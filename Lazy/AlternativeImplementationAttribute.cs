/*
 * Marks a method as an alternative implementation of the method named by Method; LazyMethodModel
 * combines that name with the method's own parameter types to group it.
 */
using System;

namespace Lazy
{
	[AttributeUsage(AttributeTargets.Method)]
	public class AlternativeImplementationAttribute : Attribute
	{
		private string method;
		private Type[] parameters;

		public AlternativeImplementationAttribute(string method)
			: this(method, null)
		{

		}

		public AlternativeImplementationAttribute(string method, Type[] parameters)
		{
			this.method = method;
			this.parameters = parameters;
		}

		public string Method
		{
			get { return this.method; }
		}

		public Type[] Parameters
		{
			get { return this.parameters; }
		}
	}
}
