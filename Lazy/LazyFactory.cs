/*
 * Creates instances of a runtime-generated subclass of a class, or of a class implementing a given
 * interface. Create resolves the class, then takes its LazyObjectModel from the cache or builds
 * one. It then takes the emitted subclass from the cache or has LazyType emit it from that model,
 * and calls the subclass's parameterless constructor. Both static tables are keyed by the original
 * class. The emitted constructor calls GetObjectModel with its base type, so it fetches the same
 * cached model.
 */
using System;
using System.Collections;
using System.Reflection;



namespace Lazy
{
	public class LazyFactory
	{
		private static Hashtable modelDictionary = new Hashtable();
		private static Hashtable typeDictionary = new Hashtable();

		#region Public Methods

		public static object Create(Type type)
		{
			LazyObjectModel model;
			Type lazyType;
			object obj = null;

			// An interface is swapped for the first class found implementing it; if none exists,
			// type becomes null and Create returns null.
			if (type.IsInterface)
				type = GetClass(type);

			if (type != null)
			{
				model = GetObjectModel(type);
				lazyType = GetLazyType(type, model);

				if (lazyType != null)
					obj = CreateInstance(lazyType);
			}

			return obj;
		}

		#endregion

		#region Internal Implementation

		public static LazyObjectModel GetObjectModel(Type type)
		{
			LazyObjectModel model = (LazyObjectModel) modelDictionary[type];

			if (model == null)
			{
				model = new LazyObjectModel(type);
				modelDictionary[type] = model;
			}

			return model;
		}

		public static Type GetLazyType(Type type, LazyObjectModel model)
		{
			Type lazyType = (Type) typeDictionary[type];

			if (lazyType == null)
			{
				lazyType = LazyType.CreateType(model);
				typeDictionary[type] = lazyType;
			}

			return lazyType;
		}

		private static object CreateInstance(Type type)
		{
			object obj = null;
			ConstructorInfo constructor;
			Type[] parameters = new Type[0];

			// Only a public parameterless instance constructor is accepted, which is what LazyType
			// emits; when none is found the result is null.
			constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.Instance,
				null, CallingConventions.HasThis, parameters, null);

			if (constructor != null)
				obj = constructor.Invoke(new object[0]);

			return obj;
		}

		private static Type GetClass(Type interfaz)
		{
			int i;
			Type type;
			Assembly[] assemblies;

			type = GetClassInAssembly(interfaz, interfaz.Assembly);

			if (type == null)
			{
				assemblies = AppDomain.CurrentDomain.GetAssemblies();
				for (i = 0; i < assemblies.Length && type == null; i++)
					type = GetClassInAssembly(interfaz, assemblies[i]);
			}

			return type;
		}

		private static Type GetClassInAssembly(Type interfaz, Assembly assembly)
		{
			Type[] types = assembly.GetTypes();

			foreach (Type type in types)
				if (type.IsClass && interfaz.IsAssignableFrom(type))
					return type;

			return null;
		}

		#endregion
	}
}
