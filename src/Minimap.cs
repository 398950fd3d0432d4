/*
 * Draws an NGUI minimap of the current scene and keeps it in sync with the world. Awake finds or
 * creates the map sprite and reads the world area from tagged corner objects. It then sizes the
 * picture to 240x240, 240x120 or 120x240 and anchors it to one screen corner. It also places icons
 * for the fire station, hospital, fires, hydrants, units and the camera. Start adds the fire and
 * hydrant icons, applies the saved visibility and subscribes to static events, which OnDestroy
 * removes. Each unpaused frame, Update adds or removes unit indicators to match Unit.allUnits,
 * moves them and the camera marker, and moves the camera when the map is dragged. Every
 * world-to-map conversion relies on the extents, picture size, centre corrections,
 * offsetFromBorder and position fields that SetupMinimap fills in, so indicators must not be
 * placed before setup runs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/*
 * CONTAINS THE ORDER OF MAP INDICATORS
 * 1. Fire station
 * 2. Hospital
 * 3. Fires
 * 4. Fire hydrants
 * 
 * 5. Fireman
 * 6. Vehicle
 */

public class Minimap : MonoBehaviour {

	/// <summary>
	/// Atlas for the map sprite, its background and most indicator sprites; mission indicators
	/// instead look up an atlas by name.
	/// </summary>
	public UIAtlas minimapAtlas;
	
	/// <summary>
	/// The maxCamera component on this camera supplies the world position for the view marker and
	/// is moved when the map is dragged. If none is assigned, setup uses Camera.main.
	/// </summary>
	public Camera sceneCamera;
	
	/// <summary>
	/// Gap in HUD units between the anchored screen corner and the map picture. It is added or
	/// subtracted in every placement and conversion formula.
	/// </summary>
	public float offsetFromBorder;
	
	/// <summary>
	/// If left unassigned, SetupMinimap creates it from Config. Its parent is the container for
	/// every indicator, and hiding or fading the minimap acts on that parent.
	/// </summary>
	public UISprite map;
	
	//Area x -> x
	private Vector3 _bottomLeft;
	//Area z -> z
	private Vector3 _topRight;
	
	/// <summary>
	/// World extents along x and z, taken from the corner objects. They are divisors in every
	/// world-to-map formula, so a zero extent gives infinite or NaN positions.
	/// </summary>
	private float _mapWidth;
	private float _mapHeight;
	//Width and height of the minimap picture when viewed from the inside of the window (HUD)
	private float _width;
	private float _height;
	
	//x and z coordinates for indicator placement
	private float _xCorrection;
	/// <summary>
	/// World-space centre of the area, plus a border shift on the picture's long side, as computed
	/// in SetupMinimap. Subtracting it makes the area's centre map to the centre of the picture.
	/// </summary>
	private float _zCorrection;
	
	/// <summary>
	/// Scratch vector reused by MoveUnitIndicator and MoveCameraIndicator to assemble a local
	/// position before it is assigned.
	/// </summary>
	private Vector3 _position;
	
	/// <summary>
	/// Applied to every widget under the map's parent by SetAlpha. Update compares it with
	/// _previousAlpha each frame and reapplies it only after a change.
	/// </summary>
	public float alpha = 1f;
	
	/// <summary>
	/// Fire indicators are destroyed and rebuilt whenever missions change or the map is resized.
	/// Hydrant indicators are created once in Start.
	/// </summary>
	private List<GameObject> _fireIndicatorGOs = new List<GameObject>();
	private List<GameObject> _fireHydrantGOs = new List<GameObject>();
	/// <summary>
	/// Key is a unit's GameObject and value is its indicator. Update keeps the keys matched to the
	/// active members of Unit.allUnits.
	/// </summary>
	private Dictionary<GameObject, GameObject> _movingObjectMap;
	/// <summary>
	/// Camera view marker, drawn at depth 7 above every other indicator.
	/// </summary>
	private GameObject _cameraIndicatorGO;
	
	/// <summary>
	/// Screen corner the minimap sits in. Changing it at runtime is detected in Update through
	/// originalPosition, which triggers ResizeAndRepositionMap.
	/// </summary>
	public Anchor position;
	
	/// <summary>
	/// Its side is set from position during setup and on every resize.
	/// </summary>
	public UIAnchor anchor;
	
	/// <summary>
	/// Last applied values of position and alpha. Update compares against them to spot changes.
	/// </summary>
	private Anchor originalPosition;
	private float _previousAlpha;
	
	/// <summary>
	/// Set from the pause menu event; while true, Update does nothing at all.
	/// </summary>
	private bool _gamePaused;
		
	/// <summary>
	/// this value calculated with current solution, but this can be modified easily
	/// </summary>
	public static float minimapHeight = 0;
	
	/// <summary>
	/// _background attribute is used for sizing and background of minimap
	/// </summary>
	private UISlicedSprite _background;
	/// <summary>
	/// Optional backdrop named by Config for the scene. It is always scaled to 240x240 and centred
	/// on the map, so it frames a picture of either shape.
	/// </summary>
	private UISprite _backgroundSprite;
	
	/// <summary>
	/// Static, so it is shared by every instance and read through IsMinimapHidden. It is also set
	/// to true when the scene has no minimap.
	/// </summary>
	private static bool _isMinimapHidden;
	/// <summary>
	/// Raised by SetMinimapHidden after every visibility change, whether the minimap was shown or
	/// hidden.
	/// </summary>
	public static event Action<Minimap> MinimapHidden; 
	
