/*
 * Treats the MeshRenderers under this object as LOD levels, with the first one found as LOD0, and
 * caches that list on first use. Materials are looked up by exact name, usually on LOD0.
 * ReplaceLODMaterials pushes the properties of one material into every same-named material on each
 * renderer, which keeps the LOD copies in step with an instance edited on LOD0.
 */
using System.Collections.Generic;
using UnityEngine;

public class LODMaterialManager : MonoBehaviour 
{
    const string DYNAMIC_MATERIAL_TYPE = "Custom/MaskedEmissive";

    /// <summary>
    /// An empty cache makes GetLODs search again.
    /// </summary>
    MeshRenderer[] _LODs = new MeshRenderer[] { };
    
    void Start () 
    {
        		
	}
	
	void Update () 
    {
        
	}

    /// <summary>
    /// Returns null when no renderer is found; the first entry follows GetComponentsInChildren
    /// order, which includes this object's own renderer first.
    /// </summary>
    MeshRenderer GetLOD0()
    {
        MeshRenderer lod0 = null;
        MeshRenderer[] lods = GetLODs();
        if (lods != null && lods.Length > 0)
        {
            lod0 = lods[0];
        }
        return lod0;
    }

    public int GetMaterialIndex(string materialName)
    {
        int matIndex = -1;
        MeshRenderer lod0 = GetLOD0();
        if (lod0 != null)
        {
            matIndex = FindMaterialIndexWithName(lod0, materialName);
        }

        return matIndex;
    }

    /// <summary>
    /// Searches when forced or when the cache is empty, so an object with no renderers searches
    /// again on every call.
    /// </summary>
    MeshRenderer[] GetLODs(bool refresh = false)
    {
        if (refresh || _LODs == null || _LODs.Length == 0)
        {
            _LODs = GetComponentsInChildren<MeshRenderer>();
        }
        return _LODs;
    }

    /// <summary>
    /// Returns copies of LOD0's materials whose shader name matches DYNAMIC_MATERIAL_TYPE, or an
    /// empty array when none match.
    /// </summary>
    Material[] GetDynamicMaterials(MeshRenderer lod0)
    {
        Material[] result = new Material[] { };
        List<Material> resultList = new List<Material>();
        foreach (Material mat in lod0.materials)
        {
            if (mat.shader.name == DYNAMIC_MATERIAL_TYPE)
            {
                Material copy = Material.Instantiate(mat);
                resultList.Add(copy);
            }
        }
        if (resultList.Count > 0)
        {
            result = resultList.ToArray();
        }
        return result;
    }

    /// <summary>
    /// Returns the first exact name match or -1; names of per-renderer material instances carry the
    /// " (Instance)" suffix, so the caller must include it.
    /// </summary>
    public int FindMaterialIndexWithName(MeshRenderer lod, string matName)
    {
        int matIndex = -1;
        for (int i = 0; i < lod.materials.Length; i++)
        {
            if (lod.materials[i].name == matName)
            {
                matIndex = i;
                break;
            }
        }
        return matIndex;
    }

    public Material FindMaterialWithName(MeshRenderer lod, string matName)
    {
        Material found = null;
        for (int i = 0; i < lod.materials.Length; i++)
        {
            if (lod.materials[i].name == matName)
            {
                found = lod.materials[i];
                break;
            }
        }
        return found;
    }

    public Material FindMaterialWithName(string matName)
    {
        Material found = null;
        MeshRenderer lod0 = GetLOD0();
        if (lod0 != null)
        {
            found = FindMaterialWithName(lod0, matName);
        }
        return found;
    }

    /// <summary>
    /// Copies properties only into a different object of the same name, so the LOD holding the
    /// passed material itself is skipped. Example: three LODs, with the material taken from LOD0,
    /// return 2.
    /// </summary>
    public int ReplaceLODMaterials(Material updatedMaterial)
    {
        int replacedTotal = 0;
        MeshRenderer[] lods = GetLODs();
        foreach (MeshRenderer lod in lods)
        {
            int matIndex = FindMaterialIndexWithName(lod, updatedMaterial.name);
            if (matIndex >= 0)
            {
                Material mat = lod.materials[matIndex];
                // For materials that need "animation" they cannot be shared/sourced from same material
                // and changing LOD0 would change all other copies unless they were cloned.
                // In lightEffectSet we cloned the material into _EmissiveLightMaterial
                // which we can now use to clone to correct the model's other LOD invocations' material.
                if (mat != updatedMaterial)
                {
                    mat.CopyPropertiesFromMaterial(updatedMaterial); 
                    replacedTotal += 1;
                }
            }
        }
        return replacedTotal;        
    }
}
