/*
 * Offers one template per registered factory, built from the factory name. The query is deferred,
 * so each enumeration builds fresh templates from the factories present then.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences {
	public class BlockInventory
	{
		IEnumerable<BlockTemplate> templates;

		public BlockInventory ()
		{
			templates = BlockFactory.AllFactories.Select (f => new BlockTemplate (f.Name, f.Name, new Dictionary<string, string>()));
		}

		public IEnumerable<BlockTemplate> AllTemplates { get { return templates; } }
	}
}
