/*
 * Re-raises Unity's trigger enter and exit callbacks as C# events carrying the other collider in a
 * small generic EventArgs holder; nothing is raised while an event has no subscribers.
 */
using System;
using UnityEngine;

namespace Battle_Royale {

public class EventArgsGeneric<T> : EventArgs
{
	private T _someObj;

	public EventArgsGeneric(T obj) {
		this._someObj = obj;
	}

	public T SomeObject
	{
		get { return this._someObj; }
	}
}


public class ColliderTrigger : MonoBehaviour
{
	public event EventHandler<EventArgsGeneric<Collider>> TriggerEnter;
	public event EventHandler<EventArgsGeneric<Collider>> TriggerExit;

	void OnTriggerEnter(Collider other)
	{
		if (this.TriggerEnter != null) 
		{
			this.TriggerEnter(this, new EventArgsGeneric<Collider>(other));
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (this.TriggerExit != null) 
		{
			this.TriggerExit(this, new EventArgsGeneric<Collider>(other));
		}
	}
}

}
