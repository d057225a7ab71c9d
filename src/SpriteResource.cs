using UnityEngine;

/// <summary>
/// Icons by key (skill keys, reward types), loaded from Resources.
/// </summary>
public class SpriteResource
{
    private static SpriteResource instance_;
    public static SpriteResource Instance
    {
        get
        {
            if (instance_ == null)
            {
                instance_ = new SpriteResource();
            }
            return instance_;
        }
    }

    /// <summary>
    /// Null when Resources holds no sprite of that name.
    /// </summary>
    public Sprite GetSprite(string key)
    {
        return Resources.Load<Sprite>(key);
    }
}
