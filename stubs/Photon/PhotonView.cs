// Stand-in for Photon PUN 1's PhotonView and its RPC types (PhotonView, PunRPC, PhotonTargets,
// PhotonMessageInfo, PhotonStream): views registered by id; RPCs run here for targets that include
// this client (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBufferedViaServer
}

public struct PhotonMessageInfo
{
}

public class PhotonStream
{
    private readonly Queue<object> data = new Queue<object>();

    public bool isWriting { get; internal set; }

    public void SendNext(object obj)
    {
        data.Enqueue(obj);
    }

    public object ReceiveNext()
    {
        return data.Dequeue();
    }
}

public class PhotonView : MonoBehaviour
{
    private int id;

    public int ownerId { get; internal set; }

    /// <summary>Setting the id registers the view under it (0 leaves it unregistered).</summary>
    public int viewID
    {
        get
        {
            return id;
        }
        set
        {
            PhotonNetwork.networkingPeer.LocalCleanPhotonView(this);
            id = value;
            if (value != 0)
            {
                PhotonNetwork.networkingPeer.views[value] = this;
            }
        }
    }

    public PhotonPlayer owner
    {
        get
        {
            return ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null;
        }
    }

    /// <summary>Owned by the local player, or a scene view (owner 0) while we are the master.</summary>
    public bool isMine
    {
        get
        {
            return ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient);
        }
    }

    public static PhotonView Find(int viewID)
    {
        return PhotonNetwork.networkingPeer.GetPhotonView(viewID);
    }

    /// <summary>A scene view gets its id from the scene range once it starts (Unity's editor assigns these).</summary>
    private void Start()
    {
        if (id == 0)
        {
            viewID = PhotonNetwork.Allocate(0);
        }
    }

    private void OnDestroy()
    {
        if (PhotonNetwork.networkingPeer.LocalCleanPhotonView(this))
        {
            PhotonNetwork.UnAllocateViewID(id);
        }
    }

    /// <summary>Ownership requests are granted at once (there is no other client to ask).</summary>
    public void RequestOwnership()
    {
        var old = owner;
        ownerId = PhotonNetwork.player.ID;
        PhotonNetwork.Later(() => PhotonNetwork.Broadcast("OnOwnershipTransfered", (object)new object[] { this, PhotonNetwork.player, old }));
    }

    /// <summary>All, and MasterClient on the master, run the RPC here at once; Others do not run it here (there
    /// is no other client); AllBufferedViaServer runs it here on a later frame.</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.AllBufferedViaServer)
        {
            PhotonNetwork.Later(() => ExecuteRpc(methodName, parameters));
        }
        else if (target == PhotonTargets.All || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient))
        {
            ExecuteRpc(methodName, parameters);
        }
    }

    private void ExecuteRpc(string methodName, object[] parameters)
    {
        if (this == null)
        {
            return;
        }
        parameters ??= new object[0];
        var withInfo = parameters.Append(new PhotonMessageInfo()).ToArray();
        var found = false;
        foreach (var behaviour in GetComponents<MonoBehaviour>())
        {
            var method = PhotonNetwork.FindMethod(behaviour.GetType(), methodName, m => m.IsDefined(typeof(PunRPC)) && Fits(m, parameters.Length));
            if (method != null)
            {
                found = true;
                PhotonNetwork.Call(behaviour, method, method.GetParameters().Length == parameters.Length ? parameters : withInfo);
            }
        }
        if (!found)
        {
            Debug.LogError("PhotonView " + id + " has no [PunRPC] method " + methodName + " taking " + parameters.Length + " arguments");
        }
    }

    private static bool Fits(MethodInfo method, int count)
    {
        var ps = method.GetParameters();
        return ps.Length == count || (ps.Length == count + 1 && ps[^1].ParameterType == typeof(PhotonMessageInfo));
    }
}
