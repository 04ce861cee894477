/*
 * Animates a target marker built from three children found by name on first use. While it
 * animates, Sprite1 and Sprite2 turn in opposite directions at 90 degrees a second, and Sprite3's
 * scale swings between 0.9 and 1.1 about once a second.
 */
using UnityEngine;
using System.Collections;

// 선택된 적 위의 타겟 표시 : 켜져 있는 동안 Sprite1~3 이 돈다.
public class Ingame_TargetAnimation : MonoBehaviour
{
	private Transform[]		m_pTarget		= new Transform[3];
	private bool			m_bAnimate		= false;
	private bool			m_bInitialize	= false;

	void Initialize()
	{
		for (int i = 0; i < 3; ++i)
		{
			m_pTarget[i] = transform.Find(string.Format("Sprite{0}", i + 1));
		}
		m_bInitialize = true;
	}

	public void StartAnimate()
	{
		if (!m_bInitialize)
			Initialize();

		gameObject.SetActive(true);
		// The flag stops a repeated call from starting a second coroutine; StopAnimate clears it,
		// and the loop exits at its next check.
		if (m_bAnimate)
			return;

		m_bAnimate = true;
		StartCoroutine(_Animate());
	}

	public void StopAnimate()
	{
		m_bAnimate = false;
		gameObject.SetActive(false);
	}

	IEnumerator _Animate()
	{
		while (m_bAnimate)
		{
			m_pTarget[0].Rotate(0.0f, 0.0f, 90.0f * Time.deltaTime);
			m_pTarget[1].Rotate(0.0f, 0.0f, -90.0f * Time.deltaTime);
			m_pTarget[2].localScale = Vector3.one * (1.0f + 0.1f * Mathf.Sin(Time.time * 6.0f));
			yield return null;
		}
	}
}
