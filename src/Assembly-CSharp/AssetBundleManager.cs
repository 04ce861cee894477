using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class AssetBundleManager : MonoBehaviour
{
	/// <summary>
	/// One line of a server patch list. SetData reads the version code and then its name, and
	/// MakeListItem also reads a file name and a byte size after those.
	/// </summary>
	public struct _TVerSion_Info
	{
		public string m_strVersionName;
		public int m_iVersionCode;
		public string m_strFileName;
		public long m_lFileSize;
		
		public void SetData(TextParser pTextParser)
		{
			m_iVersionCode		= pTextParser.ReadBlockInt();
			m_strVersionName	= pTextParser.ReadBlockString();
		}
		
		public void MakeListItem(TextParser pTextParser)
		{
			SetData(pTextParser);
			m_strFileName		= pTextParser.ReadBlockString();
			m_lFileSize			= pTextParser.ReadBlockLong();
		}
	}

	/// <summary>
	/// Record for one bundle in m_mapAssetBundle. Because it is a struct, every change is made on a
	/// copy and takes effect only when written back with SetAssetBundle or the indexer. iReference
	/// counts successful asset fetches, bLoading marks a load coroutine in flight, and bDestroying
	/// blocks fetches once the count reaches zero.
	/// </summary>
	private struct _TStructAssetBundle
	{
		public string		strAssetName;
		public AssetBundle	pBundle;
		public int			iReference;
		public bool			bLoading;
		public bool         bDestroying;

		public _TStructAssetBundle(string _strAssetName)
		{
			strAssetName    = _strAssetName;
			pBundle			= null;
			iReference		= 0;
			bLoading		= false;
			bDestroying		= false;
        }
	}

	public				bool			m_bUnloadCompleted;
	
	private				bool			m_bVersionCheck;
	private				bool			m_bError;
	private				bool			m_bBundleVersionInfoLoaded;

	private				string			m_strAppDataPath;
	/// <summary>
	/// Overall download progress from 0 to 1, updated by _ProgressWWW and forced to 1 when the
	/// patch finishes.
	/// </summary>
	private				float			m_fPer;
	/// <summary>
	/// Byte total of all files still queued; together with m_lTotalDownloadSize, the bytes of files
	/// already finished, it gives the ratio that drives m_fPer.
	/// </summary>
	private				long			m_lTotalSize;
	private				long			m_lTotalDownloadSize;

	/// <summary>
	/// Parser shared by _CheckVersion and _MakePatchList; CheckVersion creates it, so CheckVersion
	/// must run before StartPatch.
	/// </summary>
	private				TextParser		m_pTextParser;
	private				bool			m_bIsDownload;
	
  
    private Dictionary<string,_TStructAssetBundle>	m_mapAssetBundle  = new Dictionary<string, _TStructAssetBundle>();
	/// <summary>
	/// Version name to version code from patch.txt, holding only versions whose code does not
	/// exceed this build's.
	/// </summary>
	private Dictionary<string, int>					m_mapVersion_Info = new Dictionary<string, int>();
	/// <summary>
	/// File name to the newest version that lists it, so each file is downloaded once, from the
	/// latest version that contains it.
	/// </summary>
	private Dictionary<string, _TVerSion_Info>		m_mapPatchData	  = new Dictionary<string, _TVerSion_Info>();

	/// <summary>
	/// Value stored under CLIENT_VER; CheckVersion reads it, and StartPatch and _PatchProcess
	/// compare it with version codes.
	/// </summary>
	private				string			m_strClient_Ver;
	/// <summary>
	/// Version whose files are being downloaded; once a file of a newer version comes up, this name
	/// is saved as CLIENT_VER because all of its files are done.
	/// </summary>
	private				string			m_strPatchDone_Ver;

	private				bool			m_bIsVersion_Check;
	private				bool			m_bIsMakePatchList;
	/// <summary>
	/// Name of the last accepted line of patch.txt, saved as CLIENT_VER when the patch completes.
	/// </summary>
	private				string			m_strLastVersionName;

	/// <summary>
	/// Bundle name to cache version, mirrored in the BundleVersionInfo file.
	/// </summary>
	private Dictionary<string, int> m_mapBundleVersionInfo = new Dictionary<string, int>(); 

	private				string			m_strNowDownloadFile;

	// Destroy 중
	private				bool			m_bDestroy				= false;

	// Patch Progress Check variables
	private				int				m_iNowFileNum;
	/// <summary>
	/// Count of files queued by _MakePatchList; m_iNowFileNum above counts the files whose download
	/// has begun.
	/// </summary>
	private				int				m_iAllFileNum;

	/// <summary>
	/// Files of the in-progress version already written to disk, mirrored in the PatchCache file.
	/// </summary>
	private				List<string>	m_listDownloadedFile	= new List<string>();
	
	public static		bool			m_bIsCacheDeleted		= false;

	/// <summary>
	/// Enumerator over m_mapVersion_Info, positioned at the first version to patch; _MakePatchList
	/// carries it on through the rest.
	/// </summary>
	private				Dictionary<string, int>.Enumerator m_ePatchStartVer;

	public				bool			m_bLoading;
	private				string			m_strBeforeBundleForCaptinImage;

	/// <summary>
	/// Reads the BundleVersionInfo file at most once per instance, as alternating name and version
	/// blocks, using a TextParser component reused from or added to this object. The flag is set
	/// before reading, so a missing or unreadable file is not tried again. A duplicate name makes
	/// Add throw into the catch, keeping only the entries read before it.
	/// </summary>
	public void LoadBundleVersionInfo()
	{
		if(m_bBundleVersionInfoLoaded)
		{
			return;
		}
		m_bBundleVersionInfoLoaded		= true;
        string versionInfoPath			= Application.persistentDataPath + "/BundleVersionInfo";

		if (File.Exists(versionInfoPath))
		{
			TextParser textParser = gameObject.GetComponent<TextParser>();
			if (textParser == null)
			{
				textParser = gameObject.AddComponent<TextParser>();
			}
			try
			{
				using (StreamReader file = new StreamReader(versionInfoPath))
				{
					textParser.SetString(file.ReadToEnd());
					string strBundleName	= textParser.ReadBlockString();
					int iBundleVersion		= textParser.ReadBlockInt();
					while (!textParser.EOF)
					{
						m_mapBundleVersionInfo.Add(strBundleName, iBundleVersion);
						strBundleName		= textParser.ReadBlockString();
						iBundleVersion		= textParser.ReadBlockInt();
					}
					
				}
			}
			catch (Exception)
			{
				//File read error. 
			}
		}
	}

    /// <summary>
    /// Writes a bundle record into the map, adding it when absent; needed after any change to a
    /// copied struct.
    /// </summary>
    private void SetAssetBundle(string strAssetName, _TStructAssetBundle tBundle)
    {
        if(m_mapAssetBundle.ContainsKey(strAssetName))
        {
            m_mapAssetBundle[strAssetName] = tBundle;
        }
        else
        {
            m_mapAssetBundle.Add(strAssetName, tBundle);
        }
    }

	/// <summary>
	/// Overwrites BundleVersionInfo with one tab-separated name and version per line, the pairs
	/// LoadBundleVersionInfo reads back.
	/// </summary>
	private void SaveBundleVersionInfo()
	{
        string	versionInfoPath	= Application.persistentDataPath + "/BundleVersionInfo";
		var		stringBuilder	= new System.Text.StringBuilder();

		foreach (var data in m_mapBundleVersionInfo) {
			stringBuilder.AppendFormat("{0}\t{1}", data.Key, data.Value);
			stringBuilder.AppendLine();
		}
		
		StreamWriter writer = File.CreateText(versionInfoPath);
		writer.Write(stringBuilder.ToString());
		writer.Close();
	}
	
	/// <summary>
	/// Returns the cache version to use for a bundle and saves it. An unknown name gets 1, or 2
	/// when it was downloaded. A known name is incremented whatever bIsDownloaded says. For
	/// example, a first download of ui_main gives 2 and the next gives 3, so
	/// LoadFromCacheOrDownload sees a new version and reads the new file rather than the cached
	/// copy.
	/// </summary>
	public int AddNewBundleInfo(string strBundleName, bool bIsDownloaded = false)
	{
		// AssetBundle File의 버전 정보를 저장하고 있다.
		int iBundleVersion = 1; // AssetBundle의 default 버전이 1이다.
		
		// if you download a file, change assetbundle version to 2.
		// if you don't let users download a file from server you need to change the version manually.
		if(bIsDownloaded)
		{
			iBundleVersion = 2;
		}
		
		// Stored versions are loaded first so that an existing entry is incremented rather than
		// replaced.
		LoadBundleVersionInfo();
		
		if(m_mapBundleVersionInfo.ContainsKey(strBundleName))
		{			
			m_mapBundleVersionInfo[strBundleName]++;
			iBundleVersion = m_mapBundleVersionInfo[strBundleName];
		}
		else
		{			
			m_mapBundleVersionInfo.Add(strBundleName, iBundleVersion);
		}
		SaveBundleVersionInfo();
		
		return iBundleVersion;
	}
	
	/// <summary>
	/// Returns null when the bundle is untracked or still loading.
	/// </summary>
	public AssetBundle GetAssetBundle(string strAssetBundleName)
	{
		if(m_mapAssetBundle.ContainsKey(strAssetBundleName))
			return m_mapAssetBundle[strAssetBundleName].pBundle;
		return null;
	}
	
	public bool GetIsDownload() { return m_bIsDownload; }
	public bool IsVersionChecked() { return m_bVersionCheck; }
	public bool IsHaveError() { return m_bError; }
	public float GetDownloadPer() { return m_fPer; }

	public bool CheckVersion() // 에러가 나도 그냥 로컬에 들어있는것으로 접속
	{
		LoadBundleVersionInfo();
	   
		m_bVersionCheck = false;
		m_strAppDataPath = Application.persistentDataPath + "/PatchData/";
		m_pTextParser = gameObject.AddComponent<TextParser>();

		if (PlayerPrefs.HasKey("CLIENT_VER"))
			m_strClient_Ver = PlayerPrefs.GetString("CLIENT_VER");
		else
		{
			m_strClient_Ver = "0.0.0.0";
			PlayerPrefs.SetString("CLIENT_VER", m_strClient_Ver);
		}


		if (m_strClient_Ver != DevelopInfo.ClientVersion())
		{
			return false;
		}
			
		m_bVersionCheck = true;
		return true;
	}

	/// <summary>
	/// When the stored version is numerically newer than the build's, it is lowered to the build's
	/// version and nothing is downloaded. Otherwise the saved resume state is loaded and the patch
	/// coroutine starts.
	/// </summary>
	public void StartPatch()
	{
		if(RUtil.GetVersionToNumber(m_strClient_Ver) > RUtil.GetVersionToNumber(DevelopInfo.ClientVersion()))
		{
			PlayerPrefs.SetString("CLIENT_VER", DevelopInfo.ClientVersion());
			m_bVersionCheck = true;
		}
		else
		{
			m_bIsDownload = true;
			LoadPatchProgressData();
			StartCoroutine(_PatchProcess());
		}
	}

	/// <summary>
	/// Subtracts iReferenceCount from the bundle's count. At zero or below, the record is removed
	/// and the bundle unloaded with Unload(true), which also destroys objects loaded from it.
	/// Example: a count of 2 with the default of 1 leaves 1 and keeps the bundle.
	/// </summary>
	private void DeleteData(string strBundleName, int iReferenceCount = 1)
	{
		if (m_mapAssetBundle.ContainsKey(strBundleName))
		{
			var tBundle    = m_mapAssetBundle[strBundleName];
			tBundle.iReference -= iReferenceCount;

			if (tBundle.iReference <= 0)
			{
				tBundle.bDestroying = true;
			}

			SetAssetBundle(strBundleName, tBundle);

			if (tBundle.iReference <= 0)
			{
				m_mapAssetBundle.Remove(strBundleName);
				tBundle.pBundle.Unload(true);
			}
		}
	}

	/// <summary>
	/// Drops the record without unloading the bundle itself.
	/// </summary>
	public void RemoveBundle(string strBundle)
	{
		if( m_mapAssetBundle.ContainsKey(strBundle) )
        {
            m_mapAssetBundle.Remove(strBundle);
        }
	}

	#region 패치(일반)
	private IEnumerator _PatchProcess()
	{
		if (DevelopInfo.m_bPatchLog) Debug.Log("서버에서 버전 정보를 받아오는 중입니다...");

		yield return StartCoroutine(_CheckVersion());

		if (m_bError)
			yield break;

		// This enumerator and the foreach below walk m_mapVersion_Info in the same order and
		// advance together, so after the break Current is the first version whose code exceeds the
		// client's. Example: client code 102 with entries 101, 102 and 103 stops on 103. If no
		// version is newer, Current stays on the last entry.
		m_ePatchStartVer            = m_mapVersion_Info.GetEnumerator();
		int iVersionCode			= RUtil.GetVersionToNumber(m_strClient_Ver);

		foreach (int iVersion in m_mapVersion_Info.Values)
		{
			m_ePatchStartVer.MoveNext();

			if (iVersionCode < iVersion)
			{
				if(DevelopInfo.m_bPatchLog) Debug.Log("Start Version - " + iVersion);
				break;
			}
		}

        // The starting version counts as the one in progress, so _DownloadBundle does not save
        // CLIENT_VER before its first file.
        m_strPatchDone_Ver          = m_ePatchStartVer.Current.Key;

		if (DevelopInfo.m_bPatchLog)
		{
            Debug.Log("-----------------------------------------------------------------");
            Debug.Log("Now Client Ver : " + PlayerPrefs.GetString("CLIENT_VER"));
            Debug.Log("Download Start Client Ver : " + m_ePatchStartVer.Current.Key);
            Debug.Log("-----------------------------------------------------------------");
            
            Debug.Log("------ 서버 버전 정보 ---------------------------------------------");
            foreach(var mapData in m_mapVersion_Info)
            {
                Debug.Log(string.Format("VersionCode : {0} VersionName : {1}", mapData.Value, mapData.Key));
            }
			Debug.Log("-----------------------------------------------------------------");

            Debug.Log("패치리스트를 작성중입니다...");
		}

		yield return StartCoroutine(_MakePatchList(m_ePatchStartVer));

		if (m_bError)
			yield break;

		if (DevelopInfo.m_bPatchLog)
		{
            Debug.Log("리스트를 다운받습니다...");
            Debug.Log("-----------------------------------------------------------------");
        }

		// Finds the code range of the queued files; iMin starts at 9999 so that any lower code
		// replaces it.
		int iMax		= 0;
		int iMin		= 9999;

		foreach (var tVersion in m_mapPatchData.Values)
		{
			if (iMax < tVersion.m_iVersionCode)
				iMax = tVersion.m_iVersionCode;

			if (iMin > tVersion.m_iVersionCode)
				iMin = tVersion.m_iVersionCode;
		}

		string strSaveData  = string.Empty;

		// Downloads in ascending version code, all files of one code before the next. This order
		// lets _DownloadBundle treat a change of version as the previous version being complete.
		for (int i = iMin; i <= iMax; i++)
		{
			foreach (var tVersion in m_mapPatchData.Values)
			{
				if (i == tVersion.m_iVersionCode)
				{
					if (DevelopInfo.m_bPatchLog)
					{
						Debug.Log(i + " /// " + string.Format("VersionName : {0} FileName : {1} FileSize : {2}", tVersion.m_strVersionName, tVersion.m_strFileName, tVersion.m_lFileSize));
					}

					yield return StartCoroutine(_DownloadBundle(tVersion));

					strSaveData += string.Format("\nVersionName : {0} FileName : {1} FileSize : {2}", tVersion.m_strVersionName, tVersion.m_strFileName, tVersion.m_lFileSize);
				}
			}
		}


		if (DevelopInfo.m_bPatchLog)
		{
			Debug.LogError("DataSaved..... " + strSaveData);
		}
		
      
		m_fPer                  = 1.0f;
		
		if (DevelopInfo.m_bPatchLog)
		{
            Debug.Log("-----------------------------------------------------------------");
            Debug.Log("다운로드 완료!! : " + m_lTotalDownloadSize);
        }
		
		// Patch complete: CLIENT_VER becomes the newest accepted version, and the resume record is
		// reset with an empty file list.
		PlayerPrefs.SetString("CLIENT_VER", m_strLastVersionName);
		SetPatchProgressVersion("0");
		
		// Short pause before completion is reported through IsVersionChecked.
		yield return StartCoroutine(RUtil._WaitForSecound(1.0f));
		if (m_bError == false)
			m_bVersionCheck     = true;		
	}
	#endregion

	#region Check Version
	/// <summary>
	/// Downloads patch.txt and keeps in m_mapVersion_Info every version whose code is at or below
	/// this build's; a repeated name takes the later code. m_strLastVersionName ends up as the last
	/// such line in file order. A download error sets m_bError and adds nothing.
	/// </summary>
	IEnumerator _CheckVersion()
	{
		WWW www = new WWW(RUtil.GetPatchServerURL() + "/patch.txt");

		if (DevelopInfo.m_bPatchLog) Debug.Log(" -- 버전 - " + www.url + " 에서 받아오는중.. ");

		yield return www;

		if (www.error != null)
		{
			m_bError = true;
			yield break;
		}

		if (www.isDone)
		{
			m_pTextParser.SetString(www.text);

			_TVerSion_Info	tVersion_Info   = new _TVerSion_Info();
			tVersion_Info.SetData(m_pTextParser);

			// The first record is read before the loop and each following one at the end of the
			// loop body.
			while (!m_pTextParser.EOF)
			{
				if (tVersion_Info.m_iVersionCode <= RUtil.GetVersionToNumber(DevelopInfo.ClientVersion()))
				{
					m_strLastVersionName = tVersion_Info.m_strVersionName;
					if (!m_mapVersion_Info.ContainsKey(tVersion_Info.m_strVersionName))
					{
						m_mapVersion_Info.Add(tVersion_Info.m_strVersionName, tVersion_Info.m_iVersionCode);
					}
					else
					{
						m_mapVersion_Info[tVersion_Info.m_strVersionName] = tVersion_Info.m_iVersionCode;
					}
				}
				
				tVersion_Info.SetData(m_pTextParser);
			}
		}
		
		m_bIsVersion_Check = true;
	}
	#endregion

	#region Make Patch List
	/// <summary>
	/// Starting at the enumerator's current version and going on to the end, fetches each version's
	/// _patch.txt, which opens with its version name followed by file name and size pairs. Files
	/// are stored under their name with that version's name and code, so a file listed by several
	/// versions keeps the newest. Any fetch error sets m_bError and stops.
	/// </summary>
	IEnumerator _MakePatchList(Dictionary<string, int>.Enumerator	ePatchStartVer)
	{
		do
		{
			WWW www = new WWW(RUtil.GetPatchServerURL() + "/" + ePatchStartVer.Current.Key + "/_patch.txt");

			yield return www;

			if (www.error != null)
			{
				Debug.LogError(www.url + " //// " + www.error);
				m_bError = true;
				yield break;
			}

            if (www.isDone)
            {
				m_pTextParser.SetString(www.text);

				// Checked only when patch logging is on; a mismatch is logged, not rejected.
				string strCheckVer			= m_pTextParser.ReadBlockString();

				if (DevelopInfo.m_bPatchLog)
				{
					if (strCheckVer != ePatchStartVer.Current.Key)
					{
						Debug.LogError("??????????????????????????Wrong Version Info?????????????????????????????????");
					}
				}

				_TVerSion_Info	tVerSion	= new _TVerSion_Info();
				tVerSion.m_strVersionName	= ePatchStartVer.Current.Key;
				tVerSion.m_iVersionCode		= ePatchStartVer.Current.Value;
				tVerSion.m_strFileName		= m_pTextParser.ReadBlockString();
				tVerSion.m_lFileSize		= m_pTextParser.ReadBlockLong();

				while (!m_pTextParser.EOF)
				{
					if (!m_mapPatchData.ContainsKey(tVerSion.m_strFileName))
					{
						m_mapPatchData.Add(tVerSion.m_strFileName, tVerSion);
					}
					else
					{
						m_mapPatchData[tVerSion.m_strFileName] = tVerSion;
					}
					tVerSion.m_strVersionName	= ePatchStartVer.Current.Key;
					tVerSion.m_iVersionCode		= ePatchStartVer.Current.Value;
					tVerSion.m_strFileName		= m_pTextParser.ReadBlockString();
					tVerSion.m_lFileSize		= m_pTextParser.ReadBlockLong();
				}
            }

		} while (ePatchStartVer.MoveNext());
		
		// Resume step: a file already recorded in PatchCache is skipped when its newest listing is
		// the version that was in progress. Example: if a patch stopped in version 1.0.3 after
		// a.ld was written, a.ld is dropped unless a later version lists it again.
		foreach(string strDownloadedFile in m_listDownloadedFile)
		{
			if( m_mapPatchData.ContainsKey(strDownloadedFile) )
			{
				if( m_mapPatchData[strDownloadedFile].m_strVersionName == m_strProgressVer )
				{
					m_mapPatchData.Remove(strDownloadedFile);
				}
			}
		}

		// Totals cover only the files still queued; m_lTotalDownloadSize grows as each one
		// finishes.
		m_lTotalSize				= 0;
		m_lTotalDownloadSize		= 0;

		foreach (var tVer in m_mapPatchData.Values)
		{
			m_iAllFileNum++;
			m_lTotalSize += tVer.m_lFileSize;
		}

		if (DevelopInfo.m_bPatchLog)
		{
			Debug.Log("Total Download Size is : " + m_lTotalSize);
		}
	}
	#endregion

	#region 번들 다운로드
	/// <summary>
	/// Downloads one queued file into PatchData, trying again until it succeeds, then raises the
	/// bundle's cache version and records the file in PatchCache.
	/// </summary>
	IEnumerator _DownloadBundle(_TVerSion_Info tVersion)
	{
		   
		// A file from a new version means every file of the previous version is done, because
		// files arrive in ascending code. That version is saved as CLIENT_VER, and PatchCache
		// restarts for the new one. An interrupted patch therefore resumes from CLIENT_VER and
		// skips the files listed in PatchCache.
		if (m_strPatchDone_Ver != tVersion.m_strVersionName)
		{
			PlayerPrefs.SetString("CLIENT_VER", m_strPatchDone_Ver);
			m_strPatchDone_Ver = tVersion.m_strVersionName;
			SetPatchProgressVersion(m_strPatchDone_Ver);
			yield return StartCoroutine(RUtil._WaitForSecound(0.1f));
		}

		string bundlePath = RUtil.GetPatchServerURL() + "/" + tVersion.m_strVersionName + "/" + tVersion.m_strFileName;
		string docPath    = m_strAppDataPath + tVersion.m_strFileName;

		// Rejects names that resolve outside PatchData, such as ../other.ld; such a file is
		// skipped without being recorded.
		if (!IsInsidePatchFolder(docPath))
		{
			Debug.LogError("Invalid patch file name : " + tVersion.m_strFileName);
			yield break;
		}

		// Set by the first downloaded file whose name does not contain the text bundle's name; the
		// field is static and is not reset here.
		if (!m_bIsCacheDeleted && !tVersion.m_strFileName.Contains(Info.GetTextBundleName()))
		{
			m_bIsCacheDeleted = true;
		}

		m_strNowDownloadFile = tVersion.m_strFileName;
		
		// PatchData may not exist yet on a first patch.
		if (!Directory.Exists(m_strAppDataPath))
		{
			Directory.CreateDirectory(m_strAppDataPath);
		}

		// Retries without limit: an error waits 0.5 seconds, and the continue goes to this loop's
		// always-true condition. Only a finished download reaches the break.
		do
		{
			var www = new WWW(bundlePath);
			yield return StartCoroutine(_ProgressWWW(www));

			if (www.error != null)
			{
				Debug.Log(www.error);
				yield return StartCoroutine(RUtil._WaitForSecound(0.5f));
				continue;
			}

			if (www.isDone)
			{
				// FileMode.Create replaces any older copy of the file.
				var fs = new FileStream(docPath, FileMode.Create);
				var w = new BinaryWriter(fs);
				w.Write(www.bytes);
				w.Close();
				fs.Close();
				w  = null;
				fs = null;
			}

			www.Dispose();
			www = null;

			break;
		} while(true);
		
		// The bundle name is the text before the first dot, so ui_main.ld registers ui_main, the
		// name LoadAsset looks up.
		string[] strBundleNames = tVersion.m_strFileName.Split('.');
		AddNewBundleInfo(strBundleNames[0], true);
		m_lTotalDownloadSize += m_mapPatchData[tVersion.m_strFileName].m_lFileSize;
		
		yield return StartCoroutine(RUtil._WaitForSecound(0.1f));

		// 다운로드 완료 파일 기록
		AddDownLoadedFile(tVersion.m_strFileName);
	}

	/// <summary>
	/// Resolves both paths to full form and requires the file path to start with the PatchData
	/// folder plus a separator, so a sibling folder whose name only begins with PatchData does not
	/// match. The comparison is ordinal and case-sensitive.
	/// </summary>
	private bool IsInsidePatchFolder(string strPath)
	{
		string strBase = Path.GetFullPath(m_strAppDataPath);
		// A trailing separator is added only when one is missing.
		if (!strBase.EndsWith(Path.DirectorySeparatorChar.ToString()) && !strBase.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
		{
			strBase += Path.DirectorySeparatorChar;
		}
		return Path.GetFullPath(strPath).StartsWith(strBase, StringComparison.Ordinal);
	}

	/// <summary>
	/// Counts the file as started. Until it finishes, m_fPer is set to the finished bytes plus this
	/// file's size times its progress, divided by the total. Example: a total of 1000, 400 bytes
	/// finished and a 200-byte file at 0.5 give (400 + 100) / 1000 = 0.5.
	/// </summary>
	IEnumerator _ProgressWWW(WWW pWWW)
	{
		m_iNowFileNum++;

		while (!pWWW.isDone)
		{
			float fFilePer       = (m_mapPatchData[m_strNowDownloadFile].m_lFileSize * pWWW.progress);
			long  lNowSize       = m_lTotalDownloadSize + (long)fFilePer;
			m_fPer			     = (float)lNowSize / (float)m_lTotalSize;

			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
	}
	#endregion

	/// <summary>
	/// Runs once per instance, since m_bDestroy is never cleared here. Unload(false) frees each
	/// bundle's data but keeps objects already loaded from it; then every record is dropped.
	/// </summary>
	public void UnloadAll()
	{
		if (m_bDestroy)
			return;

		m_bUnloadCompleted		= false;
		m_bDestroy				= true;

        foreach (var tBundle in m_mapAssetBundle.Values)
		{
			if (tBundle.pBundle != null)
			{
				tBundle.pBundle.Unload(false);
			}
		}
		
		m_bUnloadCompleted		= true;
		m_mapAssetBundle.Clear();
	}

	/// <summary>
	/// Non-blocking fetch meant to be polled. It returns false while the bundle is being destroyed
	/// or is not yet loaded, and starts LoadAsset on the first request or after a failed load has
	/// cleared bLoading. Once the bundle is loaded it returns true and adds a reference, even when
	/// no object of that name exists and pAtlas is null.
	/// </summary>
	public	bool        GetAtlas(string strBundleName, string strAtlasName, out UIAtlas pAtlas)
	{


		if (m_mapAssetBundle.ContainsKey(strBundleName))
		{
			var tBundle = m_mapAssetBundle[strBundleName];

			if (m_mapAssetBundle[strBundleName].bDestroying)
			{
				pAtlas = null;
				return false;
			}

			if(m_mapAssetBundle[strBundleName].pBundle == null)
			{
				if(m_mapAssetBundle[strBundleName].bLoading == false)
				{
					tBundle.bLoading = true;
					SetAssetBundle(strBundleName, tBundle);
					StartCoroutine(LoadAsset(strBundleName));
				}
				pAtlas = null;
				return false;
			}

			GameObject  pGameObject = tBundle.pBundle.Load(strAtlasName, typeof(GameObject)) as GameObject;
			tBundle.iReference += 1;
			SetAssetBundle(strBundleName, tBundle);

			if (pGameObject != null)
			{
				pAtlas = pGameObject.GetComponent<UIAtlas>(); // 나중에 프리팹에 이 스크립트가 붙을 수도 있으니 주의해야함.
			}
			else
			{
				pAtlas = null;
			}
		}
		else
		{
			// Untracked bundle: it is registered as loading, so later polls wait instead of
			// starting a second load.
			var tBundle			= new _TStructAssetBundle(strBundleName);
			tBundle.bLoading    = true;
			SetAssetBundle(strBundleName, tBundle);

			StartCoroutine(LoadAsset(strBundleName));
			pAtlas = null;
			return false;
		}

		return true;
	}

	/// <summary>
	/// Same polling contract as GetAtlas, for an AudioClip; true with a null clip means the bundle
	/// loaded but holds no clip of that name.
	/// </summary>
	public	bool		GetAudio(string strBundleName, string strAudioName, out AudioClip pAudio)
	{
		pAudio          = null;

		if (m_mapAssetBundle.ContainsKey(strBundleName))
		{
			var tBundle = m_mapAssetBundle[strBundleName];

			if (m_mapAssetBundle[strBundleName].bDestroying)
            {
                return false;
            }
            

			if (m_mapAssetBundle[strBundleName].pBundle == null)
            {
				if(m_mapAssetBundle[strBundleName].bLoading == false)
				{
					tBundle.bLoading = true;
					SetAssetBundle(strBundleName, tBundle);
					StartCoroutine(LoadAsset(strBundleName));
				}
                return false;
            }
            

			pAudio                           = tBundle.pBundle.Load(strAudioName, typeof(AudioClip)) as AudioClip;
			tBundle.iReference				+= 1;
			SetAssetBundle(strBundleName, tBundle);
		}
		else
		{
			var tBundle			= new _TStructAssetBundle(strBundleName);
			tBundle.bLoading    = true;
			SetAssetBundle(strBundleName, tBundle);

			StartCoroutine(LoadAsset(strBundleName));
			return false;
		}

		return true;
	}

	/// <summary>
	/// Starts loading a bundle ahead of use with one reference; does nothing if the bundle is
	/// already tracked.
	/// </summary>
	public void ReadAsset(string strBundleName)
	{
		if (!m_mapAssetBundle.ContainsKey(strBundleName))
		{
			var tBundle         = new _TStructAssetBundle(strBundleName);
			tBundle.bLoading    = true;
			tBundle.iReference  = 1;
			SetAssetBundle(strBundleName, tBundle);
			StartCoroutine(LoadAsset(strBundleName));
		}
	}
	
	/// <summary>
	/// Loads PatchData/&lt;name&gt;.ld into the bundle's record through the Unity cache. The record
	/// must already be in m_mapAssetBundle, and every caller adds it before starting this
	/// coroutine.
	/// </summary>
	IEnumerator LoadAsset(string strBundleName)
	{
		m_bLoading				= true;
		string strFullPath = string.Format("File://{0}/PatchData/{1}.ld", Application.persistentDataPath, strBundleName);
		//                                 패치에서 받은 파일이기 때문에 현재 위치는 persistent path 
		

		if (DevelopInfo.m_bPatchLog)
			Debug.Log(" ---------------s----- " + strBundleName);

		// 번들 버전을 받아온다. Deprecated되었지만 카피는 버전이 올라가지 않아도 Cache에 저장되기 때문에 그대로 유지한다.
		int iBundleVersion		= 2;
		// The version comes from BundleVersionInfo. A file on disk with no entry is registered
		// through AddNewBundleInfo, and 2 is used when neither the entry nor the file exists.
		if(m_mapBundleVersionInfo.ContainsKey(strBundleName))
		{
			iBundleVersion = m_mapBundleVersionInfo[strBundleName];
		}
		else
		{
			if(System.IO.File.Exists(string.Format("{0}/PatchData/{1}.ld", Application.persistentDataPath, strBundleName)))
			{
				iBundleVersion	= AddNewBundleInfo(strBundleName, false);
			}
		}

		// Works on a copy of the record and writes it back once the request ends.
		_TStructAssetBundle tBundle = m_mapAssetBundle[strBundleName];
		// One attempt normally ends the loop: success fills pBundle, and failure clears bLoading
		// and breaks so that the next GetAtlas or GetAudio poll can start a new load. A request
		// that is not done repeats only while patch logging is off.
		while (tBundle.pBundle == null)
		{
			yield return new WaitForSeconds(0.1f);
			var pWWW            = WWW.LoadFromCacheOrDownload(strFullPath, iBundleVersion);
			yield return pWWW;

			if (pWWW.isDone)
			{
				if (string.IsNullOrEmpty(pWWW.error))
				{
					tBundle.pBundle   = pWWW.assetBundle;
					// Not Null
					if (tBundle.pBundle != null)
					{
						tBundle.bLoading = false;
					}

					if (DevelopInfo.m_bPatchLog)
						Debug.Log(strBundleName + "Read.. No Error:");
				}
				else
				{
					tBundle.bLoading = false;

					if (DevelopInfo.m_bPatchLog)
						Debug.Log("Error - " + pWWW.error);
				}

				if (tBundle.pBundle == null)
					tBundle.bLoading = false;
				m_mapAssetBundle[strBundleName] = tBundle;
				if (tBundle.pBundle == null)
					break;
			}
			else
			{
				if (DevelopInfo.m_bPatchLog)
				{
					Debug.Log(" --------Error----- " + strBundleName + "  " + pWWW.error);
					break;
				}
			}
		}
		
		if (DevelopInfo.m_bPatchLog)
			Debug.Log(" ---------------E----- " + strBundleName + "  ver " + iBundleVersion + " Bundle : " + tBundle.pBundle );
	
		m_bLoading				= false;
	}

	/// <summary>
	/// Synchronous fetch that returns true only when the object is found. A tracked bundle that is
	/// still loading gives false. An untracked one is opened from PatchData with CreateFromFile and
	/// tracked with zero references. Neither path adds a reference.
	/// </summary>
	public bool GetAssetByType(string strBundleName, string strAssetName, Type pType, out UnityEngine.Object pObj)
	{
		pObj				= null;
		bool bResult        = false;
		AssetBundle pBundle;

		if (m_mapAssetBundle.ContainsKey(strBundleName))
		{
			pBundle			= m_mapAssetBundle[strBundleName].pBundle;

			if (pBundle != null)
			{
				pObj        = pBundle.Load(strAssetName, pType);

				if (pObj != null)
				{
					bResult = true;
				}
			}
		}
		else // 리드되지 않은 어셋에 대한
		{
			pBundle         = AssetBundle.CreateFromFile(Application.persistentDataPath + "/PatchData/" + strBundleName + ".ld");
			if (pBundle		!= null)
			{
				var tStructAssetBundle    = new _TStructAssetBundle(strBundleName);
				tStructAssetBundle.pBundle = pBundle;
				SetAssetBundle(strBundleName, tStructAssetBundle);
				pObj            = pBundle.Load(strAssetName, pType);

				if (pObj        != null)
				{
					bResult     = true;
				}
			}
		}

		if (DevelopInfo.m_bPatchLog)
		{
			Debug.Log(string.Format("{0} / {1} ({2}) : {3}", strBundleName, strAssetName, pType, bResult));
		}

		return bResult;
	}

	// Robot Manager 에서 호출하게 만들었음
	public void SetRobotIcon(int iRobotIndex, UISprite pSprite)
	{
		StartCoroutine(_SetRobotIcon(iRobotIndex, pSprite));
	}

	/// <summary>
	/// Polls GetAtlas on the public_roboticon bundle every 0.01 seconds until it returns true, then
	/// shows the robot's icon sprite at its pixel size.
	/// </summary>
	private IEnumerator _SetRobotIcon(int iRobotIndex, UISprite pSprite)
	{
		_TSpriteRobot tRobot = Info.GetRobotManager().GetSpriteRobot(iRobotIndex);

		UIAtlas pAtlas;
		while(!GetAtlas("public_roboticon", tRobot.m_strIconAtlas, out pAtlas))
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		pSprite.atlas       = pAtlas;
		pSprite.spriteName  = tRobot.m_strIconName;
		pSprite.MakePixelPerfect();
	}

	public void SetRobotImage(int iRobotIndex, UISprite pSprite, float fAlpha = 1.0f)
	{
		StartCoroutine(_SetRobotImage(iRobotIndex, pSprite, fAlpha));
	}

	/// <summary>
	/// Uses a bundle named after the robot's sprite atlas, whose GameObject asset has that same
	/// name. An untracked bundle is read from PatchData into memory and created asynchronously, a
	/// frame at a time; a tracked one is used as stored. Either way a reference is added and the
	/// record saved.
	/// </summary>
	private IEnumerator _SetRobotImage(int iRobotIndex, UISprite pSprite, float fAlpha = 1.0f)
	{
		var tRobot    = Info.GetRobotManager().GetSpriteRobot(iRobotIndex);
		AssetBundleManager._TStructAssetBundle tBundle;

		if( m_mapAssetBundle.ContainsKey(tRobot.m_strSpriteAtlas))
        {
            tBundle  = m_mapAssetBundle[tRobot.m_strSpriteAtlas];
        }
        else
        {
            tBundle  = new _TStructAssetBundle(tRobot.m_strSpriteAtlas);

            string strFullPath				= string.Format("{0}/PatchData/{1}.ld", Application.persistentDataPath, tRobot.m_strSpriteAtlas);
            byte[] byteBundleData			= System.IO.File.ReadAllBytes(strFullPath);

            // unity bug. if you use assetbundle.loadfrommemory, then unity doesn't release temporary meory
            AssetBundleCreateRequest pAssetBundleCreateRequest	= AssetBundle.CreateFromMemory(byteBundleData);
			
            while(!pAssetBundleCreateRequest.isDone)
            {
                yield return new WaitForEndOfFrame();
            }               
            // tweek :  assetbundle.unload은  asset bundle을 unload하는 거지 assetbundle request를 unload하는게 아니다.
            tBundle.pBundle = pAssetBundleCreateRequest.assetBundle;
        }

		GameObject pObj                     = tBundle.pBundle.Load(tRobot.m_strSpriteAtlas, typeof(GameObject)) as GameObject;
		tBundle.iReference					+= 1;
        SetAssetBundle(tRobot.m_strSpriteAtlas, tBundle);

		UIAtlas pAtlas;
		if (pObj != null)
		{
			pAtlas = pObj.GetComponent<UIAtlas>(); // 나중에 프리팹에 이 스크립트가 붙을 수도 있으니 주의해야함.
		}
		else
		{
			pAtlas = null;
		}

		// A missing atlas object leaves the sprite with a null atlas.
		pSprite.atlas       = pAtlas;
		pSprite.spriteName  = tRobot.m_strSpriteName;
		pSprite.MakePixelPerfect();
		pSprite.alpha       = fAlpha;
	}

	// Captin Image 로드  
	public void SetCaptinImage(int iCaptinIndex, UISprite pSprite)
	{
        StartCoroutine(_SetCaptinImage(iCaptinIndex, pSprite));
	}

	/// <summary>
	/// Same polling as _SetRobotIcon, on the lobby_operator bundle for the operator's atlas and
	/// sprite, with alpha reset to 1.
	/// </summary>
	private IEnumerator _SetCaptinImage(int iCaptinIndex, UISprite pSprite)
	{
		var m_tOperator = Info_Operator_Manager.GetOperatorData(iCaptinIndex);
	
		UIAtlas pAtlas;
		while(!GetAtlas("lobby_operator", m_tOperator.m_strAtlas_Info, out pAtlas))
		{
			yield return StartCoroutine(RUtil._WaitForSecound(0.01f));
		}
		pSprite.atlas       = pAtlas;
		pSprite.spriteName  = m_tOperator.m_strSprite_Info;
		pSprite.MakePixelPerfect();
		pSprite.alpha       = 1.0f;
	}

	#region Patch True Progress
	public int GetNowFileNum()
	{
		return m_iNowFileNum;
	}

	public int GetAllFileNum()
	{
		return m_iAllFileNum;
	}

	private string				m_strProgressVer;
	private GameObject			m_pGameObjectTextParser;
	/// <summary>
	/// Reads PatchCache: the first block is the version in progress, and the rest are its files
	/// already written. A temporary GameObject hosts the TextParser and is destroyed afterwards. A
	/// missing file leaves the list empty and m_strProgressVer unchanged.
	/// </summary>
	private void LoadPatchProgressData()
	{
		m_listDownloadedFile.Clear();

		string versionInfoPath			= Application.persistentDataPath + "/PatchCache";

		if (System.IO.File.Exists(versionInfoPath))
		{
			m_pGameObjectTextParser     = new GameObject("TextParserForABM");
			var textParser              = m_pGameObjectTextParser.AddComponent<TextParser>();
			try
			{
				using (StreamReader file = new StreamReader(versionInfoPath))
				{
					textParser.SetString(file.ReadToEnd());
					m_strProgressVer		= textParser.ReadBlockString();
					string strVer			= textParser.ReadBlockString();
					while (!textParser.EOF)
					{
						m_listDownloadedFile.Add(strVer);
						strVer				= textParser.ReadBlockString();
					}
					
				}
			}
			catch (Exception)
			{
				//File read error. 
			}
		}
		
		DestroyImmediate(m_pGameObjectTextParser);
		m_pGameObjectTextParser = null;
	}
	
	/// <summary>
	/// Overwrites PatchCache with the version line followed by one downloaded file per line, the
	/// layout LoadPatchProgressData reads.
	/// </summary>
	private void SavePatchProgressData()
	{
		string versionInfoPath			= Application.persistentDataPath + "/PatchCache";
		var stringBuilder				= new System.Text.StringBuilder();
		
		stringBuilder.AppendLine(m_strProgressVer);
		foreach (string strFileName in m_listDownloadedFile)
		{
			stringBuilder.AppendLine(strFileName);
		}
		
		StreamWriter writer				= File.CreateText(versionInfoPath);
		writer.Write(stringBuilder.ToString());
		writer.Close();
	}
	
	/// <summary>
	/// Saves after every file, so an interruption loses at most the file being written.
	/// </summary>
	private void AddDownLoadedFile(string strFileName)
	{
		m_listDownloadedFile.Add(strFileName);
		
		SavePatchProgressData();
	}
	
	/// <summary>
	/// Starts a fresh record for a version with no files done yet.
	/// </summary>
	private void SetPatchProgressVersion(string strVersion)
	{		
		m_strProgressVer	= strVersion;
		m_listDownloadedFile.Clear();
		
		SavePatchProgressData();
	}
	
	private bool GetIsDownloadedFile(string strFileName)
	{
		return m_listDownloadedFile.Contains(strFileName);
	}
	#endregion
}
