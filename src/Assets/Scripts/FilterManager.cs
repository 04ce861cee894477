/*
 * Masks banned words in nicknames and chat messages. Initialize reads two text resources through a
 * temporary TextParser component and stores each entry lowercased in a map bucketed by its
 * lowercase first character. The check methods compare a lowercased copy of the input against
 * those buckets and replace every match with "***" at the same positions in the original text.
 * Until Initialize has completed, both checks return their input unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class FilterManager
{
    // 내부 필터링
    private bool m_bInitialize = false;

    /// <summary>
    /// Buckets are keyed by lowercase first character, and a bucket is searched only if its
    /// character appears in the input.
    /// </summary>
    private Dictionary<string, List<string>> m_mapMessageFilter = new Dictionary<string, List<string>>();
    private Dictionary<string, List<string>> m_mapNicknameFilter = new Dictionary<string, List<string>>();

    /// <summary>
    /// Substring(0, 1) requires a non-empty entry; for example, "Foo" is stored as "foo" in the "f"
    /// bucket.
    /// </summary>
    private void AddMessageFilterString(string strFilterData)
    {
        string strDataFirst = strFilterData.Substring(0, 1);
        strDataFirst = strDataFirst.ToLower();

        List<string> lNameList = null;

        if (m_mapMessageFilter.ContainsKey(strDataFirst))
        {
            lNameList = m_mapMessageFilter[strDataFirst];
            lNameList.Add(strFilterData.ToLower());
            m_mapMessageFilter[strDataFirst] = lNameList;
        }
        else
        {
            lNameList = new List<string>();
            lNameList.Add(strFilterData.ToLower());
            m_mapMessageFilter.Add(strDataFirst, lNameList);
        }
    }

    /// <summary>
    /// Same bucketing as AddMessageFilterString, for the nickname map.
    /// </summary>
    private void AddNicknameFilterString(string strFilterData)
    {
        string strDataFirst = strFilterData.Substring(0, 1);
        strDataFirst = strDataFirst.ToLower();

        List<string> lNameList = null;

        if (m_mapNicknameFilter.ContainsKey(strDataFirst))
        {
            lNameList = m_mapNicknameFilter[strDataFirst];
            lNameList.Add(strFilterData.ToLower());
            m_mapNicknameFilter[strDataFirst] = lNameList;
        }
        else
        {
            lNameList = new List<string>();
            lNameList.Add(strFilterData.ToLower());
            m_mapNicknameFilter.Add(strDataFirst, lNameList);
        }
    }

    public FilterManager()
    {
    }

    public void Initialize()
    {
        if (m_bInitialize)
        {
            return;
        }

        // 임시로 오브젝트 만듬
        GameObject kObj = new GameObject("TempObj");
        TextParser kParser = null;
        kParser = kObj.AddComponent("TextParser") as TextParser;

        TextAsset kTextMessage = Resources.Load("Text/FilterMessage", typeof(TextAsset)) as TextAsset;
        kParser.SetString(kTextMessage.text);
        string strData = string.Empty;

        // The first block is read before the loop, so the block returned by the read that sets EOF
        // is never added.
        strData = kParser.ReadBlockString();
        while(!kParser.EOF)
        {
            AddMessageFilterString(strData);
            strData = kParser.ReadBlockString();
        }

        TextAsset kTextName = Resources.Load("Text/FilterCharName", typeof(TextAsset)) as TextAsset;
        // The same parser is reused by resetting its input string.
        kParser.SetString(kTextName.text);
        strData = kParser.ReadBlockString();
        while (!kParser.EOF)
        {
            AddNicknameFilterString(strData);
            strData = kParser.ReadBlockString();
        }

        GameObject.Destroy(kObj);

        // The flag is set only after both lists load; if a load throws, the checks keep passing
        // text through and Initialize can run again.
        m_bInitialize = true;
    }

    public void CheckNicknameString(string strData, out string strChangeData)
    {
        if (!m_bInitialize)
        {
            strChangeData = strData;
            return;
        }

        // Matching runs on a lowercased copy; ToLower keeps the string length, so indices found
        // there apply to strData as well.
        string strDataLower = strData.ToLower();

        int iIndex = -1;

        foreach (string kKey in m_mapNicknameFilter.Keys)
        {
            if (strDataLower.Contains(kKey))
            {
                List<string> lData = m_mapNicknameFilter[kKey];
                for (int i = 0; i < lData.Count; i++)
                {
                    if(strDataLower.Contains(lData[i]))
                    {
                        // Each occurrence is replaced by "***" in both strings, whatever the
                        // word's length, and the next search starts after the inserted mask; for
                        // example, "Bad bad" with "bad" gives "*** ***".
                        iIndex = strDataLower.IndexOf(lData[i]);
                        while (iIndex >= 0)
                        {
                            strDataLower = strDataLower.Remove(iIndex, lData[i].Length);
                            strDataLower = strDataLower.Insert(iIndex, "***");

                            strData = strData.Remove(iIndex, lData[i].Length);
                            strData = strData.Insert(iIndex, "***");

                            iIndex = strDataLower.IndexOf(lData[i], iIndex + 3);
                        }
                    }
                }
            }
        }

        strChangeData = strData;
    }

    /// <summary>
    /// Same masking as CheckNicknameString, run against the message word list.
    /// </summary>
    public void CheckMessageString(string strData, out string strChangeData)
    {
        if (!m_bInitialize)
        {
            strChangeData = strData;
            return;
        }

        string strDataLower = strData.ToLower();

        int iIndex = -1;

        foreach (string kKey in m_mapMessageFilter.Keys)
        {
            if (strDataLower.Contains(kKey))
            {
                List<string> lData = m_mapMessageFilter[kKey];
                for (int i = 0; i < lData.Count; i++)
                {
                    if (strDataLower.Contains(lData[i]))
                    {
                        iIndex = strDataLower.IndexOf(lData[i]);
                        while (iIndex >= 0)
                        {
                            strDataLower = strDataLower.Remove(iIndex, lData[i].Length);
                            strDataLower = strDataLower.Insert(iIndex, "***");

                            strData = strData.Remove(iIndex, lData[i].Length);
                            strData = strData.Insert(iIndex, "***");

                            iIndex = strDataLower.IndexOf(lData[i], iIndex + 3);
                        }
                    }
                }
            }
        }

        strChangeData = strData;
    }
}
