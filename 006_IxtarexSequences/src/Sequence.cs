using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// The blocks and links of one loaded sequence file.
	/// </summary>
	public class Sequence
	{
		List<Block> blocks;
		List<Link> links;

		public Sequence(string filePath)
		{
			FilePath = filePath;
			blocks = new List<Block>();
			links = new List<Link>();
			EventBlocks = new List<EventBlock>();
		}

		public string FilePath { get; private set; }
		public string DefaultDomain { get; set; }
		public IEnumerable<Block> Blocks { get { return blocks; } }
		public IEnumerable<Link> Links { get { return links; } }
		public List<EventBlock> EventBlocks { get; private set; }

		/// <summary>
		/// Without keepSerialHints the block's id is dropped, as for a generated block.
		/// </summary>
		public void AddBlock(Block block, bool keepSerialHints)
		{
			if (!keepSerialHints)
			{
				block.SerialHints = null;
			}
			blocks.Add(block);
		}

		/// <summary>
		/// Registers the link on its source and its target connections.
		/// </summary>
		public void AddLink(Link link, bool keepSerialHints)
		{
			if (!keepSerialHints)
			{
				link.SerialHints = null;
			}
			links.Add(link);
			link.Source.LinksList.Add(link);
			link.Target.LinksList.Add(link);
		}

		/// <summary>
		/// Removes the block and every link that touches it.
		/// </summary>
		public void RemoveBlock(Block block)
		{
			foreach (Link link in links.Where(l => l.Source.Block == block || l.Target.Block == block).ToList())
			{
				links.Remove(link);
				link.Source.LinksList.Remove(link);
				link.Target.LinksList.Remove(link);
			}
			blocks.Remove(block);
		}

		public StateBlock GetEntryStateBlock()
		{
			return blocks.OfType<StateBlock>().FirstOrDefault(s => s.State == "Entry");
		}

		/// <summary>
		/// A state drawn several times is one state: the first block of that state name is the
		/// master of the others. Null when state is itself the master.
		/// </summary>
		public StateBlock GetMasterStateBlock(StateBlock state)
		{
			StateBlock master = blocks.OfType<StateBlock>().FirstOrDefault(s => s.State == state.State);
			return master == state ? null : master;
		}

		/// <summary>
		/// Lists the event blocks in block order.
		/// </summary>
		public void SortEventBlocks()
		{
			EventBlocks = blocks.OfType<EventBlock>().ToList();
		}

		public SequenceFragment GetGlobalFragment()
		{
			return new SequenceFragment(blocks, links);
		}
	}
}
