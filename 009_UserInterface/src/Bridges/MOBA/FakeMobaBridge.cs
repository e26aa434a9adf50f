/*
 * Turns room data from the game client component into room and player view objects for a
 * private-match UI, giving each member a preview champion and a level picked at random. Each
 * request method attaches a handler to a component event and then calls the matching native
 * method. The handler converts the event's room info and reports back through the caller's
 * callback. Room-list and room-ready handlers are kept in fields and stay attached until they are
 * replaced or removed by Quit, JoinRoomRequest, LeaveRoomRequest or StartGameRequest. Create and
 * join handlers remove themselves after their first event. Rooms is the shared cache that these
 * handlers fill and GetPlayerList reads.
 */
using System.Collections.Generic;

namespace UserInterface.Bridges.MOBA
{
    using System;
    using Game;
    using Managers;
    using PlayerProfile;
    using PlayerProfile.VO;
    using VO;
    using Multiplayer.VO;

    public class FakeMobaBridge : Bridge
    {
        /// <summary>
        /// Source of every room event and native call in this bridge; it is resolved once in the
        /// constructor from the stage world's global components.
        /// </summary>
        Game.GameClientComponent _gameClientComponent;
        public List<PlayerVO> Players { get; set; }
        /// <summary>
        /// Cache of converted rooms. GetRoomListRequest clears and refills it, while the
        /// room-ready, create and join handlers only append, so one room id can appear more than
        /// once.
        /// </summary>
        public List<MobaRoomVO> Rooms { get; set; }

        /// <summary>
        /// Hero ids passed to InventoryBridge.GetPreviewChampion so that each room member gets a
        /// preview champion picked at random.
        /// </summary>
        private string[] fakeHeroIds = new[]{"bountyhunter_fire", "dragonguard_nature_awk", "faerie_water_awk", "archergirl_water_awk", "dragonguard_fire_awk", "archergirl_fire_awk", "dryad_water", "archergirl_nature_awk", "boonsister_fire", "boonsister_nature", "dinorider_nature_awk", "faerie_fire_awk", "dinorider_fire_awk", "dinorider_water_awk", "faerie_nature_awk", "bountyhunter_water", "bountyhunter_nature", "candygirl_fire", "candygirl_water", "candygirl_nature", "dryad_nature", "skandengine_fire", "invoker_water_awk", "invoker_fire_awk", "symbiot_nature", "symbiot_water", "dryad_fire", "boonsister_water", "dragonguard_water_awk"};

        public FakeMobaBridge(RootManager root)
            : base(root)
        {
            this.Players = new List<PlayerVO>();
            this.Rooms = new List<MobaRoomVO>();

            this._gameClientComponent = this.Stage.World.GetGlobalComponent<GameClientComponent>();
        }

        public override void Destroy()
        {

        }
        /// <summary>
        /// Kept in a field so that the next GetRoomListRequest, Quit, JoinRoomRequest or
        /// StartGameRequest can detach exactly this delegate.
        /// </summary>
        EventHandler<List<GameClientComponent.UIRoomInfo>> OnRoomListReadyHandler;
        public void GetRoomListRequest(Action callback)
        {
            // Detaches the handler from any earlier call first, so repeated requests do not stack
            // handlers and earlier callbacks stop firing.
            this._gameClientComponent.OnRoomListReady -= this.OnRoomListReadyHandler;
            this.OnRoomListReadyHandler = delegate(object sender, List<GameClientComponent.UIRoomInfo> e)
            {
                // The list event carries the whole room list, so the cache is rebuilt rather than
                // merged; an empty list leaves Rooms empty.
                this.Rooms.Clear();

                foreach (var element in e)
                {
                    var newRoomVO = new MobaRoomVO();

                    newRoomVO.RoomId = element.roomId;
                    newRoomVO.Players = new List<PlayerVO>();
                    newRoomVO.Capacity = element.capacity;
                    newRoomVO.OwnerId = element.ownerFedId;
                    newRoomVO.OwnerName = element.owner;

                    foreach (var room in element.roomMembers)
                    {
                        System.Random random = new System.Random();
                        int index = random.Next(0, this.fakeHeroIds.Length - 1);

                        var newPlayerVO = new PlayerVO();
                        newPlayerVO.FedId = room.ClientId;
                        newPlayerVO.PlayerChampionVo = Root.GetBridge<InventoryBridge>().GetPreviewChampion(fakeHeroIds[index]);
                        // The upper bound of Random.Next is exclusive, so random.Next(5, 30)
                        // yields levels from 5 to 29.
                        newPlayerVO.PlayerLevel = random.Next(5, 30);
                        newPlayerVO.PlayerName = room.Name;
                        newRoomVO.Players.Add(newPlayerVO);
                    }

                    this.Rooms.Add(newRoomVO);
                }

                if (callback != null)
                {
                    callback();
                }
            };

            // Subscribing before the native call lets the new handler catch the response. The
            // handler stays attached, so each later list event rebuilds Rooms and calls callback
            // again.
            this._gameClientComponent.OnRoomListReady += this.OnRoomListReadyHandler;
            this._gameClientComponent.NativeGetPrivateMatchRoomsList();
        }

