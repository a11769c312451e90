/*
 * Holds a plain integer id on a game object.
 */
using UnityEngine;

public class ID : MonoBehaviour
{
	public int _ID;
}
