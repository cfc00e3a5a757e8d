/*
 * Animates a label by cycling through nine copies of the same text, each with one letter wrapped
 * in a color tag. It advances one step every 0.1 seconds while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BelviriaRouletteText : MonoBehaviour
{
    public Text label;

    private string[] labels = new string[]
    {
        "<color='#3DFF67FF'>L</color>UCKY SPIN",
        "L<color='#3DFF67FF'>U</color>CKY SPIN",
        "LU<color='#3DFF67FF'>C</color>KY SPIN",
        "LUC<color='#3DFF67FF'>K</color>Y SPIN",
        "LUCK<color='#3DFF67FF'>Y</color> SPIN",
        "LUCKY <color='#3DFF67FF'>S</color>PIN",
        "LUCKY S<color='#3DFF67FF'>P</color>IN",
        "LUCKY SP<color='#3DFF67FF'>I</color>N",
        "LUCKY SPI<color='#3DFF67FF'>N</color>"
    };

    private Coroutine animateRoutine;

    private void OnEnable()
    {
        label.text = labels[0];
        animateRoutine = StartCoroutine(AnimateText());
    }

    private IEnumerator AnimateText()
    {
        int counter = 0;
        while(true)
        {
            label.text = labels[counter];
            counter++;
            // Wraps after the last entry, so the highlight runs 0 through 8 and then starts again
            // at 0.
            if (counter >= labels.Length) counter = 0;
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void OnDisable()
    {
        // Stops the loop and clears the handle, so OnEnable starts a fresh loop from the first
        // letter.
        if (animateRoutine != null) StopCoroutine(animateRoutine);
        animateRoutine = null;
    }
}
