/*
 * Instantiates each location's model under this object, loads owned flags from PlayerPrefs, and
 * activates only the displayed or selected model. When locations are scenes, location i maps to
 * build index i + 1.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LocationsManager : MonoBehaviour {
	#region Instance

	static LocationsManager _instance;

	/// <summary>
	/// Found lazily with FindObjectOfType on first access; returns null if no instance exists.
	/// </summary>
	public static LocationsManager Instance { get {
			if(_instance == null) {
				_instance = FindObjectOfType<LocationsManager>();
			}

			return _instance;
		} }

	#endregion

	#region Data

	[Serializable]
	public class Location {
		public string name;
		public GameObject prefab;
		public GameObject model;
		public bool introIsForbidden;
		public int price;
		public bool[] idEnemies;
	}

	public bool locationsAreAlsoScenes;

	public Location[] locations;
	public bool[] ownedLocations;

	public int selectedLocation;
	public int displayedLocation;

	public bool isIntroAvailable {
		get {
			return !locations[selectedLocation].introIsForbidden;
		}
	}

	#endregion

	void Awake () {
		ownedLocations = new bool[locations.Length];
		for(int i = 0; i < locations.Length; i++) {
			// Index 2 reads "Location_2_owned"; only a stored 1 counts as owned.
			ownedLocations[i] = PlayerPrefs.GetInt("Location_"+ i +"_owned", 0) == 1;

			locations[i].model = Instantiate(locations[i].prefab, transform, false);
		}

		if(locationsAreAlsoScenes) {
			// Starts at 1 so build index 0 is not reloaded; later scenes load additively.
			for(int i = 1; i < SceneManager.sceneCountInBuildSettings; i++) {
				SceneManager.LoadSceneAsync(SceneUtility.GetScenePathByBuildIndex(i), LoadSceneMode.Additive);
			}
		}

		// Location 0 is always owned after Awake, though this is never saved.
		ownedLocations[0] = true;
	}

	public void ParseLocationsPriceSetup (LocationsPriceSetup[] source) {
		foreach(Location location in locations) {
			// First throws if no entry shares the name, so every location needs one.
			location.price = source.First(p => p.name == location.name).price;
		}
	}

	public void OwnDisplayed () {
		PlayerPrefs.SetInt("Location_"+ displayedLocation +"_owned", 1);
		PlayerPrefs.Save();
		ownedLocations[displayedLocation] = true;
	}

	public void SwitchToDisplayed () {
		for(int i = 0; i < locations.Length; i++) {
			if(locations[i].model != null) {
				locations[i].model.SetActive(i == displayedLocation);
			}
		}

		if(locationsAreAlsoScenes) {
			// Build index displayedLocation + 1 matches the loading loop in Awake.
			SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(displayedLocation + 1));
		}
	}

	public void SwitchToSelected () {
		for(int i = 0; i < locations.Length; i++) {
			if(locations[i].model != null) {
				locations[i].model.SetActive(i == selectedLocation);
			}
		}

		// Updated before the scene switch, which reads displayedLocation.
		displayedLocation = selectedLocation;

		if(locationsAreAlsoScenes) {
			SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(displayedLocation + 1));
		}
	}
}
