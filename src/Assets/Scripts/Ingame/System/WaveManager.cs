/*
 * Holds one captain cut-in record read from a TextParser as five block ints in order: skill index,
 * count, then three text indices.
 */
using UnityEngine;

public struct _TCaptin_Cutin_Data
{
    public int m_iSkillIndex;
    public int m_iCount;
    public int[] m_iTextIndex;

    public void GetFromTextParser(TextParser pParser)
    {
        m_iTextIndex = new int[3];

        m_iSkillIndex = pParser.ReadBlockInt();
        m_iCount = pParser.ReadBlockInt();

        for (int i = 0; i < 3; i++)
        {
            m_iTextIndex[i] = pParser.ReadBlockInt();
        }
    }
}
