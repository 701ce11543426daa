/*
 * Lets the disassembler's ModuleReader load assemblies by name and list those already loaded in
 * the current application domain.
 */
using System;
using System.Reflection;

using Reflector.Disassembler;

namespace Lazy
{
	sealed class AssemblyProvider : IAssemblyProvider
	{	
		public Assembly Load(string assemblyName)
		{
			return Assembly.Load(assemblyName);
		}

		public Assembly[] GetAssemblies()
		{
			return AppDomain.CurrentDomain.GetAssemblies();
		}
	}
}
