/*
 * Keeps a deduplicated collection of textures and sprite atlases on an asset. SaveSprite and
 * SaveAtlas create their list on first use and add an item only if it is not already present;
 * ListNewInfo empties both by replacing them with new lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class AtlasConfig : ScriptableObject
{
    public List<Texture2D> textures;

    public List<SpriteAtlas> atlas;

    public void SaveAtlas(SpriteAtlas spriteAtlas)
    {
        if (atlas == null)
        {
            atlas = new List<SpriteAtlas>();
        }
        if (!atlas.Contains(spriteAtlas))
        {
            atlas.Add(spriteAtlas);
        }
    }

    public void SaveSprite(Texture2D texture)
    {
        if (textures == null)
        {
            textures = new List<Texture2D>();
        }
        if (!textures.Contains(texture))
        {
            textures.Add(texture);
        }
    }

    public void ListNewInfo()
    {
        textures = new List<Texture2D>();
        atlas = new List<SpriteAtlas>();
    }
}
