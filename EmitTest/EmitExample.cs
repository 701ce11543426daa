using System;
using System.Reflection;
using System.Reflection.Emit;
namespace EmitTest
{
	public class BaseClass
	{
		public BaseClass(int x, int y, int z, string str)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.str = str;
		}
		public override string ToString()
		{
			return x + " " + y + " " + z + " " + str;
		}
		public virtual void Set(int n)
		{
			SetX(n);
		}
		public void SetX(int n)
		{
			x = n;
		}
		public void SetY(int n)
		{
			y = n;
		}
		int x;
		protected int y;
		protected int z;
		public string str;
	}
	public class SubClass : BaseClass
	{
		public SubClass(int x, int y, int z) : base(x, y, z, "Sub")
		{
		}
		public override void Set(int n)
		{
			SetY(n);
		}
		public void Copy()
		{
			z = y;
		}
		public void TestHierarchy(int n)
		{
			// base.Set calls BaseClass.Set directly, which sets x and bypasses the SubClass
			// override.
			base.Set(n);
		}
		public void TestReflection()
		{
			MethodInfo mi = GetMethod();
			Object[] parameters = { 2 };
			mi.Invoke(this, parameters);
		}
		MethodInfo GetMethod()
		{
			Type[] argTypes = { typeof(int) };
			// GetType gives SubClass, so this returns the override, and invoking it with 2 sets y:
			// "0 2 0 Sub".
			return this.GetType().GetMethod("Set", argTypes);
		}
		public bool TestIf(string methodName1, string methodName2)
		{
			if (methodName1 == methodName2)
				return true;
			else
				return false;
		}
	}
	class EmitExample
	{
		[STAThread]
		static void Main(string[] args)
		{
			BaseClass b = new BaseClass(0, 0, 0, "Base");
			b.Set(1);
			Console.WriteLine(b.ToString());
			b = new SubClass(0, 0, 0);
			// The virtual call reaches SubClass.Set, so y changes, not x: "0 1 0 Sub".
			b.Set(1);
			Console.WriteLine(b.ToString());
			((SubClass)b).TestReflection();
			Console.WriteLine(b.ToString());
			Type type = CreateDynamicType();
			Object[] args1 = { 0, 0, 0, "Reflection" };
			BaseClass b1 = (BaseClass)Activator.CreateInstance(type, args1);
			// Set(1) goes to base Set, so x = 1 and z = 0 + 0: "1 0 0 Reflection".
			b1.Set(1);
			Console.WriteLine(b1.ToString());
			// Set(2) takes the reflection path, so y = 2 and z = 0 + 2: "1 2 2 Reflection".
			b1.Set(2);
			Console.WriteLine(b1.ToString());
			// Set(3) gives y = 3 and z = 2 + 3: "1 3 5 Reflection".
			b1.Set(3);
			Console.WriteLine(b1.ToString());
		}
		static Type CreateDynamicType()
		{
			TypeBuilder myTypeBuilder = CreateTypeBuilder();
			// The field is defined first because both the constructor and Set emit loads and
			// stores to it.
			FieldInfo fieldBuilder = DefineData(myTypeBuilder);
			DefineConstructor(myTypeBuilder, fieldBuilder);
			DefineMethod(myTypeBuilder, fieldBuilder);
			// CreateType must come last; members cannot be added once the type is created.
			return myTypeBuilder.CreateType();
		}
		static TypeBuilder CreateTypeBuilder()
		{
			AppDomain myDomain = AppDomain.CurrentDomain;
			string typeName = "DerivedClass";
			AssemblyName dynamicAssemName = new AssemblyName();
			dynamicAssemName.Name = "DynamicAssembly";
			// Run access keeps the assembly in memory only, with no file saved.
			AssemblyBuilder dynamicAssem =
				myDomain.DefineDynamicAssembly(
				dynamicAssemName,
				AssemblyBuilderAccess.Run
				);
			ModuleBuilder dynamicMod =
				dynamicAssem.DefineDynamicModule("LazyModule");
			return dynamicMod.DefineType(
				typeName,
				TypeAttributes.Public,
				baseType
				);
		}
		static FieldBuilder DefineData(TypeBuilder myTypeBuilder)
		{
			string fieldName = "MyAlternative";
			return myTypeBuilder.DefineField(
				fieldName,
				typeof(string),
				FieldAttributes.Private
				);
		}
		static void DefineConstructor(TypeBuilder myTypeBuilder, FieldInfo myMethodName)
		{
			// Declare type array for specifying the argument type of the constructor.
			Type[] constructorArgs = { typeof(int), typeof(int), typeof(int), typeof(string) };
			// Define a constructor of the dynamic type.
			ConstructorBuilder myDcConstructor =
				myTypeBuilder.DefineConstructor(
				MethodAttributes.Public,
				CallingConventions.Standard,
				constructorArgs
				);
			// Obtain an ILGenerator instance for the constructor.
			ILGenerator myConstructorIL = myDcConstructor.GetILGenerator();
			// Emit the IL for constructor of the dynamic type.
			// Load the argument on stack and call the constructor
			// of the base type.
			myConstructorIL.Emit(OpCodes.Ldarg_0);
			myConstructorIL.Emit(OpCodes.Ldarg_1);
			myConstructorIL.Emit(OpCodes.Ldarg_2);
			myConstructorIL.Emit(OpCodes.Ldarg_3);
			// Ldarg_S is used because the short forms stop at Ldarg_3, and argument 4 is the
			// string.
			myConstructorIL.Emit(OpCodes.Ldarg_S, 4);
			ConstructorInfo myConstructor = baseType.GetConstructor(constructorArgs);
			myConstructorIL.Emit(OpCodes.Call, myConstructor);
			// Load user's alternative method name.
			myConstructorIL.Emit(OpCodes.Ldarg_0);
			myConstructorIL.Emit(OpCodes.Ldstr, methodName);
			myConstructorIL.Emit(OpCodes.Stfld, myMethodName);
			// Constructor returns.
			myConstructorIL.Emit(OpCodes.Ret);
		}
		static void DefineMethod(TypeBuilder myTypeBuilder, FieldInfo myMethodName)
		{
			MethodAttributes methodAttributes = MethodAttributes.Public
				| MethodAttributes.Virtual;
			// The name, Virtual flag, void return and single int argument must match BaseClass.Set
			// so this method overrides it; without Virtual, calls through a BaseClass reference
			// would skip it.
			MethodBuilder myMethod =
				myTypeBuilder.DefineMethod(
				methodName,
				methodAttributes,
				returnType,
				methodArgs
				);
			ILGenerator myMethodIL = myMethod.GetILGenerator();
			ConditionalCall(myMethodIL, myMethodName);
			MethodUpdate(myMethodIL, myMethodName);
			SampleOps(myMethodIL);
			myMethodIL.Emit(OpCodes.Ret);
		}
		static void SampleOps(ILGenerator methodIL)
		{
			BindingFlags bindingFlags = BindingFlags.NonPublic
				| BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
			// y and z are protected, so NonPublic is required; DeclaredOnly is enough because both
			// are declared on BaseClass.
			FieldInfo fieldInfoY = baseType.GetField("y", bindingFlags);
			FieldInfo fieldInfoZ = baseType.GetField("z", bindingFlags);
			// The first this is the target of the final Stfld; the next two loads read y and z, so
			// this is z = y + z.
			methodIL.Emit(OpCodes.Ldarg_0);
			methodIL.Emit(OpCodes.Ldarg_0);
			methodIL.Emit(OpCodes.Ldfld, fieldInfoY);
			methodIL.Emit(OpCodes.Ldarg_0);
			methodIL.Emit(OpCodes.Ldfld, fieldInfoZ);
			methodIL.Emit(OpCodes.Add);
			methodIL.Emit(OpCodes.Stfld, fieldInfoZ);
		}
		static void MethodUpdate(ILGenerator methodIL, FieldInfo myMethodName)
		{
			// Save the alternative method name.
			methodIL.Emit(OpCodes.Ldarg_0);
			// This runs after the conditional call, so the switch only affects later calls.
			methodIL.Emit(OpCodes.Ldstr, alternativeMethodName);
			methodIL.Emit(OpCodes.Stfld, myMethodName);
		}
		static void DefaultCall(ILGenerator methodIL,
			string methodName, Type[] methodArgs)
		{
			// Load the instance and the argument on stack
			// and call the base method.
			methodIL.Emit(OpCodes.Ldarg_0);
			methodIL.Emit(OpCodes.Ldarg_1);
			MethodInfo miBase = baseType.GetMethod(methodName, methodArgs);
			// A non-virtual call binds straight to BaseClass.Set. A callvirt would dispatch back
			// to this override and recurse without end.
			methodIL.Emit(OpCodes.Call, miBase);
		}
		static void DynamicCall(ILGenerator methodIL, FieldInfo myMethodName)
		{
			// Create local variable array for passing parameters
			// to the alternative method.
			LocalBuilder localArgs = methodIL.DeclareLocal(typeof(Object[]));
			// Create local variable for MethodInfo.
			LocalBuilder localMethodInfo = methodIL.DeclareLocal(typeof(MethodInfo));
			// Emit the IL for initializing the Object[]
			methodIL.Emit(OpCodes.Ldc_I4, methodArgs.Length);
			methodIL.Emit(OpCodes.Newarr, typeof(Object));
			methodIL.Emit(OpCodes.Stloc, localArgs);
			methodIL.Emit(OpCodes.Ldloc, localArgs);
			// Normally, we would have to emit the IL to create the
			// method parameters in the object array for each parameter
			// type of the alternative method.  In that case, we would iterate
			// the array that contains the types of the method parameters
			// and we would emit code to handle each type of parameter.
			// However, in this sample, we don't need that code
			// because the alternative method only takes one int.
			methodIL.Emit(OpCodes.Ldc_I4, 0);
			// The int argument is boxed because Invoke takes an object array.
			methodIL.Emit(OpCodes.Ldarg_1);
			methodIL.Emit(OpCodes.Box, typeof(Int32));
			methodIL.Emit(OpCodes.Stelem_Ref);
			// Load the instance on the stack.
			methodIL.Emit(OpCodes.Ldarg_0);
			// Get the GetType method of the instance and call it.
			MethodInfo getTypeMethod = typeof(Object).GetMethod("GetType");
			// GetType returns the runtime type, so GetMethod("SetY") resolves on the dynamic class
			// and finds the inherited BaseClass.SetY.
			methodIL.Emit(OpCodes.Call, getTypeMethod);
			// Load the alternative method name, call the GetMethod method
			// of type, and then store that result in a local variable.
			methodIL.Emit(OpCodes.Ldarg_0);
			methodIL.Emit(OpCodes.Ldfld, myMethodName);
			Type[] getMethodArgs = { typeof(String) };
			MethodInfo getMethod = typeof(Type).GetMethod(
				"GetMethod", getMethodArgs);
			methodIL.Emit(OpCodes.Callvirt, getMethod);
			methodIL.Emit(OpCodes.Stloc, localMethodInfo);
			// Set up the call to MethodInfo.Invoke, making the call and popping
			// the return value off if there is one (if it's void, then don't).
			methodIL.Emit(OpCodes.Ldloc, localMethodInfo);
			methodIL.Emit(OpCodes.Ldarg_0);
			methodIL.Emit(OpCodes.Ldloc, localArgs);
			Type[] invokeArgs = { typeof(Object), typeof(Object[]) };
			MethodInfo invokeMethod = typeof(MethodInfo).GetMethod(
				"Invoke", invokeArgs);
			methodIL.Emit(OpCodes.Callvirt, invokeMethod);
			// A null returnType marks the method as void. MethodInfo.Invoke still pushes an
			// object, null here, so it is popped to leave the stack empty.
			if (returnType == null)
				methodIL.Emit(OpCodes.Pop);
		}
		static void ConditionalCall(ILGenerator methodIL, FieldInfo myMethodName)
		{
			Label defaultLabel = methodIL.DefineLabel();
			Label exitLabel = methodIL.DefineLabel();
			methodIL.Emit(OpCodes.Ldarg_0);
			methodIL.Emit(OpCodes.Ldfld, myMethodName);
			methodIL.Emit(OpCodes.Ldstr, methodName);
			Type[] equalsArgs = { typeof(String), typeof(String) };
			MethodInfo stringOpEquality = typeof(String).GetMethod(
				"op_Equality", equalsArgs);
			methodIL.Emit(OpCodes.Call, stringOpEquality);
			// If the stored name differs from "Set", the branch jumps to the reflection path.
			// Otherwise the base method is called and the branch to exitLabel skips that path.
			methodIL.Emit(OpCodes.Brfalse_S, defaultLabel);
			DefaultCall(methodIL, methodName, methodArgs);
			methodIL.Emit(OpCodes.Br, exitLabel);
			methodIL.MarkLabel(defaultLabel);
			DynamicCall(methodIL, myMethodName);
			methodIL.MarkLabel(exitLabel);
		}
		static Type baseType = typeof(BaseClass);
		static string methodName = "Set";
		static string alternativeMethodName = "SetY";
		static Type[] methodArgs = { typeof(int) };
		static Type returnType = null;
	}
}
