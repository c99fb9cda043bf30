/*
 * Assigns sprites fetched by name from the ResourceManager singleton to a UI Image or a
 * SpriteRenderer. The GameObject overload looks for an Image first and falls back to a
 * SpriteRenderer, passing the native-size option only on the Image path. A null target is logged
 * and skipped.
 */
using UnityEngine;
using UnityEngine.UI;

[AutoCreateAfterResourcesInit]
public class SpriteLoader : SingletonBehaviour<SpriteLoader>
{
    protected override void Awake()
    {
        base.Awake();
    }

    public void LoadSprite(Image img, string spriteName, bool  setNativeSize = false)
    {
        if (img == null)
        {
            LogUtil.LogError($"LoadSprite失败,Image不能为null,spriteName = {spriteName}");
            return;
        }
        // The target component is passed along with the name; a failed load is only logged, and
        // the null result is still assigned below, leaving the Image with no sprite.
        Sprite sprite = SingletonBehaviour<ResourceManager>.instance.LoadAsset<Sprite>(spriteName,img);
        if (sprite == null)
        {
            LogUtil.LogError("LoadSprite失败,spriteName:" + spriteName + "无对应Sprite");
        }
        img.sprite = sprite;
        if (setNativeSize)
        {
            // Resizes the Image's RectTransform to the sprite's own pixel size.
            img.SetNativeSize();
        }
    }

    public void LoadSprite(GameObject obj, string spriteName, bool setNativeSize = false)
    {
        if (obj == null)
        {
            LogUtil.LogError($"LoadSprite失败,img不能为null,spriteName = {spriteName}");
            return;
        }

        // An Image takes priority when the object carries both components.
        Image img = obj.GetComponent<Image>();
        if (img != null)
        {
            LoadSprite(img,spriteName,setNativeSize);
            return;
        }
        
        SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            LoadSprite(sr,spriteName);
            return;
        }
        
        LogUtil.LogError($"LoadSprite失败,{obj.name}既不是Image，也不是SpriteRenderer!");
    }
    
    public void LoadSprite(SpriteRenderer sr, string spriteName)
    {
        if (sr == null)
        {
            LogUtil.LogError($"LoadSprite失败,SpriteRenderer不能为null,spriteName = {spriteName}");
            return;
        }
        // As with Image, a failed load is logged and null is still assigned to the renderer.
        Sprite sprite = SingletonBehaviour<ResourceManager>.instance.LoadAsset<Sprite>(spriteName,sr);
        if (sprite == null)
        {
            LogUtil.LogError("LoadSprite失败,spriteName:" + spriteName + " 无对应Sprite");
        }
        sr.sprite = sprite;
    }
}
