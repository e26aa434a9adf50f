/*
 * Takes a display snapshot of a NoticeBoardItem. It copies the item's fields and resolves the
 * title and body once, at construction, for the current UI language, so a later language change
 * does not update an existing instance.
 */
using Game;
using UserInterface.Managers;
using System;

namespace UserInterface.Bridges.ChinaSpecifics.VO
{
	public class NoticeBoardVO : VariableObject
	{
		public string IsRead;

		public int Id{get;set;}
		public string Title{get;set;}
		public string Body{get;set;}
		public DateTime StartDate{get;set;}
		public DateTime EndDate{get;set;}
		public string ImageURL{get;set;}
		public string Redirection{get;set;}

		public NoticeBoardVO( NoticeBoardItem item )
		{
			Id = item.Id;
			StartDate = item.StartDate;
			EndDate = item.EndDate;
			ImageURL = item.Image;
			Redirection = item.Redirection;

			var localization =  LocalizationManager.CurrentLanguage.LanguageCode;

			Title = item.GetTitle( localization );
			Body = item.GetBody( localization );
		}
	}
}
