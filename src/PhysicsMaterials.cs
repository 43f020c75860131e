/*
 * When called, SetMaterials gives every collider on each active GameObject in the scene
 * EnvironmentMaterial as its shared physics material.
 */
using UnityEngine;

public class PhysicsMaterials : MonoBehaviour 
{
    public PhysicMaterial EnvironmentMaterial;
    
    public void SetMaterials()
    {
        var objects = FindObjectsOfType<GameObject>();
        
        foreach (GameObject obj in objects)
        {
            foreach (Collider col in obj.GetComponents<Collider>())
            {
                col.sharedMaterial = EnvironmentMaterial;
            }
        } 
    }
}
