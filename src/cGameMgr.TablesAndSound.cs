//gamemgr

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public partial class cGameMgr : SingletonMonoBehaviour<cGameMgr>
{
	/// <summary>
	/// Fills the shared SoundMgr battle sound fields from a finished bundle request. A null request
	/// only logs an error and leaves every SoundMgr field as it was. The single-clip fields such as
	/// Jump or BackDrift are overwritten only when a matching asset is present, so otherwise they
	/// keep any earlier value.
	/// </summary>
	public void LoadBtlCommonSEComp( AssetBundleRequest load_data )
	{
		if ( load_data == null )
		{
			Debug.LogError("LoadBtlCommonSEComp Err!!");
			return;
		}
		// The arrays are rebuilt on every call, before the loop, so indexed slots exist when
		// matches arrive and clips from a previous bundle are dropped. Each size must be one more
		// than the highest numeric suffix handled below: AmbHit_m has 4 because bh0 to bh3 are
		// mapped.
		SoundMgr.BrakeOut = new AudioClip[3];
		SoundMgr.Clash = new AudioClip[3];
		SoundMgr.RainHit = new AudioClip[3];
		SoundMgr.LFull = new AudioClip[3];
		SoundMgr.OneClash = new AudioClip[3];
		SoundMgr.AmbHit_s = new AudioClip[3];
		SoundMgr.AmbHit_m = new AudioClip[4];
		for ( int i = 0; i < load_data.allAssets.Length; i++ )
		{
			// Names are matched exactly and case-sensitively, and any asset whose name is not
			// listed is ignored. The cast gives null for an asset that is not an AudioClip, so a
			// wrongly typed asset leaves a null slot rather than failing. If two assets share a
			// name, the later one in allAssets wins.
			if ( load_data.allAssets[i].name == "HURANGE" )
			{
				SoundMgr.BtlSE_Hurange = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "BREAKE" )
			{
				SoundMgr.BtlSE_Breake = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "BREAKE_OUT00" )
			{
				SoundMgr.BrakeOut[0] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "BREAKE_OUT01" )
			{
				SoundMgr.BrakeOut[1] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "BREAKE_OUT02" )
			{
				SoundMgr.BrakeOut[2] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "clash00" )
			{
				SoundMgr.Clash[0] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "clash01" )
			{
				SoundMgr.Clash[1] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "clash02" )
			{
				SoundMgr.Clash[2] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "JUMP" )
			{
				SoundMgr.Jump = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "LideOn" )
			{
				SoundMgr.LideOn = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "oneride" )
			{
				SoundMgr.OneLideOn = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "OneTrack00" )
			{
				SoundMgr.OneTrack = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "back_drift" )
			{
				SoundMgr.BackDrift = ( load_data.allAssets[i] ) as AudioClip;
			}

			else if ( load_data.allAssets[i].name == "rain_hit0" )
			{
				SoundMgr.RainHit[0] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "rain_hit1" )
			{
				SoundMgr.RainHit[1] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "rain_hit2" )
			{
				SoundMgr.RainHit[2] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "lf0" )
			{
				SoundMgr.LFull[0] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "lf1" )
			{
				SoundMgr.LFull[1] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "lf2" )
			{
				SoundMgr.LFull[2] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "oc0" )
			{
				SoundMgr.OneClash[0] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "oc1" )
			{
				SoundMgr.OneClash[1] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "oc2" )
			{
				SoundMgr.OneClash[2] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "fb0" )
			{
				SoundMgr.AmbHit_s[0] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "fb1" )
			{
				SoundMgr.AmbHit_s[1] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "fb2" )
			{
				SoundMgr.AmbHit_s[2] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "bh0" )
			{
				SoundMgr.AmbHit_m[0] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "bh1" )
			{
				SoundMgr.AmbHit_m[1] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "bh2" )
			{
				SoundMgr.AmbHit_m[2] = ( load_data.allAssets[i] ) as AudioClip;
			}
			else if ( load_data.allAssets[i].name == "bh3" )
			{
				SoundMgr.AmbHit_m[3] = ( load_data.allAssets[i] ) as AudioClip;
			}
		}
	}

	/// <summary>
	/// Rebuilds mTrainTbl from the tab-separated train_tbl text. Each row needs at least four
	/// non-empty fields: org name, motor asset, motor table and motor file name. Because empty
	/// cells are removed, a blank cell shifts later columns left. A row that is too short throws,
	/// which ends the coroutine with a partly filled table. A null file leaves the table empty.
	/// </summary>
	IEnumerator LoadTrainTbl()
	{
		mTrainTbl.Clear();
		float wait_sec = Time.realtimeSinceStartup;
		string file = Loader.LoadString( "tbl", "train_tbl" );
		if ( file != null )
		{
			List<string> tbl = GetTbl( file );
			string[] delim = new string[] { "\t" };
			for ( int i = 0; i < tbl.Count; i++ )
			{
				string[] read = tbl[i].Split( delim, System.StringSplitOptions.RemoveEmptyEntries );
				TrainTbl data = new TrainTbl();

				data.Org = Define.SearchOrg( read[0] );
				data.moter_asset = read[1];
				data.moter_tbl = read[2];
				data.moter_filename = read[3];

				mTrainTbl.Add( data );
			}
			// This check comes after the row loop, so all rows are parsed within one frame, and
			// the single yield only happens if that parse took 16 ms or more.
			if ( Time.realtimeSinceStartup - wait_sec >= 0.016f )
			{
				yield return null;
				wait_sec = Time.realtimeSinceStartup;
			}
		}
		yield break;
	}

	/// <summary>
	/// Rebuilds mStoryTbl, where each row has variable length: story, stage name, train count n, n
	/// org names, music count m, m music names, rain flag, then one or two book numbers. Example
	/// row "S stage 2 A B 1 m1 0 5 6": trains are read[3] and read[4], music count is read[5],
	/// music is read[6], IsRain is read[7], no is 8 so BookNo gets 5, and because Length 10 &gt; 9
	/// it also gets 6. Any further columns are ignored.
	/// </summary>
	IEnumerator LoadStoryTbl()
	{
		mStoryTbl.Clear();
		float wait_sec = Time.realtimeSinceStartup;
		string file = Loader.LoadString( "tbl", "story_tbl" );
		if ( file != null )
		{
			List<string> tbl = GetTbl( file );
			string[] delim = new string[] { "\t" };
			for ( int i = 0; i < tbl.Count; i++ )
			{
				string[] read = tbl[i].Split( delim, System.StringSplitOptions.RemoveEmptyEntries );
				StoryTbl data = new StoryTbl();

				data.Story = Define.SearchStory( read[0] );
				data.StageDataName = read[1];

				int train_len = int.Parse( read[2] );
				for ( int t = 0; t < train_len; t++ )
				{
					data.TrainList.Add( Define.SearchOrg( read[3 + t] ) );
				}

				int music_len = int.Parse( read[3 + train_len] );
				for ( int m = 0; m < music_len; m++ )
				{
					data.MusicList.Add( read[4 + train_len + m] );
				}

				data.IsRain = int.Parse( read[4 + train_len + music_len] );

				int no = 4 + train_len + music_len + 1;
				data.BookNo.Add( int.Parse( read[no] ) );
				if ( read.Length > ( no + 1 ) )
				{
					data.BookNo.Add( int.Parse( read[no + 1] ) );
				}

				mStoryTbl.Add( data );
			}
			if ( Time.realtimeSinceStartup - wait_sec >= 0.016f )
			{
				yield return null;
				wait_sec = Time.realtimeSinceStartup;
			}
		}

		yield break;
	}

	/// <summary>
	/// Rebuilds mSysMsgTbl from the mod folder when IsUseMod is set, otherwise from the tbl folder.
	/// Each row is type, index, icon name and then any number of message columns. The yield check
	/// sits inside the row loop here, so a long table is spread over several frames.
	/// </summary>
	IEnumerator LoadSysMsg()
	{
		// It is cleared first, so a non-mod load or a mod table without a version entry leaves
		// mod_ver empty.
		mod_ver = "";
		mSysMsgTbl.Clear();
		float wait_sec = Time.realtimeSinceStartup;
		string file = null;
		if ( IsUseMod == true )
		{
			file = Loader.LoadString( "mod", "sys_msg" );
		}
		else
		{
			file = Loader.LoadString( "tbl", "sys_msg" );
		}
		if ( file != null )
		{
			List<string> tbl = GetTbl( file );
			string[] delim = new string[] { "\t" };
			for ( int i = 0; i < tbl.Count; i++ )
			{
				string[] read = tbl[i].Split( delim, System.StringSplitOptions.RemoveEmptyEntries );
				// This is a break, not a skip: the first row with fewer than three fields ends
				// parsing, and every row after it is dropped.
				if ( read == null || read.Length < 3 )
				{
					break;
				}

				SysMsgTbl data = new SysMsgTbl();

				data.Type = int.Parse( read[0] );
				data.Index = int.Parse( read[1] );
				data.IconName = read[2];

				// The message count is whatever is left after the three fixed columns, so a row of
				// exactly three fields gets an empty Msg array.
				data.Msg = new string[read.Length - 3];

				for ( int m = 0; m < data.Msg.Length; m++ )
				{
					data.Msg[m] = read[3 + m];

					// The literal <BR> tag in the table text becomes a real line break.
					data.Msg[m] = data.Msg[m].Replace( "<BR>", "\n" );
				}

				mSysMsgTbl.Add( data );

				if ( Time.realtimeSinceStartup - wait_sec >= 0.016f )
				{
					yield return null;
					wait_sec = Time.realtimeSinceStartup;
				}
			}

			//modの場合はmodversを取得
			if ( IsUseMod == true )
			{
				// The mod version is stored as the first message of the entry that SearchSysMsg
				// returns for -1, -1.
				SysMsgTbl msg = SearchSysMsg( -1, -1 );
				if ( msg != null )
				{
					mod_ver = msg.Msg[0];
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Reads base_load_comic as one integer per line, keeping file order. A non-numeric line throws
	/// from int.Parse and stops the load there.
	/// </summary>
	IEnumerator LoadBaseComic()
	{
		mBaseLoadComic.Clear();
		float wait_sec = Time.realtimeSinceStartup;
		string file = Loader.LoadString( "tbl", "base_load_comic" );
		if ( file != null )
		{
			List<string> tbl = GetTbl( file );
			for ( int i = 0; i < tbl.Count; i++ )
			{
				int comic_no = int.Parse( tbl[i] );

				mBaseLoadComic.Add( comic_no );

				if ( Time.realtimeSinceStartup - wait_sec >= 0.016f )
				{
					yield return null;
					wait_sec = Time.realtimeSinceStartup;
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Rebuilds mMusicList through ReadTbl. How column 1 is read depends on the type in column 0:
	/// an AudioCD entry hands it to SetAudioTrack, and any other type parses it as TrackNo. Columns
	/// 3 to 6 are optional. Init runs only after every field is set.
	/// </summary>
	IEnumerator LoadMusicTbl()
	{
		mMusicList.Clear();
		float wait_sec = Time.realtimeSinceStartup;
		string file = Loader.LoadString( "tbl", "music_list" );
		if ( file != null )
		{
			List<string> tbl = GetTbl( file );
			for ( int i = 0; i < tbl.Count; i++ )
			{
				string[] read = cGameMgr.Instance.ReadTbl( tbl[i] );

				MusicTbl data = new MusicTbl();

				data._MusicType = read[0];
				if ( Define.SearchMusicType( data._MusicType ) == Define.MusicType.AudioCD )
				{
					data.SetAudioTrack( read[1] );
				}
				else
				{
					data.TrackNo = int.Parse( read[1] );
				}
				data.FileName = read[2];
				if ( read.Length > 3 ) { data.Title = read[3]; }
				if ( read.Length > 4 ) { data.Info = read[4].Replace( "<BR>", "\n" ); }
				if ( read.Length > 5 ) { data.Album = read[5]; }
				if ( read.Length > 6 ) { data.URL = read[6]; }

				data.Init();

				mMusicList.Add( data );

				if ( Time.realtimeSinceStartup - wait_sec >= 0.016f )
				{
					yield return null;
					wait_sec = Time.realtimeSinceStartup;
				}
			}
		}

		// This runs even when the file is missing, so SaveMusicList is always reset to match the
		// current mMusicList.
		InitMusicList();

		yield break;
	}

	/// <summary>
	/// Adds one 10000 entry for each music entry whose Story is not eStoryMax, so the count follows
	/// story-linked tracks rather than all tracks. Example: 5 tracks, 2 of them with eStoryMax,
	/// gives 3 entries.
	/// </summary>
	public void InitMusicList()
	{
		SaveMusicList.Clear();
		for ( int i = 0; i < mMusicList.Count; i++ )
		{
			if ( mMusicList[i].Story != Define.eStory.eStoryMax )
			{
				SaveMusicList.Add( 10000 );
			}
		}
	}

	/// <summary>
	/// Resets OpenCDList to exactly one entry, 10000.
	/// </summary>
	public void InitOpenCDList()
	{
		OpenCDList.Clear();
		OpenCDList.Add( 10000 );
	}

	/// <summary>
	/// Splits on \r and \n as separate delimiters and drops empty pieces, so CRLF, LF and blank
	/// lines all give the same list of lines. Example: "a\r\n\r\nb" gives ["a", "b"]. Callers check
	/// for null before calling, because Split needs a real string.
	/// </summary>
	public List<string> GetTbl( string tbl )
	{
		List<string> ret_list = new List<string>();

		string[] delim = new string[] { "\r", "\n" };

		ret_list.AddRange( tbl.Split( delim, System.StringSplitOptions.RemoveEmptyEntries ) );

		return ret_list;
	}

	/// <summary>
	/// Requests ver_path + "/datalist.txt" and polls every frame until mLoadURLMgr stops loading.
	/// GetFileComp or GetFileErr fills mDLTbl, so DLProc only has entries to work through once this
	/// coroutine has finished.
	/// </summary>
	IEnumerator GetFileList( string ver_path )
	{
		mLoadURLMgr.GetFile( ver_path + "/datalist.txt",
			new LoadURL.LoadCompCallBack( GetFileComp ),
			new LoadURL.ErrCallBack( GetFileErr ) );

		while ( mLoadURLMgr.IsLoading() == true )
		{
			yield return null;
		}

		yield break;
	}

	/// <summary>
	/// A request error returns silently and adds nothing. Each line is split on tabs, and only the
	/// first field becomes a FileVerTbl path, so any later columns are ignored.
	/// </summary>
	void GetFileComp( WWW www, string file_name )
	{
		if ( www.error != null )
		{
			return;
		}

		if ( www.text != null )
		{
			List<string> tbl = new List<string>();
			string[] delim = new string[] { "\n" };
			tbl.AddRange( www.text.Split( delim, System.StringSplitOptions.RemoveEmptyEntries ) );

			string[] f_split = new string[] { "\t" };

			for ( int i = 0; i < tbl.Count; i++ )
			{
				string[] read = tbl[i].Split( f_split, System.StringSplitOptions.RemoveEmptyEntries );

				FileVerTbl info = new FileVerTbl();
				info.path = read[0];
				mDLTbl.AddFile( info );
			}
		}
	}

	void GetFileErr( string str )
	{
		Debug.Log( "GetFileErr " + str );
	}

	/// <summary>
	/// Goes through the download list one file at a time. A file that already exists under DataPath
	/// is skipped, so running this again only fetches files that are still missing. Each request is
	/// waited on before the next starts, so only one download is in flight.
	/// </summary>
	IEnumerator DLProc()
	{
		for ( int i = 0; i < mDLTbl.DLTbl.Count; i++ )
		{
			if ( System.IO.File.Exists( DataPath + mDLTbl.DLTbl[i].path ) == false )
			{
				mLoadURLMgr.GetFile( mDLTbl.DLTbl[i].path,
					new LoadURL.LoadCompCallBack( DLComp ),
					new LoadURL.ErrCallBack( DLErr ) );

				while ( mLoadURLMgr.IsLoading() == true )
				{
					yield return null;
				}
			}
		}
		yield return null;
	}

	/// <summary>
	/// Writes a completed download to DataPath + file_name, replacing any existing file. It is not
	/// written if the request reported an error or if the path resolves outside DataPath.
	/// </summary>
	void DLComp( WWW www, string file_name )
	{
		if ( www.error != null )
		{
			Debug.LogError( file_name + " " + www.error );
			return;
		}

		if ( IsInDataPath( file_name ) == false )
		{
			Debug.LogError( file_name + " invalid path" );
			return;
		}

		// IndexOf > 0 creates the directory only when a slash appears after the first character.
		// Example: "bgm/a.dat" has its slash at 3, so DataPath + "bgm" is created. A name with no
		// slash writes straight into DataPath.
		if ( file_name.IndexOf( "/" ) > 0 )
		{
			string dir = System.IO.Path.GetDirectoryName( DataPath + file_name );
			if ( System.IO.Directory.Exists( dir ) == false )
			{
				System.IO.Directory.CreateDirectory( dir );
			}
		}

		System.IO.File.WriteAllBytes( DataPath + file_name, www.bytes );
	}

	void DLErr( string str )
	{
		Debug.Log( "DLErr " + str );
	}

	/// <summary>
	/// Resolves both DataPath and the target to absolute paths and requires the target to start
	/// with the base. A separator is appended to the base so that a sibling such as "data2" does
	/// not match "data". Example: base "/app/data/" and file "../x" resolves to "/app/x", so the
	/// result is false. An empty DataPath means the current directory. Any exception from path
	/// resolution gives false.
	/// </summary>
	private bool IsInDataPath( string file_name )
	{
		try
		{
			string base_dir = System.IO.Path.GetFullPath( string.IsNullOrEmpty( DataPath ) ? "." : DataPath );
			if ( base_dir.EndsWith( System.IO.Path.DirectorySeparatorChar.ToString() ) == false
				&& base_dir.EndsWith( System.IO.Path.AltDirectorySeparatorChar.ToString() ) == false )
			{
				base_dir += System.IO.Path.DirectorySeparatorChar;
			}
			string full = System.IO.Path.GetFullPath( DataPath + file_name );
			return full.StartsWith( base_dir, StringComparison.Ordinal );
		}
		catch ( Exception )
		{
			return false;
		}
	}

	/// <summary>
	/// Slot 0 is always created, and slot 1 only in battle mode.
	/// </summary>
	void CreateTrainUI()
	{
		CreateTrainUI( 0 );
		if ( IsBtlMode() == true )
		{
			CreateTrainUI( 1 );
		}
	}

	/// <summary>
	/// Slots above 0 are skipped outside play mode, and an existing slot is left untouched. The new
	/// UI gets mLineWork before Create(index) runs.
	/// </summary>
	void CreateTrainUI( int index )
	{
		if ( index > 0 && Application.isPlaying == false )
		{
			return;
		}
		if ( pTrainUI( index ) == null )
		{
			GameObject t = CreateObject( "Prefab/TrainUI", TrainUITree.transform );
			if ( t != null )
			{
				t.name = "TrainUI";
				SetTrainUI( index, t.GetComponent<TrainUI>() );
				pTrainUI( index ).mLineWork = mLineWork;
				pTrainUI( index ).Create( index );
			}
		}
	}

	/// <summary>
	/// A null obj keeps the previous mControll, which is still given Create(this) if it exists.
	/// </summary>
	void CreateControllComp( GameObject obj )
	{
		if ( obj != null )
		{
			mControll = obj.GetComponent<Controll>();
		}

		if ( mControll != null )
		{
			mControll.Create( this );
		}
	}

	/// <summary>
	/// Slot 0 is created again with the new line work, so it ends up holding mLineWork whether this
	/// runs before or after CreateTrainUI. Slot 1 is not updated here.
	/// </summary>
	void CreateLineWorkComp( GameObject obj )
	{
		if ( obj != null )
		{
			mLineWork = obj.GetComponent<cLineWorkParticle>();
		}

		if ( pTrainUI( 0 ) != null )
		{
			pTrainUI( 0 ).mLineWork = mLineWork;
			pTrainUI( 0 ).Create( 0 );
		}
	}

	/// <summary>
	/// A null obj keeps any earlier window, which is still reparented under SceneUITree and put
	/// into menu mode.
	/// </summary>
	void CreateMsgWndComp( GameObject obj )
	{
		if ( obj != null )
		{
			mMsgWnd = obj.GetComponent<MsgWnd>();
		}
		if ( mMsgWnd != null )
		{
			InitTransform( SceneUITree.transform, mMsgWnd.transform );
			mMsgWnd.SetMenuMode();
		}
	}

	/// <summary>
	/// Does nothing if the second-player window already exists, so repeated calls make only one.
	/// </summary>
	void CreateMsgWnd2P()
	{
		if ( mMsgWnd2P != null )
		{
			return;
		}

		GameObject mobj = CreateObject( "Prefab/MsgWnd", SceneUITree.transform );
		if ( mobj != null )
		{
			mobj.name = "MsgWnd2P";
			mMsgWnd2P = mobj.GetComponent<MsgWnd>();
			InitTransform( SceneUITree.transform, mMsgWnd2P.transform );
			mMsgWnd2P.SetMenuMode();
		}
	}

	/// <summary>
	/// The object is deactivated and renamed without "(Clone)" before it is handed to mDataMgr. A
	/// null obj throws at the first line.
	/// </summary>
	void CreateWiperComp( GameObject obj )
	{
		obj.SetActive( false );
		obj.name = obj.name.Replace( "(Clone)", "" );
		mDataMgr.AddData( obj );
	}


	/// <summary>
	/// SE_Player carries game effects, while the helpers below all use SysSE_Player for interface
	/// sounds. PlayOneShot lets clips overlap instead of cutting the last one off.
	/// </summary>
	public void PlaySE( AudioClip se )
	{
		SoundMgr.SE_Player.PlayOneShot( se );
	}

	/// <summary>
	/// Stops both players, including clips started with PlayOneShot.
	/// </summary>
	public void StopSE()
	{
		SoundMgr.SE_Player.Stop();
		SoundMgr.SysSE_Player.Stop();
	}

	public void PlaySysSE( AudioClip se )
	{
		SoundMgr.SysSE_Player.PlayOneShot( se );
	}

	public void PlaySelectSE()
	{
		SoundMgr.SysSE_Player.PlayOneShot( SoundMgr.SelectSE );
	}

	public void PlayCanselSE()
	{
		SoundMgr.SysSE_Player.PlayOneShot( SoundMgr.CanselSE );
	}

	public void PlayEnterSE()
	{
		SoundMgr.SysSE_Player.PlayOneShot( SoundMgr.EnterSE );
	}

	public void PlayAssertSE()
	{
		SoundMgr.SysSE_Player.PlayOneShot( SoundMgr.AssertSE );
	}

	public void PlayUIOpen()
	{
		SoundMgr.SysSE_Player.PlayOneShot( SoundMgr.UI_Open );
	}

	public void PlayUIClose()
	{
		SoundMgr.SysSE_Player.PlayOneShot( SoundMgr.UI_Close );
	}

	public void PlayUISave()
	{
		SoundMgr.SysSE_Player.PlayOneShot( SoundMgr.UI_Save );
	}

	public void PlayUIBeep()
	{
		SoundMgr.SysSE_Player.PlayOneShot( SoundMgr.UI_Beep );
	}

	public void PlayUISelect()
	{
		SoundMgr.SysSE_Player.PlayOneShot( SoundMgr.UI_Select );
	}

	public void PlayUITglOn()
	{
		SoundMgr.SysSE_Player.PlayOneShot( SoundMgr.UI_TglOn );
	}

	public void PlayUITglOff()
	{
		SoundMgr.SysSE_Player.PlayOneShot( SoundMgr.UI_TglOff );
	}

	/// <summary>
	/// Created only once; a prefab without a StageTblMgr leaves the field null, and the next call
	/// tries again.
	/// </summary>
	void CreateStageMgr()
	{
		if ( mStageTblMgr == null )
		{
			GameObject sobj = CreateObject( "Prefab/StageTblMgr" );
			if ( sobj != null )
			{
				mStageTblMgr = sobj.GetComponent<StageTblMgr>();
			}
		}
	}

	/// <summary>
	/// The early return means StName2P is only created on the same call that creates StName. Battle
	/// mode must therefore already be set then, or the second-player name is never made. Image rows
	/// 0 and 1 separate the two players.
	/// </summary>
	public void CreateStationNameMgr()
	{
		if ( StName != null )
		{
			return;
		}
		if ( StName == null )
		{
			GameObject sObj = CreateObject( "Prefab/StationName" );
			if ( sObj != null )
			{
				StName = sObj.GetComponent<StationName>();
				StName.SetImagePosY( 0 );
				InitTransform( SceneUITree.transform, StName.transform );
			}
		}
		if ( IsBtlMode() == true )
		{
			GameObject s2Obj = CreateObject( "Prefab/StationName" );
			if ( s2Obj != null )
			{
				StName2P = s2Obj.GetComponent<StationName>();
				StName2P.SetImagePosY( 1 );
				InitTransform( SceneUITree.transform, StName2P.transform );
			}
		}
	}

	/// <summary>
	/// Created hidden, and once only.
	/// </summary>
	public void CreateWinUI()
	{
		if ( mWinUI == null )
		{
			GameObject wObj = CreateObject( "Prefab/WinUI" );
			if ( wObj != null )
			{
				mWinUI = wObj.GetComponent<WinUI>();
				mWinUI.gameObject.SetActive( false );

				InitTransform( SceneUITree.transform, mWinUI.transform );
			}
		}
	}

	/// <summary>
	/// A t of -1 is passed through unchanged, and the last SoundMgr argument is always false on
	/// this path.
	/// </summary>
	public void PlayBGM( int bgm_no, BGM bgm, bool is_loop, float vol, float t = -1 )
	{
		SoundMgr.PlayBGM( bgm_no, bgm, is_loop, vol, t, false );
	}

	public void ChangeBGMVol( int bgm_no, float to, float t )
	{
		SoundMgr.ChangeBGMVol( bgm_no, to, t );
	}

	public bool IsBGMPlay( int bgm_no )
	{
		return SoundMgr.IsBGMPlay( bgm_no );
	}

	public bool IsBGMPlay()
	{
		return SoundMgr.IsBGMPlay();
	}

	public void StopBGM( int bgm_no, float fade_time )
	{
		SoundMgr.StopBGM( bgm_no, fade_time );
	}

	public void StopAllBGM( float fade_time )
	{
		SoundMgr.StopAllBGM( fade_time );
	}

	#region BGMManager
	/// <summary>
	/// Clears PlayedBGM and releases the previous stage clips before anything new is loaded.
	/// </summary>
	public IEnumerator LoadStageBGM()
	{
		PlayedBGM = false;

		ReleaseStageBGM();

		yield return StartCoroutine( load_stage_bgm() );
	}

	/// <summary>
	/// Loads each name in StageBGMName in order. Before each load, LoadStageBGMComp is subscribed;
	/// it appends the result and unsubscribes itself. Because of this, mStageBGM index i matches
	/// StageBGMName[i], which PlayStageBGM depends on. Progress is reported at most about every 0.1
	/// seconds.
	/// </summary>
	IEnumerator load_stage_bgm()
	{
		float wait_sec = Time.realtimeSinceStartup;

		for ( int i = 0; i < StageBGMName.Count; i++ )
		{
			LoadBGMComp += LoadStageBGMComp;

			yield return StartCoroutine( loadbgm( StageBGMName[i] ) );

			//進捗経過
			if ( Time.realtimeSinceStartup - wait_sec > 0.1f )
			{
				ProgressProc( StageBGMName[i], i, StageBGMName.Count );

				yield return null;

				wait_sec = Time.realtimeSinceStartup;

			}
		}

		// The flags are recomputed for every stage. In OP or museum mode all three stay false.
		is_load_kq = false;
		is_load_deki = false;

		play_tokyo = false;

		if ( IsOP == false && IsMusiumMode() == false )
		{
			//対象車 0:京急　1:電気応援団
			for ( int i = 0; i < SelTrain.Length; i++ )
			{
				// The loop stops at the first KQ or Deki train, so at most one of the two flags is
				// set.
				if ( SelTrain[i] == Define.eOrg.KQ2199 || SelTrain[i] == Define.eOrg.KQ21XX )
				{
					is_load_kq = true;
					break;
				}
				else if ( SelTrain[i] == Define.eOrg.Deki )
				{
					is_load_deki = true;
					break;
				}
			}
		}

		if ( is_load_kq == true )
		{
			// A stage track titled tokyo_night is reused. Otherwise it is loaded on its own. A
			// leftover TokyoNight whose loop was cleared by ReleaseStageBGM fails the loop check
			// and is loaded again.
			if ( mStageBGM != null && mStageBGM.Count > 0 )
			{
				for ( int i = 0; i < mStageBGM.Count; i++ )
				{
					if ( mStageBGM[i].Title.CompareTo( "tokyo_night" ) == 0 )
					{
						TokyoNight = mStageBGM[i];
						break;
					}
				}
			}

			if ( TokyoNight == null || TokyoNight.loop == null )
			{
				LoadBGMComp += LoadTokyoNightComp;

				yield return StartCoroutine( loadbgm( "tokyo_night" ) );
			}
		}

		if ( is_load_deki == true )
		{
			// Same reuse-or-load step as above, for the gn_deki track.
			if ( mStageBGM != null && mStageBGM.Count > 0 )
			{
				for ( int i = 0; i < mStageBGM.Count; i++ )
				{
					if ( mStageBGM[i].Title.CompareTo( "gn_deki" ) == 0 )
					{
						GN_Deki = mStageBGM[i];
						break;
					}
				}
			}

			if ( GN_Deki == null || GN_Deki.loop == null )
			{
				LoadBGMComp += LoadGNDekiComp;

				yield return StartCoroutine( loadbgm( "gn_deki" ) );
			}
		}
	}

	/// <summary>
	/// Each of these handlers removes itself after one call, so each subscription takes exactly one
	/// loaded BGM.
	/// </summary>
	public void LoadStageBGMComp( string name, BGM bgm )
	{
		mStageBGM.Add( bgm );
		LoadBGMComp -= LoadStageBGMComp;
	}

	public void LoadTokyoNightComp( string name, BGM bgm )
	{
		TokyoNight = bgm;
		LoadBGMComp -= LoadTokyoNightComp;
	}

	public void LoadGNDekiComp( string name, BGM bgm )
	{
		GN_Deki = bgm;
		LoadBGMComp -= LoadGNDekiComp;
	}

	/// <summary>
	/// Destroys the clips of the special tracks and all stage tracks, then clears the player
	/// references and the saved position. If a special track is also in mStageBGM, the second
	/// RemoveBGM finds loop already null and does nothing.
	/// </summary>
	public void ReleaseStageBGM()
	{
		RemoveBGM( GN_Deki );
		RemoveBGM( TokyoNight );

		RemoveBGM( mStageBGM );

		PlayGN = null;
		PlayKQ = null;
		StageBGMPlayer = null;
		PlayedStageBGMNo = -1;
		StageBGMTime = 0.0f;
	}

	//BGM破棄 (null 可)
	public void RemoveBGM( BGM bgm )
	{
		if ( bgm == null )
		{
			return;
		}
		RemoveAudioClip( bgm.loop );
		bgm.loop = null;
	}

	public void RemoveBGM( List<BGM> list )
	{
		if ( list == null )
		{
			return;
		}
		for ( int i = 0; i < list.Count; i++ )
		{
			RemoveBGM( list[i] );
		}
		list.Clear();
	}

	public void RemoveAudioClip( AudioClip clip )
	{
		if ( clip != null )
		{
			Destroy( clip );
		}
	}

	//アセットバンドル解放 (flg で読み込んだアセットも)
	public void RemoveAB( AssetBundle ab, bool flg )
	{
		if ( ab != null )
		{
			ab.Unload( flg );
		}
	}

	/// <summary>
	/// bgm_no indexes mStageBGM directly and picks the channel bgm_no - 1000. Example: 2 plays
	/// mStageBGM[2] on channel -998. It must be less than mStageBGM.Count.
	/// </summary>
	public void PlayStageBGM( int bgm_no )
	{
		PlayedStageBGMNo = bgm_no;
		PlayedBGM = true;

		StageBGMPlayer = SoundMgr.PlayBGM( bgm_no - 1000, mStageBGM[bgm_no], true, 100.0f ,-1, false);
	}

	/// <summary>
	/// Resumes from time t on the same channel, without setting PlayedBGM.
	/// </summary>
	public void PlayStageBGM( int bgm_no, float t )
	{
		PlayedStageBGMNo = bgm_no;
		StageBGMPlayer = SoundMgr.PlayBGMTime( bgm_no - 1000, mStageBGM[bgm_no], t, true, 100.0f );
	}

	/// <summary>
	/// Uses channel mStageBGM.Count - 1000, one past the last stage channel. Example: 3 stage
	/// tracks give -997, which is clear of -1000 to -998. PlayGNDeki uses the same channel.
	/// </summary>
	public void PlayTokyoNight()
	{
		play_tokyo = true;

		BGMVol.Set( 1.0f );
		PlayKQ = SoundMgr.PlayBGM( mStageBGM.Count - 1000, TokyoNight, true, 100.0f, -1, false );
	}

	/// <summary>
	/// The saved position is what GNSoundRec resumes from.
	/// </summary>
	public void GetStageBGMTime()
	{
		if ( StageBGMPlayer != null )
		{
			StageBGMTime = StageBGMPlayer.GetTime();
		}
	}

	public void PlayGNDeki()
	{
		play_deki = true;

		BGMVol.Set( 1.0f );
		PlayGN = SoundMgr.PlayBGM( mStageBGM.Count - 1000, GN_Deki, true, 100.0f, -1, false );
	}

	public void StopGNDeki()
	{
		if ( PlayGN != null )
		{
			PlayGN.Stop( 1.0f );
		}
	}

	/// <summary>
	/// Restarts the last stage track at the saved time with BGMVol at 0. After ReleaseStageBGM,
	/// PlayedStageBGMNo is -1, so nothing is played.
	/// </summary>
	public void GNSoundRec()
	{
		if ( PlayedStageBGMNo >= 0 )
		{
			BGMVol.Set( 0.0f );
			PlayStageBGM( PlayedStageBGMNo, StageBGMTime );
		}
	}

	/// <summary>
	/// Every call cancels any pending restore first. A negative bgm_no raising to full volume with
	/// a fade while voice plays is not applied at once. Instead it arms a 0.5 second check that
	/// ChkStageBGMRec runs down.
	/// </summary>
	public void ChangeStageBGMVol( int bgm_no, float to, float t )
	{
		bgm_vol_rec_chk = -1.0f;

		if ( bgm_no < 0 && to >= 1.0f && t > 0.0f && SoundMgr.IsPlayVo() == true )
		{
			bgm_vol_rec_time = t;
			bgm_vol_rec_chk = 0.5f;
			return;
		}

		if ( bgm_no < 0 )
		{
			SoundMgr.ChangeBGMVol( -1000, to, t );
		}
		else
		{
			SoundMgr.ChangeBGMVol( bgm_no - 1000, to, t );
		}

		BGMVol.Set( cInter.eInter.eSub, to, t );
	}

	/// <summary>
	/// Counts down with Time.deltaTime. When the countdown ends while voice is still playing, it
	/// rearms for another 0.5 seconds. Once voice has stopped, it restores channel -1000 and BGMVol
	/// to 1.0 over the stored fade time.
	/// </summary>
	void ChkStageBGMRec()
	{
		if ( bgm_vol_rec_chk > 0.0f )
		{
			bgm_vol_rec_chk -= Time.deltaTime;
			if ( bgm_vol_rec_chk <= 0.0f )
			{
				if ( SoundMgr.IsPlayVo() == true )
				{
					bgm_vol_rec_chk = 0.5f;
				}
				else
				{
					SoundMgr.ChangeBGMVol( -1000, 1.0f, bgm_vol_rec_time );

					BGMVol.Set( cInter.eInter.eSub, 1.0f, bgm_vol_rec_time );
				}
			}
		}
	}

	/// <summary>
	/// Only lengthens a restore that is already pending; once it has fired or been cancelled, this
	/// does nothing.
	/// </summary>
	public void AddStageBGMRecChk( float add_time )
	{
		if ( bgm_vol_rec_chk > 0.0f )
		{
			bgm_vol_rec_chk += add_time;
		}
	}

	/// <summary>
	/// A negative bgm_no targets channel -1000. Otherwise the stage channel is used, and the extra
	/// track channel is also handled when play_tokyo is set.
	/// </summary>
	public void PauseBGMVol( int bgm_no, int flg )
	{
		if ( bgm_no < 0 )
		{
			SoundMgr.PauseBGM( -1000, flg );
		}
		else
		{
			SoundMgr.PauseBGM( bgm_no - 1000, flg );
			if ( play_tokyo == true )
			{
				SoundMgr.StopBGM( mStageBGM.Count - 1000, flg );
			}
		}
	}

	/// <summary>
	/// play_tokyo is cleared only in load_stage_bgm, so the extra channel is stopped here until the
	/// next stage load.
	/// </summary>
	public void StopStageBGM( int bgm_no, float fade_time )
	{
		if ( bgm_no < 0 )
		{
			// Negative bgm_no stops channel -1000, as the volume and pause paths use.
			SoundMgr.StopBGM( -1000, fade_time );
		}
		else
		{
			SoundMgr.StopBGM( bgm_no - 1000, fade_time );
			if ( play_tokyo == true )
			{
				SoundMgr.StopBGM( mStageBGM.Count - 1000, fade_time );
			}
		}
	}
	#endregion

	#region .dat BGMManager
	/// <summary>
	/// BGM読込（開始）
	/// </summary>
	public void LoadStartBGM( string bgm_name )
	{
		// The coroutine is started and not waited on; the result goes to LoadBGMComp, or to
		// LoadEndBGM when there is no subscriber.
		StartCoroutine( loadbgm( bgm_name ) );
	}

	/// <summary>
	/// BGM読込（開始）
	/// </summary>
	public void LoadStartAsyncBGM( string bgm_name )
	{
		StartCoroutine( loadbgm_async( bgm_name ) );
	}

	/// <summary>
	/// BGM読込（終了）
	/// </summary>
	public void LoadEndBGM( string bgm_name, BGM bgm )
	{
		// This is the fallback when there is no subscriber. It only unsubscribes itself, so the
		// loaded BGM is not kept anywhere.
		LoadBGMComp -= LoadEndBGM;
	}

	/// <summary>
	/// BGM読込
	/// </summary>
	IEnumerator loadbgm( string music )
	{
		// Waits up to 3 seconds for Loader to become free, then logs an error and loads anyway.
		float isload_wait = Time.realtimeSinceStartup;

		while ( Loader.IsLoad == true )
		{
			if ( Time.realtimeSinceStartup - isload_wait >= 3.0f )
			{
				Debug.LogError( "IsLoad Err!!" );
				break;
			}
			yield return null;
		}

		BGM bgm = new BGM( music );

		Loader.LoadBGM( music, bgm );

		yield return null;

		// Handlers are called after one frame. Since the stage handlers remove themselves, each
		// load reaches only the handler that was subscribed for it.
		if ( LoadBGMComp != null )
		{
			LoadBGMComp( music, bgm );
		}
		else
		{
			LoadEndBGM( music, bgm );
		}
	}

	/// <summary>
	/// BGM読込Async
	/// </summary>
	IEnumerator loadbgm_async( string music )
	{
		float isload_wait = Time.realtimeSinceStartup;

		while ( Loader.IsLoad == true )
		{
			if ( Time.realtimeSinceStartup - isload_wait >= 3.0f )
			{
				Debug.LogError( "IsLoad Err!!" );
				break;
			}
			yield return null;
		}

		// The name is kept in one shared field that LoadCompBGMAsync reads later, so only one
		// async BGM load can be in flight at a time.
		async_load_bgm = music;

		yield return StartCoroutine( Loader.LoadAsync( "bgm/" + music, LoadCompBGMAsync ) );
	}

	/// <summary>
	/// BGM読込Async
	/// </summary>
	private void LoadCompBGMAsync( AssetBundleRequest p )
	{
		// The loaded bundle is passed on with the current LoadBGMComp, or with LoadEndBGM when
		// nothing is subscribed.
		if ( LoadBGMComp != null )
		{
			Loader.LoadBGMAsync( async_load_bgm, p, LoadBGMComp );
		}
		else
		{
			Loader.LoadBGMAsync( async_load_bgm, p, LoadEndBGM );
		}
	}

	public void ChangeSEVol( float to, float t, cInter.eInter inter )
	{
		// The volume is eased to the target over t seconds through the chosen interpolation.
		SEVol.Set( inter, to, t );
	}

	//ハム切 vol制御
	public void SetHumikiriVol( cInter.eInter inter, float to, float t )
	{
		Humikiri_Vol.Set( inter, to, t );
	}

	#endregion

	#region .dat MoterSoundManager
	/// <summary>
	/// MoterSound読込（開始）
	/// </summary>
	public void LoadStartMoterSound( string file_name, string tbl_name, string clip_name, MoterSound moter )
	{
		// Starts the motor sound load and returns at once, without waiting.
		StartCoroutine( loadmoter( file_name, tbl_name, clip_name, moter ) );
	}
	#endregion
}
