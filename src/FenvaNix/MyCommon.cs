using UnityEngine;

namespace FenvaNix {
    public class MyCommon {


        /// <summary>
        /// 获得Transform Bounds
        /// </summary>
        /// <param name="tf"></param>
        /// <param name="ignoreInactive"></param>
        /// <returns></returns>
        public static Bounds GetTransformBounds(Transform tf, bool ignoreInactive = false) {
            Vector3 newCenter = Vector3.zero;
            // With ignoreInactive true, renderers on inactive children are skipped.
            Renderer[] childRenderers = tf.GetComponentsInChildren<Renderer>(!ignoreInactive);
            foreach (Renderer renderer in childRenderers) {
                newCenter += renderer.bounds.center;
            }
            // With zero renderers the centre stays at the origin.
            newCenter /= Mathf.Max(1, childRenderers.Length);
            // Starts from the average centre with zero size, then grows to cover every renderer,
            // so the result never includes the origin unless a renderer does.
            Bounds newBounds = new Bounds(newCenter, Vector3.zero);
            foreach (Renderer renderer in childRenderers) {
                newBounds.Encapsulate(renderer.bounds);
            }
            return newBounds;
        }
    }
}
