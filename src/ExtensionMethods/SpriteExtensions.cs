/*
 * Converts a Sprite to a Texture2D. A sprite that covers its whole texture returns that texture
 * itself. A sprite cut from a sheet has its pixels copied into a new texture of the sprite's own
 * size.
 */
using UnityEngine;
namespace ExtensionMethods
{
    public static class SpriteExtensions
    {
        public static Texture2D AsTexture(this Sprite sprite)
        {
            // Compares the sprite rect with the texture size. For example, a 32x32 sprite on a
            // 256x256 sheet takes the copy branch.
            if (sprite.rect.width != sprite.texture.width || sprite.rect.height != sprite.texture.height)//If it's a cut of a spritesheet
            {
                Texture2D newTexture = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
                // textureRect gives the sprite's region in texture space, and GetPixels needs the
                // source texture to be readable.
                Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x,
                                                                               (int)sprite.textureRect.y,
                                                                               (int)sprite.textureRect.width,
                                                                               (int)sprite.textureRect.height);
                newTexture.SetPixels(newColors);
                // Apply pushes the SetPixels changes to the GPU copy of the new texture.
                newTexture.Apply();
                return newTexture;
            }
            else//If it's normal sprite 
            {
                // This returns the shared texture, not a copy, so edits to the result also change
                // the sprite's texture.
                return sprite.texture;
            }
        }
    }
}
