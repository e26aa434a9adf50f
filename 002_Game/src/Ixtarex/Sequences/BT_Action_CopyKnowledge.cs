/*
 * Copies one blackboard entry to another key on the same blackboard, choosing how to copy by the
 * runtime type of the stored value. Init finds the owner's BlackBoardComponent once. Each Run
 * reads the entry under InputName, tests it against a fixed chain of type checks, and writes the
 * result under OuputName. Lists get a fresh outer list, ObservableInfos values are rebuilt through
 * their copying constructor, and a string is read as a game object name whose world position is
 * stored instead. The block reports Success only when the input key exists and one of these
 * branches handles its value.
 */
using Ixtarex.Collections;
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Ixtarex.Sequences
{
    [SequenceBlock("CopyKnowledge", "Behaviour Tree/Blackboard")]
    class BT_Action_CopyKnowledge : BT_ActionBlock
    {
        /// <summary>
        /// Set in Init from the script owner's game object; stays null when that object has no
        /// blackboard, and Run then fails.
        /// </summary>
        private Game.BlackBoardComponent BB = null;
        [BlockProperty]
        public Game.BlackBoardComponent.Keys InputName { get; set; }
        [BlockProperty]
        public Game.BlackBoardComponent.Keys OuputName { get; set; }

        /// <summary>
        /// Name-to-object cache for the string branch, kept for the life of this block instance;
        /// only successful lookups are stored, so a name that is not found is searched for again on
        /// every run.
        /// </summary>
        private Dictionary<string, GameObject> dicoNameGameObject = new Dictionary<string, GameObject>();

        public BT_Action_CopyKnowledge()
        {
            base.DefaultName = "CopyKnowledge";
			shortDescription = "CPY KL";
        }

        public override void Init(IScriptContext context)
        {
            base.Init(context);
            GameObject mainGO = context.GetScriptOwner().GetGameObject();
            BB = mainGO.GetComponent<Game.BlackBoardComponent>();
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Failure is the default, so a missing blackboard or a missing InputName entry both
            // end in Failure without writing anything.
            result.Set(this.outConnection, BehaviorTreeFlowResult.Failure);
            if (BB == null)
            {
                return;
            }

            if (BB.TryGetValue(InputName, out Game.BlackBoardComponent.Knowledge knowledg))
            {
                // Success is assumed once the key exists; branches that cannot handle the value
                // set Failure back explicitly.
                result.FlowResult = BehaviorTreeFlowResult.Success;

                // Vector3
                if (knowledg.obj is Vector3)
                {
                    Vector3 pos = (Vector3)knowledg.obj;
                    BB.AddKnowledge(OuputName, pos);
                    return;
                }

                // List<Vector3>
                if(knowledg.obj is List<Vector3>)
                {
                    // Tested before the generic IList branch, because a List<Vector3> is also an
                    // IList. The new list is a separate list object, so later additions or
                    // removals in either list do not affect the other.
                    List<Vector3> posList = (List<Vector3>)knowledg.obj;
                    List<Vector3> posListCopied = new List<Vector3>();
                    for(int i = 0; i < posList.Count; i++)
                    {
                        Vector3 pos = posList[i];
                        posListCopied.Add(pos);
                    }
                    BB.AddKnowledge(OuputName, posListCopied);
                    return;
                }

                if (knowledg.obj is Game.ObservableInfos)
                {
                    // Builds a new ObservableInfos from the stored one through its constructor
                    // that takes an ObservableInfos, so the output key gets its own instance.
                    Game.ObservableInfos node = new Game.ObservableInfos(knowledg.obj as Game.ObservableInfos);
                    BB.AddKnowledge(OuputName, node);
                    return;
                }

                // List<Game.ObservableInfos>
                if (knowledg.obj is List<Game.ObservableInfos>)
                {
                    List<Game.ObservableInfos> obsInfosList = (List<Game.ObservableInfos>)knowledg.obj;
                    List<Game.ObservableInfos> nodeListCopied = new List<Game.ObservableInfos>();
                    for (int i = 0; i < obsInfosList.Count; i++)
                    {
                        // Each element is rebuilt as in the single-value case, so a three-element
                        // input gives a new list of three new ObservableInfos.
                        nodeListCopied.Add(new Game.ObservableInfos(obsInfosList[i]));
                    }
                    BB.AddKnowledge(OuputName, nodeListCopied);
                    return;
                }

                // List<object>
                if (knowledg.obj is System.Collections.IList)
                {
                    // This branch only matches a list whose runtime type is List<object>. Any
                    // other list falls through and, if no later branch matches, the block
                    // reports Failure.
                    if (knowledg.obj is List<object>)
                    {
                        List<object> listObj = (List<object>)knowledg.obj;
                        // Only the outer list is new; each element is added as the same object
                        // reference.
                        List<object> listObjCopied = new List<object>();
                        for (int i = 0; i < listObj.Count; i++)
                        {
                            listObjCopied.Add(listObj[i]);
                        }
                        BB.AddKnowledge(OuputName, listObjCopied);
                        return;
                    }
                }
                //int
                if (knowledg.obj is int)
                {
                    int value = (int)knowledg.obj;
                    BB.AddKnowledge(OuputName, value);
                    return;
                }
                //float
                if (knowledg.obj is float)
                {
                    float value = (float)knowledg.obj;
                    BB.AddKnowledge(OuputName, value);
                    return;
                }

                //GameObject
                if (knowledg.obj is GameObject)
                {
                    // The GameObject itself is stored, so both keys refer to the same object.
                    GameObject go = (GameObject)knowledg.obj;
                    BB.AddKnowledge(OuputName, go);
                    return;
                }

                // It is a string of a game object's name
                if (knowledg.obj is string)
                {
                    GameObject go = null;
                    string goName = (string)knowledg.obj;
                    // A cache hit skips the scan. On a miss, the first child of the world root
                    // whose Name is exactly equal is used and cached.
                    if (!dicoNameGameObject.TryGetValue(goName, out go))
                    {
                        foreach (GameObject child in BB.World.Root.AllChildren)
                        {
                            if (child.Name == goName)
                            {
                                go = child;
                                dicoNameGameObject[goName] = child;
                                break;
                            }
                        }
                    }
                    if (go != null)
                    {
                        // Stores the object's WorldPosition at this moment, so the output key
                        // holds a position, not a GameObject.
                        BB.AddKnowledge(OuputName, go.WorldPosition);
                    }
                    else
                    {
                        // An unknown name overrides the earlier Success.
                        result.FlowResult = BehaviorTreeFlowResult.Failure;
                    }
                    return;
                }

                // Reached by any value type not handled above.
                result.FlowResult = BehaviorTreeFlowResult.Failure;
                return;
            }
        }
    }
}