	public enum Anchor {
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight
	}
	
	/// <summary>
	/// All sizing and placement happen here, so they are ready before Start adds the fire and
	/// hydrant icons.
	/// </summary>
	private void Awake () {
		SetupMinimap();
	}
	
	/// <summary>
	/// The order of steps matters. World extents come first, then the picture size, then the centre
	/// corrections and placement, and only then the icons that depend on them.
	/// </summary>
	private void SetupMinimap() {
		_movingObjectMap = new Dictionary<GameObject, GameObject>();
		_position = new Vector3();
		//find sprite
		if(map == null) {
			Debug.LogWarning("No map sprite found! Trying to locate it.");
			
			// The nested lookup finds a second "MinimapPlace" inside the first; the sprites are
			// added to that inner object.
			Transform minimap = transform.FindByName("MinimapPlace");
			
			if(minimap != null) {
				Transform minimapPlace = minimap.FindByName("MinimapPlace");
			
				if(minimapPlace != null) {
					
					// Config maps the loaded scene name to a sprite name; null means the scene has
					// no minimap.
					string minimapName = Config.GetMinimapNameBySceneName(Application.loadedLevelName);
					
					if (minimapName != null) {
						map = NGUITools.AddSprite(minimapPlace.gameObject, minimapAtlas, minimapName);
						// The collider lets UICamera report this sprite as hovered. Update checks
						// for a hovered object named exactly "map" before it moves the camera, so
						// the collider and the name must both be kept.
						map.gameObject.AddComponent<BoxCollider>();
						map.name = "map";
						// Draw order under the map's parent: sliced background 0, background
						// sprite 1, map 2, indicators 6, camera marker 7.
						map.depth = 2;
					
						string minimapBackgroundName = Config.GetMinimapBackgroundNameBySceneName(Application.loadedLevelName);
						
						if (minimapBackgroundName != null) {
							_backgroundSprite = NGUITools.AddSprite(minimapPlace.gameObject, minimapAtlas, minimapBackgroundName);
							_backgroundSprite.depth = 1;
						}
						
					} else {
						Debug.LogWarning ("No minimap found for this scene! If this isn't intentional, please add correct minimap name to Config.cs, method CreateMinimapNameDictionary().");
						// With no minimap, the flag is set, the object is destroyed and the return
						// skips the rest of setup.
						_isMinimapHidden = true;
						Destroy (gameObject);
						return;
					}
				}
			}
		
		
			// Debug.Break only pauses the editor and this method keeps running, so a missing map
			// throws later when map.transform is read.
			if(!map) {
				
				Debug.LogError("No map sprite found!");
				Debug.Break();
			}
		}
		
		
		//find topRight and bottomLeft
		GameObject bottomLeft = GameObject.FindGameObjectWithTag("bottomLeft");
		GameObject topRight = GameObject.FindGameObjectWithTag("topRight");
		// A single object tagged for both corners replaces the pair, and the branches below then
		// derive both corners from it.
		GameObject singleRefObject = GameObject.FindGameObjectWithTag("bottomLeftAndTopRight");
		
		if (singleRefObject != null){
			bottomLeft = singleRefObject;
			topRight = singleRefObject;
		}
		
		if(topRight == null || bottomLeft == null) {
			Debug.LogError("Bottom left or top right are not specified! Eg. in village01 bottomLeft should be map01_01_village01 and topRight map01_10_village01. You should tag those terrain GameObject correctly.");
			Debug.Break();
		}
		
		//find background sprite
		if (_background == null)
		{
			// _background is private and not serialized, so it is null when setup runs and this
			// lookup always happens. Its border feeds the centre corrections below.
			Transform minimap = transform.FindByName("MinimapPlace");
			
			_background = minimap.FindComponent<UISlicedSprite>("Background");
			_background.depth = 0;
			
			// Published statically so other code can read the minimap's size; it is the y size
			// that GUIHelper computes for the sliced background.
			minimapHeight = GUIHelper.Instance.CalculateWidgetSize(_background).y;
		}
		
		//bottomLeft corner and topRight corner of the terrain
		_bottomLeft = bottomLeft.transform.position;
		_topRight = topRight.transform.position; 
		//Handle terrains and ground specially
		if(topRight.GetComponent<Terrain>() != null) {
			_topRight.x += topRight.GetComponent<Terrain>().terrainData.size.x;	
			_topRight.z += topRight.GetComponent<Terrain>().terrainData.size.z;
		} else { //if the ground is customized ground, it should be like Cube and colliders should be removed
			
			//But we rather calculate this value
			_topRight.x = topRight.transform.position.x + topRight.transform.localScale.x * 10 / 2.0f;
			_topRight.z = topRight.transform.position.z + topRight.transform.localScale.z * 10 / 2.0f;
			//Make sure that bottomLeft is 0,0
			_bottomLeft.x = 0;
			_bottomLeft.z = 0;
		}
		
		//map width and height
		_mapHeight = _topRight.z - _bottomLeft.z;
		// For example, corners at 0 and 1000 on both axes give a 1000 x 1000 area.
		_mapWidth = _topRight.x - _bottomLeft.x;
		
		//find anchor
		if(!anchor) {
			// If no child is named "AnchorMinimap", Find returns null and GetComponent throws
			// before the check below can log.
			anchor = transform.parent.Find("AnchorMinimap").GetComponent<UIAnchor>();
		
			if(!anchor) {
				Debug.LogError("GUI structure is broken. Minimap cannot be displayed!");
				Debug.Break();
			}
		}
				
		//find camera
		if(sceneCamera == null) {
			
			Debug.LogWarning("No camera specified, using main camera.");
			sceneCamera = Camera.main;
		}
		
		//in-game window relative image size
		float xCorrection = 0;
		float zCorrection = 0;
		
		// Only three picture shapes exist, and the square one is chosen only when the extents are
		// exactly equal. Any other ratio becomes 2:1 or 1:2, so a 1000 x 600 area is drawn at
		// 240x120.
		if (_mapHeight == _mapWidth) {
			_width = 240;
			_height = 240;
		} else if (_mapWidth > _mapHeight) {
			_width = 240;
			_height = 120;
		} else {
			_width = 120;
			_height = 240;
		}
		
		//Calculate correct center based on the minimap border
		if(_width < _height) {
			float borderWidth = _background.border.x;
			xCorrection = _width / 2 + borderWidth;
		} else if (_width > _height) {
			float borderWidth = _background.border.w;
			zCorrection = _height / 2 + borderWidth;
		}
		
		//Center calculated as the center of the area
		_zCorrection = (_topRight.z + _bottomLeft.z) / 2.0f + zCorrection;
		_xCorrection = (_topRight.x + _bottomLeft.x) / 2.0f + xCorrection;
		
		// NGUI sprites take their pixel size from localScale, so the scale sets the on-screen
		// size.
		Vector3 imScale = new Vector3(_width, _height, 1f);
		map.transform.localScale = imScale;
		Vector3 position2;
		position2 = new Vector3();
		// localPosition is the sprite's centre relative to the anchored corner, so half the size
		// plus the offset pulls it inward. A top-right picture shifts its narrow axis by an extra
		// half size. With a 240 square and offset 10, top right gives (-130, -130).
		if(position == Anchor.TopRight) {
			anchor.side = UIAnchor.Side.TopRight;
			if (_width < _height) {
				position2 = new Vector3(-1 * (_width / 2) - offsetFromBorder - _width / 2, -1 * (_height / 2) - offsetFromBorder, 0);
			} else if (_width > _height) {
				position2 = new Vector3(-1 * (_width / 2) - offsetFromBorder , -1 * (_height / 2) - offsetFromBorder - _height / 2, 0); 
			} else {
				position2 = new Vector3(-1 * (_width / 2) - offsetFromBorder , -1 * (_height / 2) - offsetFromBorder, 0);
			}
			map.transform.localPosition = position2;
		} else if (position == Anchor.TopLeft) {
			anchor.side = UIAnchor.Side.TopLeft;
			map.transform.localPosition = new Vector3(_width / 2 + offsetFromBorder, -1 * (_height / 2) - offsetFromBorder, 0);
		} else if (position == Anchor.BottomLeft) {
			anchor.side = UIAnchor.Side.BottomLeft;
			map.transform.localPosition = new Vector3(_width / 2 + offsetFromBorder, _height / 2 + offsetFromBorder, 0);
		} else {
			anchor.side = UIAnchor.Side.BottomRight;
			map.transform.localPosition = new Vector3(-1 * (_width / 2) - offsetFromBorder, _height / 2 + offsetFromBorder, 0);
		}
		
		// A fixed 240x240 backdrop matches the largest picture dimension and is centred on the
		// map.
		if (_backgroundSprite != null)
		{
			Vector3 backgroundImScale = new Vector3(240, 240, 1f);
			_backgroundSprite.transform.localScale = backgroundImScale;
			_backgroundSprite.transform.localPosition =  map.transform.localPosition;
		}
		
		// The camera marker and the fire station and hospital icons depend on the sizes and
		// corrections computed above.
		SetupCameraIndicator();
		
		AddFreePlayIcons();
		
		//Keep track of any change in position
		originalPosition = position;
		
		//Keep track of any change in indicator alpha
		_previousAlpha = alpha;
		
		//Search for all Units and add them to map
		foreach(Unit unit in Unit.allUnits) {
			AddMovingObjectToMap(unit.gameObject);
		}
	}
	
