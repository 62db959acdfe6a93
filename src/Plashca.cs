using UnityEngine;

/// <summary>
/// Moves the side panel: while moving[0] it follows the finger, and xMax keeps its farthest
/// distance from xDefault; a started move slides it by dx over that many frames, then puts the
/// sprite on the renderer.
/// </summary>
public class Plashca : MonoBehaviour
{
    public float xMax;
    public bool[] moving = new bool[1];
    public float xOffset, xDefault, yDefault;

    int frames, framesLeft;
    float step;
    SpriteRenderer sRenderer;
    Sprite sprite;
    AnchorMainCamera anchor;

    void Awake()
    {
        anchor = GetComponent<AnchorMainCamera>();
    }

    public void InitMove(int frames, float dx, SpriteRenderer sRenderer, Sprite sprite)
    {
        this.frames = frames;
        step = dx / frames;
        this.sRenderer = sRenderer;
        this.sprite = sprite;
    }

    public void StartMove()
    {
        framesLeft = frames;
    }

    void Update()
    {
        if (moving[0])
        {
            anchor.xTransform = Camera.main.ScreenToWorldPoint(Input.mousePosition).x - Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x - xOffset;
            xMax = System.Math.Max(xMax, Mathf.Abs(anchor.xTransform - xDefault));
        }
        else if (framesLeft > 0)
        {
            anchor.xTransform += step;
            framesLeft--;
            if (framesLeft == 0)
                sRenderer.sprite = sprite;
        }
    }
}
