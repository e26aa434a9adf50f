/*
 * Routes sequence flow to one of several numbered outputs, chosen by the current combo value of
 * the owning skill's SkillComboComponent. The editable Count decides how many outputs exist. Each
 * change to the block rebuilds its connection list through Init, and Init also refreshes the
 * output query that Run later indexes into. Init(context) must run before Run, because it finds
 * the combo component that Run reads and throws if that component is missing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    [SequenceBlock("Combo Switch", Category = "Skills")]
    public class SkillComboSwitchBlock : ActionBlock
    {
        #region Private Members

        /// <summary>
        /// Backing field for Count; the number of numbered outputs that Init creates.
        /// </summary>
        private int count;
        private SkillComboComponent skillCombo;
        Connection inConnection;
        /// <summary>
        /// Starts as an empty list. After Init it holds a deferred LINQ query over Connections, so
        /// it is evaluated again on each use and picks up later connection changes.
        /// </summary>
        IEnumerable<Connection> outConnections;

        #endregion


        #region Public Members

        public event EventHandler<EventArgs> CountChanged;

        [BlockProperty]
        public int Count
        {
            get => count;
            // Every assignment raises CountChanged and OnChanged, even when the value is the same.
            set
            {
                count = value;
                OnCountChanged();
            }
        }

        #endregion


        #region Constructor

        public SkillComboSwitchBlock()
        {
            Text = "Skill Combo Switch";

            inConnection = AddInput("in");

            outConnections = Enumerable.Empty<Connection>().ToList();
            Count = 0;

            // The handler is attached only after the initial Count assignment.
            this.Changed += IncrementalSwitchBlock_Changed;
        }

        #endregion


        #region Definitions

        /// <summary>
        /// Detaching during Init stops any Changed event raised while Init rebuilds the connections
        /// from calling this handler again recursively.
        /// </summary>
        void IncrementalSwitchBlock_Changed(object sender, EventArgs e)
        {
            this.Changed -= IncrementalSwitchBlock_Changed;
            Init();
            this.Changed += IncrementalSwitchBlock_Changed;
        }

        protected virtual void OnCountChanged()
        {
            CountChanged?.Invoke(this, EventArgs.Empty);
            this.OnChanged();
        }

        /// <summary>
        /// Rebuilds the connection list as the info connection, "in", then outputs named "1" to
        /// Count. For example, Count 3 gives outputs "1", "2" and "3", in that order, and Run
        /// relies on that order.
        /// </summary>
        public override void Init()
        {
            base.Init();

            var connections = new List<Connection> {InfoConnection, inConnection};
            for (var i = 1; i <= this.Count; i++)
            {
                connections.Add(new Connection(i.ToString(), this, ConnectionType.Output));
            }
            RefreshConnections(connections);

            outConnections = this.Connections.Where(c => c.Type == ConnectionType.Output);
        }

        public override void Init(IScriptContext context)
        {
            base.Init(context);

            var owner = context.GetScriptOwner().GetGameObject();
            // The null-conditional covers a script owner with no game object; that case ends in
            // the same exception as a missing component.
            skillCombo = owner?.GetComponent<SkillComboComponent>();
            if (null == skillCombo)
                throw new SequenceException("A SkillComboSwitchBlock must be set in a skill where there is a SkillComboComponent");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Values are clamped to the existing outputs. With Count 3, a combo of 0 picks "1", a
            // combo of 2 picks "2", and a combo of 5 picks "3".
            var currentCombo = skillCombo.CurrentComboValue;
            Connection selectedOutput;

            if (currentCombo < 1)
            {
                //If the currentCombo is below 1 we go to the first
                selectedOutput = outConnections.First();
            }
            else if (currentCombo <= Count)
            {
                // Outputs are numbered from 1, so combo value n maps to zero-based element n - 1.
                selectedOutput = outConnections.ElementAt(currentCombo - 1);
            }
            else
            {
                //If the combo value is greater than the number of outputs, we go to the last
                selectedOutput = outConnections.Last();
            }

            // Flow continues only through the selected output.
            result.Set(selectedOutput, BehaviorTreeFlowResult.Running, true);
        }

        #endregion
    }
}
