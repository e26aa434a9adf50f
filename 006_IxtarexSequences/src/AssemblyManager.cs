/*
 * Supplies the assemblies that BlockFactory scans for blocks by delegating to
 * MoreReflection.GetApplicationAssemblies, and holds a static name-test hook and a run-once
 * initialization flag.
 */
using System.Collections.Generic;
using System.Reflection;
using Ixtarex.Util;


namespace Ixtarex.Sequences {
	public class AssemblyManager {

		public delegate bool IsExternalAssemblyDelegate(string assemblyName);
		public static IsExternalAssemblyDelegate IsExternalAssembly = null;		
		static bool isInitialized = false;	
		static List<Assembly> externalAssemblies = new List<Assembly>();

		private static void Initialize() {
			if (isInitialized)
				return;					

			isInitialized = true;
		}
		public static IEnumerable<Assembly> GetAllAssemblies() {
			return Ixtarex.Util.MoreReflection.GetApplicationAssemblies();
		}
	}
}
