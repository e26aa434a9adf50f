/*
 * Copies one LoadingHintData into a view object, adding the three lists' elements into its own
 * lists, so a null list in the data becomes an empty one. The getters return null for any
 * out-of-range index instead of throwing.
 */
using Game;
using System;
using System.Collections.Generic;

namespace UserInterface.Bridges.Lore.VO
{
	/// <summary>
	/// One loading hint: its kind, title, splash image and its rows of subtitle, text and image.
	/// </summary>
	public class LoadingHintVO : VariableObject
	{
		public string Id { get; set; }

		public LoadingHintType Type { get; set; }

		public string TitleStrId { get; set; }

		public string Image1 { get; set; }

		public List<string> SubTitles { get; set; } = new List<string>();

		public List<string> Texts { get; set; } = new List<string>();

		public List<string> ImagePaths { get; set; } = new List<string>();

		public LoadingHintVO(LoadingHintData data)
		{
			Id = data.Id;
			Type = data.Type;
			TitleStrId = data.TitleStrId;
			Image1 = data.Image1;
			SubTitles.AddRange(data.SubTitles ?? new List<string>());
			Texts.AddRange(data.Texts ?? new List<string>());
			ImagePaths.AddRange(data.ImagePaths ?? new List<string>());
		}

		/// <summary>
		/// The count follows Texts only. SubTitles or ImagePaths may be shorter, and their getters
		/// then return null for the missing rows.
		/// </summary>
		public int GetHintCount()
		{
			return Texts.Count;
		}

		public string GetSubTitle(int index)
		{
			return index >= 0 && index < SubTitles.Count ? SubTitles[index] : null;
		}

		public string GetText(int index)
		{
			return index >= 0 && index < Texts.Count ? Texts[index] : null;
		}

		public string GetImagePath(int index)
		{
			return index >= 0 && index < ImagePaths.Count ? ImagePaths[index] : null;
		}
	}
}
