/*
 * Serializable base class that forwards SaveRequest to one listener. The listener field is kept
 * out of serialization.
 */
using System;

[Serializable]
public abstract class SaveController
{
    [NonSerialized]
    private Action OnSaveRequested;

    public void SetSaveRequestedListener(Action listener)
    {
        OnSaveRequested = listener;
    }

    public void SaveRequest()
    {
        OnSaveRequested();
    }
}
