/*
 * Asset holding three color gradients for ambient light, directional light and fog.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Light Preset", menuName = "Scriptable/Lighting Preset", order = 1)]
public class LightingPreset : ScriptableObject
{
    public Gradient AmbientColor;
    public Gradient DirectionalColor;
    public Gradient FogColor;
}
