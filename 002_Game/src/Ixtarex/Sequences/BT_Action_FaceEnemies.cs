/*
 * Turns the character to face the WaypointDir direction stored on its blackboard, and always
 * reports Success whether or not it turned.
 */
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;

namespace Ixtarex.Sequences
{
    [SequenceBlock("FaceEnemies", "Behaviour Tree/Actions/Movement")]
    internal class BT_Action_FaceEnemies : BT_ActionBlock
    {
        private Game.CharacterComponent character;
        private Game.BlackBoardComponent BB;

        /// <summary>
        /// Static, so one setting governs every FaceEnemies block; when it is false, Run never
        /// turns the character.
        /// </summary>
        [Debug("AI")]
        public static bool FaceInFormation { get; set; } = true;

        public BT_Action_FaceEnemies()
        {
            DefaultName = "FaceEnemies";
            shortDescription = "FACE";
        }

        public override void Init(IScriptContext context)
        {
            base.Init(context);
            var mainGO = context.GetScriptOwner().GetGameObject();
            character = mainGO.GetComponent<Game.CharacterComponent>();
            BB = character.BlackBoard;
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            result.Set(this.outConnection, BehaviorTreeFlowResult.Success);

            if (BB == null)
            {
                return;
            }

            // The stored value must be a Vector3; any other type under WaypointDir is ignored.
            if (FaceInFormation
                && BB.TryGetValue(Game.BlackBoardComponent.Keys.WaypointDir, out Game.BlackBoardComponent.Knowledge knowledge)
                && knowledge.obj is Vector3)
            {
                Vector3 orientation = (Vector3)knowledge.obj;
                // A zero vector gives no direction, and skipping a direction equal to the current
                // Front avoids turning again on every run.
                if (!orientation.IsZero && character.GameObject.Front != orientation)
                {
                    character.FaceCharacterInADirection(orientation);
                }
            }
        }
    }
}
