/*
 * Skin entry that MappingTable keys by ItemId; BuySkinUI shows its sprite.
 */
using UnityEngine;

[System.Serializable]
public class SkinMapping{
    public string ItemId;
    public Sprite sprite;
    public Texture texture;
}
