// Stand-in for the outside IL reader Reflector.Disassembler, which no registry serves: the
// provider that its callers hand to a ModuleReader.
using System;
using System.Reflection;

namespace Reflector.Disassembler
{
	public interface IAssemblyProvider
	{
		Assembly Load(string assemblyName);

		Assembly[] GetAssemblies();
	}
}
