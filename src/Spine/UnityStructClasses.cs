/*
 * Declares only data: state enums for tables, waiters and customers, plain structs for catalog
 * upgrades, dishes, levels and a graph of points and edges, and, in the Spine namespace,
 * attachment and blend enums plus the texture loader and timeline contracts. No member holds
 * logic, so behavior lives wherever these types are used.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;

public enum TableState
{
    FREE,
    BUSY,
    CLEANING
}

public enum WaiterState
{
    STANDING,
    MOVING
}

public enum CustomerState
{
    STARTING,
    COMMING_IN,
    MOVING,
    WAITING_TABLE,
    CHOOSING,
    WAITING_WAITER,
    WAITING_ORDER,
    EATING,
    WAITING_PAIR,
    GOING_AWAY
}

public enum CatalogUpgradeType
{
    ROLLERS,
    TABLE,
    CHAIR,
    CHEFS,
    ENTERTAINMENT,
    DECORATIONS
}

public struct CatalogUpgradeGroup
{
    public CatalogItem[] items;
    public int upgrade_level;
}

/// <summary>
/// Marked serializable so Unity can store it in serialized fields and show it in the inspector;
/// Level, Node and CatalogUpgradeGroup lack the attribute, so Unity will not serialize them.
/// </summary>
[System.Serializable]
public struct DishSprite
{
    public Sprite sprite;
    public Sprite plate;
    public bool need_plate;
    public int price;
}

[System.Serializable]
public struct WaiterRollers
{
    public Sprite rollers;
    public int movespeed;
}

[System.Serializable]
public struct OrderDish
{
    public DishSprite dish;
    public float cook_time;
}


public struct Level
{
    public float min_customer_spawn_time, max_customer_spawn_time;
    public float extra_cutomer_spawn_time;
    public int target_sum;
}

public struct Node
{
    public Vector3 point;
    public float min_distance;
}


[System.Serializable]
public struct Point
{
    public Vector3 point;
    public GameObject referenced_object;
}

/// <summary>
/// point_a and point_b are bare ints, and nothing in this struct limits their range.
/// </summary>
[System.Serializable]
public struct Edge
{
    public int point_a;
    public int point_b;
}

public enum TRANSITION_TYPE
{
    POSITION,
    ROTATION,
    COLOR,
    SCALE
}

public delegate void UpdateBonesDelegate(SkeletonRenderer skeletonRenderer);

namespace Spine
{
    public enum AttachmentType
    {
        region,
        boundingbox,
        mesh,
        skinnedmesh
    }

    public enum BlendMode
    {
        normal,
        additive,
        multiply,
        screen
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);
        void Unload(object texture);
    }

    public enum TextureWrap
    {
        MirroredRepeat,
        ClampToEdge,
        Repeat
    }

    public interface Timeline
    {
        void Apply(Skeleton skeleton, float lastTime, float time, List<Event> events, float alpha);
    }
}
