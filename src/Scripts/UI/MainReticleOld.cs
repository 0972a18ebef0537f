/*
 * Shows the jet's gun state by swapping the reticle's sprite and color, and fills lock-on,
 * overheat and enemy health sliders each frame. A text child shows the target distance and, while
 * locking or locked, the target angle.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public sealed class MainReticleOld : Reticle
{
    [SerializeField] Sprite noTargetSprite;
    [SerializeField] Color noTargetColor;

    [SerializeField] Sprite targetSprite;
    [SerializeField] Color targetColor;

    [SerializeField] Sprite lockedSprite;
    [SerializeField] Color lockedColor;

    [SerializeField] Sprite missileTargetingSprite;
    [SerializeField] Color missileTargetingColor;

    [Space]
    [SerializeField] Image reticleDot;
    [SerializeField] Slider lockOnSlider;
    [SerializeField] Slider overheatSlider;
    [SerializeField] Slider enemyHealthSlider;

    RectTransform dotTransform;
    TMP_Text statusText;

    GunLockStatus prevMode;

    protected override void Start()
    {
        base.Start();
        dotTransform = reticleDot.GetComponent<RectTransform>();
        // This is the first TMP_Text on this object or its children, and it is rewritten every
        // frame.
        statusText = GetComponentInChildren<TMP_Text>();

        SetLockStatus(ParentHUD.Jet.MainGunStatus);
        prevMode = ParentHUD.Jet.MainGunStatus;
    }

    void Update()
    {
        if (prevMode != ParentHUD.Jet.MainGunStatus)
        {
            SetLockStatus(ParentHUD.Jet.MainGunStatus);
            prevMode = ParentHUD.Jet.MainGunStatus;
        }

        lockOnSlider.value = ParentHUD.Jet.LockOnProgress;
        overheatSlider.value = ParentHUD.Jet.OverheatProgress;
        enemyHealthSlider.value = ParentHUD.Jet.TargetHealthNormalized;

        Vector2 targetPoint = GetCanvasPosition(ParentHUD.Jet.TargetInfo.point);
        Vector2 dotPoint = GetCanvasPosition(ParentHUD.Jet.AimPoint);

        // A negative distance is shown as "--m"; any other distance is truncated by the int cast,
        // so 152.9 reads "152m".
        if (ParentHUD.Jet.TargetInfo.distance < 0)
        {
            statusText.text = "--m";
        }
        else
        {
            statusText.text = ((int)ParentHUD.Jet.TargetInfo.distance).ToString() + "m";
        }
        

        // The angle line is appended only while Locking or LockedOn, when the reticle also moves
        // to the target point; a negative angle shows "--º".
        if (ParentHUD.Jet.MainGunStatus == GunLockStatus.Locking || ParentHUD.Jet.MainGunStatus == GunLockStatus.LockedOn)
        {
            if (ParentHUD.Jet.TargetInfo.angle < 0)
            {
                statusText.text += "\n--º";
            }
            else
            {
                statusText.text += '\n' + ((int)ParentHUD.Jet.TargetInfo.angle).ToString() + "º";
            }
            rectTransform.localPosition = targetPoint;
        }
        else
        {
            rectTransform.localPosition = dotPoint;
        }
        dotTransform.localPosition = dotPoint;
    }

    /// <summary>
    /// Called at start and whenever the status changes; a status outside the four cases leaves the
    /// graphics unchanged.
    /// </summary>
    public void SetLockStatus(GunLockStatus status)
    {
        switch (status)
        {
            case GunLockStatus.NoTarget:
                SetGraphics(noTargetSprite, noTargetColor);
                break;
            case GunLockStatus.Locking:
                SetGraphics(targetSprite, targetColor);
                break;
            case GunLockStatus.LockedOn:
                SetGraphics(lockedSprite, lockedColor);
                break;
            case GunLockStatus.MissileTargeting:
                SetGraphics(missileTargetingSprite, missileTargetingColor);
                break;
        }
    }

    /// <summary>
    /// Applies the inherited SetSprite and SetColor, then sets reticleDot's color explicitly as
    /// well.
    /// </summary>
    private void SetGraphics(Sprite sprite, Color color)
    {
        SetSprite(sprite);
        SetColor(color);
        reticleDot.color = color;
    }
}
