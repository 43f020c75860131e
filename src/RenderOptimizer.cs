/*
 * On Awake, takes the MeshRenderers under RenderersParent, or the Inspector-filled Renderers array
 * when no parent is set, keeps those with at least two triangles, and caches their transforms in a
 * parallel array. EnableRenderersDependingOnDistance, called from elsewhere, then enables each
 * kept renderer only while it is closer to Player than DistanceToCalculateRenderers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class RenderOptimizer : MonoBehaviour
{
    [Range(10f, 100f)]
    public float DistanceToCalculateRenderers = 10f;
    /// <summary>
    /// The triangles array holds three indices per triangle, so 6 indices means at least two
    /// triangles; smaller meshes are never switched by distance.
    /// </summary>
    private float trianglesEnoughToCalculate = 6.0f;

    public Transform Player;
    public Transform RenderersParent;
    public MeshRenderer[] Renderers;
    public MeshRenderer[] RenderersToCalculateByDistance;
    public Transform[] RenderersToCalculateTransform;

    private void Awake()
    {
        InitializeRenderersArrays();
    }
    
    public void EnableRenderersDependingOnDistance()
    {
        for (int i = 0; i < RenderersToCalculateByDistance.Length; i++)
        {
            // Index i pairs a renderer with its cached transform; e.g. with the default of 10, a
            // renderer 12 units away is disabled and one 8 units away is enabled.
            RenderersToCalculateByDistance[i].enabled = (RenderersToCalculateTransform[i].position - Player.position).magnitude < DistanceToCalculateRenderers;
        }
    }
    
    private void InitializeRenderersArrays()
    {
        if (RenderersParent != null)
        {
            Renderers = RenderersParent.GetComponentsInChildren<MeshRenderer>();
        }
        
        var renderersToCalculateByDistanceList = new List<MeshRenderer>();

        for (int i = 0; i < Renderers.Length; i++)
        {
            var filter = Renderers[i].GetComponent<MeshFilter>();
            if (filter == null)
            {
                continue;
            }
            
            if (filter.mesh.triangles.Length >= trianglesEnoughToCalculate)
            {
                renderersToCalculateByDistanceList.Add(Renderers[i]);
            }
        }

        RenderersToCalculateByDistance = renderersToCalculateByDistanceList.ToArray();

        RenderersToCalculateTransform = new Transform[RenderersToCalculateByDistance.Length];
        for (int i = 0; i < RenderersToCalculateByDistance.Length; i++)
        {
            RenderersToCalculateTransform[i] = RenderersToCalculateByDistance[i].GetComponent<Transform>();
        }

        renderersToCalculateByDistanceList = null;
    }
}
