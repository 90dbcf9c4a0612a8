/*
 * Keeps its GameObject alive across scene loads, starting from its Start call.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    private void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
