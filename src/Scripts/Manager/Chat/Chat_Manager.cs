/*
 * Runs a TCP chat client inside a Unity component. It connects to port 6060 on the host named
 * after the last '/' of the game server address, sends a join message for the current channel and
 * keeps one receive loop going. Received bytes pile up in a 1024-byte buffer. Each complete
 * message at its front is framed by GetPacketLength, read through GetHeader and the
 * GetData/ShiftData readers, and then removed by shifting the remaining bytes down. Socket
 * callbacks mostly store values and raise flags, and FixedUpdate applies those flags to the
 * Lobby_Chatting view and starts the reconnect and gacha-text coroutines.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class Chat_Manager : MonoBehaviour
{
	/// <summary>
	/// Read cursor over a receive buffer: m_iItor is the next byte index the GetData readers take,
	/// and the two headers hold the 1-byte type and 2-byte value read by GetHeader.
	/// </summary>
	public struct _TChatPacket
	{
		public int m_iItor;
		public byte[] m_byteReciveData;
        public byte m_Header1;//1바이트
        public ushort m_Header2;//2바이트
		
		public _TChatPacket(byte[] rcvData)
		{
			m_iItor = 0;
			// Keeps a reference to the caller's array, so the cursor reads the live receive
			// buffer.
			m_byteReciveData = rcvData;
            m_Header1 = 0;
            m_Header2 = 0;
		}
	};
	
	/// <summary>
	/// Join message laid out as a 4-byte key, an 8-byte uid, a 2-byte channel and then the
	/// nickname's UTF-8 bytes with no length prefix; for nick "Bob" the message is 4+8+2+3 = 17
	/// bytes.
	/// </summary>
	public struct _TChatJoin
	{
		public byte[] key; // 4byte
		public long uid; // 8byte
		public ushort channel; // 2byte
		public string nick;
		public byte[] serializeData;

		public _TChatJoin (ushort joinChannel)
		{
			key = new byte[4];
			key [0] = 0x00; // placeholder
			key [1] = 0x00; // placeholder
			key [2] = 0x00; // placeholder
			key [3] = 0x00; // placeholder
			
			channel = joinChannel;

			nick = InfoMyChar.Info_Name;
			
			// If Info_UID does not parse, TryParse leaves uid at 0 and the join still goes out
			// with that value.
			Int64.TryParse (InfoMyChar.Info_UID, out uid);
			
			// Counts encoded bytes rather than characters, so nicknames with multi-byte UTF-8
			// characters still fill the array exactly.
			int iLength = 4 + 8 + 2 + UTF8Encoding.UTF8.GetBytes (nick).Length;
			
			serializeData = new byte[iLength];
			
			Serialize ();
		}
		
		void Serialize()
		{
			// A MemoryStream over a fixed array writes in place and cannot grow, so the fields
			// written must add up to the size computed in the constructor.
			MemoryStream ms = new MemoryStream(serializeData);
            
			var tempdata = key;
			ms.Write(tempdata, 0, tempdata.Length);
			
			tempdata = BitConverter.GetBytes(uid);
			// Reversing the BitConverter output puts the most significant byte first on
			// little-endian hosts, matching the reversed reads in ShiftData.
			Array.Reverse(tempdata);
			ms.Write(tempdata, 0, tempdata.Length);
			
			tempdata = BitConverter.GetBytes(channel);
			Array.Reverse(tempdata);
			ms.Write(tempdata, 0, tempdata.Length);
			
			tempdata = UTF8Encoding.UTF8.GetBytes(nick);
			ms.Write(tempdata, 0, tempdata.Length);

			ms.Close();
		}
	};
	
	// Recive packet data
	public struct _TChatData
	{
		public int m_iType;
		public uint m_iUID;
		public string m_strNick;
		public string m_strMessage;
	};
	
	public const int m_iPort = 6060;
	
	public Socket m_pSocket = null;
	
	public bool m_bIsInit = false;
	
	/// <summary>
	/// Bytes from index 0 up to m_iReciveLength are received but not yet consumed; connect, receive
	/// and framing all share this buffer.
	/// </summary>
	byte[] m_byteReciveData = new byte[1024];
	int m_iReciveLength = 0;	// 버퍼에 받아 둔 바이트 수
	
	/// <summary>
	/// These three flags are raised by socket callbacks or SetChannel and cleared by FixedUpdate,
	/// which then applies the change to the view.
	/// </summary>
	bool m_bIsNewContext = false;
	bool m_bIsNewChannel = false;
	bool m_bIsNewPopup = false;
	
	bool m_bIsStartConnect = false;
	/// <summary>
	/// Guards against starting a second reconnect coroutine; it is cleared by a successful connect,
	/// a failed connect attempt and Shutdown.
	/// </summary>
	bool m_bIsTryReConnect = false;
	
	public bool m_bIsConnected = false;
	
	/// <summary>
	/// Stays true until the first Shutdown, so FixedUpdate never tries to reconnect before a
	/// connection has been dropped once.
	/// </summary>
	bool m_bIsFirstConnect = true;
	
	List<string> m_listChatLog = new List<string> ();
	string m_strNewMessage;
	ushort m_sChannel;
	
	_TChatPacket m_tChatPacket;
	
	GameManager m_pGameManager;
	
	public Lobby_Chatting m_pLobby_Chatting;
	
	bool m_bIsChattingOn = false;
	
	String[] m_strNickList;
	int[] m_iRobotIndexList;
	int m_iAutoMessageGap;
	
	bool m_bIsAutoRunning = false;
	
	bool m_bIsNewGachaList = false;
	
	/// <summary>
	/// Runs only once: it builds the chat prefab next to this object, finds its Lobby_Chatting, and
	/// starts the first connection, which joins whatever m_sChannel holds at that moment.
	/// </summary>
	void Initialize ()
	{
		if (m_bIsInit)
			return;
		
		m_bIsInit = true;
		
		m_bIsChattingOn = true;
		
		m_pGameManager = GameManager.Instance;
		
		GameObject pChatting = Resources.Load ("Prefeb/Public/Chatting") as GameObject;
		
		GameObject pObject = Instantiate (pChatting) as GameObject;
		
		pObject.transform.parent = transform.parent;
		pObject.transform.localPosition = Vector3.zero;
		pObject.transform.localScale = Vector3.one;
		
		m_pLobby_Chatting = pObject.transform.Find ("Root/Camera/Anchor/Chatting").GetComponent<Lobby_Chatting> ();
		
		// 폰트 변경
		GameManager.Instance.m_pLocalizeManager.SetFont (gameObject);

		ConnectServer ();
	}
	
	void ConnectServer ()
	{
		try {
			string strServerUrl = string.Empty;
			
			int iGap = 0;
			// Finds the last '/' so only the trailing segment is resolved; for "a/b/c" the host is
			// "c".
			for (int i = InfoMyChar.Info_GameServer.Length - 1; i >= 0; i--) {
				if (InfoMyChar.Info_GameServer [i] == '/') {
					iGap = i;
					break;
				}
			}
			
			strServerUrl = InfoMyChar.Info_GameServer.Substring (iGap + 1);
			
			IPAddress ip = System.Net.Dns.GetHostAddresses (strServerUrl) [0];
			
			IPEndPoint ep = new IPEndPoint (ip, m_iPort);
			
			// 소캣이벤트 생성
			SocketAsyncEventArgs socketEventArg = new SocketAsyncEventArgs ();
			// 서버정보 설정
			socketEventArg.RemoteEndPoint = ep;
						
			// 접속이 완료 되었을 때 발생할 콜백 설정
			socketEventArg.Completed += new EventHandler<SocketAsyncEventArgs> (ConnectComplete);
						
			// 설정된 사이즈만큼 버퍼를 생성 한다
			socketEventArg.SetBuffer (m_byteReciveData, 0, 0);
						
			// 소캣 생성 함
			Socket newclient = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			
			// Both socket timeouts are set to 10000 milliseconds.
			newclient.SetSocketOption (SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 10000);
			newclient.SetSocketOption (SocketOptionLevel.Socket, SocketOptionName.SendTimeout, 10000);
						
			// 세팅된 이벤트로 접속시도 (바로 끝나면 이벤트가 오지 않음)
			if (!newclient.ConnectAsync (socketEventArg))
				ConnectComplete (newclient, socketEventArg);
		} catch (System.Exception e) {
			// On any failure the socket is dropped and the reconnect guard cleared, so FixedUpdate
			// may schedule another attempt on a later tick.
			if (DevelopInfo.m_bSocketLogShow) {
				Debug.Log (">>>>>>>>>>>>> Socket connect error! : " + e.ToString ());
			}
			
			m_pSocket = null;
			m_bIsTryReConnect = false;
		}
	}

	/// <summary>
	/// Builds the join message and sends it asynchronously; SendComplete ends the send, and an
	/// exception here closes the connection.
	/// </summary>
	void JoinChannel (ushort channel)
	{
		try {
			_TChatJoin tJoin = new _TChatJoin (channel);
			
			m_pSocket.BeginSend (tJoin.serializeData, 0, tJoin.serializeData.Length, SocketFlags.None, SendComplete, null);
		} catch (System.Exception e) {
			
			// 데이터 전송 실패시 채팅 on/off
			
			if (DevelopInfo.m_bSocketLogShow) {
				Debug.Log ("<><><><><><><><><><><><> soket has exception : " + e.Message);
			}
						
			Shutdown ();
		}
	}
	
	// 커넥트 성공
	void ConnectComplete (object sender, SocketAsyncEventArgs e)
	{
		
		// ConnectServer calls this directly when ConnectAsync finishes at once; otherwise the
		// Completed event calls it, and both pass the new socket as sender.
		m_pSocket = sender as Socket;
		
		if (m_pSocket.Connected) {
			// Resets the buffered count so bytes left from an earlier connection are discarded
			// before the receive loop starts.
			m_iReciveLength = 0;
			m_pSocket.BeginReceive (m_byteReciveData, 0, m_byteReciveData.Length, SocketFlags.None, ReceiveComplete, null);
			
			m_bIsConnected = true;
			
			m_bIsTryReConnect = false;
			
			// The join goes out after the first receive is posted, so the server's replies land in
			// the buffer.
			JoinChannel (m_sChannel);
		} else {
			Shutdown ();
		}
	}
	
	/// <summary>
	/// Only confirms the asynchronous send; an exception while ending it closes the connection.
	/// </summary>
	void SendComplete (IAsyncResult ar)
	{
		try {
			if (m_pSocket == null)
				return;
			
			int iLength = m_pSocket.EndSend (ar);
			
			if (iLength != 0) {
				if (DevelopInfo.m_bSocketLogShow) {
					Debug.Log ("Send success");
				}
			}
		} catch (System.Exception) {
			Shutdown ();
		}
	}
	
	/// <summary>
	/// Continues the receive loop: it adds new bytes to the buffer, handles every complete message
	/// at its front, then posts the next receive.
	/// </summary>
	void ReceiveComplete (IAsyncResult ar)
	{
		if (DevelopInfo.m_bSocketLogShow) {
			Debug.Log(" ************ ReceiveComplete");
		}
		
		try {
			if (m_pSocket == null)
				return;
			
			int iRecv = m_pSocket.EndReceive (ar);
			
			// A zero-byte read means the server closed the connection.
			if (iRecv == 0) {
				Shutdown ();
			} else {
				m_iReciveLength += iRecv;
				
				// 다 받은 메시지마다 하나씩 읽음
				int iPacketLength;
				// One read can hold several messages or only part of one; the loop stops at a
				// partial message and keeps it for the next read.
				while ((iPacketLength = GetPacketLength ()) > 0) {
					// The cursor starts at index 0 because messages already handled are shifted
					// out of the buffer.
					m_tChatPacket = new _TChatPacket (m_byteReciveData);
				
					GetHeader (ref m_tChatPacket);
				
					// channel change
					if (m_tChatPacket.m_Header1 == 99) {
						if (DevelopInfo.m_bSocketLogShow) {
							Debug.Log(" ************ Move channel to : " + m_tChatPacket.m_Header2);
						}
					
						// For type 99 the header value itself is the new channel and there is no
						// body.
						m_sChannel = m_tChatPacket.m_Header2;
	
						m_bIsNewChannel = true;
					} 
					else if (m_tChatPacket.m_Header1 == 2) {
						// gacha
					
						// uid
						long iUid = 0;
					
						// iDataCount
						uint iDataCount = 0;
					
						// strNick list length
						ushort sLength = 0;
					
						// Gacha body: 8-byte uid, 4-byte time value later used as the total
						// display duration, then a 2-byte entry count.
						GetData (ref m_tChatPacket, ref iUid);
						GetData (ref m_tChatPacket, ref iDataCount);
						GetData (ref m_tChatPacket, ref sLength);
					
						String[] strNickList = new String[sLength];
						int[] iRobotIndexList = new int[sLength];
					
						for (int i = 0; i < strNickList.Length; i++) {
							// nick length
							byte bNickLength = 0;
						
							// nick 
							string strNick = string.Empty;
						
							// robot index
							ushort sRobotIndex = 0;
						
						
							// Each entry is a 1-byte nickname length, the nickname bytes and a
							// 2-byte robot index.
							GetData (ref m_tChatPacket, ref bNickLength);
							GetData (ref m_tChatPacket, ref strNick, bNickLength);
							GetData (ref m_tChatPacket, ref sRobotIndex);
						
							if (DevelopInfo.m_bSocketLogShow) {
								Debug.Log ( string.Format( "{0}, {1}, {2}", strNick, sRobotIndex, iDataCount));
							}
						
							strNickList [i] = strNick;
							iRobotIndexList [i] = sRobotIndex;
						}
					
						AutoGachaText (strNickList, iRobotIndexList, (int)iDataCount);
					} else {
					
						// For every other type the header value is the body length, and the body
						// holds a 4-byte uid, then a length-prefixed nickname and a
						// length-prefixed message.
						ushort iDataLength = m_tChatPacket.m_Header2;
					
						byte[] bLength = new byte[2];
								
						_TChatData tData = new _TChatData ();

						tData.m_iType = m_tChatPacket.m_Header1;
					
						GetData (ref m_tChatPacket, ref tData.m_iUID);
					
						GetData (ref m_tChatPacket, ref bLength [0]);
						GetData (ref m_tChatPacket, ref tData.m_strNick, bLength [0]);
					
						GetData (ref m_tChatPacket, ref bLength [1]);
						GetData (ref m_tChatPacket, ref tData.m_strMessage, bLength [1]);
					
						if (DevelopInfo.m_bSocketLogShow) {
							Debug.Log ( string.Format("> > > > > > > > > > > recive type : {0}", tData.m_iType));
							Debug.Log ( string.Format("> > > > > > > > > > > recive data length : {0}", iDataLength));
							Debug.Log ( string.Format("> > > > > > > > > > > recive uid : {0}", tData.m_iUID));
 
							Debug.Log ( string.Format("> > > > > > > > > > > recive nickname length : {0}", bLength [0]));
							Debug.Log ( string.Format("> > > > > > > > > > > recive nickname : {0}", tData.m_strNick));
						
							Debug.Log ( string.Format("> > > > > > > > > > > recive message length : {0}", bLength [1]));
							Debug.Log ( string.Format("> > > > > > > > > > > recive message : {0}", tData.m_strMessage));
						}

						AddListText (tData.m_strNick, tData.m_strMessage, tData.m_iType);
					}
					
					// Drops the handled message by moving the rest to the front; with 40 bytes
					// buffered and a 25-byte message, 15 bytes move from index 25 to 0.
					m_iReciveLength -= iPacketLength;
					Array.Copy (m_byteReciveData, iPacketLength, m_byteReciveData, 0, m_iReciveLength);
				}
				
				// The next read appends after the bytes kept and may only fill the space left in
				// the buffer.
				m_pSocket.BeginReceive (m_byteReciveData, m_iReciveLength, m_byteReciveData.Length - m_iReciveLength, SocketFlags.None, ReceiveComplete, null);
			}
		} catch (System.Exception e) {
						
			// 리시브 실패시 무조건 꺼짐
			Debug.Log ( e.Message );
			
			// After any exception the connection is closed, and FixedUpdate can reconnect later.
			Shutdown ();
		}
	}
	
	/// <summary>
	/// Runs on the main thread and applies what the socket callbacks stored, so the view is only
	/// touched here and from the public methods.
	/// </summary>
	void FixedUpdate ()
	{
		if (!m_bIsChattingOn) {
			return;
		}

		if (m_bIsNewChannel) {
			m_bIsNewChannel = false;
			
			m_pLobby_Chatting.SetChannel (m_sChannel);
		}
		
		if (m_bIsNewContext) {
			m_bIsNewContext = false;
			
			// Context 생성
			StringBuilder tStringBuilder = new StringBuilder ();
		
			foreach (string strText in m_listChatLog) {
				tStringBuilder.AppendLine (strText);
			}

			string strContext = tStringBuilder.ToString ();
			
			// Removes the final character added by AppendLine so the text does not end with a line
			// break.
			strContext = strContext.Substring (0, strContext.Length - 1);
			
			m_pLobby_Chatting.SetContext (strContext);
		}
		
		if (m_bIsNewPopup) {
			m_bIsNewPopup = false;
			
			m_pLobby_Chatting.ShowPopup (m_strNewMessage, 3.0f);
		}
		
		// A reconnect starts only after StartChatting, once a connection has dropped, and while no
		// other attempt is running.
		if (!m_bIsFirstConnect) {
			// try reconnect 
			if (m_pSocket == null || !m_pSocket.Connected) {
				if (m_bIsStartConnect && !m_bIsTryReConnect) {
					m_bIsTryReConnect = true;
					
					StartCoroutine (_TryReConnect ());
				}
			}
		}
		
		// 서버에서 받은 뽑기 보여주기
		if (m_bIsNewGachaList) {
			// Sets the running flag before starting the coroutine, since the display loop waits
			// only while the flag is true.
			m_bIsNewGachaList = false;	
			m_bIsAutoRunning = true;
			
			StartCoroutine (_AutoGachaText ());
		}
	}
	
	// 채팅창 켬
	public void ChattingOn ()
	{
		m_bIsChattingOn = true;
	}
	
	// 채팅창 끔
	public void ChattingOff ()
	{	
		// Turning chat off also stops FixedUpdate, so no reconnect happens until ChattingOn.
		m_bIsChattingOn = false;
		
		Shutdown ();
	}
	
	/// <summary>
	/// Stores the line for the popup, shows the popup only when the window is closed, and trims the
	/// oldest lines past Info.GetMaxChattingListCount.
	/// </summary>
	void AddListText (string strNickName, string strText, int iType)
	{
		// 신규 등록
		m_strNewMessage = string.Format ("{0} : {1}", strNickName, strText);
		
		if (!m_pLobby_Chatting.GetIsOpen ()) {
			m_bIsNewPopup = true;
		}
		
		m_listChatLog.Add (m_strNewMessage);
		
		while (m_listChatLog.Count > Info.GetMaxChattingListCount ()) {
			m_listChatLog.RemoveAt (0);
		}
		
		m_bIsNewContext = true;
	}
	
	/// <summary>
	/// Updates the view right away and also raises the flag, so FixedUpdate sets the same channel
	/// again on its next tick.
	/// </summary>
	public void SetChannel (bool bSuccece, ushort sChannel = 0)
	{
		m_sChannel = sChannel;
		m_bIsNewChannel = true;

		string strUserName = StringManager.GetGameString (530);
		string strText = string.Empty;

		if (bSuccece) {
			strText = StringManager.GetGameString (528);
			// On success the channel number goes into the localized format string.
			strText = string.Format (strText, m_sChannel);
		} else {
			strText = StringManager.GetGameString (529);
		}
		
		AddListText (strUserName, strText, 0);
		
		m_pLobby_Chatting.SetChannel (m_sChannel);
	}

	// 대부분의 메뉴창에서 
	// 맨 마지막 프레임에서 다음창의 NewIn 해주는데 적용됨.
	public void OpenChatWnd ()
	{
		// Reports online only when a socket exists and is connected.
		Initialize();
		
		bool bIsOnline = true;
		
		// 솔로일 때는 접속실패..
		if (m_pSocket == null || !m_pSocket.Connected) {
			bIsOnline = false;
		}
		
		m_pLobby_Chatting.OpenBox (bIsOnline);
	}
	
	/// <summary>
	/// Channel 10 is set before Initialize so the first join uses it; later calls only set the
	/// channel and the start flag, because Initialize returns early.
	/// </summary>
	public void StartChatting ()
	{
		// 10번으로 고정 (접속이 바로 끝나면 Initialize 안에서 채널에 들어감)
		m_sChannel = 10;
		
		Initialize ();
		
		m_bIsStartConnect = true;
	}
	
	public bool GetIsStart ()
	{
		return m_bIsStartConnect;
	}

	// 버퍼 앞의 메시지를 다 받았으면 그 길이, 아니면 0
	int GetPacketLength ()
	{
		// Three bytes are needed before the header can be read.
		if (m_iReciveLength < 3)
			return 0;
		
		_TChatPacket tPacket = new _TChatPacket (m_byteReciveData);
		GetHeader (ref tPacket);
		
		// 채팅은 헤더2 가 데이터 길이
		int iLength = 3 + tPacket.m_Header2;
		
		// Examples: a chat header with value 20 gives 23 bytes, and type 99 is always 3 bytes.
		if (tPacket.m_Header1 == 99) {
			iLength = 3;
		} else if (tPacket.m_Header1 == 2) {
			// 뽑기 : uid 8, 시간 4, 개수 2, 개수만큼 (닉네임 길이 1, 닉네임, 로봇 인덱스 2)
			iLength = 3 + 8 + 4 + 2;
			// Gacha messages are 17 fixed bytes, and each entry then adds 1 + nickname length + 2;
			// with 2 entries whose nicknames are 3 and 5 bytes, 17+6+8 = 31.
			if (m_iReciveLength < iLength)
				return 0;
			
			ushort sCount = 0;
			tPacket.m_iItor = 3 + 8 + 4;
			GetData (ref tPacket, ref sCount);
			for (int i = 0; i < sCount; i++) {
				// Returns 0 while the next entry's length byte has not arrived yet.
				if (m_iReciveLength <= iLength)
					return 0;
				iLength += 1 + m_byteReciveData [iLength] + 2;
			}
		}
		
		return (m_iReciveLength < iLength) ? 0 : iLength;
	}
	
	/// <summary>
	/// Reads the 1-byte type and 2-byte value, leaving the cursor at the body's first byte, index
	/// 3.
	/// </summary>
	void GetHeader (ref _TChatPacket tChatPacket)
	{
		GetData (ref tChatPacket, ref tChatPacket.m_Header1);
		GetData (ref tChatPacket, ref tChatPacket.m_Header2);
	}
	
	bool GetData (ref _TChatPacket tChatPacket, ref byte tData)
	{
		tData = tChatPacket.m_byteReciveData [tChatPacket.m_iItor];
		tChatPacket.m_iItor += 1;
		return true;
	}
	
	/// <summary>
	/// ShiftData reverses the bytes, so they are read most significant first; 0x00 0x14 gives 20.
	/// </summary>
	bool GetData (ref _TChatPacket tChatPacket, ref ushort tData)
	{
		byte[] temp = ShiftData (ref tChatPacket, 2);
		tData = (ushort)BitConverter.ToInt16 (temp, 0);
		return true;
	}
	
	bool GetData (ref _TChatPacket tChatPacket, ref uint tData)
	{
		byte[] temp = ShiftData (ref tChatPacket, 4);
		tData = (uint)BitConverter.ToInt32 (temp, 0);
		return true;
	}
	
	bool GetData (ref _TChatPacket tChatPacket, ref long tData)
	{
		byte[] temp = ShiftData (ref tChatPacket, 8);
		tData = BitConverter.ToInt64 (temp, 0);
		return true;
	}
		
	/// <summary>
	/// Strings are read without reversal, decoded as UTF-8 and cut at the first NUL, so padded
	/// fields come back shorter than their byte length.
	/// </summary>
	bool GetData (ref _TChatPacket tChatPacket, ref string tData, int iLength)
	{
		byte[] temp = ShiftData (ref tChatPacket, iLength, false);
		tData = Encoding.UTF8.GetString (temp);
		
		string strReturn = string.Empty;
		
		for (int i = 0; i < tData.Length; i++) {
			if (tData [i] == '\0') {
				break;
			}
			
			strReturn += tData [i];
		}
		
		tData = strReturn;
		
		return true;
	}
	
	/// <summary>
	/// Copies iLength bytes starting at the cursor and moves the cursor past them.
	/// </summary>
	byte[] ShiftData (ref _TChatPacket tChatPacket, int iLength, bool bReverse = true)
	{
		byte[] tempArr = new byte[iLength];
		
		for (int i = 0; i < iLength; i++) {
			tempArr [i] = tChatPacket.m_byteReciveData [i + tChatPacket.m_iItor];
		}
	
		tChatPacket.m_iItor += iLength;
		
		if (bReverse) {
			Array.Reverse (tempArr);
		}
		
		return tempArr;
	}
	
	void Shutdown ()
	{
		if (DevelopInfo.m_bSocketLogShow) {
			Debug.Log (">*>*>*>*>*>*>*>*>*>*>*> soket shut down !!!!!!!!!!!!!!");
		}
		
		if (m_pSocket != null && m_pSocket.Connected) {
			m_pSocket.Shutdown (SocketShutdown.Both);
		}
		
		m_bIsConnected = false;
		m_bIsTryReConnect = false;
		
		// Clearing this enables the reconnect logic in FixedUpdate from now on.
		m_bIsFirstConnect = false;
		
		m_pSocket = null;
	}
	
	/// <summary>
	/// Waits until ConnectComplete sets a socket or a failure clears the reconnect guard, which
	/// keeps this coroutine from running forever after a failed attempt.
	/// </summary>
	IEnumerator _TryReConnect ()
	{
		ConnectServer ();
		
		while (m_pSocket == null && m_bIsTryReConnect) {
			yield return StartCoroutine ( RUtil._WaitForSecound (0.01f) );
		}
	}
	
	void OnDestroy ()
	{
		if (DevelopInfo.m_bSocketLogShow) {
			Debug.Log ("Chat Server Out");
		}

		Shutdown ();
	}
	
	/// <summary>
	/// Initialize runs first so the view exists before it is refreshed.
	/// </summary>
	public void RefreshStaticText ()
	{
		Initialize ();
		
		m_pLobby_Chatting.RefreshStaticText ();
	}
	
	///////자동 뽑기 텍스트 출력//////////////////////////
	
	void AutoGachaText (String[] strNickList, int[] iRobotIndexList, int iGap)
	{
		m_strNickList = strNickList;
		m_iRobotIndexList = iRobotIndexList;
		m_iAutoMessageGap = iGap;
		
		// Clearing the running flag lets an earlier display loop's wait end; the new-list flag
		// hands the list to FixedUpdate.
		m_bIsAutoRunning = false;
		m_bIsNewGachaList = true;
	}
	
	IEnumerator _AutoGachaText ()
	{
		// Spreads the total time evenly across the entries; 30 over 3 nicknames gives 10 seconds
		// between lines, since Time.deltaTime is in seconds.
		float fGap = (float)m_iAutoMessageGap / m_strNickList.Length;
		
		for (int i = 0; i < m_strNickList.Length; i++) {
			_TInfoRobot tInfoRobot = Info.GetRobotManager ().GetRobot (m_iRobotIndexList[i] );
			
			string strFormat = StringManager.GetGameString (534);
			strFormat = string.Format (strFormat, m_strNickList [i], tInfoRobot.m_iRare, tInfoRobot.GetRobotName ());
			
			AddListText (StringManager.GetGameString (530), strFormat, 2);
			
			float fDt = 0.0f;
			float fEt = fGap;
			
			// Adds frame time until the gap has passed or the running flag is cleared.
			while (fDt < fEt && m_bIsAutoRunning) {
				yield return new WaitForEndOfFrame ();
				fDt += Time.deltaTime;
			}
		}
		
		m_bIsAutoRunning = false;
	}
	
	public bool GetIsOpen ()
	{
		// Initialize runs first so the view exists before it is asked.
		Initialize ();
		
		return m_pLobby_Chatting.GetIsOpen ();
	}
}
