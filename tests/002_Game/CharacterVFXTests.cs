/*
 * Raises a character's animation event and checks that the menu VFX component spawns the effect
 * that matches the character's element. It then checks that the component destroys the effect when
 * asked. The VFX component and its event entry are built through reflection from their type names.
 */
using System;
using System.Collections;
using Game;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Xunit;

namespace Tests.Game
{
	public class CharacterVFXTests
	{
		[Fact]
		public void AnAnimationEventSpawnsTheEffectOfTheCharactersElementUntilTheEventsEffectsAreTakenAway()
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			// Automatic selection turns "vfx_hit.tx" with Element.Fire into a child named
			// vfx_hit_fire, so that template has to exist.
			TemplateManager.Default.SetTemplate("vfx_hit_fire.tx", new TObject());
			GameObject hero = world.Root.AddGameObject("Hero");
			hero.AddComponent<TransformComponent>();
			hero.AddComponent<HealthComponent>();
			hero.AddComponent<BuffComponent>();
			hero.AddComponent<CharacterComponent>().Element = Element.Fire;
			MorphemeComponent morpheme = hero.AddComponent<MorphemeComponent>();
			hero.AddComponent<CharacterAnimatorComponent>();
			// The menu's effects component is made by its type, as a scene would.
			Type vfxType = typeof(CharacterComponent).Assembly.GetType("Game.MenuCharacterVFXComponent");
			Component vfx = hero.AddComponent(vfxType);
			// The VFXByEvent entry type is nested in the component's base type, not in the
			// component type itself.
			object hit = Activator.CreateInstance(vfxType.BaseType.GetNestedType("VFXByEvent"));
			hit.GetType().GetProperty("EventName").SetValue(hit, "hit");
			hit.GetType().GetProperty("VFXPath").SetValue(hit, "vfx_hit.tx");
			hit.GetType().GetProperty("UseAutomaticTemplateSelectionByElement").SetValue(hit, true);
			((IList)vfxType.GetProperty("VFXByEvents").GetValue(vfx)).Add(hit);
			// The update lets the added components start before any event is raised.
			world.Update();

			// The private event field is read and invoked directly, which raises the animation
			// event without running any animation.
			var discreteEvent = (EventHandler<MorphemeEventArgs>)typeof(MorphemeComponent).GetField("OnDiscreteEvent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(morpheme);
			// An event name with no entry spawns nothing.
			discreteEvent(morpheme, new MorphemeEventArgs { EventName = "other" });
			Assert.Null(hero.GetChildByName("vfx_hit_fire"));
			discreteEvent(morpheme, new MorphemeEventArgs { EventName = "hit" });
			GameObject effect = hero.GetChildByName("vfx_hit_fire");
			Assert.NotNull(effect);

			((ICharacterVFXComponent)vfx).DestroyVFXForEvent("hit");
			Assert.True(effect.IsDisposed());
		}
	}
}
