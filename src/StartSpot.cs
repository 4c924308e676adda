/*
 * Plain data holding a start type number and a rotation name, which defaults to Up.
 */
using UnityEngine;

public class StartSpot : MonoBehaviour
{
    public int startType;
    public string rotation = "Up";
}
