/*
 * FadeIn starts the coroutine, which needs an Image on this same object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class gameplay_Fade : MonoBehaviour
{
    public void FadeIn()
    {
        StartCoroutine(Fading());
    }

    // The alpha rises to 1 over one second.
    IEnumerator Fading()
    {
        Image I = GetComponent<Image>();
        float Start_A = I.color.a;
        float T = 0.0f;
        while (T < 1.0f)
        {
            // T grows before the Lerp, so each step raises the alpha, and Lerp clamps T so the
            // last step lands on exactly 1.
            T += Time.deltaTime;
            I.color = new Color(I.color.r, I.color.g, I.color.b, Mathf.Lerp(Start_A, 1.0f, T));
            yield return null;
        }
    }
}
