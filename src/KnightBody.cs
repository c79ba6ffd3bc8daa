/*
 * Links a body object back to the BlackKnight it belongs to.
 */
using UnityEngine;

public class KnightBody : MonoBehaviour
{
    public BlackKnight blackKnight;
}
