using UnityEngine;

/// <summary>
/// A message whose title its caller sets after showing it.
/// </summary>
public class StatusMessage : MonoBehaviour
{
    public string title;
    TextMesh titleText;

    void Start()
    {
        titleText = transform.FindChild("plashca").FindChild("name").GetComponent<TextMesh>();
    }

    void Update()
    {
        titleText.text = title;
    }
}
