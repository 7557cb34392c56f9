/*
 * Sets the shared material's texture to repeat wrapping at start and every frame, edit mode
 * included.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ReCalcCubeTexture : MonoBehaviour
{
    private Vector3 _currentScale;

    void Start()
    {
        GetComponent<Renderer>().sharedMaterial.mainTexture.wrapMode = TextureWrapMode.Repeat;
        
    }

    void Update()
    {
        GetComponent<Renderer>().sharedMaterial.mainTexture.wrapMode = TextureWrapMode.Repeat;
    }

}
