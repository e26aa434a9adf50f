/*
 * Common base for behaviour-tree nodes: each gets a flow input "in", an output "out", debug
 * settings and a label built from a default name or a user name. Subclasses report outcomes
 * through SetResult, which routes to the out connection.
 */
namespace Ixtarex.Sequences
{
    public class BT_NodeBlock : ActionBlock
    {
        protected bool bShowDebug;
        string defaultName;

        public BT_NodeBlock()
            : base()
        {
            DefaultName = "Node";

            parentConnection = AddFlowInput("in");
            outConnection = AddOutput("out");

            DebugName = "";
            ShowDebug = false;
        }

        /// <summary>
        /// Virtual so subclasses can react when ShowDebug is set; the base only stores the flag.
        /// </summary>
        virtual protected void showDebugSet(bool value)
        {
            bShowDebug = value;
        }
        
        [Util.VisibleIf("ShowDebug")]
        [BlockProperty]
        public string DebugName { get; set; }

        [BlockProperty]
        public bool ShowDebug
        {
            get { return bShowDebug; }
            set
            {
                showDebugSet(value);
            }
        }

        protected string DefaultName
        {
            get { return defaultName; }
            // Also overwrites Text, so the last constructor in the chain to set DefaultName
            // decides the initial label.
            set
            {
                defaultName = value;
                Text = value;
            }
        }

        string name;
        [BlockProperty]
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                // Example: Name "Hello" on a BT_Echo gives Text "Hello ECHO"; an empty name falls
                // back to DefaultName.
                if (value == "")
                {
                    Text = DefaultName;
                }
                else
                {
                    Text = value + " " + shortDescription;
                }
                OnChanged();
            }
        }

        protected Connection parentConnection;
        protected Connection outConnection;

        protected string shortDescription;

        protected void SetResult(RunResult result, BehaviorTreeFlowResult value)
        {
            result.Set(outConnection, value);
        }
    }
}
