/*
 * Routes a sequence's flow by the value of an enum parameter, with one output connection per
 * member of the enum type named in the EnumType property. Setting that property raises Changed,
 * and its handler reruns Init to rebuild the connections from the type looked up by name. On Run,
 * a non-flags enum picks the matching member's output as the next connection. A flags enum instead
 * raises EventTriggered once for each member the value contains, and the context subscribed in
 * Init(IScriptContext) receives those events.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Connection = Ixtarex.Sequences.Connection;
using Ixtarex.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Enum Switch", "Action")]
    internal class EnumSwitchBlock : ActionBlock
    {
        private Connection valueToCompareConnection;
        private Connection inConnection;
        Dictionary<Enum, Connection> outConnections;
        EnumTypeField enumTypeField;
        private Type enumType;
        private bool flagEnum = false;

        public override string Text
        {
            get
            {
                // For a flags enum named Mode this gives "Mode Flag Switch"; with no type chosen,
                // the name part is empty.
                return $"{enumType?.Name}{(flagEnum ? " Flag" : "")} Switch";
            }
        }

        public EnumSwitchBlock()
            : base()
        {
            // Starts with an empty type name, so Init builds no member outputs until a type is
            // chosen.
            EnumType = "";

            inConnection = AddInput("in");

            valueToCompareConnection = AddParameter("valueToCompare", typeof(System.Enum), false);

            Changed += SwitchBlock_Changed;
        }

        private void SwitchBlock_Changed(object sender, EventArgs e)
        {
            Init();
        }

        public override void Init()
        {
            // The handler is detached while the rebuild runs, so a Changed raised inside Init
            // cannot call Init again; it is reattached at the end.
            Changed -= SwitchBlock_Changed;
            base.Init();

            // Each call starts from a fresh list holding only the fixed connections, so outputs
            // from a previously chosen enum are dropped.
            var connections = new List<Connection>() { InfoConnection, inConnection, valueToCompareConnection };

            enumType = enumTypeField?.Value != null && !string.IsNullOrEmpty(enumTypeField.Value)
                        ? SequenceReflection.Instance.GetType(enumTypeField.Value)
                        : null;

            // With no type, the lifted comparison of a null length with 0 is false, so the block
            // is treated as non-flags.
            flagEnum = enumType?.GetCustomAttributes(typeof(FlagsAttribute), true).Length > 0;

            outConnections = new Dictionary<Enum, Connection>();

            if (enumTypeField?.Value != null && !string.IsNullOrEmpty(enumTypeField.Value))
            {
                foreach (Enum e in Enum.GetValues(enumType))
                {
                    var newConnection = new Connection(e.ToString(), this, ConnectionType.Output, null, false);
                    connections.Add(newConnection);
                    outConnections.Add(e, newConnection);
                }
            }

            RefreshConnections(connections);
            Changed += SwitchBlock_Changed;
        }

        public override void Init(IScriptContext context)
        {
            EventTriggered += context.scriptContext_EventTriggered;
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            Enum valueToCompare;

            var compareValue = valueToCompareConnection.GetValue(context);

            // The value's runtime type must equal the chosen enum exactly; null or a value of any
            // other type throws.
            if (compareValue != null && compareValue.GetType() == enumType)
            {
                valueToCompare = (Enum)compareValue;
            }
            else
            {
                throw new SequenceException($"valueToCompare cannot be converted to {enumTypeField.Value}");
            }

            if(flagEnum)
            {
                foreach (var v in outConnections)
                {
                    // HasFlag is true when all of the member's bits are set in the value. For a
                    // value combining bits 1 and 4, members 1 and 4 fire, and so does any member
                    // whose value is 0.
                    if (valueToCompare.HasFlag(v.Key))
                    {
                        EventTriggered?.Invoke(this, new EventTriggeredEventArgs(v.Value, null, new Dictionary<Connection, object>()));
                    }
                }

                // No next connection is set here because the outputs were already fired as events.
                result.Set(null, BehaviorTreeFlowResult.Succeeded, true);
            }
            else
            {
                // A value that is not a declared member, such as a combination of members, finds
                // no key and leaves connectionToFire null.
                outConnections.TryGetValue(valueToCompare, out Connection connectionToFire);

                result.Set(connectionToFire, BehaviorTreeFlowResult.Succeeded, true);
            }
        }

        [BlockProperty]
        public EnumTypeField EnumType
        {
            get { return enumTypeField; }
            set
            {
                enumTypeField = value;
                this.OnChanged();
            }
        }

        public event EventTriggeredEventHandler EventTriggered;
    }
}
