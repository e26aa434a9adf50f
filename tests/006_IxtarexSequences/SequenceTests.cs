/*
 * Checks the sequence system from its XML text to its run. Sequence files copied beside the test
 * binary are loaded by a SequenceComponent, whose OnStart runs them and sets its State.
 * SequenceLoader.FromString builds sequences straight from strings for the refusals, the link
 * checks and the fragment edit. BlockFactory builds blocks by name, and ConstantBlock turns its
 * text into typed values. Each test builds its own component or sequence and shares nothing with
 * the others.
 */
using System.IO;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Xunit;

namespace Tests.Sequences
{
	public class SequenceTests
	{
		/// <summary>
		/// The files sit under data/006_IxtarexSequences in the test binary's folder, so the tests
		/// do not depend on the current directory.
		/// </summary>
		static string DataPath(string name)
		{
			return Path.Combine(System.AppContext.BaseDirectory, "data", "006_IxtarexSequences", name);
		}

		[Fact]
		public void LoadedFlowRunsFromItsStartEvent()
		{
			SequenceComponent owner = new SequenceComponent() { SequencePath = DataPath("flow.seq") };
			owner.OnStart();

			Assert.Equal("Tests", owner.Sequence.DefaultDomain);
			// The blocks are checked in the order the file lists them.
			Assert.Equal(new[] { typeof(EventBlock), typeof(ConstantBlock), typeof(ChangeStateBlock) }, owner.Sequence.Blocks.Select(b => b.GetType()));
			Assert.Equal(2, owner.Sequence.Links.Count());
			// The state comes from the constant linked to the change's "state" parameter.
			Assert.Equal("Run", owner.State);
		}

		[Fact]
		public void MethodAndSetPropertyBlocksActOnTheirComponent()
		{
			SequenceComponent owner = new SequenceComponent() { SequencePath = DataPath("method.seq") };
			owner.OnStart();

			Assert.Equal("Jump", owner.State);
			// The set-property block overwrote SequencePath after the load, so "done" shows that
			// it acted on this same component.
			Assert.Equal("done", owner.SequencePath);
		}

		[Fact]
		public void StateMachineTurnsIntoSequenceAndLoadsSubMachine()
		{
			SequenceComponent owner = new SequenceComponent() { SequencePath = DataPath("machine.seq") };
			owner.OnStart();

			// Entry goes to Idle at start; Idle's condition, true in Idle, goes on to Run.
			Assert.Equal("Run", owner.State);
			SubStateMachineBlock run = owner.Sequence.Blocks.OfType<SubStateMachineBlock>().Single();
			Assert.Equal("Exit", ((StateBlock)run.SubSequence.Blocks.Single()).State);
		}

		/// <summary>
		/// In order: a block with no Id, an unknown block kind, a duplicate Id, no Blocks element,
		/// no Links element, and unclosed XML.
		/// </summary>
		[Theory]
		[InlineData("<Sequence><Blocks><Constant ConstantValue=\"1\" /></Blocks><Links /></Sequence>")]
		[InlineData("<Sequence><Blocks><NoSuchKind Id=\"a.0\" /></Blocks><Links /></Sequence>")]
		[InlineData("<Sequence><Blocks><Constant Id=\"a.0\" /><Constant Id=\"a.0\" /></Blocks><Links /></Sequence>")]
		[InlineData("<Sequence><Links /></Sequence>")]
		[InlineData("<Sequence><Blocks /></Sequence>")]
		[InlineData("<Sequence><Blocks>")]
		public void BadSequenceIsRefused(string xml)
		{
			Assert.Throws<SequenceException>(() => SequenceLoader.FromString(xml, null));
		}

		[Fact]
		public void LinksToUnknownBlockOrConnectionAreDropped()
		{
			// Source and Target are a block Id followed by a connection name. l.0 names no block
			// b.9, and l.1 names no connection Nothing on a.1, so l.2 is the only link kept.
			Sequence sequence = SequenceLoader.FromString("<Sequence><Blocks><Constant Id=\"a.0\" /><If Id=\"a.1\" /></Blocks><Links>"
				+ "<Link Id=\"l.0\" Source=\"a.0.get\" Target=\"b.9.Bool\" />"
				+ "<Link Id=\"l.1\" Source=\"a.0.get\" Target=\"a.1.Nothing\" />"
				+ "<Link Id=\"l.2\" Source=\"a.0.get\" Target=\"a.1.Bool\" /></Links></Sequence>", null);

			Assert.Equal("l.2", sequence.Links.Single().SerialHints.Id);
			// The kept link also marks its target connection as connected.
			Assert.True(sequence.Blocks.OfType<IfBlock>().Single().GetConnection("Bool").Connected);
		}

		[Fact]
		public void RemovingABlockFromAFragmentDropsTheLinksIntoIt()
		{
			Sequence sequence = SequenceLoader.FromString("<Sequence><Blocks><Constant Id=\"a.0\" /><If Id=\"a.1\" /></Blocks><Links>"
				+ "<Link Id=\"l.0\" Source=\"a.0.get\" Target=\"a.1.Bool\" /></Links></Sequence>", null);
			SequenceFragment fragment = sequence.GetGlobalFragment();

			// Removing the If leaves the only link with no target, so the fragment drops that link
			// as well.
			fragment.RemoveBlocks(sequence.Blocks.OfType<IfBlock>().ToList());

			Assert.IsType<ConstantBlock>(fragment.Blocks.Single());
			Assert.Empty(fragment.Links);
		}

		[Fact]
		public void FactoryBuildsBlocksByShortName()
		{
			Assert.IsType<ChangeStateBlock>(BlockFactory.FromName("ChangeState").CreateBlock());
			// The class name with its Block suffix is not a short name, so the factory returns
			// null instead of throwing.
			Assert.Null(BlockFactory.FromName("ChangeStateBlock"));
			Assert.Contains(new BlockInventory().AllTemplates, t => t.BlockName == "If");
		}

		/// <summary>
		/// "3" gives an int and "2.5" a float. Quoted text gives the string without its quotes;
		/// "true" gives a bool, but "TRUE" stays a string.
		/// </summary>
		[Theory]
		[InlineData("3", 3)]
		[InlineData("2.5", 2.5f)]
		[InlineData("\"5\"", "5")]
		[InlineData("true", true)]
		[InlineData("TRUE", "TRUE")]
		public void ConstantTextGivesTypedValue(string text, object expected)
		{
			Assert.Equal(expected, new ConstantBlock() { ConstantValue = text }.Get(null));
		}

		[Fact]
		public void ConstantListsAndVectors()
		{
			// Brackets with semicolons give a Vector3. Commas outside quotes split a list, so
			// "a,b" stays one string item.
			Assert.Equal(new Vector3(1, 2, 3), new ConstantBlock() { ConstantValue = "[1;2;3]" }.Get(null));
			Assert.Equal(new object[] { 1, "a,b" }, (System.Collections.Generic.List<object>)new ConstantBlock() { ConstantValue = "1, \"a,b\"" }.Get(null));
		}
	}
}
