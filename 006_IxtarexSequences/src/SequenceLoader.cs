/*
 * Builds a Sequence from XML read from a file, a string, a stream or an XDocument. Each public
 * entry point funnels into a fresh SequenceLoader whose private FromXml first creates every block
 * under the Blocks element, recording each by its Id, then resolves the Links entries against
 * those Ids. When conversion is requested, it walks the state graph from the entry state and turns
 * each state transition into generated event, expression, If and ChangeState blocks and links.
 * CreateSubStateMachineBlocks loads a referenced state machine file the same way and returns its
 * blocks and links as a fragment, with state names prefixed by the owning state. All file access
 * goes through one static ISequenceFileManager shared by every load.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using Ixtarex.Util;
using System.Threading;
using System.Reflection;
using System.Globalization;
using System.Text;

namespace Ixtarex.Sequences
{
	public class SequenceLoader
	{
		/// <summary>
		/// Sender class name given to generated event blocks, and class name of the generated State
		/// property block.
		/// </summary>
		public static string SEQUENCE_COMPONENT_TXT = "Ixtarex.Engine.SequenceComponent";
		public static string STATE_MACHINE_LAYER_TXT = "_GeneratedStateMachine";
		public static string SUB_STATE_MACHINE_GENERATED_SUFFIX = "_Generated";
		
		/// <summary>
		/// Shared by all loads in the process. FromFile replaces it whenever a file manager is
		/// passed, so that manager also serves every later load, including sub state machine files.
		/// </summary>
		private static ISequenceFileManager sequenceFileManager = null;
		
		/// <summary>
		/// Maps each block's document Id attribute to the created block. LoadBlock fills it and
		/// FindConnection reads it, so blocks must be loaded before links.
		/// </summary>
		private Dictionary<string, Block> blockIds;
		/// <summary>
		/// The sequence being built by FromXml; the id search methods scan it.
		/// </summary>
		private Sequence sequence;  
		private List<ConstantBlock> constantBlocksList;
		/// <summary>
		/// Event blocks created during state conversion. A state whose name already appears in one
		/// of their state lists is not converted again.
		/// </summary>
		private List<EventBlock> eventBlocksList;
		/// <summary>
		/// States already visited by ConvertStateToSequence, so cycles in the state graph end the
		/// recursion.
		/// </summary>
		private List<StateBlock> addedNodesList;
		
		public static ISequenceFileManager SequenceFileManager
		{
			get
			{
				// Created on first use when no manager has been set.
				if (sequenceFileManager == null)
				{
					sequenceFileManager = new SequenceFileManager();
				}
				return sequenceFileManager; 
			}
		}
		
		public bool LoadBlockSerialHints { get; private set; }
		public bool LoadLinkSerialHints { get; private set; }
		public bool LoadStyles { get; private set; }
		public bool ConvertStateMachineToSequence { get; private set; }
		public string FilePath { get; private set; }
		
        // don't instantiate
		private SequenceLoader()
		{
			// Changes the culture of the calling thread, not only of this loader, and the change
			// stays in effect after loading ends.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			blockIds = new Dictionary<string, Block>();
			LoadLinkSerialHints = false;
			LoadStyles = false;
			ConvertStateMachineToSequence = false;
			FilePath = "";
		} 
		public static Sequence FromFile (string path, IScriptContext context, bool loadBlockSerialHints, bool loadLinkSerialHints = false, bool loadStyles = false, bool convertStateMachineToSequence = false, ISequenceFileManager fileManager = null)
		{
			// An absolute path is stored as FilePath, so sub state machine files named relative to
			// this file are found from its directory.
			path =  Path.GetFullPath(path);
			
			if (fileManager != null)
			{
				sequenceFileManager = fileManager;
			}
			// The stream is disposed once FromStream returns or throws.
			using (Stream fileStream = SequenceFileManager.GetFileStreamRead(path))
			{
				return FromStream (fileStream, context, loadBlockSerialHints, loadLinkSerialHints, loadStyles, convertStateMachineToSequence, path);
			}
		}
		
		public static Sequence FromString (string text, IScriptContext context, bool loadBlockSerialHints = false, bool loadLinkSerialHints = false, bool loadStyles = false, bool convertStateMachineToSequence = false)
		{
			// A three-character prefix is dropped when present, so it does not become part of the
			// UTF-8 bytes handed to the XML reader.
			if (text.StartsWith("\u00EF\u00BB\u00BF"))
			{
				text = text.Substring(3, text.Length - 3);
			}
			
			byte[] byteArray = Encoding.UTF8.GetBytes(text);
			MemoryStream stream = new MemoryStream();
			stream.Write(byteArray, 0, byteArray.Length);
			// Rewinds so the reader starts at the written bytes rather than at the end of the
			// stream.
			stream.Seek(0,SeekOrigin.Begin);
			// An empty path leaves the sequence without a FilePath.
			return FromStream(stream, context, loadBlockSerialHints, loadLinkSerialHints, loadStyles, convertStateMachineToSequence, "");
		}
				
		public static Sequence FromStream (Stream stream, IScriptContext context, bool loadBlockSerialHints, bool loadLinkSerialHints = false, bool loadStyles = false, bool convertStateMachineToSequence = false, string path = "")
		{
			// as soon as we use the editor, serial hints will be needed, so we now always save and load serial hints
			loadLinkSerialHints = true;
			// With link hints forced on, every Link element loaded through a stream must carry an
			// Id attribute, since LoadLink then reads it unconditionally.
			loadBlockSerialHints = true;
			
			XmlReaderSettings settings = new XmlReaderSettings();
			// Whitespace-only nodes are dropped, so indentation does not appear as nodes between
			// elements.
			settings.IgnoreWhitespace = true;
			using (XmlReader xmlReader = XmlReader.Create (stream, settings))
			{
				XDocument document = null;
				try
				{
					document = XDocument.Load (xmlReader, LoadOptions.None);
				}
				catch (XmlException e)
				{
					// Only XML syntax errors are rewrapped here; structural errors are raised
					// later by FromXml.
					throw new SequenceException("xml parsing error", e);
				}

				return FromXml (document, context, loadBlockSerialHints, loadLinkSerialHints, loadStyles, convertStateMachineToSequence, path);
			}
		}
		
		public static Sequence FromXml (XDocument document, IScriptContext context, bool loadBlockSerialHints, bool loadLinkSerialHints = false, bool loadStyles = false, bool convertStateMachineToSequence = false,  string path = "")
		{				
			// A new loader per call keeps blockIds and the conversion lists separate between
			// loads. The empty parent state marks a top-level load.
			return new SequenceLoader() { LoadBlockSerialHints = loadBlockSerialHints, LoadLinkSerialHints=loadLinkSerialHints, LoadStyles=loadStyles, ConvertStateMachineToSequence = convertStateMachineToSequence, FilePath = path }.FromXml (document, context, "", loadBlockSerialHints, loadLinkSerialHints, loadStyles);
		}
		
		private Sequence FromXml (XDocument document, IScriptContext context, string parentState = "", bool loadBlockSerialHints = false, bool loadLinkSerialHints = false, bool loadStyles = false)
		{
					// Resets the current sequence; the id search methods read this field.
					sequence = new Sequence(FilePath);
					
					XElement rootElement = document.Element ("Sequence");
					// The Sequence root and its Blocks and Links elements are required;
					// DefaultDomain is optional.
					if (rootElement == null)
					{
						throw new SequenceException("Missing 'Sequence' element");
					}

					/// default domain
					XAttribute domainAttribute = rootElement.Attribute("DefaultDomain");
					if (domainAttribute != null)
					{
						sequence.DefaultDomain = domainAttribute.Value;
					}
					
					/// deserialize blocks
					XElement blocksElement = rootElement.Element ("Blocks");
					if (blocksElement == null)
					{
						throw new SequenceException("Missing 'Blocks' element");
					}

					// Every child element of Blocks is treated as a block whose element name is
					// the block type. LoadBlock returns null for skipped info blocks, which are
					// then left out.
					foreach (XElement blockElement in blocksElement.Elements())
					{
						Block block = LoadBlock (blockElement, context, loadStyles);
						
						if (block != null)
						{
							sequence.AddBlock (block, loadBlockSerialHints);
						}
					}
					
					/// deserialize links
					XElement linksElement = rootElement.Element ("Links");
					if (linksElement == null)
					{
						throw new SequenceException("Missing 'Links' element");
					}

					// Only Link children count. Links whose source or target block was not loaded
					// come back null and are dropped. The rest are added in ascending Priority,
					// and equal priorities keep document order because OrderBy is stable.
					foreach (Link link in linksElement.Elements ("Link")
						.Select (e => LoadLink (e))
						.Where (l => l != null )
						.OrderBy (l => l.Priority))
					{					
						sequence.AddLink (link, loadLinkSerialHints);
					}
					
					// Conversion runs after all blocks and links exist, since it follows the out
					// links of states.
					if (ConvertStateMachineToSequence)
					{
						addedNodesList = new List<StateBlock>(); /// this allows to prevent infinite recursive calls
						eventBlocksList = new List<EventBlock>();
						constantBlocksList = new List<ConstantBlock>();
						
						// With no entry state block, nothing is converted.
						StateBlock entryState = sequence.GetEntryStateBlock();
						if (entryState != null)
						{
							ConvertStateToSequence(sequence, entryState, context, parentState);
						}
					}

					// Only a top-level load sorts event blocks. A load for a sub state machine,
					// which passes a state prefix, leaves them unsorted.
					if (parentState == "")
					{
						sequence.SortEventBlocks ();
					}
					
					return sequence;
		} 
		// end FromXml
		
		private void CreateDefaultBlockStyle(Block block, bool setStateMachineLayer = true)
		{
		}
		
		private void CreateDefaultLinkStyle(Link link)
		{
		}
		
		/// called to convert subsequence-state-machine or subsequence-sequence
		public static SequenceFragment CreateSubStateMachineBlocks(SubStateMachineBlock state, string filePath, bool loadStyles, IScriptContext context, string parentState = "")
		{
			// The owning state must name a sub state machine file; that name is resolved against
			// the directory of filePath.
			if (String.IsNullOrEmpty(state.SubStateMachine))
			{
				throw new SequenceException("SubStateMachineBlock " + state.Text + " has no SubStateMachine parameter set");
			}
			
			string stateMachinePath = Path.Combine(Path.GetDirectoryName(filePath), state.SubStateMachine);
			
			using (Stream fileStream = SequenceFileManager.GetFileStreamRead(stateMachinePath))
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.IgnoreWhitespace = true;
				using (XmlReader xmlReader = XmlReader.Create (fileStream, settings))
				{
					
					// Prefix for every state name in the loaded machine: the owning state's name,
					// qualified by parentState when given. For example, parent Main and state
					// Attack give Main.Attack, so an inner state Idle becomes Main.Attack.Idle.
					string statePrefix = state.State;
					if (parentState != "")
					{
						statePrefix = parentState + "." + statePrefix;
					}
					
					
                    // A separate loader with conversion on, so the sub machine's states are turned
                    // into event-driven blocks in their own Sequence before renaming.
                    SequenceLoader loader = new SequenceLoader() { ConvertStateMachineToSequence = true, LoadStyles = loadStyles, FilePath = stateMachinePath};
					
					// Unlike FromStream, a parse error here surfaces as XmlException rather than
					// SequenceException.
					XDocument document = XDocument.Load (xmlReader, LoadOptions.None);
					
					Sequence stateMachine = loader.FromXml (document, context, statePrefix, loadStyles);
					
					/// used for auto guid, since we don't load serialization data
					foreach (EventBlock eventBlock in stateMachine.Blocks.OfType<EventBlock>())
					{
						if (eventBlock.StatesList.Count > 0)
						{
							// Each listed state name is prefixed and the list is written back as
							// one comma-separated string. With prefix Main.Attack, the list
							// Idle,Run becomes Main.Attack.Idle,Main.Attack.Run.
							eventBlock.States = String.Join(",",eventBlock.StatesList.Select(name => statePrefix + "." + name).ToArray());
						}
					}

					/// change without SerialHints!
					foreach(ChangeStateBlock changeStateBlock in stateMachine.Blocks.OfType<ChangeStateBlock>())
					{
						// Empty target names are left as they are, so no bare prefix is produced.
						if (changeStateBlock.State != "")
						{
							changeStateBlock.State = statePrefix + "." + changeStateBlock.State;
						}
					}
					
					/// StateBlock without SerialHints!
					foreach(StateBlock stateBlock in stateMachine.Blocks.OfType<StateBlock>())
					{
						if (stateBlock.State != "")
						{
							stateBlock.State = statePrefix + "." + stateBlock.State;
						}
					}
					
					// Removes the event block whose Text is SequenceStart, together with the block
					// its first out link targets, so the fragment has no start handler of its own.
					// First() needs that event block to have an out link.
					EventBlock startEventBlock = stateMachine.Blocks.OfType<EventBlock>().FirstOrDefault (b => b.Text == "SequenceStart");
					if (startEventBlock != null)
					{
						/// do not add those blocks to the event blocks list
						stateMachine.RemoveBlock( startEventBlock.OutConnection.Links.First().Target.Block);
						stateMachine.RemoveBlock(startEventBlock);
					}
					
					// The fragment is built from the renamed blocks and links after the removals.
					SequenceFragment stateMachineFragment = stateMachine.GetGlobalFragment();
					
					/// there shouldn't be dangling links, but well
					stateMachineFragment.RemoveDanglingLinks();
					
					return stateMachineFragment;
				}
			}
		}
		
		/// <summary>
		/// Depth-first walk over the state graph. For each state with out links it adds a
		/// PostEnterState event block (SequenceStart for Entry) and chains the transitions:
		/// conditional links become expression and If blocks tested one after another, each If's
		/// False output feeding the next test, and every link ends at a ChangeStateBlock for its
		/// target. Example: link A with text x &gt; 1, then link B with no text, give PostEnter
		/// -&gt; expression -&gt; If, with True -&gt; ChangeState(A) and False -&gt;
		/// ChangeState(B); UpdateState feeds the same first expression.
		/// </summary>
		private void ConvertStateToSequence (Sequence sequence, StateBlock state, IScriptContext context, string parentState = "")
		{
			// Marked before recursing, so a cycle back to this state stops at the visited check at
			// the end of the loop.
			addedNodesList.Add (state); /// prevent infinite recusion
			
			// Read before the master substitution below, so the generated event blocks filter on
			// this block's own state name.
			string stateName = state.State;
			
			// this allows to handle sub statemachine block like a simple state
			// and call the machine internally
			if (state is SubStateMachineBlock)
			{
				SubStateMachineBlock subStateMachineBlock = state as SubStateMachineBlock;
				
				if (!String.IsNullOrEmpty(subStateMachineBlock.SubStateMachine))
				{
				    // Loads the referenced file, taken relative to this loader's file, as its own
				    // converted Sequence with a new loader, and hands it to the block.
				    Sequence subSequence = SequenceLoader.FromFile(Path.Combine(Path.GetDirectoryName(FilePath), subStateMachineBlock.SubStateMachine), context, LoadBlockSerialHints, LoadLinkSerialHints, LoadStyles, true);
					subStateMachineBlock.SetSubSequence(subSequence);
				}
			}
			
			/// if this state is the output of an existing link we want the links to be cummulated,
			/// so I'm using the existing block
			StateBlock masterState = sequence.GetMasterStateBlock(state);
			// Out links are then read from the master block, so the transitions gathered on it are
			// all converted in one place.
			if (masterState != null)
			{
				state = masterState;
			}
			
			// If a generated event block already lists this state name, the state was converted
			// through another block, and returning avoids duplicate handlers. The Entry post-enter
			// block lists no state, so it never matches.
			EventBlock existingEventBlock = eventBlocksList.FirstOrDefault (e => e.StatesList.Count > 0 && e.StatesList.Contains(stateName));
			if (existingEventBlock != null)
			{
				return;
			}
			
			/// then we create 2 EventBlocks to capture PostEnterState and UpdateState respectively
			EventBlock postEnterBlock = new EventBlock ();
			CreateDefaultBlockStyle(postEnterBlock);
			postEnterBlock.SenderClassName = SEQUENCE_COMPONENT_TXT;
			// The entry state reacts to sequence start; every other state reacts to entering its
			// named state.
			if (stateName == "Entry")
			{
				postEnterBlock.EventName = "SequenceStart";
			}
			else
			{
				postEnterBlock.EventName = "PostEnterState";
				postEnterBlock.StatesList.Add(stateName);
			}
			
			// Init() then Init(context), the same order LoadBlock uses for loaded script blocks;
			// every generated block follows it.
			postEnterBlock.Init();
			postEnterBlock.Init(context);
			
			bool postEnterBlockAdded = false;
			// Where the next transition test attaches. It starts at the post-enter output and
			// moves to each If's False output.
			Connection firstOutConnection = postEnterBlock.OutConnection;
			
			EventBlock updateStateBlock = new EventBlock ();
			CreateDefaultBlockStyle(updateStateBlock);
			updateStateBlock.SenderClassName = SEQUENCE_COMPONENT_TXT;
			updateStateBlock.EventName = "UpdateState";
			updateStateBlock.StatesList.Add(stateName);
			updateStateBlock.Init();
			updateStateBlock.Init(context);
			// Both event blocks are added only when first needed, so a state without out links
			// adds no blocks.
			bool  updateStateBlockAdded = false;
			
			foreach (Link stateLink in state.OutConnection.Links)
			{
				if (!postEnterBlockAdded)
				{
					postEnterBlockAdded = true;
					sequence.AddBlock (postEnterBlock, false);
					eventBlocksList.Add (postEnterBlock);
				}
				
				Link link = null;
				
				// Every out link of a state must end at a StateBlock; otherwise this cast throws.
				StateBlock targetState = (StateBlock)stateLink.Target.Block;
				string targetStateName = targetState.State;
				
				// Each out link gets its own ChangeStateBlock that sets the target's state name.
				ChangeStateBlock change = new ChangeStateBlock();
				CreateDefaultBlockStyle(change);
				change.State = targetStateName;
				change.Init();
				change.Init(context);
				sequence.AddBlock(change, false);
				
				// Non-empty link text is a condition expression that is checked before the
				// transition is taken.
				if (!String.IsNullOrEmpty(stateLink.Text))
				{
					ExpressionBlock expressionBlock = new ExpressionBlock();
					CreateDefaultBlockStyle(expressionBlock);
					expressionBlock.ExpressionString = stateLink.Text;
					expressionBlock.Init();
					expressionBlock.Init(context);
					sequence.AddBlock(expressionBlock, false);
					
					foreach (Connection expressionParamConnection in expressionBlock.GetParameterConnections())
					{
						/// a parameter could be a field, a variable or a property
						/// we will try to guess
						Connection connection = null;
						
                        // Parameter names without a colon become variables. With colons, the last
                        // part is the property, the part before it the class, and the part before
                        // that, if present, the instance. For example, hero:Player:Health gives
                        // instance hero, class Player and property Health.
                        string[] fieldComponents = expressionParamConnection.Name.Split(':');
						
						if (fieldComponents.Length == 1)
						{
							/// a variable
							VariableBlock variableBlock = new VariableBlock();
							CreateDefaultBlockStyle(variableBlock);
							variableBlock.VariableName = expressionParamConnection.Name;
							variableBlock.Init();
							variableBlock.Init(context);
							sequence.AddBlock(variableBlock, false);
							connection = variableBlock.ConnectionGet;
						}
						else
						{
							/// property
							PropertyBlock propertyBlock = new PropertyBlock();
							CreateDefaultBlockStyle(propertyBlock);
							propertyBlock.PropertyName = fieldComponents [fieldComponents.Length - 1];
							if (fieldComponents.Length > 1)
							{
								propertyBlock.ClassName = fieldComponents [fieldComponents.Length - 2];
							}
							if (fieldComponents.Length > 2)
							{
								propertyBlock.InstanceName = fieldComponents [fieldComponents.Length - 3];
							}
							propertyBlock.Init();
							propertyBlock.Init(context);
							sequence.AddBlock(propertyBlock, false);
							
							// The expression parameter is renamed to the bare property name, for
							// example Player:Health to Health.
							expressionBlock.RenameParam(expressionParamConnection.Name, propertyBlock.PropertyName.Value);
							
							connection = propertyBlock.GetConnection;
						}
						
						// Feeds the variable's or property's value into the matching expression
						// parameter.
						link = new Link(connection, expressionParamConnection);
						CreateDefaultLinkStyle(link);
						sequence.AddLink(link, false);
					}

					ScriptBlock ifBlock = (ScriptBlock)BlockFactory.FromType(typeof(IfBlock)).CreateBlock();
					CreateDefaultBlockStyle(ifBlock);
					ifBlock.Init();
					ifBlock.Init(context);
					sequence.AddBlock(ifBlock, false);
					
					/// in
					if (!updateStateBlockAdded)
					{
						// UpdateState feeds only the first conditional expression of this state;
						// later tests are reached through the False chain.
						updateStateBlockAdded = true;
						sequence.AddBlock (updateStateBlock, false);
						eventBlocksList.Add (updateStateBlock);
						
						link = new Link(updateStateBlock.OutConnection, expressionBlock.InConnection);
						CreateDefaultLinkStyle(link);
						sequence.AddLink(link, false);
					}
					
					// The first condition is entered from the post-enter output, and each later
					// one from the previous If's False output.
					link = new Link(firstOutConnection, expressionBlock.InConnection);
					CreateDefaultLinkStyle(link);
					sequence.AddLink(link, false);
					link = new Link(expressionBlock.OutConnection, ifBlock.GetConnection ("In"));
					CreateDefaultLinkStyle(link);
					sequence.AddLink(link, false);
					
					/// condition
					link = new Link(expressionBlock.ResultConnection, ifBlock.GetConnection ("Bool"));
					CreateDefaultLinkStyle(link);
					sequence.AddLink(link, false);
					
					/// out
					link = new Link(ifBlock.GetConnection ("True"), change.InConnection);
					CreateDefaultLinkStyle(link);
					sequence.AddLink(link, false);
					
					// A following link, conditional or not, is reached only when this condition is
					// false.
					firstOutConnection = ifBlock.GetConnection ("False");
				} else if (state is SubStateMachineBlock) {

                    // A sub state machine transition without text waits for the State property of
                    // the sequence component to equal the constant Exit.
                    ExpressionBlock expressionBlock = new ExpressionBlock();
                    CreateDefaultBlockStyle(expressionBlock);
                    expressionBlock.ExpressionString = "State == Exit";
                    expressionBlock.Init();
                    expressionBlock.Init(context);
                    sequence.AddBlock(expressionBlock, false);
                    
					ConstantBlock constBlock = new ConstantBlock();
					constBlock.ConstantValue = "Exit";
					CreateDefaultBlockStyle(constBlock);
					constBlock.Init();
					constBlock.Init(context);
					sequence.AddBlock(constBlock, false);
					
					// FindParameter matches names inside the expression string, so Exit and State
					// here must stay in step with it.
					link = new Link(constBlock.GetConnection("get"), expressionBlock.FindParameter("Exit"));
					CreateDefaultLinkStyle(link);
					sequence.AddLink(link, false);
					
					PropertyBlock propertyBlock = new PropertyBlock();
					CreateDefaultBlockStyle(propertyBlock);
					propertyBlock.PropertyName = "State";
					propertyBlock.ClassName = SEQUENCE_COMPONENT_TXT;
					propertyBlock.Init();
					propertyBlock.Init(context);
					sequence.AddBlock(propertyBlock, false);
					
					link = new Link(propertyBlock.GetConnection, expressionBlock.FindParameter("State"));
					CreateDefaultLinkStyle(link);
					sequence.AddLink(link, false);
				
					ScriptBlock ifBlock = (ScriptBlock)BlockFactory.FromType(typeof(IfBlock)).CreateBlock();
					CreateDefaultBlockStyle(ifBlock);
					ifBlock.Init();
					ifBlock.Init(context);
					sequence.AddBlock(ifBlock, false);
					
					/// out from postenterstate
					link = new Link (postEnterBlock.OutConnection, expressionBlock.InConnection);
					CreateDefaultLinkStyle(link);
					sequence.AddLink(link, false);
					
					link = new Link (expressionBlock.OutConnection, ifBlock.GetConnection ("In"));
					CreateDefaultLinkStyle(link);
					sequence.AddLink(link, false);
					link = new Link (expressionBlock.ResultConnection, ifBlock.GetConnection ("Bool"));
					CreateDefaultLinkStyle(link);
					sequence.AddLink(link, false);
					
					/// do not reset the link originated from the "True" connection!
					link = new Link (ifBlock.GetConnection ("True"), change.InConnection);
					CreateDefaultLinkStyle(link);
					sequence.AddLink(link, false);

				} else {
					// An unconditional link fires the change at once, or on the previous If's
					// False output when a condition came before it.
					link = new Link(firstOutConnection, change.InConnection);
					CreateDefaultLinkStyle(link);
					sequence.AddLink(link, false);
				}
				
				// Recurses into each unvisited target with an empty parent state.
				if (!addedNodesList.Contains((StateBlock)stateLink.Target.Block))
				{
					ConvertStateToSequence(sequence, (StateBlock)stateLink.Target.Block, context, "");
				}
			}
		}
		
		private BlockTemplate CreateBlockTemplate (XElement blockElement)
		{
			// The element's local name serves as both the block type and the block name; its
			// attributes and child elements become the initialization values.
			string typeName = blockElement.Name.LocalName;
			Dictionary<string, string> blockInitDict = GetElementInitList (blockElement);
			
			return new BlockTemplate (typeName, typeName, blockInitDict);
		}
		
		private Block LoadBlock (XElement blockElement, IScriptContext context, bool loadStyle)
		{
			Block block = null;
			BlockTemplate template = null;
			
			try
			{
				template = CreateBlockTemplate(blockElement);

                // Info blocks are skipped when styles are not loaded. Returning null also leaves
                // their Id unregistered, so links to them are dropped.
                if (!loadStyle && typeof(InfoBlock).IsAssignableFrom(template.Factory.BlockType))
                {
                    return null;
                }

				block = template.CreateBlock();
				
				// Falls back to the template name when initialization set no text.
				if (block.Text == null)
				{
					block.Text = template.BlockName;
				}
				
				// Every block element needs an Id attribute, and Ids must be unique. A missing Id
				// or a repeated Add throws, and the exception is rewrapped below.
				string id = blockElement.Attribute("Id").Value;
				blockIds.Add(id, block);
				block.SerialHints = new SerialHints(id);

				block.Init();
				if (context != null && block is ScriptBlock)
				{
					(block as ScriptBlock).Init(context);
				}
			}
			catch (Exception e)
			{
				// The message depends on how far loading got: a created block is named in the
				// exception, a template alone supplies the block name, and otherwise the template
				// itself could not be made.
				string message = "Error : could not create template for a block";
				if (block != null)
				{
					throw new SequenceException(block, "could not load", e);
				}
				else if (template != null)
				{
					message = "Error : could not load block " + template.BlockName;
				}
				throw new SequenceException(message, e);
			}
			
			return block;
		}

		private Link LoadLink (XElement linkElement)
		{
			Link link = null;
			// Both ends are resolved through blockIds. If either is missing, the result is a null
			// link, which FromXml discards.
			Connection source = FindConnection ( linkElement.Attribute("Source").Value);
			Connection target = FindConnection ( linkElement.Attribute("Target").Value);
				
			if (source != null && target != null)
			{
				link = new Link(source, target);
				
				if (linkElement.Attribute ("Text") != null)
				{
					link.Text = linkElement.Attribute("Text").Value.Trim();
				}
				
				if (linkElement.Attribute ("Priority") != null)
				{
					// A non-numeric Priority throws FormatException, which is not caught here.
					link.Priority = Convert.ToInt32(linkElement.Attribute("Priority").Value.Trim(), CultureInfo.InvariantCulture);
				}
				
				if (LoadLinkSerialHints)
				{
					string id = linkElement.Attribute("Id").Value;
					link.SerialHints = new SerialHints(id);
				}
				
			}
			
			return link;
		}
		
		private Connection FindConnection (string str)
		{
			// Splits at the last dot, so block Ids may contain dots: A.4.Out gives block A.4 and
			// connection Out. A value with no dot makes Substring throw.
			int index = str.LastIndexOf ('.');
			string blockId = str.Substring (0, index);
			Block block;
			
			if (!blockIds.TryGetValue (blockId, out block))
			{
				return null; 
			}
				
			string connectionName = str.Substring (index + 1);
			return block.GetConnection (connectionName);
		}
		
		private string GetConnectionId(Connection connection)
		{
			if (connection.Block.SerialHints == null)
			{
				connection.Block.SerialHints = new SerialHints(GetAvailableBlockId());
			}
			// Connection ids take the form BlockId.ConnectionName, the same form FindConnection
			// splits.
			return String.Format("{0}.{1}", connection.Block.SerialHints.Id, connection.Name);
		}
		
		private  Dictionary<string, string> GetElementInitList (XElement element)
		{
			// Attributes and child elements share one dictionary keyed by local name, so the same
			// name twice, whether as attribute and element or as two elements, throws on Add. The
			// Id attribute is included too.
			Dictionary<string, string> dict = new Dictionary<string, string>();
            foreach (XAttribute att in element.Attributes())
            {
            	dict.Add (att.Name.LocalName, att.Value);
            }
			
            foreach (XElement el in element.Elements ())
            {
            	dict.Add(el.Name.LocalName, el.Value);
            }
			
			return dict;
		}
		
        /// <summary>
        /// Assigns a fresh id when the block has no hints or no id, then returns it; GetLinkId does
        /// the same for links.
        /// </summary>
        private string GetBlockId(Block block)
        {
			if (block.SerialHints == null)
			{
				block.SerialHints = new SerialHints(GetAvailableBlockId());
			}
			if (block.SerialHints.Id == null)
			{
				block.SerialHints.Id = GetAvailableBlockId();
			}
            return block.SerialHints.Id;
        }

        private string GetLinkId(Link link)
        {
			if (link.SerialHints == null)
			{
				link.SerialHints = new SerialHints(GetAvailableLinkId());
			}
			if (link.SerialHints.Id == null)
			{
				link.SerialHints.Id = GetAvailableLinkId();
			}
            return link.SerialHints.Id;
        }

        private string GetComparableBlockId(Block block)
		{
			GetBlockId(block);
			
			// Pads the first two dot-separated parts to six characters each, so 7.12 becomes
			// 000007000012 and string order follows numeric order for parts of up to six digits.
			// Ids need at least two parts.
			string[] idComponents = block.SerialHints.Id.Split ('.');
			
			return idComponents[0].PadLeft(6, '0') + idComponents[1].PadLeft(6, '0');
		}
		
		private string GetComparableLinkId(Link link)
		{
			GetLinkId(link);
			
			string[] idComponents = link.SerialHints.Id.Split ('.');
			
			return idComponents[0].PadLeft(6, '0') + idComponents[1].PadLeft(6, '0');		
		}
				
		private IEnumerable<XElement> CreateBlockPropertyElements (Block block)
		{
			
				List<XElement> elements = new List<XElement>();
			
				// used ordered list so the document is always consistent
				foreach (SequenceProperty property in block.Properties.Where(p => p.ImmediateValue != null).OrderBy (p => p.Name))
				{
					object immediateValue = property.ImmediateValue;
					
					// Properties with a null immediate value produce no element. String
					// collections are joined with commas, the form ParseAs splits back into arrays
					// and lists.
					if (immediateValue is IEnumerable<string>)
					{
						immediateValue = String.Join(",", ((IEnumerable<string>)immediateValue).ToArray());
					}
					elements.Add(new XElement(property.Name, immediateValue));
				}
				
				return elements;
		}
		
		public string GetAvailableBlockId ()
		{
			string machine = GetShortMachineName ();
			
			int i = 0;
			// Returns the lowest free counter for this machine name: with machine.0 and machine.1
			// taken, it returns machine.2. GetAvailableLinkId does the same search over links.
			while (sequence.Blocks.Any (n => n.SerialHints != null && n.SerialHints.Id == machine + "." + i)) {
				i++;
			}
			
			return machine + "." + i;
		}
		
		public string GetAvailableLinkId ()
		{
			string machine = GetShortMachineName ();
			
			int i = 0;
			while (sequence.Links.Any (l => l.SerialHints != null && l.SerialHints.Id == machine + "." + i)) {
				i++;
			}
			
			return machine + "." + i;
		}

		
		private string GetShortMachineName ()
		{
			throw new SequenceException("GetShortMachineName should not be called when not in EDITOR mode.");
		}
	}
}
