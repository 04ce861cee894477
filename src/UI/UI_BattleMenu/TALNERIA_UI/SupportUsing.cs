/*
 * Runs a support panel that switches between a notice page and a mail page, fills their labels
 * from local text files, and sends the typed text to the server as notice or mail packets. Child
 * labels are looked up lazily by Initialize on the first click or load. Each send coroutine hands
 * a packet to the network manager, polls its shared m_bOK flag, then reads the parser's
 * m_bServerResult to show a colour-tagged status. m_bClick marks a single send in progress and
 * m_bSendWork marks a batch; while either is set, OnChildClick ignores every button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class SupportUsing : OnClick_Parent 
{
	#region UnityFunction

	#endregion
	
	#region Variable

	//공지사항
	Transform m_pTransNotice;
	UILabel m_pLabel_Text_0;
	UILabel m_pLabel_Text_1;
	UILabel m_pLabel_Text_2;
	UILabel m_pLabel_Langauge;

	UILabel m_pLabel_Message;

	//이메일
	Transform m_pTransEmail;
	UILabel m_pEmail_ID;
	UILabel m_pEmail_Type;
	UILabel m_pEmail_Count;
	UILabel m_pEmail_Message;

	/// <summary>
	/// Running log label that AddLog appends to and trims to its last 1000 characters.
	/// </summary>
	UILabel m_pMessage_Log;

	/// <summary>
	/// True from the start to the end of ChangeNotice or SendEMail. SendEMailAll polls it to learn
	/// when each send has finished.
	/// </summary>
	bool m_bClick = false;
	/// <summary>
	/// True for the whole of SendEMailAll, so single sends cannot start in the middle of a batch.
	/// </summary>
	bool m_bSendWork = false;

	bool m_bInitialize = false;

	#endregion

	/// <summary>
	/// Resolves every label by child path under this transform. If a path is missing, Find returns
	/// null and the chained GetComponent throws a NullReferenceException.
	/// </summary>
	void Initialize ()
	{
		m_pLabel_Message = transform.Find( "MainButton/Message" ).GetComponent<UILabel>();
		m_pMessage_Log = transform.Find( "MainButton/Log" ).GetComponent<UILabel>();
		

		//공지사항
		m_pTransNotice = transform.Find( "Notice" );
		m_pLabel_Text_0 = m_pTransNotice.Find( "Text0" ).GetComponent<UILabel>();
		m_pLabel_Text_1 = m_pTransNotice.Find( "Text1" ).GetComponent<UILabel>();
		m_pLabel_Text_2 = m_pTransNotice.Find( "Text2" ).GetComponent<UILabel>();
		m_pLabel_Langauge = m_pTransNotice.Find( "Langauge" ).GetComponent<UILabel>();

		// Shows the current language number from StringManager, which is -1 until something sets
		// it.
		m_pLabel_Langauge.text = StringManager.m_iLocal.ToString(); 

		//이메일
		m_pTransEmail = transform.Find( "E-Mail" );
		m_pEmail_ID = m_pTransEmail.Find( "ID" ).GetComponent<UILabel>();
		m_pEmail_Type = m_pTransEmail.Find( "Type" ).GetComponent<UILabel>();
		m_pEmail_Count = m_pTransEmail.Find( "Count" ).GetComponent<UILabel>();
		m_pEmail_Message = m_pTransEmail.Find( "Message" ).GetComponent<UILabel>();
		
		m_bInitialize = true;
	}

	/// <summary>
	/// Dispatches on the clicked child's name. The two busy flags are checked before Initialize, so
	/// a click during a send does nothing at all.
	/// </summary>
	public override void OnChildClick (string ObjectName)
	{
		if( m_bClick )
			return;

		if( m_bSendWork )
			return;


		if( m_bInitialize == false )
		{
			Initialize();
		}

		if( ObjectName == "EMail" )
		{
			m_pTransEmail.gameObject.SetActive( true );
			m_pTransNotice.gameObject.SetActive( false );
		}
		else if( ObjectName == "Notice" )
		{
			m_pTransEmail.gameObject.SetActive( false );
			m_pTransNotice.gameObject.SetActive( true );
		}
		//공지사항
		else if( ObjectName == "OK" )
		{
			StartCoroutine( ChangeNotice() );
		}
		else if( ObjectName == "Load" )
		{
			StartCoroutine( LoadText() );
		}
		else if( ObjectName == "0" )
		{
			// The language buttons only copy their own name ("0", "1" or "2") into the language
			// label.
			m_pLabel_Langauge.text = ObjectName;
		}
		else if( ObjectName == "1" )
		{
			m_pLabel_Langauge.text = ObjectName;
		}
		else if( ObjectName == "2" )
		{
			m_pLabel_Langauge.text = ObjectName;
		}
		//이메일
		else if( ObjectName == "OK_EMail" )
		{
			StartCoroutine( SendEMail() );
		}
		else if( ObjectName == "Load_EMail" )
		{
			StartCoroutine( LoadEmailText() );
		}
		else if( ObjectName == "OK_EMailAll" )
		{
			StartCoroutine( SendEMailAll() );
		}
	}

	IEnumerator ChangeNotice()
	{
		m_bClick = true;
		string[] strData = new string[3];

		// Each line is percent-encoded as UTF-8 before packing, so non-ASCII notice text travels
		// as plain ASCII.
		strData[0] = WWW.EscapeURL( m_pLabel_Text_0.text , Encoding.UTF8 );
		strData[1] = WWW.EscapeURL( m_pLabel_Text_1.text , Encoding.UTF8 );
		strData[2] = WWW.EscapeURL( m_pLabel_Text_2.text , Encoding.UTF8 );


		_TPacket sendPacket;

		sendPacket = GameManager.Instance.m_pPacketParser.Send_Notice( strData );

		GameManager.Instance.m_pNetworkManager.SendWork( sendPacket );
		
		m_pLabel_Message.text = "[00ff00]메시지 전송중..";
		
		// Polls the network manager's completion flag every 0.01 s. After that, a fixed 2 s pause
		// runs before the result flag is read.
		while( !GameManager.Instance.m_pNetworkManager.m_bOK )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ));
		}
		
		yield return StartCoroutine( RUtil._WaitForSecound( 2.0f ));

		if( GameManager.Instance.m_pPacketParser.m_bServerResult == false )
		{
			m_pLabel_Message.text = "[ff0000]메시지 전송실패";
		}
		else
		{
			m_pLabel_Message.text = "메시지 전송 완료";
		}

		m_bClick = false;
	}

	IEnumerator LoadText()
	{
		if( m_bInitialize == false )
		{
			Initialize();
		}

		// The three notice files load one after another, and each label is filled as soon as its
		// own file arrives.
		WWW www = new WWW( "file:///GameData/Notice0.txt" );
	
		yield return www;
		
		m_pLabel_Text_0.text = www.text;

		www = new WWW( "file:///GameData/Notice1.txt" );
		
		yield return www;
		
		m_pLabel_Text_1.text = www.text;


		www = new WWW( "file:///GameData/Notice2.txt" );
		
		yield return www;

		m_pLabel_Text_2.text = www.text;
	}

	IEnumerator SendEMail()
	{
		m_bClick = true;

		// Only the message body is escaped. The ID, type and count labels are passed to
		// Send_GMMail as they stand.
		string strData = WWW.EscapeURL( m_pEmail_Message.text , Encoding.UTF8 );

		_TPacket sendPacket;
		
		sendPacket = GameManager.Instance.m_pPacketParser.Send_GMMail( m_pEmail_ID.text, strData, m_pEmail_Type.text, m_pEmail_Count.text );
		
		GameManager.Instance.m_pNetworkManager.SendWork( sendPacket );
		
		m_pLabel_Message.text = "[00ff00]메시지 전송중..";
		
		while( !GameManager.Instance.m_pNetworkManager.m_bOK )
		{
			yield return StartCoroutine( RUtil._WaitForSecound( 0.01f ));
		}
		
		yield return StartCoroutine( RUtil._WaitForSecound( 2.0f ));
		
		if( GameManager.Instance.m_pPacketParser.m_bServerResult == false )
		{
			m_pLabel_Message.text = "[ff0000]메시지 전송실패";
			// Failures are logged with the ID in red, and the trailing tag switches the colour
			// back to white.
			AddLog( "[ff0000]메시지 전송실패 - ID :" + m_pEmail_ID.text + "[ffffff]" );
		}
		else
		{
			m_pLabel_Message.text = "메시지 전송 완료";
			AddLog( "메시지 전송완료 - ID :" + m_pEmail_ID.text );
		}

		m_bClick = false;
	}

	IEnumerator LoadEmailText()
	{
		if( m_bInitialize == false )
		{
			Initialize();
		}
		
		WWW www = new WWW( "file:///GameData/EMail.txt" );
		
		yield return www;

		m_pEmail_Message.text = www.text;
	}

	IEnumerator SendEMailAll()
	{
		m_bSendWork = true;

		WWW www = new WWW( "file:///GameData/EMail_ID.txt" );

		yield return www;

		string strText = www.text;

		// Splitting on '\n' leaves a '\r' at the end of CRLF lines. int.TryParse accepts that
		// trailing white space, so "123\r" still parses as 123.
		string[] strData = strText.Split( '\n' );
		        
        for( int i = 0 ; i < strData.Length ; ++i )
        {
        	int iData;
			// Lines that are not numbers are skipped, but the 1 s pause at the end of the loop
			// still runs for them.
			if( int.TryParse( strData[i], out iData ) )
			{
				// The parsed number is written back, so a line such as "007" is sent as ID "7".
				m_pEmail_ID.text = iData.ToString();

				m_pEmail_ID.color = new Color( 1.0f , 0.0f , 0.0f, 1.0f );

				// StartCoroutine runs SendEMail up to its first yield at once, so m_bClick is
				// already true when the wait loop below checks it.
				StartCoroutine( SendEMail() );

				while( m_bClick )
				{
					yield return StartCoroutine( RUtil._WaitForSecound( 0.1f ));
				}

				m_pEmail_ID.color = new Color( 1.0f , 1.0f , 1.0f , 1.0f );
			}

			yield return StartCoroutine( RUtil._WaitForSecound( 1.0f ) );
        }

		AddLog( "전체메시지 전송종료" );

        m_bSendWork = false;
    }
	    
	/// <summary>
	/// Example: if the log reaches 1020 characters, Substring(20, 1000) keeps only the newest 1000
	/// characters.
	/// </summary>
	void AddLog( string strLog )
	{
		m_pMessage_Log.text += "\n" + strLog;
		
		if( m_pMessage_Log.text.Length > 1000 )
		{
			m_pMessage_Log.text = m_pMessage_Log.text.Substring( m_pMessage_Log.text.Length - 1000, 1000 );
		}
	}
}
