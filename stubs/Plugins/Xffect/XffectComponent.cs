// Stands in for Xffect's XffectComponent: Active shows the effect's layers (its child objects), DeActive hides them.
using UnityEngine;

namespace Xft
{
    public class XffectComponent : MonoBehaviour
    {
        public void Active()
        {
            SetLayers(true);
        }

        public void DeActive()
        {
            SetLayers(false);
        }

        private void SetLayers(bool active)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(active);
            }
        }
    }
}
