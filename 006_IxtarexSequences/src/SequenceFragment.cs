/*
 * Holds a set of blocks and the links between them, each copied into a private list. Callers can
 * prune the set by removing blocks together with every link that touches them, or by dropping
 * links whose ends lie outside the set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{	
	public class SequenceFragment
	{
		private List<Block> blocks;
		private List<Link> links;

		public SequenceFragment ()
		{
			blocks = new List<Block> ();
			links = new List<Link> ();
		}

		public SequenceFragment (IEnumerable<Block> blocks, IEnumerable<Link> links)
		{
			this.blocks = blocks.ToList ();
			this.links = links.ToList ();
		}
		
		public void RemoveDanglingLinks ()
		{
			// Keeps a link only when both its source and target blocks are in this fragment. The
			// list is replaced, so a Links sequence read earlier still shows the old links.
			links = new List<Link>( links.Where (l => blocks.Contains ( l.Source.Block ) && blocks.Contains ( l.Target.Block )));	
		}

		public void RemoveBlocks(IEnumerable<Block> blocksToRemove)
		{
			/// remove blocks and associated links 
			links.RemoveAll (l => blocksToRemove.Contains(l.Source.Block) || blocksToRemove.Contains(l.Target.Block));
			blocks.RemoveAll (b => blocksToRemove.Contains(b));
		}
		
		public IEnumerable<Block> Blocks
		{
			get
			{
				return blocks;
			}
		}
		
		public IEnumerable<Link> Links
		{
			get
			{
				return links;
			}
		}
	}
}
