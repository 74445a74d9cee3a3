/*
 * Pulses an image's alpha while enabled: it fades to opaque over half a second, then to
 * transparent, and repeats. Disabling stops the loop, and re-enabling starts a fresh one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Flush : MonoBehaviour
{
    
    [SerializeField] Image _image;

    Coroutine _flush;
    
    void OnEnable()
    {
        _flush = StartCoroutine(DoFlush());
    }


    void OnDisable()
    {
        if (_flush != null)
        {
            StopCoroutine(_flush);
            _flush = null;
        }
    }

    IEnumerator DoFlush()
    {

        var wfs = new WaitForSeconds(0.5f);

        while (true)
        {
            _image.CrossFadeAlpha(1, 0.5f, true);
            yield return wfs;
            _image.CrossFadeAlpha(0, 0.5f, true);
            yield return wfs;
        }
    }
}
