/*
 * Checks InputManager's static reads of held keys for player one, and the saving and loading of a
 * config per controller type.
 */
using UnityEngine;
using Xunit;

public class InputManagerTests : GameTest
{
    [Fact]
    public void AHeldKeyReadsAsPlayerOnesButtonAndAxis()
    {
        new GameObject("Input").AddComponent<InputManager>();
        Host.HoldKey(KeyCode.W);
        Host.HoldKey(KeyCode.Space);
        // In the first frame, Space reads as Dodge pressed for player one only; player two never
        // sees it.
        Assert.True(InputManager.GetButtonDown(PlayerID.One, "Dodge"));
        Assert.False(InputManager.GetButton(PlayerID.Two, "Dodge"));
        // After 30 frames held, Space counts as held but no longer as just pressed, and W gives
        // Vertical 1.
        Host.Frames(30);
        Assert.True(InputManager.GetButton(PlayerID.One, "Dodge"));
        Assert.False(InputManager.GetButtonDown(PlayerID.One, "Dodge"));
        Assert.Equal(1f, InputManager.GetAxis(PlayerID.One, "Vertical"), 3);

        Host.ReleaseKey(KeyCode.Space);
        Assert.True(InputManager.GetButtonUp(PlayerID.One, "Dodge"));
    }

    [Fact]
    public void AConfigSavedForAControllerTypeLoadsBack()
    {
        InputManager manager = new GameObject("Input").AddComponent<InputManager>();
        manager.InitPlayer(PlayerID.One, ControllerType.Gamepad);
        manager.PlayerOneConfig.Axes["Action"] = manager.ConstructAnalogButton("Action", 1, 9, false, "Action");
        manager.SaveInputConfig(PlayerID.One, ControllerType.Gamepad);

        // Re-initialising as keyboard brings back the Button default, so the gamepad edit lives
        // only in the saved gamepad config.
        manager.InitPlayer(PlayerID.One, ControllerType.Keyboard);
        Assert.Equal(InputType.Button, manager.PlayerOneConfig.Axes["Action"].type);

        manager.LoadInputConfig(PlayerID.One, ControllerType.Gamepad);
        Assert.Equal(ControllerType.Gamepad, manager.GetInputController(PlayerID.One));
        AxisConfig action = InputManager.GetAxisConfig(PlayerID.One, "Action");
        Assert.Equal(InputType.AnalogButton, action.type);
        Assert.Equal(9, action.axis);
        // Loading restores the analog Action on axis 9, switches the controller type, and brings
        // back all ten axes of the config.
        Assert.Equal(10, manager.PlayerOneConfig.Count);
    }
}
