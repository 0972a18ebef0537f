/*
 * Drives the main gun reticle from the jet's state on ParentHUD. A change in MainGunStatus sets
 * target flip and distance levels. LateUpdate eases the current levels toward those targets and
 * passes them to every MainReticleBracket under bracketsParent. It also slides the overheat meter
 * left and the enemy health meter right to match, and places the reticle on the target point or
 * the aim point.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class MainReticle : Reticle
{
    [SerializeField] Transform bracketsParent;
    [SerializeField][Range(0, 1)] float bracketsFlip;
    [SerializeField][Range(0, 1)] float bracketsDistance;
    [SerializeField] float maxBracketDist;

    [Space]
    [SerializeField] BlipMeter overheatMeter;
    [SerializeField] float maxOverheatMeterDist;
    [SerializeField] float overheatMeterOffset;
    [SerializeField] FlashingGraphic overheatWarningIcon;
    [SerializeField] float overheatWarningThreshold;

    [Space]
    [SerializeField] BlipMeter enemyHealthMeter;
    [SerializeField] float maxEnemyHealthMeterDist;
    [SerializeField] float enemyHealthMeterOffset;

    [Space]
    [SerializeField] float noTargetBracketsFlip;
    [SerializeField] float noTargetBracketsDist;
    [SerializeField] float lockingOnBracketsFlip;
    [SerializeField] float lockingOnBracketsDist;
    [SerializeField] float lockedBracketsFlip;
    [SerializeField] float lockedBracketsDist;
    [SerializeField] float missileBracketsFlip;
    [SerializeField] float missileBracketsDist;

    float targetBracketsFlip;
    float targetBracketsDistance;

    [Space]
    [SerializeField] Image reticleDot;
    RectTransform dotTransform;
    RectTransform overheatMeterTransform;
    RectTransform enemyHealthMeterTransform;

    GunLockStatus prevMode;

    /// <summary>
    /// Runs in the editor when inspector values change, so the bracket layout can be previewed; it
    /// is skipped until bracketsParent is assigned.
    /// </summary>
    void OnValidate()
    {
        if (bracketsParent == null) return;

        UpdateBrackets();
    }

    protected override void Start()
    {
        base.Start();
        dotTransform = reticleDot.GetComponent<RectTransform>();
        overheatMeterTransform = overheatMeter.GetComponent<RectTransform>();
        enemyHealthMeterTransform = enemyHealthMeter.GetComponent<RectTransform>();

        // Recording the status applied here means LateUpdate calls SetLockStatus only on later
        // changes.
        SetLockStatus(ParentHUD.Jet.MainGunStatus);
        prevMode = ParentHUD.Jet.MainGunStatus;
    }

    void UpdateBrackets()
    {
        foreach (MainReticleBracket bracket in bracketsParent.GetComponentsInChildren<MainReticleBracket>())
        {
            bracket.SetDist(maxBracketDist, bracketsDistance);
            bracket.SetFlipLevel(bracketsFlip);

            if (overheatMeter != null)
            {
                // Fetched lazily because OnValidate can reach this before Start has cached the
                // transforms.
                if (overheatMeterTransform == null)
                {
                    overheatMeterTransform = overheatMeter.GetComponent<RectTransform>();
                }
                // Example: bracketsDistance 0.5, maxOverheatMeterDist 100 and offset 10 give x =
                // -40. The health meter mirrors this to the right but is placed only when the
                // overheat meter is assigned. Both are set inside the bracket loop, so with no
                // brackets neither moves.
                overheatMeterTransform.anchoredPosition = new Vector2(-bracketsDistance * maxOverheatMeterDist + overheatMeterOffset, 0);

                if (enemyHealthMeter != null)
                {
                    if (enemyHealthMeterTransform == null)
                    {
                        enemyHealthMeterTransform = enemyHealthMeter.GetComponent<RectTransform>();
                    }
                    enemyHealthMeterTransform.anchoredPosition = new Vector2(bracketsDistance * maxEnemyHealthMeterDist + enemyHealthMeterOffset, 0);
                }
            }
        }
    }

    void LateUpdate()
    {
        if (prevMode != ParentHUD.Jet.MainGunStatus)
        {
            SetLockStatus(ParentHUD.Jet.MainGunStatus);
            prevMode = ParentHUD.Jet.MainGunStatus;
        }

        // update transition flip levels
        bracketsFlip = Mathf.Lerp(bracketsFlip, targetBracketsFlip, Time.deltaTime * 10);

        // update transition stage
        bracketsDistance = Mathf.Lerp(bracketsDistance, targetBracketsDistance, Time.deltaTime * 10);

        // Each frame the easing above covers deltaTime*10 of the remaining gap, about a sixth at
        // 60 fps, so a level heading from 0 to 1 reaches about 0.17 after one frame. Mathf.Lerp
        // clamps the fraction, so a frame of 0.1 s or longer snaps straight to the target.
        UpdateBrackets();

        overheatMeter.Value = ParentHUD.Jet.OverheatProgress;
        if (ParentHUD.Jet.OverheatProgress > overheatWarningThreshold)
        {
            overheatWarningIcon.Play();
        }
        else
        {
            overheatWarningIcon.Stop();
        }

        enemyHealthMeter.Value = ParentHUD.Jet.TargetHealthNormalized;

        Vector2 targetPoint = GetCanvasPosition(ParentHUD.Jet.TargetInfo.point);
        Vector2 dotPoint = GetCanvasPosition(ParentHUD.Jet.AimPoint);

        // Locking and LockedOn center the reticle on the target, while other statuses keep it on
        // the aim point.
        if (ParentHUD.Jet.MainGunStatus == GunLockStatus.Locking || ParentHUD.Jet.MainGunStatus == GunLockStatus.LockedOn)
        {
            rectTransform.localPosition = targetPoint;
        }
        else
        {
            rectTransform.localPosition = dotPoint;
        }
        dotTransform.localPosition = dotPoint;
    }

    /// <summary>
    /// Sets only the targets, and the visible change then happens gradually through LateUpdate. A
    /// status outside these four cases keeps the previous targets.
    /// </summary>
    public void SetLockStatus(GunLockStatus status)
    {
        switch (status)
        {
            case GunLockStatus.NoTarget:
                targetBracketsDistance = noTargetBracketsDist;
                targetBracketsFlip = noTargetBracketsFlip;
                break;
            case GunLockStatus.Locking:
                targetBracketsDistance = lockingOnBracketsDist;
                targetBracketsFlip = lockingOnBracketsFlip;
                break;
            case GunLockStatus.LockedOn:
                targetBracketsDistance = lockedBracketsDist;
                targetBracketsFlip = lockedBracketsFlip;
                break;
            case GunLockStatus.MissileTargeting:
                targetBracketsDistance = missileBracketsDist;
                targetBracketsFlip = missileBracketsFlip;
                break;
        }
    }
}
