/*
 * Holds a creation position and the anchor kind passed to GenerateCandyItem.
 */
using UnityEngine;

public class ObjectLocationInfo
{
    public Vector3 vector;
    public GameConstants.CREATION_LOCATION_ENUM locationAnchor;  
}