	/// <summary>
	/// Fire and hydrant icons come first so that SetMinimapHidden then hides or shows them along
	/// with the map.
	/// </summary>
	private void Start() {
		SetFireindicatorsToMinimap();
		SetFireHydrantsToMinimap();
		
		// PlayerData.MinimapState true means the minimap should be shown.
		_isMinimapHidden = !PlayerData.MinimapState;
		SetMinimapHidden();
		RegisterEventListeners();
	}
	
	/// <summary>
	/// The events are static, so each subscription made here must be removed in OnDestroy, or the
	/// events keep calling a destroyed instance.
	/// </summary>
	private void RegisterEventListeners() {
		PauseMenu.gamePaused += HandlePauseMenugamePaused;
		Mission.MissionCreated += HandleMissionCreated;
		Settings.MinimapStateChanged += HandleMinimapStateChanged;
		ActionModeGui.MinimapKeyPressed += HandleMinimapKeyPressed;
	}
	
	private void UnregisterEventListeners() {
		Mission.MissionCreated -= HandleMissionCreated;
		PauseMenu.gamePaused -= HandlePauseMenugamePaused;
		Settings.MinimapStateChanged -= HandleMinimapStateChanged;
		ActionModeGui.MinimapKeyPressed -= HandleMinimapKeyPressed;
	}
	
	/// <summary>
	/// A new mission can activate alert circles, so the fire icons are rebuilt from the current
	/// scene.
	/// </summary>
	private void HandleMissionCreated (AccidentData obj) {
		SetFireindicatorsToMinimap();
	}
	
