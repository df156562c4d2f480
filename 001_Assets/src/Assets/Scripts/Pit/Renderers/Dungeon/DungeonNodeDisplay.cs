/*
 * Tracks the scene objects drawn for one dungeon node and animates them in and out vertically each
 * frame. The constructor fixes the node's position from its grid coordinates, and other code fills
 * the object fields and visibility flags. UpdateLerps compares the node's dungeon with the one
 * passed in and hands each object to UpdateObjectLerp. UpdateObjectLerp raises an object to y = 0,
 * or sinks it to a hidden depth and then deactivates it. DestroyAll destroys every object and
 * clears the references.
 */
using System;
using ThePit.Logic.Dungeons;
using UnityEngine;

public class DungeonNodeDisplay
{
    public readonly DungeonNode Node;
    public readonly Vector3 Position;
    public DungeonNodeBuilder Builder;
    public GameObject PortalPrefab;
    public GameObject Tile;
    public GameObject Portal;
    public GameObject Collider;
    public GameObject Relic;
    public GameObject FogOfWar;
    public DungeonNodeHighlight ProtectedHighlight;

    public bool IsFogOfWarVisible;
    public bool IsRelicVisible;
    public bool IsPortalVisible;
    
    public int LastConfigId = Int32.MinValue;

    private readonly PitDungeon _dungeon;
    private bool _isVisible;
    
    public DungeonNodeDisplay(DungeonNode node)
    {
        Node = node;
        _dungeon = node.Dungeon;
        Position = DungeonMath.GetNodePosition(node.X, node.Y, 0);
    }

    public void DestroyAll()
    {
        if (Collider != null)
        {
            UnityEngine.Object.Destroy(Collider);
        }

        if (Tile != null)
        {
            UnityEngine.Object.Destroy(Tile);
        }
        
        if (Portal != null)
        {
            UnityEngine.Object.Destroy(Portal);
        }

        if (Relic != null)
        {
            UnityEngine.Object.Destroy(Relic);
        }
        
        if (FogOfWar != null)
        {
            UnityEngine.Object.Destroy(FogOfWar);
        }

        if (ProtectedHighlight != null)
        {
            // ProtectedHighlight is a component, so its whole GameObject is destroyed, not just
            // the component.
            UnityEngine.Object.Destroy(ProtectedHighlight.gameObject);
        }
        
        Collider = null;
        Tile = null;
        Builder = null;
        Portal = null;
        PortalPrefab = null;
        Relic = null;
        FogOfWar = null;
        ProtectedHighlight = null;
    }
    
    public void UpdateLerps(PitDungeon dungeon)
    {
        const float lerpSpeed = 4.5f;
        // Objects show only while the passed dungeon is this node's own; the collider switches at
        // once, without animation.
        _isVisible = _dungeon == dungeon;
        if (Collider != null && Collider.activeSelf != _isVisible)
        {
            Collider.SetActive(_isVisible);
        }

        UpdateObjectLerp(Tile, _isVisible, -3f, 8f);
        UpdateObjectLerp(FogOfWar, _isVisible && IsFogOfWarVisible, -2f, 3f);
        UpdateObjectLerp(Relic, _isVisible && IsRelicVisible, -3f, lerpSpeed * 1.0f);
        UpdateObjectLerp(Portal, _isVisible && IsPortalVisible, -3f, lerpSpeed * 1.0f);
    }

    private static void UpdateObjectLerp(GameObject obj, bool isVisible, float hiddenYOffset, float lerpSpeed)
    {
        if (obj == null) return;
        var t = obj.transform;

        if (isVisible)
        {
            // An object coming back from inactive is first placed at its hidden depth, so it rises
            // from there instead of appearing in place.
            if (!obj.activeSelf)
            {
                var pos = t.position;
                pos.y = hiddenYOffset;
                t.position = pos;
                obj.SetActive(true);
            }

            // Each step grows with frame time, so the last rise can pass 0. Example: y = -0.05,
            // speed 8, dt 0.016 gives a step of 0.128 and y = 0.078, which the next frame snaps to
            // 0.
            if (t.position.y < 0)
            {
                t.Translate(Vector3.up * Time.deltaTime * lerpSpeed);
            }
            else if (t.position.y > 0.000001f)
            {
                t.position = new Vector3(t.position.x, 0, t.position.z);
            }
        }
        else if (obj.activeSelf)
        {
            // The object stays active while it sinks and is switched off only once y reaches the
            // hidden depth.
            if (t.position.y <= hiddenYOffset)
            {
                obj.SetActive(false);
                return;
            }

            t.Translate(Vector3.down * Time.deltaTime * lerpSpeed);
        }
    }
}
