using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// This class holds a configuration for a complete input system.
/// </summary>
[Serializable]
public sealed class InputConfig
{
    [UnityEngine.SerializeField] private Dictionary<string, AxisConfig> axes = new Dictionary<string, AxisConfig>();
    public string name;

    /// <summary>
    /// Initializes a new instance of the <see cref="InputConfig"/> class.
    /// </summary>
    /// <param name="name">Name of the configuration.</param>
    public InputConfig(string name = "New Configuration")
    {
        axes = new Dictionary<string, AxisConfig>();
        this.name = name;
    }

    /// <summary>
    /// Clones a InputConfig and all AxisConfigs contained in it.
    /// </summary>
    /// <param name="refConfig">Reference input configuration.</param>
    /// <returns>Duplicated InputConfig.</returns>
    public static InputConfig Duplicate(InputConfig refConfig)
    {
        var _config = new InputConfig("New Configuration");
        _config.name = refConfig.name;
        _config.axes = new Dictionary<string, AxisConfig>();

        // Each AxisConfig is duplicated as well, so editing the copy leaves refConfig's axes
        // untouched.
        foreach (KeyValuePair<string, AxisConfig> kvp in refConfig.axes)
        {
            _config.axes.Add(kvp.Key, AxisConfig.Duplicate(kvp.Value));
        }
        return _config;
    }

    /// <summary>
    /// Extracts an axis config by making a copy of it and removing it from refConfig
    /// </summary>
    /// <param name="refConfig">Reference config</param>
    /// <param name="axisName">Name of the axis config to pop</param>
    /// <returns>A new and distinct AxisConfig that was contained in refConfig</returns>
    public static AxisConfig PopAxis(InputConfig refConfig, string axisName)
    {
        AxisConfig _retConfig = null;
        if (refConfig.Axes.ContainsKey(axisName))
        {
            // The axis is copied before it is removed. When axisName is absent, null is returned
            // and refConfig is left unchanged.
            _retConfig = AxisConfig.Duplicate(refConfig.Axes[axisName]);
            refConfig.Remove(axisName);
        }
        return _retConfig;
    }

    /// <summary>
    /// This exposes the live dictionary, so changes made through it alter this configuration
    /// directly.
    /// </summary>
    public Dictionary<string, AxisConfig> Axes { get { return this.axes; } }
    public bool Add(string name, AxisConfig config)
    {
        // A duplicate name returns false and keeps the existing entry instead of letting
        // Dictionary.Add throw.
        if (axes.ContainsKey(name)) return false;

        this.axes.Add(name, config);
        return true;
    }

    public bool ContainsKey(string name)
    {
        return this.axes.ContainsKey(name);
    }

    public int Count { get { return this.axes.Count; } }

    /// <summary>
    /// Returns false when no axis has this name.
    /// </summary>
    public bool Remove(string name)
    {
        return this.axes.Remove(name);
    }
}