	private void OnDestroy() {
		UnregisterEventListeners();
	}
	
	private void HandlePauseMenugamePaused (PauseMenu obj) {
		_gamePaused = obj.GetPauseState();
	}
	
	//These indicators are not in games scene, so they are added "manually" in runtime based on tags
	private void AddFreePlayIcons() {
		GameObject firestation = GameObject.FindGameObjectWithTag("Firestation");
		GameObject hospital = GameObject.FindGameObjectWithTag("Hospital");
		
		if(firestation != null) {
			AddIcon("FirestationIcon", "firestationindicator", firestation.transform.position);
		}
		
		if(hospital != null) {
			AddIcon("HospitalIcon", "hospitalindicator", hospital.transform.position);
		}
	}
	
	/// <summary>
	/// The icon is parented next to the map, so its localPosition shares the map's anchored
	/// coordinate space. Unlike the other indicators, it is made pixel perfect after scaling.
	/// </summary>
	private void AddIcon(string iconObjectName, string indicatorSpriteName, Vector3 objectPosition) {
		float X = 0f;
		float Y = 0f;
		
		setObjectToMapPosition(ref X, ref Y, objectPosition);
		
		GameObject indicator = new GameObject(iconObjectName);
		indicator.transform.parent = map.transform.parent;
		indicator.layer = gameObject.layer;
		indicator.transform.localScale = Vector3.one;
		indicator.transform.localPosition = new Vector3(X, Y, 0f);
		UISprite sprite = NGUITools.AddSprite(indicator, minimapAtlas, indicatorSpriteName);
		Vector2 spriteSize = GUIHelper.Instance.CalculateSpriteSize(sprite);
		sprite.transform.localScale = new Vector3(spriteSize.x, spriteSize.y, 1f);
		sprite.depth = 6;
		sprite.MakePixelPerfect();
	}
	
	/// <summary>
	/// Icons are built only for alert circles that exist when this runs. It is called from Start,
	/// on mission creation and on resize.
	/// </summary>
	private void SetFireindicatorsToMinimap() {
		
		//Objects are added only if mission is run and that's why every time it is run, we delete every indicator first
		DeleteFireIndicators();
			
		GameObject[] fireIndicators = GameObject.FindGameObjectsWithTag("alertcircle");
		
		foreach(GameObject fireIndicator in fireIndicators)
		{
			if(fireIndicator.activeSelf) {
				Vector3 positionGO = fireIndicator.transform.position;
				
				float X = 0f;
				float Y = 0f;
				
				setObjectToMapPosition(ref X, ref Y, positionGO);
			
				GameObject indicator = new GameObject("FireIndicator");
				indicator.transform.parent = map.transform.parent;
				indicator.layer = gameObject.layer;
				indicator.transform.localScale = Vector3.one;
				indicator.transform.localPosition = new Vector3(X, Y, 0f);
			
				
				
				UISprite sprite = NGUITools.AddSprite(indicator, minimapAtlas, "fireindicator");
				
				Vector2 spriteSize = GUIHelper.Instance.CalculateSpriteSize(sprite);
				sprite.transform.localScale = new Vector3(spriteSize.x, spriteSize.y, 1f);	
				sprite.depth = 6;
				
				_fireIndicatorGOs.Add(indicator);
			} else {
				Debug.LogWarning("No fireindicator found from scene!");
			}
		}
		
		// Visibility is reapplied from PlayerData rather than from _isMinimapHidden.
		NGUITools.SetActive(map.transform.parent.gameObject, PlayerData.MinimapState);
	}
	
