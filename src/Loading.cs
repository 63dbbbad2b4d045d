/*
 * Loading overlay that turns off its own Update when it wakes.
 */
using UnityEngine;
using IceEngine.Patterns;

public class Loading : BaseUI
{
    void Awake()
    {
        enabled = false;
    }
}
