/*
 * Runs the station screen. Opening it enters the station context, parks the player's ship at the
 * shipbuilder while a proxy GameObject keeps its former position and rotation, and lets the player
 * move between the command, research and shipyard areas. Closing it checks the departure rules,
 * puts the ship back beside StationPosition and quicksaves. CloseStation relies on the proxy and
 * the saved scale that OpenStation set, so the two must be called in that order, and
 * StationPosition must be set before closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class StationUI : MonoBehaviour
{
	#region Public Variables

	public TextMeshProUGUI areaTitle;
	public RectTransform panel;
	public StationScreen defaultArea;
	public CommandScreen command;
	public ResearchScreen research;
	public ShipyardScreen shipyard;
	public UIButton commandButton;
	public UIButton researchButton;
	public UIButton shipyardButton;
	public UIButton leaveButton;
	
	/// <summary>
	/// If the check returns false, CloseStation stops and the station stays open.
	/// </summary>
	public delegate bool DepartureCheck();
	public DepartureCheck departureCheck;

	#endregion

	#region Private Variables

	private StationScreen		_currentArea;
	private ModalDialogue		_modal;
	private CanvasGroup			canvasGroup;
	private GameObject			playerLastPosition;
	private float				playerShipScale;
	private bool				_stationOpen;

	#endregion

	#region Public Properties

	public ModalDialogue ModalDialogue
	{
		get
		{
			if (_modal == null)
			{
				_modal = GetComponent<ModalDialogue>();
			}
			return _modal;
		}
	}

	public bool StationOpen
	{
		get { return _stationOpen; }
	}

	/// <summary>
	/// Switching areas clears the title, closes the old area and opens the new one after 0.4 s of
	/// real time. The first area opens at once. Setting the same area again closes it and then
	/// reopens it.
	/// </summary>
	public StationScreen CurrentArea
	{
		get
		{
			return _currentArea;
		}
		set
		{
			areaTitle.text = String.Empty;
			if (_currentArea != null)
			{
				_currentArea.Close();
				_currentArea = value;
				if (_currentArea != null)
				{
					StartCoroutine(DelayedAreaOpen(_currentArea, 0.4f));
				}
			}
			else
			{
				_currentArea = value;
				if (_currentArea != null)
				{
					StartCoroutine(DelayedAreaOpen(_currentArea, 0f));
				}
			}
		}
	}

	public Vector3 StationPosition { get; set; }
	#endregion

	#region Unity Events

	private void Awake()
	{
		//For some reason when this starts as blank in design it starts with this undeletable string...
		areaTitle.text = String.Empty;
	}
	#endregion

	#region Public Methods

	/// <summary>
	/// Each attract method flags the matching button inside the command screen, and also flags the
	/// station's command button unless the command screen is already showing.
	/// </summary>
	public void CommanderAttract()
	{
		Debug.Log("Setting commander attract mode");
		command.commanderButton.AttractMode = true;
		if (CurrentArea != command)
		{
			commandButton.AttractMode = true;
		}
	}

	public void ResearcherAttract()
	{
		command.researcherButton.AttractMode = true;
		if (CurrentArea != command)
		{
			commandButton.AttractMode = true;
		}
	}

	public void EngineerAttract()
	{
		command.engineerButton.AttractMode = true;
		if (CurrentArea != command)
		{
			commandButton.AttractMode = true;
		}
	}

	public void OpenStation()
	{
		// Returns at once if the station modal is already open, so a repeat call does not park the
		// ship twice.
		if (MetaUIManager.IsOpen(ModalDialogue) || ModalDialogue.IsOpen)
		{
			return;
		}
		
		_stationOpen = true;
		GameManager.Context = GameManager.GameContext.STATION;
		MetaUIManager.OpenModal(ModalDialogue);

		Shipbuilder.IsGridActive	= true;
		panel.gameObject.SetActive(true);
		SoundManager.PlayUI(UISound.OPEN_STATION);

		// When there is no ship the modal and the grid are already active; only the ship handling
		// below is skipped.
		if (Player.PlayerShip == null)
		{
			Debug.LogError("Player has no ship");
			return;
		}
		
		//Start with a full repair
		Player.PlayerShip.RepairFully();
		
		//Fix ship at docking position while station is open
		playerShipScale = Player.PlayerShip.Scale;
		// The scale is set to 1 while docked, and CloseStation restores the value saved in
		// playerShipScale.
		Player.PlayerShip.Scale = 1;
		playerLastPosition = new GameObject();
		playerLastPosition.name = "Player Station Proxy";
		playerLastPosition.transform.position = Player.PlayerShip.transform.position;
		playerLastPosition.transform.rotation = Player.PlayerShip.transform.rotation;

		// The proxy gets a Rigidbody with the ship's constraints and no gravity.
		Rigidbody rigid = playerLastPosition.AddComponent<Rigidbody>();
		rigid.constraints	= Player.PlayerShip.Rigid.constraints;
		rigid.useGravity	= false;

		Player.PlayerShip.transform.position = Manager<Shipbuilder>.Instance.transform.position;
		Player.PlayerShip.transform.rotation = Manager<Shipbuilder>.Instance.transform.rotation;
		// Making the ship kinematic stops physics from moving it away from the docking position.
		Player.PlayerShip.Rigid.isKinematic = true;

		shipyard.Ship = Player.PlayerShip;

		if (commandButton.AttractMode)
		{
			SoundManager.PlayUI(UISound.ATTENTION);
		}

		GameAnalytics.LogEvent("KITE_STATION", string.Empty, string.Empty);
		
		shipyard.gameObject.SetActive(false);
		research.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Each check below can stop the departure: the departureCheck delegate, at least one engine
	/// module, and at least one Surveyor module. The module checks do not apply if the player has
	/// the _DEV_CHEAT tech.
	/// </summary>
	public void CloseStation()
	{
		if (departureCheck != null && !departureCheck())
		{
			return;
		}
		
		if (Player.PlayerShip.Engines.ModuleCount < 1 && !Player.PlayerHasTech("_DEV_CHEAT"))
		{
			Manager<GameUIManager>.Instance.alert.ShowAlert(
				"Launching from base without engines violates a number of Starcom regulations.\n\nAlso the laws of physics.",
				"Station Notice");
			return;
		}
		if (Player.PlayerShip.Surveyor.ModuleCount < 1 && !Player.PlayerHasTech("_DEV_CHEAT"))
		{
			Manager<GameUIManager>.Instance.alert.ShowAlert(
				"Per Cdre Price's orders, you must have a Surveyor module installed before depature.",
				"Station Notice");
			return;
		}
		
		MetaUIManager.CloseModal(ModalDialogue);
		SoundManager.PlayUI(UISound.CLOSE_STATION);
		
		Shipbuilder.IsGridActive	= false;
		if (CurrentArea != null)
		{
			CurrentArea = null;
		}
		
		//Reset player ship to former scene
		Player.PlayerShip.Scale = playerShipScale;
		// Example: with the proxy at (10,0,0) and the station at the origin, the direction is
		// (1,0,0), so the ship is placed at (28,0,0) facing +x.
		Vector3 launchDirection = (playerLastPosition.transform.position - StationPosition).normalized;
		launchDirection.y = 0;
		Player.PlayerShip.Rigid.isKinematic = false;
		Player.PlayerShip.transform.position = StationPosition + (launchDirection * 28);
		Player.PlayerShip.transform.rotation = Quaternion.LookRotation(playerLastPosition.transform.position - StationPosition);
		GameManager.Context = GameManager.GameContext.IN_GAME;
		// The proxy is destroyed only after its position has been read for the launch.
		Destroy(playerLastPosition);
		
		_stationOpen = false;
		
		//Save the game
		GameManager.QuickSave();
	}

	public void OpenCommand()
	{
		CurrentArea = command;
	}

	public void OpenResearch()
	{
		CurrentArea = research;
	}

	/// <summary>
	/// Along with the area switch, the ship is turned back to the shipbuilder's rotation.
	/// </summary>
	public void OpenShipyard()
	{
		CurrentArea = shipyard;
		Player.PlayerShip.transform.rotation =
			Manager<Shipbuilder>.Instance.transform.rotation;
	}

	public void OpenComplete()
	{
		if (defaultArea != null)
		{
			CurrentArea = defaultArea;
		}
		
		Debug.Log("Commander button attract mode: " +GameUIManager.GetNamedButton(NamedButton.COMMANDER_BUTTON).AttractMode);
	}
	#endregion

	#region Private Methods

	private IEnumerator DelayedAreaOpen(StationScreen area, float delay)
	{
		// The area is activated right away, but it gets its title and Open() only after the delay.
		area.gameObject.SetActive(true);
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + delay)
		{
			yield return null;
		}
		// An area chosen during the wait opens in its place.
		if (area != _currentArea)
		{
			yield break;
		}
		areaTitle.text = area.areaName;
		area.Open();
	}
	#endregion
}
