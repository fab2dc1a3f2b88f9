/*
 * Loads images from files as sprites through one lazily created component and keeps one cached
 * sprite per path. LoadAtlasSprite checks the cache first. On a miss it calls GetSpriteFile, which
 * splits the path into a folder and a name, reads the texture with FileTool and wraps it in a
 * sprite. DeleteAtlas drops a cache entry, and ScaleTexture is a separate static helper that
 * resamples a texture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 作品的图片，我们可以采用资源清单的方式去加载
/// 当然这个类的封装也比较简单
/// </summary> 
public class MyWorkTextureAlats : MonoBehaviour
{
    private static GameObject m_MainObject = null;
    private static MyWorkTextureAlats m_Container = null;
    /// <summary>
    /// Maps the path given to LoadAtlasSprite to the sprite built for it; only DeleteAtlas removes
    /// entries.
    /// </summary>
    Dictionary<string, Sprite> m_AlateDic = new Dictionary<string, Sprite>();

    public static MyWorkTextureAlats Instance
    {
        get
        {
            // The first access creates a new GameObject holding the component, so every later
            // caller shares the same cache.
            if (m_Container == null)
            {
                GameObject obj = new GameObject("MyWorkTextureAlats");
                m_Container = obj.AddComponent<MyWorkTextureAlats>();
            }
            return m_Container;
        }

    }

    /// <summary> 
    /// 默认传进来的值，有逗号，正常情况下 Unity 中动态载入的图片名称是没有逗号的，但是随着版本的更替，资源使用的解析类型不一样，
    /// 在某些版本中，就会加载带逗号的名称，此处修订一下。。。
    /// </summary> 
    public Sprite LoadAtlasSprite(string spriteAtlasPath, string spriteName)
    {
        if (spriteName.Contains(","))
        {
            spriteName = spriteName.Replace(",", string.Empty);
        }

        // The cache is keyed by path alone, so a second call with the same path returns the stored
        // sprite whatever name is passed.
        Sprite curSprite = FindSpriteFormBuffer(spriteAtlasPath);


        if (curSprite == null)
        {
            Sprite spriteFile = GetSpriteFile(spriteAtlasPath, spriteName);
            // A failed load is not cached, so the next call with that path tries the file again.
            if (spriteFile != null)
            {
                m_AlateDic.Add(spriteAtlasPath, spriteFile);
                curSprite = spriteFile;
            }
        }

        return curSprite;
    }

    /// <summary>
    /// 删除图集缓存
    /// </summary>
    public void DeleteAtlas(string spriteAtlasPath)
    {
        // Backslashes become slashes before the lookup, so a\b is looked up as a/b.
        string str = spriteAtlasPath.Replace("\\", "/");

        if (m_AlateDic.ContainsKey(str))
        {
            m_AlateDic.Remove(str);
        }
    }


    Sprite FindSpriteFormBuffer(string spriteAtlasPath)
    {
        if (m_AlateDic.ContainsKey(spriteAtlasPath))
        {
            Sprite tmpsprite = m_AlateDic[spriteAtlasPath];

            return tmpsprite;
        }

        return null;
    }

    /// <summary>
    /// 从文件中获取某个图片。
    /// </summary>
    public Sprite GetSpriteFile(string url, string name)
    {
        // Removing "/name" leaves the folder: for url a/b/pic and name pic the folder is a/b. If
        // nothing is left, as with url /pic, no load is tried and null is returned.
        url = url.Replace("/" + name, string.Empty);


        if (url != string.Empty)
        {
            Texture2D tmpTexture = UnityFramework.FileTool.LoadTextureFile(url, name);
            if (tmpTexture != null)
            {
                //将资源转换成Sprite  
                Rect tmpRect = new Rect(0, 0, tmpTexture.width, tmpTexture.height);
                // The rect covers the whole texture, and the pivot (0,0) is its bottom-left
                // corner.
                Sprite tmpSprite = Sprite.Create(tmpTexture, tmpRect, new Vector2(0f, 0f));

                return tmpSprite;
            }
        }
        return null;
    }





    public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        // Builds a new texture of the target size in the source format without mipmaps. Each pixel
        // is filled by bilinear sampling at (j/width, i/height), so for a width of 4 the columns
        // sample u = 0, 0.25, 0.5 and 0.75. Apply uploads the pixels before the result is
        // returned.
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
        for (int i = 0; i < result.height; ++i)
        {
            for (int j = 0; j < result.width; ++j)
            {
                Color newColor = source.GetPixelBilinear((float)j / (float)result.width, (float)i / (float)result.height);
                result.SetPixel(j, i, newColor);
            }
        }
        result.Apply();
        return result;
    }


}
