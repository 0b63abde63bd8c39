using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the static skin lookup by ItemId. Add throws on a duplicate ItemId and again if Start
/// runs a second time, because the dictionary is static and never cleared.
/// </summary>
public class MappingTable : MonoBehaviour
{
    public SkinMapping[] skinMappings;
    public static Dictionary<string,SkinMapping> skinIdMapping = new Dictionary<string,SkinMapping>();
    public void Start(){
        for(int i = 0;i < skinMappings.Length;i++){
            skinIdMapping.Add(skinMappings[i].ItemId,skinMappings[i]);
        }
    }
}
