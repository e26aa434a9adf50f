/*
 * Behaviour-tree action node that only changes the default label to Action.
 */
using System;

namespace Ixtarex.Sequences
{
    public class BT_ActionBlock : BT_NodeBlock
    {
        public BT_ActionBlock()
            : base()
        {
            DefaultName = "Action";
        }
    }
}
