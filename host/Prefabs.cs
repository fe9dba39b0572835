using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What the project's prefabs carry beyond art: the building class of each building type that
	/// BuildingManager loads as "Buildings/Building_{type}". Everything else is a blank placeholder.
	/// </summary>
	public static class Prefabs
	{
		private static readonly Dictionary<int, Type> buildings = new Dictionary<int, Type>
		{
			{ 22, typeof(BuildingField) },
		};

		public static void Register()
		{
			foreach (KeyValuePair<int, Type> building in buildings)
			{
				((GameObject)Resources.Load("Buildings/Building_" + building.Key)).AddComponent(building.Value);
			}
		}
	}
}
