using UnityEngine;

/// <summary>
/// Gives each scope its own 1920x1080 render texture fed by the parent camera.
/// </summary>
public class RenderTextureScope : MonoBehaviour {

    RenderTexture texture;
    Material mat;
    
    private static int numscopes=0;
	// Use this for initialization
	void Start () {
	    // The static counter makes each texture name unique within the session.
	    numscopes++;
        texture = new RenderTexture(1920, 1080, 16);
        texture.name = texture.name + numscopes;
        GetComponentInParent<Camera>().targetTexture = texture;
        texture.Create();
        mat = new Material(Resources.Load<Material>("CamCorder"));
        mat.SetTexture("_MainTex", texture);
        GetComponent<MeshRenderer>().material = mat;
    }
	
	// The texture and material are this scope's own, so they go with it.
	void OnDestroy () {
	    Destroy(texture);
	    Destroy(mat);
	}

	// Update is called once per frame
	void Update () {

	}

}
