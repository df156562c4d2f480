using ThePit.Logic.Items;
using UnityEngine;

[System.Serializable]
public class TrinketSprite {
    public TrinketType Type;
    public Sprite Sprite;
}

[System.Serializable]
public class TrinketSprites {
    public Sprite Default;
    public TrinketSprite[] Sprites = new TrinketSprite[0];

    public Sprite Get(TrinketType trinket) {
        foreach (var entry in Sprites) {
            if (entry.Type == trinket && entry.Sprite != null) {
                return entry.Sprite;
            }
        }

        return Default;
    }
}
