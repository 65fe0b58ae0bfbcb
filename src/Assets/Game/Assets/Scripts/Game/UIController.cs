/*
 * Copies the prompt objects set in the inspector into statics during Start, so controllers can
 * toggle them without holding a reference.
 */
using UnityEngine;

public class UIController : MonoBehaviour
{
    public GameObject enterTextNonStatic;
    public static GameObject enterText;
    public GameObject landTextNonStatic;
    public static GameObject landText;
    public GameObject takeOffTextNonStatic;
    public static GameObject takeOffText;

    private void Start()
    {
        initStaticVar();
    }

    private void initStaticVar()
    {
        enterText = enterTextNonStatic;
        landText = landTextNonStatic;
        takeOffText = takeOffTextNonStatic;
    }
}
