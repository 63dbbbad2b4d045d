using UnityEngine;

/// <summary>
/// One road section. Game pools the sections and lays them end to end along +z, each sceneLen long.
/// </summary>
public class Scene : MonoBehaviour
{
    public float sceneLen = 100;

    public Transform getTrans()
    {
        return transform;
    }
}
