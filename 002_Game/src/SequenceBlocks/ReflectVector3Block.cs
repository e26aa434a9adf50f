/*
 * Sequence block that reflects the toReflect vector about a normal, writes the reflected vector to
 * result, and continues through out.
 */
using System;
using Ixtarex.Sequences;
using Connection = Ixtarex.Sequences.Connection;
using Ixtarex.Engine;

namespace Game.SequenceBlocks
{
    /* A SequenceBlock that computes the reflection of a Vector3 given as a parameter (toReflect). 
     * The function needs another Vector3 as a parameter, the normal.
     */
    [SequenceBlockAttribute("Reflect Vector3", "Action/Vector3 Operations")]
    class ReflectVector3Block : ActionBlock
    {
        public override string Text { get { return "Reflect"; } }
        Connection inConnection;
        Connection outConnection;
        Connection toReflectConnection;
        Connection normalConnection;

        Connection resultConnection;

        public ReflectVector3Block()
            : base()
        {
            this.inConnection = this.AddInput("in");
            this.outConnection = this.AddOutput("out");
            this.toReflectConnection = this.AddParameter("toReflect", typeof(Vector3), false);
            this.normalConnection = this.AddParameter("normal", typeof(Vector3), false);

            this.resultConnection = this.AddResult("result", typeof(Vector3));
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Both vectors must be wired; an unwired input throws rather than falling back to a
            // default value.
            if (!toReflectConnection.Connected || !normalConnection.Connected)
            {
                throw new SequenceException(this, "ReflectVector3Block must receive two Vector3 parameters.");
            }

            Vector3 toReflect = (Vector3)toReflectConnection.GetValue(context);
            Vector3 normal = (Vector3)normalConnection.GetValue(context);
            // The normal is normalized first, so its length does not matter; for example,
            // toReflect (1,-1,0) with normal (0,5,0) gives (1,1,0).
            Vector3 reflection = Vector3.Reflect(toReflect, normal.GetNormalized());

            if (resultConnection != null)
            {
                resultConnection.SetValue(reflection, context);
            }

            result.Set(outConnection, BehaviorTreeFlowResult.Success);
        }
    }
}
