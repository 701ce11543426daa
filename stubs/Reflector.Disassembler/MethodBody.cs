// Stand-in for the outside IL reader Reflector.Disassembler, which no registry serves: the
// instructions of one method's IL, in order; a method with no body has none.
using System;
using System.Collections;
using System.Reflection;

namespace Reflector.Disassembler
{
	public class MethodBody
	{
		private Instruction[] instructions;

		internal MethodBody(Module module, MethodBase method)
		{
			System.Reflection.MethodBody body = method.GetMethodBody();
			byte[] il = (body == null) ? new byte[0] : body.GetILAsByteArray();
			ArrayList list = new ArrayList();

			int offset = 0;

			while (offset < il.Length)
			{
				Instruction instruction = new Instruction(module, il, offset);
				list.Add(instruction);
				offset = instruction.Next;
			}

			instructions = (Instruction[])list.ToArray(typeof(Instruction));
		}

		public Instruction[] GetInstructions()
		{
			return instructions;
		}
	}
}
