using UnityEngine;

enum DropType
{
    Health,     // Category type
    Meter,      // Category type
    Always,     // Specific type
}


public enum EnemyType
{
    none,
    wisp,
    jet,
    turret,
    bossPoint
}

public enum FadeType
{
    InOut,
    None,
    In,
    Out
}

public enum GizmoDisplayMode
{
    DontDisplay,
    WhenSelected,
    Always
}

public enum GunLockStatus
{
    NoTarget,
    Locking,
    LockedOn,
    MissileTargeting
}

[System.Serializable]
public struct SchemeRebindMenu
{
    public string schemeName;
    public GameObject menu;
}

public struct TargetInfo
{
    // World position of target
    public Vector3 point;

    // Measured from the turret gun : For lead calculation
    public float distance;

    // Measured from the turret gun : For firing range check
    public float angle;

}

public enum ThrottleLevel
{
    Min,
    Medium,
    Max
}

public enum TrailType
{
    Cube,
    Sphere,
    Line
}

enum WhispState
{
    tracking,
    lockOn,
    cooldown
}
