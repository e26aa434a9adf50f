/*
 * Registry mapping block types and display names to factories. The static constructor scans all
 * application assemblies once, and CreateAssemblyFactories registers each [SequenceBlock] type in
 * accepted assemblies, including assemblies passed in later. CreateBlock builds instances and
 * wraps types that are not Blocks in a SimpleBlock; lookups return null for unregistered keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Sequences {
	public class BlockFactory {
		static Dictionary<Type, BlockFactory> factories;
		
		static Dictionary<string, BlockFactory> names;

		static List<Assembly> loadedAssemblies;

		static BlockFactory()
		{
			factories = new Dictionary<Type, BlockFactory>();
			names = new Dictionary<string, BlockFactory>();
			loadedAssemblies = new List<Assembly>();

			foreach (Assembly assembly in AssemblyManager.GetAllAssemblies())
			{
				CreateAssemblyFactories(assembly);
			}
		}

		public static void CreateAssemblyFactories(Assembly assembly)
		{
			// An assembly already scanned is skipped, so repeated calls do not register types
			// twice.
			if (loadedAssemblies.Contains(assembly))
				return;

			// Only names starting with "Ixtarex." or the Game prefixes are scanned, and the program's
			// own assembly, which holds those parts here. Skipped assemblies are not recorded, so a
			// later call checks them again.
			if (assembly != typeof(BlockFactory).Assembly && !assembly.FullName.StartsWith("Ixtarex.") && !assembly.FullName.StartsWith("Game.dll") && !assembly.FullName.StartsWith("Game,"))
				return;

			loadedAssemblies.Add(assembly);

			string defaultCategory = GetAssemblyDefaultDomain(assembly);

			foreach (Type type in assembly.GetTypes())
			{
				// Inherited attributes count, so a subclass of a marked block type is also
				// registered.
				bool shouldCreate = (type.GetCustomAttributes(typeof(SequenceBlockAttribute), true).Length > 0);
				// Marked types that do not derive from Block are created later as SimpleBlock
				// wrappers.
				bool isSimple = !(typeof(Block).IsAssignableFrom(type));

				if (shouldCreate)
				{
					CreateFactory(type, isSimple, defaultCategory);
				}
			}
		}

		static string GetAssemblyDefaultDomain(Assembly assembly)
		{
			DefaultSequenceDomainAttribute[] defaultDomainAttributes = (DefaultSequenceDomainAttribute[])assembly.GetCustomAttributes(typeof(DefaultSequenceDomainAttribute), false);
			string defaultCategory = "";

			// Without the assembly attribute, the default category is an empty string.
			if (defaultDomainAttributes.Length > 0)
				defaultCategory = defaultDomainAttributes[0].Name;

			return defaultCategory;
		}

		static BlockFactory CreateFactory(Type type, bool simple, string defaultCategory)
		{
			BlockFactory factory = new BlockFactory(type, simple);

			string name = type.Name;
			string category = defaultCategory;

			// Example: AngleBlock registers as "Angle" and ChangeStateBlock as "ChangeState";
			// BT_Echo keeps its full name.
			if (name.EndsWith("Block")) {
				name = name.Substring(0, name.Length - 5);
			}

			SequenceBlockAttribute attribute = type.GetCustomAttributes(typeof(SequenceBlockAttribute), true).FirstOrDefault() as SequenceBlockAttribute;

			// The attribute's category overrides the assembly default; the attribute's Name is not
			// used here.
			if (attribute != null && attribute.Category != null) {
				category = attribute.Category;
			}

			// Dictionary.Add throws on a repeated name, so two marked types with the same trimmed
			// name cannot both be registered.
			names.Add(name, factory);
			factory.Name = name;
			factory.Category = category;

			factories.Add(type, factory);

			return factory;
		}

		private BlockFactory(Type type, bool simple)
		{
			BlockType = type;
			// Provisional; CreateFactory replaces it with the trimmed name.
			Name = type.Name;
			Simple = simple;
		}

		public static T CreateBlock<T>()
		{
			// FromType returns null for an unregistered T, so this call then throws.
			return (T)(object)FromType (typeof(T)).CreateBlock ();
		}

		public Block CreateBlock()
		{
			Block block;

			if (Simple) {
				// SimpleBlock receives the trimmed factory name, not the type.
				block = new SimpleBlock (Name);
			} else {
				block = (Block)Activator.CreateInstance (BlockType);
			}

			return block;
		}

		public static BlockFactory FromType(Type type)
		{
			BlockFactory factory;
			factories.TryGetValue(type, out factory);
			return factory;
		}

		public static BlockFactory FromName(string name)
		{
			BlockFactory factory;
			names.TryGetValue(name, out factory);
			return factory;
		}

		public static BlockFactory FromBlock(Block block)
		{
			// Wrappers are looked up by their ClassType rather than by the runtime type
			// SimpleBlock.
			if (block as SimpleBlock != null)
				return FromType(((SimpleBlock)block).ClassType);
			else 
				return FromType(block.GetType());
		}

		public static IEnumerable<BlockFactory> AllFactories { get { return factories.Values; } }
		public static IEnumerable<BlockFactory> GetCategoryFactories (string category)
		{
			return AllFactories.Where (f => f.Category == category);
		}

		public Type BlockType { get; private set; }
		public string Name { get; private set; }
		public bool Simple { get; private set; }
		public string Category { get; private set; }
	}
}