        public void Quit()
        {
            // Only the room-list handler is detached; a room-ready handler from
            // GetPlayerListRequest stays attached.
            this._gameClientComponent.OnRoomListReady -= this.OnRoomListReadyHandler;
            this._gameClientComponent.NativeOnQuitPrivateMatchRoomsList();
        }

        public List<PlayerVO> GetPlayerList(string roomId)
        {
            // Returns an empty list when no cached room has this id.
            var room = this.Rooms.Find(x => x.RoomId == roomId);
            // Find returns the first match, so when a room id was cached more than once, the
            // earliest entry's players are returned.
            return room != null ? room.Players : new List<PlayerVO>();
        }

        /// <summary>
        /// Room-ready handler, held the same way as OnRoomListReadyHandler; it is detached by the
        /// next GetPlayerListRequest, LeaveRoomRequest or StartGameRequest.
        /// </summary>
        EventHandler<GameClientComponent.UIRoomInfo> OnRoomReadyHandler;
        public void GetPlayerListRequest(Action<MobaRoomVO> callback)
        {
            this._gameClientComponent.OnRoomReady -= this.OnRoomReadyHandler;

            this.OnRoomReadyHandler = delegate(object sender, GameClientComponent.UIRoomInfo e)
            {
                var room = e;

                MobaRoomVO newRoomVO = null;

                // A null room info still invokes callback, passing null, and adds nothing to
                // Rooms.
                if(e != null)
                {
                    newRoomVO = new MobaRoomVO();

                    newRoomVO.RoomId = room.roomId;
                    newRoomVO.Players = new List<PlayerVO>();
                    newRoomVO.Capacity = room.capacity;
                    newRoomVO.OwnerId = room.ownerFedId;
                    newRoomVO.OwnerName = room.owner;
                    foreach (var element in room.roomMembers)
                    {
                        System.Random random = new System.Random();
                        int index = random.Next(0, this.fakeHeroIds.Length - 1);

                        var newPlayerVO = new PlayerVO();
                        newPlayerVO.FedId = element.ClientId;
                        newPlayerVO.PlayerChampionVo = Root.GetBridge<InventoryBridge>().GetPreviewChampion(fakeHeroIds[index]);
                        newPlayerVO.PlayerLevel = random.Next(5, 30);
                        newPlayerVO.PlayerName = element.Name;
                        newRoomVO.Players.Add(newPlayerVO);
                    }

                    // Appends without removing an older entry with the same RoomId, so repeated
                    // room-ready events add entries that GetPlayerList never reaches.
                    this.Rooms.Add(newRoomVO);
                }

                if (callback != null)
                {
                    callback(newRoomVO);
                }
            };

            this._gameClientComponent.OnRoomReady += this.OnRoomReadyHandler;
            this._gameClientComponent.NativeGetPrivateMatchRoomInfos();
        }

