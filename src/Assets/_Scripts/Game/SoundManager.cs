/*
 * Loads a table of per-sound settings at startup, then keeps a name-keyed map of clips that the
 * playback methods use for volume, looping and repeat throttling. Awake starts LoadSoundText. That
 * coroutine fills the map, creates the two AudioSources and starts _SoundLoad, which attaches
 * clips from Resources or from files. One-shot sounds go through PlayOneShot on this object's
 * AudioSource and are rate-limited per name by CheckPlaySound. Looping sounds go to a dedicated
 * child AudioSource. In-game weapon and hit clips are pulled from asset bundles by
 * PreLoadIngameSound and dropped again by PurgePreLoadIngameSound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private bool m_bRealTimePlay = true;

    /// <summary>
    /// Chooses the source of the volume table and of the clips that GetSound attaches: when true,
    /// files under the external sound folder; when false, the Resources folder. It starts false and
    /// nothing in this class sets it.
    /// </summary>
    bool m_bFileLoad = false;
    /// <summary>
    /// Set at the end of LoadSoundText; _SoundLoad polls it before it attaches any clips.
    /// </summary>
    bool m_bFileLoadComplete = false;

    /// <summary>
    /// AudioSource on a child object that plays looping entries; it is created only at the end of
    /// LoadSoundText, so loop playback and Stop need that step to have run.
    /// </summary>
    private AudioSource        m_pPlayer;


    private AudioClip           m_pSound_ButtonClick;
    private AudioClip           m_pSound_ButtonBack;
    private AudioClip           m_pSound_ButtonError;
    private AudioClip           m_pSound_ButtonSmall;

    /// <summary>
    /// Each weapon array holds three levels, indexed 0 to 2 by the iPower argument of
    /// PlayBulletSound.
    /// </summary>
    private AudioClip[]           m_pSound_Effect_Weapon_Caseshot = new AudioClip[3];
    private AudioClip[]           m_pSound_Effect_Weapon_Bazooka = new AudioClip[3];
    private AudioClip[]           m_pSound_Effect_Weapon_Electric = new AudioClip[3];
    private AudioClip[]           m_pSound_Effect_Weapon_Bullet = new AudioClip[3];
    private AudioClip[]           m_pSound_Effect_Weapon_LaserCharge = new AudioClip[3];
    private AudioClip[]           m_pSound_Effect_Weapon_Laser = new AudioClip[3];
    private AudioClip           m_pSound_Effect_Weapon_LaserCharege_U;
    private AudioClip           m_pSound_Effect_Weapon_Laser_U;
    private AudioClip           m_pSound_Effect_BShip_MFire;
    private AudioClip           m_pSound_Effect_BShip_MSpit;



    /// <summary>
    /// Only element 0 of each hit array is ever assigned, so PlayHitSound with a nonzero power
    /// passes null, and Play ignores null.
    /// </summary>
    private AudioClip[]           m_pSound_Effect_Hit_Caseshot = new AudioClip[3];
    private AudioClip[]           m_pSound_Effect_Hit_Bazooka = new AudioClip[3];
    private AudioClip[]           m_pSound_Effect_Hit_Electric = new AudioClip[3];
    private AudioClip[]           m_pSound_Effect_Hit_Bullet = new AudioClip[3];
    private AudioClip[]           m_pSound_Effect_Hit_Laser = new AudioClip[3];

    private AudioClip           m_pSound_Effect_Hit_Laser_U;
    private AudioClip           m_pSound_Effect_BShip_MHit;

    /// <summary>
    /// Keyed by audio name; each entry holds the clip, volume, repeat delay, loop flag,
    /// real-time-load flag and bundle name. The volume table fills it, and GetSound adds further
    /// entries.
    /// </summary>
    private Dictionary<string, _TAudioClip> m_mapAudioClip = new Dictionary<string, _TAudioClip>();
    /// <summary>
    /// Holds the realtimeSinceStartup value of the last accepted playback for each name;
    /// CheckPlaySound reads and updates it.
    /// </summary>
    private Dictionary<string, float>       m_mapTime = new Dictionary<string, float>();

    /// <summary>
    /// Becomes true only when _SoundLoad has finished attaching clips.
    /// </summary>
    public bool                 m_bLoad = false;
    /// <summary>
    /// Global mute switch checked at the top of both Play overloads; it mirrors PlayerPrefs
    /// "Sound_Effect" equal to 1.
    /// </summary>
    public bool                 m_bSoundPlay = true;

    /// <summary>
    /// Latch that lets _LoadAudioClip run its bundle scan only once, because nothing here resets it
    /// to false.
    /// </summary>
    public bool m_bIsLoadAudioClip = false;

    private bool bWaitForLoad = false;

    /// <summary>
    /// Reads the numbered sound bundles in sequence through the asset bundle manager, then marks
    /// the looping entries. It does nothing if the latch is already set or if m_bFileLoad is true.
    /// </summary>
    public IEnumerator _LoadAudioClip()
    {
        // The latch is set before the first yield, so a second call made while the first is still
        // waiting also exits here.
        if (m_bFileLoad == false && m_bIsLoadAudioClip == false)
        {
            m_bIsLoadAudioClip = true;

            // The format yields <persistentDataPath>/PatchData/Sound_01.ld for index 1; {2:00}
            // pads the index to two digits, and index 100 gives "100".
            string strFullPath = "{0}/PatchData/{1}{2:00}.ld";

            string strPath1 = Application.persistentDataPath;
            string strPath2 = "Sound_";
            int iPath3 = 1;

            string docPath = string.Empty;
            string strVoiceBundle = string.Empty;

            docPath = string.Format(strFullPath, strPath1, strPath2, iPath3);
            // The bundle name is the same prefix and padded index without the directory or the
            // extension, for example "Sound_01".
            strVoiceBundle = string.Format("{0}{1:00}", strPath2, iPath3);

            System.IO.FileInfo fInfo = new System.IO.FileInfo(docPath);

            // Stops at the first missing number. If Sound_01.ld and Sound_02.ld exist but
            // Sound_03.ld does not, bundles Sound_01 and Sound_02 are read and the loop ends, so
            // any file after a gap is never reached.
            while (fInfo.Exists)
            {
                GameManager.Instance.m_pABManager.ReadAsset(strVoiceBundle);
                // Polls the manager's loading flag every 0.01 seconds so that each bundle finishes
                // before the next one is requested.
                while (GameManager.Instance.m_pABManager.m_bLoading)
                {
                    yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
                }

                iPath3++;
                docPath = string.Format(strFullPath, strPath1, strPath2, iPath3);
                strVoiceBundle = string.Format("{0}{1:00}", strPath2, iPath3);

                fInfo = new System.IO.FileInfo(docPath);
            }

            // Runs after every bundle is read. It changes only the loop flag of entries already in
            // the map, so entries added later by GetSound keep their own loop setting.
            SetLoopSound();
        }
    }

    /// <summary>
    /// Turns on looping for a fixed set of names; Play then sends these entries to m_pPlayer
    /// instead of PlayOneShot. Names absent from the map are skipped.
    /// </summary>
    private void SetLoopSound()
    {
        if (m_mapAudioClip.ContainsKey("Effect_Money_Count"))
        {
            m_mapAudioClip["Effect_Money_Count"].SetLoop(true);
        }

        if (m_mapAudioClip.ContainsKey("Effect_Reward_ExpUp"))
        {
            m_mapAudioClip["Effect_Reward_ExpUp"].SetLoop(true);
        }

        if (m_mapAudioClip.ContainsKey("Effect_Count"))
        {
            m_mapAudioClip["Effect_Count"].SetLoop(true);
        }

        if (m_mapAudioClip.ContainsKey("Effect_EXPbar_UP"))
        {
            m_mapAudioClip["Effect_EXPbar_UP"].SetLoop(true);
        }

        if (m_mapAudioClip.ContainsKey("Effect_EXPbar_UP"))
        {
            m_mapAudioClip["Effect_EXPbar_UP"].SetLoop(true);
        }
    }
    /// <summary>
    /// Parses the SoundVolume table into m_mapAudioClip, creates the loop player and the one-shot
    /// AudioSource, then starts _SoundLoad.
    /// </summary>
    private IEnumerator LoadSoundText()
    {
        GameObject gmObject = new GameObject("TempObj");
        // A throwaway GameObject hosts the TextParser component, because the parser is added with
        // AddComponent; it is destroyed once parsing ends.
        TextParser pParser = gmObject.AddComponent("TextParser") as TextParser;

        // The external path is fetched through WWW and awaited with yield. If the Resources asset
        // is missing, the parser gets no string and no entries are read.
        if (m_bFileLoad)
        {
            WWW www = new WWW("file:///mnt/sdcard/Sound/SoundVolume.txt");
            yield return www;
            pParser.SetString(www.text);
        }
        else
        {
            TextAsset textAsset = Resources.Load("Sound/Use/SoundVolume") as TextAsset;
            if (textAsset != null)
            {
                pParser.SetString(textAsset.text);
            }
        }

        // The parser is read one record ahead: a record is read, and it is stored at the top of
        // the next pass, which runs only while EOF is still false.
        _TAudioClip tAudioClip = new _TAudioClip();

        // 첫줄 읽기
        pParser.JumpLine();

        tAudioClip.LoadFromTextParser(pParser);
        while (!pParser.EOF)
        {
            // A duplicate name logs the name as an error and keeps the first entry; the later
            // record is discarded.
            if (m_mapAudioClip.ContainsKey(tAudioClip.m_strAudioName))
            {
                Debug.LogError(tAudioClip.m_strAudioName);
            }
            else
            {
                m_mapAudioClip.Add(tAudioClip.m_strAudioName, tAudioClip);
            }

            // A new instance for each record is needed because the map stores references; reusing
            // one object would make every key share the last record's values.
            tAudioClip = new _TAudioClip();
            tAudioClip.LoadFromTextParser(pParser);
        }

        GameObject.Destroy(gmObject);


        // The child named "Sound" carries the looping AudioSource, kept apart from the one-shot
        // source so that starting or stopping a loop does not affect one-shots in flight.
        gmObject = new GameObject("Sound");
        gmObject.transform.parent = this.transform;
        m_pPlayer = gmObject.AddComponent<AudioSource>();
        // This second AudioSource sits on the manager's own GameObject; the audio property used by
        // both Play overloads resolves to it.
        gameObject.AddComponent<AudioSource>();
        // Set before _SoundLoad starts, so its wait loop passes at once.
        m_bFileLoadComplete = true;

        StartCoroutine(_SoundLoad());
    }

    /// <summary>
    /// Reads the mute preference before loading; PlayerPrefs.GetInt returns 0 for a missing key, so
    /// sound is off until "Sound_Effect" has been stored as 1.
    /// </summary>
    void Awake()
    {
        Info.InitGame();
        m_bSoundPlay = PlayerPrefs.GetInt("Sound_Effect") == 1;
        StartCoroutine(LoadSoundText());
    }

    /// <summary>
    /// Re-reads the same preference as Awake, so a change to "Sound_Effect" takes effect only after
    /// this is called.
    /// </summary>
    public void RefreshSoundPlay()
    {
        m_bSoundPlay = PlayerPrefs.GetInt("Sound_Effect") == 1;
    }

    /// <summary>
    /// Loads one clip by file name and writes it into both the out field and the map. When the clip
    /// loads, an existing entry's clip is replaced through Set with the real-time flag false. A new
    /// name gets an entry with volume 1, no delay, no loop and bundle "0". When the clip is null,
    /// the map is left unchanged.
    /// </summary>
    private void GetSound(out AudioClip pClip, string strFileName)
    {
        // Raised for the duration of the call.
        bWaitForLoad = true;

        // On the external path, the WWW request is read at once, without yield, and a clip is
        // taken only when size is above zero; otherwise the out value is null.
        if (m_bFileLoad)
        {
            string strFilePath = string.Format("file:///mnt/sdcard/Sound/{0}.wav", strFileName);
            WWW temp = new WWW(strFilePath);

            if (temp.size > 0)
            {
                pClip = temp.GetAudioClip(false);
            }
            else
            {
                pClip = null;
            }
        }
        else
        {
            // Resources.Load returns null when no asset exists at Sound/Use/<name>, and the "as"
            // cast gives null when the asset is not an AudioClip; either way the map is not
            // touched.
            pClip = Resources.Load("Sound/Use/" + strFileName) as AudioClip;
        }


        if (pClip != null)
        {
            // Names that _SoundLoad requests twice land here on the second call and simply replace
            // the stored clip.
            if (m_mapAudioClip.ContainsKey(strFileName))
            {
                m_mapAudioClip[strFileName].Set(pClip, false);
            }
            else
            {
                _TAudioClip tAudio = new _TAudioClip();
                tAudio.m_pSound = pClip;
                tAudio.m_bIsLoop = false;
                tAudio.m_bIsRealTimeLoad = false;
                tAudio.m_fDely = 0.0f;
                tAudio.m_fVolume = 1.0f;
                tAudio.m_strAudioName = strFileName;
                tAudio.m_strBundleName = "0";

                m_mapAudioClip.Add(tAudio.m_strAudioName, tAudio);
            }
        }

        bWaitForLoad = false;
    }

    /// <summary>
    /// Fetches a mapped entry's clip from its bundle and pins it: the flag passed to Set is false,
    /// so Play neither reloads nor releases it after playing. A name with no map entry leaves the
    /// out field null.
    /// </summary>
    private void PreLoadSound(out AudioClip pClip, string strFileName)
    {
        pClip = null;

        if (m_mapAudioClip.ContainsKey(strFileName))
        {
            // Bundle and asset names come from the map entry, so the table must list the sound for
            // it to be preloaded.
            RealTimeLoadAudio(m_mapAudioClip[strFileName].m_strBundleName, m_mapAudioClip[strFileName].m_strAudioName, out pClip);
            m_mapAudioClip[strFileName].Set(pClip, false);
        }
    }

    /// <summary>
    /// Reverses PreLoadSound: it clears the entry's clip and the field that PlayBulletSound or
    /// PlayHitSound reads. The field is nulled even when the name is not in the map.
    /// </summary>
    private void PurgePreLoadSound(ref AudioClip pClip, string strFileName)
    {
        if (m_mapAudioClip.ContainsKey(strFileName))
        {
            m_mapAudioClip[strFileName].Set(null, false);
        }

        pClip = null;
    }

    /// <summary>
    /// Waits for the volume table, then attaches clips. The four button clips are always requested.
    /// Every other clip is requested only when m_bFileLoad is true. m_bLoad is raised at the end in
    /// both cases.
    /// </summary>
    private IEnumerator _SoundLoad()
    {
        while (m_bFileLoadComplete == false)
        {
            yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
        }

        // These fields back PlayButtonClick, PlayButtonBack, PlayButtonError and PlayButtonSmall;
        // a clip that fails to load leaves its field null, and that button plays nothing.
        GetSound(out m_pSound_ButtonClick, "Button_Click");
        GetSound(out m_pSound_ButtonBack, "Button_Back");
        GetSound(out m_pSound_ButtonError, "Button_Error");
        GetSound(out m_pSound_ButtonSmall, "Button_Click_Small");

        // Inside this branch the indexed weapon and hit fields are filled directly; on the other
        // path they stay null until PreLoadIngameSound assigns them from bundles.
        if (m_bFileLoad)
        {
            // 무기
            GetSound(out m_pSound_Effect_Weapon_Caseshot[0], "Effect_Weapon_Caseshot_S");
            GetSound(out m_pSound_Effect_Weapon_Caseshot[1], "Effect_Weapon_Caseshot_M");
            GetSound(out m_pSound_Effect_Weapon_Caseshot[2], "Effect_Weapon_Caseshot_L");

            GetSound(out m_pSound_Effect_Weapon_Bazooka[0], "Effect_Weapon_Bazooka_S");
            GetSound(out m_pSound_Effect_Weapon_Bazooka[1], "Effect_Weapon_Bazooka_M");
            GetSound(out m_pSound_Effect_Weapon_Bazooka[2], "Effect_Weapon_Bazooka_L");

            GetSound(out m_pSound_Effect_Weapon_Electric[0], "Effect_Weapon_Electric_S");
            GetSound(out m_pSound_Effect_Weapon_Electric[1], "Effect_Weapon_Electric_M");
            GetSound(out m_pSound_Effect_Weapon_Electric[2], "Effect_Weapon_Electric_L");

            GetSound(out m_pSound_Effect_Weapon_Bullet[0], "Effect_Weapon_Bullet_S");
            GetSound(out m_pSound_Effect_Weapon_Bullet[1], "Effect_Weapon_Bullet_M");
            GetSound(out m_pSound_Effect_Weapon_Bullet[2], "Effect_Weapon_Bullet_L");

            GetSound(out m_pSound_Effect_Weapon_LaserCharge[0], "Effect_Weapon_LaserCharge_S");
            GetSound(out m_pSound_Effect_Weapon_LaserCharge[1], "Effect_Weapon_LaserCharge_M");
            GetSound(out m_pSound_Effect_Weapon_LaserCharge[2], "Effect_Weapon_LaserCharge_L");

            GetSound(out m_pSound_Effect_Weapon_Laser[0], "Effect_Weapon_Laser_S");
            GetSound(out m_pSound_Effect_Weapon_Laser[1], "Effect_Weapon_Laser_M");
            GetSound(out m_pSound_Effect_Weapon_Laser[2], "Effect_Weapon_Laser_L");
            GetSound(out m_pSound_Effect_Weapon_Laser_U, "Effect_Weapon_Laser_U");

            GetSound(out m_pSound_Effect_BShip_MFire, "Effect_BShip_MFire");
            GetSound(out m_pSound_Effect_BShip_MSpit, "Effect_BShip_MSpit");


            // 데미지
            GetSound(out m_pSound_Effect_Hit_Caseshot[0], "Effect_Hit_Caseshot_S");

            GetSound(out m_pSound_Effect_Hit_Bazooka[0], "Effect_Hit_Bazooka_S");

            GetSound(out m_pSound_Effect_Hit_Electric[0], "Effect_Hit_Electric_S");

            GetSound(out m_pSound_Effect_Hit_Bullet[0], "Effect_Hit_Bullet_S");

            GetSound(out m_pSound_Effect_Hit_Laser[0], "Effect_Hit_Laser_S");

            GetSound(out m_pSound_Effect_Hit_Laser_U, "Effect_Hit_Laser_U");
            GetSound(out m_pSound_Effect_BShip_MHit, "Effect_BShip_MHit");


            // Calls below that pass tempSound only register or refresh map entries for
            // Play(string); the local value is thrown away.
            AudioClip tempSound = null;
            GetSound(out tempSound, "MenuBoard_Open");

            // 코어 연결 
            GetSound(out tempSound, "Effect_Core_Connect01");
            GetSound(out tempSound, "Effect_Core_Connect02");
            GetSound(out tempSound, "Effect_Core_Connect03");
            GetSound(out tempSound, "Effect_Core_Connect04");
            GetSound(out tempSound, "Effect_Core_Connect05");
            GetSound(out tempSound, "Effect_Core_Connect06");
            GetSound(out tempSound, "Effect_Core_Connect07");
            GetSound(out tempSound, "Effect_Core_Connect08");
            GetSound(out tempSound, "Effect_Core_Connect09");

            // 버튼 터치음 공통
            GetSound(out tempSound, "Menu_Click");

            // 캡슐 개봉
            GetSound(out tempSound, "Effect_Bship_Cap");
            GetSound(out tempSound, "Effect_Core_Connect");
            GetSound(out tempSound, "Effect_Core_Light");
            GetSound(out tempSound, "Effect_Booster");
            GetSound(out tempSound, "Effect_BShip_Booster_S");
            GetSound(out tempSound, "Effect_BShip_Booster_L");

            GetSound(out tempSound, "Effect_Explosion_S");
            GetSound(out tempSound, "Effect_Explosion_L");

            // 게임 시작 시
            GetSound(out tempSound, "Effect_Mission_Start");

            //결과 S랭크 보상
            GetSound(out tempSound, "Effect_Mission_Clear");

            //결과 점수 연출 음악 Jumping
            GetSound(out tempSound, "Effect_Score_Jumping");

            //결과 점수 연출 3음점수 연출 중
            GetSound(out tempSound, "Effect_Score_load");
            //코어 조립 1번째 줄
            GetSound(out tempSound, "Effect_Core_Clear");

            GetSound(out tempSound, "Effect_Count");

            GetSound(out tempSound, "Effect_Moneybox_Drop");

            GetSound(out tempSound, "Effect_Capsule_Drop");

            GetSound(out tempSound, "Effect_Capsule_Idle");

            GetSound(out tempSound, "Effect_Signal_Boss");

            GetSound(out tempSound, "Effect_Reward_CapsuleOpen");

            GetSound(out tempSound, "Effect_Reward_ExpUp");

            GetSound(out tempSound, "Effect_GameOver");

            GetSound(out tempSound, "Effect_Mission_Clear");

            GetSound(out tempSound, "Effect_Recovery");

            // Produces "Combo01" to "Combo12": i runs from 0 to 11 and {0:00} pads i + 1 to two
            // digits.
            for (int i = 0; i < 12; i++)
            {
                GetSound(out tempSound, string.Format("Combo{0:00}", i + 1));
            }

            GetSound(out tempSound, "Effect_Explosion_S");
            GetSound(out tempSound, "Effect_Explosion_L");

            GetSound(out tempSound, "Effect_hit_S");
            GetSound(out tempSound, "Effect_hit_L");

            GetSound(out tempSound, "Effect_Change_Color");
            GetSound(out tempSound, "Effect_Money_Count");

            GetSound(out tempSound, "Effect_Upgrade");
            GetSound(out tempSound, "Effect_Transform");

            GetSound(out tempSound, "Effect_EXPbar_UP");

            GetSound(out tempSound, "Effect_Rankup");
            GetSound(out tempSound, "Effect_Levelup");
            GetSound(out tempSound, "Effect_Skillup");
            GetSound(out tempSound, "Effect_ZM_Sell");

            GetSound(out tempSound, "Effect_Gacha_laver");
            GetSound(out tempSound, "Effect_Gachaball_Mix");
            GetSound(out tempSound, "Effect_Gachaball_Drop");
            // {0:0} adds no padding, so the names are "Effect_Gacha_OpenCapsule1" to
            // "Effect_Gacha_OpenCapsule5".
            for (int i = 0; i < 5; i++)
            {
                GetSound(out tempSound, string.Format("Effect_Gacha_OpenCapsule{0:0}", i + 1));
            }

            //보스 전투 기함 버튼 사운드
            GetSound(out tempSound, "Effect_BShip_MFire");
            //보스 전투 기함 발사 사운드
            GetSound(out tempSound, "Effect_BShip_MSpit");
            GetSound(out tempSound, "Effect_BShip_MHit");



            GetSound(out tempSound, "Effect_Weapon_Caseshot_S");
            GetSound(out tempSound, "Effect_Weapon_Caseshot_M");
            GetSound(out tempSound, "Effect_Weapon_Caseshot_L");

            GetSound(out tempSound, "Effect_Weapon_Bazooka_S");
            GetSound(out tempSound, "Effect_Weapon_Bazooka_M");
            GetSound(out tempSound, "Effect_Weapon_Bazooka_L");

            GetSound(out tempSound, "Effect_Weapon_Electric_S");
            GetSound(out tempSound, "Effect_Weapon_Electric_M");
            GetSound(out tempSound, "Effect_Weapon_Electric_L");

            GetSound(out tempSound, "Effect_Weapon_Bullet_S");
            GetSound(out tempSound, "Effect_Weapon_Bullet_M");
            GetSound(out tempSound, "Effect_Weapon_Bullet_L");

            GetSound(out tempSound, "Effect_Weapon_LaserCharge_S");
            GetSound(out tempSound, "Effect_Weapon_LaserCharge_M");
            GetSound(out tempSound, "Effect_Weapon_LaserCharge_L");

            GetSound(out tempSound, "Effect_Weapon_Laser_S");
            GetSound(out tempSound, "Effect_Weapon_Laser_M");
            GetSound(out tempSound, "Effect_Weapon_Laser_L");
            GetSound(out tempSound, "Effect_Weapon_LaserCharege_U");
            GetSound(out tempSound, "Effect_Weapon_Laser_U");

            GetSound(out tempSound, "Effect_Hit_Caseshot_S");
            GetSound(out tempSound, "Effect_Hit_Caseshot_M");
            GetSound(out tempSound, "Effect_Hit_Caseshot_L");

            GetSound(out tempSound, "Effect_Hit_Bazooka_S");
            GetSound(out tempSound, "Effect_Hit_Bazooka_M");
            GetSound(out tempSound, "Effect_Hit_Bazooka_L");

            GetSound(out tempSound, "Effect_Hit_Electric_S");
            GetSound(out tempSound, "Effect_Hit_Electric_M");
            GetSound(out tempSound, "Effect_Hit_Electric_L");

            GetSound(out tempSound, "Effect_Hit_Bullet_S");
            GetSound(out tempSound, "Effect_Hit_Bullet_M");
            GetSound(out tempSound, "Effect_Hit_Bullet_L");

            GetSound(out tempSound, "Effect_Hit_Laser_S");
            GetSound(out tempSound, "Effect_Hit_Laser_M");
            GetSound(out tempSound, "Effect_Hit_Laser_L");

            GetSound(out tempSound, "Effect_Start");
            GetSound(out tempSound, "Effect_Core_Gather");
            GetSound(out tempSound, "Effect_Core_Shot");

            GetSound(out tempSound, "Effect_Order_Blink");
            
            GetSound(out tempSound, "Effect_BShip_MHit");
            GetSound(out tempSound, "Effect_Shield");
        }
        // Raised regardless of which branch ran, and even when every clip came back null.
        m_bLoad = true;
    }

    /// <summary>
    /// Loads the weapon and hit clips used by PlayBulletSound and PlayHitSound from their bundles.
    /// Call it before those methods, since their fields are otherwise null, and pair it with
    /// PurgePreLoadIngameSound.
    /// </summary>
    public void PreLoadIngameSound()
    {
        // 무기
        PreLoadSound(out m_pSound_Effect_Weapon_Caseshot[0], "Effect_Weapon_Caseshot_S");
        PreLoadSound(out m_pSound_Effect_Weapon_Caseshot[1], "Effect_Weapon_Caseshot_M");
        PreLoadSound(out m_pSound_Effect_Weapon_Caseshot[2], "Effect_Weapon_Caseshot_L");

        PreLoadSound(out m_pSound_Effect_Weapon_Bazooka[0], "Effect_Weapon_Bazooka_S");
        PreLoadSound(out m_pSound_Effect_Weapon_Bazooka[1], "Effect_Weapon_Bazooka_M");
        PreLoadSound(out m_pSound_Effect_Weapon_Bazooka[2], "Effect_Weapon_Bazooka_L");

        PreLoadSound(out m_pSound_Effect_Weapon_Electric[0], "Effect_Weapon_Electric_S");
        PreLoadSound(out m_pSound_Effect_Weapon_Electric[1], "Effect_Weapon_Electric_M");
        PreLoadSound(out m_pSound_Effect_Weapon_Electric[2], "Effect_Weapon_Electric_L");

        PreLoadSound(out m_pSound_Effect_Weapon_Bullet[0], "Effect_Weapon_Bullet_S");
        PreLoadSound(out m_pSound_Effect_Weapon_Bullet[1], "Effect_Weapon_Bullet_M");
        PreLoadSound(out m_pSound_Effect_Weapon_Bullet[2], "Effect_Weapon_Bullet_L");

        PreLoadSound(out m_pSound_Effect_Weapon_LaserCharge[0], "Effect_Weapon_LaserCharge_S");
        PreLoadSound(out m_pSound_Effect_Weapon_LaserCharge[1], "Effect_Weapon_LaserCharge_M");
        PreLoadSound(out m_pSound_Effect_Weapon_LaserCharge[2], "Effect_Weapon_LaserCharge_L");

        PreLoadSound(out m_pSound_Effect_Weapon_Laser[0], "Effect_Weapon_Laser_S");
        PreLoadSound(out m_pSound_Effect_Weapon_Laser[1], "Effect_Weapon_Laser_M");
        PreLoadSound(out m_pSound_Effect_Weapon_Laser[2], "Effect_Weapon_Laser_L");
        PreLoadSound(out m_pSound_Effect_Weapon_Laser_U, "Effect_Weapon_Laser_U");

        PreLoadSound(out m_pSound_Effect_BShip_MFire, "Effect_BShip_MFire");
        PreLoadSound(out m_pSound_Effect_BShip_MSpit, "Effect_BShip_MSpit");


        // 데미지
        PreLoadSound(out m_pSound_Effect_Hit_Caseshot[0], "Effect_Hit_Caseshot_S");

        PreLoadSound(out m_pSound_Effect_Hit_Bazooka[0], "Effect_Hit_Bazooka_S");

        PreLoadSound(out m_pSound_Effect_Hit_Electric[0], "Effect_Hit_Electric_S");

        PreLoadSound(out m_pSound_Effect_Hit_Bullet[0], "Effect_Hit_Bullet_S");

        PreLoadSound(out m_pSound_Effect_Hit_Laser[0], "Effect_Hit_Laser_S");

        PreLoadSound(out m_pSound_Effect_Hit_Laser_U, "Effect_Hit_Laser_U");
        PreLoadSound(out m_pSound_Effect_BShip_MHit, "Effect_BShip_MHit");
    }

    /// <summary>
    /// Releases exactly the names PreLoadIngameSound loaded, nulling both the map clip and the
    /// field; sounds played afterward through the field-based methods are silent until the next
    /// preload.
    /// </summary>
    public void PurgePreLoadIngameSound()
    {
        // 무기
        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Caseshot[0], "Effect_Weapon_Caseshot_S");
        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Caseshot[1], "Effect_Weapon_Caseshot_M");
        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Caseshot[2], "Effect_Weapon_Caseshot_L");

        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Bazooka[0], "Effect_Weapon_Bazooka_S");
        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Bazooka[1], "Effect_Weapon_Bazooka_M");
        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Bazooka[2], "Effect_Weapon_Bazooka_L");

        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Electric[0], "Effect_Weapon_Electric_S");
        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Electric[1], "Effect_Weapon_Electric_M");
        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Electric[2], "Effect_Weapon_Electric_L");

        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Bullet[0], "Effect_Weapon_Bullet_S");
        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Bullet[1], "Effect_Weapon_Bullet_M");
        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Bullet[2], "Effect_Weapon_Bullet_L");

        PurgePreLoadSound(ref m_pSound_Effect_Weapon_LaserCharge[0], "Effect_Weapon_LaserCharge_S");
        PurgePreLoadSound(ref m_pSound_Effect_Weapon_LaserCharge[1], "Effect_Weapon_LaserCharge_M");
        PurgePreLoadSound(ref m_pSound_Effect_Weapon_LaserCharge[2], "Effect_Weapon_LaserCharge_L");

        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Laser[0], "Effect_Weapon_Laser_S");
        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Laser[1], "Effect_Weapon_Laser_M");
        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Laser[2], "Effect_Weapon_Laser_L");
        PurgePreLoadSound(ref m_pSound_Effect_Weapon_Laser_U, "Effect_Weapon_Laser_U");

        PurgePreLoadSound(ref m_pSound_Effect_BShip_MFire, "Effect_BShip_MFire");
        PurgePreLoadSound(ref m_pSound_Effect_BShip_MSpit, "Effect_BShip_MSpit");


        // 데미지
        PurgePreLoadSound(ref m_pSound_Effect_Hit_Caseshot[0], "Effect_Hit_Caseshot_S");

        PurgePreLoadSound(ref m_pSound_Effect_Hit_Bazooka[0], "Effect_Hit_Bazooka_S");

        PurgePreLoadSound(ref m_pSound_Effect_Hit_Electric[0], "Effect_Hit_Electric_S");

        PurgePreLoadSound(ref m_pSound_Effect_Hit_Bullet[0], "Effect_Hit_Bullet_S");

        PurgePreLoadSound(ref m_pSound_Effect_Hit_Laser[0], "Effect_Hit_Laser_S");

        PurgePreLoadSound(ref m_pSound_Effect_Hit_Laser_U, "Effect_Hit_Laser_U");
        PurgePreLoadSound(ref m_pSound_Effect_BShip_MHit, "Effect_BShip_MHit");

    }

    /// <summary>
    /// Plays a clip held in a field. The clip's own name is the key for the table volume and the
    /// throttle, and the 0.5 default is used only when that name is missing from the map.
    /// </summary>
    private void Play(AudioClip pClip, float fSoundSize = 0.5f)
    {
        if (m_bSoundPlay == false)
        {
            return;
        }

        // A null clip, such as an unloaded field or an unassigned hit level, is ignored silently.
        if (pClip != null)
        {
            if (m_mapAudioClip.ContainsKey(pClip.name))
            {
                fSoundSize = m_mapAudioClip[pClip.name].m_fVolume;
            }

            // The throttle is keyed by pClip.name, the same key as Play(string), so the two
            // overloads share the timer for a name.
            if (CheckPlaySound(pClip.name))
            {
                audio.PlayOneShot(pClip, fSoundSize);
            }
        }
    }

    /// <summary>
    /// Plays a table entry by name. Looping entries replace whatever m_pPlayer is playing and are
    /// not throttled. Non-looping entries go through CheckPlaySound and PlayOneShot. Names not in
    /// the map are ignored.
    /// </summary>
    public void Play(string strClip)
    {
        if (m_bSoundPlay == false)
        {
            return;
        }

        if (m_mapAudioClip.ContainsKey(strClip))
        {
            // Entries with no clip, or marked for real-time loading, are fetched from their bundle
            // on every call and stored with the real-time flag set.
            if (m_mapAudioClip[strClip].m_pSound == null || m_mapAudioClip[strClip].m_bIsRealTimeLoad)
            {
                AudioClip pClip = null;
                RealTimeLoadAudio(m_mapAudioClip[strClip].m_strBundleName, m_mapAudioClip[strClip].m_strAudioName, out pClip);
                m_mapAudioClip[strClip].Set(pClip, true);
            }

            // Loop entries skip CheckPlaySound, so calling this again restarts the loop from the
            // beginning.
            if (m_mapAudioClip[strClip].m_bIsLoop)
            {
                m_pPlayer.loop = m_mapAudioClip[strClip].m_bIsLoop;
                m_pPlayer.clip = m_mapAudioClip[strClip].m_pSound;
                m_pPlayer.volume = m_mapAudioClip[strClip].m_fVolume;
                m_pPlayer.Play();
            }
            else
            {
                // A throttled call does nothing further; a real-time clip loaded above stays in
                // the entry until a later accepted play or Stop clears it.
                if (CheckPlaySound(strClip))
                {
                    audio.PlayOneShot(m_mapAudioClip[strClip].m_pSound, m_mapAudioClip[strClip].m_fVolume);
                    // Clears the entry's clip right after PlayOneShot is called, so a real-time
                    // entry is fetched again on its next use.
                    if (m_mapAudioClip[strClip].m_bIsRealTimeLoad)
                    {
                        m_mapAudioClip[strClip].Set(null, true);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Asks the bundle manager for an AudioClip asset by bundle and name. The constructed clip
    /// supplies the requested type, and it stays as the out value when the lookup returns false.
    /// </summary>
    private void RealTimeLoadAudio(string strBundleName, string strAudioName, out AudioClip pAudio)
    {
        pAudio = new AudioClip();
        Object temp;

        if (GameManager.Instance.m_pABManager.GetAssetByType(strBundleName, strAudioName, pAudio.GetType(), out temp))
        {
            pAudio = (AudioClip)temp;
        }
    }

    /// <summary>
    /// Rate-limits a name by its table delay. With a delay of 0.1, a last play at 5.00 and a call
    /// at 5.05, elapsed is 0.05 and the call is refused, leaving the timestamp as it was. A call at
    /// 5.12 passes, and the stored time becomes 5.12.
    /// </summary>
    private bool CheckPlaySound(string strClip)
    {
        bool bIsSoundPlay = false;

        if (m_mapTime.ContainsKey(strClip))
        {
            // Uses realtimeSinceStartup, so the delay ignores Time.timeScale and keeps running
            // while the game is paused.
            float fTime = Time.realtimeSinceStartup - m_mapTime[strClip];
            float fDelyTime = 00.00f;

            if (m_mapAudioClip.ContainsKey(strClip))
            {
                fDelyTime = m_mapAudioClip[strClip].m_fDely;
            }

            // The comparison is strict. A name missing from the table gets a delay of 0, so it is
            // refused only when no time has passed since the last accepted call.
            if (fTime > fDelyTime)
            {
                m_mapTime.Remove(strClip);
                m_mapTime.Add(strClip, Time.realtimeSinceStartup);
                bIsSoundPlay = true;
            }
        }
        else
        {
            // The first call for a name always plays and starts its timer.
            m_mapTime.Add(strClip, Time.realtimeSinceStartup);
            bIsSoundPlay = true;
        }
        return bIsSoundPlay;
    }

    /// <summary>
    /// Stops a looping entry only when it is the clip now on m_pPlayer, so stopping one loop name
    /// never cuts off another. One-shots already started are not stopped.
    /// </summary>
    public void Stop(string strClip)
    {
        if (m_mapAudioClip.ContainsKey(strClip))
        {
            // The comparison is by clip reference; for real-time entries it works because Play
            // stored the same clip object in the entry and in m_pPlayer.
            if(m_pPlayer.clip == m_mapAudioClip[strClip].m_pSound && m_mapAudioClip[strClip].m_bIsLoop)
            {
                m_pPlayer.Stop();
            }

            // Real-time entries drop their clip here as well, so the next Play fetches it from the
            // bundle again.
            if (m_mapAudioClip[strClip].m_bIsRealTimeLoad)
            {
                m_mapAudioClip[strClip].Set(null, true);
            }
        }
    }

    /// <summary>
    /// Stops whatever m_pPlayer is playing, whatever its name; one-shots are untouched.
    /// </summary>
    public void ForcedStopLoopSound()
    {
        if (m_pPlayer.isPlaying)
        {
            m_pPlayer.Stop();
        }
    }

    /// <summary>
    /// Each button method passes its field to the clip overload, so the table volume and the
    /// throttle apply through the clip's name.
    /// </summary>
    public void PlayButtonClick()
    {
        Play(m_pSound_ButtonClick);
    }

    public void PlayButtonBack()
    {
        Play(m_pSound_ButtonBack);
    }

    public void PlayButtonError()
    {
        Play(m_pSound_ButtonError);
    }

    public void PlayButtonSmall()
    {
        Play(m_pSound_ButtonSmall);
    }

    /// <summary>
    /// Maps a weapon index to its field. Indices 1 to 5 pick a three-level array by iPower, which
    /// must be 0 to 2 or the array access throws. Index 8 and the 10000 range pick single clips.
    /// Any other index plays nothing.
    /// </summary>
    public void PlayBulletSound(int iBulletIndex, int iPower = 0)
    {
        switch (iBulletIndex)
        {
            case 1:
                Play(m_pSound_Effect_Weapon_Bazooka[iPower]);
                break;
            case 2:
                Play(m_pSound_Effect_Weapon_Caseshot[iPower]);
                break;
            case 3:
                Play(m_pSound_Effect_Weapon_Laser[iPower]);
                break;
            case 4:
                Play(m_pSound_Effect_Weapon_Bullet[iPower]);
                break;
            case 5:
                Play(m_pSound_Effect_Weapon_Electric[iPower]);
                break;
            // Indices 8 and 10001 to 10020 ignore iPower; 10001 to 10020 all play the same spit
            // clip.
            case 8:
                Play(m_pSound_Effect_BShip_MFire);
                break;
            case 10000:
                Play(m_pSound_Effect_Weapon_Laser_U);
                break;
            case 10001:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10002:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10003:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10004:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10005:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10006:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10007:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10008:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10009:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10010:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10011:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10012:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10013:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10014:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10015:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10016:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10017:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10018:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10019:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
            case 10020:
                Play(m_pSound_Effect_BShip_MSpit);
                break;
        }
    }

    /// <summary>
    /// Same index scheme as PlayBulletSound with a different set of cases: 6 and 8 choose single
    /// hit clips, and indices 1 to 5 depend on level 0, the only level assigned in these arrays.
    /// </summary>
    public void PlayHitSound(int iBulletIndex, int iPower = 0)
    {
        switch (iBulletIndex)
        {
            case 1:
                Play(m_pSound_Effect_Hit_Bazooka[iPower]);
                break;
            case 2:
                Play(m_pSound_Effect_Hit_Caseshot[iPower]);
                break;
            case 3:
                Play(m_pSound_Effect_Hit_Laser[iPower]);
                break;
            case 4:
                Play(m_pSound_Effect_Hit_Bullet[iPower]);
                break;
            case 5:
                Play(m_pSound_Effect_Hit_Electric[iPower]);
                break;
            // Index 6 here plays the Laser_U hit clip, whereas the Laser_U firing sound is reached
            // through index 10000 in PlayBulletSound.
            case 6:
                Play(m_pSound_Effect_Hit_Laser_U);
                break;
            case 8:
                Play(m_pSound_Effect_BShip_MHit);
                break;
        }
    }

}
