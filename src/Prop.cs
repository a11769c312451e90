/*
 * Marker component whose instances PropHolder spawns and destroys.
 */
using UnityEngine;

public class Prop : MonoBehaviour
{
    
}
