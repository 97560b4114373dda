using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class InputController : MonoBehaviour
{
	private static bool _cruiseOn;
	private static InputDevice _input = InputDevice.MouseKeyboard;
	
	public enum InputDevice { MouseKeyboard, Gamepad };
	
	public float dPadDelay = 0.2f;
	public float taskBarDuration = 2.0f;
	public float aimAssist = 0.75f;
	public float maxAimAssistAngle = 30f;
	
	[NonSerialized] private List<ISecondaryWeapon> secondaryWeapons = new List<ISecondaryWeapon>();
	[NonSerialized] private List<ISecondaryTarget> activeTargets = new List<ISecondaryTarget>();
	[NonSerialized] private List<ISecondaryTarget> validTargets = new List<ISecondaryTarget>();
	private ISecondaryWeapon _activeSecondary;
	
	private Ship _playerShip;
	
	private ISecondaryTarget _secondaryLock;
	
	private float lockTimer = 0f;
	
	[NonSerialized] private Collider[] colliderCache = new Collider[128];
	
	
	bool turboTempOn = false;
	bool turboCruiseOn = false;
	
	private float cruiseTimer;
	private float dPadXCharge;
	private float dPadYCharge;
	private int controllerInteractions;
	private bool controllerLogged;
	private Vector3 lastMousePos;
	
	public static InputDevice InputType { get { return _input; } }
	
	public static bool CruiseOn { get{ return _cruiseOn; } set
		{
			if(_cruiseOn != value)
			{
				_cruiseOn = value;
				#if !UNITY_ANDROID
				if(Manager<GameUIManager>.Exists)
				{
					if(_cruiseOn)
					{						
						Manager<GameUIManager>.Instance.log.LogItem("Auto-thrust engaged");
						SoundManager.PlayUI(UISound.CRUISE_ON, 0.5f);	
					}
					else
					{
						Manager<GameUIManager>.Instance.log.LogItem("Auto-thrust disengaged");
						SoundManager.PlayUI(UISound.CRUISE_OFF, 0.5f);	
					}
				}
				#endif
			}
		} }
		
		
	
	Vector3 MousePosition
	{
		get
		{
			Vector3 mouse_pos = Input.mousePosition;
			mouse_pos.z = Camera.main.transform.position.y;
			mouse_pos = Camera.main.ScreenToWorldPoint(mouse_pos);
			return mouse_pos;
		}
	}
 
	CameraController CameraController
	{
		get
		{
			if(Manager<Player>.Exists)
			{
				return Manager<Player>.Instance.cameraController;
			}
			else
			{
				return null;
			}
		}
	}
 	
	
	void Start()
	{
		
		
		GameTaskManager.ScheduleTask(new GameTaskManager.Operation(SlowUpdate), 0.5f, 0.5f, 1f);
	}
	

	void Update()
	{
		
		// Controller input detection
		if(_input == InputDevice.MouseKeyboard)
		{
			if(IsControllerActive())
			{
				_input = InputDevice.Gamepad;
			}
		}
		else
		{
			if(IsMouseKeyboardActive())
			{
				_input = InputDevice.MouseKeyboard;
			}
		}
		
		if(_input == InputDevice.MouseKeyboard)
		{
			Cursor.visible = true;
		}
		else
		{
			Cursor.visible = false;
		}
		
		if(GameManager.Context == GameManager.GameContext.START_MENU)
		{
			return;
		}
		
		// General controls
		if(_input == InputDevice.MouseKeyboard)
		{
			KeyboardGeneral();
		}
		else
		{
			GamepadGeneral();
		}
		
		if(_playerShip != Player.PlayerShip)
		{
			_playerShip = Player.PlayerShip;
			_activeSecondary = null;
		
		}

		if(_playerShip == null)
		{
			return;
		}
		
		

		// Input that only does something in-game
		if(InputMapper.GetKeyDown(InputAction.QUICK_SAVE) && Manager<GameWorld>.Exists && Manager<GameManager>.Exists)
		{
			Manager<GameManager>.Instance.TryQuickSave();
		}
		
		if(InputMapper.GetKeyDown(InputAction.QUICK_LOAD) && Manager<GameWorld>.Exists && Manager<GameManager>.Exists)
		{
			Manager<GameManager>.Instance.TryQuickLoad();
			
		}
		
		
		// Player-specific ship controls
		if(GameManager.Context != GameManager.GameContext.IN_GAME)
		{
			return;
		}
		
		if(GameManager.Transition != null && !(GameManager.Transition is HopTransition))
		{
			CruiseOn = false;
		}
			
		
		if(_input == InputDevice.MouseKeyboard)
		{
			KeyboardInGame();
		}
		else
		{
			GamepadInGame();
		}
		
		// Secondary targeting
		if(ActiveSecondary != null)
		{
			if(ActiveSecondary.Target != null && ActiveSecondary.Target.IsAlive)
			{
				if(ActiveSecondary.Target != _secondaryLock)
				{
					Manager<GameUIManager>.Instance.edgedar.SecondaryLock = ActiveSecondary.Target;
					_secondaryLock = ActiveSecondary.Target;
					SoundManager.PlayUI(UISound.MISSILE_LOCK);
				}
				
			}
			else
			{
				CycleSecondaryLock();
				
				if(ActiveSecondary.Target == null)
				{
					if(_secondaryLock != null)
					{
						Manager<GameUIManager>.Instance.edgedar.SecondaryLock = null;
						_secondaryLock = null;
					}
				}
			}
		}
		
		lockTimer += Time.deltaTime;
	}
	
	void OptionsMenu()
	{
		Manager<GameUIManager>.Instance.menuPanel.Open();
	}
	
	void ShipInfo()
	{
		Manager<GameUIManager>.Instance.shipInfoPanel.Open();
	}


    void KeyboardGeneral()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(MetaUIManager.CurrentModalDialogue != null && MetaUIManager.CurrentModalDialogue.allowDismiss)
			{
				MetaUIManager.TryCloseTop();
			}
			else
			{
				OptionsMenu();
			}
		}
		
		if(InputMapper.GetKeyDown(InputAction.SHIP_INFO))
		{
			if(Manager<GameUIManager>.Instance.shipInfoPanel.IsOpen && !Manager<GameUIManager>.Instance.shipInfoPanel.BlockQuickClose)
			{
				Manager<GameUIManager>.Instance.shipInfoPanel.Close();
			}
			else if(GameManager.Context == GameManager.GameContext.IN_GAME)
			{
				Manager<GameUIManager>.Instance.shipInfoPanel.Open();
			}
		}
	}
	
	void KeyboardInGame()
	{
		if(_playerShip == null)
		{
			return;
		}
		
		if(InputMapper.GetKeyDown(InputAction.TOGGLE_UI))
		{
			Manager<GameUIManager>.Instance.playerHUDPref = !Manager<GameUIManager>.Instance.playerHUDPref;
			if(GameManager.Context == GameManager.GameContext.IN_GAME)
			{
				GameUIManager.ShowHUD = Manager<GameUIManager>.Instance.playerHUDPref;
			}
		}
		
		if(GameManager.Transition == null || !GameManager.Transition.BlocksCameraControls)
		{		
			if(Input.GetAxis("Zoom") != 0.0f)
			{
				Manager<Player>.Instance.cameraController.Zoom(Input.GetAxis("Zoom"));
			}
			if(InputMapper.GetKey(InputAction.ZOOM_IN))
			{
				Manager<Player>.Instance.cameraController.Zoom(0.01f);
			}
			if(InputMapper.GetKey(InputAction.ZOOM_OUT))
			{
				Manager<Player>.Instance.cameraController.Zoom(-0.01f);
			}
			
			if(InputMapper.GetKeyDown(InputAction.MAP_TOGGLE))
			{
				Manager<Player>.Instance.cameraController.IsMapMode = !Manager<Player>.Instance.cameraController.IsMapMode;
			}
		}
		
		if(GameManager.Transition != null && GameManager.Transition.BlocksControls)
		{
			return;
		}
		
		if(CruiseOn)
		{
			if(InputMapper.GetKey(InputAction.BACK))
			{
				CruiseOn = false;
			}
			
			_playerShip.Engines.ThrustImpulse = 1;
		}
		else if(InputMapper.GetKey(InputAction.FORWARD))
		{
			_playerShip.Engines.ThrustImpulse = 1;	
		}
		else if(InputMapper.GetKey(InputAction.BACK))
		{
			_playerShip.Engines.ThrustImpulse = -1;
		}
		else
		{
			_playerShip.Engines.ThrustImpulse = 0;
		}
		
		if(InputMapper.GetKey(InputAction.LEFT))
		{
			_playerShip.Engines.TurnImpulse = Mathf.MoveTowards(_playerShip.Engines.TurnImpulse, -1f, Time.deltaTime * 2.0f);
		}
		else if(InputMapper.GetKey(InputAction.RIGHT))
		{
			_playerShip.Engines.TurnImpulse = Mathf.MoveTowards(_playerShip.Engines.TurnImpulse, 1f, Time.deltaTime * 2.0f);
		}
		else
		{
			_playerShip.Engines.TurnImpulse = Mathf.MoveTowards(_playerShip.Engines.TurnImpulse, 0f, Time.deltaTime * 2.0f);
		}

		if(_playerShip.Engines.IsHopperReady)
		{
			if(Player.PlayerShip.Hopper != null && Player.PlayerShip.Hopper.ModuleCount > 0 && InputMapper.GetKeyDown(InputAction.HOPPER))
			{
				_playerShip.Engines.StartHopper();
			}
		}
		else
		{
			if(_playerShip.Engines.HopEngaged && !InputMapper.GetKey(InputAction.HOPPER))
			{
				_playerShip.Engines.ExecuteHop();
			}
		}

		_playerShip.Turrets.FireTarget = MousePosition;
		
		// Turbo toggle
		if(InputMapper.GetKeyDown(InputAction.TURBO_TOGGLE))
		{
			turboCruiseOn = !turboCruiseOn;
		}
		
		// Cruise control
		if(InputMapper.GetKeyDown(InputAction.CRUISE_TOGGLE))
		{
			CruiseOn = !CruiseOn;
		}
		
		if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
		{
			turboTempOn = true;
		}
		else
		{
			turboTempOn = false;
		}
		
		if(Player.Team.HasTech("ENGINES_TURBO_1"))
		{
			if(turboTempOn || turboCruiseOn)
			{
				Player.PlayerShip.Engines.TurboOn = true;
			}
			else
			{
				Player.PlayerShip.Engines.TurboOn = false;
			}
		}
		
		
		
		
		// Secondaries
		
		if(ActiveSecondary != null && InputMapper.GetKeyDown(InputAction.CYCLE_TARGET_UP))
		{
			CycleSecondaryLock(true);
			
		}
		
		
		
		if(InputMapper.GetKeyDown(InputAction.SHIELDS) && Player.PlayerShip.Shields != null && Player.PlayerShip.Shields.ModuleCount > 0)
		{
			Player.PlayerShip.Shields.ShieldsUp = !Player.PlayerShip.Shields.ShieldsUp;
		}
		
		
		if(InputMapper.GetKeyDown(InputAction.INTERACT) && Player.Interactable != null)
		{
			Player.Interactable.Interact();
		}
		
		if(Input.GetKeyDown(KeyCode.Y) && Player.PlayerShip.Stealth != null)
		{
			Player.PlayerShip.Stealth.Cloaked = !Player.PlayerShip.Stealth.Cloaked;
		}
		
			
		if(InputMapper.GetKeyDown(InputAction.CYCLE_SECONDARY))
		{
			CycleSecondaryWeapon();
		}
		
		if(ActiveSecondary != null)
		{
			ActiveSecondary.Firing = InputMapper.GetKey(InputAction.FIRE_SECONDARY);
		}
		
		
		if(!GameUIManager.MouseBlocked)
		{
			_playerShip.Turrets.Firing = Input.GetMouseButton(0);
			
			if(Input.GetMouseButtonDown(0))
			{
				SoundManager.PlaySound(SoundManager.GameSound.TURRET_WARMUP, Player.PlayerPosition, 0.15f);
			}
		}
		else
		{
			_playerShip.Turrets.Firing = false;
		}
		
		if(Input.GetMouseButtonDown(1))
		{
			RightClickLock();
		}

		
		KeyboardMouseMap();
		
		lastMousePos = MousePosition;
	}
	

	void KeyboardMouseMap()
	{
		if(MapManager.IsMapMode)
		{
			if(Input.GetMouseButton(0))
			{
				// Panning
				if(Input.GetAxis("Mouse X") != 0.0f || Input.GetAxis("Mouse Y") != 0.0f)
				{
					Vector2 delta = new Vector2(lastMousePos.x - MousePosition.x, lastMousePos.z - MousePosition.z);
					CameraController.PanOffset += delta / 4000f;
					
				}
				
			}
		}
		else
		{
			CameraController.PanOffset = Vector2.Lerp(CameraController.PanOffset, Vector2.zero, 0.2f);
		}
		
		if(Input.GetMouseButton(0) && MapManager.IsMapMode)
		{
			GameUIManager.IsDragging = true;
		}
		else
		{
			GameUIManager.IsDragging = false;
		}
	}
	
	
	void GamepadGeneral()
	{
		if(Input.GetKeyDown(KeyCode.Joystick1Button7) || (Input.GetKeyDown(KeyCode.Joystick1Button1) && GameManager.IsPaused))
		{
			if(MetaUIManager.CurrentModalDialogue != null && MetaUIManager.CurrentModalDialogue.allowDismiss)
			{
				MetaUIManager.TryCloseTop();
			}
			else
			{
				OptionsMenu();
			}
		}
		
		if(Input.GetKey(KeyCode.Joystick1Button6))
		{
			MetaUIManager.TryCloseTop();
		}
			
		if(Input.GetKeyDown(KeyCode.Joystick1Button0) && GameUIManager.CrewMessage != null)
		{
			Manager<GameUIManager>.Instance.crewMessages.Continue();
		}
	}
	
	void GamepadInGame()
	{
		if(GameManager.Transition == null || !GameManager.Transition.BlocksCameraControls)
		{
			if(Input.GetKey(KeyCode.Joystick1Button4))
			{
				Manager<Player>.Instance.cameraController.Zoom(-0.01f);
			}
			if(Input.GetKey(KeyCode.Joystick1Button5))
			{
				Manager<Player>.Instance.cameraController.Zoom(0.01f);
			}
			if(Input.GetKeyDown(KeyCode.Joystick1Button3))
			{
				Manager<Player>.Instance.cameraController.IsMapMode = !Manager<Player>.Instance.cameraController.IsMapMode;
			}
		}
		
		if(GameManager.Transition != null && GameManager.Transition.BlocksControls)
		{
			return;
		}
		
		// General
		if(Input.GetKeyDown(KeyCode.Joystick1Button0))
		{
			if(Manager<GameUIManager>.Instance.taskbar.HasSelectFocus)
			{
				Manager<GameUIManager>.Instance.taskbar.ActiveButton.clickAction.Invoke();
			}
			else if(Player.Interactable != null)
			{
				controllerInteractions++;
				if(controllerInteractions > 10 && !controllerLogged)
				{
					GameAnalytics.LogEvent("CONTROLLER", string.Empty, string.Empty);
					controllerLogged = true;
				}
				
				Player.Interactable.Interact();
			}
		}
		
		// Taskbar button
		if(dPadXCharge > 0)
		{
			dPadXCharge -= Time.deltaTime;
			if(dPadXCharge < 0)
			{
				dPadXCharge = 0;
			}
		}
		if(Input.GetAxis("D-Pad X Axis") > 0 && dPadXCharge <= 0)
		{
			Manager<GameUIManager>.Instance.taskbar.CycleTask(true);
			dPadXCharge = dPadDelay;
		}
		if(Input.GetAxis("D-Pad X Axis") < 0 && dPadXCharge <= 0)
		{
			Manager<GameUIManager>.Instance.taskbar.CycleTask(false);
			dPadXCharge = dPadDelay;
		}
		
		
		
		
		
		
		
		
		GamepadMovement();
		GamepadWeapons();
		GamepadMap();
	}
	
	

	void GamepadMovement()
	{
		
		float inputY = Input.GetAxis("Vertical");
		float inputX = Input.GetAxis("Horizontal");
		
		Vector3 inputVector = new Vector3(inputX, 0, inputY);
		
		// How aligned is our input with our current facing?
		float alignment = Vector3.Dot(inputVector.normalized, _playerShip.transform.forward);
		
		// What is to our right?
		Vector3 playerRight = Vector3.Cross(Vector3.up, _playerShip.transform.forward);
		
		float strafeAlignment = Mathf.Sign(Vector3.Dot(inputVector, playerRight));
		
		float angle = Vector3.Angle(inputVector, _playerShip.transform.forward);
		
		Vector3 vel = _playerShip.Rigid.velocity;
		
		if(_cruiseOn)
		{
			_playerShip.Engines.ThrustImpulse = 1;
			
			if(inputVector.magnitude * alignment < 0)
			{
				CruiseOn = false;
				cruiseTimer = 0;
			}
		}
		else if(inputVector.magnitude * alignment > 0)
		{
			_playerShip.Engines.ThrustImpulse = inputVector.magnitude * alignment;
			if(inputVector.magnitude > 0.9f)
			{
				cruiseTimer += Time.deltaTime;
			}
			else
			{
				cruiseTimer = 0;
			}
			
			
			if(cruiseTimer > OptionsManager.CruiseDelay && OptionsManager.CruiseDelay > 0.1f)
			{
				CruiseOn = true;
			}
		}
		else
		{
			_playerShip.Engines.ThrustImpulse = alignment;
			CruiseOn = false;
			
			cruiseTimer = 0;
		}
		
		if(inputVector.magnitude > 0 && Mathf.Abs(angle) > 0.01f)
		{
			if(strafeAlignment < 0)
			{
				_playerShip.Engines.TurnImpulse = -angle/60f;
			}
			else
			{
				_playerShip.Engines.TurnImpulse = angle/60f;
			}
		}
		else
		{
			_playerShip.Engines.TurnImpulse = 0f;
		}
		
		// Turbo
		if(Player.Team.HasTech("ENGINES_TURBO_1"))
		{
			if(Input.GetKeyDown(KeyCode.Joystick1Button8))
			{
				_playerShip.Engines.TurboOn = !_playerShip.Engines.TurboOn;
			}
		}
		
		
		// Hopper
		
		if(!_playerShip.Engines.HopEngaged)
		{
			if(Player.PlayerShip.Hopper != null && Player.PlayerShip.Hopper.ModuleCount > 0 && Input.GetKeyDown(KeyCode.Joystick1Button2))
			{
				_playerShip.Engines.StartHopper();
			}
		}
		else
		{
			if(!Input.GetKey(KeyCode.Joystick1Button2))
			{
				_playerShip.Engines.ExecuteHop();
			}
		}
		
	}

	void GamepadWeapons()
	{
		
		
		if(_playerShip == null)
		{
			return;
		}
		
		float fireX = Input.GetAxis("Right Stick X Axis");
		float fireY = Input.GetAxis("Right Stick Y Axis");
		
		if(fireX > 0.05f || fireX < -0.05f || fireY > 0.05f || fireY < -0.05f)
		{
			_playerShip.Turrets.FireTarget = AimAssist(fireX, -fireY);
			_playerShip.Turrets.Firing = true;
		}
		else
		{
			_playerShip.Turrets.Firing = false;
			
		}
		
		if(MapManager.IsMapMode)
		{
			_playerShip.Turrets.Firing = false;
		}
		
		if(Input.GetKeyDown(KeyCode.Joystick1Button1) && _playerShip.Shields != null)
		{
			_playerShip.Shields.ShieldsUp = !_playerShip.Shields.ShieldsUp;
		}
		
		// Secondary
		if(ActiveSecondary != null)
		{
			if(Input.GetAxis("Right Trigger") != 0)
			{
				ActiveSecondary.Firing = true;
			}
			else
			{
				ActiveSecondary.Firing = false;
			}
		}
		
		// Held, the trigger steps to the next target once per dPadDelay.
		if(Input.GetAxis("Left Trigger") != 0 && lockTimer > dPadDelay)
		{
			CycleSecondaryLock();
			lockTimer = 0f;
		}
		
		if(dPadYCharge > 0)
		{
			dPadYCharge -= Time.deltaTime;
			if(dPadYCharge < 0)
			{
				dPadYCharge = 0;
			}
		}
		if(Input.GetAxis("D-Pad Y Axis") > 0 && dPadYCharge <= 0)
		{
			CycleSecondaryWeapon();
			dPadYCharge = dPadDelay;
		}
		else if(Input.GetAxis("D-Pad Y Axis") < 0 && dPadYCharge <= 0)
		{
			CycleSecondaryWeapon(false);
			dPadYCharge = dPadDelay;
		}

		
	}
	
	
	Vector3 AimAssist(float x, float y)
	{
		
		Health bestTarget = null;
		
		Vector3 requested = new Vector3(x, 0, y);
		
		if(_playerShip == null || _playerShip.Turrets == null || _playerShip.Rigid == null)
		{
			return requested;
		}
		
		float range = _playerShip.Turrets.Range;
		
		int hitCount =  Physics.OverlapSphereNonAlloc(_playerShip.Position, range * 1.5f, colliderCache);
		
		float bestScore = 0;
		
		for(int i = 0; i < hitCount; i++)
		{
			Health h = colliderCache[i].GetComponent<Health>();
			if(h != null && h.IsAlive)
			{
				if(!Player.Team.IsFriend(h.Owner) )
				{
					float angle = Vector3.Angle(requested, h.transform.position - _playerShip.Position);
					float dist = Vector3.Distance(h.transform.position, _playerShip.Position);
					
					if(angle < maxAimAssistAngle)
					{
							float score = 1000f / (angle * Mathf.Sqrt(dist));
							
							if(score > bestScore)
							{
								bestScore = score;
								bestTarget = h;
							}
					}
				}
				
			}
				
		}
		
		Vector3 linear = new Vector3(_playerShip.Position.x + x * range, 0, _playerShip.Position.z + y * range);
		
		
		if(bestTarget != null)
		{
			Vector3 target = Intercept.FirstOrderIntercept(_playerShip.Position, _playerShip.Rigid.velocity, _playerShip.Turrets.ProjectileSpeed, bestTarget.transform.position, bestTarget.Rigidbody.velocity);
		
			return Vector3.Lerp(linear, target, aimAssist);
		}
	
		return linear;
		
	}
	
	
	void GamepadMap()
	{
		if(MapManager.IsMapMode)
		{
			float panX = Input.GetAxis("Right Stick X Axis");
			float panY = Input.GetAxis("Right Stick Y Axis");

			Vector2 pan = new Vector2(panX, -panY);
			
			CameraController.PanOffset += pan * CameraController.Elevation * 0.01f / 4000f;
			
			GamepadGatewayControl();

		}
		else
		{
			CameraController.PanOffset = Vector2.Lerp(CameraController.PanOffset, Vector2.zero, 0.2f);
		}
	}
	
	void GamepadGatewayControl()
	{
		if(GameUIManager.CurrentInteractable is NexusNavigator)
		{
			NexusNavigator nav = GameUIManager.CurrentInteractable as NexusNavigator;
			
			if(nav == null)
			{
				return;
			}
			
			if(nav.Nexus.active)
			{
				Vector3 mapPos = CameraController.MapPosition;
			
				int hitCount =  Physics.OverlapSphereNonAlloc(mapPos, 5f, colliderCache, Manager<MapManager>.Instance.mapMask);
				
				float bestScore = float.MaxValue;
				MapIcon bestIcon = null;
				
				for(int i = 0; i < hitCount; i++)
				{
					NexusIcon icon = colliderCache[i].GetComponentInParent<NexusIcon>();
					if(icon != null && icon.IsVisible)
					{
						float distance = Vector3.Distance(mapPos, colliderCache[i].transform.position);
						if(distance < bestScore)
						{
							bestScore = distance;
							bestIcon = icon;
						}
						
					}
						
				}
				
				MapManager.NavigatorTarget = bestIcon;
			
				if(bestIcon != null)
				{
					nav.Nexus.destinationId = bestIcon.persistentId;
				}
				
				nav.UpdatePrompt();
					
				MapManager.NavigatorTarget = bestIcon;
				
			}
			
		}
	}
	
	

	bool IsMouseKeyboardActive()
	{
		if(Input.anyKeyDown && !IsControllerActive())
		{
			return true;
		}
		
		if(Input.GetAxis("Mouse X") != 0.0f || Input.GetAxis("Mouse Y") != 0.0f)		
		{
			return true;
		}
		return false;
	}
	
	bool IsControllerActive()
	{
		if(OptionsManager.ControllerDisable)
		{
			return false;
		}
		
		if(Input.GetAxis("Left Stick X Axis") > 0.5f || Input.GetAxis("Left Stick X Axis") < -0.5f ||
			Input.GetAxis("Left Stick Y Axis") > 0.5f || Input.GetAxis("Left Stick Y Axis") < -0.5f ||
			Input.GetAxis("Right Stick X Axis") > 0.5f || Input.GetAxis("Right Stick X Axis") < -0.5f ||
			Input.GetAxis("Right Stick Y Axis") > 0.5f || Input.GetAxis("Right Stick Y Axis") < -0.5f)
		{
			return true;	
		}
		
		for(int i=0; i<20; i++) 
		{
			if(Input.GetKey(KeyCode.Joystick1Button0 + i)) 
			{
				return true;
			}
		}
		
		return false;

	}

	
	

	IEnumerable SlowUpdate()
	{

		if(!Manager<GameManager>.Exists)
		{
			yield break;
		}
		
		if(Player.PlayerShip == null)
		{
			yield break;
		}
		
		// Refresh targets
		if(!Manager<GameWorld>.Exists || GameWorld.ActivePersistents == null)
		{
			yield break;
		}
		
		activeTargets.Clear();
		foreach(PersistentObject p in GameWorld.ActivePersistents)
		{
			if(p != null && p.IsAlive)
			{
	
				ISecondaryTarget s = p.GetComponent<ISecondaryTarget>();
				if(s != null && VisibilityManager.CanPlayerSee(s.Visible) && !s.TargetHealth.Owner.IsFriend(TeamId.PLAYER))
				{
					
					activeTargets.Add(s);

				}
			}
		}

		// Refresh weapons
		secondaryWeapons.Clear();
		foreach(ISecondaryWeapon w in Player.PlayerShip.GetComponents<ISecondaryWeapon>())
		{
			if(w.ShipHas)
			{
				secondaryWeapons.Add(w);
			}
		}
		
		if(!secondaryWeapons.Contains(ActiveSecondary))
		{
			ActiveSecondary = null;
		}
		
		if(ActiveSecondary == null && secondaryWeapons.Count > 0)
		{
			CycleSecondaryWeapon();
		}
		
		if(ActiveSecondary != null && ActiveSecondary.Target == null)
		{
			CycleSecondaryLock();
		}

		yield return null;
		
	}
	
	
	public ISecondaryWeapon ActiveSecondary
	{
		get
		{
			return _activeSecondary;
		}
		set
		{
			if(_activeSecondary != value)
			{
				if(_activeSecondary != null)
				{
					SoundManager.PlayUI(UISound.SECONDARY_CYCLE);
				}
				
				_activeSecondary = value;
				
				if(_activeSecondary != null)
				{
					Manager<GameUIManager>.Instance.log.LogItem("Active secondary: " + _activeSecondary.WeaponName);
					
					if(_secondaryLock != null)
					{
						_activeSecondary.Target = _secondaryLock;
					}
					
				}
				
			}
	
		}
	}
	
	void CycleSecondaryWeapon(bool up = true)
	{
		if(secondaryWeapons.Count == 0)
		{
			ActiveSecondary = null;
			return;
		}
		
		int i = secondaryWeapons.IndexOf(_activeSecondary);
		if(up)
		{
			i++;
		}
		else
		{
			i--;
		}
		
		if(i >= secondaryWeapons.Count)
		{
			i = 0;
		}
		else if (i < 0)
		{
			i = secondaryWeapons.Count - 1;
		}
		
		if(ActiveSecondary != null)
		{
			ActiveSecondary.Firing = false;
		}
		
		ActiveSecondary = secondaryWeapons[i];
	}
	

	void CycleSecondaryLock(bool up = true)
	{
		if(ActiveSecondary == null)
		{
			return;
		}
		
		if(_playerShip == null)
		{
			return;
		}
		
		ISecondaryTarget bestTarget = null;
		
		validTargets.Clear();
		foreach(ISecondaryTarget s in activeTargets)
		{
			if(s != null && s.IsAlive)
			{
				if(!VisibilityManager.CanPlayerSee(s.Visible))
				{
					continue;
				}
				
				if(ActiveSecondary.ValidSelection(s) && _playerShip.Owner.IsEnemy(s.TargetHealth.Owner))
				{	
					validTargets.Add(s);
				}
				
			
			}
		}
		
		if(validTargets.Count == 0)
		{
			bestTarget = null;
		}
		else if(ActiveSecondary.Target == null)
		{
			bestTarget = validTargets[0];
		}
		else
		{
			int i = validTargets.IndexOf(ActiveSecondary.Target);
			
			if(up)
			{
				i++;
			}
			else
			{
				i--;
			}
			
			if(i >= validTargets.Count)
			{
				i = 0;
			}
			else if (i < 0)
			{
				i = validTargets.Count - 1;
			}
			
			bestTarget = validTargets[i];
		}
		
		if(bestTarget != null)
		{
			ActiveSecondary.Target = bestTarget;
		}
		
	}
	
	int DistanceCompare(Ship ship1, Ship ship2)
	{
		int comparison = 0;
		
		float d1 = Vector3.SqrMagnitude(ship1.Position - Player.PlayerPosition);
		float d2 = Vector3.SqrMagnitude(ship2.Position - Player.PlayerPosition);
		
		if(d1 < d2)
		{
			comparison = -1;
		}
		else if(d1 > d2)
		{
			comparison = 1;
		}
		
		return comparison;
		
		
	}
	
	void RightClickLock()
	{
		
		if(ActiveSecondary == null)
		{
			return;
		}
		
		EdgedarIcon icon = Manager<GameUIManager>.Instance.edgedar.HoverSelect;
		if(icon != null)
		{
			if(icon.target != null)
			{
				ISecondaryTarget target = icon.target.Persistent.GetComponent<ISecondaryTarget>();
				if(target != null)
				{
					ActiveSecondary.Target = target;
					return;
				}
			}
		}
		
		Vector3 pos = MousePosition;
		
		float closestDist = float.MaxValue;
		ISecondaryTarget closestPotential = null;
		
		foreach(ISecondaryTarget s in activeTargets)
		{
			if(!VisibilityManager.CanPlayerSee(s.Visible))
			{
				continue;
			}
			
			float distance = Vector3.Distance(pos, s.Position);
			
			
			Debug.Log("Checking " + s + ", " + distance + ", " + s.Radius);
			
			if(distance < closestDist && distance < (s.Radius + 2.0f) )
			{
				closestPotential = s;
				closestDist = distance;
			}
			
		}
		
		if(closestPotential != null)
		{
			ActiveSecondary.Target = closestPotential;
		}
		
	}
}
