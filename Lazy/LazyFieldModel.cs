/*
 * Records which methods of the owning class read a given field and which write it, including
 * through calls within the class. LazyObjectModel fills both lists after computing each method's
 * closure.
 */
using System;
using System.Reflection;
using System.Collections;

namespace Lazy
{
	public class LazyFieldModel
	{
		private LazyObjectModel model;
		private FieldInfo field;
		private SortedList used;
		private SortedList defined;

		public LazyFieldModel(LazyObjectModel model, FieldInfo field)
		{
			this.model = model;
			this.field = field;
			used = new SortedList();
			defined = new SortedList();
		}

		public FieldInfo Field
		{
			get { return field; }
		}

		public override string ToString()
		{
			return this.field.ToString();
		}

		#region definition-use

		/// <summary>
		/// Sorted by method key, so iteration follows name and parameter types rather than
		/// declaration order.
		/// </summary>
		public SortedList Used
		{
			get { return this.used; }
		}

		public SortedList Defined
		{
			get { return this.defined; }
		}

		/// <summary>
		/// Keyed by the method's key, as the model's method list is; SortedList.Add throws on a
		/// duplicate key.
		/// </summary>
		public void DefinedIn(LazyMethodModel method)
		{
			defined.Add(method.MethodKey(), method);
		}

		public void UsedIn(LazyMethodModel method)
		{
			used.Add(method.MethodKey(), method);
		}

		#endregion
	}
}
