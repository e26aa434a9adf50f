/*
 * Maps the hero portrait images to relative paths under uiHeroPortrait. These cover the
 * background, element, shard, star and state overlays. Each value is the folder, the field name
 * and .png. Variants for element and state are separate fields, so the caller picks the variant by
 * name. Nothing here combines the layers or chooses between them.
 */
namespace UserInterface.Assets{
    public class uiHeroPortrait{
        /// <summary>
        /// The selection icon has a bare name and an _02 version. The bare name stands for the
        /// first.
        /// </summary>
        public static string icon_portrait_powerup = "uiHeroPortrait/icon_portrait_powerup.png";

        public static string icon_portrait_selection = "uiHeroPortrait/icon_portrait_selection.png";

        public static string icon_portrait_selection_02 = "uiHeroPortrait/icon_portrait_selection_02.png";

        /// <summary>
        /// The portrait background has a plain version and two awaken variants, one of them a glow,
        /// plus a grey version. Each one is its own file.
        /// </summary>
        public static string portrait_bg = "uiHeroPortrait/portrait_bg.png";

        public static string portrait_bg_awaken = "uiHeroPortrait/portrait_bg_awaken.png";

        public static string portrait_bg_awaken_glow = "uiHeroPortrait/portrait_bg_awaken_glow.png";

        public static string portrait_bg_grey = "uiHeroPortrait/portrait_bg_grey.png";

        /// <summary>
        /// The element overlays are portrait_element_ followed by dark, fire, light, nature,
        /// neutral or water, with the unsuffixed portrait_element as a separate base. For example,
        /// water gives portrait_element_water.
        /// </summary>
        public static string portrait_element = "uiHeroPortrait/portrait_element.png";

        public static string portrait_element_dark = "uiHeroPortrait/portrait_element_dark.png";

        public static string portrait_element_fire = "uiHeroPortrait/portrait_element_fire.png";

        public static string portrait_element_light = "uiHeroPortrait/portrait_element_light.png";

        public static string portrait_element_nature = "uiHeroPortrait/portrait_element_nature.png";

        public static string portrait_element_neutral = "uiHeroPortrait/portrait_element_neutral.png";

        public static string portrait_element_water = "uiHeroPortrait/portrait_element_water.png";

        /// <summary>
        /// The empty, gradient, locked and selected paths each have one file with no element or
        /// number variant.
        /// </summary>
        public static string portrait_empty = "uiHeroPortrait/portrait_empty.png";

        public static string portrait_gradient = "uiHeroPortrait/portrait_gradient.png";

        public static string portrait_locked = "uiHeroPortrait/portrait_locked.png";

        public static string portrait_outfit_bg = "uiHeroPortrait/portrait_outfit_bg.png";

        public static string portrait_selected = "uiHeroPortrait/portrait_selected.png";

        /// <summary>
        /// The shard images split into a background, a champion version and a saga background, each
        /// stored separately.
        /// </summary>
        public static string portrait_shard_bg = "uiHeroPortrait/portrait_shard_bg.png";

        public static string portrait_shard_champion = "uiHeroPortrait/portrait_shard_champion.png";

        public static string portrait_shard_saga_bg = "uiHeroPortrait/portrait_shard_saga_bg.png";

        /// <summary>
        /// The star has four files: the bare name, _awaken, _empty and _grey. A caller shows one
        /// per star slot based on that star's state.
        /// </summary>
        public static string portrait_star = "uiHeroPortrait/portrait_star.png";

        public static string portrait_star_awaken = "uiHeroPortrait/portrait_star_awaken.png";

        public static string portrait_star_empty = "uiHeroPortrait/portrait_star_empty.png";

        public static string portrait_star_grey = "uiHeroPortrait/portrait_star_grey.png";
    }
}
