namespace Game
{
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Drops an event with ratios between 0 and 1 for different characters as the character progresses along the path. 
    /// </summary>
    [KeepInHeadlessMode(false)]
    [Component("Util/CharacterPathProgression", false)]
    class CharacterPathProgressionComponent : Component,
                                              ICharacterPathProgression
    {
        /// <summary>
        /// Ratios of the obstacles, from 0 to 1
        /// </summary>
        private float[] obstacleRatios;

        /// <summary>
        /// The enemy character that is progressed along the path, whose progress is compared with the player.
        /// </summary>
        private GameObject goToFollow;

        /// <summary>
        /// Latest player position.
        /// </summary>
        private Vector3 previousPlayerPosition;

        /// <summary>
        /// Latest enemy position.
        /// </summary>
        private Vector3 previousEnemyPosition;

        /// <summary>
        /// The path that the enemy goes through.
        /// </summary>
        private List<NeutralPathNodeComponent> path;

        /// <summary>
        /// Ratios of the path node positions, from 0 to 1.
        /// </summary>
        private float[] nodeRatios;

        /// <summary>
        /// How much have the characters progressed on the path, between 0 for the beginning of the path, and 1 for the ending.
        /// </summary>
        public event System.EventHandler<CharacterPathProgressionEventArgs> CharacterPathProgressionUpdateEvent;

        private HudComponent hud;

        /// <summary>
        /// Encounter component for subscribing to character spawn events
        /// </summary>
        public EncounterComponent Encounter { get; set; }

        private MainCharacterManagerComponent mainCharacterManager;

        /// <summary>
        /// The obstacle positions that will also be checked for their progress ratio on the path.
        /// One example is the checkpoint.
        /// </summary>
        public List<GameObject> Obstacles { get; set; } = new List<GameObject>();

        /// <summary>
        /// Needed for knowing when to spawn the character.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            hud = World.GetGlobalComponent<HudComponent>();

            // Don't update this component during sequences until the character has started running.
            Enabled = false;
            // Encounter must be assigned before start. The handler is added here and removed in
            // OnStop, so the two must stay paired.
            Encounter.PawnSpawnedEvent += PathProgressionCharacterSpawned;
        }

        public override void OnPostStart()
        {
            base.OnPostStart();

            // This can be null. The null-conditional chain below tolerates that, and the player
            // ratio then uses the last stored position, which starts as the zero vector.
            mainCharacterManager = World.EnumerateActiveComponents<MainCharacterManagerComponent>().FirstOrDefault();
        }

