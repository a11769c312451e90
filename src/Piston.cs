/*
 * A Ground subtype that records its local scale in Awake and restores it each time it is enabled,
 * undoing scale changes made since.
 */
using UnityEngine;

public class Piston : Ground
{
    public float Time = 0.4f;
    public float delay = 0.25f;
    public Vector3 Position { get; set; }
    private Vector3 localScaleFirt;


    private void Awake()
    {
        localScaleFirt = this.transform.localScale;
    }

    private void OnEnable()
    {
        this.transform.localScale = localScaleFirt;
    }

    private void OnDisable()
    {

    }
}
