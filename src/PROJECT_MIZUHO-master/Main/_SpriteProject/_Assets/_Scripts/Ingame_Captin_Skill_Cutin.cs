/*
 * Plays a captain skill cut-in: a banner opens vertically, a captain portrait slides in, a skill
 * text sprite appears with an optional voice, then the portrait slides out, the banner closes and
 * the GameObject destroys itself. StartEffect first runs a lazy Initialize, which caches child
 * transforms and sprites and builds a skill table from a bundled text asset that CheckPatchData
 * then overlays with a downloadable copy. _LoadResource waits for atlases and voice, sets the
 * starting pose and hands off to _StartEffect, which runs the timeline. The coroutines coordinate
 * through shared flags: m_bIsEffectDone stops the background scroll, m_bIsEffectDone2 ends the red
 * flash, and m_bIsTextMove and m_bIsCaptinOut let a waiting coroutine follow the text and exit
 * steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ingame_Captin_Skill_Cutin : MonoBehaviour {

	/// <summary>
	/// Root that is scaled on Y to open and close the whole banner and toggled active to show or
	/// hide it; every other transform is found under it.
	/// </summary>
	private Transform			m_pTransform_Base;
	
	private Transform			m_pTransform_Background;			// 배경 이미지 루트
	private Transform			m_pTransform_Background_Effect;		// 배경 이펙트 루트 - 검은 유리 스킨
	private Transform			m_pTransform_Background_Effect_2;	// 배경 이펙트 루트 - 빨간 유리 스킨
	private Transform			m_pTransform_Captin_Portait;		// 캡틴 루트
	private Transform			m_pTransform_Captin_Text;			// 캡틴 스킬텍스트 이미지 루트
	private Transform			m_pTransform_TextCenter;			// 텍스트 중앙 위치
	
	private UISprite			m_pSprite_Back;				// 배경 이미지
	private UISprite			m_pSprite_Back_Effect;		// 배경 이펙트 - 기본
	private UISprite			m_pSprite_Back_Effect_2nd;	// 배경 이펙트 - 기본 뒤에
	private UISprite			m_pSprite_Back_Effect_2;	// 배경 이펙트 - 스킬 텍스트용
	private UISprite			m_pSprite_Portrait;			// 캡틴 초상화
	private UISprite			m_pSprite_Text;				// 캡틴 스킬 텍스트
	private UISprite			m_pSprite_Text_2nd;			// 캡틴 스킬 텍스트 이펙트용
	
	/// <summary>
	/// Cut-in rows keyed by skill index, filled in Initialize and overridden per key by
	/// CheckPatchData; _LoadResource looks up m_iSkill with the indexer, which throws
	/// KeyNotFoundException for a skill with no row.
	/// </summary>
	private Dictionary<int, _TCaptin_Cutin_Data>		m_mapCaptin_Cutin_Data = new Dictionary<int, _TCaptin_Cutin_Data>();
	private int			m_iBattleship;
	private int			m_iCaptin;
	/// <summary>
	/// Skill index resolved in StartEffect from the slot number passed in; it is the table key, not
	/// the slot.
	/// </summary>
	private int			m_iSkill;
	
	private bool		m_bIsInit;
	private bool		m_bIsEffectDone;
	private bool		m_bIsEffectDone2;
	private bool		m_bHasVoice;
	/// <summary>
	/// True while the skill text slides in; the portrait entry in _CaptinMoveInOut holds until
	/// _CaptinTextMoveIn clears it.
	/// </summary>
	private bool		m_bIsTextMove;
	/// <summary>
	/// True while the portrait leaves and the banner closes; _StartEffect waits for it to turn true
	/// and then false again to know the exit has finished.
	/// </summary>
	private bool		m_bIsCaptinOut;
	/// <summary>
	/// Reported by GetIsShow; set in StartEffect and cleared at the end of _StartEffect.
	/// </summary>
	private bool		m_bIsShow=false;
	
	////////////////
	// EDIT VALUE //
	////////////////
	public bool			bShow;
	
	/// <summary>
	/// Update passes these three values to StartEffect when bShow is ticked in the inspector.
	/// </summary>
	public int			iShipNum = 10006;	// 쇼카쿠 - 켄쇼카쿠 - Kenshokaku : Fake
	public int			iCapNum = 5;		// 크라카와 미사요
	public int			iSkillNum = 10000;	// 이즈모의 스킬임 : 진바쿠
	
	/// <summary>
	/// Peak alpha of the red flash pulse in _BackgroundEffect2.
	/// </summary>
	public float		m_fAlphaMax = 0.7f;
	
	/// <summary>
	/// Guarded to run once per component. Transform.Find returns null for a missing child, so a
	/// renamed prefab child leads to a NullReferenceException on the next lookup.
	/// </summary>
	private void Initialize(){
	
		if(m_bIsInit) return;
		m_bIsInit = true;
		
		m_pTransform_Base = transform.Find("Base");
		
		m_pTransform_Background = m_pTransform_Base.Find("Background");
		m_pTransform_Background_Effect = m_pTransform_Base.Find("Background_Effect");
		m_pTransform_Background_Effect_2 = m_pTransform_Base.Find("Background_Effect_2");
		m_pTransform_Captin_Portait = m_pTransform_Base.Find("Captin_Portait");
		m_pTransform_Captin_Text = m_pTransform_Base.Find("Captin_Text");
		m_pTransform_TextCenter = m_pTransform_Captin_Text.Find("TextCenter");
		
		m_pSprite_Back = m_pTransform_Background.Find("Sprite_Back").GetComponent<UISprite>();
		m_pSprite_Back_Effect = m_pTransform_Background_Effect.Find("Sprite_Back_Effect").GetComponent<UISprite>();
		m_pSprite_Back_Effect_2nd = m_pTransform_Background_Effect.Find("Sprite_Back_Effect_2nd").GetComponent<UISprite>();
		m_pSprite_Back_Effect_2 = m_pTransform_Background_Effect_2.Find("Sprite_Back_Effect_2").GetComponent<UISprite>();
		m_pSprite_Portrait = m_pTransform_Captin_Portait.Find("Sprite_Portrait").GetComponent<UISprite>();
		m_pSprite_Text = m_pTransform_Captin_Text.Find("Sprite_Text").GetComponent<UISprite>();
		m_pSprite_Text_2nd = m_pTransform_TextCenter.Find("Sprite_Text_2nd").GetComponent<UISprite>();
		
		m_mapCaptin_Cutin_Data.Clear();
		
		if(DevelopInfo.m_bTextAssetReadLog)
			Debug.LogError("Ingame_Captin_Skill_Cutin Read Text");

		TextAsset textAsset = Resources.Load("Text/BattleshipCaptainImgText") as TextAsset;
		TextParser textParser = gameObject.AddComponent<TextParser>() as TextParser;
		
		textParser.SetString(textAsset.text);
		textParser.JumpLine();
		
		// The first record is read before the loop, so each pass stores the record already read
		// and then reads the next one, stopping when the parser reports EOF.
		_TCaptin_Cutin_Data tCaptin_Cutin_Data = new _TCaptin_Cutin_Data();
		tCaptin_Cutin_Data.GetFromTextParser(textParser);
			
		while( textParser.EOF == false ){
			// Dictionary.Add throws on a duplicate key, so each skill index may appear only once
			// in the bundled table.
			m_mapCaptin_Cutin_Data.Add(tCaptin_Cutin_Data.m_iSkillIndex,tCaptin_Cutin_Data);
			tCaptin_Cutin_Data.GetFromTextParser(textParser);
		}
		
		// Runs after the bundled table is loaded, so downloaded rows replace bundled rows with the
		// same index.
		CheckPatchData();
	}
	
	/// <summary>
	/// Overlays rows from the downloadable text bundle: an index already in the table has its entry
	/// removed and re-added, and a new index is simply added. If the asset manager cannot supply
	/// the asset, the table is left as it is. The parser lives on a temporary GameObject that is
	/// destroyed at the end.
	/// </summary>
	public void CheckPatchData(){
		// 다운로드 로직
		TextAsset textAsset_DownLoad = new TextAsset();
		Object objectAdd = new Object();
		
		GameObject objTemp = new GameObject("TempObj");
		TextParser textParserTest = objTemp.AddComponent("TextParser") as TextParser;
		
		if(GameManager.Instance.m_pABManager.GetAssetByType(Info.GetTextBundleName(), "BattleshipCaptainImgText", textAsset_DownLoad.GetType(), out objectAdd)){
			textAsset_DownLoad = objectAdd as TextAsset;
			textParserTest.SetString(textAsset_DownLoad.text);
			textParserTest.JumpLine();
			
			_TCaptin_Cutin_Data tCaptin_Cutin_Data = new _TCaptin_Cutin_Data();
			tCaptin_Cutin_Data.GetFromTextParser(textParserTest);
				
			while( textParserTest.EOF == false ){
				if(m_mapCaptin_Cutin_Data.ContainsKey(tCaptin_Cutin_Data.m_iSkillIndex)){
					m_mapCaptin_Cutin_Data.Remove(tCaptin_Cutin_Data.m_iSkillIndex);
				}
				m_mapCaptin_Cutin_Data.Add(tCaptin_Cutin_Data.m_iSkillIndex,tCaptin_Cutin_Data);
				tCaptin_Cutin_Data.GetFromTextParser(textParserTest);
			}
		}
		
		Destroy(objTemp);
		
		// EOF 다운로드 로직
	}
	
	/// <summary>
	/// Inspector test hook: ticking bShow clears it and plays one cut-in with the test values.
	/// </summary>
	private void Update(){
		
		if (bShow){
			bShow = false;
			StartEffect(iShipNum,iCapNum,iSkillNum);
		}
	}
	
	public bool GetIsShow(){
		return m_bIsShow;
	}
	
	/// <summary>
	/// Entry point. iSkill is a slot in the skill group of InfoMyChar.Info_Ship; it is converted to
	/// the skill index used as the table key, while iBattleship only picks the text atlas name. It
	/// resets the per-run flags and starts loading, and the cut-in then runs asynchronously.
	/// </summary>
	public void StartEffect(int iBattleship, int iCaptin, int iSkill){
		
		Initialize();
		
		m_iBattleship = iBattleship;
		m_iCaptin = iCaptin;
		
		m_iSkill = Info.GetSkillManager().GetSkill( Info.GetBattleShipSkillGroup(InfoMyChar.Info_Ship).m_iShipSkill[iSkill] ).m_iIndex;
		
		m_bIsEffectDone = false;
		m_bIsEffectDone2 = false;
		m_bIsTextMove = false;
		m_bIsCaptinOut = false;
		
		m_bIsShow = true;
		
		StartCoroutine(_LoadResource());
	}
	
	/// <summary>
	/// Loads in order the text atlas, the portrait atlas shared by every background sprite, and the
	/// voice if its bundle exists, polling every 0.01 seconds until each is ready. The starting
	/// pose is set and _StartEffect is started only after that, so nothing appears before its art
	/// is in place.
	/// </summary>
	private IEnumerator _LoadResource(){
		
		Debug.Log("!!!!!!!!!!!!!!!!!! m_iSkill : "+m_iSkill);
		// Below, integer Random.Range excludes its upper bound, so the text slot is 0 to
		// m_iCount-1; for example, with m_iCount 3 it picks 0, 1 or 2.
		_TCaptin_Cutin_Data tCaptin_Cutin_Data = m_mapCaptin_Cutin_Data[m_iSkill];
		// 텍스트 랜덤
		int iTextIndex = Random.Range(0,tCaptin_Cutin_Data.m_iCount);
		

		string strLangauge=string.Empty;
		
		// Language setting 2 appends _J to the atlas name; any other value uses the name without a
		// suffix.
		if(PlayerPrefs.GetInt("Langauge")==2){
			strLangauge="_J";
		}

		string strFormat = "Bship_Txt_{0}{1}";
		string strTextAtlasName = string.Format(strFormat,m_iBattleship,strLangauge);
		// Slot 0 uses the ship's own atlas, for example Bship_Txt_10006 for ship 10006 with no
		// suffix; any other slot uses the shared Bship_Txt_Etc atlas, for example Bship_Txt_Etc_J
		// under setting 2.
		if(iTextIndex!=0){
			strFormat = "Bship_Txt_Etc{0}";
			strTextAtlasName = string.Format(strFormat,strLangauge);

		}

		// GetAtlas is polled with no time limit, so the coroutine stays here until the atlas
		// becomes available.
		UIAtlas pAtlas_Text = null;
		
		// Load Texture
		while(GameManager.Instance.m_pABManager.GetAtlas("ingame_images", strTextAtlasName, out pAtlas_Text) == false){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		m_pSprite_Text.atlas = pAtlas_Text;
		// Sprite names in the text atlas are the chosen text index as a string; the second sprite
		// shows the same image for the flash.
		m_pSprite_Text.spriteName = tCaptin_Cutin_Data.m_iTextIndex[iTextIndex].ToString();
		m_pSprite_Text.MakePixelPerfect();

		m_pSprite_Text_2nd.atlas = pAtlas_Text;
		m_pSprite_Text_2nd.spriteName = tCaptin_Cutin_Data.m_iTextIndex[iTextIndex].ToString();
		m_pSprite_Text_2nd.MakePixelPerfect();
		
		// Load Portrait
		UIAtlas pAtlas_CaptinPortrait  = null;
		
		while(GameManager.Instance.m_pABManager.GetAtlas("ingame_images", "Captin_Cutin", out pAtlas_CaptinPortrait) == false){
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		
		m_pSprite_Back.atlas = pAtlas_CaptinPortrait;
		m_pSprite_Back_Effect.atlas = pAtlas_CaptinPortrait;
		m_pSprite_Back_Effect_2nd.atlas = pAtlas_CaptinPortrait;
		m_pSprite_Back_Effect_2.atlas = pAtlas_CaptinPortrait;
		
		m_pSprite_Portrait.atlas = pAtlas_CaptinPortrait;
		// The captain number is padded to two digits, so captain 5 gives cutin_05.
		m_pSprite_Portrait.spriteName = string.Format("cutin_{0:00}", m_iCaptin);
		m_pSprite_Portrait.MakePixelPerfect();
		
		// 보이스 유무
		strFormat ="voice{0:00}";
		// The bundle name pads the language setting, so setting 2 gives voice02; the clip name
		// joins captain and text index, so captain 5 with text index 12 gives 05_12.
		string strVoiceBundle = string.Format(strFormat, PlayerPrefs.GetInt("Langauge"));
		strFormat = "{0:00}_{1}";
		string strVoice = string.Format(strFormat, m_iCaptin,tCaptin_Cutin_Data.m_iTextIndex[iTextIndex]);
		
		// DLList에 있는지 체크
		if(RUtil.GetIsAssetBundleExists(strVoiceBundle)){
			m_bHasVoice = true;
			// After the clip is requested, GetIsVoiceLoadDone is polled so the animation starts
			// only once the voice manager reports loading done.
			GameManager.Instance.m_pVoiceManager.PlayVoice(strVoiceBundle,strVoice,true);
			
			while(GameManager.Instance.m_pVoiceManager.GetIsVoiceLoadDone() == false){
				yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
			}
		}
		
		// Starting pose: banner at zero height, red flash and both text sprites transparent,
		// portrait parked off to the right at x 900, and text at x 0 before it slides to 140.
		m_pTransform_Base.localScale = new Vector3(1,0,1);
		
		m_pSprite_Back_Effect_2.alpha = 0;
		
		m_pSprite_Text.alpha = 0;
		m_pSprite_Text_2nd.alpha = 0;
		
		m_pTransform_Captin_Portait.localPosition = new Vector3(900,0,0);
		m_pTransform_Captin_Text.localPosition = new Vector3(0,20,0);
		
		m_pTransform_Base.gameObject.SetActive(true);
		
		StartCoroutine(_StartEffect());
	}
		
	/// <summary>
	/// Saves Time.timeScale and forces it to 1 so the Time.deltaTime-driven steps run at normal
	/// speed, restoring the saved value at the end. After 0.15 seconds it starts the background
	/// scroll and the 0.25-second open in parallel, waits another 0.15 seconds, then runs the
	/// portrait entry, which itself waits for the text slide. The two loops on m_bIsCaptinOut then
	/// follow the exit that _CaptinTextShot starts, waiting first for it to begin and then for it
	/// to end.
	/// </summary>
	private IEnumerator _StartEffect(){
		
		float fTimeScale = Time.timeScale;
		
		Time.timeScale = 1;
		
		yield return StartCoroutine(RUtil._WaitForSecound(0.15f));
		
		StartCoroutine(_BackgroundEffect());
		StartCoroutine(_OpenBackground(true));
		
		yield return StartCoroutine(RUtil._WaitForSecound(0.15f));
		
		yield return StartCoroutine(_CaptinMoveInOut(false));

		while(m_bIsCaptinOut == false){
			yield return new WaitForEndOfFrame();
		}
		
		while(m_bIsCaptinOut == true){
			yield return new WaitForEndOfFrame();
		}
		
		Time.timeScale = fTimeScale;
		
		// Ends the background scroll loop.
		m_bIsEffectDone = true;
		
		m_bIsShow = false;
		
		m_pTransform_Base.gameObject.SetActive(false);
		
		// Removes this GameObject half a second later.
		DestroyEffect();
	}
	
	/// <summary>
	/// Moves the effect strip from x 0 to -626 every 0.2 seconds and snaps it back to 0, repeating
	/// until m_bIsEffectDone; for example, 0.1 seconds into a cycle it sits at -313.
	/// </summary>
	private IEnumerator _BackgroundEffect(){
	
		float fDt=0;
		float fEt=0.2f;
		
		while(m_bIsEffectDone==false){
			
			float fPer = (fDt/fEt);
			
			m_pTransform_Background_Effect.localPosition = new Vector3((-626)*fPer,0,0);
			
			yield return new WaitForEndOfFrame();
			fDt+=Time.deltaTime;
			
			if(fDt>fEt)	{
				fDt=0f;
				m_pTransform_Background_Effect.localPosition = Vector3.zero;
			}
		}
	}
	
	/// <summary>
	/// Pulses the red flash alpha as sin(pi*t/0.1)*m_fAlphaMax, which peaks at 0.05 seconds and
	/// returns to 0 at 0.1 seconds; m_bIsEffectDone2 is checked only between pulses. The fade after
	/// the loop lasts alpha*0.1 seconds from the alpha last set, so an alpha of 0.7 would fade in
	/// 0.07 seconds; the alpha is then forced to 0.
	/// </summary>
	private IEnumerator _BackgroundEffect2(){
		
		float fDt;
		float fEt;
		
		while(m_bIsEffectDone2==false){
			
			fDt=0;
			fEt=0.1f;
		
			while(fDt<fEt){
				
				m_pSprite_Back_Effect_2.alpha = Mathf.Sin(Mathf.PI*fDt/fEt)*m_fAlphaMax;
				
				yield return new WaitForEndOfFrame();
				fDt+=Time.deltaTime;
			}
		}
		
		float fLastAlpha = m_pSprite_Back_Effect_2.alpha;
		
		fDt=0;
		fEt=fLastAlpha*0.1f;
		
		while(fDt<fEt){
			
			float fPer = (fDt/fEt);
			
			m_pSprite_Back_Effect_2.alpha = fLastAlpha - fLastAlpha*fPer;
			
			yield return new WaitForEndOfFrame();
			fDt+=Time.deltaTime;
		}
		
		m_pSprite_Back_Effect_2.alpha = 0;
	}
	
	/// <summary>
	/// Eases the base's Y scale over 0.25 seconds, from 0 to 1 with QuinticEaseIn when opening and
	/// from 1 to 0 with QuinticEaseOut when closing. The exact end value is set after the loop
	/// because the last frame stops short of the end time.
	/// </summary>
	private IEnumerator _OpenBackground(bool bOpen){
		
		float fDt = 0;
		float fEt = 0.25f;
		
		while (fDt < fEt){
			float fPer = 0;
			
			if(bOpen){
				fPer = RUtil.QuinticEaseIn(fDt, fEt, 0, 1);
				m_pTransform_Base.localScale = new Vector3(1,fPer,1);
			}
			else{
				fPer = RUtil.QuinticEaseOut(fDt, fEt, 0, 1);
				m_pTransform_Base.localScale = new Vector3(1,1-fPer,1);
			}
			
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		
		if(bOpen){
			m_pTransform_Base.localScale = new Vector3(1,1,1);
		}
		else{
			m_pTransform_Base.localScale = new Vector3(1,0,1);
		}
	}
	
	/// <summary>
	/// Entry (bOut false) eases the portrait from x 900 to -140 over 0.5 seconds as 900 -
	/// 1040*fPer, so fPer 0.5 puts it at 380; once past half the duration it starts the red flash
	/// and text slide, guarded by bText. Exit eases leftward from -140 over 0.3 seconds, sets x to
	/// -900, closes the banner and clears m_bIsCaptinOut.
	/// </summary>
	private IEnumerator _CaptinMoveInOut(bool bOut){
	
		bool bText = false;
	
		m_bIsCaptinOut = bOut;
		
		float fDt = 0;
		float fEt = 0.5f;
		
		if(bOut){
			fEt = 0.3f;
		}
		
		while (fDt < fEt){
			
			float fPer = 0;
			
			if(bOut==false){
				fPer = RUtil.QuinticEaseOut(fDt, fEt, 0, 1);
				m_pTransform_Captin_Portait.localPosition = new Vector3(900 - (900+140)*fPer, 0, 0);
				
				if((fDt/fEt) > 0.5f && bText == false){
					bText = true;
					
					m_bIsTextMove = true;
					StartCoroutine(_BackgroundEffect2());
					StartCoroutine(_CaptinTextMoveIn());
				}
			}
			else{
				fPer = RUtil.QuinticEaseIn(fDt, fEt, 0, 1);
				m_pTransform_Captin_Portait.localPosition = new Vector3(-140 + -900*fPer, 0, 0);
			}
			
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		
		if(bText == false){
			bText = true;
			
			m_bIsTextMove = true;
			StartCoroutine(_BackgroundEffect2());
			StartCoroutine(_CaptinTextMoveIn());
		}
		
		if(bOut == false){
			m_pTransform_Captin_Portait.localPosition = new Vector3(-140, 0, 0);
		}
		else{
			m_pTransform_Captin_Portait.localPosition = new Vector3(-900, 0, 0);
			
			yield return StartCoroutine(_OpenBackground(false));
			
			m_bIsCaptinOut = false;
		}
		
		if(bOut == false){
			// On entry the coroutine does not return until the text has arrived, so _StartEffect
			// resumes after both.
			while(m_bIsTextMove == true){
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	private IEnumerator _CaptinText(){
		
		// 화면 안에 캐릭터가 표시되면 텍스트가 움직인다.
		if(m_bHasVoice){
			GameManager.Instance.m_pVoiceManager.PlayVoice();
		}
		
		yield return StartCoroutine(_CaptinTextMoveIn());
		
		yield return StartCoroutine(_CaptinTextShot());
	}
	
	/// <summary>
	/// Slides the text from x 0 to 140 over 0.3 seconds, with alpha following the same eased value,
	/// then clears m_bIsTextMove to release the portrait entry and starts _CaptinTextShot without
	/// waiting for it.
	/// </summary>
	private IEnumerator _CaptinTextMoveIn(){
	
		float fDt = 0;
		float fEt = 0.3f;
		
		while (fDt < fEt){
			float fPer = RUtil.QuinticEaseOut(fDt, fEt, 0, 1);
			m_pTransform_Captin_Text.localPosition = new Vector3(140 * fPer, 20, 0);
			m_pSprite_Text.alpha = fPer;
			
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		
		m_pTransform_Captin_Text.localPosition = new Vector3(140, 20, 0);
		m_pSprite_Text.alpha = 1;
		
		m_bIsTextMove = false;
		
		// 텍스트 사운드 출력
		StartCoroutine(_CaptinTextShot());
	}
	
	/// <summary>
	/// Holds the text for as long as the voice runs, or 0.8 seconds without a voice, then flashes
	/// it: the text center scales up from 1 by a QuinticEaseIn amount while the second sprite's
	/// alpha peaks at 0.15 seconds. After 0.05 seconds it starts the exit, ends the red flash, and
	/// fades the main text out over 0.13 seconds.
	/// </summary>
	private IEnumerator _CaptinTextShot(){
		
		// 텍스트가 화면까지 나왔을 경우 사운드 출력
		if(m_bHasVoice){
			GameManager.Instance.m_pVoiceManager.PlayVoice();
			
			// 사운드의 길이만큼 대기
			while(GameManager.Instance.m_pVoiceManager.GetIsRunning()){
				yield return new WaitForEndOfFrame();
			}
		}
		// 아니면 그냥 대기하고.
		else{
			yield return StartCoroutine(RUtil._WaitForSecound(0.8f));
		}
		
		// 다 왔을 경우 화면이 밝아짐
		float fDt = 0;
		float fEt = 0.3f;
		
		while(fDt < fEt){
			float fPer = RUtil.QuinticEaseIn(fDt, fEt, 0, 3);
			
			m_pTransform_TextCenter.localScale = new Vector3(1 + fPer, 1 + fPer, 1);
			m_pSprite_Text_2nd.alpha = Mathf.Sin(Mathf.PI * fDt / fEt);

			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		
		m_pSprite_Text_2nd.alpha = 0;
		
		yield return StartCoroutine(RUtil._WaitForSecound(0.05f));
		
		// Not yielded, so the text fades out while the portrait leaves.
		StartCoroutine(_CaptinMoveInOut(true));
		
		m_bIsEffectDone2 = true;
		
		// Captin Text Out
		fDt = 0;
		fEt = 0.13f;
		
		while(fDt < fEt){
			float fPer = (fDt / fEt);
			
			m_pSprite_Text.alpha = 1 - fPer;

			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		
		m_pSprite_Text.alpha = 0;
	}
	
	public void DestroyEffect(){
		StartCoroutine(_DestroyEffect());
	}
	
	/// <summary>
	/// The half second is measured in scaled time, after _StartEffect has restored the saved time
	/// scale.
	/// </summary>
	private IEnumerator _DestroyEffect(){
		
		float fDt = 0;
		float fEt = 0.5f;
		
		while(fDt < fEt){
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		
		DestroyThis();
	}
	
	private void DestroyThis(){
		Destroy(gameObject);
	}
}
