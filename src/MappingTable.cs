using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the static skin lookup by ItemId. The static dictionary is cleared first, so the scene can
/// load again; Add throws on a duplicate ItemId.
/// </summary>
public class MappingTable : MonoBehaviour
{
    public SkinMapping[] skinMappings;
    public static Dictionary<string,SkinMapping> skinIdMapping = new Dictionary<string,SkinMapping>();
    public void Start(){
        skinIdMapping.Clear();
        for(int i = 0;i < skinMappings.Length;i++){
            skinIdMapping.Add(skinMappings[i].ItemId,skinMappings[i]);
        }
    }
}
