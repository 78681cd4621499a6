/*
 * Transition with no visuals: both fade phases report finished on their first call.
 */
using Core.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Scene
{
    public class SceneChangeNone : SceneChangeBase
    {
        public override void Init() { }

        public override bool OutUpdate() { return true; }

        public override bool InUpdate() { return true; }

        public override void LoadingUpdate() { }
    }
}