        /// <summary>
        /// Create an event containing the current progress ratios along the path.
        /// </summary>
        public override void OnPostUpdate()
        {
            base.OnPostUpdate();

            // Nothing is reported until a pawn has spawned. Once the followed pawn is disposed, no
            // further events are raised.
            if (goToFollow != null &&
                !goToFollow.IsDisposed())
            {
                Vector3? currentPlayerPosition = mainCharacterManager?.CharacterFollowed?.Transform.Position;
                Vector3 currentEnemyPosition = goToFollow.WorldPosition;

                // && binds tighter than ||. An event fires when the player exists and has moved,
                // or when the enemy has moved regardless of the player.
                if (currentPlayerPosition != null && currentPlayerPosition != previousPlayerPosition ||
                    currentEnemyPosition != previousEnemyPosition)
                {
                    if (currentPlayerPosition != null)
                    {
                        previousPlayerPosition = currentPlayerPosition.Value;
                    }
                    previousEnemyPosition = currentEnemyPosition;

                    // Obstacle ratios are computed once at spawn, and the same array instance goes
                    // out with every event.
                    CharacterPathProgressionUpdateEvent?.Invoke(this, new CharacterPathProgressionEventArgs(
                                                                    FindRatioOnPath(previousPlayerPosition), 
                                                                    FindRatioOnPath(previousEnemyPosition), 
                                                                    obstacleRatios));
                }
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            Encounter.PawnSpawnedEvent -= PathProgressionCharacterSpawned;
        }

        /// <summary>
        /// Set up the character to progress with. Needed for calculating the ratios.
        /// </summary>
        private void PathProgressionCharacterSpawned(object sender, PawnEventArgs e)
        {
            // Only the first spawned pawn is followed; later spawns are ignored.
            if (goToFollow == null)
            {
                goToFollow = e.Pawn;
                previousEnemyPosition = goToFollow.WorldPosition;

                path = new List<NeutralPathNodeComponent>();
                if (goToFollow.GetComponent<BlackBoardComponent>().TryGetValue(BlackBoardComponent.Keys.NodeList, out BlackBoardComponent.Knowledge knowledge) &&
                    knowledge.obj is List<NeutralPathNodeComponent> nodeList)
                {
                    // A new list is built from the blackboard list, so later changes to that list
                    // don't shift the node indices used here.
                    path = new List<NeutralPathNodeComponent>(nodeList);
                }

                // We have all we need now to run, so enable updating this component.
                Enabled = true;

                // Distances are 2D and start from the pawn's spawn position, so the first node's
                // ratio is above zero when it lies away from the spawn. Example: spawn to node0 is
                // 10 and node0 to node1 is 30, giving a total of 40 and ratios 0.25 and 1.0.
                float totalDistance = 0.0f;
                Vector3 previousPosition = goToFollow.WorldPosition;

                // Use <Tuple<NeutralPathNodes, float>> so we can filter invalid nodes without disrupting the indices and causing nodeRatios 
                // to not cover all nodes.
                List<System.Tuple<NeutralPathNodeComponent, float>> nodeDistances = new List<System.Tuple<NeutralPathNodeComponent, float>>();

                for (int index = 0; index < path.Count; index++)
                {
                    // A null node other than the last still gets an entry with the unchanged
                    // running total, so nodeRatios indices match path indices. A trailing null
                    // adds no entry.
                    if (path[index] != null)
                    {
                        totalDistance += previousPosition.Distance2D(path[index].GameObject.WorldPosition);
                        previousPosition = path[index].GameObject.WorldPosition;
                        // I need both the node and the distance at this node for calculation of ratios later.
                        nodeDistances.Add(System.Tuple.Create(path[index], totalDistance));
                    }
                    else
                    {
                        // Should not happen.
                        if (index + 1 < path.Count)
                        {
                            previousPosition = path[index + 1].GameObject.WorldPosition;

                            nodeDistances.Add(System.Tuple.Create(path[index], totalDistance));
                        }
                    }
                }

                // Each ratio is cumulative distance over total distance. A total of zero yields
                // NaN ratios.
                nodeRatios = nodeDistances.Select(x => x.Item2 / totalDistance).ToArray();

                obstacleRatios = new float[Obstacles.Count];

                // Set up obstacle ratios.
                for (int i = 0; i < Obstacles.Count; i++)
                {
                    // This needs path and nodeRatios, so it has to run after they are built.
                    obstacleRatios[i] = FindRatioOnPath(Obstacles[i].WorldPosition);
                }
            }
        }

        private float FindRatioOnPath(Vector3 position)
        {
            Vector3 nearestPointOnPath = Vector3.Zero;
            int chosenIndex = -1;

            float overallMinSqDistance = float.MaxValue;
            // Walks segments between consecutive nodes and skips any segment touching a null node.
            // With fewer than two nodes no segment exists and the result is 0.
            for (int index = 0, iterations = path.Count - 1; index < iterations; index++)
            {
                if (path[index] != null && path[index + 1] != null)
                {
                    // Find nearest point on segment between the current node and the next one.

                    Segment3 localSegment = new Segment3(path[index].GameObject.WorldPosition, path[index + 1].GameObject.WorldPosition);
                    Vector3 localNearestPoint = localSegment.NearestPointToPosition(position);
                    float localSqDistance = localNearestPoint.DistanceSq(position);
                    // Strict less-than means the earliest segment wins on ties.
                    if (localSqDistance < overallMinSqDistance)
                    {
                        overallMinSqDistance = localSqDistance;
                        nearestPointOnPath = localNearestPoint;

                        chosenIndex = index;
                    }
                }
            }

            if (chosenIndex != -1)
            {
                // Calculate the ratios, between a pair of nodes and a pair of ratios.
                float currentRatio = nodeRatios[chosenIndex];
                // On the last node index there is no next ratio, so that node's own ratio is
                // returned as is.
                if (chosenIndex < nodeRatios.Length - 1)
                {
                    float distanceBetweenNodes = path[chosenIndex + 1].GameObject.WorldPosition.Distance2D(path[chosenIndex].GameObject.WorldPosition);
                    // Interpolates by the 2D distance from the segment's start node. Example: node
                    // ratios 0.25 and 1.0, nodes 30 apart, nearest point 12 from the first gives
                    // 0.25 + 0.75 * 0.4 = 0.55.
                    currentRatio = GameMath.Lerp(nodeRatios[chosenIndex], nodeRatios[chosenIndex + 1],
                                            nearestPointOnPath.Distance2D(path[chosenIndex].GameObject.WorldPosition) / distanceBetweenNodes);
                }
                return currentRatio;
            }

            // Returned when no segment with two non-null nodes exists.
            return 0.0f;
        }
    }

    /// <summary>
    /// An event that happens when One Character has progressed along the path.
    /// Percentages are represented from 0.0f to 1.0f. 
    /// </summary>
    public class CharacterPathProgressionEventArgs : System.EventArgs
    {
        /// <summary>
        /// Player Character percent progress between start and end.
        /// </summary>
        public readonly float PlayerProgressRatio;

        /// <summary>
        /// Enemy Character percent progress between start and end.
        /// </summary>
        public readonly float EnemyProgressRatio;

        /// <summary>
        /// An array of ratios that represent the ratio of the path that the obstacles are on. Note that this doesn't count the distance the player has covered to get to the object.
        /// </summary>
        public readonly float[] ObstacleRatios;

        /// <summary>
        /// The obstacle array is stored by reference, not copied.
        /// </summary>
        public CharacterPathProgressionEventArgs(float playerProgressRatio, float enemyProgressRatio, float[] obstacleRatios)
        {
            PlayerProgressRatio = playerProgressRatio;
            EnemyProgressRatio = enemyProgressRatio;
            ObstacleRatios = obstacleRatios;
        }
    }
}
