/*
 * The fixture disassembles its own methods and prints, for each one, the field loads, field stores
 * or method references found in its IL. SetUp builds a ModuleReader over this class's module,
 * paired with an AssemblyProvider that loads assemblies by name or lists those already loaded.
 * Each test walks the declared instance methods, asks the reader for a MethodBody, and passes it
 * to a private helper. The helper filters instructions by operand type and writes the matches to
 * the console. Nothing is asserted, so a test fails only if an exception escapes.
 */
using System;
using System.Reflection;
using NUnit.Framework;

using Reflector.Disassembler;
using MethodBody = Reflector.Disassembler.MethodBody;

namespace ILReader.Test
{
	[TestFixture()]
	public class ILReaderTest
	{
		/// <summary>
		/// DeclaredOnly keeps inherited members such as ToString out of the list, and with Instance
		/// and both visibilities the tests cover every instance method written in this class,
		/// private helpers included.
		/// </summary>
		const BindingFlags methodFlags = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		Type type;
		ModuleReader reader;
		
		[SetUp()]
		public void SetUp()
		{
			type = this.GetType();
			// SetUp runs before each test, so every test gets a fresh reader over the module that
			// holds this fixture.
			reader = new ModuleReader(type.Module, new AssemblyProvider ());
		}
		
		[Test()]
		public void UsedTest()
		{
			Console.WriteLine();
   			Console.WriteLine("------------------------------------------------------------------------");
   			Console.WriteLine("------------------------------------------------------------------------");
   			Console.WriteLine("USED (opcode ldfld)");
   			Console.WriteLine("------------------------------------------------------------------------");
   			Console.WriteLine("------------------------------------------------------------------------");
   			// The running test's own body is in this list too, so its output includes the Console
   			// calls it makes.
   			foreach(MethodBase method in type.GetMethods(methodFlags))
   			{
   				MethodBody methodBody = reader.GetMethodBody(method);
   				
   				Console.WriteLine();
   				Console.WriteLine(method.ToString());
   				Console.WriteLine("------------------------------------------------------------------------");
   				this.UsedData(methodBody);
   			}
		}
		
		[Test()]
		public void DefinedTest()
		{
			Console.WriteLine();
   			Console.WriteLine("------------------------------------------------------------------------");
   			Console.WriteLine("------------------------------------------------------------------------");
   			Console.WriteLine("DEFINED (opcode stfld)");
   			Console.WriteLine("------------------------------------------------------------------------");
   			Console.WriteLine("------------------------------------------------------------------------");
   			foreach(MethodBase method in type.GetMethods(methodFlags))
   			{
   				MethodBody methodBody = reader.GetMethodBody(method);
   				
   				Console.WriteLine();
   				Console.WriteLine(method.ToString());
   				Console.WriteLine("------------------------------------------------------------------------");
   				this.DefinedData(methodBody);
   			}
		}
		
		[Test()]
		public void CallTest()
		{
			Console.WriteLine();
   			Console.WriteLine("------------------------------------------------------------------------");
   			Console.WriteLine("------------------------------------------------------------------------");
   			Console.WriteLine("CALLS (opcodes: call, callvirt, newobj)");
   			Console.WriteLine("------------------------------------------------------------------------");
   			Console.WriteLine("------------------------------------------------------------------------");
   			foreach(MethodBase method in type.GetMethods(methodFlags))
   			{
   				MethodBody methodBody = reader.GetMethodBody(method);
   				
   				Console.WriteLine();
   				Console.WriteLine(method.ToString());
   				Console.WriteLine("------------------------------------------------------------------------");
   				this.CalledMethods(methodBody);
   			}
		}
		
		/// <summary>
		/// Output lines are the opcode name, a space, the declaring type, "::" and the field's
		/// ToString text.
		/// </summary>
		private void UsedData (MethodBody methodBody)
		{
			foreach (Instruction instruction in methodBody.GetInstructions())
			{
				System.Reflection.Emit.OpCode opcode = instruction.Code;
				object operand = instruction.Operand;
				
     				// make sure it's the opcode and FieldInfo we're reqiure: ldfld, ldflda, ldsfld ldsflda
     				if (operand != null && opcode.OperandType == System.Reflection.Emit.OperandType.InlineField && opcode.Name.StartsWith("ld"))
     				{
     					Console.Write(opcode.Name);
     					Console.Write(" ");
     					// The reader is expected to hand back InlineField operands as FieldInfo
     					// objects; any other object here would stop the test with an
     					// InvalidCastException.
     					FieldInfo fieldInfo = (FieldInfo)operand;
     					Console.Write(fieldInfo.DeclaringType);
     					Console.Write("::");
     					Console.WriteLine(fieldInfo);
     				}
			}
		}
		
		/// <summary>
		/// For SetUp this prints two stfld lines, one for the type field and one for the reader
		/// field, in that order.
		/// </summary>
		private void DefinedData (MethodBody methodBody)
		{
			foreach (Instruction instruction in methodBody.GetInstructions())
			{
				System.Reflection.Emit.OpCode opcode = instruction.Code;
				object operand = instruction.Operand;
				
     				// make sure it's the opcode and FieldInfo we're reqiure: stfld, stsfld
     				if (operand != null && opcode.OperandType == System.Reflection.Emit.OperandType.InlineField && opcode.Name.StartsWith("st"))
     				{
     					Console.Write(opcode.Name);
     					Console.Write(" ");
     					FieldInfo fieldInfo = (FieldInfo)operand;
     					Console.Write(fieldInfo.DeclaringType);
     					Console.Write("::");
     					Console.WriteLine(fieldInfo);
     				}
			}
		}
		
		private void CalledMethods (MethodBody methodBody)
		{
			foreach (Instruction instruction in methodBody.GetInstructions())
			{
				System.Reflection.Emit.OpCode opcode = instruction.Code;
				object operand = instruction.Operand;
				
     				// make sure it's an opcode with a method operand: call, callvirt, newobj
     				if (operand != null && opcode.OperandType == System.Reflection.Emit.OperandType.InlineMethod)
     				{
     					Console.Write(opcode.Name);
     					Console.Write(" ");
     					// MethodBase covers both MethodInfo and ConstructorInfo, so the cast also
     					// works for newobj, whose operand is a constructor.
     					MethodBase methodBase = (MethodBase)operand;
     					Console.Write(methodBase.DeclaringType);
     					Console.Write("::");
     					Console.WriteLine(methodBase);
     				}
			}
		}
		
		/// <summary>
		/// This supplies assemblies to the ModuleReader. Load resolves a name through
		/// Assembly.Load, and GetAssemblies returns what the current AppDomain has already loaded.
		/// </summary>
		private sealed class AssemblyProvider : IAssemblyProvider
		{
			public Assembly Load (string assemblyName)
			{
				return Assembly.Load(assemblyName);
			}

			public Assembly[] GetAssemblies ()
			{
				return AppDomain.CurrentDomain.GetAssemblies();
			}
		}
	}

}
