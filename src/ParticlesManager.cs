/*
 * Registers every ParticleElement among this object's children in a static dictionary keyed by
 * lower-cased GameObject name, so Get looks effects up ignoring case. The first manager to wake
 * becomes _instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticlesManager : MonoBehaviour
{
    public static ParticlesManager _instance;
    private static Dictionary<string, ParticleElement> _elements = new Dictionary<string, ParticleElement>();
    // Use this for initialization
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        // Clearing drops entries from an earlier manager. Two children whose names differ only in
        // case make Add throw.
        _elements.Clear();
        ParticleElement[] elements = GetComponentsInChildren<ParticleElement>();
        foreach (ParticleElement element in elements)
        {
            _elements.Add(element.name.ToLower(), element);
        }
    }

    public void StopAllEffect()
    {
        foreach (KeyValuePair<string, ParticleElement> entry in _elements)
        {
            entry.Value.StopEffect();
        }
    }

    public static ParticleElement Get(string particleName)
    {
        // Unknown names return null.
        return (_elements.ContainsKey(particleName.ToLower()) ? _elements[particleName.ToLower()] : null);
    }
}
