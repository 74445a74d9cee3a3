/*
 * Persistent host for coroutines started on behalf of other code; Close destroys it, which ends
 * those coroutines.
 */
using System.Collections;
using UnityEngine;

public class CoroutineHandler : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void StartProxyCoroutine(IEnumerator ie)
    {
        StartCoroutine(ie);
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
