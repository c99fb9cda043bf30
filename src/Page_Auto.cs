/*
 * Settings page for the Auto battle mode. It binds sliders, a toggle and buttons by hierarchy
 * path, gives each slider a range, and shows the stored best score. It keeps the chosen settings
 * in storage as a JSON BattleSettings record. Setup runs in order: OnAutoLoadedUIObj finds the
 * widgets and calls OnLoadedUIObj, which wires the listeners, and InitData then pushes stored or
 * default values into the widgets. After that, every slider or toggle change writes the whole
 * record back, so storage always follows the current UI.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Page_Auto : UIBase
{
	/// <summary>
	/// Public widget references, filled by path lookup in OnAutoLoadedUIObj. Each Sld_ slider
	/// mostly pairs with a Txt_ label that shows its value.
	/// </summary>
	public MyButton Btn_Back;
	public MyButton Btn_StartGame;
	public Text Txt_Best;
	public Transform Tran_Items;
	public Slider Sld_1;
	public Text Txt_Value_1;
	public Slider Sld_2;
	public Text Txt_Value_2;
	public Slider Sld_4;
	public Text Txt_Value_4;
	public Slider Sld_8;
	public Text Txt_Value_8;
	public Slider Sld_BlockSize;
	public Text Txt_Value_BlockSize;
	public Slider Sld_BlockScaleChange;
	public Text Txt_Value_BlockScaleChange;
	/// <summary>
	/// When on, it shows Tran_ConstantSpeed and hides Tran_Gravity_Drop. When off, it does the
	/// reverse.
	/// </summary>
	public Toggle Tog_IsConstantSpeed;
	public Transform Tran_ConstantSpeed;
	public Slider Sld_ConstantSpeed;
	public Text Txt_ConstantSpeed;
	public Transform Tran_Gravity_Drop;
	public Slider Sld_Gravity_Drop;
	public Text Txt_Gravity_Drop;
	public Slider Sld_Gravity_Stable;
	public Text Txt_Gravity_Stable;
	public Transform Tran_Drag_Drop;
	public Slider Sld_Drag_Drop;
	public Text Txt_Drag_Drop;
	public Transform Tran_Drag_Stable;
	public Slider Sld_Drag_Stable;
	public Text Txt_Drag_Stable;
	public Slider Sld_Explosion_Drop;
	public Text Txt_Explosion_Drop;
	public Slider Sld_ExplosionRadius_Drop;
	public Text Txt_ExplosionRadius_Drop;
	public Slider Sld_Explosion_Merge;
	public Text Txt_Explosion_Merge;
	public Slider Sld_ExplosionRadius_Merge;
	public Text Txt_ExplosionRadius_Merge;
	public Slider Sld_Time_StartTurn;
	public Text Txt_Time_StartTurn;
	public Slider Sld_Time_Dead;
	public Text Txt_Time_Dead;
	public MyButton Btn_ResetSettings;

	private List<Slider> _sliders = new List<Slider>();
	/// <summary>
	/// Runs at the end of OnAutoLoadedUIObj, after every widget field has been assigned. Listener
	/// wiring needs those references to be non-null.
	/// </summary>
	protected override void OnLoadedUIObj()
	{
		InitSlider();
	}

	private void InitSlider()
	{
		// The four weight sliders take whole numbers only. Each accepts 20 to 100, and the tracks
		// start at 0.
		InitSlider(Sld_1, true, 20, 100, Txt_Value_1);
		InitSlider(Sld_2, true, 20, 100, Txt_Value_2);
		InitSlider(Sld_4, true, 20, 100, Txt_Value_4);
		InitSlider(Sld_8, true, 20, 100, Txt_Value_8);
		InitSlider(Sld_BlockSize, false, 0.5f, 3, Txt_Value_BlockSize);
		InitSlider(Sld_BlockScaleChange, false, 1, 2, Txt_Value_BlockScaleChange);
		InitSlider(Sld_Gravity_Drop, false, 0.1f, 10, Txt_Gravity_Drop);
		InitSlider(Sld_Gravity_Stable, false, 0.1f, 10, Txt_Gravity_Stable);
		InitSlider(Sld_ConstantSpeed, false, 0.5f, 20, Txt_ConstantSpeed);
		InitSlider(Sld_Explosion_Drop, false, 100, 1000, Txt_Explosion_Drop);
		InitSlider(Sld_ExplosionRadius_Drop, false, 0.5f, 5, Txt_ExplosionRadius_Drop);
		InitSlider(Sld_Explosion_Merge, false, 50, 300, Txt_Explosion_Merge);
		InitSlider(Sld_ExplosionRadius_Merge, false, 0.5f, 5, Txt_ExplosionRadius_Merge);
		Btn_Back.onClick.AddListener(OnBackBtnClick);
		Btn_ResetSettings.onClick.AddListener(OnResetBtnClick);
		Btn_StartGame.onClick.AddListener(OnStartGameBtnClick);
		// Panel visibility is set only inside this listener, which runs when the toggle's value
		// changes. Each change also saves the settings.
		Tog_IsConstantSpeed.onValueChanged.AddListener((isOn) =>
		{
			Tran_Gravity_Drop.gameObject.SetActive(!isOn);
			Tran_ConstantSpeed.gameObject.SetActive(isOn);
			SaveSettings();
		});
		(Tran_Items as RectTransform).anchoredPosition = new Vector2(0 , 0);
	}

	/// <summary>
	/// The slider track always runs from 0 to maxValue. minValue is applied only by the listener,
	/// which snaps lower values back up. The label is updated and the settings are saved on every
	/// change.
	/// </summary>
	private void InitSlider(Slider slider, bool wholeNumbers, float minValue, float maxValue, Text txt)
	{
		slider.wholeNumbers = wholeNumbers;
		// The lower end is fixed at 0 rather than minValue. Dragging below minValue therefore
		// reaches the listener, which clamps the value.
		slider.minValue = 0;
		slider.maxValue = maxValue;
		slider.onValueChanged.AddListener(value =>
		{
			if (value < minValue)
			{
				// Setting value fires onValueChanged again with exactly minValue. That second call
				// skips the clamp, so the label and save run once per call. For example, BlockSize
				// dragged to 0.2 becomes 0.5 and shows "0.5".
				slider.value = minValue;
			}
			// The format "0.#" drops a trailing zero. A value of 3 shows as "3" and 0.5 shows as
			// "0.5", so whole-number sliders show plain integers.
			txt.text = slider.value.ToString("0.#");
			SaveSettings();
		});
	}

	/// <summary>
	/// Loads the settings before the score. Assigning slider values here fires their listeners, so
	/// loading also updates labels and re-saves.
	/// </summary>
	public override void InitData(params object[] args)
	{
		LoadSettings();
		LoadScoreInfo();
	}

	private void LoadScoreInfo()
	{
		// Reads the stored Auto record as JSON. When nothing deserializes, the displayed best
		// score stays 0.
		var record = JsonHelper.DeserializeObject<AutoMaxData>(MemoryHelper.GetAutoMaxInfo());
		long score = 0;
		if (record != null)
		{
			score = record.GetBiggerScore();
		}
		Txt_Best.text = score.ToString();
	}

	/// <summary>
	/// Uses the stored settings, or BattleHelper.AutoSettings when deserialization gives null.
	/// Unity raises onValueChanged only for values that differ from the current ones, so unchanged
	/// sliders keep their old labels.
	/// </summary>
	private void LoadSettings()
	{
		var settings = JsonHelper.DeserializeObject<BattleSettings>(MemoryHelper.GetAutoSettings());
		if (settings == null)
		{
			settings = BattleHelper.AutoSettings;
		}
		// Each assignment can trigger that slider's listener, and with it a clamp to its minimum
		// and a full SaveSettings. A stored value outside a slider's range is clamped by the
		// Slider itself.
		this.Sld_1.value = settings.Weight_1;
		this.Sld_2.value = settings.Weight_2;
		this.Sld_4.value = settings.Weight_4;
		this.Sld_8.value = settings.Weight_8;
		this.Sld_BlockSize.value = settings.BlockSize;
		this.Sld_BlockScaleChange.value = settings.BlockSizeChange;
		// The toggle is set before the speed and gravity sliders. Its listener sees the loaded
		// state, but it saves while those sliders still hold their earlier values. Their own
		// listeners save again once they change.
		this.Tog_IsConstantSpeed.isOn = settings.IsConstantSpeed;
		this.Sld_ConstantSpeed.value = settings.ConstantSpeed;
		this.Sld_Gravity_Drop.value = settings.Gravity_Drop;
		this.Sld_Gravity_Stable.value = settings.Gravity_Stable;
		this.Sld_Explosion_Drop.value = settings.Explosion_Drop;
		this.Sld_ExplosionRadius_Drop.value = settings.ExplosionRadius_Drop;
		this.Sld_Explosion_Merge.value = settings.Explosion_Merge;
		this.Sld_ExplosionRadius_Merge.value = settings.ExplosionRadius_Merge;
	}

	/// <summary>
	/// Builds a new BattleSettings from the current widget values and stores it as JSON.
	/// StartTurnInterval and DeadTime are not taken from any widget. They are copied from
	/// BattleHelper.AutoSettings, so they always match those defaults.
	/// </summary>
	private void SaveSettings()
	{
		MemoryHelper.SetAutoSettings(JsonHelper.SerializeObject(new BattleSettings()
		{
			Weight_1 = this.Sld_1.value,
			Weight_2 = this.Sld_2.value,
			Weight_4 = this.Sld_4.value,
			Weight_8 = this.Sld_8.value,
			BlockSize = this.Sld_BlockSize.value,
			BlockSizeChange = this.Sld_BlockScaleChange.value,
			IsConstantSpeed = this.Tog_IsConstantSpeed.isOn,
			ConstantSpeed = this.Sld_ConstantSpeed.value,
			Gravity_Drop = this.Sld_Gravity_Drop.value,
			Gravity_Stable = this.Sld_Gravity_Stable.value,
			Explosion_Drop = this.Sld_Explosion_Drop.value,
			ExplosionRadius_Drop = this.Sld_ExplosionRadius_Drop.value,
			Explosion_Merge = this.Sld_Explosion_Merge.value,
			ExplosionRadius_Merge = this.Sld_ExplosionRadius_Merge.value,
			StartTurnInterval = BattleHelper.AutoSettings.StartTurnInterval,
			DeadTime = BattleHelper.AutoSettings.DeadTime,
		}));
	}

	/// <summary>
	/// Saves before leaving, so the stored record matches the widgets even when no listener has
	/// just fired.
	/// </summary>
	private void OnBackBtnClick()
	{
		SaveSettings();
		ReturnBack();
	}

	/// <summary>
	/// Clears the stored record and reloads. LoadSettings then falls back to
	/// BattleHelper.AutoSettings when nothing deserializes. Each slider whose value changes writes
	/// the defaults back through its listener.
	/// </summary>
	private void OnResetBtnClick()
	{
		MemoryHelper.DeleteAutoSettings();
		LoadSettings();
	}

	/// <summary>
	/// Stores the current settings first, then asks the SceneLoader singleton to switch to the
	/// battle scene. EBattleType.Auto is passed as the only argument.
	/// </summary>
	private void OnStartGameBtnClick()
	{
		SaveSettings();
		SingletonBehaviour<SceneLoader>.instance.ChangeScene2Battle(new object[] { EBattleType.Auto }, null);
	}

	protected override void OnRelease()
	{
	}

	/// <summary>
	/// Looks up every widget by a fixed path under this page's transform. Renaming or moving a node
	/// in the hierarchy makes Find return null, and the GetComponent call then throws.
	/// OnLoadedUIObj must stay last, because listener wiring uses these fields.
	/// </summary>
	protected override void OnAutoLoadedUIObj()
	{
		Btn_Back = transform.Find("SafePanel/Top/TopLeft/Btn_Back").GetComponent<MyButton>();
		Btn_StartGame = transform.Find("SafePanel/Top/Btn_StartGame").GetComponent<MyButton>();
		Txt_Best = transform.Find("SafePanel/Top/Image/Txt_Best").GetComponent<Text>();
		Tran_Items = transform.Find("SafePanel/ScrollRect/Tran_Items").GetComponent<Transform>();
		Sld_1 = transform.Find("SafePanel/ScrollRect/Tran_Items/Blocks/Sld_1").GetComponent<Slider>();
		Txt_Value_1 = transform.Find("SafePanel/ScrollRect/Tran_Items/Blocks/Sld_1/Txt_Value_1").GetComponent<Text>();
		Sld_2 = transform.Find("SafePanel/ScrollRect/Tran_Items/Blocks/Sld_2").GetComponent<Slider>();
		Txt_Value_2 = transform.Find("SafePanel/ScrollRect/Tran_Items/Blocks/Sld_2/Txt_Value_2").GetComponent<Text>();
		Sld_4 = transform.Find("SafePanel/ScrollRect/Tran_Items/Blocks/Sld_4").GetComponent<Slider>();
		Txt_Value_4 = transform.Find("SafePanel/ScrollRect/Tran_Items/Blocks/Sld_4/Txt_Value_4").GetComponent<Text>();
		Sld_8 = transform.Find("SafePanel/ScrollRect/Tran_Items/Blocks/Sld_8").GetComponent<Slider>();
		Txt_Value_8 = transform.Find("SafePanel/ScrollRect/Tran_Items/Blocks/Sld_8/Txt_Value_8").GetComponent<Text>();
		Sld_BlockSize = transform.Find("SafePanel/ScrollRect/Tran_Items/BlockSize/Sld_BlockSize").GetComponent<Slider>();
		Txt_Value_BlockSize = transform.Find("SafePanel/ScrollRect/Tran_Items/BlockSize/Sld_BlockSize/Txt_Value_BlockSize").GetComponent<Text>();
		Sld_BlockScaleChange = transform.Find("SafePanel/ScrollRect/Tran_Items/BlockScaleChange/Sld_BlockScaleChange").GetComponent<Slider>();
		Txt_Value_BlockScaleChange = transform.Find("SafePanel/ScrollRect/Tran_Items/BlockScaleChange/Sld_BlockScaleChange/Txt_Value_BlockScaleChange").GetComponent<Text>();
		Tog_IsConstantSpeed = transform.Find("SafePanel/ScrollRect/Tran_Items/IsConstantSpeed/Tog_IsConstantSpeed").GetComponent<Toggle>();
		Tran_ConstantSpeed = transform.Find("SafePanel/ScrollRect/Tran_Items/Tran_ConstantSpeed").GetComponent<Transform>();
		Sld_ConstantSpeed = transform.Find("SafePanel/ScrollRect/Tran_Items/Tran_ConstantSpeed/Sld_ConstantSpeed").GetComponent<Slider>();
		Txt_ConstantSpeed = transform.Find("SafePanel/ScrollRect/Tran_Items/Tran_ConstantSpeed/Sld_ConstantSpeed/Txt_ConstantSpeed").GetComponent<Text>();
		Tran_Gravity_Drop = transform.Find("SafePanel/ScrollRect/Tran_Items/Tran_Gravity_Drop").GetComponent<Transform>();
		Sld_Gravity_Drop = transform.Find("SafePanel/ScrollRect/Tran_Items/Tran_Gravity_Drop/Sld_Gravity_Drop").GetComponent<Slider>();
		Txt_Gravity_Drop = transform.Find("SafePanel/ScrollRect/Tran_Items/Tran_Gravity_Drop/Sld_Gravity_Drop/Txt_Gravity_Drop").GetComponent<Text>();
		Sld_Gravity_Stable = transform.Find("SafePanel/ScrollRect/Tran_Items/Gravity_Stable/Sld_Gravity_Stable").GetComponent<Slider>();
		Txt_Gravity_Stable = transform.Find("SafePanel/ScrollRect/Tran_Items/Gravity_Stable/Sld_Gravity_Stable/Txt_Gravity_Stable").GetComponent<Text>();
		Tran_Drag_Drop = transform.Find("SafePanel/ScrollRect/Tran_Items/Tran_Drag_Drop").GetComponent<Transform>();
		Sld_Drag_Drop = transform.Find("SafePanel/ScrollRect/Tran_Items/Tran_Drag_Drop/Sld_Drag_Drop").GetComponent<Slider>();
		Txt_Drag_Drop = transform.Find("SafePanel/ScrollRect/Tran_Items/Tran_Drag_Drop/Sld_Drag_Drop/Txt_Drag_Drop").GetComponent<Text>();
		Tran_Drag_Stable = transform.Find("SafePanel/ScrollRect/Tran_Items/Tran_Drag_Stable").GetComponent<Transform>();
		Sld_Drag_Stable = transform.Find("SafePanel/ScrollRect/Tran_Items/Tran_Drag_Stable/Sld_Drag_Stable").GetComponent<Slider>();
		Txt_Drag_Stable = transform.Find("SafePanel/ScrollRect/Tran_Items/Tran_Drag_Stable/Sld_Drag_Stable/Txt_Drag_Stable").GetComponent<Text>();
		Sld_Explosion_Drop = transform.Find("SafePanel/ScrollRect/Tran_Items/Explosion_Drop/Sld_Explosion_Drop").GetComponent<Slider>();
		Txt_Explosion_Drop = transform.Find("SafePanel/ScrollRect/Tran_Items/Explosion_Drop/Sld_Explosion_Drop/Txt_Explosion_Drop").GetComponent<Text>();
		Sld_ExplosionRadius_Drop = transform.Find("SafePanel/ScrollRect/Tran_Items/ExplosionRadius_Drop/Sld_ExplosionRadius_Drop").GetComponent<Slider>();
		Txt_ExplosionRadius_Drop = transform.Find("SafePanel/ScrollRect/Tran_Items/ExplosionRadius_Drop/Sld_ExplosionRadius_Drop/Txt_ExplosionRadius_Drop").GetComponent<Text>();
		Sld_Explosion_Merge = transform.Find("SafePanel/ScrollRect/Tran_Items/Explosion_Merge/Sld_Explosion_Merge").GetComponent<Slider>();
		Txt_Explosion_Merge = transform.Find("SafePanel/ScrollRect/Tran_Items/Explosion_Merge/Sld_Explosion_Merge/Txt_Explosion_Merge").GetComponent<Text>();
		Sld_ExplosionRadius_Merge = transform.Find("SafePanel/ScrollRect/Tran_Items/ExplosionRadius_Merge/Sld_ExplosionRadius_Merge").GetComponent<Slider>();
		Txt_ExplosionRadius_Merge = transform.Find("SafePanel/ScrollRect/Tran_Items/ExplosionRadius_Merge/Sld_ExplosionRadius_Merge/Txt_ExplosionRadius_Merge").GetComponent<Text>();
		Sld_Time_StartTurn = transform.Find("SafePanel/ScrollRect/Tran_Items/Time_StartTurn/Sld_Time_StartTurn").GetComponent<Slider>();
		Txt_Time_StartTurn = transform.Find("SafePanel/ScrollRect/Tran_Items/Time_StartTurn/Sld_Time_StartTurn/Txt_Time_StartTurn").GetComponent<Text>();
		Sld_Time_Dead = transform.Find("SafePanel/ScrollRect/Tran_Items/Time_Dead/Sld_Time_Dead").GetComponent<Slider>();
		Txt_Time_Dead = transform.Find("SafePanel/ScrollRect/Tran_Items/Time_Dead/Sld_Time_Dead/Txt_Time_Dead").GetComponent<Text>();
		Btn_ResetSettings = transform.Find("SafePanel/ScrollRect/Tran_Items/Reset/Btn_ResetSettings").GetComponent<MyButton>();
		OnLoadedUIObj();
	}

	/// <summary>
	/// Runs the page's own release hook first, then drops every widget reference. Listeners added
	/// in InitSlider are not removed here.
	/// </summary>
	protected override void OnAutoRelease()
	{
		OnRelease();
		Btn_Back = null;
		Btn_StartGame = null;
		Txt_Best = null;
		Tran_Items = null;
		Sld_1 = null;
		Txt_Value_1 = null;
		Sld_2 = null;
		Txt_Value_2 = null;
		Sld_4 = null;
		Txt_Value_4 = null;
		Sld_8 = null;
		Txt_Value_8 = null;
		Sld_BlockSize = null;
		Txt_Value_BlockSize = null;
		Sld_BlockScaleChange = null;
		Txt_Value_BlockScaleChange = null;
		Tog_IsConstantSpeed = null;
		Tran_ConstantSpeed = null;
		Sld_ConstantSpeed = null;
		Txt_ConstantSpeed = null;
		Tran_Gravity_Drop = null;
		Sld_Gravity_Drop = null;
		Txt_Gravity_Drop = null;
		Sld_Gravity_Stable = null;
		Txt_Gravity_Stable = null;
		Tran_Drag_Drop = null;
		Sld_Drag_Drop = null;
		Txt_Drag_Drop = null;
		Tran_Drag_Stable = null;
		Sld_Drag_Stable = null;
		Txt_Drag_Stable = null;
		Sld_Explosion_Drop = null;
		Txt_Explosion_Drop = null;
		Sld_ExplosionRadius_Drop = null;
		Txt_ExplosionRadius_Drop = null;
		Sld_Explosion_Merge = null;
		Txt_Explosion_Merge = null;
		Sld_ExplosionRadius_Merge = null;
		Txt_ExplosionRadius_Merge = null;
		Sld_Time_StartTurn = null;
		Txt_Time_StartTurn = null;
		Sld_Time_Dead = null;
		Txt_Time_Dead = null;
		Btn_ResetSettings = null;
	}
}
