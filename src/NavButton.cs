/*
 * Dims the label to light grey while the button is pressed and restores white on release.
 */
using UnityEngine;
using UnityEngine.UI;

public class NavButton : MonoBehaviour {
    public Text label;

    public NavButton()
    {

    }

    public void OnButtonMouseDown()
    {
        label.color = new Color(0.69f, 0.69f, 0.69f);
    }

    public void OnButtonMouseUp()
    {
        label.color = new Color(1f, 1f, 1f);
    }
}
