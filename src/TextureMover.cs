/*
 * Scrolls the main texture of four mesh renderers along y every frame. The offset is negative
 * while GravityUp is true and positive otherwise, and ChangeDirection sets which way it runs.
 */
using UnityEngine;


public class TextureMover : MonoBehaviour
{
    public MeshRenderer face1;
    public MeshRenderer face2;
    public MeshRenderer face3;
    public MeshRenderer face4;
    /// <summary>
    /// Offset units added per second of level time.
    /// </summary>
    public float scrollSpeed = 1; 
    public bool GravityUp = true;

    void Start()
    {

    }

    public void ChangeDirection(bool direction)
    {
        GravityUp = direction;
    }
    


    void Update()
    {
        if (GravityUp == true)
        {
            // The offset comes from total time since level load, not from an accumulated value, so
            // flipping GravityUp jumps it from -t * speed to +t * speed. For example, at t = 10
            // and speed 1 it jumps from -10 to 10.
            face1.material.mainTextureOffset = new Vector2(0f, Time.timeSinceLevelLoad * -scrollSpeed);
            face2.material.mainTextureOffset = new Vector2(0f, Time.timeSinceLevelLoad * -scrollSpeed);
            face3.material.mainTextureOffset = new Vector2(0f, Time.timeSinceLevelLoad * -scrollSpeed);
            face4.material.mainTextureOffset = new Vector2(0f, Time.timeSinceLevelLoad * -scrollSpeed);
        }
        else
        {
            // Reading .material gives each renderer its own material instance, so the shared
            // material asset is left unchanged.
            face1.material.mainTextureOffset = new Vector2(0f, Time.timeSinceLevelLoad * scrollSpeed);
            face2.material.mainTextureOffset = new Vector2(0f, Time.timeSinceLevelLoad * scrollSpeed);
            face3.material.mainTextureOffset = new Vector2(0f, Time.timeSinceLevelLoad * scrollSpeed);
            face4.material.mainTextureOffset = new Vector2(0f, Time.timeSinceLevelLoad * scrollSpeed);
        }
    }
}
