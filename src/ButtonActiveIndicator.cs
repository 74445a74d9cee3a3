/*
 * Shows the active object and hides the other one, or the reverse, based on one flag.
 */
using UnityEngine;

public class ButtonActiveIndicator : MonoBehaviour
{
    [SerializeField]
    private GameObject active;
    [SerializeField]
    private GameObject notActive;

    public void SetActive(bool isActive)
    {
        active.SetActive(isActive);
        notActive.SetActive(!isActive);
    }
}
