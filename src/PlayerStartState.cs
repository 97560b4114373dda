/*
 * Editor asset that describes a new game's starting ship, technologies, lore, missions and
 * research points. Its two inspector buttons fill the technology list with every technology the
 * AssetManager knows, and add up those technologies' research points into the read-only field.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "Player Start", menuName = "Player Start State")]
public class PlayerStartState : ScriptableObject
{
	public ShipBlueprint ship;
	public List<Technology> technologies;
	public List<Lore> lore;
	public List<MissionGraph> missions;
	[ReadOnly]
	public int researchPoints;

	[Button]
	public void GiveAllTech() {
		Manager<TechnologyManager>.Instance.Init ();
		technologies = new List<Technology>();
		foreach (Technology technology in Manager<AssetManager>.Instance.allTechnologies) {
			technologies.Add(technology);
		}
	}

	[Button]
	public void CalculateRP() {
		researchPoints = 0;
		foreach (Technology technology in technologies) {
			researchPoints += technology.researchPoints;
		}
	}
}
