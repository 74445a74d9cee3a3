/*
 * Switches between two serialized models, turning one off before turning the other on, so after
 * each call exactly one of them is active.
 */
using UnityEngine;

public class SwitchPersonView : MonoBehaviour
{
    [SerializeField] private GameObject _firstPersonModel;
    [SerializeField] private GameObject _thirdPersonModel;

    public void FirstPerson()
    {
        _thirdPersonModel.SetActive(false);
        _firstPersonModel.SetActive(true);
    }

    public void ThirdPerson()
    {
        _thirdPersonModel.SetActive(true);
        _firstPersonModel.SetActive(false);
    }
}
