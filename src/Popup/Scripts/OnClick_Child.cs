/*
 * Relays NGUI click and press messages from a button to the nearest OnClick_Parent above it,
 * passing the object's name so one parent can tell its buttons apart. It can also squeeze the
 * button's parent transform to 80% and back, and plays a small click sound for two named sprites.
 */
using UnityEngine;
using System.Collections;

public class OnClick_Child : MonoBehaviour {
	public	bool	m_bAnimate		= false;
	private bool	m_bIsInit		= false;
	private bool	m_bPressed		= false;
	/// <summary>
	/// Set while a press animation is running, so the release and click messages that follow do not
	/// start a second animation on top of it.
	/// </summary>
	private bool	m_bClickSkip	= false;
	private Transform m_Transform_Parent		= null;
	/// <summary>
	/// Parent scale captured on the first message; every animation scales relative to it rather
	/// than to the current scale.
	/// </summary>
	private Vector3	m_vFirstScale;
	private OnClick_Parent m_pParent			= null;
	
	public	bool	m_bSmallButtonSound = true;		// false로 설정시 버튼 소리 출력안됨. (신규 컨트롤러 UI는 클릭시 소리 나오지 않도록)
	
	// 초기화
	private void Initialize(){
		if(m_bIsInit)return;
		
		m_Transform_Parent = transform.parent;
		if(m_Transform_Parent != null)
			m_vFirstScale = m_Transform_Parent.localScale;
		m_bIsInit = true;
	}
	
	// 클릭 메시지
	private void OnClick(){
		Initialize();

		// 애니매이션 동작
		if(m_Transform_Parent != null && !m_bClickSkip && m_bAnimate){
			StartCoroutine(_Animate());
		}
		
		if( m_bSmallButtonSound ) 
		{
			UISprite pSprite = this.transform.GetComponent<UISprite>();
			if( pSprite != null )
			{
				string strSpriteName = pSprite.spriteName;
				if( strSpriteName == "btn_blank01" || strSpriteName == "btn_blank03" )
					GameManager.Instance.m_pSoundManager.PlayButtonSmall();
			}
		}
		
		// 부모 함수 호출
		if(m_pParent == null){
			// The search starts at the parent, not this object, and the first ancestor found is
			// cached so later messages skip the walk; with none, an error is logged and the
			// message is dropped.
			Transform pTransParent = this.transform;
			while(m_pParent == null){
				pTransParent = pTransParent.parent;
				if(pTransParent == null){
					Debug.LogError(name +" Cant Message To Parents!!! ");
					return;
				}
				m_pParent = pTransParent.GetComponent<OnClick_Parent>();
			}
		}
		
		m_pParent.OnChildClick(gameObject.name);
	}

	// 터치 메시지
	private void OnPress(bool bPressed){
		Initialize();
		
		m_bPressed = bPressed;
		
		// 애니매이션 동작
		if(m_Transform_Parent != null && !m_bClickSkip && m_bAnimate){
			StartCoroutine(_Animate());
		}
		
		// 부모 함수 호출
		if(m_pParent == null){
			Transform pTransParent = this.transform;
			while(m_pParent == null){
				pTransParent = pTransParent.parent;
				if(pTransParent == null){
					Debug.LogError(name +" Cant Message To Parents!!! ");
					return;
				}
				m_pParent = pTransParent.GetComponent<OnClick_Parent>();
			}
		}
		
		m_pParent.OnChildPress(gameObject.name, bPressed);
	}
	
	// 터치 애니매이션 출력
	private IEnumerator _Animate(){
		if(m_bPressed){
			m_bClickSkip = true;
			// Shrink once, then poll every 0.01 seconds until release, then grow back.
			while(m_bPressed){
				yield return StartCoroutine(_ScaleAnimation(true));
				while(m_bPressed){
					yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
				}
			}
			yield return StartCoroutine(_ScaleAnimation(false));
			m_bClickSkip = false;
		}else{
			yield return StartCoroutine(_ScaleAnimation(true));
			yield return StartCoroutine(_ScaleAnimation(false));
		}
	}
	
	// 스케일 변화 애니매이션
	private IEnumerator _ScaleAnimation(bool bMinial){
		Debug.Log(">>>>>>>>>> scaleAni : "+ bMinial);
		float fDt = 0.0f;
		float fEt = 0.05f;
		
		float fToScale		= 0.0f;
		float fFromScale	= 0.0f;
		
		// 방향
		if(bMinial){	// 버튼 작아짐
			fFromScale	= 1.0f;
			fToScale	= 0.8f;
		}else{			// 버튼 커지는
			fFromScale	= 0.8f;
			fToScale	= 1.0f;
		}
		
		float fDist = fToScale - fFromScale;
		
		//초기 스케일 고정
		m_Transform_Parent.localScale = m_vFirstScale * fFromScale;
		
		while(fDt < fEt){
			// Quintic ease-in: halfway through the 0.05 seconds t is 0.5 and t^5 is 0.03125, so
			// shrinking gives a factor of 1.0 - 0.2*0.03125 = 0.99375; most of the change comes at
			// the end.
			float fPer = fFromScale + fDist * QuinticEaseIn(fDt, fEt, 0.0f, 1.0f);
			m_Transform_Parent.localScale = m_vFirstScale * fPer;
			
			yield return new WaitForEndOfFrame();
			fDt += Time.deltaTime;
		}
		
		m_Transform_Parent.localScale = m_vFirstScale * fToScale;
	}
	
	// EaseIn QuinticIn
    public float QuinticEaseIn(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {

        fNowTime /= fEndTime;

        return EndValue * fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + StartValue;

    }

    // EaseOut QuinticOut
    public float QuinticEaseOut(float fNowTime, float fEndTime, float StartValue, float EndValue)
    {

        // Ease-out mirrors the curve: t = 0.5 becomes -0.5, giving -0.03125 + 1 = 0.96875.
        fNowTime /= fEndTime;
        fNowTime--;

        return EndValue * (fNowTime * fNowTime * fNowTime * fNowTime * fNowTime + 1) + StartValue;

    }
}
