// Stand-in for Photon PUN 1's PhotonNetwork and its networkingPeer: a plain local server with one local
// player, who is the master client of local rooms; results and callbacks arrive on a later frame
// (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ExitGames.Client.Photon;
using UnityEngine;

public class NetworkingPeer
{
    internal readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();

    /// <summary>
    /// DisconnectTimeout, QuickResendAttempts and SentCountAllowance are only stored in this stub
    /// and nothing reads them; in Photon they set the peer's resend and timeout behaviour.
    /// </summary>
    public int DisconnectTimeout { get; set; } = 10000;

    public int QuickResendAttempts { get; set; }

    public int SentCountAllowance { get; set; } = 7;

    public PhotonView GetPhotonView(int viewID)
    {
        return views.TryGetValue(viewID, out var view) && view != null ? view : null;
    }

    /// <summary>Drops the view from the id lookup (its id stays allocated); false when it was not registered.</summary>
    public bool LocalCleanPhotonView(PhotonView view)
    {
        return view is not null && views.TryGetValue(view.viewID, out var known) && ReferenceEquals(known, view) && views.Remove(view.viewID);
    }
}

public static class PhotonNetwork
{
    public static NetworkingPeer networkingPeer = new NetworkingPeer();
    public static bool autoJoinLobby = true;
    internal static PhotonPlayer player = new PhotonPlayer(1);

    private static bool connecting, connected, insideLobby, leaving;
    private static Room current;
    private static readonly List<Room> rooms = new List<Room>();
    private static readonly List<GameObject> instantiated = new List<GameObject>();
    private static readonly HashSet<int> allocated = new HashSet<int>();
    private static readonly Dictionary<int, int> lastSubId = new Dictionary<int, int>();

    public static IPunPrefabPool PrefabPool { get; set; }

    public static string playerName
    {
        get => player.NickName;
        set => player.NickName = value;
    }

    public static string CloudRegion => connected ? "local" : "none";

    /// <summary>
    /// This stub gives the local realtimeSinceStartup, unlike PUN, where PhotonNetwork.time is the
    /// server time shared by the clients in the room.
    /// </summary>
    public static double time => Time.realtimeSinceStartup;

    public static Room room => current;

    public static bool isMasterClient => current != null;

    public static PhotonPlayer[] playerList => current != null ? new[] { player } : new PhotonPlayer[0];

    internal static void ResetStandIn()
    {
        networkingPeer = new NetworkingPeer();
        autoJoinLobby = true;
        player = new PhotonPlayer(1);
        connecting = connected = insideLobby = leaving = false;
        current = null;
        PrefabPool = null;
        rooms.Clear();
        instantiated.Clear();
        allocated.Clear();
        lastSubId.Clear();
    }

    /// <summary>
    /// This stub ignores gameVersion; in PUN it keeps clients of different versions apart.
    /// </summary>
    public static void ConnectUsingSettings(string gameVersion)
    {
        if (connecting || connected)
        {
            Debug.LogWarning("ConnectUsingSettings: already connected");
            return;
        }
        connecting = true;
        Later(() =>
        {
            connecting = false;
            connected = true;
            Broadcast("OnConnectedToPhoton");
            // This stub raises OnConnectedToMaster even when autoJoinLobby is set, unlike PUN,
            // which calls it only when autoJoinLobby is false.
            Broadcast("OnConnectedToMaster");
            if (autoJoinLobby)
            {
                EnterLobby();
            }
        });
    }

    public static void JoinLobby()
    {
        if (!insideLobby && AtMaster("JoinLobby"))
        {
            Later(EnterLobby);
        }
    }

    private static void EnterLobby()
    {
        insideLobby = true;
        Broadcast("OnJoinedLobby");
        Broadcast("OnReceivedRoomListUpdate");
    }

    public static void LeaveLobby()
    {
        if (insideLobby)
        {
            insideLobby = false;
            Later(() => Broadcast("OnLeftLobby"));
        }
    }

    public static RoomInfo[] GetRoomList()
    {
        return rooms.Where(r => r.IsVisible).ToArray<RoomInfo>();
    }

