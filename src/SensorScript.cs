/*
 * Talks to a putting sensor over a serial port through a Java helper class reached with
 * AndroidJavaClass. StartSerial opens the port; if that fails, the handle stays null and every
 * send method and the per-frame reader do nothing. Outgoing commands are 8-byte frames: STX, a
 * command byte, four data bytes, an XOR checksum and ETX. FixedUpdate reads one queued incoming
 * entry per physics step, chooses a case by the command byte and updates public fields that other
 * scripts read, such as speed, distance, angle, readiness, mode and sleep state.
 */
using UnityEngine;

public class SensorScript : MonoBehaviour {

	private AndroidJavaClass mSerialport; // 동작식별(ㄴ 아두이노용)

	public enum MODE {
		NormalMode,
		SensorTestMode,
		SleepMode
	}
	public float mSpeed; // 초기값
	public float mDist; // 초기값
	public float mAngle; // 초기값
	/// <summary>
	/// Calibration offset set from outside, for example by the menu's angle option; Reset sets it
	/// back to 0.
	/// </summary>
	public float mAngle_modify;

	public bool isShot = false;
	public bool isReady = false;

	private byte STX = 0x02;
	private byte ETX = 0x03;

	private byte[] mSendData = new byte[8]; // 보낼 값
	private byte[] mData1 = new byte[2];
	private byte[] mData2 = new byte[2];

	public MODE m_mode = MODE.NormalMode;
	public bool m_bSleep = false;

	// 센서 초기화 함수
	public void Reset() {
		// 버퍼 지우
		if (mSerialport != null) {
			isShot = false;
			mSpeed = 0;
			mDist = 0;
			mAngle = 0;
			mAngle_modify = 0;
			
			while (true){
				// index = 값의 길이 가져옴
				int index = mSerialport.CallStatic<int>("GetIndex");
				if ( index > 0 )
				{
					mSerialport.CallStatic<int>("RemoveFirst");
				} else {
					break;
				}
			}
		}
	}
	
	/*
	 * AOS 센서
	 * From. Unity Sensor Code
	 */
	void FixedUpdate() {

		if (mSerialport != null) {
			// index = 값의 길이 가져옴
			int index = mSerialport.CallStatic<int>("GetIndex");
			
			if ( index > 0 )
			{
				// The command byte sits at offset 1, after STX. Data for each case is read from
				// offsets 2 to 5.
				byte cmd = mSerialport.CallStatic<byte>("GetByte", 1);
				Debug.Log ("=== mSerialport : "+index+" - "+cmd+" ===");
				switch (cmd) {
				
				case 0x10: // Device Ready
					Debug.Log ("== (Ack) Device Ready ===");
					break;
				case 0x11: // Mode Change
					Debug.Log ("== (Ack) Change Mode ===");
					byte mode_val = mSerialport.CallStatic<byte>("GetByte", 5);
					// An unrecognised mode byte leaves m_mode unchanged.
					switch (mode_val) {
					case 0x00:
						m_mode = MODE.NormalMode;
						break;
					case 0x01:
						m_mode = MODE.SensorTestMode;
						break;
					case 0x02:
						m_mode = MODE.SleepMode;
						break;
					}
					Debug.Log (m_mode);
					break;
				case 0x12: // Sensor Ready
					// Ball Sensor
					byte isball = mSerialport.CallStatic<byte>("GetByte", 5);
					Debug.Log ("=== isBall : "+isball+" ===");
					// A byte other than 0x00 or 0x01 leaves isReady unchanged.
					if (isball == 0x01) {
						isReady = true;
						Debug.Log ("=== Ball Ready ===");
					} else if (isball == 0x00) {
						isReady = false;
						Debug.Log ("=== Ball Empty ===");
					}
					break;
				case 0x13: // Check Sleep Mode
					Debug.Log ("== (Ack) Check Sleep Mode ===");
					byte sleep = mSerialport.CallStatic<byte>("GetByte", 5);
					if (sleep == 0x01) {
						m_bSleep = true;
					} else {
						m_bSleep = false;
					}
					Debug.Log(m_bSleep);
					break;
					
				case 0x20: // Position
					break;
				case 0x21:
					break;
				case 0x30: // Calc
					mData1[0] = mSerialport.CallStatic<byte>("GetByte", 2);
					mData1[1] = mSerialport.CallStatic<byte>("GetByte", 3);
					// Values arrive as signed big-endian 16-bit numbers in hundredths. Example:
					// bytes 0xFF, 0x9C decode to -100, which gives -1.00.
					mSpeed = Change2Short(mData1) * 0.01f; // 702 = 7.02f
					
					mData2[0] = mSerialport.CallStatic<byte>("GetByte", 4);
					mData2[1] = mSerialport.CallStatic<byte>("GetByte", 5);
					mDist = Change2Short(mData2) * 0.01f;
					
					Debug.Log ("=== speed : "+ mSpeed +" ===");
					Debug.Log ("=== dist : "+ mDist +" ===");
					break;
				case 0x31: // Fish_Result
					break;
				case 0x32: // Angle
					mData1[0] = mSerialport.CallStatic<byte>("GetByte", 2);
					mData1[1] = mSerialport.CallStatic<byte>("GetByte", 3);
					mAngle = Change2Short(mData1) * 0.01f;
					// isShot is raised only by the angle frame, so a reader that sees it also gets
					// the speed and distance from the last 0x30 frame.
					isShot = true;
					Debug.Log ("=== angle : "+ mAngle +" ===");
					Debug.Log ("=== speed : "+ mSpeed + " dist : " + mDist + " angle : "+mAngle +" ===");
					break;
				case 0x33: // Angle Result
					break;
				case 0x40:
					break;
				case 0x50:
					break;
				}
				
				// The entry is removed after every case, including unknown commands, so the queue
				// always moves forward.
				mSerialport.CallStatic<int>("RemoveFirst");
			}
		}
	}

