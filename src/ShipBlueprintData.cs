/*
 * Plain serializable record of a blueprint's name, description, image file name and module list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Newtonsoft.Json;

[Serializable]
public class ShipBlueprintData
{
	public string bluePrintName;
	public string description;
	public string imageFile;
	public List<ModuleData> moduleData;
}
