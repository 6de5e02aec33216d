using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 图集: the sprites of an atlas prefab (field "_sprites"), fetched by name.
/// </summary>
public class WAtlas : MonoBehaviour {

    [SerializeField]
    private List<Sprite> _sprites = new List<Sprite>();

    public Sprite GetSpriteByName(string spriteName) {
        foreach (Sprite sprite in _sprites) {
            if (sprite != null && sprite.name == spriteName) {
                return sprite;
            }
        }
        return null;
    }
}
