// Stand-in for the outside IL reader Reflector.Disassembler, which no registry serves: reads the
// bodies of a module's methods; tokens are resolved through the module itself.
using System;
using System.Reflection;

namespace Reflector.Disassembler
{
	public class ModuleReader
	{
		private Module module;

		public ModuleReader(Module module, IAssemblyProvider assemblyProvider)
		{
			this.module = module;
		}

		public MethodBody GetMethodBody(MethodBase method)
		{
			return new MethodBody(module, method);
		}
	}
}
