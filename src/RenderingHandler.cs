    /*
     * While any camera renders this object, its parent is registered as a target, using the
     * parent's seventh child as the aim point.
     */
    using UnityEngine;

    public class RenderingHandler : MonoBehaviour
    {
        void OnBecameVisible()
        {
            TargetingManager.addTarget(this.transform.parent.gameObject,this.transform.parent.GetChild(6));
        }

        void OnBecameInvisible()
        {
            TargetingManager.removeTarget(this.transform.parent.gameObject);
        }
    }
