/*
 * Caches UI textures by id: the first request for an id loads "Content\UI\" plus that id through
 * the game's content manager, and each later request for the same id returns the stored texture.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public static class TextureLoader
    {
        public static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
        public static Texture2D LoadTexture(string imageID)
        {
            if (textures.ContainsKey(imageID))
            {
                return textures[imageID];
            }
            else
            {
                textures[imageID] = LSystemGame.instance.Content.Load<Texture2D>("Content\\UI\\" + imageID);
                return textures[imageID];
            }
        }
    }
}
