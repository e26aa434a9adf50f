/*
 * Checks GameInputManagerComponent's frame cycle against a Keyboard connected to the static
 * InputManager. After the first Update a pressed key reads as just pressed; the next Update clears
 * that while the key stays held. Destroying the root drops the keyboard, so later changes go
 * unseen. The device is disconnected in finally because InputManager is shared across tests.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using Xunit;

namespace Tests.Engine
{
	public class WorldTests
	{
		[Fact]
		public void InputManagerComponentTakesTheKeyboardOnStartClearsJustPressedEachUpdateAndDropsItOnDestroy()
		{
			var keyboard = new Keyboard();
			InputManager.ConnectDevice(keyboard);
			try
			{
				var world = new World();
				var input = world.Root.AddGameObject("Input").AddComponent<GameInputManagerComponent>();
				world.Update();
				var pressed = Keyboard.Key.I;
				keyboard.SetKey(pressed, true);
				Assert.True(input.GetKeyDown(pressed));

				world.Update();
				Assert.False(input.GetKeyDown(pressed));
				Assert.True(input.GetKey(pressed));

				world.Root.Destroy();
				Assert.False(input.GetKey(pressed));
				keyboard.SetKey(pressed, false);
				Assert.False(input.GetKeyUp(pressed));
			}
			finally
			{
				InputManager.DisconnectDevice(keyboard);
			}
		}
	}
}