        public void CreateRoomRequest(Action<MobaRoomVO> callback)
        {
            // Set to null first so the lambda can refer to its own variable and unsubscribe
            // itself.
            EventHandler<GameClientComponent.UIRoomInfo> OnRoomCreatedHandler = null;

            OnRoomCreatedHandler = (object sender, GameClientComponent.UIRoomInfo e) => 
            {
                // Removing itself on the first event makes this a one-shot handler; each
                // CreateRoomRequest attaches its own.
                this._gameClientComponent.OnRoomCreated -= OnRoomCreatedHandler;

                var room = e;

                MobaRoomVO newRoomVO = null;

                if (e != null)
                {
                    newRoomVO = new MobaRoomVO();

                    newRoomVO.RoomId = room.roomId;
                    newRoomVO.Players = new List<PlayerVO>();
                    newRoomVO.Capacity = room.capacity;
                    newRoomVO.OwnerId = room.ownerFedId;
                    newRoomVO.OwnerName = room.owner;
                    foreach (var element in room.roomMembers)
                    {
                        System.Random random = new System.Random();
                        int index = random.Next(0, this.fakeHeroIds.Length - 1);

                        var newPlayerVO = new PlayerVO();
                        newPlayerVO.FedId = element.ClientId;
                        newPlayerVO.PlayerChampionVo = Root.GetBridge<InventoryBridge>().GetPreviewChampion(fakeHeroIds[index]);
                        newPlayerVO.PlayerLevel = random.Next(5, 30);
                        newPlayerVO.PlayerName = element.Name;
                        newRoomVO.Players.Add(newPlayerVO);
                    }

                    this.Rooms.Add(newRoomVO);
                }

                if (callback != null)
                {
                    callback(newRoomVO);
                }
            };

            this._gameClientComponent.OnRoomCreated += OnRoomCreatedHandler;

            // An empty anonymous object is passed as the argument; room details come back only
            // through OnRoomCreated.
            this._gameClientComponent.NativeCreatePrivateRoom(new { });
        }

        public void JoinRoomRequest(string roomId, Action<MobaRoomVO> callback)
        {
            EventHandler<GameClientComponent.UIRoomInfo> OnRoomJoinedHandler = null;

            OnRoomJoinedHandler = (object sender, GameClientComponent.UIRoomInfo e) => 
            {
                // One-shot, like the create handler: it is removed before the joined room is
                // converted.
                this._gameClientComponent.OnRoomJoined -= OnRoomJoinedHandler;

                var room = e;

                MobaRoomVO newRoomVO = null;

                if (e != null)
                {
                    newRoomVO = new MobaRoomVO();

                    newRoomVO.RoomId = room.roomId;
                    newRoomVO.Players = new List<PlayerVO>();
                    newRoomVO.Capacity = room.capacity;
                    newRoomVO.OwnerId = room.ownerFedId;
                    newRoomVO.OwnerName = room.owner;
                    foreach (var element in room.roomMembers)
                    {
                        System.Random random = new System.Random();
                        int index = random.Next(0, this.fakeHeroIds.Length - 1);

                        var newPlayerVO = new PlayerVO();
                        newPlayerVO.FedId = element.ClientId;
                        newPlayerVO.PlayerChampionVo = Root.GetBridge<InventoryBridge>().GetPreviewChampion(fakeHeroIds[index]);
                        newPlayerVO.PlayerLevel = random.Next(5, 30);
                        newPlayerVO.PlayerName = element.Name;
                        newRoomVO.Players.Add(newPlayerVO);
                    }

                    this.Rooms.Add(newRoomVO);
                }

                if (callback != null)
                {
                    callback(newRoomVO);
                }
            };

            // Detaching the room-list handler before joining means a later list event can no
            // longer clear Rooms and drop the joined room that the handler appends.
            this._gameClientComponent.OnRoomListReady -= this.OnRoomListReadyHandler;

            this._gameClientComponent.OnRoomJoined += OnRoomJoinedHandler;

            this._gameClientComponent.NativeJoinPrivateMatchRoom(roomId);
        }

        public void LeaveRoomRequest(Action callback)
        {
            // Only the room-ready handler is detached here; a room-list handler that is still
            // attached keeps reacting to list events.
            this._gameClientComponent.OnRoomReady -= this.OnRoomReadyHandler;

            this._gameClientComponent.NativeExitPrivateMatchRoom();

            // The callback runs right after the native call, without waiting for any event that
            // confirms the exit.
            if(callback != null)
            {
                callback();
            }
        }

        public void StartGameRequest()
        {
            // Both persistent handlers are removed, so room events after the match starts no
            // longer touch Rooms or call earlier callbacks.
            this._gameClientComponent.OnRoomReady -= this.OnRoomReadyHandler;
            this._gameClientComponent.OnRoomListReady -= this.OnRoomListReadyHandler;

            this._gameClientComponent.NativeOnStartPrivateMatch();
        }
    }
}
