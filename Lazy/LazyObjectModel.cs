/*
 * Models one class for lazy dispatch: its declared instance fields, its declared instance methods
 * and constructors keyed by method key, and groups of alternative implementations. The constructor
 * parses everything up front. It disassembles each method, closes its def-use sets over calls,
 * links fields to the methods that read or write them, and files each method carrying
 * AlternativeImplementationAttribute under the method it names. The generated subclass then calls
 * LazyMethodIndex and InvokeMethodImplementation, both looked up by name, addressing groups and
 * implementations by index.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections;

using Reflector.Disassembler;

namespace Lazy
{
	public class LazyObjectModel
	{
		/// <summary>
		/// Fields and methods of interest for the LazyModel: Instance fields and methods, both
		/// void and ones with return type.
		/// </summary>
		private const BindingFlags fieldFlags = 
			BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		private const BindingFlags methodFlags = 
			BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		private Type type;
		private ArrayList fields;
		private SortedList methods;
		/// <summary>
		/// Keyed by the named method's key; each value is an ArrayList whose entry 0 is that
		/// method's model and whose later entries are alternatives in key order. Group indexes
		/// follow the sorted keys and are baked into emitted overrides as constants.
		/// </summary>
		private SortedList alternatives;

		public LazyObjectModel(Type type)
		{
			this.type = type;
			fields = new ArrayList();
			methods = new SortedList();
			alternatives = new SortedList();

			ParseClass(type);
		}

		public Type Type
		{
			get { return this.type; }
		}

		#region fields and methods

		public int FieldCount
		{
			get { return this.fields.Count; }
		}

		public LazyFieldModel GetField(int i)
		{
			return (LazyFieldModel)this.fields[i];
		}

		public int MethodCount
		{
			get { return this.methods.Count; }
		}

		public LazyMethodModel GetMethod(int i)
		{
			return (LazyMethodModel)this.methods.GetByIndex(i);
		}

		public LazyMethodModel GetMethod(string key)
		{
			return (LazyMethodModel)this.methods[key];
		}

		public int LazyMethodCount
		{
			get { return this.alternatives.Count; }
		}

		private ArrayList GetLazyMethod(int i)
		{
			return (ArrayList)this.alternatives.GetByIndex(i);
		}

		public int GetLazyMethodImplementationCount(int i)
		{
			return GetLazyMethod(i).Count;
		}

		public LazyMethodModel GetLazyMethodImplementation(int i, int j)
		{
			return (LazyMethodModel)GetLazyMethod(i)[j];
		}

		#endregion

		#region ToString

		public override string ToString()
		{
			int i;
			int j;
			string str = "";

			if (IsLazy())
				str = "[Lazy] ";
			
			str = str + type + " (" + FieldCount + " fields, " + MethodCount + " methods)";

			str = str + "\n\nFields:";
			
			for (i = 0; i < FieldCount; i++)
				str = str + "\n - " + GetField(i).ToString(); 

			str = str + "\n\nMethods:";

			for (i = 0; i < MethodCount; i++)
				str = str + "\n - " + GetMethod(i).ToString();

			str = str + "\n\nLazy methods: " + LazyMethodCount;

			for (i = 0; i < LazyMethodCount; i++)
			{
				str = str + "\n - Lazy method " + (i+1);
				
				for (j = 0; j < GetLazyMethodImplementationCount(i); j++)
					str = str + "\n   " + GetLazyMethodImplementation(i, j);
			}

			return str;
		}

		#endregion

		/// <summary>
		/// A single ModuleReader over the class's module serves every body. The method table must
		/// be complete before any closure runs, because ComputeDefUseClosure looks callees up in
		/// it, so closure and field linking happen in a second pass.
		/// </summary>
		private void ParseClass(Type type)
		{
			ModuleReader reader = 
				new ModuleReader(type.Module, new AssemblyProvider());

			FieldInfo[] fields = type.GetFields(fieldFlags);

			foreach (FieldInfo field in fields)
				this.fields.Add(new LazyFieldModel(this, field));

			MethodInfo[] methods = type.GetMethods(methodFlags);

			foreach (MethodInfo method in methods)
				this.methods.Add(LazyMethodModel.MethodKey(method), 
					new LazyMethodModel(this, method, reader));	
				
			ConstructorInfo[] constructors = type.GetConstructors(methodFlags);

			foreach (ConstructorInfo constructor in constructors)
				this.methods.Add(LazyMethodModel.MethodKey(constructor), 
					new LazyMethodModel(this, constructor, reader));	

			foreach (LazyMethodModel method in this.methods.Values)
			{
				method.ComputeDefUseClosure();

				// Links a field when the closure reads or writes it, so a method that writes x
				// only through a private helper is still recorded as defining x.
				foreach (LazyFieldModel field in this.fields)
				{
					if (method.IsUsed(field.Field))
						field.UsedIn(method);

					if (method.IsDefined(field.Field))
						field.DefinedIn(method);
				}

				if (method.IsAlternativeImplementation())
					BuildAlternatives(method);
			}
		}

		/// <summary>
		/// On first sight of a key the list is seeded with methods[key], making the original
		/// implementation 0; each alternative is then appended.
		/// </summary>
		private void BuildAlternatives(LazyMethodModel method)
		{
			string key = method.AlternativeKey(); 
			ArrayList list = (ArrayList)alternatives[key];
			if (list == null)
			{
				list = new ArrayList();
				list.Add(methods[key]);
			}

			list.Add(method);
			alternatives[key] = list;
		}

		public bool IsLazy()
		{
			return type.GetCustomAttributes(typeof(LazyAttribute), false).Length > 0;
		}

		#region Dynamic methods

		/// <summary>
		/// Picks the fitting implementation that reads the most fields; ties keep the earlier one,
		/// and 0 is the default when none fits. A missing method at index 0 is passed over.
		/// </summary>
		public int LazyMethodIndex(object obj, int lazy)
		{
			int implIdx = 0;
			int useCount = 0;
			LazyMethodModel implModel;

			for (int i = 0; i < this.GetLazyMethodImplementationCount(lazy); i++)
			{
				implModel = this.GetLazyMethodImplementation(lazy, i);

				// The comparison is strict, so with fitting implementations reading 1, 3 and 3
				// fields index 1 wins. A fitting implementation that reads no fields cannot
				// displace the default.
				if (implModel != null && implModel.CheckObject(obj) &&
					implModel.UseCount() > useCount)
				{
					useCount = implModel.UseCount();
					implIdx = i;
				}
			}

			return implIdx;
		}

		public LazyMethodModel LazyMethod(object obj, int lazy)
		{
			return this.GetLazyMethodImplementation(lazy, LazyMethodIndex(obj, lazy));
		}

		public object InvokeMethod(object obj, int lazy, object[] parameters)
		{
			return this.LazyMethod(obj, lazy).Method.Invoke(obj, parameters);
		}

		/// <summary>
		/// Runs implementation alternative of group lazy on obj with boxed arguments and returns
		/// the boxed result; DynamicCall emits a call to it with exactly this parameter order.
		/// </summary>
		public object InvokeMethodImplementation(object obj, int lazy, int alternative, object[] parameters)
		{
			return this.GetLazyMethodImplementation(lazy, alternative).Method.Invoke(obj, parameters);
		}

		#endregion
	}
}
