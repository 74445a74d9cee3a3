// Stand-in for Photon PUN 1's players and rooms (PhotonPlayer, RoomInfo, Room, RoomOptions, TypedLobby,
// DisconnectCause): one local player, local rooms (see README.md).
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    public PhotonPlayer(int id)
    {
        ID = id;
    }

    public int ID { get; }

    public string NickName { get; set; } = "";
}

public class RoomInfo
{
    public string Name { get; internal set; }

    public int PlayerCount { get; internal set; }

    public int MaxPlayers { get; internal set; }

    public bool IsOpen { get; set; } = true;

    public bool IsVisible { get; set; } = true;

    public Hashtable CustomProperties { get; internal set; } = new Hashtable();
}

public class Room : RoomInfo
{
}

public class RoomOptions
{
    public byte MaxPlayers { get; set; }

    public int PlayerTtl { get; set; }

    public int EmptyRoomTtl { get; set; }

    public string[] CustomRoomPropertiesForLobby { get; set; }

    public Hashtable CustomRoomProperties { get; set; }
}

public class TypedLobby
{
}

public enum DisconnectCause
{
}
