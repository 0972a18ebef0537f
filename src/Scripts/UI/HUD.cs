/*
 * Drives the jet's HUD each frame. Start finds the JetControls instance. Update then eases the
 * shield, energy, missile-usage and throttle gauges toward the jet's values, writes the labels,
 * plays a timed width animation on the damage effect rects, and hides the warning when its timer
 * expires. Missile lock reticles are a pool that CreateMissileReticles builds, and it must run
 * before the add, remove or clear methods. DamageEffect and DisplayWarning only reset timers that
 * Update consumes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/* This is the main HUD manager class that handles all interactions with the jet's control script, maintains all references to HUD GameObjects
 * and serves as reference towards the canvas in which the HUD is drawn. This class should be attached to the canvas that holds all HUD elements */
public sealed class HUD : HUDElement
{
    [SerializeField] Reticle gunReticle;

    [SerializeField] BlipMeter energyMeter;
    [SerializeField] BlipMeter missileUsageMeter;
    [SerializeField] TMP_Text meterInfo;
    [SerializeField] TMP_Text missileUsageInfo;

    [SerializeField] BlipMeter throttleGauge;
    [SerializeField] TMP_Text throttleInfo;

    [SerializeField] BlipMeter shieldGauge;
    [SerializeField] TMP_Text shieldInfo;

    [SerializeField] TMP_Text warning;
    [SerializeField] GameObject missileReticlePrefab;

    [SerializeField] RectTransform[] damageEffects;

    [SerializeField] AnimationCurve damageEffectWidth;
    [SerializeField] float damageEffectTime;

    GameObject[] missileReticles;

    public JetControls Jet { get; private set; }

    /// <summary>
    /// Above 0 the warning is counting down. Between -1 and 0 Update hides it and parks the timer
    /// at -2, where nothing happens until DisplayWarning sets it to 2.
    /// </summary>
    float warningTimer = -2;

    float damageEffectTimer;

    float missileGaugeLevel;
    float throttleGaugeLevel = 0.5f;
    float shieldGaugeLevel = 1f;
    float energyGaugeLevel = 1f;

    protected override void Start()
    {
        // Starting past damageEffectTime keeps the damage animation idle until DamageEffect resets
        // the timer to 0.
        damageEffectTimer = damageEffectTime + 1;
        base.Start();
        Jet = FindObjectOfType<JetControls>();
    }

    public void DamageEffect()
    {
        damageEffectTimer = 0;
    }

    void Update()
    {
        // manage damage effects
        if (damageEffectTimer < damageEffectTime)
        {
            foreach (RectTransform effect in damageEffects)
            {
                // The curve is sampled at normalized time from 0 up to 1. For example, with
                // damageEffectTime 0.5 and a timer of 0.25, it is evaluated at 0.5. Only the width
                // changes.
                effect.sizeDelta = new Vector2(
                    damageEffectWidth.Evaluate(damageEffectTimer / damageEffectTime),
                    effect.sizeDelta.y
                );
            }
            damageEffectTimer += Time.deltaTime;
        }

        // update shield indicators
        shieldGaugeLevel = Mathf.Lerp(shieldGaugeLevel, Jet.ShieldHealthNormalized, Time.deltaTime * 8f);
        // A lerp factor of deltaTime*8 at 60 fps is about 0.13, so the gauge closes roughly 13% of
        // the gap each frame. The label beside it shows the unsmoothed jet value.
        shieldGauge.Value = Mathf.Round(shieldGaugeLevel * 100) / 100f;
        shieldInfo.text = string.Format("Shield{0}%", Mathf.RoundToInt(Jet.ShieldHealthNormalized * 100));

        // update energy indicators
        energyGaugeLevel = Mathf.Lerp(energyGaugeLevel, Jet.MeterLevel, Time.deltaTime * 8f);
        energyMeter.Value = Mathf.Round(energyGaugeLevel * 100) / 100f;
        meterInfo.text = string.Format("Energy{0}%", Mathf.RoundToInt(Jet.MeterLevel * 100));

        // update potential missile usage indicator
        missileGaugeLevel = Mathf.Lerp(missileGaugeLevel, energyMeter.Value > 0f ? (Jet.PotentialMissilesUsed * Jet.MissileCost) / energyMeter.Value : 0f, Time.deltaTime * 10f);
        missileUsageMeter.Value = Mathf.Round(missileGaugeLevel * 100) / 100f;

        if (Jet.MissileTargeting)
        {
            missileUsageInfo.text = Jet.PotentialMissilesUsed.ToString() + " Missiles Locked";
        }
        else
        {
            missileUsageInfo.text = "";
        }

        // update throttle indicators
        throttleGaugeLevel = Mathf.Lerp(throttleGaugeLevel, Jet.Throttle, Time.deltaTime * 5f);
        throttleGauge.Value = Mathf.Round(throttleGaugeLevel * 100) / 100f;

        // update warning visibility
        if (warningTimer > 0)
        {
            warningTimer -= Time.deltaTime;
        }
        else if (warningTimer > -1)
        {
            warning.gameObject.SetActive(false);
            warningTimer = -2;
        }
    }

    public void CreateMissileReticles(int count)
    {
        missileReticles = new GameObject[count];

        for (int i = 0; i < count; i++)
        {
            missileReticles[i] = Instantiate(missileReticlePrefab, transform);
            missileReticles[i].SetActive(false);
        }
    }

    public void AddMissileTarget(Shootable target)
    {
        // -1 means no inactive reticle was found, so using every pooled reticle throws below.
        int reticleIndex = -1;

        for (int i = 0; i < missileReticles.Length; i++)
        {
            if (!missileReticles[i].activeInHierarchy)
            {
                reticleIndex = i;
                break;
            }
        }

        if (reticleIndex == -1)
        {
            throw new System.IndexOutOfRangeException();
        }

        missileReticles[reticleIndex].SetActive(true);
        // The reticle stays active until RemoveMissileTarget or ClearMissileTargets hides it,
        // which returns it to the pool.
        missileReticles[reticleIndex].GetComponent<MissileLockReticle>().SetTarget(target.transform);
    }

    public void RemoveMissileTarget(Shootable target)
    {
        foreach (GameObject go in missileReticles)
        {
            // Compares by transform, so every pooled reticle pointing at this target is hidden.
            if (go.GetComponent<MissileLockReticle>().Target == target.transform)
            {
                go.SetActive(false);
            }
        }
    }

    public void ClearMissileTargets()
    {
        foreach (GameObject go in missileReticles)
        {
            go.SetActive(false);
        }
    }

    public void DisplayWarning(string message)
    {
        warning.text = message;
        warning.gameObject.SetActive(true);
        // Shows the message for two seconds of Update countdown.
        warningTimer = 2;
    }
}
