/*
 * Checks InputConfig's deep copy and its name-keyed axis table, using a keyboard config that
 * TwoAxes fills with two buttons: Action on E and Dodge on Space.
 */
using UnityEngine;
using Xunit;

public class InputConfigTests : GameTest
{
    static InputConfig TwoAxes()
    {
        var config = new InputConfig("Keyboard");
        config.Add("Action", new AxisConfig("Action") { type = InputType.Button, positive = KeyCode.E });
        config.Add("Dodge", new AxisConfig("Dodge") { type = InputType.Button, positive = KeyCode.Space });
        return config;
    }

    [Fact]
    public void DuplicateIsDeep()
    {
        InputConfig original = TwoAxes();
        InputConfig copy = InputConfig.Duplicate(original);
        // Editing the copy's axis must leave the original on E, so Duplicate copies each
        // AxisConfig and not just the table.
        copy.Axes["Action"].positive = KeyCode.F;
        Assert.Equal(KeyCode.E, original.Axes["Action"].positive);
        Assert.Equal("Keyboard", copy.name);
        Assert.Equal(2, copy.Count);
    }

    [Fact]
    public void PopAxisTakesACopyOutAndAddRefusesADuplicateName()
    {
        InputConfig config = TwoAxes();
        AxisConfig popped = InputConfig.PopAxis(config, "Dodge");
        Assert.Equal(KeyCode.Space, popped.positive);
        Assert.False(config.ContainsKey("Dodge"));
        // A second pop of a name that is no longer present returns null.
        Assert.Null(InputConfig.PopAxis(config, "Dodge"));

        // Add refuses an existing name and keeps the first axis; the popped Dodge goes back in.
        Assert.False(config.Add("Action", new AxisConfig("Action") { positive = KeyCode.Q }));
        Assert.Equal(KeyCode.E, config.Axes["Action"].positive);
        Assert.True(config.Add("Dodge", popped));
    }
}
