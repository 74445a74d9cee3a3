/*
 * Enterable vehicle that also supplies camera settings through ICameraHolder. UIGetIn starts a
 * hack only while LackChar is true. OnStateChanged passes the vehicle itself, so one handler can
 * serve several vehicles.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    public interface IVehicle : ICameraHolder
    {
        event Action<IVehicle> OnStateChanged;

        Transform Transform { get; }
        VehicleType VehicleType { get; }
        int ViewId { get; }
        bool LackChar { get; }
        UIGetIn UIGetIn { get; }
        Transform GetOutPos { get; }

        bool CanShot { get; }
        bool IsShowReticle { get; }
        Vector3 GunForward { get; }
        Vector3 GunPosition { get; }
        Vector3 Forward { get; }

        void DoFire();
        void GetIn();
        void GetOut();
        void Reset();
    }
}
