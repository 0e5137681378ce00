/*
 * Scrolls the renderer's main texture each physics step by setting its offset from Time.time, with
 * scrollSpeed driving negative V and scrollSpeed2 driving U, so the offset tracks elapsed time
 * rather than steps.
 */
using UnityEngine;

public class ScrollingUV : MonoBehaviour
{
    public float scrollSpeed = 0.9f;
    public float scrollSpeed2 = 0.9f;

    Renderer _renderer;

    private void Awake()
    {
        _renderer = GetComponent<Renderer>();
    }

    void FixedUpdate()
    {
        float offset = Time.time * scrollSpeed;
        float offset2 = Time.time * scrollSpeed2;
        _renderer.material.mainTextureOffset = new Vector2(offset2, -offset);
    }
}