	////////////////////////////////////////////
	// 바이트 변환
	////////////////////////////////////////////

	byte[] ReverseBytes(byte[] inArray, int sPos, int length)
	{
		byte temp;
		// Called here only with sPos 0 and length 2: length halves to 1, so bytes 0 and 1 swap.
		// The array is changed in place as well as returned.
		int highIndex = sPos + length - 1;
		length = (int)(length * 0.5);

		for (int i = 0; i < length; i++) 
		{
			temp = inArray[i];
			inArray[i] = inArray[highIndex];
			inArray[highIndex] = temp;
			highIndex--;
		}
		return inArray;
	}

	short Change2Short(byte[] bytes) {
		// The frame is big-endian while BitConverter follows the host order, so the bytes are
		// swapped on little-endian hosts before decoding.
		if (System.BitConverter.IsLittleEndian) {
			bytes = ReverseBytes (bytes, 0, 2);
		}
		
		return System.BitConverter.ToInt16 (bytes, 0);
	}

	///////////////////////////////////////////

	/*
	 * Data 초기화
	 */
	void SendInit() {
		mSendData[0] = STX; // STX
		mSendData[1] = 0x00; // CMD
		mSendData[2] = 0x00; // data len
		mSendData[3] = 0x00; // data len
		mSendData[4] = 0x00; // data 1
		mSendData[5] = 0x00; // data 2
		mSendData[6] = 0x00; // CRC
		mSendData[7] = ETX; // ETX
	}
	
	/*
	 * 체크섬 설정 (STX ~ ETX 사이 값을 모두 XOR로 계산해 설저아)
	 */
	void SetCRC() {
		// Covers the command and data bytes at offsets 1 to 5. Example: a sleep-mode request (0x11
		// with data 0x02) gets checksum 0x13.
		byte crc = 0x00;
		
		for (int i = 1; i <= 5; i++) {
			crc ^= mSendData[i];
		}
		
		mSendData[6] = crc;
	}

	/*
	 * Ack
	 */
	public void SendCheckDeviceReady() {
		if (mSerialport == null) return;
		
		// set data
		SendInit();
		
		// set cmd
		mSendData[1] = 0x10; // 장치 Ready
		
		// set crc
		SetCRC();
		
		// send
		mSerialport.CallStatic<int>("SendData", mSendData, mSendData.Length, 0);
	}
	
	public void SendChangeSleepMode() {
		if (mSerialport == null) return;
		
		// set data
		SendInit();
		
		// set cmd
		mSendData[1] = 0x11; // change mode
		// Mode values match the decoder in FixedUpdate: 0x00 normal, 0x01 sensor test, 0x02 sleep.
		mSendData[5] = 0x02;
		
		// set crc
		SetCRC();
		
		// send
		mSerialport.CallStatic<int>("SendData", mSendData, mSendData.Length, 0);
	}

	public void SendChangeNormalMode() {
		if (mSerialport == null) return;
		
		// set data
		SendInit();
		
		// set cmd
		mSendData[1] = 0x11; // change mode
		mSendData[5] = 0x00;
		
		// set crc
		SetCRC();
		
		// send
		mSerialport.CallStatic<int>("SendData", mSendData, mSendData.Length, 0);
	}
	
	public void SendCheckSleepMode() {
		if (mSerialport == null) return;
		
		// set data
		SendInit();
		
		// set cmd
		mSendData[1] = 0x13; // 수면 모드 상태 알림요청 Byte[5] 0x01 conditon sleep, 0x00 else
		
		// set crc
		SetCRC();
		
		// send
		mSerialport.CallStatic<int>("SendData", mSendData, mSendData.Length, 0);
	}

	/* 
	 * Serial Open
	 */
	public void StartSerial() {
		try {
			mSerialport = new AndroidJavaClass("com.selterex.SmartScreenPutting.SerialJava");
		} catch (System.Exception e) {
			e.ToString();
			mSerialport = null;
		}

		if(mSerialport != null) {
			// Status 0 is treated as failure, and the handle is cleared so no later call reaches
			// the port.
			int status = mSerialport.CallStatic<int>("serialOpen", new object[] {"/dev/ttyAMA3", 38400, 0});
			Debug.Log ("=== serialOpen : " + status + " ===");
			if (status == 0) { //failed
				mSerialport = null;
			}
		} else {
			Debug.Log ("=== android emulator / sensor load error ===");
		}
	}
	
	/*
	 * Serial Close
	 */
	public void CloseSerial() {
		if(mSerialport != null) {
			int status = mSerialport.CallStatic<int>("serialClose");
			Debug.Log ("=== serialClose : " + status + " ===");
		} else {
			Debug.Log ("=== android emulator / sensor load error ===");
		}
	}
}
