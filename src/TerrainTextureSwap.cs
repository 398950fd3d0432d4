/*
 * Loads a texture from Resources by path when the component starts and puts it in the terrain's
 * first splat layer, tiled once across the terrain's width and length. TextureSwap replaces layer
 * 0 if layers exist; otherwise TextureAdd creates a single layer.
 */
using UnityEngine;

public class TerrainTextureSwap : MonoBehaviour {
	public string path;
 	public Terrain terrain;
 
    void Start ()
	{
        Texture2D texture = Resources.Load(path) as Texture2D;
 
        TextureSwap(texture);
    }
 
    void TextureSwap( Texture2D texture )
    {
        // GetUpperBound gives the last index, so three layers yield 2 and an empty array yields
        // -1, which routes to TextureAdd.
        int arrayLength = terrain.terrainData.splatPrototypes.GetUpperBound(0);
        if (arrayLength < 0) 
        {
            TextureAdd(texture);
        }
 
        else
        {
            SplatPrototype[] newSplatPrototypes;
            newSplatPrototypes= new SplatPrototype[arrayLength + 1];
 
            for (int i=0; i < arrayLength+1; i++)
            {
                newSplatPrototypes[i] = new SplatPrototype();
            }
 
                // Replaces the array built above with the terrain's own prototypes; only layer 0
                // is changed before writing back, so other layers keep their settings.
                newSplatPrototypes = terrain.terrainData.splatPrototypes;
                newSplatPrototypes[0].tileSize = new Vector2(terrain.terrainData.size.x, terrain.terrainData.size.z);
                newSplatPrototypes[0].texture = texture;
                terrain.terrainData.splatPrototypes = newSplatPrototypes;
        }
    }
 
    void TextureAdd( Texture2D texture )
    {
        SplatPrototype[] newSplatPrototypes;
        newSplatPrototypes = new SplatPrototype[1];
        newSplatPrototypes[0] = new SplatPrototype();
        newSplatPrototypes[0].tileSize = new Vector2(terrain.terrainData.size.x, terrain.terrainData.size.z);
        newSplatPrototypes[0].texture = texture;
        terrain.terrainData.splatPrototypes = newSplatPrototypes;
    }
}
