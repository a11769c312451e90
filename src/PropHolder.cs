/*
 * Clicking the holder reports it to GamePlayCTL. GetProp stores a prefab, and Reset replaces the
 * current instance with a fresh copy at the holder's position.
 */
using UnityEngine;

public class PropHolder : MonoBehaviour
{
    private Prop _PropPrefabs;
    private Prop _PropCurrent;
    private void OnMouseUpAsButton()
    {
        GamePlayCTL._instance.GetPosiSetProp(this);
    }
    public void GetProp(Prop prop)
    {
        this._PropPrefabs = prop;
        Reset();
    }
   
    /// <summary>
    /// Passing true only destroys the current prop without spawning another.
    /// </summary>
    public void Reset(bool IsDesTroy =false)
    {
        if (_PropCurrent != null)
        {
            Destroy(_PropCurrent.gameObject);
        }
        if (this._PropPrefabs != null && !IsDesTroy)
        {
            this._PropCurrent = Instantiate(_PropPrefabs, this.transform.position, Quaternion.identity);
            // The prop becomes a sibling of the holder, not its child.
            this._PropCurrent.transform.SetParent(this.transform.parent);
        }
    }
    
}
