/*
 * Keeps one persistent manager that owns every background prefab and shows at most one of them at
 * a time. It also exposes the world bounds of the current background, which BGFallingStar reads.
 * The first use of instance loads and instantiates the BGManager resource. Initialize creates all
 * backgrounds inactive, and ShowBackground swaps the active one and recomputes the bounds.
 */
using UnityEngine;

public class BGManager : MonoBehaviour {

	public enum eBGType {
		NONE = 0,
		NIGHT_SKY,
		RED_SKY,
		LAVA_CAVES,
		DEEP_SPACE,
		NIGHT_SKY_2,
		NIGHT_SKY_3,
		GREEN_SKY,
		MAX_BG_TYPE
	}

	/// <summary>
	/// This defaults to NONE, so the bounds have zero size at the manager's position until a
	/// background is shown.
	/// </summary>
	private eBGType currentBGType;
	private GameObject[] backgrounds;
	private GameObject currentBGObject;
	private Vector2[] bgImageSizes;
	private bool isVisible;
	private bool initialized;

	private static BGManager _instance;
	public static BGManager instance
	{
		get
		{
			if (_instance == null) {
				// Instantiate runs Awake, so the new manager is already initialized before
				// instance returns it.
				GameObject bgManagerObject = Instantiate(Resources.Load("BGManager")) as GameObject;
				_instance = bgManagerObject.GetComponent<BGManager>();
				DontDestroyOnLoad (bgManagerObject);
			}

			return _instance;
		}
	}

	public Vector2 bgImageSize {
		get;
		private set;
	}

	public float leftBound {
		get;
		private set;
	}

	public float rightBound {
		get;
		private set;
	}

	public float topBound {
		get;
		private set;
	}

	public float bottomBound {
		get;
		private set;
	}

	private void Awake() {
		if(this.initialized) return;

		this.Initialize();
	}

	private void Initialize() {
		// These arrays are indexed by eBGType value, so their order must match the enum. The NONE
		// entry is never loaded.
		string[] bgResourceName = { "NONE", 
			"BG_NightSky", 
			"BG_RedSky",
			"BG_LavaCaves", 
			"BG_DeepSpace", 
			"BG_NightSky_2",
			"BG_NightSky_3",
			"BG_GreenSky"
		};
		float[] bgImageWidth = { 0.0f, 
			19.2f, 
			19.2f, 
			19.2f, 
			16.8f,
			13.2f, 
			19.2f, 
			19.2f };
		float[] bgImageHeigth = { 0.0f, 
			10.8f, 
			10.8f, 
			10.8f, 
			10.5f,
			21.6f, 
			10.8f, 
			10.8f };
		
		this.backgrounds = new GameObject[(int)eBGType.MAX_BG_TYPE];
		this.bgImageSizes = new Vector2[(int)eBGType.MAX_BG_TYPE];
		this.bgImageSizes [0] = Vector2.zero;
		for (eBGType type = eBGType.NIGHT_SKY; type != eBGType.MAX_BG_TYPE; ++type) {
			Object bgPrefab = Resources.Load(bgResourceName [(int)type]);
			this.backgrounds [(int)type] = Instantiate(bgPrefab, this.transform) as GameObject;
			this.backgrounds [(int)type].transform.localPosition = Vector3.zero;
			this.bgImageSizes [(int)type] = new Vector2(bgImageWidth[(int)type], 
				bgImageHeigth[(int)type]);
			this.backgrounds [(int)type].SetActive (false);
		}
		UpdateBGProperties ();
		this.initialized = true;
	}

	private void UpdateBGProperties() {
		// calculate the bounds of the current background
		this.bgImageSize = this.bgImageSizes [(int)this.currentBGType];
		// Each bound is the centre plus or minus half the size. A 19.2 by 10.8 image at the origin
		// gives left -9.6, right 9.6, top 5.4 and bottom -5.4.
		this.leftBound = this.transform.position.x - this.bgImageSize.x / 2.0f;
		this.rightBound = this.transform.position.x + this.bgImageSize.x / 2.0f;
		this.topBound = this.transform.position.y + this.bgImageSize.y / 2.0f;
		this.bottomBound = this.transform.position.y - this.bgImageSize.y / 2.0f;
	}

	public void ShowBackground(BGManager.eBGType type) {
		if(!this.initialized) {
			this.Initialize();
		}
		// After HideBackground, isVisible is false, so showing the same type again still
		// reactivates it.
		if(this.currentBGType == type && this.isVisible) return;
		this.currentBGType = type;
		// Switching to NONE hides the background without recomputing, so the bounds keep the
		// values of the last background shown.
		if(this.currentBGType == eBGType.NONE) {
			this.HideBackground();
			return;
		}

		if(this.currentBGObject != null) {
			this.currentBGObject.SetActive(false);
		}
		this.currentBGObject = this.backgrounds [(int)type];
		this.currentBGObject.SetActive (true);
		this.UpdateBGProperties ();
		this.isVisible = true;
	}

	public void HideBackground() {
		if(this.currentBGObject != null) {
			this.currentBGObject.SetActive(false);
		}
		this.isVisible = false;
	}
}
