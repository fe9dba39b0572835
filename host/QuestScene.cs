using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What the Content scene holds for the visitors of the farm: the points beside the farmhouse
	/// where the task characters idle, and the HUD's task, story quest and wildlife quest buttons
	/// that their managers show.
	/// </summary>
	public static partial class Scenes
	{
		private static void QuestScene(List<GameObject> content)
		{
			BuildingMain main = Manager<BuildingMain>(content);
			for (int i = 0; i < 5; i++)
			{
				GameObject point = new GameObject("PathRandomPoint" + i);
				point.transform.SetParent(main.transform, false);
				point.transform.localPosition = new Vector3(2f * i - 4f, 0f, -3f);
				main.PathRandomPoints.Add(point.transform);
			}
			Transform hud = UIRoot.list[0].GetComponentInChildren<GUIActionBar>(true).transform;
			Set(Manager<TaskManager>(content), "interfaceTaskElements", Enumerable.Range(0, 2).Select(i => Hud<GUITaskElement>(hud)).ToList());
			Set(Manager<StoryQuestManager>(content), "storyQuestButton", Hud<GUIStoryQuestButton>(hud));
			Set(Manager<WildlifeQuestManager>(content), "wildlifeQuestButton", Hud<GUIWildlifeQuestButton>(hud));
		}

		/// <summary>The story quest window's reward button is an image button that calls OnClickGetReward.</summary>
		private static void QuestWindows(GameObject uiRoot)
		{
			GUIStoryQuest storyQuest = uiRoot.GetComponentInChildren<GUIStoryQuest>(true);
			GameObject reward = Get<UIImageButton>(storyQuest, "buttonReward").gameObject;
			reward.AddComponent<BoxCollider>();
			reward.AddComponent<UIButton>().onClick.Add(new EventDelegate(storyQuest, "OnClickGetReward"));
		}

		/// <summary>A part of the HUD, a copy of its prefab.</summary>
		private static T Hud<T>(Transform hud) where T : Component
		{
			return ((GameObject)Object.Instantiate(Resources.Load("Hud/" + typeof(T).Name), hud)).GetComponent<T>();
		}
	}
}
