/*
 * Emits, into a generated subclass, one override per lazy method group that picks an
 * implementation on every call. The override asks the model held in the instance's model field for
 * an implementation index. Index 0 calls the base class's method directly with the original
 * arguments. Any other index boxes the arguments into an object array, invokes the chosen
 * implementation by reflection through the model and unboxes the result.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Lazy
{
	public class LazyMethod
	{
		#region Public Methods

		public static void Define(TypeBuilder typeBuilder, LazyObjectModel model, int methodIndex, FieldInfo modelField)
		{
			MethodAttributes attributes;
			LazyMethodModel methodModel;
			MethodInfo method;
			string methodName;
			Type returnType;
			Type[] parameterTypes;
			MethodBuilder methodBuilder;
			ILGenerator methodIL;
			Label localImpl, end;
			LocalBuilder implIndex, parameters;
			MethodInfo lazyMethodIndex = typeof(LazyObjectModel).GetMethod("LazyMethodIndex");

			// Implementation 0 is the method the group is named after, so its name, return type
			// and parameter types fix the override's signature.
			methodModel = model.GetLazyMethodImplementation(methodIndex, 0);
			method = (MethodInfo)methodModel.Method;
			methodName = method.Name;
			returnType = method.ReturnType;
			parameterTypes = GetParameterTypes(method);

			// Virtual is forced and NewSlot cleared so that, for a virtual base method, the
			// emitted method takes over its slot rather than opening a new one; accessibility and
			// other bits come from the base method.
			attributes = method.Attributes | MethodAttributes.Virtual | MethodAttributes.HideBySig;
			attributes = attributes & (~MethodAttributes.NewSlot);
			methodBuilder = typeBuilder.DefineMethod(methodName, attributes, returnType, parameterTypes);
			methodIL = methodBuilder.GetILGenerator();
			localImpl = methodIL.DefineLabel();
			end = methodIL.DefineLabel();
			// Declaration order fixes the slots: parameters is local 0 and implIndex local 1,
			// which the Stloc_0/Ldloc_0 and Stloc_1/Ldloc_1 opcodes address directly.
			parameters = methodIL.DeclareLocal(typeof(object[]));
			implIndex = methodIL.DeclareLocal(typeof(int));

			// int impIndex = model.LazyMethodIndex(obj, methodIndex)
			methodIL.Emit(OpCodes.Ldarg_0);
			methodIL.Emit(OpCodes.Ldfld, modelField);
			methodIL.Emit(OpCodes.Ldarg_0);
			methodIL.Emit(OpCodes.Ldc_I4, methodIndex);
			methodIL.Emit(OpCodes.Callvirt, lazyMethodIndex);
			methodIL.Emit(OpCodes.Stloc_1);

			methodIL.Emit(OpCodes.Ldloc_1);
			// Brfalse branches on index 0, so the original runs without reflection; for example,
			// index 2 falls through to DynamicCall, which invokes alternative 2.
			methodIL.Emit(OpCodes.Brfalse, localImpl);
			DynamicCall(methodIL, parameterTypes, returnType, methodIndex, modelField);
			methodIL.Emit(OpCodes.Br, end);

			methodIL.MarkLabel(localImpl);
			StaticCall(methodIL, methodName, parameterTypes, model.Type);

			methodIL.MarkLabel(end);
			methodIL.Emit(OpCodes.Ret);
		}

		/// <summary>
		/// Uses call rather than callvirt so the base class's own method runs; a virtual call on
		/// this would dispatch back into the override.
		/// </summary>
		private static void StaticCall(ILGenerator methodIL, string methodName, Type[] parameters, Type baseType)
		{
			methodIL.Emit(OpCodes.Ldarg_0);
			for (int i = 0; i < parameters.Length; i++)
				methodIL.Emit(OpCodes.Ldarg, (short)(i + 1));

			MethodInfo baseMethod = baseType.GetMethod(methodName, parameters);
			methodIL.Emit(OpCodes.Call, baseMethod);	
		}

		private static void DynamicCall(ILGenerator methodIL, Type[] parameters, Type returnType, int methodIndex, FieldInfo modelField)
		{
			// Object[] param = new Object[parameterCount];
			methodIL.Emit(OpCodes.Ldc_I4, parameters.Length);
			methodIL.Emit(OpCodes.Newarr, typeof(object));
			methodIL.Emit(OpCodes.Stloc_0);

			// for (i = 0; i < param.Length; i++)
			//		param[i] = box(parameter[i]);
			for (int i = 0; i < parameters.Length; i++)
			{
				methodIL.Emit(OpCodes.Ldloc_0);
				methodIL.Emit(OpCodes.Ldc_I4, i);
				methodIL.Emit(OpCodes.Ldarg, (short)(i + 1));
				Box(methodIL, parameters[i]);
				methodIL.Emit(OpCodes.Stelem_Ref);
			}
			
			// model.InvokeMethodImplementation(obj, methodIndex, impIndex, parameters)
			methodIL.Emit(OpCodes.Ldarg_0);
			methodIL.Emit(OpCodes.Ldfld, modelField);
			methodIL.Emit(OpCodes.Ldarg_0);
			methodIL.Emit(OpCodes.Ldc_I4, methodIndex);
			methodIL.Emit(OpCodes.Ldloc_1);
			methodIL.Emit(OpCodes.Ldloc_0);
			MethodInfo inv = typeof(LazyObjectModel).GetMethod("InvokeMethodImplementation");
			methodIL.Emit(OpCodes.Callvirt, inv);

			// InvokeMethodImplementation returns object, so a void result is popped, a value type
			// is unboxed and loaded by value, and a reference is returned as it comes.
			Unbox(methodIL, returnType);
		}

		private static void Box(ILGenerator methodIL, Type type)
		{
			if (type != null && type.IsValueType)
				methodIL.Emit(OpCodes.Box, type);
		}

		private static void Unbox(ILGenerator methodIL, Type type)
		{
			if (type == typeof(void))
				methodIL.Emit(OpCodes.Pop);
			else if (type != null && type.IsValueType)
			{
				// Unbox.Any actually
				methodIL.Emit(OpCodes.Unbox, type);
				methodIL.Emit(OpCodes.Ldobj, type);
			}
		}

		private static Type[] GetParameterTypes(MethodBase method)
		{
			ParameterInfo[] parameters = method.GetParameters();
			Type[] parameterTypes = new Type[parameters.Length];

			for (int i = 0; i < parameters.Length; i++)
				parameterTypes[i] = parameters[i].ParameterType;

			return parameterTypes;
		}

		#endregion
	}
}
