/*
 * Runs the main menu scene: it shows mode buttons, popups for language, sensor angle, exit and
 * update, and starts the chosen game scene. Start finds every scene object by path before their
 * parents are turned off, because GameObject.Find only returns active objects; the "popup back"
 * container is turned off last. Each popup button opens "popup back" and turns on exactly one
 * child panel, and its Yes/No/Off buttons close the container again. The angle and language
 * choices are stored in PlayerPrefs, and the angle is also pushed into the tagged sensor's
 * SensorScript. A coroutine polls for an available update once a second until a mode button stops
 * it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SelectPlayManager : MonoBehaviour {

	/*--------------------------------------------
	 GameObject
	---------------------------------------------*/

	private GameObject _camera;
	private GameObject waitLoading;

	private GameObject _sensor;
	private SensorScript _sensor_script;
	private GameObject _option;
	private Text text_option;
	/// <summary>
	/// Sensor angle calibration. It is read from the PlayerPrefs key "option_angle", changed in
	/// steps of 0.1 by the option buttons, and written back to PlayerPrefs and to
	/// SensorScript.mAngle_modify only when the option popup is closed.
	/// </summary>
	private float value_option;
	private GameObject _exit;
	private GameObject _popupBack;
	private GameObject _update;
	private GameObject _updatePopup;
	private GameObject _exiting;

	private GameObject _lang;
	/// <summary>
	/// Language code pending in the language popup (0 to 3, matching the resource folders in
	/// SetLanguageUI), copied to ComActivity._nLang on Yes.
	/// </summary>
	private int _nLang;
	/// <summary>
	/// Highlighted button index (0 to 4). It is kept apart from _nLang because the ENG and USA
	/// buttons both choose language code 1.
	/// </summary>
	private int _nLang_btn;

	private List<Button> btn_lang = new List<Button>();
	/// <summary>
	/// One pair of sprites per language button, in the same order as btn_lang: index 0 is the
	/// normal sprite and index 1 is the selected sprite.
	/// </summary>
	private List<List<Sprite>> list_sp_lang = new List<List<Sprite>>();

	/// <summary>
	/// The order must match the first eleven paths built in SetLanguageUI, because sprites are
	/// assigned by position.
	/// </summary>
	private List<Image> list_lang_base_object = new List<Image>();
	/// <summary>
	/// Yes/No pairs. Even positions take the "yes" sprites and odd positions take the "no" sprites
	/// in SetLanguageUI.
	/// </summary>
	private List<Button> list_lang_button_object = new List<Button>();

	private SoundBaseManager _soundBaseManager;

	/*--------------------------------------------
	 Init
	---------------------------------------------*/

	void Awake() {
		_camera = Resources.Load("Prefab/MainCamera") as GameObject;

		waitLoading = Resources.Load("Prefab/loading bar") as GameObject;
	}

	// Use this for initialization
	void Start () {
		// The prefab loaded in Awake is replaced by its scene instance before SetLanguageUI(true)
		// runs, so the loading bar's Image added there belongs to this instance.
		waitLoading = GameObject.Instantiate(waitLoading);
		waitLoading.transform.SetParent(GameObject.Find("Canvas").transform);
		waitLoading.transform.localPosition = Vector3.zero;

		// The angle is loaded before the sensor lookup so that the lookup below can push the saved
		// calibration into the sensor.
		LoadAngle();
	
		// SetLanguage must come before SetLanguageUI, and both must come before the popups below
		// are turned off, because the lookups by path fail on inactive objects.
		SetLanguage();
		SetLanguageUI(true);
		waitLoading.SetActive(false);
	
		// Sensor
		_sensor = GameObject.FindGameObjectWithTag("Sensor");
		_sensor_script = _sensor.GetComponent<SensorScript>();
		_sensor_script.mAngle_modify = value_option;

		// Option
		_option = GameObject.Find("/Canvas/popup back/option");
		text_option = GameObject.Find("/Canvas/popup back/option/Text").GetComponent<Text>();
		_option.SetActive(false);

		// exit
		_exit = GameObject.Find("/Canvas/popup back/exit bar");

		// update
		_update = GameObject.Find("/Canvas/main button-update");
		_update.SetActive(false);
		_updatePopup = GameObject.Find("/Canvas/popup back/update");
		_updatePopup.SetActive(false);
		_exiting = GameObject.Find("/Canvas/popup back/exiting");
		_exiting.SetActive(false);

		// Popup Back
		_popupBack = GameObject.Find("/Canvas/popup back");
		_popupBack.SetActive(false);

		// Sound
		_soundBaseManager = GameObject.FindGameObjectWithTag("SoundBase").GetComponent<SoundBaseManager>();

		// Camera
		_camera = GameObject.Instantiate(_camera);
		// Fixed camera pose for the menu background view.
		_camera.transform.position = new Vector3(4.45f, 13.84f, -0.99f);
		_camera.transform.rotation = Quaternion.Euler (new Vector3(-9.589478f, -108.44f, 0.01004028f));

		// Update
		StartCoroutine("CheckUpdate");
	}

	/*--------------------------------------------
	 Language
	---------------------------------------------*/

	private void SetLanguage() {
		// 한 가지 언어 버전이면 언어선택 메뉴 삭제
		if (ComActivity._nLang == -1) {
			GameObject.Find("/Canvas/main button-language").SetActive(false);
		} else {
			_nLang = ComActivity._nLang;

			// 언어 아이템 이미지
			GameObject _item = GameObject.Find("/Canvas/popup back/language bar/language kor");
			btn_lang.Add(_item.GetComponent<Button>());
			_item = GameObject.Find("/Canvas/popup back/language bar/language eng");
			btn_lang.Add(_item.GetComponent<Button>());
			_item = GameObject.Find("/Canvas/popup back/language bar/language usa");
			btn_lang.Add(_item.GetComponent<Button>());
			_item = GameObject.Find("/Canvas/popup back/language bar/language chn");
			btn_lang.Add(_item.GetComponent<Button>());
			_item = GameObject.Find("/Canvas/popup back/language bar/language jpn");
			btn_lang.Add(_item.GetComponent<Button>());

			// KOR
			List<Sprite> sp_list = new List<Sprite>();
			Sprite sp = Resources.Load<Sprite>("UI/language kor 01");
			sp_list.Add(sp);
			sp = Resources.Load<Sprite>("UI/language kor 02");
			sp_list.Add (sp);
			list_sp_lang.Add(sp_list);
			// ENG
			sp_list = new List<Sprite>();
			sp = Resources.Load<Sprite>("UI/language eng 01");
			sp_list.Add(sp);
			sp = Resources.Load<Sprite>("UI/language eng 02");
			sp_list.Add (sp);
			list_sp_lang.Add(sp_list);
			// USA
			sp_list = new List<Sprite>();
			sp = Resources.Load<Sprite>("UI/language usa 01");
			sp_list.Add(sp);
			sp = Resources.Load<Sprite>("UI/language usa 02");
			sp_list.Add (sp);
			// CHN
			list_sp_lang.Add(sp_list);
			sp_list = new List<Sprite>();
			sp = Resources.Load<Sprite>("UI/language chn 01");
			sp_list.Add(sp);
			sp = Resources.Load<Sprite>("UI/language chn 02");
			sp_list.Add (sp);
			// JPN
			list_sp_lang.Add(sp_list);
			sp_list = new List<Sprite>();
			sp = Resources.Load<Sprite>("UI/language jpn 01");
			sp_list.Add(sp);
			sp = Resources.Load<Sprite>("UI/language jpn 02");
			sp_list.Add (sp);
			list_sp_lang.Add(sp_list);
		}

		_lang = GameObject.Find("/Canvas/popup back/language bar");
		_lang.SetActive(false);
	}

	/// <summary>
	/// Example: num 2 gives buttons 0, 1, 3 and 4 their normal sprite and button 2 its selected
	/// sprite. The loop assumes the five buttons and five sprite pairs built in SetLanguage, so it
	/// is valid only when ComActivity._nLang is not -1.
	/// </summary>
	private void SetLanguageButton(int num) {
		_nLang_btn = num;
		
		for (int i = 0; i < 5; i++) {
			if (i == num) {
				btn_lang[i].image.sprite = list_sp_lang[i][1];
			}
			else {
				btn_lang[i].image.sprite = list_sp_lang[i][0];
			}
		}
	}

	/// <summary>
	/// With bStart true, it first collects the Images and Buttons to reskin. Then it loads the
	/// sprites for ComActivity._nLang from that language's resource folder and assigns them by
	/// position. Codes outside 0 to 3 leave the path null and change nothing.
	/// </summary>
	private void SetLanguageUI(bool bStart) {
		if (ComActivity._nLang == -1) return; // 한 가지 언어 버전이면 언어설정필요없음

		if (bStart) {
			// base
			list_lang_base_object.Add(GameObject.Find("/Canvas/main/main title").GetComponent<Image>());
			list_lang_base_object.Add(GameObject.Find("/Canvas/main button-PRACTICE").GetComponent<Image>());
			list_lang_base_object.Add(GameObject.Find("/Canvas/main button-TARGET").GetComponent<Image>());
			list_lang_base_object.Add(GameObject.Find("/Canvas/main button-MATCH").GetComponent<Image>());
			list_lang_base_object.Add(GameObject.Find("/Canvas/main button-exit").GetComponent<Image>());
			list_lang_base_object.Add(GameObject.Find("/Canvas/main button-update").GetComponent<Image>());
			list_lang_base_object.Add(GameObject.Find("/Canvas/popup back/option").GetComponent<Image>());
			list_lang_base_object.Add(GameObject.Find("/Canvas/popup back/exit bar").GetComponent<Image>());
			list_lang_base_object.Add(GameObject.Find("/Canvas/popup back/update").GetComponent<Image>());
			list_lang_base_object.Add(waitLoading.GetComponent<Image>());
			list_lang_base_object.Add(GameObject.Find("/Canvas/popup back/exiting").GetComponent<Image>());

			// button
			list_lang_button_object.Add(GameObject.Find("/Canvas/popup back/exit bar/exit bar yes").GetComponent<Button>());
			list_lang_button_object.Add(GameObject.Find("/Canvas/popup back/exit bar/exit bar no").GetComponent<Button>());
			list_lang_button_object.Add(GameObject.Find("/Canvas/popup back/update/yes").GetComponent<Button>());
			list_lang_button_object.Add(GameObject.Find("/Canvas/popup back/update/no").GetComponent<Button>());
		}

		// 언어별 이미지명
		string lang_pathName = null;
		switch (ComActivity._nLang) {
		case 0:
			if (!bStart) lang_pathName = "UI/"; //시작할 때 이미 한국어는 ui가 로드되어있기때문에 바꿀필요 없음.
			break;
		case 1:
			lang_pathName = "UI_ENG/";
			break;
		case 2:
			lang_pathName = "UI_CHN/";
			break;
		case 3:	
			lang_pathName = "UI_JPN/";
			break;
		}
		
		if (lang_pathName != null) {
			// base
			List<string> list_path = new List<string>();
			// 배경들
			list_path.Add(lang_pathName+"main title");
			list_path.Add(lang_pathName+"main button-PRACTICE");
			list_path.Add(lang_pathName+"main button-TARGET");
			list_path.Add(lang_pathName+"main button-MATCH");
			list_path.Add(lang_pathName+"main button-exit");
			list_path.Add(lang_pathName+"main button-update");
			list_path.Add(lang_pathName+"angle");
			list_path.Add(lang_pathName+"exit bar");
			list_path.Add(lang_pathName+"update");
			list_path.Add(lang_pathName+"loading bar");
			list_path.Add(lang_pathName+"Game end");
			list_path.Add(lang_pathName+"exit bar yes 1");
			list_path.Add(lang_pathName+"exit bar yes 02");
			list_path.Add(lang_pathName+"exit bar no 1");
			list_path.Add(lang_pathName+"exit bar no 02");

			List<Sprite> sp_list = new List<Sprite>();

			// 배경이미지 바꾸기
			for (int i=0; i<list_path.Count; i++) {
				sp_list.Add(Resources.Load<Sprite>(list_path[i]));
			}
			for (int i=0; i<list_lang_base_object.Count; i++) {
				list_lang_base_object[i].sprite = sp_list[i];
			}

			// 버튼들 바꾸기
			int j = list_lang_base_object.Count;
			for (int i=0; i<list_lang_button_object.Count; i++) {
				if (i%2 == 0) {
					list_lang_button_object[i].image.sprite = sp_list[j];
					SpriteState ss = new SpriteState ();
					ss.pressedSprite = sp_list[j+1];
					list_lang_button_object[i].GetComponent<Button>().spriteState = ss;
				}
				else {
					list_lang_button_object[i].image.sprite = sp_list[j+2];
					SpriteState ss = new SpriteState ();
					ss.pressedSprite = sp_list[j+3];
					list_lang_button_object[i].GetComponent<Button>().spriteState = ss;
				}
			}
		}
	}

	/*--------------------------------------------
	 BTN CLICK LANGUAGE
	---------------------------------------------*/

	public void Btn_Lang() {
		_soundBaseManager.Audio_Btn_Click();

		// Restores the saved language and highlighted button (both default to 0) each time the
		// popup opens, so choices made before a No are dropped.
		_nLang = PlayerPrefs.GetInt ("language", 0);
		_nLang_btn = PlayerPrefs.GetInt ("language_btn", 0);
		SetLanguageButton(_nLang_btn);

		_popupBack.SetActive(true);
		_exit.SetActive(false);
		_updatePopup.SetActive(false);
		_exiting.SetActive(false);
		_lang.SetActive(true);
		_option.SetActive(false);
	}

	public void Btn_Lang_KOR() {
		_soundBaseManager.Audio_Btn_Click();

		_nLang = 0;
		SetLanguageButton(0);
	}

	public void Btn_Lang_ENG() {
		_soundBaseManager.Audio_Btn_Click();

		_nLang = 1;
		SetLanguageButton(1);
	}
	
	public void Btn_Lang_USA() {
		_soundBaseManager.Audio_Btn_Click();

		// The USA button chooses the same language code as ENG and differs only in which button is
		// highlighted.
		_nLang = 1;
		SetLanguageButton(2);
	}

	public void Btn_Lang_CHN() {
		_soundBaseManager.Audio_Btn_Click();

		_nLang = 2;
		SetLanguageButton(3);
	}
	
	public void Btn_Lang_JPN() {
		_soundBaseManager.Audio_Btn_Click();

		_nLang = 3;
		SetLanguageButton(4);
	}

	public void Btn_Lang_Yes() {
		// Sprites are reloaded and the language is saved only when the code changes. The button
		// index is saved in every case, so switching between ENG and USA only moves the highlight.
		if (_nLang != ComActivity._nLang) {
			ComActivity._nLang = _nLang;
			PlayerPrefs.SetInt ("language", _nLang);
			SetLanguageUI(false);
		}

		PlayerPrefs.SetInt ("language_btn", _nLang_btn);

		_soundBaseManager.Audio_Btn_Click();
		_popupBack.SetActive(false);
	}
	
	public void Btn_Lang_No() {
		_soundBaseManager.Audio_Btn_Click();
		_popupBack.SetActive(false);
	}

	/*--------------------------------------------
	 BTN CLICK MAIN
	---------------------------------------------*/

	private void LoadAngle() {
		value_option = PlayerPrefs.GetFloat("option_angle", 0);
	}

	private void SaveAngle() {
		PlayerPrefs.SetFloat ("option_angle", value_option);
	}
	
	private void SetWaitLoading() {
		// Stops the update polling before the scene changes; stopping by name works because Start
		// began it by the same string.
		StopCoroutine("CheckUpdate");
		waitLoading.SetActive(true);
	}

	public void Btn_Practice() {
		SetWaitLoading();
		_soundBaseManager.Audio_Btn_Click();
		// The course scene replaces the menu, and the mode scene is then added on top of it. Only
		// the second scene differs among the three mode buttons.
		Application.LoadLevel ("Putting PRACTICE _no weed&Mtree");
		Application.LoadLevelAdditive ("GamePlay_PuttingPractice");
	}

	public void Btn_Target() {
		SetWaitLoading();
		_soundBaseManager.Audio_Btn_Click();
		Application.LoadLevel ("Putting PRACTICE _no weed&Mtree");
		Application.LoadLevelAdditive ("GameSetup_PuttingTarget");
	}
	
	public void Btn_Match() {
		SetWaitLoading();
		_soundBaseManager.Audio_Btn_Click();
		Application.LoadLevel ("Putting PRACTICE _no weed&Mtree");
		Application.LoadLevelAdditive ("GameSetup_PuttingMatch");
	}
	
	public void Btn_Exit() {
		_soundBaseManager.Audio_Btn_Click();

		_popupBack.SetActive(true);
		_exit.SetActive(true);
		_updatePopup.SetActive(false);
		_exiting.SetActive(false);
		_lang.SetActive(false);
		_option.SetActive(false);
	}

	private IEnumerator GoSleep() {
		// Keeps the "exiting" panel visible for three seconds before asking ComActivity to sleep,
		// then hides the popups.
		yield return new WaitForSeconds(3f);
		MainScript.m_ComActivity.go_sleep();
		_popupBack.SetActive(false);
	}

	public void Btn_Exit_Yes() {
		_soundBaseManager.Audio_Btn_Click();

		_popupBack.SetActive(true);
		_exit.SetActive(false);
		_updatePopup.SetActive(false);
		_exiting.SetActive(true);
		_lang.SetActive(false);
		_option.SetActive(false);

		StartCoroutine(GoSleep());
	}
	
	public void Btn_Exit_No() {
		_soundBaseManager.Audio_Btn_Click();

		_popupBack.SetActive(false);
	}

	/* 
	 * option btn click
	 */
	public void Btn_Option_On() {
		_soundBaseManager.Audio_Btn_Click();

		LoadAngle();
		// Shows one decimal place, for example 0 shows as "0.0" and five presses of Next show
		// "0.5".
		text_option.text = string.Format("{0:0.0}", value_option);

		_popupBack.SetActive(true);
		_exit.SetActive(false);
		_updatePopup.SetActive(false);
		_exiting.SetActive(false);
		_lang.SetActive(false);
		_option.SetActive(true);
	}

	public void Btn_Option_Off() {
		_soundBaseManager.Audio_Btn_Click();

		// The edited value takes effect on the sensor and is saved only here. Closing the popup
		// any other way discards it, because Btn_Option_On reloads the value from PlayerPrefs.
		_sensor_script.mAngle_modify = value_option;
		SaveAngle();
		
		_popupBack.SetActive(false);
	}

	public void Btn_Option_Prev() {
		_soundBaseManager.Audio_Btn_Click();

		// The bound is checked before stepping, so the value can step below -4.9 once. Example: at
		// -4.8 the check passes and the value becomes about -4.9.
		if (value_option > -4.9f) {
			value_option -= 0.1f;
			text_option.text = string.Format("{0:0.0}", value_option);
		}
	}
	
	public void Btn_Option_Next() {
		_soundBaseManager.Audio_Btn_Click();

		if (value_option < 4.9f) {
			value_option += 0.1f;
			text_option.text = string.Format("{0:0.0}", value_option);
		}
	}
	
	/*
	 * update btn click
	 */
	public void Btn_Update() {
		_soundBaseManager.Audio_Btn_Click();
		
		_popupBack.SetActive(true);
		_exit.SetActive(false);
		_updatePopup.SetActive(true);
		_exiting.SetActive(false);
		_lang.SetActive(false);
		_option.SetActive(false);
	}

 	public void Btn_Update_Yes() {
		_soundBaseManager.Audio_Btn_Click();

		_popupBack.SetActive(false);

		// The popup is closed before handing over to ComActivity's update routine.
		MainScript.m_ComActivity.go_update();
	}
	
	public void Btn_Update_No() {
		_soundBaseManager.Audio_Btn_Click();
		_popupBack.SetActive(false);
	}

	/*
	 * Check Update
	 */
	private IEnumerator CheckUpdate() {
		while (true) {
			yield return new WaitForSeconds(1f);
			
			// Polls once per second for as long as this object lives. When no update is available,
			// an open update popup is closed together with the popup back.
			bool bUpdate = MainScript.m_ComActivity.check_update();
			_update.SetActive(bUpdate);
			if (!bUpdate && _updatePopup.activeSelf)
				_popupBack.SetActive(false);
			if (!bUpdate)
				_updatePopup.SetActive(bUpdate);
		}
	}
}
