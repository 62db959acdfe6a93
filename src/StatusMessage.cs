using UnityEngine;

/// <summary>
/// A message whose title its caller sets after showing it.
/// </summary>
public class StatusMessage : MonoBehaviour
{
    public string title;

    void Update()
    {
        transform.FindChild("plashca").FindChild("name").GetComponent<TextMesh>().text = title;
    }
}
