/*
 * When the scene starts, gives the attached camera a new render texture the size of its pixel area
 * and makes it the main texture of the assigned material, so the material shows what this camera
 * renders.
 */
using UnityEngine;
using UnityEngine.UI;

public class DissapearingCamController : MonoBehaviour {

    private Camera _camera;
    private int _donwResFactor = 1;
    private string _globatTextureName = "_DissapearTex";

    [Range(0,1)]
    public float slider;

    public Material dissapearingMat;


	void Start () {
        GenerateRT();
	}
	
	void Update () {


    }



    private void GenerateRT()
    {
        _camera = GetComponent<Camera>();
        // An existing target texture is detached before it is destroyed so that the camera does
        // not keep a reference to a destroyed texture.
        if (_camera.targetTexture != null)
        {
            var tmpRT = _camera.targetTexture;
            _camera.targetTexture = null;
            DestroyImmediate(tmpRT);
        }


        // The third argument is the depth buffer bit count.
        _camera.targetTexture = new RenderTexture(_camera.pixelWidth,_camera.pixelHeight, 32);
        _camera.targetTexture.filterMode = FilterMode.Bilinear;
        dissapearingMat.mainTexture = _camera.targetTexture;
    }
}
