/*
 * While the button is held, its own Image is disabled and a separate pressed image is shown;
 * release swaps them back.
 */
using UnityEngine;
using UnityEngine.UI;
using Battle_Royale;

[RequireComponent(typeof(ButtonAdvanced))]
public class ButtonAdvancedHandler : MonoBehaviour
{
    [SerializeField]
    private Image pressedImage;

    void Start()
    {
        // Both lookups happen once, and the handlers capture their results.
        var button = GetComponent<ButtonAdvanced>();
        var buttonImage = button.GetComponent<Image>();

        button.OnDown += (b) =>
        {
            pressedImage.gameObject.SetActive(true);
            buttonImage.enabled = false;
        };

        button.OnUp += (b) =>
        {
            pressedImage.gameObject.SetActive(false);
            buttonImage.enabled = true;
        };
    }
}
