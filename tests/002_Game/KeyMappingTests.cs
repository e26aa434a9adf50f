/*
 * Checks the key mapping tables. A keyboard function keeps a key set on it until it is reset to
 * its default. A gamepad function's input source shifts from its own base source by the direction
 * asked for.
 */
using Game.KeyMapping;
using Ixtarex.Engine.Gamepad;
using Xunit;
using static Ixtarex.Engine.Keyboard;

namespace Tests.Game
{
	public class KeyMappingTests
	{
		[Fact]
		public void ARemappedKeyHoldsUntilReset()
		{
			// After SetKey, both GetKey and ToPair report the new key, and the pair names the
			// function and the key as strings.
			KBFUNC.SKILL_1.SetKey(Key.K);
			Assert.Equal(Key.K, KBFUNC.SKILL_1.GetKey());
			Assert.Equal(new System.Collections.Generic.KeyValuePair<string, string>("SKILL_1", "K"), KBFUNC.SKILL_1.ToPair());

			KBFUNC.SKILL_1.ResetKey();
			Assert.Equal(Key.Q, KBFUNC.SKILL_1.GetKey());
		}

		[Fact]
		public void APadDirectionPicksTheSourceAfterTheFunctionsOwn()
		{
			Assert.Equal(InputSource.DU, GPFUNC.SWITCH_CHAMP.GetSrc());
			Assert.Equal(InputSource.DD, GPFUNC.SWITCH_CHAMP.GetSrc(DIRECTION.DOWN));
			Assert.Equal(InputSource.DR, GPFUNC.SWITCH_CHAMP.GetSrc(DIRECTION.RIGHT));
			Assert.Equal("D-Pad", GPFUNC.SWITCH_CHAMP.GetSourceName());
			Assert.Equal(InputSource.DL, KeyMapHelper.GPMapperToGPInputSource(7));
		}
	}
}
