/*
 * Saves and loads the player's persistent files (options, lap records, unlocked music, opened CDs
 * and key bindings) as binary files under GetAppPath(), and reads a track-info table from DataPath
 * that later checks of sound files and data files use. Each save method writes fields in a fixed
 * order, and the matching load method must read them back in exactly that order. Newer fields are
 * gated by a version number (a uint header, or a byte in the reserved block), so files written by
 * older layouts still load and missing fields keep their defaults. Most load methods call their
 * save counterpart when the file is absent, so a default file gets created. The record and option
 * files open with a 16-byte identifier, a random key byte and seven reserved bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

public partial class cGameMgr : SingletonMonoBehaviour<cGameMgr> {
	#region Method
	#region User
	#region Option
	/// <summary>
	/// 設定データセーブ
	/// </summary>
	public bool SaveOption() {
		// Any I/O failure is logged and reported as false rather than thrown.
		try {
			// File.Create truncates an existing Option.dat, so the whole file is rewritten each
			// time.
			Stream _s = File.Create(GetAppPath() + "/Option.dat");
			BinaryWriter _bw = new BinaryWriter(_s);
			//識別子
			_bw.Write(Encry.s_to_byte("DEN5_SYS", 16));
			//暗号キー抽出
			byte _key = (byte)UnityEngine.Random.Range(3, 250);
			// The key byte is random on each save; the option fields below are written
			// unencrypted, so only the layout needs it.
			_bw.Write(_key);
			// The seven reserved bytes are random filler except the first, which acts as the
			// layout version read by LoadOption.
			byte[] Reserved = new byte[7];
			for (int i = 0; i < 7; i++) {
				Reserved[i] = (byte)UnityEngine.Random.Range(3, 250);
			}
			// Unity's integer Random.Range excludes its maximum, so Reserved[0] lands in 90..98;
			// that is at or above every threshold LoadOption tests (10 up to 90), so every field
			// written below is read back.
			Reserved[0] = (byte)UnityEngine.Random.Range(90, 99);
			_bw.Write(Reserved);
			// Langage must come right after the reserved block, because LoadOption reads it as the
			// first Int32 there.
			_bw.Write(Langage);
			//オプションデータ
			Write(_bw, mSaveData.GetOption());
			//BGM音量
			int _BGMVol = (int)(MasterBGMVol.GetLast() * 100);
			//ＳＥ音量
			int _SEVol = (int)(MasterSEVol.GetLast() * 100);
			//雨音量
			int _RainVol = (int)(MasterRainVol * 100);
			//会話音量
			int _TalkVol = (int)(MasterTalkVol * 100);
			//金属音量
			int _ClashVol = (int)(MasterClashVol * 100);
			//吸気音量
			int _TarbinVol = (int)(MasterTarbinVol * 100);
			//京急SE音量
			int _KQVol = (int)(MasterKQVol * 100);
			//U&V SE音量
			int _UVVol = (int)(MasterUVVol * 100);

			// Volumes are stored as whole percentages: a level of 0.755 becomes (int)75.5 = 75 and
			// loads back as 0.75, so the fraction below 1% is dropped.
			_bw.Write(_BGMVol);
			_bw.Write(_SEVol);
			_bw.Write(_RainVol);
			_bw.Write(_TalkVol);
			_bw.Write(_ClashVol);
			_bw.Write(_TarbinVol);
			//マスター音量設定
			UpdateMasterVol(true);

			// From here the write order is resolution, draw distance, meter, smoke, KQ volume,
			// menu BGM, UV volume, VSync, furigana. This interleaving must match the gated reads
			// in LoadOption one for one.
			_bw.Write(ResoRefIndex);
			_bw.Write(DrawDistanceIndex);
			_bw.Write(MeterIndex);
			_bw.Write(SmokeIndex);
			_bw.Write(_KQVol);
			_bw.Write(MenuBGMIndex);
			_bw.Write(_UVVol);
			_bw.Write(IsVSync);
			_bw.Write(Hurigana_Lang);
			// Flush before Close so buffered bytes reach the file before the stream is released.
			_bw.Flush();
			_bw.Close();
			_s.Close();

			return true;
		}
		catch (Exception e) {
			Debug.LogError(e.ToString());
		}
		return false;
	}

	/// <summary>
	/// 設定データロード
	/// </summary>
	public bool LoadOption() {
		// The option block is reset to defaults first, so a missing or truncated file still leaves
		// the save data in a known state.
		mSaveData.InitOption();

		// When Option.dat does not exist, control skips to the end, where SaveOption writes the
		// current values and its result is returned.
		if (Loader.FileChk(GetAppPath() + "/Option.dat")) {
			try {
				// The identifier and key are read only to advance past the header; neither is
				// checked.
				Stream _s = File.OpenRead(GetAppPath() + "/Option.dat");
				BinaryReader _br = new BinaryReader(_s);
				//識別子
				byte[] id = _br.ReadBytes(16);
				//暗号キー
				byte key = _br.ReadByte();
				// Reserved[0] decides which of the optional trailing fields exist, e.g. 45 means
				// clash, turbine, meter and smoke are present but KQ, menu BGM, UV, VSync and
				// furigana are not.
				byte[] Reserved = _br.ReadBytes(7);
				//言語データ
				Langage = _br.ReadInt32();
				//オプションデータ
				mSaveData.SetOption(Load(_br));
				//BGM音量
				int _BGMVol = _br.ReadInt32();
				//ＳＥ音量
				int _SEVol = _br.ReadInt32();
				//雨音量
				int _RainVol = _br.ReadInt32();
				//会話音量
				int _TalkVol = _br.ReadInt32();
				//金属音量
				int _ClashVol = 100;
				// Older files lack this field, so the clash volume defaults to 100 (full level
				// 1.0).
				if (Reserved[0] >= 10) {
					_ClashVol = _br.ReadInt32();
				}
				//吸気音量
				int _TarbinVol = 100;
				// The turbine volume was added at layout 30; below that it stays at 100.
				if (Reserved[0] >= 30) {
					_TarbinVol = _br.ReadInt32();
				}
				//Setting
				MasterBGMVol.Set((float)_BGMVol / 100.0f);
				MasterSEVol.Set((float)_SEVol / 100.0f);
				MasterRainVol = (float)_RainVol / 100.0f;
				MasterTalkVol = (float)_TalkVol / 100.0f;
				MasterClashVol = (float)_ClashVol / 100.0f;
				MasterTarbinVol = (float)_TarbinVol / 100.0f;
				//マスター音量設定
				UpdateMasterVol(true);
				//解像度
				ResoRefIndex = _br.ReadInt32();
				//描画距離
				DrawDistanceIndex = _br.ReadInt32();
				// Draw distance is applied right after its index is read, before the remaining
				// optional fields.
				UpdateDrawDistance();
				//メーター
				if (Reserved[0] >= 20) {
					// Without this field MeterIndex keeps whatever value it already held, since no
					// default is assigned here.
					MeterIndex = _br.ReadInt32();
				}
				//腕モヤ
				if (Reserved[0] >= 40) {
					SmokeIndex = _br.ReadInt32();
				}
				//京急SE音量
				int _KQVol = 100;
				// The KQ volume defaults to 100, but MasterKQVol is set after the if in either
				// case, so an old file resets it to full.
				if (Reserved[0] >= 50) {
					_KQVol = _br.ReadInt32();
				}
				// Unlike the other gated indices, this assignment happens even when the field was
				// not read.
				MasterKQVol = (float)_KQVol / 100.0f;
				//メニューBGM
				if (Reserved[0] >= 60) {
					// The menu BGM index is only overwritten when the file is at layout 60 or
					// later.
					MenuBGMIndex = _br.ReadInt32();
				}
				//U&V SE音量
				int _UVVol = 100;
				// The UV volume follows the same pattern as KQ: default 100, always assigned
				// below.
				if (Reserved[0] >= 70) {
					_UVVol = _br.ReadInt32();
				}
				MasterUVVol = (float)_UVVol / 100.0f;
				//垂直同期
				if (Reserved[0] >= 80) {
					// The frame-rate setting is applied only when the VSync flag is present; older
					// files leave both unchanged.
					IsVSync = _br.ReadBoolean();
					// VSync on passes 1 to SetFrameRate and off passes 2; the shown code gives no
					// meaning for those values.
					if (IsVSync) {
						SetFrameRate(1);
					}
					else {
						SetFrameRate(2);
					}
				}
				//振り仮名
				if (Reserved[0] >= 90) {
					// The furigana language is the last field; files below layout 90 keep the
					// current value.
					Hurigana_Lang = _br.ReadInt32();
				}
				_br.Close();
				_s.Close();
				return true;
			}
			catch (Exception e) {
				Debug.LogError(e.ToString());
			}
			return false;
		}
		// No file yet: write one from the current settings so the next load finds it.
		return SaveOption();
	}
	#endregion
	#region Record

	/// <summary>
	/// レコードを保存
	/// </summary>
	/// <param name="min"></param>
	/// <param name="sec"></param>
	public bool SaveRecord(int min, float sec) {
		// Each call creates a new record file, so records accumulate rather than overwrite each
		// other.
		try {
			//現在の時刻
			string _dTime;
			// The current time forms part of the file name; its format follows the current
			// culture's DateTime.ToString.
			_dTime = DateTime.Now.ToString();
			// Slashes and colons from the date and time text are replaced with hyphens because
			// neither may appear in a file name.
			_dTime = _dTime.Replace("/", "-");
			_dTime = _dTime.Replace(":", "-");
            // The story enum's numeric value selects the stageN prefix used for grouping records.
            int i_story = (int)SelectStory;
			// The Record folder under GetAppPath() must already exist; otherwise File.Create
			// throws and the method returns false.
			Stream _s = File.Create(GetAppPath() + "/Record/stage" + i_story.ToString() + "_" + _dTime + ".rec");
			BinaryWriter _bw = new BinaryWriter(_s);
			//識別子
			_bw.Write(Encry.s_to_byte("DEN5_BT", 16));
			//暗号キー抽出
			byte _key = (byte)UnityEngine.Random.Range(3, 250);
			// The random key is passed to Encry._Encry for each of the three values in the first
			// copy.
			_bw.Write(_key);

			// Reserved[0] is the record's layout version; LoadRecord maps it to a version number.
			byte[] Reserved = new byte[7];
			for (int i = 0; i < 7; i++) {
				Reserved[i] = (byte)UnityEngine.Random.Range(3, 250);
			}
			// Range(10, 19) gives 10..18, which LoadRecord reports as version 1.1.
			Reserved[0] = (byte)UnityEngine.Random.Range(10, 19);
			_bw.Write(Reserved);

			//分
			byte[] data0 = Encry._Encry(Define.Int2Byte(min), _key);
			// Each value is four bytes from Define.Int2Byte run through _Encry; LoadRecord reads
			// exactly 4 bytes back for each.
			_bw.Write(data0);
			//秒
			int _msec = (int)(sec * 1000.0f);
			// Seconds are stored as integer milliseconds: 83.4567 s becomes 83456 and loads back
			// as 83.456.
			byte[] data1 = Encry._Encry(Define.Int2Byte(_msec), _key);
			_bw.Write(data1);
			//選択列車
			byte[] data2 = Encry._Encry(Define.Int2Byte((int)SelTrain[0]), _key);
			_bw.Write(data2);

			// Fresh filler is generated before the second copy; LoadRecord reads these bytes and
			// ignores them.
			for (int i = 0; i < 7; i++) {
				Reserved[i] = (byte)UnityEngine.Random.Range(3, 250);
			}
			_bw.Write(Reserved);

			// The second copy uses a new random key, so the same values appear as different bytes
			// in the file.
			_key = (byte)UnityEngine.Random.Range(3, 250);
			_bw.Write(_key);
			//分
			data0 = Encry._Encry(Define.Int2Byte(min), _key);
			_bw.Write(data0);
			//秒
			_msec = (int)(sec * 1000.0f);
			data1 = Encry._Encry(Define.Int2Byte(_msec), _key);
			_bw.Write(data1);
			//選択列車
			data2 = Encry._Encry(Define.Int2Byte((int)SelTrain[0]), _key);
			_bw.Write(data2);

			_bw.Flush();
			_bw.Close();
			_s.Close();

			return true;
		}
		catch (Exception e) {
			Debug.LogError(e.ToString());
		}
		return false;
	}

	/// <summary>
	/// レコードを読み込み
	/// </summary>
	public bool LoadRecord(string file_name, ref float ver, ref int min, ref float sec, ref int train) {
		// Any exception, including a file too short for both copies, makes the method return
		// false.
		try {
			Stream _s = File.OpenRead(file_name);
			BinaryReader _br = new BinaryReader(_s);
			//識別子
			byte[] id = _br.ReadBytes(16);
			//暗号キー抽出
			byte _key = _br.ReadByte();
			// ver is 1 for Reserved[0] below 10, 1.1 for 10..19, and stays 0 for anything higher.
			byte[] Reserved = _br.ReadBytes(7);
			// The caller's values are overwritten as reading proceeds, so they may hold partial
			// data even when false is returned.
			ver = 0;
			// Records written by SaveRecord always have 10..18 here, giving 1.1.
			if (Reserved[0] < 10) {
				ver = 1f;
			}
			else if (Reserved[0] < 20) {
				ver = 1.1f;
			}

			//分
			byte[] data0 = _br.ReadBytes(4);
			// Each 4-byte block is decrypted with the key read for its own copy before being
			// turned into an int.
			min = Define.Byte2Int(Encry._ByteDecry(data0, _key));
			//秒
			data0 = _br.ReadBytes(4);
			// Milliseconds return to seconds: 83456 becomes 83.456f.
			sec = ((float)Define.Byte2Int(Encry._ByteDecry(data0, _key))) / 1000.0f;
			//選択列車
			data0 = _br.ReadBytes(4);
			train = Define.Byte2Int(Encry._ByteDecry(data0, _key));

			// The reserved bytes between the copies hold nothing used.
			Reserved = _br.ReadBytes(7);

			// The second copy has its own key, read here before its three values.
			_key = _br.ReadByte();
			//分
			data0 = _br.ReadBytes(4);
			int _min = Define.Byte2Int(Encry._ByteDecry(data0, _key));
			//秒
			data0 = _br.ReadBytes(4);
			float _sec = ((float)Define.Byte2Int(Encry._ByteDecry(data0, _key))) / 1000.0f;
			//選択列車
			data0 = _br.ReadBytes(4);
			int _train = Define.Byte2Int(Encry._ByteDecry(data0, _key));

			_br.Close();
			_s.Close();

			//データサム
			if (min == _min && sec == _sec && train == _train) {
				// True only when both copies decode to identical minute, second and train values;
				// the seconds come out of the same int-to-float division, so equal stored integers
				// compare equal.
				return true;
			}
		}
		catch (Exception e) {
			Debug.LogError(e.ToString());
		}
		return false;
	}
	#endregion
	#region Music
	/// <summary>
	/// 音楽データ保存
	/// </summary>
	public bool SaveMusic() {
		// ret stays true unless the list had the wrong size or writing threw.
		bool ret = true;
		try {
			string str = GetAppPath() + "/MusicList.dat";
			Stream _s = File.Create(str);
			BinaryWriter _bw = new BinaryWriter(_s);
			// The music list must hold exactly 14 entries; a different count is replaced by
			// InitMusicList and false is returned even though the reset list is still written.
			if (SaveMusicList.Count != 14) {
				ret = false;
				//開放曲データを初期化
				InitMusicList();
			}

			// Version 1 is written as a header; LoadMusic reads it but does not check it.
			uint ver = 1;
			_bw.Write(ver);
			// The list is written length-prefixed through Write, which Load reads back.
			Write(_bw, SaveMusicList.ToArray());

			_bw.Flush();
			_bw.Close();
			_s.Close();

		}
		catch {
			ret = false;
		}
		return ret;
	}

	/// <summary>
	/// 音楽データロード
	/// </summary>
	public bool LoadMusic() {
		// Loading has no try block, so a read error here propagates to the caller.
		if (Loader.FileChk(GetAppPath() + "/MusicList.dat")) {

			// The file holds a uint version followed by a length-prefixed uint array.
			Stream _s = File.OpenRead(GetAppPath() + "/MusicList.dat");
			BinaryReader _br = new BinaryReader(_s);
			uint ver = _br.ReadUInt32();
			// Logを破棄
			SaveMusicList.Clear();
			// Loaded entries replace the whole list, since it was cleared just before.
			SaveMusicList.AddRange(Load(_br));
			_br.Close();
			_s.Close();
		} else {
			//ファイルが無かったら新規ファイル作成
			SaveMusic();
		}

		// A list of the wrong size, whether from the file or from a missing file, is reset and
		// saved; the method still returns true.
		if (SaveMusicList.Count != 14) {
			Debug.LogError("SaveMusicList Err " + SaveMusicList.Count);

			InitMusicList();
			SaveMusic();
		}

		return true;
	}
	#endregion
	#region AudioCD
	/// <summary>
	/// Adds a CD number to the opened list and saves the list at once; a number already present
	/// changes nothing and writes nothing.
	/// </summary>
	public void AddAudioCD(uint cd_no) {
		// This check keeps OpenCDList free of duplicates.
		if (IsAudioCD(cd_no)) {
			return;
		}
		//開
		OpenCDList.Add(cd_no);
		// Every new CD triggers a full rewrite of OpenCDList.dat.
		SaveAudioCD();
	}

	/// <summary>
	/// Linear search; true if cd_no appears anywhere in OpenCDList.
	/// </summary>
	public bool IsAudioCD(uint cd_no) {
		//リスト検索
		for (int i = 0; i < OpenCDList.Count; i++) {
			if (OpenCDList[i] == cd_no) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rewrites OpenCDList.dat as a uint version 1 and the length-prefixed list; any failure gives
	/// false without logging.
	/// </summary>
	public bool SaveAudioCD() {
		bool ret = true;
		try {
			string str = GetAppPath() + "/OpenCDList.dat";
			Stream _s = File.Create(str);
			BinaryWriter _bw = new BinaryWriter(_s);
			// LoadAudioCD reads this version but ignores it.
			uint ver = 1;
			_bw.Write(ver);
			Write(_bw, OpenCDList.ToArray());

			_bw.Flush();
			_bw.Close();
			_s.Close();
		}
		catch {
			ret = false;
		}
		return ret;
	}

	/// <summary>
	/// Replaces OpenCDList with the file's contents, or creates an empty file when none exists; it
	/// always returns true, and read errors propagate as exceptions.
	/// </summary>
	public bool LoadAudioCD() {
		// With no file, the current list (possibly empty) is saved as the new file.
		if (Loader.FileChk(GetAppPath() + "/OpenCDList.dat")) {

			Stream _s = File.OpenRead(GetAppPath() + "/OpenCDList.dat");
			BinaryReader _br = new BinaryReader(_s);
			uint ver = _br.ReadUInt32();
			// Logを破棄
			OpenCDList.Clear();
			OpenCDList.AddRange(Load(_br));
			_br.Close();
			_s.Close();
		}
		else {
			//ファイルが無かったら新規ファイル作成
			SaveAudioCD();
		}
		return true;
	}

	#endregion
	#region KeyConfig
	/// <summary>
	/// キーコンフィグデータ保存
	/// </summary>
	public bool SaveKeyconfig() {
		// Writer and stream are declared outside the try so the catch block can close whatever was
		// opened.
		bool ret = true;
		Stream _s = null;
		BinaryWriter _bw = null;
		try {
			string str = GetAppPath() + "/Keyconfig.dat";
			_s = File.Create(str);
			_bw = new BinaryWriter(_s);

			// Version 6 matches the newest branch in LoadKeyConfig, so a file written here loads
			// every field.
			uint ver = 6;
			_bw.Write(ver);
			//キー入力
			_bw.Write((uint)mKeyData[0].SpeedUp);
			// The first six player-1 keys come first, matching the ungated reads at the start of
			// LoadKeyConfig.
			_bw.Write((uint)mKeyData[0].Breake);
			_bw.Write((uint)mKeyData[0].EBreake);
			_bw.Write((uint)mKeyData[0].LDrift);
			_bw.Write((uint)mKeyData[0].RDrift);
			_bw.Write((uint)mKeyData[0].StartKey);
			//ジョイスティック
			_bw.Write(mKeyData[0].Axis_ChkFlg.GetFlg());
			// The axis flag words follow the player-1 keys and form the version-2 block.
			_bw.Write(mKeyData[0].Axis_XFlg.GetFlg());
			_bw.Write(mKeyData[0].Axis_YFlg.GetFlg());
			_bw.Write((uint)mKeyData[0].Enter);
			_bw.Write((uint)mKeyData[0].Space);
			_bw.Write((uint)mKeyData[0].Cam);
			_bw.Write((uint)mKeyData[0].F1);
			_bw.Write((uint)mKeyData[0].F2);
			_bw.Write((uint)mKeyData[0].F3);
			_bw.Write((uint)mKeyData[0].F4);
			_bw.Write((uint)mKeyData[0].LTri);
			_bw.Write((uint)mKeyData[0].RTri);

			//キー入力
			_bw.Write((uint)mKeyData[1].SpeedUp);
			_bw.Write((uint)mKeyData[1].Breake);
			_bw.Write((uint)mKeyData[1].EBreake);
			_bw.Write((uint)mKeyData[1].LDrift);
			_bw.Write((uint)mKeyData[1].RDrift);
			_bw.Write((uint)mKeyData[1].StartKey);

			_bw.Write((uint)mKeyData[1].Enter);
			_bw.Write((uint)mKeyData[1].Space);
			_bw.Write((uint)mKeyData[1].Cam);
			_bw.Write((uint)mKeyData[1].F1);
			_bw.Write((uint)mKeyData[1].F2);
			_bw.Write((uint)mKeyData[1].F3);
			_bw.Write((uint)mKeyData[1].F4);
			_bw.Write((uint)mKeyData[1].LTri);
			_bw.Write((uint)mKeyData[1].RTri);
			//ジョイスティック
			_bw.Write(mKeyData[0].Axis_XDFlg.GetFlg());
			_bw.Write(mKeyData[1].Axis_ChkFlg.GetFlg());
			_bw.Write(mKeyData[1].Axis_XFlg.GetFlg());
			_bw.Write(mKeyData[1].Axis_YFlg.GetFlg());
			_bw.Write(mKeyData[1].Axis_XDFlg.GetFlg());
			// The cross-key types for both players form the version-5 block.
			_bw.Write(mKeyData[0].ClossKeyType);
			_bw.Write(mKeyData[1].ClossKeyType);
			// The version-6 XInput block holds 13 values for player 1 and then 13 for player 2,
			// matching the loop in LoadKeyConfig.
			for (int e = 0; e < 2; e++) {
				_bw.Write((uint)mKeyData[e].XI_LD);
				_bw.Write((uint)mKeyData[e].XI_RD);
				_bw.Write((uint)mKeyData[e].XI_Speed);
				_bw.Write((uint)mKeyData[e].XI_Breake);
				_bw.Write((uint)mKeyData[e].XI_EBreake);
				_bw.Write((uint)mKeyData[e].XI_Start);
				_bw.Write((uint)mKeyData[e].XI_Enter);
				_bw.Write((uint)mKeyData[e].XI_Space);
				_bw.Write((uint)mKeyData[e].XI_Cam);
				_bw.Write((uint)mKeyData[e].XI_F1);
				_bw.Write((uint)mKeyData[e].XI_F2);
				_bw.Write((uint)mKeyData[e].XI_F3);
				_bw.Write((uint)mKeyData[e].XI_F4);
			}
			_bw.Flush();
			_bw.Close();
			_s.Close();

		}
		catch {
			// Handles are closed on failure so the partly written file is not left open.
			if (_bw != null) {
				_bw.Flush();
				_bw.Close();
			}
			if (_s != null) {
				_s.Close();
			}
			Debug.LogError("SaveKeyconfig Err!!");
			ret = false;
		}
		return ret;
	}

	/// <summary>
	/// キーコンフィグロード
	/// </summary>
	#region LoadKeyConfig
	public bool LoadKeyConfig() {
		// Without Keyconfig.dat, control falls to the end and a file is written from the current
		// bindings.
		if (Loader.FileChk(GetAppPath() + "/Keyconfig.dat")) {
			Stream _s = null;
			BinaryReader _br = null;
			try {
				_s = File.OpenRead(GetAppPath() + "/Keyconfig.dat");
				_br = new BinaryReader(_s);
				// The version header decides which later blocks exist; a version-1 file holds only
				// the first six player-1 keys.
				uint ver = _br.ReadUInt32();
				//キー入力
				mKeyData[0].SpeedUp = (KeyCode)_br.ReadUInt32();
				mKeyData[0].Breake = (KeyCode)_br.ReadUInt32();
				mKeyData[0].EBreake = (KeyCode)_br.ReadUInt32();
				mKeyData[0].LDrift = (KeyCode)_br.ReadUInt32();
				mKeyData[0].RDrift = (KeyCode)_br.ReadUInt32();
				mKeyData[0].StartKey = (KeyCode)_br.ReadUInt32();
				//ジョイスティック
				if (ver >= 2) {
					// From version 2 on, player-1 axis flags are read; older files get default
					// axis settings from InitAxisConfig(0).
					mKeyData[0].Axis_ChkFlg.Set(_br.ReadUInt32());
					mKeyData[0].Axis_XFlg.Set(_br.ReadUInt32());
					mKeyData[0].Axis_YFlg.Set(_br.ReadUInt32());
				}
				else {
					InitAxisConfig(0);
				}
				// Version 3 adds the remaining player-1 keys and every player-2 key, read in the
				// same order SaveKeyconfig writes them.
				if (ver >= 3) {
					//1P
					mKeyData[0].Enter = (KeyCode)_br.ReadUInt32();
					mKeyData[0].Space = (KeyCode)_br.ReadUInt32();
					mKeyData[0].Cam = (KeyCode)_br.ReadUInt32();
					mKeyData[0].F1 = (KeyCode)_br.ReadUInt32();
					mKeyData[0].F2 = (KeyCode)_br.ReadUInt32();
					mKeyData[0].F3 = (KeyCode)_br.ReadUInt32();
					mKeyData[0].F4 = (KeyCode)_br.ReadUInt32();
					mKeyData[0].LTri = (KeyData.eKey)_br.ReadUInt32();
					mKeyData[0].RTri = (KeyData.eKey)_br.ReadUInt32();
					//2P
					mKeyData[1].SpeedUp = (KeyCode)_br.ReadUInt32();
					mKeyData[1].Breake = (KeyCode)_br.ReadUInt32();
					mKeyData[1].EBreake = (KeyCode)_br.ReadUInt32();
					mKeyData[1].LDrift = (KeyCode)_br.ReadUInt32();
					mKeyData[1].RDrift = (KeyCode)_br.ReadUInt32();
					mKeyData[1].StartKey = (KeyCode)_br.ReadUInt32();
					mKeyData[1].Enter = (KeyCode)_br.ReadUInt32();
					mKeyData[1].Space = (KeyCode)_br.ReadUInt32();
					mKeyData[1].Cam = (KeyCode)_br.ReadUInt32();
					mKeyData[1].F1 = (KeyCode)_br.ReadUInt32();
					mKeyData[1].F2 = (KeyCode)_br.ReadUInt32();
					mKeyData[1].F3 = (KeyCode)_br.ReadUInt32();
					mKeyData[1].F4 = (KeyCode)_br.ReadUInt32();
					mKeyData[1].LTri = (KeyData.eKey)_br.ReadUInt32();
					mKeyData[1].RTri = (KeyData.eKey)_br.ReadUInt32();
				}
				// Version 4 adds the X-direction axis flags and player-2's axis flags.
				if (ver >= 4) {
					mKeyData[0].Axis_XDFlg.Set(_br.ReadUInt32());
					mKeyData[1].Axis_ChkFlg.Set(_br.ReadUInt32());
					mKeyData[1].Axis_XFlg.Set(_br.ReadUInt32());
					mKeyData[1].Axis_YFlg.Set(_br.ReadUInt32());
					mKeyData[1].Axis_XDFlg.Set(_br.ReadUInt32());
				}
				// The axis flags are refreshed for both players whatever the version, so defaults
				// or loaded values take effect.
				mKeyData[0].UpdateAxis_Flg();
				mKeyData[1].UpdateAxis_Flg();
				// Cross-key types are only read and applied for version 5 or later; otherwise the
				// current ones stay.
				if (ver >= 5) {
					mKeyData[0].ClossKeyType = _br.ReadInt32();
					mKeyData[1].ClossKeyType = _br.ReadInt32();
					mKeyData[0].UpdateClossKey();
					mKeyData[1].UpdateClossKey();
				}
				//XInput拡張
				if (ver >= 6) {
					// Version 6 adds the XInput bindings, 13 per player, player 1 first.
					for (int e = 0; e < 2; e++) {
						mKeyData[e].XI_LD = (XInputDotNetPure.eKeyList)_br.ReadInt32();
						mKeyData[e].XI_RD = (XInputDotNetPure.eKeyList)_br.ReadInt32();
						mKeyData[e].XI_Speed = (XInputDotNetPure.eKeyList)_br.ReadInt32();
						mKeyData[e].XI_Breake = (XInputDotNetPure.eKeyList)_br.ReadInt32();
						mKeyData[e].XI_EBreake = (XInputDotNetPure.eKeyList)_br.ReadInt32();
						mKeyData[e].XI_Start = (XInputDotNetPure.eKeyList)_br.ReadInt32();
						mKeyData[e].XI_Enter = (XInputDotNetPure.eKeyList)_br.ReadInt32();
						mKeyData[e].XI_Space = (XInputDotNetPure.eKeyList)_br.ReadInt32();
						mKeyData[e].XI_Cam = (XInputDotNetPure.eKeyList)_br.ReadInt32();
						mKeyData[e].XI_F1 = (XInputDotNetPure.eKeyList)_br.ReadInt32();
						mKeyData[e].XI_F2 = (XInputDotNetPure.eKeyList)_br.ReadInt32();
						mKeyData[e].XI_F3 = (XInputDotNetPure.eKeyList)_br.ReadInt32();
						mKeyData[e].XI_F4 = (XInputDotNetPure.eKeyList)_br.ReadInt32();
					}
				}

				_br.Close();
				_s.Close();
				return true;
			}
			catch {
				// On failure, handles are closed and false is returned; bindings read before the
				// error remain assigned.
				if (_br != null) {
					_br.Close();
				}
				if (_s != null) {
					_s.Close();
				}
				Debug.LogError("LoadKeyConfig Err!!");
			}
			return false;
		}
		// Creates the file from current bindings and returns whether that write succeeded.
		return SaveKeyconfig();
	}
	#endregion LoadKeyConfig
	#endregion
	#endregion
	#region Cmn
	#region TrackInfo
	/// <summary>
	/// Loads the CD and data-file tables from disk_info_ss.bin under DataPath, skipping the reload
	/// when that version is already in memory.
	/// </summary>
	public bool LoadTrackInfo() {
		try {
			// The file is read from DataPath rather than GetAppPath(), unlike the user files
			// above.
			Stream _s = File.OpenRead(SingletonMonoBehaviour<cGameMgr>.Instance.DataPath + "disk_info_ss.bin");
			BinaryReader _br = new BinaryReader(_s);
			// The version is read with ReadChar, so it is one UTF-8 character rather than a
			// fixed-width integer.
			int ver = (int)_br.ReadChar();
			// A matching nonzero version means the tables are already loaded; TrackInfoVer
			// starting at 0 forces the first load.
			if (TrackInfoVer > 0 && ver == TrackInfoVer) {
				_br.Close();
				_s.Close();
				return true;
			}
			// The version is recorded before the lists are rebuilt; if reading then fails, the
			// next call with the same file returns early with partial tables.
			TrackInfoVer = ver;
			mCD_Track_InfoList.Clear();
			mDD_DataList.Clear();
			//CDデータ数
			Int16 cd_data_cnt = _br.ReadInt16();
			// Each CD entry holds a track count (read as a char), one Int16 time per track, then
			// an Int16 total.
			for (int i = 0; i < cd_data_cnt; i++) {
				CD_Track_Info cd = new CD_Track_Info();
				// The count is read as a char and passed to Create, which sizes the entry's arrays
				// before they are filled.
				char cdda_cnt = _br.ReadChar();
				cd.Create(cdda_cnt);
				for (int j = 0; j < cdda_cnt; j++) {
					cd.track_time[j] = _br.ReadInt16();
				}
				cd.total_time = _br.ReadInt16();
				mCD_Track_InfoList.Add(cd);
			}
			// The same Int16 count variable is reused for the second table of data-file entries.
			cd_data_cnt = _br.ReadInt16();
			for (int i = 0; i < cd_data_cnt; i++) {
				DD_Data dd = new DD_Data();
				// Each data entry holds a file count, a data type, then one UInt32 file size per
				// file.
				char cdda_cnt = _br.ReadChar();
				dd.Create(cdda_cnt);
				// The type is what ChkDDData returns once every file of this entry has been
				// matched.
				dd.data_type = (int)_br.ReadChar();
				//size
				for (int j = 0; j < cdda_cnt; j++) {
					dd.size[j] = _br.ReadUInt32();
				}
				mDD_DataList.Add(dd);
			}
			_br.Close();
			_s.Close();

			return true;
		}
		catch {
			Debug.LogError("ReadTrackInfo Err!!");
		}
		return false;
	}


	/// <summary>
	/// Checks the stored sound info for each music set the save data marks, mapping them to CD
	/// indices 0, 1, 14, and both 15 and 16.
	/// </summary>
	void SoundFileChk() {
		// Each check is independent; a failed check deletes that file and does not stop the
		// others.
		if (mSaveData.IsLSMusic()) {
			ReadSoundInfo(0);
		}
		if (mSaveData.IsBSMusic()) {
			ReadSoundInfo(1);
		}
		if (mSaveData.IsCSMusic()) {
			ReadSoundInfo(14);
		}
		if (mSaveData.IsRSMusic()) {
			ReadSoundInfo(15);
			ReadSoundInfo(16);
		}
	}

	/// <summary>
	/// Checks SoundNNInfo.dat against the loaded track table for a CD and deletes the file when it
	/// disagrees.
	/// </summary>
	bool ReadSoundInfo(int cd_no) {
		try {
			// D02 pads the number to two digits, so CD 1 gives Sound01Info.dat and CD 14 gives
			// Sound14Info.dat.
			string file_path = GetAppPath() + "/Sound" + cd_no.ToString("D02") + "Info.dat";
			if (!File.Exists(file_path)) {
				return false;
			}
			Stream _s = File.OpenRead(file_path);
			BinaryReader _br = new BinaryReader(_s);
			// The first 10 bytes are skipped without being checked.
			_br.ReadBytes(10);
			// Track count, each track time and the total time must all equal the table loaded by
			// LoadTrackInfo; the first mismatch deletes the file.
			if (_br.ReadInt32() != mCD_Track_InfoList[cd_no].track_cnt) {
				_br.Close();
				_s.Close();
				File.Delete(file_path);
				return false;
			}
			// Track times are compared in order, one Int32 per track.
			for (int i = 0; i < (int)mCD_Track_InfoList[cd_no].track_cnt; i++) {
				if (_br.ReadInt32() != mCD_Track_InfoList[cd_no].track_time[i]) {
					_br.Close();
					_s.Close();
					File.Delete(file_path);
					return false;
				}
			}
			// The stored total must match as well before the path data is read.
			if (_br.ReadInt32() != (int)mCD_Track_InfoList[cd_no].total_time) {
				_br.Close();
				_s.Close();
				File.Delete(file_path);
				return false;
			}
			//パス情報復元
			byte _key = _br.ReadByte();
			// The rest of the file goes to Encry.ReadEncryPath with the key byte just read; a
			// false result also deletes the file.
			if (!Encry.ReadEncryPath(_br, _key)) {
				_br.Close();
				_s.Close();
				File.Delete(file_path);
				return false;
			}
			_br.Close();
			_s.Close();
			return true;
		}
		catch {
		}
		return false;
	}
	#endregion

	#region IO
	//書き込み
	void Write(BinaryWriter bw, uint[] p) {
		// Arrays are written as an Int32 length followed by each uint, the layout Load expects.
		bw.Write(p.Length);
		for (int i = 0; i < p.Length; i++) {
			bw.Write(p[i]);
		}
		p = null;
	}
	/// <summary>
	/// Reads an Int32 count and that many uints; a count of 0 gives an empty array.
	/// </summary>
	uint[] Load(BinaryReader br) {
		uint[] p;
		// A negative count from a damaged file makes the array allocation throw.
		int _cnt = br.ReadInt32();
		p = new uint[_cnt];
		for (int i = 0; i < _cnt; i++) {
			p[i] = br.ReadUInt32();
		}
		return p;
	}
	#endregion IO
	#region TrackInfo
	/// <summary>
	/// Returns the index of the first CD entry whose IsCD accepts the given track list, or -1 when
	/// none does.
	/// </summary>
	public int SearchCDData(List<CDDA> cdda) {
		for (int i = 0; i < mCD_Track_InfoList.Count; i++) {
			if (mCD_Track_InfoList[i].IsCD(cdda)) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Marks every data-file slot whose recorded size equals the file's length and is not yet
	/// matched, in all entries; true if at least one slot was marked.
	/// </summary>
	public bool SearchDDData(FileInfo p) {
		bool ret = false;
		for (int i = 0; i < mDD_DataList.Count; i++) {
			for (int n = 0; n < mDD_DataList[i].data_cnt; n++) {
				if (mDD_DataList[i].dd_ok[n]) {
					continue;
				}
				// Matching is by byte length only, so one file can satisfy slots in several
				// entries whose sizes coincide.
				if ((long)mDD_DataList[i].size[n] == p.Length) {
					mDD_DataList[i].dd_ok[n] = true;
					ret = true;
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// Returns the data type of the first not-yet-open entry whose every slot has been matched and
	/// marks it open, or -1 when none qualifies.
	/// </summary>
	public int ChkDDData() {
		for (int i = 0; i < mDD_DataList.Count; i++) {
			// Entries already opened are skipped, so repeated calls report each completed entry
			// once.
			if (mDD_DataList[i].is_open) {
				continue;
			}
			//ファイルCHK
			int ok_cnt = 0;
			for (int n = 0; n < mDD_DataList[i].data_cnt; n++) {
				if (mDD_DataList[i].dd_ok[n] == true) {
					ok_cnt++;
				}
			}
			// An entry with zero slots passes this test at once, because 0 >= 0.
			if (ok_cnt >= mDD_DataList[i].data_cnt) {
				mDD_DataList[i].is_open = true;
				return mDD_DataList[i].data_type;
			}
		}
		return -1;
	}

	/// <summary>
	/// Out-of-range indices are logged and give null, so callers must check for null.
	/// </summary>
	public CD_Track_Info GetCD_Data(int index) {
		if (index < 0 || index >= mCD_Track_InfoList.Count) {
			Debug.LogError("NoCDData!! " + index);
			return null;
		}
		return mCD_Track_InfoList[index];
	}

	public DD_Data GetDD_Data(int index) {
		if (index < 0 || index >= mDD_DataList.Count) {
			Debug.LogError("NoDDData!! " + index);
			return null;
		}
		return mDD_DataList[index];
	}
	#endregion

	#region CharaLock
	/// <summary>
	/// Marks each listed train as used and then opened in the save data, then writes the save once
	/// at the end.
	/// </summary>
	public void OpenLSChara() {
		//JR223
		mSaveData.UseTrain(Define.eOrg.JR223);
		mSaveData.OpenTrain(Define.eOrg.JR223);
		//H7001
		mSaveData.UseTrain(Define.eOrg.H7001);
		mSaveData.OpenTrain(Define.eOrg.H7001);
		//Arban21000R
		mSaveData.UseTrain(Define.eOrg.Arban21000R);
		mSaveData.OpenTrain(Define.eOrg.Arban21000R);
		//800
		mSaveData.UseTrain(Define.eOrg.K800);
		mSaveData.OpenTrain(Define.eOrg.K800);
		//2300
		mSaveData.UseTrain(Define.eOrg.H2300);
		mSaveData.OpenTrain(Define.eOrg.H2300);
		//80
		mSaveData.UseTrain(Define.eOrg.K80);
		mSaveData.OpenTrain(Define.eOrg.K80);
		//AE86
		mSaveData.UseTrain(Define.eOrg.AE86);
		mSaveData.OpenTrain(Define.eOrg.AE86);
		//デキ
		mSaveData.UseTrain(Define.eOrg.Deki);
		mSaveData.OpenTrain(Define.eOrg.Deki);

		// One Save() after all changes persists the whole group together.
		Save();
	}

	public void OpenBSChara() {
		mSaveData.UseTrain(Define.eOrg.KQ2199);
		mSaveData.OpenTrain(Define.eOrg.KQ2199);
		//2133
		mSaveData.UseTrain(Define.eOrg.KQ21XX);
		mSaveData.OpenTrain(Define.eOrg.KQ21XX);
		//H7001
		mSaveData.UseTrain(Define.eOrg.H7001);
		mSaveData.OpenTrain(Define.eOrg.H7001);
		//8000
		mSaveData.UseTrain(Define.eOrg.K8000);
		mSaveData.OpenTrain(Define.eOrg.K8000);
		//Arban21000R
		mSaveData.UseTrain(Define.eOrg.Arban21000R);
		mSaveData.OpenTrain(Define.eOrg.Arban21000R);
		//H8008
		mSaveData.UseTrain(Define.eOrg.H8008);
		mSaveData.OpenTrain(Define.eOrg.H8008);

		Save();
	}

	public void OpenCSChara() {
		mSaveData.UseTrain(Define.eOrg.JR2000);
		mSaveData.OpenTrain(Define.eOrg.JR2000);
		//2133
		mSaveData.UseTrain(Define.eOrg.KQ21XX);
		mSaveData.OpenTrain(Define.eOrg.KQ21XX);
		//ラピット
		mSaveData.UseTrain(Define.eOrg.Rapit);
		mSaveData.OpenTrain(Define.eOrg.Rapit);
		//H9000
		mSaveData.UseTrain(Define.eOrg.H9000);
		mSaveData.OpenTrain(Define.eOrg.H9000);
		//H2800
		mSaveData.UseTrain(Define.eOrg.H2800);
		mSaveData.OpenTrain(Define.eOrg.H2800);
		//80
		mSaveData.UseTrain(Define.eOrg.K80);
		mSaveData.OpenTrain(Define.eOrg.K80);

		Save();
	}

	/// <summary>
	/// Same pattern for another train group; T50000 is opened before being marked used, the reverse
	/// of the others.
	/// </summary>
	public void OpenRSChara() {
		// The two calls per train run in this order only here.
		mSaveData.OpenTrain(Define.eOrg.T50000);
		mSaveData.UseTrain(Define.eOrg.T50000);
		mSaveData.UseTrain(Define.eOrg.Mu2000);
		mSaveData.OpenTrain(Define.eOrg.Mu2000);
		mSaveData.UseTrain(Define.eOrg.Pano);
		mSaveData.OpenTrain(Define.eOrg.Pano);
		mSaveData.UseTrain(Define.eOrg.T200);
		mSaveData.OpenTrain(Define.eOrg.T200);
		mSaveData.UseTrain(Define.eOrg.DRC);
		mSaveData.OpenTrain(Define.eOrg.DRC);
		Save();
	}
	#endregion
	#region テーブルデータ
	/// <summary>
	/// Linear search returning the first table row with the given train, or null.
	/// </summary>
	public TrainTbl SearchTrainTbl(Define.eOrg org) {
		for (int i = 0; i < mTrainTbl.Count; i++) {
			if (mTrainTbl[i].Org == org) {
				return mTrainTbl[i];
			}
		}
		return null;
	}
	public StoryTbl SearchStoryTbl(Define.eStory story) {
		for (int i = 0; i < mStoryTbl.Count; i++) {
			if (mStoryTbl[i].Story == story) {
				return mStoryTbl[i];
			}
		}
		return null;
	}
	/// <summary>
	/// Gives the offset of a story's first BGM in a list made by concatenating each story's
	/// MusicList in table order.
	/// </summary>
	public int GetStoryBGMIndex(Define.eStory story) {
		int ret = 0;
		// Example: stories with 3 and 2 tracks come before the target, so its index is 5.
		for (int i = 0; i < mStoryTbl.Count; i++) {
			if (mStoryTbl[i].Story == story) {
				return ret;
			}
			// When the story is absent, the loop ends and the total track count of all stories is
			// returned.
			ret += mStoryTbl[i].MusicList.Count;
		}
		return ret;
	}

	/// <summary>
	/// Returns the first row matching both type and index; a miss is logged and gives null.
	/// </summary>
	public SysMsgTbl SearchSysMsg(int type, int index) {
		for (int i = 0; i < mSysMsgTbl.Count; i++) {
			if (mSysMsgTbl[i].Type == type && mSysMsgTbl[i].Index == index) {
				return mSysMsgTbl[i];
			}
		}
		Debug.LogError("No MsgTbl " + type + " " + index);
		return null;
	}

	/// <summary>
	/// Returns the message text for the current language, or an empty string if the row is missing
	/// or has no entry for Langage.
	/// </summary>
	public string SearchSysMsgString(int type, int index) {
		SysMsgTbl _tbl = SearchSysMsg(type, index);
		if (_tbl != null) {
			// Langage is used as an index into Msg, so a language index past its end is logged and
			// returns an empty string.
			if (_tbl.Msg.Length <= Langage) {
				Debug.LogError(type.ToString() + "-" + index.ToString() + " Err!!");
				return "";
			}
			return _tbl.Msg[Langage];
		}
		return "";
	}
	#endregion テーブルデータ
	#endregion Cmn

	/// <summary>
	/// Stores the value directly with no range check.
	/// </summary>
	public void SetHumanCnt(int p) {
		HumanCnt = p;
	}
	#endregion Method
}
