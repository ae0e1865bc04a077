/*
 * Spins the scene's skybox by setting its rotation from elapsed time.
 */
using UnityEngine;

public class SkyMover : MonoBehaviour 
{ 
    public float RotateSpeed = 0.25f;
    
    private void Update()
    {
        RenderSettings.skybox.SetFloat("_Rotation", Time.time * RotateSpeed);
    }
}
