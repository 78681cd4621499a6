/*
 * Abstract base for loading backgrounds: subclasses report readiness and their type, while the
 * finish, playable and playing hooks default to doing nothing or returning false.
 */
using UnityEngine;
using Core.Base;
using Core.Sound;

public abstract class LoadingBG : MonoBehaviour
{
    public enum Type { AUTO=0,TOWER,RANDOM };

    public abstract bool IsReady();

    public abstract Type GetBGType();

    public virtual void FinishLoading()
    {
    }

    public virtual bool IsPlayableBG()
    {
        return false;
    }

    public virtual bool IsPlaying()
    {
        return false;
    }

    public void SetEffectSortingOrder(int sortingOrder = 0)
    {
        // Declared as null first so the lambda can call itself on each child, depth first,
        // reaching every descendant of this transform.
        System.Action<Transform> setSrotingOrder = null;
        setSrotingOrder = (obj) =>
        {
            Renderer rend = obj.renderer;
            if (rend != null)
                rend.sortingOrder = sortingOrder;

            foreach (Transform child in obj)
                setSrotingOrder(child);
        };
        setSrotingOrder(transform);
    }
}
