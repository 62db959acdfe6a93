/*
 * Sets the text of a TextMesh, or of a UI Text when ui is set, on the same object to the localized
 * string for place. Awake picks the component and writes the text once, and ChangeText writes to
 * whichever component Awake picked.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour
{
    private TextMesh mesh;
    private Text meshUI;

    public Places place;
    public bool ui;
    public bool changeOnEnable;

    void Awake()
    {
        if (ui)
        {
            meshUI = GetComponent<Text>();
        }
        else
        {
            mesh = GetComponent<TextMesh>();
        }
        
        ChangeText(Texts.GetText(place));
    }

    void ChangeText(string newText)
    {
        if (ui)
        {
            meshUI.text = (newText);
        }
        else
        {
            mesh.text = (newText);
        }
    }

    /// <summary>
    /// Lets text refresh each time the object is re-enabled, not only at Awake.
    /// </summary>
    void OnEnable()
    {
        if (changeOnEnable)
        {
            ChangeText(Texts.GetText(place));
        }
    }
}
