using UnityEngine;

/// <summary>
/// A drop-off spot of the match; numbered like the capture points, Reset restarts the numbering.
/// </summary>
public class DropoffPoint : MonoBehaviour {

    static private int nameAppender = 0;

	void Start () {
        gameObject.name = gameObject.name + nameAppender;
        nameAppender++;
	}

    public static void Reset()
    {
        nameAppender = 0;
    }
}
