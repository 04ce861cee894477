/*
 * Stamps each line with the local time as HH:mm:ss, keeps it in memory in m_listLog and echoes it
 * to the Unity console.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 플레이 로그 (테스트/개발 버전에서만 GameManager.AddLog 가 부른다)
public class LogManager : MonoBehaviour
{
    public List<string> m_listLog = new List<string>();

    public void AddLog(string strLog)
    {
        string strLine = string.Format("[{0:HH:mm:ss}] {1}", DateTime.Now, strLog);

        m_listLog.Add(strLine);
        Debug.Log(strLine);
    }
}
