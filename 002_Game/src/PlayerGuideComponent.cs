/*
 * Loads player guide topics and tabs from a design spreadsheet and rebuilds the topic list
 * whenever the loader reports changed tables. It also exposes its members through integer-token
 * get and set lookups. `OnCreate` subscribes to `TablesChanged` before starting `LoadAsync`. The
 * `Topics` getter calls `EnsureLoaded` before returning the list, and `OnDestroy` disposes the
 * loader. Each topic's `Tabs` holds the rows of the tab table whose `Id` appears in that topic's
 * comma-separated tab list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Game;
using Game.Util;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	[KeepInHeadlessMode(false)]
	[Component("Meta/PlayerGuideTable", false)]
	public class PlayerGuideComponent : Component, IFastAccess
	{
		/// <summary>
		/// One row of the `GuideTopics` table, built by `LoadTableAsList`; `Tabs` is filled
		/// afterwards in `PlayerGuideDatabaseChanged`.
		/// </summary>
		public class PlayerGuideTopic
		{
			public string Id { get; set; }
			public bool Enabled { get; set; }
			public string TopicTitleString { get; set; }
			/// <summary>
			/// Write-only. It splits on commas with no trimming, so "a, b" yields "a" and " b", and
			/// " b" then matches no tab `Id`.
			/// </summary>
			public string TabList
			{
				set
				{
					TabIds = value.Split(',');
				}
			}
			public string[] TabIds { get; private set; }

			public List<PlayerGuideTab> Tabs { get; set; }
		}

		public class PlayerGuideTab
		{
			public string Id { get; set; }
			public string TabTitleString { get; set; }
			public string TabImgTitleString { get; set; }
			public string ImgPath1 { get; set; }
			public string ImgPath2 { get; set; }
			public string Redirect { get; set; }
			public string GoBtnString { get; set; }
			/// <summary>
			/// Split on commas the same way as `TabList`, untrimmed. `ParagraphStrIds` can also be
			/// assigned directly.
			/// </summary>
			public string Paragraphs
			{
				set
				{
					ParagraphStrIds = value.Split(',');
				}
			}
			public string[] ParagraphStrIds { get; set; }
		}

		private List<PlayerGuideTopic> topics;

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		private DatabaseLoader playerGuideDatabaseLoader = new DatabaseLoader();

		public List<PlayerGuideTopic> Topics
		{
			get
			{
				// Every read goes through `EnsureLoaded`, so callers see the list only after the
				// loader has been asked to finish loading.
				playerGuideDatabaseLoader.EnsureLoaded();
				return topics;
			}
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			// The handler is attached before `LoadAsync` starts so that a table change raised by
			// this load is not missed.
			playerGuideDatabaseLoader.TablesChanged += PlayerGuideDatabaseChanged;
			playerGuideDatabaseLoader.LoadAsync("Design/player_guide.xlsx", base.World, useDLC: false, base.World.GetGlobalComponent<GameClientComponent>().DLCTask);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			playerGuideDatabaseLoader.Dispose();
		}

		private void PlayerGuideDatabaseChanged(Database database)
		{
			Database.AddNamespaceFromType<PlayerGuideComponent>();
			// The whole list is replaced on each change, so lists handed out earlier keep the old
			// rows.
			topics = database.LoadTableAsList<PlayerGuideTopic>("GuideTopics");
			List<PlayerGuideTab> tabs = database.LoadTableAsList<PlayerGuideTab>("GuideTabs");
			foreach (var topic in topics)
			{
				// Tabs come out in `GuideTabs` row order, not `TabIds` order. An id repeated in
				// `TabIds` adds its tab only once, and ids with no matching row are skipped.
				topic.Tabs = tabs.Where((x) => topic.TabIds.Contains(x.Id)).ToList();
			}
		}

		private void SetFastValue(int token, int level, object value)
		{
			// Non-zero levels belong to base classes; the call steps down one level per class.
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			int num = token;
			switch (num)
			{
			// Token 3 is the read-only `Topics` property, so setting it does nothing. Reading it
			// goes through `EnsureLoaded`.
			case 3:
				break;
			case 1:
				topics = (List<PlayerGuideTopic>)value;
				break;
			case 2:
				playerGuideDatabaseLoader = (DatabaseLoader)value;
				break;
			default:
				throw new Ixtarex.Aspects.FastAccessException(token);
			}
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			this.SetFastValue(token, level, value);
		}

		private object GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			int num = token;
			switch (num)
			{
			case 1:
				return topics;
			case 2:
				return playerGuideDatabaseLoader;
			case 3:
				return Topics;
			default:
				throw new Ixtarex.Aspects.FastAccessException(token);
			}
		}

		object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
		{
			return this.GetFastValue(token, level);
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected new static int __ne3d4c169e652bd281002979e(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>(3)
				{
					{
						new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.PlayerGuideComponent", "topics"),
						1
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.PlayerGuideComponent", "playerGuideDatabaseLoader"),
						2
					},
					{
						new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.PlayerGuideComponent", "Topics"),
						3
					}
				};
			}

			int value;
			// On a hit, the level is packed above bit 24. For example, `playerGuideDatabaseLoader`
			// (2) asked at level 1 gives 2 | (1 << 24) = 16777218. A miss defers to `Component`
			// with level + 1.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out value))
			{
				value = Component.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				value |= level << 24;
			}

			return value;
		}
	}
}
