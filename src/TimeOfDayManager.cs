using UnityEngine;

/// <summary>
/// Runs the clock through the day, turns DAY into NIGHT and back, and colours the lighting from
/// the preset by the hour.
/// </summary>
public class TimeOfDayManager : MonoBehaviour
{
    public static TimeOfDayManager Instance;
    public static System.Action OnDay;
    public static System.Action OnNight;

    public WorkTime timeOfDay;

    #region Clock
    /// <summary>
    /// The hour, 0 to 24; its serialized value is the starting hour.
    /// </summary>
    [SerializeField] private float currentHour = 8f;
    [SerializeField] private float dayLengthSeconds = 120f;
    [SerializeField] private float nightStartHour = 20f;
    [SerializeField] private float nightEndHour = 6f;
    #endregion

    #region Lighting
    [SerializeField] private LightingPreset preset;
    [SerializeField] private Light directionalLight;
    #endregion

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        timeOfDay = ClockTime();
    }

    private void Update()
    {
        currentHour = (currentHour + 24f * Time.deltaTime / dayLengthSeconds) % 24f;

        // Each crossing fires its action once.
        WorkTime now = ClockTime();
        if (now != timeOfDay)
        {
            timeOfDay = now;
            if (now == WorkTime.NIGHT)
            {
                OnNight?.Invoke();
            }
            else
            {
                OnDay?.Invoke();
            }
        }
        UpdateLighting(currentHour / 24f);
    }

    /// <summary>
    /// Night runs from nightStartHour past midnight to nightEndHour.
    /// </summary>
    private WorkTime ClockTime()
    {
        return currentHour >= nightStartHour || currentHour < nightEndHour ? WorkTime.NIGHT : WorkTime.DAY;
    }

    private void UpdateLighting(float dayFraction)
    {
        RenderSettings.ambientLight = preset.AmbientColor.Evaluate(dayFraction);
        RenderSettings.fogColor = preset.FogColor.Evaluate(dayFraction);
        directionalLight.color = preset.DirectionalColor.Evaluate(dayFraction);
    }
}
