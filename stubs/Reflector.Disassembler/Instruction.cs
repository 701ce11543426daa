// Stand-in for the outside IL reader Reflector.Disassembler, which no registry serves: one IL
// instruction, its opcode from System.Reflection.Emit.OpCodes and its operand resolved.
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace Reflector.Disassembler
{
	public class Instruction
	{
		private static OpCode[] oneByteCodes = new OpCode[256];
		private static OpCode[] twoByteCodes = new OpCode[256];

		private OpCode code;
		private byte[] operandData;
		private object operand;
		private int next;

		static Instruction()
		{
			foreach (FieldInfo field in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				OpCode code = (OpCode)field.GetValue(null);

				if (code.Size == 1)
					oneByteCodes[code.Value] = code;
				else
					twoByteCodes[code.Value & 0xff] = code;
			}
		}

		internal Instruction(Module module, byte[] il, int offset)
		{
			code = (il[offset] == 0xfe) ? twoByteCodes[il[offset + 1]] : oneByteCodes[il[offset]];
			offset += code.Size;
			operandData = new byte[OperandSize(il, offset)];
			Array.Copy(il, offset, operandData, 0, operandData.Length);
			next = offset + operandData.Length;
			operand = ResolveOperand(module);
		}

		public OpCode Code
		{
			get { return code; }
		}

		/// <summary>
		/// Tokens give the member, type or string they name; a branch gives its target offset.
		/// </summary>
		public object Operand
		{
			get { return operand; }
		}

		internal int Next
		{
			get { return next; }
		}

		private int OperandSize(byte[] il, int offset)
		{
			switch (code.OperandType)
			{
				case OperandType.InlineNone:
					return 0;
				case OperandType.ShortInlineBrTarget:
				case OperandType.ShortInlineI:
				case OperandType.ShortInlineVar:
					return 1;
				case OperandType.InlineVar:
					return 2;
				case OperandType.InlineI8:
				case OperandType.InlineR:
					return 8;
				case OperandType.InlineSwitch:
					return 4 + 4 * BitConverter.ToInt32(il, offset);
				default:
					return 4;
			}
		}

		private object ResolveOperand(Module module)
		{
			switch (code.OperandType)
			{
				case OperandType.InlineNone:
					return null;
				case OperandType.InlineField:
					return module.ResolveField(Int32Operand(0));
				case OperandType.InlineMethod:
					return module.ResolveMethod(Int32Operand(0));
				case OperandType.InlineType:
					return module.ResolveType(Int32Operand(0));
				case OperandType.InlineTok:
					return module.ResolveMember(Int32Operand(0));
				case OperandType.InlineString:
					return module.ResolveString(Int32Operand(0));
				case OperandType.ShortInlineBrTarget:
					return next + (sbyte)operandData[0];
				case OperandType.InlineBrTarget:
					return next + Int32Operand(0);
				case OperandType.InlineSwitch:
					int[] targets = new int[Int32Operand(0)];
					for (int i = 0; i < targets.Length; i++)
						targets[i] = next + Int32Operand(4 + 4 * i);
					return targets;
				case OperandType.ShortInlineI:
					return (sbyte)operandData[0];
				case OperandType.ShortInlineVar:
					return operandData[0];
				case OperandType.InlineVar:
					return BitConverter.ToUInt16(operandData, 0);
				case OperandType.InlineI8:
					return BitConverter.ToInt64(operandData, 0);
				case OperandType.InlineR:
					return BitConverter.ToDouble(operandData, 0);
				case OperandType.ShortInlineR:
					return BitConverter.ToSingle(operandData, 0);
				default:
					return Int32Operand(0);
			}
		}

		private int Int32Operand(int index)
		{
			return BitConverter.ToInt32(operandData, index);
		}
	}
}
