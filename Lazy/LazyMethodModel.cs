/*
 * Analyses one method or constructor by disassembling its IL, recording without duplicates the
 * fields it loads and stores and the methods it calls. Once the object model has registered every
 * method of the class, ComputeDefUseClosure folds in the fields touched by same-class methods
 * reachable through calls. The resulting use list drives CheckObject and UseCount, which choose
 * among alternatives, while the attribute helpers and method keys let the object model group them.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections;

using Reflector.Disassembler;

namespace Lazy
{
	/// <summary>
	/// LazyMethodModel creates a Model for a single method determining read/write access to fields and calls
	/// to other methods. The "use" time (read/write access) are determined using reflection.
	/// </summary>
	public class LazyMethodModel
	{
		private LazyObjectModel model;
		private MethodBase method;
		private ArrayList uses;
		private ArrayList defines;
		private ArrayList calls;

		public LazyMethodModel(LazyObjectModel model, MethodBase method, ModuleReader reader)
		{		
			this.model = model;
			this.method = method;
			uses = new ArrayList();
			defines = new ArrayList();
			calls = new ArrayList();
			
			ParseMethod(reader, method);
		}

		public MethodBase Method
		{
			get { return this.method; }
		}

		#region definition-use

		/// <summary>
		/// Only instructions carrying a field or method token matter: a field opcode whose name
		/// starts with ld (ldfld, ldsfld, ldflda) counts as a use, one starting with st as a
		/// definition, and every method-token opcode (call, callvirt, newobj, ldftn) as a call.
		/// </summary>
		private void ParseMethod(ModuleReader reader, MethodBase method)
		{
			Reflector.Disassembler.MethodBody body = reader.GetMethodBody(method);
			
			foreach (Instruction instruction in body.GetInstructions())
			{
				OpCode opcode = instruction.Code;
				object operand = instruction.Operand;
	
				if (operand != null)
				{
					if (opcode.OperandType == OperandType.InlineField)
					{
						if (opcode.Name.StartsWith("ld"))
							this.Uses((FieldInfo)operand);
						else if (opcode.Name.StartsWith("st"))
							this.Defines((FieldInfo)operand);
					}
					else if (opcode.OperandType == OperandType.InlineMethod)
						this.Calls((MethodBase)operand);
				}
			}
		}

		/// <summary>
		/// Uses, Defines and Calls keep their lists duplicate-free via a linear Contains,
		/// preserving first-seen order.
		/// </summary>
		private void Uses(FieldInfo field)
		{
			if (!uses.Contains(field))
				this.uses.Add(field);
		}

		private void Defines(FieldInfo field)
		{
			if (!defines.Contains(field))
				this.defines.Add(field);
		}

		private void Calls(MethodBase method)
		{
			if (!calls.Contains(method))
				this.calls.Add(method);
		}

		/// <summary>
		/// Breadth-first walk from the direct callees, with visited guarding against cycles and
		/// recursion. Only callees declared by the model's class and found by key in its method
		/// table contribute; calls into other classes end that branch. For example, if A calls B
		/// and B calls C, A gains the fields of both B and C. The direct calls list itself is not
		/// extended.
		/// </summary>
		internal void ComputeDefUseClosure()
		{
			Queue queue = new Queue(calls);
			ArrayList visited = new ArrayList();

			while (queue.Count > 0)
			{
				MethodBase method = (MethodBase) queue.Dequeue();

				if (!visited.Contains(method))
				{
					if (method.DeclaringType == model.Type)
					{
						LazyMethodModel methodModel = this.model.GetMethod(MethodKey(method));

						if (methodModel != null)
						{
							foreach (FieldInfo field in methodModel.uses)
								Uses(field);

							foreach (FieldInfo field in methodModel.defines)
								Defines(field);

							foreach (MethodBase call in methodModel.calls)
								queue.Enqueue(call);
						}
					}
				
					// Marked even when skipped, so each callee is examined at most once.
					visited.Add(method);
				}
			}
		}

		#endregion

		#region ToString

		/// <summary>
		/// Counts distinct fields read, including those reached through calls once the closure has
		/// run.
		/// </summary>
		public int UseCount()
		{
			return this.uses.Count;
		}

		public override string ToString()
		{
			string str;

			str = this.method.ToString();

			if (IsAlternativeImplementation())
				str = str + " [" + AlternativeName() + "]";

			if (uses.Count > 0)
				str = str + "\n\tUSES" + this.ListFields(this.uses, "\n\t\t");

			if (defines.Count > 0)
				str = str + "\n\tDEFINES" + this.ListFields(this.defines, "\n\t\t");

			if (calls.Count > 0)
				str = str + "\n\tCALLS" + this.ListCalls(this.calls, "\n\t\t");
		
			return str;
		}

		private string ListFields(ArrayList array, string separator)
		{
			string list = "";

			foreach (FieldInfo field in array)
				list = list + separator + field.DeclaringType + "::" + field.ToString();

			return list;
		}

		private string ListCalls(ArrayList array, string separator)
		{
			string list = "";

			foreach (MethodBase method in array)
				list = list + separator + method.DeclaringType + "::" + method.ToString();

			return list;
		}

		#endregion

		#region Attribute

		public AlternativeImplementationAttribute Attribute()
		{
			AlternativeImplementationAttribute attribute = null;

			object[] attrs = method.GetCustomAttributes(
				typeof(AlternativeImplementationAttribute), false);

			if (attrs.Length > 0)
				attribute = (AlternativeImplementationAttribute)attrs[0]; 

			return attribute;
		}

		public bool IsAlternativeImplementation()
		{
			return Attribute() != null;
		}

		/// <summary>
		/// Requires the attribute to be present; otherwise Attribute() is null and the member
		/// access throws.
		/// </summary>
		public string AlternativeName()
		{
			return Attribute().Method;
		}

		/// <summary>
		/// Key of the method this one stands in for: the target name joined with this method's own
		/// parameter types, so Foo2(int) marked for Foo yields Foo:System.Int32.
		/// </summary>
		public string AlternativeKey()
		{
			return MethodKey(AlternativeName(), method);
		}

		#endregion

		#region Checks

		public bool IsUsed(FieldInfo field)
		{
			return this.uses.Contains(field);
		}

		public bool IsDefined(FieldInfo field)
		{
			return this.defines.Contains(field);
		}

		public bool IsCalled(MethodBase method)
		{
			return this.calls.Contains(method);
		}

		/// <summary>
		/// True when obj is an instance of the model's class and every field read holds a
		/// non-default value. References must be non-null, long, int, double and float fields
		/// non-zero, and bool fields true. The loop stops at the first failure; for example, an int
		/// field holding 0 makes the result false.
		/// </summary>
		public bool CheckObject(object obj)
		{
			FieldInfo field;
			bool check;

			check = model.Type.IsAssignableFrom(obj.GetType());

			for (int i = 0; check && i < this.uses.Count; i++)
			{	
				field = (FieldInfo) uses[i];

				if (!field.FieldType.IsPrimitive)
					check = field.GetValue(obj) != null;
				else if (typeof(long).IsAssignableFrom(field.FieldType))
					check = (long)field.GetValue(obj) != 0;
				else if (typeof(int).IsAssignableFrom(field.FieldType))
					check = (int)field.GetValue(obj) != 0;
				else if (typeof(double).IsAssignableFrom(field.FieldType))
					check = (double)field.GetValue(obj) != 0;
				else if (typeof(float).IsAssignableFrom(field.FieldType))
					check = (float)field.GetValue(obj) != 0;
				else if (typeof(bool).IsAssignableFrom(field.FieldType))
					check = (bool)field.GetValue(obj);
			}

			return check;
		}

		#endregion

		#region Methodkey

		public string MethodKey()
		{
			return MethodKey(this.method.Name, this.method);
		}

		public static string MethodKey(MethodBase method)
		{
			return MethodKey(method.Name, method);
		}

		// Almost (complete) type signature is used for a key, but ignoring the calling convention
		// and accessibility, so a method is only unique on the number and type of parameters
		// and not different because of different calling conventions or accessibility.
		private static string MethodKey(string name, MethodBase method)
		{
			ParameterInfo[] parameters = method.GetParameters();
			string key = name;

			// For example, Add(int, string) gives Add:System.Int32:System.String, a method without
			// parameters keys as its bare name, and constructors key as .ctor.
			for (int i = 0; i < parameters.Length; i++)
				key = key + ":" + parameters[i].ParameterType.ToString();

			return key;
		}

		#endregion
	}
}
