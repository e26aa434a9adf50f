/*
 * Produces a localized string from the table entry named by StringID and writes it to the result
 * connection. Whenever StringID changes, Init reads that entry's text and adds one parameter
 * connection for each {tag} it contains. Run reads those parameters in connection order and passes
 * them to the localization formatter along with the same id.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Localization ", "Action")]
    internal class LocalizationBlock : ActionBlock
    {
        private string _stringID;

        IEnumerable<Connection> parameterConnections;

        [BlockProperty]
        public string StringID
        {            
            get => _stringID;

            set
            {
                // Only a real change raises OnChanged, so the connections are rebuilt once for
                // each new id.
                if (_stringID != value)
                {
                    _stringID = value;
                    OnChanged();
                }
            }
        }

        public LocalizationBlock()
        {
            InConnection = AddInput("in");
            OutConnection = AddOutput("out");
            ResultConnection = AddResult("result", typeof(string));

            Changed += LocalizationBlock_Changed;
        }

        private void LocalizationBlock_Changed(object sender, EventArgs e)
        {
            // The handler is detached while Init runs, so a Changed raised inside Init cannot
            // re-enter it.
            Changed -= LocalizationBlock_Changed;
            Init();
            Changed += LocalizationBlock_Changed;
        }

        public override void Init()
        {
            base.Init();
            var connections = new List<Connection>() { InfoConnection, InConnection, OutConnection, ResultConnection };

            // If the converted id is not Valid, the tag lookup is skipped and only the fixed
            // connections remain.
            LocId locId = (LocId)StringID;

            string tagsString = null;
            // The comparison with true turns a null from a missing world, localization or table
            // into false, so the block then keeps only its fixed connections.
            if (locId.Valid && GameApplication.Instance.World?.Localization?.GetTable(locId.TableId)?.StringMap.TryGetValue(
                locId.StringId, out tagsString) == true)
            {
                var tags = new List<string>();
                // Each {…} span becomes a tag in order of appearance. For "Hit {target} for
                // {amount}" the tags are target and amount, and each search for a closing brace
                // starts at the opening one.
                int openTagIndex = tagsString.IndexOf('{');
                while(openTagIndex != -1)
                {
                    int closeTagIndex = tagsString.IndexOf('}', openTagIndex);
                    tags.Add(tagsString.Substring(openTagIndex + 1, closeTagIndex - openTagIndex - 1));
                    openTagIndex = tagsString.IndexOf('{', closeTagIndex + 1);
                }

                foreach (var tag in tags)
                {
                    connections.Add(new Connection(tag, this, ConnectionType.Parameter, null, false));
                }
            }

            RefreshConnections(connections);
            // Where is lazy, so the filter runs again on each Run against the Connections present
            // at that time.
            parameterConnections = Connections.Where(c => c.Type == ConnectionType.Parameter);
        }

        public Connection InConnection { get; set; }
        public Connection OutConnection { get; set; }
        public Connection ResultConnection { get; set; }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            base.Run(input, context, result);

            var parameters = parameterConnections.Select(x => x.GetValue(context)).ToArray();

            var text = context.GetScriptOwner().GetGameObject().World.Localization.FormatString((LocId)StringID, parameters);

            // The text is only written when something is connected to read it.
            if (ResultConnection.Connected)
            {
                ResultConnection.SetValue(text, context);
            }

            result.Set(OutConnection, BehaviorTreeFlowResult.Succeeded);
        }
    }
}
