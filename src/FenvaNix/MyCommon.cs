using UnityEngine;

namespace FenvaNix {
    public class MyCommon {


        /// <summary>
        /// 获得Transfrom Bounds
        /// </summary>
        /// <param name="tf"></param>
        /// <param name="ignoreDisactive"></param>
        /// <returns></returns>
        public static Bounds GetTransfromBounds(Transform tf, bool ignoreDisactive = false) {
            Vector3 newCenter = Vector3.zero;
            // With ignoreDisactive true, renderers on inactive children are skipped.
            Renderer[] childRenderers = tf.GetComponentsInChildren<Renderer>(!ignoreDisactive);
            foreach (Renderer cr in childRenderers) {
                newCenter += cr.bounds.center;
            }
            // With zero renderers the centre stays at the origin.
            newCenter /= Mathf.Max(1, childRenderers.Length);
            // Starts from the average centre with zero size, then grows to cover every renderer,
            // so the result never includes the origin unless a renderer does.
            Bounds newBounds = new Bounds(newCenter, Vector3.zero);
            foreach (Renderer cr in childRenderers) {
                newBounds.Encapsulate(cr.bounds);
            }
            return newBounds;
        }
    }
}
