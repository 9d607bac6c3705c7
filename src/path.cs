/*
 * Draws the path in the editor: every active descendant transform, in hierarchy order, is linked
 * to the next by a line, with a small wire cube at each point after the first.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable()]
public class path : MonoBehaviour
{
    public Color rayColor = Color.blue;
    public virtual void OnDrawGizmos()
    {
        Gizmos.color = rayColor;
        var pathTransforms = GetComponentsInChildren(typeof(Transform));
        // e is rebuilt on each draw, so points do not pile up between calls.
        e = new UnityScript.Lang.Array();
        foreach (Transform t in pathTransforms)
        {
            if (!(t == transform))
            {
                e.push(t);
            }
        }
        var pathArray = ((e.ToBuiltin(typeof(Transform))) as UnityEngine.Transform[]);
        {
            var i = 0;
            while (i < pathArray.Length)
            {
                if (i > 0)
                {
                    Gizmos.DrawLine(pathArray[i - 1].position, pathArray[i].position);
                    // Only the first segment uses rayColor; every later line and cube is black.
                    Gizmos.color = Color.black;
                    Gizmos.DrawWireCube(pathArray[i].position, new Vector3(0.3f, 0.3f, 0.3f));
                }
                ++i;
            }
        }
    }

    public UnityScript.Lang.Array e;
}
