/*
 * A prefab's reserved cell radius, read by the object spawner.
 */
using UnityEngine;

public class Object : MonoBehaviour
{
    public int around = 1;
}
