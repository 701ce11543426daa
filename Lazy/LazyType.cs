using System;
using System.Reflection;
using System.Reflection.Emit;


namespace Lazy
{
	/// <summary>
	/// LazyType create a new type definition by emiting IL-instructions using System.Reflection.Emit. 
	/// </summary>
	public class LazyType
	{
		public const string MODEL_FIELD = "__lazyModel";
	
		/// <summary>
		/// Each lazy method group whose method the type declares gets one override; all other
		/// members are inherited unchanged.
		/// </summary>
		public static Type CreateType(LazyObjectModel model)
		{
			Type type;
			TypeBuilder typeBuilder;
			FieldInfo modelField;

			typeBuilder = CreateTypeBuilder(model.Type);
			modelField = typeBuilder.DefineField(MODEL_FIELD, typeof(LazyObjectModel), FieldAttributes.Public);
			DefineConstructor(model.Type, typeBuilder, modelField);
			
			for (int i = 0; i < model.LazyMethodCount; i++)
				if (model.GetLazyMethodImplementation(i, 0) != null)
					LazyMethod.Define(typeBuilder, model, i, modelField);
			
			type = typeBuilder.CreateType();

			return type;
		}

		private static TypeBuilder CreateTypeBuilder(Type baseType)
		{
			AppDomain appDomain = AppDomain.CurrentDomain;
			// Example: base type Order gives type OrderLazy in assembly OrderLazyAssembly.
			string typeName = baseType.Name + "Lazy";

			// create a new module-builder... in a new assembly-builder...
			AssemblyName assemblyName = new AssemblyName();
			assemblyName.Name = typeName + "Assembly";
			AssemblyBuilder assemblyBuilder = 
				appDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.RunAndSave);
			ModuleBuilder moduleBuilder = assemblyBuilder.DefineDynamicModule("LazyModule");

			// create a new type-builder for a new type
			return moduleBuilder.DefineType(typeName, TypeAttributes.Public, baseType);	
		}

		private static void DefineConstructor(Type baseType, TypeBuilder myTypeBuilder, FieldInfo modelField)
		{
			Type[] parameters = new Type[0];
			ConstructorBuilder constructor;
			ILGenerator constructorIL;
			ConstructorInfo baseConstructor;
			MethodInfo getType, getBaseType, getModel;

			// choose base-constructor with no parameters for now
			// create constructor-builder with no parameters & public accessibility
			// the number of parameters and their types are given as types in the array 
			// (the constructor do only have one calling convention: instance)
			//
			// CallingConventions - Standard, VarArgs, Any, HasThis, ExplicitThis
			constructor = myTypeBuilder.DefineConstructor(MethodAttributes.Public, 
				CallingConventions.Standard, parameters);

			// create IL-builder
			constructorIL = constructor.GetILGenerator();

			// base();
			constructorIL.Emit(OpCodes.Ldarg_0);
			// The base type must have a public parameterless constructor, otherwise this call is
			// null and emitting it fails.
			baseConstructor = baseType.GetConstructor(parameters);
			constructorIL.Emit(OpCodes.Call, baseConstructor);

			getType = typeof(object).GetMethod("GetType");
			getBaseType = typeof(Type).GetMethod("get_BaseType");
			getModel = typeof(LazyFactory).GetMethod("GetObjectModel");

			// __lazyModel = LazyFactory.GetObjectModel(this.GetType().BaseType);
			constructorIL.Emit(OpCodes.Ldarg_0);
			constructorIL.Emit(OpCodes.Ldarg_0);
			constructorIL.Emit(OpCodes.Call, getType);
			constructorIL.Emit(OpCodes.Callvirt, getBaseType);
			constructorIL.Emit(OpCodes.Call, getModel);
			constructorIL.Emit(OpCodes.Stfld, modelField);

			//constructors have no return-type
			constructorIL.Emit(OpCodes.Ret);
		}
	}
}
