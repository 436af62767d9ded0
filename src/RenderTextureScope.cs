using UnityEngine;

/// <summary>
/// Gives each scope its own 1920x1080 render texture fed by the parent camera.
/// </summary>
public class RenderTextureScope : MonoBehaviour {

    RenderTexture text;
    
    private static int numscopes=0;
	// Use this for initialization
	void Start () {
	    // The static counter makes each texture name unique within the session.
	    numscopes++;
        text = new RenderTexture(1920, 1080, 16);
        text.name = text.name + numscopes;
        GetComponentInParent<Camera>().targetTexture = text;
        text.Create();
        Material mat = new Material(Resources.Load<Material>("CamCorder"));
        // The texture is bound under a shader property named after the texture itself, so the
        // material needs a matching property.
        mat.SetTexture(text.name, text);
        GetComponent<MeshRenderer>().material = mat;
    }
	
	// Update is called once per frame
	void Update () {

	}

}
