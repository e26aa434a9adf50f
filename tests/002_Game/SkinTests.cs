/*
 * Checks skins chosen by criteria. Each skin component lists criteria and property values keyed by
 * object. The manager keeps only skins whose criteria fall in its criteria sets. Selecting by
 * criteria applies the matching skin's values, and when nothing matches it clears the selection
 * and restores the defaults.
 */
using System.Collections.Generic;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class SkinTests
	{
		class ElementSkins : SkinManagerComponent
		{
			/// <summary>
			/// There is one criteria set, Fire and Water, so the skin needing Earth falls outside
			/// it and the manager holds only the fire skin.
			/// </summary>
			public override IEnumerable<IEnumerable<string>> Criterias => new[] { new[] { "Fire", "Water" } };
		}

		[Fact]
		public void ASkinChosenByCriteriaSetsItsValuesAndNoMatchGoesBackToTheDefaults()
		{
			var world = new World();
			GameObject hero = world.Root.AddGameObject("Hero");
			MaterialComponent body = hero.AddGameObject("Body").AddComponent<MaterialComponent>();
			body.SetPropertyValue("Tint", "grey");
			GameObject skins = hero.AddGameObject("Skins");
			SkinComponent fire = skins.AddComponent<SkinComponent>();
			fire.Criteria.Add("Fire");
			// Values are keyed first by the child object's name and then by the property name.
			fire.Values["Body"] = new Dictionary<string, object> { ["Tint"] = "red" };
			skins.AddComponent<SkinComponent>().Criteria.Add("Earth");
			ElementSkins manager = skins.AddComponent<ElementSkins>();

			Assert.Single(manager.Skins);
			manager.SelectSkinFromCriteria(new List<string> { "Fire" });
			Assert.Equal("red", body.GetPropertyValue("Tint"));
			manager.SelectSkinFromCriteria(new List<string> { "Earth" });
			Assert.Null(manager.CurrentlySelectedSkin);
			// Earth matches no held skin, so nothing is selected and the tint returns to the grey
			// it had before any skin.
			Assert.Equal("grey", body.GetPropertyValue("Tint"));
		}
	}
}
