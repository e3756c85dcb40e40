/*
 * Looks up textures by name in a serialized list; the first entry whose name CompareTo rates as
 * equal wins, and null is returned if none matches.
 */
using UnityEngine;

public class GameResources : MonoBehaviour
{
    [System.Serializable]
    public class GameTexture
    {
        public string name;
        public Texture texture;
    }
    public GameTexture[] textures;

    public Texture GetTexture(string name)
    {
        foreach (GameTexture anRes in textures)
        {
            if (anRes.name.CompareTo(name) == 0)
            {
                return anRes.texture;
            }
        }
        return null;
    }
}
