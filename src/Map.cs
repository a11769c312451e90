/*
 * Holds one level's layout: it keeps its props and arrow zones, rebuilds props from prefabs on
 * reset, and forwards spawn and reset calls to every Spawner that is a direct child. Awake records
 * the child Props present at load. MapReset destroys those and re-creates each prefab at the local
 * pose of the matching _ListTranForm entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class Map : MonoBehaviour
{
    public int ID;

    public Vector3 _CameraPropPosi;
    public float _CameraPropOrthoSize;
    public Vector3 _ZoonBornQuadBG;

    [Space(30)]
    [Header("Map Rs")]
    [SerializeField] private List<ArrowShotZone> _AllArrowShotZone;
    [SerializeField] private List<Prop> _PropPrefabs;
    [SerializeField] List<Transform> _ListTranForm;
    public Transform _PosiCenterToCreateBG;
    

    /// <summary>
    /// Rebuilds the list from direct children on every read and returns the same list object each
    /// time, so a held reference changes on the next read.
    /// </summary>
    public List<PropHolder> PropPlace
    {
        get
        {
            PropPlaceholders.Clear();
            for (int i = 0; i < this.transform.childCount; i++)
            {
                PropHolder prop = this.transform.GetChild(i).GetComponent<PropHolder>();
                if (prop != null)
                {
                    PropPlaceholders.Add(prop);
                }
            }
            return PropPlaceholders;
        }
    }
    private List<PropHolder> PropPlaceholders = new List<PropHolder>();
    private List<Prop> _AllProp = new List<Prop>();
    private void Awake()
    {
        for(int i=0;i< this.transform.childCount;i++)
        {
            // Only direct children are checked, not deeper descendants.
            if(this.transform.GetChild(i).GetComponent<Prop>() as Prop)
            {
                _AllProp.Add(this.transform.GetChild(i).GetComponent<Prop>());
            }
        }
    }
    public void Spawner()
    {
        for(int i=0;i<this.transform.childCount;i++)
        {
            Spawner _Spawner = this.transform.GetChild(i).GetComponent<Spawner>();
            if(_Spawner!=null)
            {
                _Spawner.Spawn();
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(_PosiCenterToCreateBG.transform.position,_ZoonBornQuadBG);
    }
   
    public void MapReset()
    {
        foreach(ArrowShotZone zone in _AllArrowShotZone)
        {
            zone.ResetArrowZone();
        }
        foreach(Prop item in _AllProp)
        {
            // Destroy is deferred to the end of the frame, and the null test skips props already
            // destroyed.
            if(item!=null)
            Destroy(item.gameObject);
        }
        _AllProp.Clear();
        // _ListTranForm[i] gives the pose for _PropPrefabs[i], so it needs at least as many
        // entries.
        for (int i = 0; i < _PropPrefabs.Count; i++)
        {
            Prop item = Instantiate(_PropPrefabs[i]);
            // Parenting first makes the copied local pose relative to the map.
            item.transform.SetParent(transform);
            item.transform.localPosition = _ListTranForm[i].localPosition;
            item.transform.localEulerAngles = _ListTranForm[i].localEulerAngles;
            _AllProp.Add(item);
        }
        for (int i = 0; i < this.transform.childCount; i++)
        {
            Spawner _Spawner = this.transform.GetChild(i).GetComponent<Spawner>();
            if (_Spawner != null)
            {
                _Spawner.ResetSpawn();
            }
        }
    }
}