    /// <summary>Creates the room and joins it; a null name gets a unique one.</summary>
    public static void CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!AtMaster("CreateRoom"))
        {
            return;
        }
        // This stub ignores typedLobby, so all rooms share one list, unlike PUN, which lists rooms
        // per lobby.
        roomOptions ??= new RoomOptions();
        current = new Room
        {
            Name = roomName ?? Guid.NewGuid().ToString(),
            PlayerCount = 1,
            MaxPlayers = roomOptions.MaxPlayers,
            CustomProperties = roomOptions.CustomRoomProperties ?? new Hashtable(),
        };
        rooms.Add(current);
        insideLobby = false;
        Later(() =>
        {
            Broadcast("OnCreatedRoom");
            Broadcast("OnJoinedRoom");
        });
    }

    public static void JoinRoom(string roomName)
    {
        if (!AtMaster("JoinRoom"))
        {
            return;
        }
        var target = rooms.FirstOrDefault(r => r.Name == roomName);
        if (target == null || !target.IsOpen || (target.MaxPlayers > 0 && target.PlayerCount >= target.MaxPlayers))
        {
            short code = target == null ? (short)32758 : !target.IsOpen ? (short)32764 : (short)32765;
            Later(() => Broadcast("OnPhotonJoinRoomFailed", (object)new object[] { code, "Cannot join room " + roomName }));
            return;
        }
        current = target;
        current.PlayerCount++;
        insideLobby = false;
        Later(() => Broadcast("OnJoinedRoom"));
    }

    /// <summary>Leaving destroys what this client instantiated, drops the emptied room and goes back to the master.</summary>
    public static void LeaveRoom()
    {
        if (current == null || leaving)
        {
            Debug.LogError("LeaveRoom: not in a room");
            return;
        }
        leaving = true;
        Later(() =>
        {
            foreach (var go in instantiated.ToList())
            {
                Destroy(go);
            }
            current.PlayerCount--;
            rooms.RemoveAll(r => r.PlayerCount == 0);
            current = null;
            leaving = false;
            Broadcast("OnLeftRoom");
            // After leaving, this stub never rejoins the lobby, even with autoJoinLobby set,
            // unlike PUN.
            Broadcast("OnConnectedToMaster");
        });
    }

    /// <summary>Only the local player is ever in a room here, and a client cannot close its own connection.</summary>
    public static bool CloseConnection(PhotonPlayer kickPlayer)
    {
        if (kickPlayer == player)
        {
            Debug.LogError("CloseConnection: cannot close the local player's connection");
        }
        // This stub always returns false; PUN returns whether the kick was sent when the master
        // client kicks another player.
        return false;
    }

    private static bool AtMaster(string operation)
    {
        if (connected && current == null && !leaving)
        {
            return true;
        }
        Debug.LogError(operation + ": not connected to the master server (connected: " + connected + ", in room: " + (current != null) + ")");
        return false;
    }

    /// <summary>
    /// This stub ignores group and data, so the spawned views get no instantiation data, unlike
    /// PUN.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data = null)
    {
        return Spawn(prefabName, position, rotation, player.ID);
    }

    /// <summary>Scene objects belong to the room (owner 0) and are controlled by the master client.</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!isMasterClient)
        {
            Debug.LogError("InstantiateSceneObject " + prefabName + ": only the master client may do this");
            return null;
        }
        return Spawn(prefabName, position, rotation, 0);
    }

    private static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int owner)
    {
        if (current == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate " + prefabName + ": not in a room");
            return null;
        }
        var go = PrefabPool.Instantiate(prefabName, position, rotation);
        foreach (var view in go.GetComponentsInChildren<PhotonView>(true))
        {
            view.ownerId = owner;
            view.viewID = Allocate(owner);
        }
        if (!go.activeSelf)
        {
            go.SetActive(true);
        }
        instantiated.Add(go);
        Send(go, "OnPhotonInstantiate", new object[] { new PhotonMessageInfo() });
        return go;
    }

    public static void Destroy(PhotonView targetView)
    {
        if (targetView != null)
        {
            Destroy(targetView.gameObject);
        }
    }

    /// <summary>Frees the view ids of an object this client instantiated and hands it back to the PrefabPool.</summary>
    public static void Destroy(GameObject targetGo)
    {
        instantiated.RemoveAll(g => g == null);
        if (instantiated.RemoveAll(g => ReferenceEquals(g, targetGo)) == 0)
        {
            Debug.LogError("PhotonNetwork.Destroy: " + (targetGo == null ? "null" : targetGo.name) + " is not a network-instantiated object");
            return;
        }
        foreach (var view in targetGo.GetComponentsInChildren<PhotonView>(true))
        {
            networkingPeer.LocalCleanPhotonView(view);
            UnAllocateViewID(view.viewID);
        }
        PrefabPool.Destroy(targetGo);
    }

    public static int AllocateSceneViewID()
    {
        if (!isMasterClient)
        {
            Debug.LogError("AllocateSceneViewID: only the master client may do this");
            return -1;
        }
        return Allocate(0);
    }

    public static void UnAllocateViewID(int viewID)
    {
        allocated.Remove(viewID);
    }

    /// <summary>View ids are owner * 1000 + 1..999, handed out in turn so a freed id is not reused at once.</summary>
    internal static int Allocate(int owner)
    {
        lastSubId.TryGetValue(owner, out var sub);
        for (var i = 0; i < 999; i++)
        {
            sub = sub % 999 + 1;
            if (allocated.Add(owner * 1000 + sub))
            {
                lastSubId[owner] = sub;
                return owner * 1000 + sub;
            }
        }
        throw new InvalidOperationException("No free view id for owner " + owner);
    }

    /// <summary>Runs the action on a later frame, like the other plain services' answers.</summary>
    internal static void Later(Action action) => StandInPump.Later(action);

    /// <summary>Calls the named method on every MonoBehaviour of every active object that has it.</summary>
    internal static void Broadcast(string methodName, params object[] args)
    {
        foreach (var go in GameObject.All.ToList())
        {
            if (go != null && go.activeInHierarchy)
            {
                Send(go, methodName, args);
            }
        }
    }

    private static void Send(GameObject go, string methodName, object[] args)
    {
        foreach (var behaviour in go.GetComponents<MonoBehaviour>())
        {
            var method = behaviour == null ? null : FindMethod(behaviour.GetType(), methodName, m => m.GetParameters().Length is var n && (n == 0 || n == args.Length));
            try
            {
                if (method != null)
                {
                    Call(behaviour, method, method.GetParameters().Length == 0 ? null : args);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }

    internal static MethodInfo FindMethod(Type type, string name, Func<MethodInfo, bool> fits)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (; type != null; type = type.BaseType)
        {
            var method = type.GetMethods(flags).FirstOrDefault(m => m.Name == name && fits(m));
            if (method != null)
            {
                return method;
            }
        }
        return null;
    }

    /// <summary>Invokes the method, letting its own exception through unwrapped.</summary>
    internal static void Call(object target, MethodInfo method, object[] args)
    {
        try
        {
            method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }
}
