/*
 * Sequence action block that calls a chosen public SkillSoundComponent method marked with
 * SkillSoundMethodAttribute, passing SoundName as the first argument. Init() reflects over that
 * method, builds one PARAMETER connection per argument except "name", records defaults of optional
 * ones, and adds a "result" connection for non-void methods. Any MethodName or SoundName change
 * rebuilds this through the Changed handler. Init(context) locates the SkillSoundComponent on the
 * skill object, and Run gathers connection values into an argument array, invokes the method and
 * continues on "out".
 */
namespace Game.SequenceBlocks {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Ixtarex.Engine;
    using Ixtarex.Sequences;
    using Ixtarex.Util;
    using Ixtarex.Templates;
    using Connection = Ixtarex.Sequences.Connection;

    [SequenceBlock("Sound", DisplayPath = "Skills")]
    class SkillSoundMethodBlock : ActionBlock {
        /// <summary>
        /// Keyed by connection name; filled in Init() only for optional parameters and read by Run
        /// when a connection yields null.
        /// </summary>
        Dictionary<string, object> methodDefaultValues = new Dictionary<string, object>();

        string methodName = "";

        [BlockProperty]
        [Choice("MethodName_Values")]
        public string MethodName {
            get {
                return methodName;
            }
            set {
                if (methodName != value) {
                    methodName = value;
                    OnChanged();
                }
            }
        }

        string soundName = "";
        [BlockProperty]
        public string SoundName {
            get {
                return soundName;
            }
            set {
                if (soundName != value) {
                    soundName = value;
                    OnChanged();
                }
            }
        }

        Connection inConnection;
        Connection outConnection;
        MethodInfo method;
        IEnumerable<Connection> parameterConnections;
        /// <summary>
        /// Argument array length: one slot for SoundName plus one per parameter connection.
        /// </summary>
        int numParametersMethodCalled;
        SkillSoundComponent skillSound;

        Dictionary<string, object> MethodName_Values {
            get {
                // Only methods carrying SkillSoundMethodAttribute are offered; two overloads with
                // the same name would make ToDictionary throw on the duplicate key.
                return typeof(SkillSoundComponent).GetMethods().Where(x => x.GetCustomAttribute<SkillSoundMethodAttribute>() != null).ToDictionary(x => x.Name, x => (object)x.Name);
            }
        }

        public override string Text {
            get {
                return string.Format("{0}({1})", MethodName, SoundName);
            }
        }

        public SkillSoundMethodBlock() {
            inConnection = AddInput("in");
            outConnection = AddOutput("out");
            Changed += SkillSoundMethodBlock_Changed;
        }

        public override void Init() {
            base.Init();

            // Cleared first because Add would throw on a key left over from the previously chosen
            // method.
            methodDefaultValues.Clear();

            // A name with no matching public method leaves method null; the block then has only
            // the fixed connections and Run raises SequenceException.
            method = typeof(SkillSoundComponent).GetMethod(MethodName);

            List<Connection> connections = new List<Connection> { InfoConnection, inConnection, outConnection };
            if (method != null) {
                foreach (ParameterInfo parameter in method.GetParameters()) {
                    if (parameter.Name != "name") { //name parameter defined by SoundName
                        // Connections are added in the method's parameter order, which Run relies
                        // on to place values by position.
                        var parameterConnection = new Connection(parameter.Name, this, ConnectionType.PARAMETER, parameter.ParameterType, parameter.IsOptional);
                        connections.Add(parameterConnection);

                        if (parameter.IsOptional) {
                            methodDefaultValues.Add(parameterConnection.Name, parameter.DefaultValue);
                        }
                    }
                }

                if (method.ReturnType != typeof(void)) {
                    connections.Add(new Connection("result", this, ConnectionType.RESULT, method.ReturnType));
                }
            }

            RefreshConnections(connections);

            parameterConnections = Connections.Where(c => c.Type == ConnectionType.PARAMETER); //parameters without the parameters set by blocks(parameterized in blocks and not in properties)
            numParametersMethodCalled = 1 + parameterConnections.Count();
        }

        public override void Init(IScriptContext context) {
            base.Init(context);

            // A missing game object and a missing component both end in the same
            // SequenceException.
            skillSound = context.GetScriptOwner().GetGameObject()?.GetComponent<SkillSoundComponent>();
            if (skillSound == null) {
                throw new SequenceException(this, $"There is no {nameof(SkillSoundComponent)} in the skill GameObject.");
            }
        }

        public override void Run(Connection input, IScriptContext context, RunResult result) {
            if (method == null) {
                throw new SequenceException(this, $"Method '{MethodName}' was not found in {nameof(SkillSoundComponent)}.");
            }
            // Values are placed by position: for a method (string name, float volume = 1) the
            // array is [SoundName, volume], so the name parameter has to come first in the
            // signature.
            object[] parameters = new object[numParametersMethodCalled];
            parameters[0] = SoundName;
            int paramIndex = 1;
            foreach (var parameterConnection in parameterConnections) {
                var value = parameterConnection.GetValue(context);
                if (value == null) {
                    // With no recorded default, TryGetValue stores null in the slot, so a required
                    // parameter whose connection gives null is passed null.
                    methodDefaultValues.TryGetValue(parameterConnection.Name, out parameters[paramIndex]);
                } else {
                    parameters[paramIndex] = value;
                }

                paramIndex++;
            }

            // Exceptions thrown inside the sound method arrive wrapped in
            // TargetInvocationException.
            method.Invoke(skillSound, parameters);

            result.Set(outConnection, BehaviorTreeFlowResult.WAITING, endCoroutine: true);
        }

        void SkillSoundMethodBlock_Changed(object sender, EventArgs e) {
            // Detached while Init runs so a change raised during the rebuild does not re-enter it.
            Changed -= SkillSoundMethodBlock_Changed;

            Init();

            Changed += SkillSoundMethodBlock_Changed;
        }
    }
}
