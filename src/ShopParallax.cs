/*
 * Slides the garage's camera sideways when a pane opens: Move(1) for the left pane, Move(-1) for
 * the right one, Move(0) back to the middle; the camera eases there over the next frames.
 */
using UnityEngine;

public class ShopParallax : MonoBehaviour
{
    public Transform cameraTransform;
    public float distance = 2f;
    public float speed = 4f;
    /// <summary>The side the camera is moving to: -1, 0 or 1.</summary>
    public float direction;

    float startX;

    void Awake()
    {
        startX = cameraTransform.localPosition.x;
    }

    public void Move(float direction)
    {
        this.direction = direction;
    }

    void Update()
    {
        var p = cameraTransform.localPosition;
        float x = Mathf.Lerp(p.x, startX + direction * distance, Time.deltaTime * speed);
        cameraTransform.localPosition = new Vector3(x, p.y, p.z);
    }
}
