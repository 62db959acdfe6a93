using UnityEngine;

/// <summary>
/// Keeps the object at xTransform from the left edge of the main camera's view.
/// </summary>
public class AnchorMainCamera : MonoBehaviour
{
    public float xTransform;

    float LeftEdge()
    {
        return Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x;
    }

    void Awake()
    {
        xTransform = transform.position.x - LeftEdge();
    }

    void Update()
    {
        Vector3 position = transform.position;
        transform.position = new Vector3(LeftEdge() + xTransform, position.y, position.z);
    }
}
