using UnityEngine;

/// <summary>
/// Scales floors and walls to the room size once they are added to a room.
/// </summary>
public class DimensionScaler : MonoBehaviour
{
    public enum Axis
    {
        X,
        Z
    }
    public Axis WallAxis;

    private float RoomScale;
    private float WallWidth;
    private float WallHeight;
    public GameObject Node;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Updates wall height.
    /// </summary>
    private void AdjustWallHeight(float wallheight)
    {
        WallHeight = wallheight;
    }

    /// <summary>
    /// Updates wall width.
    /// </summary>
    private void AdjustWallWidth(float wallwidth)
    {
        // Stored width is a third of the value passed in; 9 becomes 3.
        WallWidth = wallwidth / 3;
    }

    /// <summary>
    /// Scales the objects when they've been added into a room.
    /// Floors are assumed to be squares
    /// </summary>
    private void Build(float roomscale)
    {
        if (gameObject.tag == "Floor")
        {
            //Set the floor dimensions.
            gameObject.GetComponent<Transform>().localScale = new Vector3(roomscale, 1, roomscale);
        }
        // Axis names the direction a wall runs along; roomscale goes on that axis and the stored
        // width on the other.
        if (gameObject.tag == "Wall" && WallAxis.ToString() == "X")
        {
            //Set the wall to be aligned along the X axis
            gameObject.GetComponent<Transform>().localScale = new Vector3(roomscale, WallHeight, WallWidth);
            PositionWall();
        }
        if (gameObject.tag == "Wall" && WallAxis.ToString() == "Z")
        {
            //Set the wall to be aligned along the Z axis
            gameObject.GetComponent<Transform>().localScale = new Vector3(WallWidth, WallHeight, roomscale);
            PositionWall();
        }
    }

    /// <summary>
    /// Places the wall on its node for easy positioning.
    /// </summary>
    private void PositionWall()
    {
        // The wall is moved onto Node before being parented, so it sits at the node's position.
        gameObject.transform.position = Node.transform.position;
        gameObject.transform.parent = Node.transform;
    }
}
