/*
 * Describes one strength a hero shows as a tag and a quality. Asset paths and localization ids are
 * built from these two: the quality by its numeric value and the tag by its lowercased enum name.
 * A shared static table gives each quality a colour.
 */
using System;
using System.Collections.Generic;

namespace Game
{
	public class HeroStrength
	{
		/// <summary>
		/// Food is the default tag, matching the food icon used by DefaultIconImagePath.
		/// </summary>
		public TagType Tag { get; set; } = TagType.Food;
		public QualityType Quality { get; set; }

		public string FrameImagePath {
			get {
				// Uses the numeric quality, so quality value 2 gives strength_frame_2.png.
				return string.Format ("menuResultScreen/strength_frame_{0}.png", (int)Quality);
			}
		}

		public string IconImagePath {
			get {
				// Uses the lowercased tag name, so Food gives strength_icon_food.png.
				return string.Format ("menuResultScreen/strength_icon_{0}.png", Tag.ToString().ToLower());
			}
		}

        public string DefaultIconImagePath
        {
            get
            {
                // Always the food icon, varied only by numeric quality, whatever Tag holds.
                return string.Format ("menuResultScreen/strength_icon_food_{0}.png", (int)Quality);
            }
        }

        public string TagStrId {
            get {
                return string.Format ("championinfo.strength_{0}_tag", Tag.ToString().ToLower());
            }
        }

        public string DescStrId {
            get {
                return string.Format ("championinfo.strength_{0}_desc", Tag.ToString().ToLower());
            }
        }

		public string QualityStrId {
			get {
				return string.Format ("championinfo.quality_{0}", (int)Quality);
			}
		}

		/// <summary>
		/// Colours are 24-bit 0xRRGGBB values, so 0x70DD means 0x0070DD. Epic and Legendary hold
		/// the same value. The dictionary is a shared static mutable field.
		/// </summary>
		public static Dictionary<QualityType, uint> QualityColors = new Dictionary<QualityType, uint> () {
			{ QualityType.Common, 0xB4B4B4 },
			{ QualityType.Uncommon, 0x4FED3F },
			{ QualityType.Rare, 0x70DD },
			{ QualityType.Great, 0xA335CC },
			{ QualityType.Epic, 0xFF7415 },
			{ QualityType.Legendary, 0xFF7415 }
		};
	}
}