	/// <summary>
	/// Creates tinted objective markers for the given objects and returns them. They are not stored
	/// in _fireIndicatorGOs, so this class never deletes or repositions them and the caller owns
	/// them.
	/// </summary>
	public GameObject[] CreateMissionIndicators(GameObject[] fireIndicators, Color colorScheme)
	{
		List<GameObject> reportedIndicators = new List<GameObject>();
		
		foreach(GameObject fireIndicator in fireIndicators)
		{	
			if(fireIndicator.activeSelf) {
				Vector3 positionGO = fireIndicator.transform.position;
				
				float X = 0f;
				float Y = 0f;
				
				setObjectToMapPosition(ref X, ref Y, positionGO);
			
				GameObject indicator = new GameObject("FireIndicator");
				indicator.transform.parent = map.transform.parent;
				indicator.layer = gameObject.layer;
				indicator.transform.localScale = Vector3.one;
				indicator.transform.localPosition = new Vector3(X, Y, 0f);
			
				// The atlas is looked up by name through GUIHelper instead of using minimapAtlas;
				// colorScheme then tints the sprite.
				UISprite sprite = NGUITools.AddSprite(indicator, GUIHelper.Instance.GetAtlasByName("MinimapAtlas"), "objectiveindicator");
				sprite.color = colorScheme;
				reportedIndicators.Add(indicator);
				Vector2 spriteSize = GUIHelper.Instance.CalculateSpriteSize(sprite);
				sprite.transform.localScale = new Vector3(spriteSize.x, spriteSize.y, 1f);	
				sprite.depth = 6;
			}
		}
		return reportedIndicators.ToArray();
	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame. The list is cleared now so no later pass
	/// touches those objects again.
	/// </summary>
	private void DeleteFireIndicators() {
		foreach(GameObject fireIndicator in _fireIndicatorGOs) {
			Destroy(fireIndicator);
		}
		
		_fireIndicatorGOs.Clear();
	}
	
	
	
	/// <summary>
	/// Hydrant icons are created once. _fireHydrantGOs is never cleared, and ResizeAndRepositionMap
	/// does not move these icons.
	/// </summary>
	private void SetFireHydrantsToMinimap() {
		
		GameObject[] fireHydrants = GameObject.FindGameObjectsWithTag("fireHydrant");
		
		foreach(GameObject fireHydrant in fireHydrants)
		{
			//We need to set fireHydrants to this location.
			
			if(fireHydrant.activeSelf) {
				Vector3 positionGO = fireHydrant.transform.position;
				
				float X = 0f;
				float Y = 0f;
				
				setObjectToMapPosition(ref X, ref Y, positionGO);
			
				GameObject indicator = new GameObject("fireHydrant");
				indicator.transform.parent = map.transform.parent;
				indicator.layer = gameObject.layer;
				indicator.transform.localScale = Vector3.one;
				indicator.transform.localPosition = new Vector3(X, Y, 0f);

				UISprite sprite = NGUITools.AddSprite(indicator, minimapAtlas, "hydrantindicator");
				Vector2 spriteSize = GUIHelper.Instance.CalculateSpriteSize(sprite);
				sprite.transform.localScale = new Vector3(spriteSize.x, spriteSize.y, 1f);
				sprite.depth = 6;
				
				_fireHydrantGOs.Add(indicator);
			} else {
				Debug.LogWarning("No fireindicator found from scene!");
			}
		}
		
		NGUITools.SetActive(map.transform.parent.gameObject, PlayerData.MinimapState);
	}
	
	//Calculates indicator's position in the map
	private void setObjectToMapPosition(ref float X, ref float Y, Vector3 positionGO) {
		if(position == Anchor.BottomLeft) {
			X = (positionGO.x - _xCorrection) / _mapWidth * _width + _width / 2 + offsetFromBorder;
			Y = (positionGO.z - _zCorrection) / _mapHeight * _height + _height / 2 + offsetFromBorder;
		} else if(position == Anchor.BottomRight) {
			X = (positionGO.x - _xCorrection) / _mapWidth * _width - _width / 2 - offsetFromBorder;
			Y = (positionGO.z - _zCorrection) / _mapHeight * _height + _height / 2 + offsetFromBorder;
		} else if(position == Anchor.TopLeft) {
			X = (positionGO.x - _xCorrection) / _mapWidth * _width + _width / 2 + offsetFromBorder;
			Y = (positionGO.z - _zCorrection) / _mapHeight * _height - _height / 2 - offsetFromBorder;
		} else {//Top right
			X = (positionGO.x - _xCorrection) / _mapWidth * _width - _width / 2 - offsetFromBorder;
			Y = (positionGO.z - _zCorrection) / _mapHeight * _height - _height / 2 - offsetFromBorder;
		}
	}
	
	/// <summary>
	/// The marker gets no position here; MoveCameraIndicator places and rotates it every frame.
	/// </summary>
	private void SetupCameraIndicator() {
		_cameraIndicatorGO = new GameObject("CameraIndicator");
		_cameraIndicatorGO.transform.parent = map.transform.parent;
		_cameraIndicatorGO.layer = gameObject.layer;
		_cameraIndicatorGO.transform.localScale = Vector3.one;
	
		UISprite sprite = NGUITools.AddSprite(_cameraIndicatorGO, minimapAtlas, "cameraindicator");
		Vector2 spriteSize = GUIHelper.Instance.CalculateSpriteSize(sprite);
		sprite.transform.localScale = new Vector3(spriteSize.x, spriteSize.y, 1f);
		sprite.depth = 7;
	}
		
	//AddUnit
	private void AddMovingObjectToMap(GameObject movingObject) {
		if(movingObject) {
			GameObject indicator = new GameObject("go");
			indicator.transform.parent = map.transform.parent;
			indicator.layer = gameObject.layer;
			indicator.transform.localScale = Vector3.one;
		
			if(movingObject.tag == "fireman") {
				indicator.name = "FiremanIndicator";
				UISprite sprite = NGUITools.AddSprite(indicator, minimapAtlas, "firemanindicator");
				
				Vector2 spriteSize = GUIHelper.Instance.CalculateSpriteSize(sprite);
				sprite.transform.localScale = new Vector3(spriteSize.x, spriteSize.y, 1f);	
				sprite.depth = 6;
			} else {
				indicator.name = "VehicleIndicator";
				UISprite sprite = NGUITools.AddSprite(indicator, minimapAtlas, "vehicleindicator");
				
				Vector2 spriteSize = GUIHelper.Instance.CalculateSpriteSize(sprite);
				sprite.transform.localScale = new Vector3(spriteSize.x, spriteSize.y, 1f);
				sprite.depth = 6;
			}
		
			_movingObjectMap.Add(movingObject, indicator);
		} else {
			Debug.LogError("Parameter 'movingObject' is null!");
		}
	}
	
	/// <summary>
	/// The indexer throws if the key is absent, so callers must pass a key already in the map. The
	/// indicator is destroyed only if Unity still considers it alive.
	/// </summary>
	private void DeleteMovingObjectFromMap(GameObject movingObject) {
	
		if(_movingObjectMap[movingObject]) {
			Destroy(_movingObjectMap[movingObject]);
		}
		
		if(!_movingObjectMap.Remove(movingObject)) {
				Debug.LogError("Tried to delete object from dictionary, but the key was not found! This shouldn't happen!");
		}	
	}
		
	/// <summary>
	/// Only when not paused, Update resizes, syncs and prunes unit indicators, moves them, handles
	/// dragging on the map or moves the camera marker, and reapplies alpha.
	/// </summary>
	private void Update() {
		if(!_gamePaused) {
			//Resize and reposition minimap if height or position changes
			if(Screen.height != screenHeight || position != originalPosition) {
				ResizeAndRepositionMap();
				screenHeight = Screen.height;
				originalPosition = position;
			}
	
			//Because Unit objects are created and destroyed during game play, we have to keep track of
			//these changes and add icons if needed.
			foreach(Unit unit in Unit.allUnits) {
				// Deactivated units lose their indicator, and reactivated units get a new one on
				// the same frame they are checked.
				if(!unit.gameObject.activeSelf && _movingObjectMap.ContainsKey(unit.gameObject)) {
					DeleteMovingObjectFromMap(unit.gameObject);
				}
				
				if(unit.gameObject.activeSelf && !_movingObjectMap.ContainsKey(unit.gameObject)) {
					AddMovingObjectToMap(unit.gameObject);
				}
			}
		
			//Because we don't check every frame if something has changed in the length of 
			//Unit.allUnits() list, we need to check if we have a dead object pointer in 
			//_movingObjectMap and delete those indicators.
			//Units can't be destroyed normally so this only happens when we are loading some
			//other scene.
		
			List<GameObject> indicatorsToDelete = new List<GameObject>();
		
			// Collects keys whose object is destroyed or whose Unit is no longer in Unit.allUnits.
			// They are removed after the loop because removing from a Dictionary while enumerating
			// its keys throws.
			foreach(var movingObject in _movingObjectMap.Keys) {
				Unit obj = Unit.allUnits.Find(delegate(Unit item){
					return movingObject != null && item == movingObject.GetComponent<Unit>();
				});
			
				if(!obj) {
					indicatorsToDelete.Add(movingObject);
				}
			}
			
			foreach(GameObject movingObject in indicatorsToDelete) {
				DeleteMovingObjectFromMap(movingObject);
			}
		
			indicatorsToDelete.Clear();
		
			//Move indicators
			foreach(KeyValuePair<GameObject, GameObject> entry in _movingObjectMap) {
				MoveUnitIndicator(entry.Key, entry.Value);
			}
		
			//Fix unintended behavior when hoveringg over minimap and making selection box over units by holding mouse button 
			//down at the same time
			if(Input.GetMouseButton(0) && UICamera.hoveredObject && UICamera.hoveredObject.name == "map" && !SelectionSystem.Instance.IsLassoSelection) {
				// The command menu closes only on the frame the button goes down; holding it keeps
				// moving the camera.
				if(Input.GetMouseButtonDown(0)) {
					CommandSystem.Instance.CloseMenu();
				}
				
				MoveCamera();
			}
			else {
				// When the map is not being dragged, the marker still follows camera moves from
				// other sources.
				MoveCameraIndicator();
			}
		
			if(alpha != _previousAlpha) {
				SetAlpha();
				_previousAlpha = alpha;
			}
		}
	}
	
	/// <summary>
	/// Flips the shared flag and stores the new state in PlayerData, so the choice is the one Start
	/// reads later.
	/// </summary>
	private void HandleMinimapKeyPressed () {
		_isMinimapHidden = !_isMinimapHidden;
		PlayerData.MinimapState = !_isMinimapHidden;
		SetMinimapHidden();
	}

	/// <summary>
	/// Flips the flag without writing PlayerData.
	/// </summary>
	private void HandleMinimapStateChanged () {
		_isMinimapHidden = !_isMinimapHidden;
		SetMinimapHidden();
	}
	
	private void SetMinimapHidden()
	{
		// The map's parent holds the map, the backgrounds and every indicator, so they all hide or
		// show together.
		NGUITools.SetActive(map.transform.parent.gameObject, !_isMinimapHidden);
		
		if (MinimapHidden != null)
		{
			MinimapHidden(this);
		}
	}
	
	public static bool IsMinimapHidden() {
		return _isMinimapHidden;
	}
	
	/// <summary>
	/// Uses the same per-corner formula as setObjectToMapPosition, writing through the shared
	/// _position.
	/// </summary>
	private void MoveUnitIndicator(GameObject unit, GameObject indicator) {
		//Code is bit ugly but it's working for now. If needed, it is possible to make
		//this code more modular.
		
		float unitPositionX = 0f;
		float unitPositionY = 0f;
		
		if(position == Anchor.BottomLeft) {
			unitPositionX = (unit.transform.position.x - _xCorrection) / _mapWidth * _width + _width / 2 + offsetFromBorder;
			unitPositionY = (unit.transform.position.z - _zCorrection) / _mapHeight * _height + _height / 2 + offsetFromBorder;
		} else if(position == Anchor.BottomRight) {
			unitPositionX = (unit.transform.position.x - _xCorrection) / _mapWidth * _width - _width / 2 - offsetFromBorder;
			unitPositionY = (unit.transform.position.z - _zCorrection) / _mapHeight * _height + _height / 2 + offsetFromBorder;
		} else if(position == Anchor.TopLeft) {
			unitPositionX = (unit.transform.position.x - _xCorrection) / _mapWidth * _width + _width / 2 + offsetFromBorder;
			unitPositionY = (unit.transform.position.z - _zCorrection) / _mapHeight * _height - _height / 2 - offsetFromBorder;
		} else {
			unitPositionX = (unit.transform.position.x - _xCorrection) / _mapWidth * _width - _width / 2 - offsetFromBorder;
			unitPositionY = (unit.transform.position.z - _zCorrection) / _mapHeight * _height - _height / 2 - offsetFromBorder;
		}
			
		_position.x = unitPositionX;
		_position.y = unitPositionY;
		_position.z = 0;
		
		indicator.transform.localPosition = _position;
	}
	
	/// <summary>
	/// Clears the camera's target first, then moves it to the world point under the mouse and
	/// updates the marker on the same frame.
	/// </summary>
	private void MoveCamera() {
		maxCamera.Instance.ResetTarget();
	
		sceneCamera.GetComponent<maxCamera>().SetPosition(minimapToWorldPosition(new Vector2(Input.mousePosition.x,Input.mousePosition.y)));
			           
		//Update indicator position
		MoveCameraIndicator();
	}
	
	/// <summary>
	/// Inverts the map formula for each anchor and returns world x and z. Only the bottom-left case
	/// uses positionOnMinimap; the other corners read Input.mousePosition directly, measured from
	/// the picture centre at the screen's right or top edge. For example, bottom-left, a 240
	/// square, a 1000 area and offset 10: input x=130 gives 10/240*1000 + 500 - 41.7 = 500.
	/// </summary>
	public Vector2 minimapToWorldPosition(Vector2 positionOnMinimap) {
		
		float absoluteX = Screen.width - _width / 2;
		float absoluteY = Screen.height - _height / 2;
		
		float mouseIndicatorPositionX = 0f;
		float mouseIndicatorPositionY = 0f;
		
		float cameraMovePositionX = 0f;
		float cameraMovePositionY = 0f;
		
		if(position == Anchor.BottomLeft) {
			mouseIndicatorPositionX = positionOnMinimap.x - _width / 2;
			mouseIndicatorPositionY = positionOnMinimap.y - _height / 2;
			cameraMovePositionX = mouseIndicatorPositionX / _width * _mapWidth + _mapWidth / 2 - offsetFromBorder / _width * _mapWidth;
			cameraMovePositionY = mouseIndicatorPositionY / _height * _mapHeight + _zCorrection - offsetFromBorder / _width * _mapWidth;
		} else if(position == Anchor.BottomRight) {
			mouseIndicatorPositionX = Input.mousePosition.x - absoluteX;
			mouseIndicatorPositionY = Input.mousePosition.y - _height / 2;
			cameraMovePositionX = mouseIndicatorPositionX / _width * _mapWidth + _xCorrection + offsetFromBorder / _width * _mapWidth;
			cameraMovePositionY = mouseIndicatorPositionY / _height * _mapHeight + _zCorrection - offsetFromBorder / _width * _mapWidth;
		} else if(position == Anchor.TopLeft) {
			mouseIndicatorPositionX = Input.mousePosition.x - _width / 2;
			mouseIndicatorPositionY = Input.mousePosition.y - absoluteY;
			cameraMovePositionX = mouseIndicatorPositionX / _width * _mapWidth + _mapWidth / 2 - offsetFromBorder / _width * _mapWidth;
			cameraMovePositionY = mouseIndicatorPositionY / _height * _mapHeight + _zCorrection + offsetFromBorder / _width * _mapWidth;
		} else {
			mouseIndicatorPositionX = Input.mousePosition.x - absoluteX;
			mouseIndicatorPositionY = Input.mousePosition.y - absoluteY;
			cameraMovePositionX = mouseIndicatorPositionX / _width * _mapWidth + _xCorrection + offsetFromBorder / _width * _mapWidth;
			cameraMovePositionY = mouseIndicatorPositionY / _height * _mapHeight + _zCorrection + offsetFromBorder / _width * _mapWidth;
		}
		
		Vector2 newPositionInTheWorld = new Vector2(cameraMovePositionX, cameraMovePositionY);
		return newPositionInTheWorld;
	}
	
	
	/// <summary>
	/// Projects the maxCamera position with the same formula as the unit indicators, then clamps
	/// the result to the picture.
	/// </summary>
	private void MoveCameraIndicator() {
		
		float cameraIndicatorX = 0f;
		float cameraIndicatorY = 0f;
		
		if(position == Anchor.BottomLeft) {
			cameraIndicatorX = (sceneCamera.GetComponent<maxCamera>().GetPosition().x - _xCorrection) / _mapWidth * _width + _width / 2 + offsetFromBorder;
			cameraIndicatorY = (sceneCamera.GetComponent<maxCamera>().GetPosition().z - _zCorrection) / _mapHeight * _height + _height / 2 + offsetFromBorder;
		} else if(position == Anchor.BottomRight) {
			cameraIndicatorX = (sceneCamera.GetComponent<maxCamera>().GetPosition().x - _xCorrection) / _mapWidth * _width - _width / 2 - offsetFromBorder;
			cameraIndicatorY = (sceneCamera.GetComponent<maxCamera>().GetPosition().z - _zCorrection) / _mapHeight * _height + _height / 2 + offsetFromBorder;
		} else if(position == Anchor.TopLeft) {
			cameraIndicatorX = (sceneCamera.GetComponent<maxCamera>().GetPosition().x - _xCorrection) / _mapWidth * _width + _width / 2 + offsetFromBorder;
			cameraIndicatorY = (sceneCamera.GetComponent<maxCamera>().GetPosition().z - _zCorrection) / _mapHeight * _height - _height / 2 - offsetFromBorder;
		} else {
			cameraIndicatorX = (sceneCamera.GetComponent<maxCamera>().GetPosition().x - _xCorrection) / _mapWidth * _width - _width / 2 - offsetFromBorder;
			cameraIndicatorY = (sceneCamera.GetComponent<maxCamera>().GetPosition().z - _zCorrection) / _mapHeight * _height - _height / 2 - offsetFromBorder;
		}
		
		// The indicator is clamped to the image so the view marker never leaves the map. The
		// limits are negative for a right or top anchor, and the narrow axis is shifted by half
		// a size. Left and bottom anchors use positive limits.
		if(_width == _height) {
			_position.x = Mathf.Clamp(cameraIndicatorX, -_width, -offsetFromBorder);
			_position.y = Mathf.Clamp(cameraIndicatorY, -_height, -offsetFromBorder); 
		} else if(_width > _height) {
			_position.x = Mathf.Clamp(cameraIndicatorX, -_width, -offsetFromBorder);
			_position.y = Mathf.Clamp(cameraIndicatorY, -_height/2 -_height, -offsetFromBorder-_height/2);
		} else {
			_position.x = Mathf.Clamp(cameraIndicatorX, -_width/2 -_width, -offsetFromBorder-_width/2);
			_position.y = Mathf.Clamp(cameraIndicatorY, -_height, -offsetFromBorder); 
		}
		// These overrides replace the negative ranges for left and bottom anchors. For example,
		// with a 240 square and offset 10, bottom-left clamps both axes to [10, 250].
		if(position == Anchor.TopLeft || position == Anchor.BottomLeft) {
			_position.x = Mathf.Clamp(cameraIndicatorX, offsetFromBorder, _width + offsetFromBorder);
		}
		if(position == Anchor.BottomLeft || position == Anchor.BottomRight) {
			_position.y = Mathf.Clamp(cameraIndicatorY, offsetFromBorder, _height + offsetFromBorder);
		}
		_position.z = 0;
		
		_cameraIndicatorGO.transform.localPosition = _position;
		
		//Rotate camera indicator to appropriate rotation
		Vector3 cameraIndicatorRotation = new Vector3(0, 0, -1 * sceneCamera.transform.localRotation.eulerAngles.y);
		Quaternion rotation = _cameraIndicatorGO.transform.localRotation;
		rotation = Quaternion.Euler(cameraIndicatorRotation);
		_cameraIndicatorGO.transform.localRotation = rotation;		
	}
	
	/// <summary>
	/// helper for resizing functionality
	/// </summary>
	private int screenHeight = Screen.height;
	/// <summary>
	/// While true, a resize keeps the 240/120 sizes from setup and only re-places the map. When
	/// false, height is scaled with integer division: a 1080 screen gives 320 and a 720 screen
	/// gives 213. Width then follows the world aspect ratio.
	/// </summary>
	private bool _manuallySetDimensions = true;
	
	/// <summary>
	/// Handles minimap height resizing and uses _manuallySetDimensions bool to handle width sizing
	/// </summary>
	private void ResizeAndRepositionMap() {
		if(!_manuallySetDimensions) {
			_height = Screen.height * 320 / 1080;
			float ratio = _mapWidth / _mapHeight;
			_width = _height * ratio;
		}
		
		
		Vector3 imScale = new Vector3(_width, _height, 1f);
		map.transform.localScale = imScale;
		Vector3 position2;
		position2 = new Vector3();
		if(position == Anchor.TopRight) {
			anchor.side = UIAnchor.Side.TopRight;
			if (_width < _height) {
				position2 = new Vector3(-1 * (_width / 2) - offsetFromBorder - _width / 2, -1 * (_height / 2) - offsetFromBorder, 0);
			} else if (_width > _height) {
				position2 = new Vector3(-1 * (_width / 2) - offsetFromBorder , -1 * (_height / 2) - offsetFromBorder - _height / 2, 0); 
			} else {
				position2 = new Vector3(-1 * (_width / 2) - offsetFromBorder , -1 * (_height / 2) - offsetFromBorder, 0);
			}
			map.transform.localPosition = position2;
		} else if (position == Anchor.TopLeft) {
			anchor.side = UIAnchor.Side.TopLeft;
			map.transform.localPosition = new Vector3(_width / 2 + offsetFromBorder, -1 * (_height / 2) - offsetFromBorder, 0);
		} else if (position == Anchor.BottomLeft) {
			anchor.side = UIAnchor.Side.BottomLeft;
			map.transform.localPosition = new Vector3(_width / 2 + offsetFromBorder, _height / 2 + offsetFromBorder, 0);
		} else {
			anchor.side = UIAnchor.Side.BottomRight;
			map.transform.localPosition = new Vector3(-1 * (_width / 2) - offsetFromBorder, _height / 2 + offsetFromBorder, 0);
		}
		
		//Fire indicators have to be recalculated after position and dimensions have changed
		foreach(GameObject fireIndicator in _fireIndicatorGOs) {
			Destroy(fireIndicator);
		}
		
		SetFireindicatorsToMinimap();
		
		//Moving objects are recalculated every frame automatically
	}
	
	/// <summary>
	/// Covers every widget under the map's parent at the time of the call. Indicators created
	/// afterwards keep their own alpha until alpha changes again.
	/// </summary>
	private void SetAlpha() {
		foreach(UIWidget widget in map.transform.parent.GetComponentsInChildren<UIWidget>()) {
			widget.alpha = alpha;
		}
	}
}
