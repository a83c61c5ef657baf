/*
 * Runs every rendered frame through a material built from _shad in Start, in the editor as well
 * because of ExecuteInEditMode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraThirmal : MonoBehaviour
{
    public Material _mati;
    public Shader _shad;
    void Start()
    {
        _mati = new Material(_shad);
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        
        Graphics.Blit(source, destination, _mati);
    }
}
