// Transform helpers that set one coordinate of the world or local position.
using UnityEngine;

namespace Core.Extension.Private
{
    public static class TransformExtension
    {
        public static void SetPositionZ(this Transform transform, float z)
        {
            Vector3 pos = transform.position;
            pos.z = z;
            transform.position = pos;
        }

        public static void SetLocalPositionZ(this Transform transform, float z)
        {
            Vector3 pos = transform.localPosition;
            pos.z = z;
            transform.localPosition = pos;
        }
    }
}
