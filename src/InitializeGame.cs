/*
 * A static flag lets only the first instance load and spawn the "GameBoy" resource prefab. Later
 * instances remove their own component.
 */
using UnityEngine;

public class InitializeGame : MonoBehaviour
{
    private static bool _initialized = false;

    private void Awake()
    {
        if (_initialized)
        {
            Destroy(this);
            return;
        }

        _initialized = true;

        Instantiate(Resources.Load<GameObject>("GameBoy"));
    }
}
