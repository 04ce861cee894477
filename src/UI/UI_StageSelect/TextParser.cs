/*
 * Reads delimited fields from a string held in a StringReader. A field ends at a tab, line feed,
 * NUL or CR, and each Read* call returns the next field converted to a type. SetString must be
 * called first; it resets EOF, and EOF is only set again when a read finds nothing left.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;
using System.Globalization;



public class TextParser : MonoBehaviour
{
	private string m_strBase;
	
	/// <summary>
	/// Starts true and stays true until SetString, so a caller looping on !EOF reads nothing before
	/// then.
	/// </summary>
	public	bool			EOF = true;
	StringReader	m_strReader = new StringReader( string.Empty );
	
	/// <summary>
	/// Closes the reader. SetString has to be called again before the next read.
	/// </summary>
	public void Clear()
	{
		m_strReader.Close();
		
		m_strBase = string.Empty;
		EOF = true;
	}
	
	public void JumpLine()
	{
		SkipRest();

		if( m_strReader.Peek() == -1 ){
			EOF = true;
		}
	}
	
	public void SkipRest()
	{
		if( m_strReader.Peek() == -1 ){
			EOF = true;
			return;
		}
		
		m_strReader.ReadLine();
	}
	
	public void SetString( string strBaseString )
	{
        EOF = false;
		
		m_strBase = strBaseString;
		m_strReader = new StringReader( m_strBase );
	}
    
	/// <summary>
	/// Returns "-1" and sets EOF when no characters remain. The two characters backslash and 'n'
	/// become a real newline. A backslash before any other character is kept together with that
	/// character.
	/// </summary>
	public string ReadBlockString()
	{
		if( m_strReader.Peek() == -1 )
		{
			EOF = true;
			return "-1";
		}

		StringBuilder pBuilder = new StringBuilder();

		char ch;
		
		while( m_strReader.Peek() != -1 )
		{
			ch = System.Convert.ToChar( m_strReader.Read() );
			
			if( ch == '\\' )
			{
				if( m_strReader.Peek() == -1 )
				{
					pBuilder.Append( '\\' );
					break;
				}
				else{
					ch = System.Convert.ToChar( m_strReader.Read() );
					
					if( ch == 'n' )
					{
						ch = '\n';		
					}
					else
					{
						pBuilder.Append( '\\' );
						
						// After a backslash, a tab or NUL ends the field, and the backslash stays
						// in the result.
						if( ch == '\t' || ch == 0x00 )
						{
							break;
						}
						else if( ch == '\r' )
						{
							// A CR ends the field and the next character is discarded. That next
							// character is expected to be the LF of a CRLF pair.
							m_strReader.Read();
							break;
						}
					}
				}
			}
			else
			{
				if( ch == '\t' || ch == 0x00 || ch == '\n' )
				{
					break;
				}
				else if( ch == '\r' )
				{
					m_strReader.Read();
					break;
				}
			}

			pBuilder.Append( ch );
		}
	
		return pBuilder.ToString();		
	}
	
	/// <summary>
	/// On failure it logs and returns 0. At the end of the data, the "-1" sentinel parses and -1 is
	/// returned.
	/// </summary>
	public int ReadBlockInt()
	{		
		int iResult = 0;
		
		string strRead = ReadBlockString();

		if( int.TryParse( strRead, out iResult ) )
		{
			return iResult;
		}
		
		Debug.Log ("Cant Convert To Number - " + strRead );
		return 0;
	}

	public long ReadBlockLong()
	{		
		long lResult = 0;
		
		string strRead = ReadBlockString();

		if( long.TryParse( strRead, out lResult ) )
		{
			return lResult;
		}
		
		Debug.Log ("Cant Convert To Long - " + strRead );
		return 0;
	}

	public float ReadBlockFloat()
	{		
		float fResult = 0.0f;
		
		string strRead = ReadBlockString();

		// InvariantCulture makes "1,234.5" read as 1234.5 whatever the device locale is.
		if( float.TryParse( strRead, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out fResult ) )
		{
			return fResult;
		}
		
		Debug.Log ("Cant Convert To Number - " + strRead );
		return 0.0f;
	}
}
