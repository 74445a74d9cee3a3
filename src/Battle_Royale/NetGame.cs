/*
 * Connects to Photon, finds or creates a battle room, and tracks who is in the match and which
 * side each character is on, so it can decide when the local player has won or lost. On connect it
 * either starts a match or shows the main menu. StartGame creates a room directly, while the lobby
 * path (JoinLobby, then a room list update, then Test) joins the fullest matching room or creates
 * a new one. When a character spawns it is registered in players and byId and queued in common.
 * UpdateCharacterArray later sorts it into allies or enemies by group ID, and deaths, despawns and
 * disconnects remove it; once no enemies are left while the local character lives, DoReward pays
 * out and shows victory. Leave and Disconecct tear all of this state down and reload the menu map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using ExitGames.Client.Photon;

using UnityEngine;

namespace Battle_Royale
{
    public class NetGame : BaseObj, IPunCallbacks, INetGame
    {
        /// <summary>
        /// Room property keys. Mode and version are published to the lobby and filtered on by Test.
        /// The timestamp is read only after joining, in OnJoinedRoom.
        /// </summary>
        private const string VERSION_KEY = "v";
        private const string TIMESTAMP_KEY = "t";
        private const string MODE_KEY = "m";

        /// <summary>
        /// players holds every registered Player, including the local one. otherPlayers holds only
        /// remote and bot players, which Leave and Disconecct despawn.
        /// </summary>
        private List<Player> players = new List<Player>();
        private List<Player> otherPlayers = new List<Player>();
        /// <summary>
        /// Human players are keyed by the character's OwnerId and bots by the character's ViewId.
        /// Lookups by a Photon player ID (OnPhotonPlayerDisconnected) and by bot view ID (KickBot)
        /// rely on this.
        /// </summary>
        private Dictionary<int, Player> byId = new Dictionary<int, Player>();

        /// <summary>
        /// Every spawned character starts in common. UpdateCharacterArray moves it out into allies
        /// (same group ID as the local character) or enemies (any other group). Targets and
        /// AlliesCount are the sizes of the last two lists.
        /// </summary>
        private List<Character> common = new List<Character>();
        private List<Character> enemies = new List<Character>();
        private List<Character> allies = new List<Character>();

        private IGroupIDCreator _idCreator = new GroupIDCreatorSquad(2);
        private List<Character> queue = new List<Character>();
        /// <summary>
        /// Starts as an empty array so Test and the room count log work before the first room list
        /// arrives.
        /// </summary>
        private RoomInfo[] _rooms = new RoomInfo[0];

        private bool _isInitedID = false;

        private EventHandler disconnectedHandler;

        /// <summary>
        /// Custom accessors for the Disconnected event, raised at the end of Disconecct.
        /// </summary>
        public event EventHandler Disconnected
        {
            add
            {
                // Lock-free add: read the current delegate, then swap in the combined one only if
                // the field still holds what was read. Otherwise retry with the newer value, so a
                // concurrent add or remove is never lost.
                EventHandler eventHandler = disconnectedHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref disconnectedHandler, (EventHandler)Delegate.Combine(eventHandler2, value), eventHandler);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                // Same compare-and-swap retry as in add, using Delegate.Remove.
                EventHandler eventHandler = disconnectedHandler;
                EventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref disconnectedHandler, (EventHandler)Delegate.Remove(eventHandler2, value), eventHandler);
                }
                while (eventHandler != eventHandler2);
            }
        }

        private PlayerSelf selfPlayer;
        /// <summary>
        /// Set only when victory has been shown, so a second DoReward in the same match returns
        /// early. Leave and Disconecct clear it.
        /// </summary>
        private bool doReward_flag;

        /// <summary>
        /// Lets one room list update run Test per lobby join. OnReceivedRoomListUpdate clears it,
        /// and OnJoinedLobby sets it again.
        /// </summary>
        private bool canStart = true; 

        /// <summary>
        /// Packs major and minor into one integer; build and revision are dropped. For example,
        /// "1.5.3" gives 1*1000000 + 5 = 1000005, the same as "1.5". This value is used as the
        /// connect version, the room's version property and the version filter in Test, so only
        /// clients with equal major and minor meet.
        /// </summary>
        private static int GetVersion()
        {
            var version = new Version(Application.version);
            var versionCode = version.Major * 1000000 + version.Minor;
            return versionCode;
        }

        /// <summary>
        /// Despite its name, this raises the character data's CountPlay counter, not Kills.
        /// DoReward calls it once per payout, and Leave reads CountPlay to decide on the rate
        /// prompt.
        /// </summary>
        public void IncrementSelfPlayerKills()
        {
            if (selfPlayer != null && selfPlayer.Character != null) selfPlayer.Character.Data.CountPlay += 1;
        }
        public int GetSelfPlayerKills()
        {
            if (selfPlayer != null) return selfPlayer.Kills;
            return 0;
        }
        public void ResetSelfKills()
        {
            if (selfPlayer != null) selfPlayer.ResetKills();
        }

        public bool IsSelfPlayerAlive()
        {
            return selfPlayer != null && selfPlayer.Character.NotDead;
        }

        public PlayerSelf SelfPlayer
        {
            get { return this.selfPlayer; }
        }

        public List<Player> Players
        {
            get { return this.players; }
        }

        public List<Player> OtherPlayers
        {
            get { return this.otherPlayers; }
        }

        /// <summary>
        /// Returns null when the ID was never registered or after byId was cleared by Leave or
        /// Disconecct.
        /// </summary>
        public Player Get(int ownerId)
        {
            if (byId.ContainsKey(ownerId))
            {
                return byId[ownerId];
            }

            return default(Player);
        }

        /// <summary>
        /// Count of characters currently classified as enemies. Reaching zero while the local
        /// character lives is the win condition checked throughout.
        /// </summary>
        public int Targets
        {
            get { return enemies.Count; }
        }

        public int AlliesCount
        {
            get { return allies.Count; }
        }

        /// <summary>
        /// Entry point: connects to Photon, sets a unique network name and loads the menu map
        /// without ads.
        /// </summary>
        public void Go()
        {
            // With auto-join off, the lobby is entered only through an explicit JoinLobby, so a
            // connection alone does not trigger a room list update and matchmaking.
            PhotonNetwork.autoJoinLobby = false;
            // The connection version string is the packed integer, as in the reconnect in
            // OnDisconnectedFromPhoton.
            PhotonNetwork.ConnectUsingSettings(GetVersion().ToString());

            this.UpdateNick();

            // Keeps the network name in step with later nick changes. Each change produces a fresh
            // suffix.
            Boot.Data.OnNickChanged += () =>
            {
                this.UpdateNick();
            };

            this.LoadMapMenu(false);
        }

        private void UpdateNick()
        {
            // A new GUID is appended on every call, so two players with the same profile nick
            // still get distinct network names.
            PhotonNetwork.playerName = Boot.Data.Profile.nick + "##" + Guid.NewGuid();
        }

        /// <summary>
        /// Loads the menu map. Once it is ready, the callback hides in-game UI, optionally checks
        /// for an ad, flushes analytics and eases the main camera's FOV back.
        /// </summary>
        private void LoadMapMenu(bool isShowAds = true)
        {
            Boot.LoadMapMenu((map) =>
            {
                Boot.UIRoot.BlackHideGints();

                // An ad is checked only when ads are not turned off in the profile and the caller
                // asked for one. Go and Leave pass false, Disconecct passes true.
                if (!Boot.Data.Profile.adsOff)
                    if (isShowAds)
                    {
                        Boot.Get<PeriodicAdShower>().CheckShow();
                    }
                    

                Boot.Analytics.Flush();
                Boot.CamMain.ResetFovSmoothly();
            });
        }
        public void OnPhotonMaxCccuReached()
        {
            Debug.LogError("Photon Max Cccu Reached");
        }

        public void OnFailedToConnectToPhoton(DisconnectCause cause)
        {
            Debug.LogError("Failed To Connect To Photon " + cause);
        }

        public void OnConnectedToPhoton()
        {
            Debug.Log("Connected To Photon");
        }

        public void OnConnectionFail(DisconnectCause cause)
        {
            Debug.LogError("Photon Connection Failed " + cause);
        }

        /// <summary>
        /// Tears down match state, then reconnects at once with the same packed version string that
        /// Go uses.
        /// </summary>
        public void OnDisconnectedFromPhoton()
        {
            Disconecct();
            PhotonNetwork.ConnectUsingSettings(GetVersion().ToString());
        }

        /// <summary>
        /// Re-arms matchmaking so the next room list update after entering the lobby runs Test.
        /// </summary>
        public void OnJoinedLobby()
        {
            canStart = true; 
        }

        /// <summary>
        /// Lobby matchmaking: picks the best room from the cached list, or creates one, then leaves
        /// the lobby.
        /// </summary>
        private void Test()
        {
            RoomInfo bestRoom = null;
            var clientVersion = GetVersion();

            if (_rooms.Count() > 0)
            {
                // A candidate must be visible, open, and carry mode and version properties equal
                // to this client's game mode and packed version. Rooms closed by the stale check
                // in OnJoinedRoom drop out here.
                IEnumerable<RoomInfo> rooms = _rooms.Where(
                    (room) =>
                    {
                        return room.IsVisible &&
                            room.IsOpen &&
                            room.CustomProperties.ContainsKey(MODE_KEY) && ((int)room.CustomProperties[MODE_KEY]) == (int)Boot.GameModeHandler.GameMode && 
                            room.CustomProperties.ContainsKey(VERSION_KEY) && ((int)room.CustomProperties[VERSION_KEY]) == clientVersion;
                    });

                if (rooms.Count() > 0)
                {
                    // Keeps the room with the most players. Because the comparison is strict, ties
                    // go to the later room: counts 3, 5, 5 select the third room.
                    bestRoom = rooms.Aggregate((room, nextRoom) => room.PlayerCount > nextRoom.PlayerCount ? room : nextRoom);
                }
            }

            // Falls back to creating a room when nothing matched or the chosen room is already
            // full. For example, 8 of 8 players leads to CreateRoom rather than a join that would
            // fail.
            if (bestRoom == null || bestRoom.PlayerCount >= bestRoom.MaxPlayers || !bestRoom.IsOpen) 
            { 
                this.CreateRoom();
            }
            else
            {
                PhotonNetwork.JoinRoom(bestRoom.Name);
            }

            // Left right after the join or create request, so no further room list updates arrive
            // during the match.
            PhotonNetwork.LeaveLobby();
        }
        public void OnLeftLobby()
        {
            Debug.Log("Photon Left Lobby");
        }

        public void OnLeftRoom()
        {
            Debug.Log("Photon Left Room");
        }

        public void OnCreatedRoom()
        {
            Debug.Log("Photon Created Room " + PhotonNetwork.room.Name);
        }

        public void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
            Debug.LogError("Photon Create Room Failed " + codeAndMsg[0] + " " + codeAndMsg[1]);
        }

        public void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
            Debug.LogError("Photon Join Room Failed " + codeAndMsg[0] + " " + codeAndMsg[1]);
        }

        public void UpdateAlianceUI()
        {
            foreach (var ally in allies)
            {
                ally.UpdateGroup();
            }
        }

        /// <summary>
        /// Clears the offline UI. With SkipMenu set the match starts immediately; otherwise the
        /// main menu is shown and waits for the player.
        /// </summary>
        public void OnConnectedToMaster()
        {
            Debug.Log("[*&^%$#@!`] ******Photon Callback******** OnConnectedToMaster " + PhotonNetwork.CloudRegion);
            Boot.UIRoot.SetOffline(false);
            if (Boot.Starter.SkipMenu)
            {
                StartGame();
            }
            else
            {
                Boot.UIRoot.SetMenuMain();
            }
        }

        /// <summary>
        /// Begins a match. It puts the UI behind a black screen and refreshes the match counters
        /// before requesting a room.
        /// </summary>
        public void StartGame()
        {
            // Peer tuning: a 25000 ms disconnect timeout, up to 3 quick resends, and an allowance
            // of 10 for send counts.
            PhotonNetwork.networkingPeer.DisconnectTimeout = 25000;
            PhotonNetwork.networkingPeer.QuickResendAttempts = 3;
            PhotonNetwork.networkingPeer.SentCountAllowance = 10;

            _isOfflineBotGame = true;
            var uiRoot = Boot.UIRoot;
            Debug.Log("[*&^%$#@!] NetGame->StartGame Trying *************** SetBlack ***************\n");
            uiRoot.SetBlack();
            Debug.Log("[*&^%$#@!] NetGame->StartGame Trying *************** UpdateGroup ***************\n");
            UpdateGroup();

            // playAlone is set to true just before the check, so this method creates its own room
            // and does not go through the lobby.
            Boot.Starter.playAlone = true;
            if (Boot.Starter.playAlone)
            { Debug.Log("[*&^%$#@!] NetGame->StartGame Trying *************** CreateRoom ***************\n"); CreateRoom(); }
            else { Debug.Log("[*&^%$#@!] NetGame->StartGame Trying *************** JoinLobby ***************\n"); PhotonNetwork.JoinLobby(); }
        }

        /// <summary>
        /// If a random join fails, a new room is created instead.
        /// </summary>
        public void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            Debug.Log("Photon Random Join Failed " + codeAndMsg[0] + " " + codeAndMsg[1]);
            UpdateGroup();
            CreateRoom();
        }

        /// <summary>
        /// Creates a room tagged with the current game mode, the creation time (later used by the
        /// stale check in OnJoinedRoom) and the packed client version.
        /// </summary>
        private void CreateRoom()
        {
            var unixTimeStamp = TimeUtil.GetUnixTimeStamp();

            var roomPropsTable = new ExitGames.Client.Photon.Hashtable();
            roomPropsTable.Add(MODE_KEY, (int)Boot.GameModeHandler.GameMode);
            roomPropsTable.Add(TIMESTAMP_KEY, unixTimeStamp);
            roomPropsTable.Add(VERSION_KEY, GetVersion());
            

            // TTLs are in milliseconds, so a leaving player or an empty room is kept only briefly.
            // Only mode and version are listed for the lobby, which is what Test filters on.
            var roomOptions = new RoomOptions()
            {
                MaxPlayers = Boot.Starter.maxPlayers,
                PlayerTtl = 500,
                EmptyRoomTtl = 100,                
                CustomRoomPropertiesForLobby = new string[]{ MODE_KEY, VERSION_KEY },
                CustomRoomProperties = roomPropsTable,
            };

            // A null name lets the Photon server assign a unique room name.
            PhotonNetwork.CreateRoom(null, roomOptions, null);
        }

        /// <summary>
        /// Closes the network connection of the Photon player behind each character in the enemies
        /// list.
        /// </summary>
        public void KickAll()
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                Character curChar = enemies[i];
                PhotonPlayer curPlayer = curChar.GetPhotonPlayer();
                PhotonNetwork.CloseConnection(curPlayer);
            }
        }

        /// <summary>
        /// Loads the battle map first. Only then does it decide between abandoning a stale room and
        /// spawning the local character.
        /// </summary>
        public void OnJoinedRoom()
        {
            Debug.Log("Joined Room " + PhotonNetwork.room.Name);
            if (Boot.Starter.playAlone) 
                Debug.Log("[*&^%$#@!] NetGame->OnJoinedRoom, try play alone");
            Debug.Log("[*&^%$#@!] NetGame->OnJoinedRoom, stub for play alone **\n");
            Boot.LoadMapBattle((map) =>
            {
                // Rooms without a timestamp skip the age check and spawn directly.
                if (PhotonNetwork.room.CustomProperties.ContainsKey(TIMESTAMP_KEY))
                {
                    var unixTime = (int)PhotonNetwork.room.CustomProperties[TIMESTAMP_KEY];
                    var unixTimestamp = TimeUtil.GetUnixTimeStamp();
                    var dt = unixTimestamp - unixTime;
                    // A room older than 120 seconds counts as stale. For example, created at 1000
                    // and joined at 1130 gives dt = 130, so the room is abandoned.
                    if (dt > 120)
                    {
                        
                        // Hiding and closing the room removes it from the candidates other clients
                        // see in Test.
                        PhotonNetwork.room.IsVisible = false;
                        PhotonNetwork.room.IsOpen = false;
                        Debug.Log("##################  timestamp  " + PhotonNetwork.room.Name + " " + unixTimestamp + " " + dt);
                        // After 3 seconds the game is left, and 2 seconds later a fresh StartGame
                        // begins the matchmaking again.
                        Boot.WaitTime(3f, () => 
                        {
                            Boot.UIRoot.LeaveGame();
                            Debug.Log("##################  10 sec ");
                            Boot.WaitTime(2f, () => { StartGame(); });
                        });
                        return;
                    }
                }
                SpawnChar();
                
            });
        }

        private Coroutine borCoroutine;
        private bool _isOfflineBotGame;

        public bool IsOfflineBotGame
        {
            get { return _isOfflineBotGame; }
        }

        /// <summary>
        /// Marks the match as a bot match and runs AddBots as a coroutine, keeping the handle so
        /// StopAddBots can stop it.
        /// </summary>
        public void StartAddBots()
        {
           
            Debug.Log("[*&^%$#@!] NetGame->StartAddBots .._stage"); 
            _isOfflineBotGame = true;

            borCoroutine = StartCoroutine(AddBots());
        }

        public void StopAddBots()
        {
            _isOfflineBotGame = false;

            if (borCoroutine != null) StopCoroutine(borCoroutine);
        }

        /// <summary>
        /// Spawns bots one at a time as room scene objects, with a random pause between spawns.
        /// </summary>
        private IEnumerator AddBots()
        {
            Debug.Log("[*&^%$#@!] NetGame->AddBots .._stage");
            int i = 0;
            int botCount = 1;
            // Int Random.Range excludes its upper bound, so the +1 makes maxBots reachable; for
            // example 3..5 yields 3, 4 or 5. Devices reporting 1024 MB or less always get 10.
            if (SystemInfo.systemMemorySize > 1024)

                botCount = UnityEngine.Random.Range(Boot.Starter.minBots, Boot.Starter.maxBots + 1);
            else    
                botCount = 10;
            // Keeps adding only while the stage is below Leaders in enum order and is not Created.
            // It also stops once botCount bots are spawned.
            while (Boot.Stager.Stage < BattleStage.Leaders && Boot.Stager.Stage != BattleStage.Created)
            {
                if (i >= botCount) break;
                // Bot spawn slots start after those taken by real players. With 2 players in the
                // room, bots use slots 2, 3 and so on, while players used 0 and 1 via SpawnChar.
                var spawn = Boot.MapBattle.PlayerSpawns[i + PhotonNetwork.playerList.Length];
                var startPos = spawn.transform.position + (Vector3)UnityEngine.Random.insideUnitCircle * 3.0f;

                 PhotonNetwork.InstantiateSceneObject("BotCharacter", startPos, spawn.transform.rotation, 0, null);
                ++i;

                var waitTime = Boot.Data.Game.botSystem.botAddPeriod;
                // Equals period times 2r for a random r in 0..1, so the pause is uniform between 0
                // and twice the period and averages one period; a period of 4 gives 0 to 8
                // seconds.
                waitTime = (waitTime + (UnityEngine.Random.value * 2 - 1) * waitTime);

                yield return new WaitForSeconds(waitTime);
            }
        }

        /// <summary>
        /// Spawns the local networked character near the spawn slot that matches the current room
        /// size.
        /// </summary>
        private void SpawnChar()
        {
            // The player list length includes the local player, so the first player in a room uses
            // slot 0 and the second uses slot 1.
            PlayerSpawn spawn = Boot.MapBattle.PlayerSpawns[PhotonNetwork.playerList.Length - 1];
            Vector2 offset = UnityEngine.Random.insideUnitCircle * 3.0f;
            // The y offset is 5, so the character starts above the spawn point and drops.
            Vector3 startPos = spawn.transform.position + new Vector3(offset.x, 5f, offset.y);

            PhotonNetwork.Instantiate("Character", startPos, spawn.transform.rotation, 0);
        }

        /// <summary>
        /// Called for every character that appears, local, remote or bot. It builds or reuses the
        /// owning Player, registers it and queues the character for side assignment.
        /// </summary>
        public void OnCharSpawned(Character character)
        {
            if (character.IsMine)
            {
                // The first local spawn creates the PlayerSelf and registers it. A later local
                // spawn (a respawn) only attaches the new character to the existing PlayerSelf.
                if (selfPlayer == null)
                {
                    Player player = Boot.Get<PlayerSelf>();

                    players.Add(player);
                    if (!byId.ContainsKey(character.OwnerId)) byId.Add(character.OwnerId, player);

                    selfPlayer = player as PlayerSelf;
                    player.SetChar(character);
                    // The black screen is lifted 10 frames after the local character attaches.
                    Boot.WaitFrames(10, () =>
                    {
                        Boot.Get<UIBlack>().Deactivate();
                    });
                }
                else
                {
                    selfPlayer.SetChar(character);
                }
            }
            else
            {
                Player player = character.IsBot ? (Player)Boot.Spawn<BotPlayer>() : Boot.Spawn<Player>();
                players.Add(player);

                // Bots are keyed by view ID and humans by owner ID, matching the lookups in
                // KickBot and OnPhotonPlayerDisconnected.
                int id = character.IsBot ? character.ViewId : character.OwnerId;

                // If the key already exists, the first registration is kept, but the new Player is
                // still added to players and otherPlayers.
                if (!byId.ContainsKey(id)) byId.Add(id, player);

                otherPlayers.Add(player);

                player.SetChar(character);

                UpdateGroup();
            }

            // Every character, including the local one, is queued in common until
            // UpdateCharacterArray can sort it.
            AddCharacter(character);
            UpdateGroup();
        }

        private void AddCharacter(Character character)
        {
            common.Add(character);
        }

        /// <summary>
        /// Pays out, as a game with no killer, if no enemies remain when this is called.
        /// </summary>
        public void Reincarnation(Character character)
        {
            if (Targets == 0)
            {
                DoReward(-1);
            }
        }

        /// <summary>
        /// Handles a death: announces it, and then either ends the match for the local player or
        /// checks whether the last enemy just fell.
        /// </summary>
        public void OnCharDeath(Character character, int killer)
        {
            if (character == null || character.Player == null || selfPlayer == null || selfPlayer.Character == null)
                return;
            if (character.IsMine)
            {
                Boot.UIRoot.HideShiperAim(false);
            }
            Player k = Boot.NetGame.Get(killer);
            // Only the master client's copy sends the kill announcement, so it goes out once per
            // death.
            if (k != null && selfPlayer.Character.IsMaster)
            {
                selfPlayer.Character.SendSystemMessage(k.PlayerName, character.Player.PlayerName);
            }

            // The local player's death goes to DoReward with the killer ID. Because the local
            // character is dead there, the defeat screen is shown.
            if (character.Player.IsSelf)
            {
                DoReward(killer);
            }
            else
            {
                enemies.Remove(character);
                allies.Remove(character);
                UpdateGroup();

                if (selfPlayer == null)
                {
                    return;
                }

                if (selfPlayer.Character != null)
                {
                    // Victory needs the local character alive and the enemy list empty after this
                    // removal.
                    if (selfPlayer.Character.NotDead && Targets == 0)
                    {
                        DoReward(killer);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the group of the matching character only while it is still unsorted in common.
        /// Characters already in allies or enemies are handled by SwitchSide.
        /// </summary>
        public void UpdateGroupID(int requesterID, int group)
        {
            for (int i = common.Count - 1; i >= 0; --i)
            {
                Character character = common[i];
                if (character == null)
                    continue;
                if (!character.IsValidView())
                    continue;
                if (character.ViewId == requesterID)
                {
                    character.GroupID = group;
                }
            }
        }

        /// <summary>
        /// Rebuilds allies and enemies from scratch after one character changes group, comparing
        /// each character with the local character's group.
        /// </summary>
        public void SwitchSide(int requesterID, int group)
        {
            List<Character> characters = new List<Character>();
            characters.AddRange(allies);
            characters.AddRange(enemies);
            allies.Clear();
            enemies.Clear();
            for (int i = 0; i < characters.Count; ++i)
            {
                Character character = characters[i];
                // The requester's group is set before its side is decided, so it is sorted by its
                // new group.
                if (character.ViewId == requesterID)
                {
                    character.GroupID = group;
                }

                if (SelfPlayer.Character.GroupID == character.GroupID)
                {
                    allies.Add(character);
                }
                else
                {
                    enemies.Add(character);
                }

                character.UpdateGroup();
            }
            UpdateGroup();
        }

        /// <summary>
        /// Moves characters out of common into allies or enemies once both they and the local
        /// character have a group. Characters not ready yet stay for a later call.
        /// </summary>
        public void UpdateCharacterArray()
        {
            // Walks backwards so RemoveAt does not shift the indices still to be visited.
            for (int i = common.Count - 1; i >= 0; --i)
            {
                Character character = common[i];

                // A group ID of -1 means no group has been assigned yet. Such characters stay in
                // common and get no group refresh.
                if (character.GroupID == -1)
                    continue;

                character.UpdateGroup();

                // The character's group visuals are refreshed above, but it is sorted only once
                // the local character exists, has a group and the character reports Inited.
                if (selfPlayer == null || selfPlayer.Character == null || !character.Inited)
                    continue;

                if (selfPlayer.Character.GroupID == -1)
                    continue;

                if (character.GroupID == selfPlayer.Character.GroupID)
                {
                    allies.Add(character);
                }
                else
                {
                    enemies.Add(character);
                }

                common.RemoveAt(i);
            }
            UpdateGroup();
        }

        /// <summary>
        /// Pushes the enemy count, and the ally count in Group and Zombies modes, to the match UI.
        /// Other modes are not updated here.
        /// </summary>
        public void UpdateGroup()
        {
            if (Boot.GameModeHandler.GameMode == GameMode.PlayAlone)
                Boot.UIRoot.Match.SetTargets(Targets);
            if (Boot.GameModeHandler.GameMode == GameMode.Group)
                Boot.UIRoot.Match.SetGroup(Targets, AlliesCount);
            if (Boot.GameModeHandler.GameMode == GameMode.Zombies)
                Boot.UIRoot.Match.SetGroup(Targets, AlliesCount);

        }

        /// <summary>
        /// Ends the match for the local player: adds money, records achievements and shows victory
        /// or defeat, depending on whether the local character is alive.
        /// </summary>
        public void DoReward(int killer)
        {
            // Pays out only in the Battle or Created stage, and victory is not repeated once
            // shown.
            if (Boot.Stager.Stage != BattleStage.Battle && Boot.Stager.Stage != BattleStage.Created) return;
            if (doReward_flag) return; 

            var reward = 0;
            IncrementSelfPlayerKills();
            // A zombie local character is rewarded by kill count alone; otherwise the reward
            // depends on the remaining enemies, allies and kills.
            if (selfPlayer.Character.IsZombi)
            {
                reward = Boot.GameModeHandler.GetRewardByKill(GetSelfPlayerKills());
            }
            else
            {
                reward = Boot.GameModeHandler.GetReward(Targets, AlliesCount, GetSelfPlayerKills());
            }
            Boot.Data.AddMoney(reward);
            Boot.Achievements.SetAchievements(AchievementType.Rounds);

            Debug.Log("NotDead "+ selfPlayer.Character.NotDead);

            // Turns off the stage controller's GameObject at the end of the match.
            Boot.Stager.gameObject.SetActive(false);
            if (selfPlayer.Character.NotDead)
            {
                Boot.Achievements.SetAchievements(AchievementType.Wins);
                Boot.LeaderboardManager.UpdatePlayerStatistics(1, "winners");
                ShowVictory(reward);
                doReward_flag = true; // it is for showing a single time
            }
            else
            {
                var killerName = string.Empty;
                // A killer of -1 stands for no killer (last enemy left, despawned or was kicked),
                // so the defeat screen gets an empty name.
                if (killer >= 0)
                {
                    var win = Boot.NetGame.Get(killer);
                    killerName = win.PlayerName;
                }

                // Players shown as still in the game are the allies and enemies left at this
                // moment.
                var playersInGame = AlliesCount + Targets;

                Boot.UIRoot.Defeat.Show(killerName, playersInGame, reward, selfPlayer.Kills);

                if (Boot.CommonCamera != null)
                {
                    Boot.CommonCamera.DeactivatePseudoFog();
                }
            }
        }

        public void ShowVictory(int reward)
        {
            Boot.UIRoot.Victory.Show(reward, selfPlayer.Kills, 1);

            if (Boot.CommonCamera != null)
            {
                Boot.CommonCamera.DeactivatePseudoFog();
            }
        }

        /// <summary>
        /// Cleans up a character that left the scene. If it was the last enemy while the local
        /// character lives, the match ends.
        /// </summary>
        public void OnCharDespawned(Character character)
        {
            if (character == null || character.Player == null || selfPlayer == null || selfPlayer.Character == null)
                return;

            allies.Remove(character);

            if (!character.Player.IsSelf)
            {
                if (enemies.Contains(character))
                {
                    enemies.Remove(character);
                    if (selfPlayer.Character != null)
                    {
                        if (selfPlayer.Character.NotDead && Targets == 0 && Boot.Stager.Stage != BattleStage.Created)
                        {
                            // Before the battle (Countdown or Wait), losing the last enemy just
                            // leaves the game without a reward. Later it counts as a victory with
                            // no killer, which DoReward grants only in the Battle stage.
                            if (Boot.Stager.Stage == BattleStage.Countdown || Boot.Stager.Stage == BattleStage.Wait)
                            {
                                Boot.UIRoot.LeaveGame();
                            }
                            else
                            {
                                DoReward(-1);
                            }
                        }
                    }
                }

                otherPlayers.Remove(character.Player);
            }

            UpdateGroup();

            // Detaches the character from its Player after all list updates, which read
            // character.Player.
            character.Player.DropChar();

        }

        /// <summary>
        /// Destroys a character's networked object for everyone in the room.
        /// </summary>
        public void RemoveBody(Character character)
        {
            if (character != null)
                PhotonNetwork.Destroy(character.gameObject);
        }
        public void RemoveBody()
        {
            PhotonNetwork.Destroy(selfPlayer.Character.gameObject);
        }
        /// <summary>
        /// Destroys the local character, then spawns a new one. OnCharSpawned reattaches it to the
        /// existing PlayerSelf.
        /// </summary>
        private void Respawn()
        {
            RemoveBody();
            SpawnChar();
        }

        private IEnumerator RateUs(PlayerData data)
        {           
            PaperPlaneTools.RateBoxConditions condition = new PaperPlaneTools.RateBoxConditions();

            PaperPlaneTools.RateBoxTextSettings text = new PaperPlaneTools.RateBoxTextSettings();

            PaperPlaneTools.RateBoxSettings settings = new PaperPlaneTools.RateBoxSettings();

            Application.OpenURL(PaperPlaneTools.RateBox.GetStoreUrl("APP_STORE_ID", "com.zalrarel.BattleGroundRoyale"));
            data.IsShowRateUs = false;
            yield break;
        }

        /// <summary>
        /// Leaves the match on purpose. It may schedule a rate prompt or special offer, stops stage
        /// activity, despawns remote players, leaves the room, loads the menu without ads and
        /// clears all tracking lists.
        /// </summary>
        public void Leave()
        {
            Debug.Log("HERE");
            Boot.UIRoot.HideShiperAim(false);
            Boot.IDCreator.Reset();
            if (selfPlayer != null && selfPlayer.Character != null && selfPlayer.Character.Data != null)
            {
                var kills = selfPlayer.Character.Data.CountPlay;
                var killsLowerBound = 0;
                killsLowerBound = 1;
                // Prompts only when CountPlay, raised once per payout by IncrementSelfPlayerKills,
                // is above 1.
                if (kills > killsLowerBound)
                {
                    if(selfPlayer.Character.Data.IsShowRateUs)
                    {
                        var data = selfPlayer.Character.Data;
                        // The flag is cleared inside the delayed callback through the captured
                        // data, since selfPlayer is set to null before the callback runs.
                        // Answering yes opens the store page, and no opens the low-rating dialog.
                        Boot.WaitTime(2.0f, () => 
                        {
                            data.IsShowRateUs = false;

                            var ui = Boot.Create<UIMessageBoxRateUs>();
                            Boot.UIRoot.AssignParent(ui.transform);
                            ui.ShowQuestion(
                                Boot.Localization.Get("rate_us_msg_title"),
                                Boot.Localization.Get("rate_us_msg_message"),
                                () =>
                                {
                                    Application.OpenURL(PaperPlaneTools.RateBox.GetStoreUrl("APP_STORE_ID", "com.zalrarel.BattleGroundRoyale"));
                                },
                                 () =>
                                 {
                                     data.IsShowRateUs = false;
                                     ShowLowRateUSDialog(data);
                                 });
                        });
                    }
                    else
                    Boot.WaitTime(2.0f, () => { Boot.Get<UIMain>().ShowSpecialOffer();});
                }
            }
            // Cleared so the next match can show victory again.
            doReward_flag = false;
            if (Boot.Stager != null)
            {
                Boot.Stager.DeInitHeli();
                Boot.Stager.StopBotCorutine();
                Boot.Stager.StopRandomRadioDropCountdown();
            }
            foreach (Player player in this.otherPlayers)
            {
                player.Despawn();
            }
            this.otherPlayers.Clear();
            this.players.Clear();

            Boot.CommonCamera.DeactivatePseudoFog();

            if (this.selfPlayer != null)
            {
                this.selfPlayer.Deinit();
            }
            Boot.UIRoot.Rotate.ResetTarget();

            Debug.Log("##### LEAVE LOG " + StackTraceUtility.ExtractStackTrace());
                // Only leaves the room when actually in one.
                if (PhotonNetwork.room != null)
                {
                    PhotonNetwork.LeaveRoom();
                }
            
            this.byId.Clear();
            this.selfPlayer = null;
            // The menu is loaded without an ad after a normal leave.
            LoadMapMenu(false);
            this.enemies.Clear();
            this.allies.Clear();
            this.common.Clear();
        }

        /// <summary>
        /// Zeroes both the solo and group counters in the match UI.
        /// </summary>
        private void ResetUI()
        {
            Boot.UIRoot.Match.SetTargets(0);
            Boot.UIRoot.Match.SetGroup(0, 0);
        }

        private void ShowLowRateUSDialog(PlayerData data)
        {
            UIMessageBoxRateUsLow uiRateLow = Boot.Create<UIMessageBoxRateUsLow>();
            Boot.UIRoot.AssignParent(uiRateLow.transform);
            uiRateLow.ShowQuestion();
        }

        /// <summary>
        /// Like Leave, but for a lost connection: it shows the offline UI, allows an ad on the
        /// menu, raises Disconnected and resets the match counters. It does not leave a room or
        /// show prompts.
        /// </summary>
        public void Disconecct()
        {
            Debug.LogWarning("Disconnect");
            if (Boot.CommonCamera != null)
            {
                Boot.CommonCamera.DeactivatePseudoFog();
            }
            doReward_flag = false;
            if (Boot.Stager != null)
            {
                Boot.Stager.DeInitHeli();
                Boot.Stager.StopBotCorutine();
            }
            Boot.UIRoot.SetOffline(true);

            foreach (Player player in this.otherPlayers)
            {
                player.Despawn();
            }
            this.otherPlayers.Clear();
            this.players.Clear();
            this.byId.Clear();
            this.selfPlayer = null;
            // The menu load after a disconnect may show an ad.
            LoadMapMenu(true);
            this.enemies.Clear();
            this.allies.Clear();
            this.common.Clear();

            if (this.selfPlayer != null && this.selfPlayer.Character != null && this.selfPlayer.Character.Skin != null)
            {
                this.selfPlayer.Character.Skin.SetGrounded(true);
            }

            // Raised after all match state is cleared, so subscribers see an empty game.
            if (this.disconnectedHandler != null)
            {
                this.disconnectedHandler(this, EventArgs.Empty);
            }

            ResetUI();
        }

        /// <summary>
        /// Treats a remote player's departure like a death: removes their character from both sides
        /// and grants a win with no killer if no enemies remain.
        /// </summary>
        public void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
        {
            if (otherPlayer != null)
            {
                Debug.Log("Photon Player Disconnected " + otherPlayer.NickName + " " + otherPlayer.ID);
                // Works because human players are registered under their character's OwnerId,
                // which is looked up here by Photon player ID.
                Player p = Get(otherPlayer.ID);
                if (p != null)
                {
                    if (p.Character != null)
                    {
                        enemies.Remove(p.Character);
                        allies.Remove(p.Character);
                        UpdateGroup();

                        if (selfPlayer != null && selfPlayer.Character != null)
                        {
                            if (selfPlayer.Character.NotDead && Targets == 0)
                            {
                                DoReward(-1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes a bot from enemies and players, checks for a win with no killer and destroys the
        /// bot's networked object.
        /// </summary>
        public void KickBot(BotPlayer bot)
        {
            // Bots are registered by view ID in OnCharSpawned, so the lookup uses the same key.
            Player p = Get(bot.Character.ViewId);
            if (p.Character != null)
            {
                enemies.Remove(p.Character);
                players.Remove(p);
                UpdateGroup();

                if (selfPlayer.Character != null)
                {
                    if (selfPlayer.Character.NotDead && Targets == 0)
                    {
                        DoReward(-1);
                    }
                }
            }
            PhotonNetwork.Destroy(bot.Character.gameObject);
        }

        public void OnMasterClientSwitched(PhotonPlayer newMasterClient)
        {
            Debug.Log("Photon Master Client Switched " + newMasterClient.NickName);
        }

        public void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
            Debug.Log("####### Photon Player Connected " + newPlayer.NickName);
        }

        public void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer)
        {
            Debug.Log("Photon Player Activity Changed " + otherPlayer.NickName);
        }

        public void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps)
        {
            Debug.Log("Photon Player Properties Changed " + (playerAndUpdatedProps[0] as PhotonPlayer).NickName);
        }

        public void OnPhotonInstantiate(PhotonMessageInfo info)
        {
        }

        /// <summary>
        /// Caches the latest room list. The first update after entering the lobby starts
        /// matchmaking; later updates only refresh the cache.
        /// </summary>
        public void OnReceivedRoomListUpdate() {
            _rooms = PhotonNetwork.GetRoomList();

            if (canStart)
            {
                canStart = false;
                Test();
            }

            Debug.Log("COUNT ROOMS "+ _rooms.Count()); 
           
        }

        public void OnLobbyStatisticsUpdate() { }

        public void OnUpdatedFriendList() { }

        public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged) { }

        public void OnOwnershipRequest(object[] viewAndPlayer) { }

        public void OnOwnershipTransfered(object[] viewAndPlayers) { }

        public void OnCustomAuthenticationFailed(string debugMessage) { }

        public void OnCustomAuthenticationResponse(Dictionary<string, object> data) { }

        public void OnWebRpcResponse(OperationResponse response) { }
    }
}
