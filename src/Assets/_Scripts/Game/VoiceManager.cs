/*
 * Plays one voice clip at a time through a single child AudioSource that is made on first use.
 * PlayVoice with a bundle and clip name first stops the current clip. It then loads the bundle
 * through the shared asset-bundle manager unless that bundle is already loaded, takes the
 * AudioClip out, and plays it unless asked to wait. A waiting caller polls GetIsVoiceLoadDone and
 * then calls PlayVoice() itself. All playback is gated by m_bVoicePlay, which RefreshVoicePlay
 * reads from the effect-sound option.
 */
using UnityEngine;
using System.Collections;

// 보이스 : 언어별 번들 voice<언어:00> 의 AudioClip 을 AssetBundleManager 로 읽어 재생. 효과음 옵션 (Sound_Effect) 을 따른다.
public class VoiceManager : MonoBehaviour
{
    private AudioSource     m_pPlayer = null;
    private AudioClip       m_pVoice = null;

    public bool             m_bAssetPreloaded = false;
    public bool             m_bVoicePlay = true;

    /// <summary>
    /// False only between PlayVoice starting a load and _LoadVoice finishing its clip lookup,
    /// whether or not a clip was found.
    /// </summary>
    private bool            m_bVoiceLoadDone = true;

    public void Initialize()
    {
        if (m_pPlayer == null)
        {
            GameObject gmObject = new GameObject("Voice");
            gmObject.transform.parent = this.transform;
            m_pPlayer = gmObject.AddComponent<AudioSource>();
            m_pPlayer.loop = false;
        }

        RefreshVoicePlay();
    }

    // 현재 언어의 보이스 번들을 미리 읽는다 (없으면 건너뜀)
    public void AssetPreload()
    {
        m_bAssetPreloaded = false;
        StartCoroutine(_AssetPreload());
    }

    private IEnumerator _AssetPreload()
    {
        // The language number is padded to two digits, so language 2 gives the bundle name
        // "voice02".
        string strVoiceBundle = string.Format("voice{0:00}", PlayerPrefs.GetInt("Langauge"));

        if (RUtil.GetIsAssetBundleExists(strVoiceBundle))
        {
            yield return StartCoroutine(_LoadBundle(strVoiceBundle));
        }

        m_bAssetPreloaded = true;
    }

    private IEnumerator _LoadBundle(string strBundleName)
    {
        if (GameManager.Instance.m_pABManager.GetAssetBundle(strBundleName) != null)
        {
            yield break;
        }

        GameManager.Instance.m_pABManager.ReadAsset(strBundleName);
        // Polls every 0.01 s until the manager reports that no load is in progress.
        while (GameManager.Instance.m_pABManager.m_bLoading)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }
    }

    // bWaitPlay : true 면 읽어만 두고 PlayVoice() 로 재생
    public void PlayVoice(string strBundleName, string strVoiceName, bool bWaitPlay)
    {
        if (m_pPlayer == null)
        {
            Initialize();
        }

        // Stopping first keeps the old clip from playing on while the new one loads.
        StopVoice();
        m_bVoiceLoadDone = false;
        StartCoroutine(_LoadVoice(strBundleName, strVoiceName, bWaitPlay));
    }

    private IEnumerator _LoadVoice(string strBundleName, string strVoiceName, bool bWaitPlay)
    {
        yield return StartCoroutine(_LoadBundle(strBundleName));

        Object pObj;
        // Clearing the clip first means a failed lookup leaves it null, so PlayVoice() then plays
        // nothing rather than the previous clip.
        m_pVoice = null;
        if (GameManager.Instance.m_pABManager.GetAssetByType(strBundleName, strVoiceName, typeof(AudioClip), out pObj))
        {
            m_pVoice = pObj as AudioClip;
        }

        m_bVoiceLoadDone = true;

        if (!bWaitPlay)
        {
            PlayVoice();
        }
    }

    // 읽어둔 보이스 재생
    public void PlayVoice()
    {
        // Returns silently when voice is off, when no clip is loaded, or when Initialize has not
        // run.
        if (!m_bVoicePlay || m_pVoice == null || m_pPlayer == null)
        {
            return;
        }

        m_pPlayer.Stop();
        m_pPlayer.clip = m_pVoice;
        m_pPlayer.Play();
    }

    public void StopVoice()
    {
        if (m_pPlayer != null && m_pPlayer.isPlaying)
        {
            m_pPlayer.Stop();
        }
    }

    public bool GetIsRunning()
    {
        return m_pPlayer != null && m_pPlayer.isPlaying;
    }

    public bool GetIsVoiceLoadDone()
    {
        return m_bVoiceLoadDone;
    }

    // 옵션 변경 후 : 효과음이 꺼져 있으면 보이스도 끈다
    public void RefreshVoicePlay()
    {
        // Only the stored value 1 turns voice on; a missing key reads as 0, so voice stays off
        // until the option is saved.
        m_bVoicePlay = PlayerPrefs.GetInt("Sound_Effect") == 1;

        if (!m_bVoicePlay)
        {
            StopVoice();
        }
    }
}
