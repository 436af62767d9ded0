using UnityEngine;

/// <summary>
/// A spawn spot as World's GameManager keeps it; a class, so marking it occupied changes the listed one.
/// </summary>
public class SpawnPoint
{
    public GameObject gameObject;
    public bool Occupied;
    public Sides side_;

    public SpawnPoint(GameObject obj, bool occupied, Sides side)
    {
        gameObject = obj;
        Occupied = occupied;
        side_ = side;
    }
}

public class FakeSpawnPoint
{
    public GameObject gameObject;
    public bool Occupied;

    public FakeSpawnPoint(GameObject obj, bool occupied)
    {
        gameObject = obj;
        Occupied = occupied;
    }
}
