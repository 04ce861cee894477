/*
 * Plays a start-up logo splash: the panel fades in over 1 s, holds while the logo sound plays or
 * for 1 s, then fades out over 0.5 s and sets the public m_bIsDone for callers to poll. The stored
 * "Langauge" preference decides what is shown. Values 2 and 6 show the publisher sprite with a
 * swapped image and no sound; any other value leaves it hidden, centers the other logo and allows
 * the sound. Info.GetRobotManager is called between the hold and the fade-out.
 */
using UnityEngine;
using System.Collections;

public class Show_CI : MonoBehaviour
{
    private UIPanel m_Panel;

    private Transform m_Transform_Base;

    private UISprite m_Sprite_solvania;
    private UISprite m_Sprite_publisher;
    private UISprite m_Sprite_back;

    private AudioClip m_pAudio;
    private AudioSource m_pPlayer;

    private bool m_bIsInit   = false;
    public  bool m_bIsDone   = false;

    private void Initialize()
    {
        if ( true == m_bIsInit )
            return;

        m_bIsInit = true;

        m_Panel = transform.GetComponent<UIPanel>();

        m_Transform_Base = transform.Find( "Base" );

        m_Sprite_solvania = m_Transform_Base.Find( "Sprite_solvania" ).GetComponent<UISprite>();
        m_Sprite_publisher = m_Transform_Base.Find( "Sprite_gallavel" ).GetComponent<UISprite>();

        switch(PlayerPrefs.GetInt( "Langauge" ))
        {
            // Only values 2 and 6 swap the publisher image; for other values the sprite keeps its
            // image and stays at alpha 0.
            case 2: m_Sprite_publisher.spriteName = "gallavel"; break;
            case 6: m_Sprite_publisher.spriteName = "tallatro"; break;
        }
        
        // The sprite is reset to the new image's pixel size before being scaled up by 1.4.
        m_Sprite_publisher.MakePixelPerfect();
        m_Sprite_publisher.transform.localScale = Vector3.one * 1.4f;

        m_Sprite_back      = m_Transform_Base.Find( "Sprite_back" ).GetComponent<UISprite>();

        m_pAudio = Resources.Load( "Sound/Use/LOGO" ) as AudioClip;
        // The audio source is created once here and reused; its clip is released after the splash
        // ends.
        m_pPlayer  = this.gameObject.AddComponent<AudioSource>();
        m_pPlayer.clip = m_pAudio;
        m_pPlayer.volume = 1.0f;
        m_pPlayer.loop = false;

        m_Sprite_publisher.alpha = 0.0f;

        GameManager.Instance.m_pLocalizeManager.SetFont(this.gameObject);
    }

    public void Play_Logo()
    {
        Initialize();
        StartCoroutine( _Play_Logo());
    }

    private IEnumerator _Play_Logo()
    {
        bool bPlaySound = false;

        switch(PlayerPrefs.GetInt( "Langauge" ))
        {
            case 2:
                m_Sprite_publisher.alpha = 1.0f;
                m_Sprite_back.alpha      = 1.0f;
                break;
            case 6:
                m_Sprite_publisher.alpha = 1.0f;
                m_Sprite_back.alpha      = 1.0f;
                break;
            default:
                bPlaySound = true;
                m_Sprite_back.alpha = 1.0f;
                m_Sprite_solvania.transform.localPosition = Vector3.zero;
                break;
        }

        float fDt = 0.0f;
        float fEt = 1.0f;

        while ( fDt < fEt )
        {
            m_Panel.alpha = fDt / fEt;
            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;
        }

        m_Panel.alpha = 1.0f;

        // Sound plays only when the default branch allowed it and the Sound_Effect preference is
        // 1; otherwise a fixed 1 s hold takes its place.
        if ( true == bPlaySound && 1 == PlayerPrefs.GetInt( "Sound_Effect" ))
        {
            m_pPlayer.Play();

            while ( true == m_pPlayer.isPlaying )
            {
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            yield return StartCoroutine( RUtil._WaitForSecound( 1.0f ));
        }

        Info.GetRobotManager();

        fDt = 0.0f;
        fEt = 0.5f;

        while ( fDt < fEt )
        {
            m_Panel.alpha = 1.0f - ( fDt / fEt );
            yield return new WaitForEndOfFrame();

            fDt += Time.deltaTime;
        }

        m_Panel.alpha = 0.0f;

        // Releasing the clip reference after the fade lets the loaded sound be freed once nothing
        // else holds it.
        m_pPlayer.clip = null;
        m_pAudio = null;
        m_bIsDone = true;
    }
}
