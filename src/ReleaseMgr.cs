/*
 * Packages a built player. Rename finds the executable under OutputPath and, when a file carrying
 * the shorter name fragment exists, renames the first matching exe and its _Data folder to the
 * fixed target name. Output then locates that exe and derives a sibling folder by swapping _build
 * for _all in the path. It copies the exe there along with each entry of the newline-separated
 * FileList from the _Data folder, then opens the destination and the app's InGameData folder in
 * the shell. Last, it copies numbered song data and three fixed files out of InGameData. Output
 * looks only for the target name, so a Rename, when needed, comes first.
 */
using UnityEngine;
using System.Collections.Generic;


public class ReleaseMgr : MonoBehaviour
{
	public string OutputPath;
	
	//複数フォルダいっぺんに出力するとき
	[HideInInspector]
	public string FileList;
	[HideInInspector]
	public string diff_path;

	System.IO.FileInfo exe;


	public void Rename()
	{
		System.IO.FileInfo[] files;
		System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(OutputPath);
		files = dir.GetFiles("*.*",System.IO.SearchOption.AllDirectories);

		// done is set by any exe whose name holds the shorter fragment, and only then is a rename
		// tried.
		bool done = false;

		for(int i=0; i < files.Length; i++)
		{
			if(files[i].Name.Contains("電車て") && files[i].Name.Contains(".exe"))
			{
				done = true;
			}
			if(files[i].Name.Contains("電車でＤ ShiningStage") && files[i].Name.Contains(".exe"))
			{
				exe = files[i];
			}
		}
		if(done)
		{
			for(int i=0; i < files.Length; i++)
			{
				if(files[i].Name.Contains("電車") && files[i].Name.Contains(".exe"))
				{
					// Cuts the name at its first .exe, so Foo.exe gives Foo, and the Foo_Data
					// folder beside it is moved under the target name.
					string nameae = files[i].Name.Remove(files[i].Name.IndexOf(".exe"));

					if(nameae!=string.Empty)
					{
						System.IO.Directory.Move(OutputPath + "/" + nameae  + "_Data",
												 OutputPath + "/電車でＤ ShiningStage_Data");
					}
					
					// MoveTo updates files[i] to its new path, so exe then refers to the renamed
					// file; the break limits the rename to the first match.
					files[i].MoveTo(OutputPath + "/電車でＤ ShiningStage.exe");
					exe = files[i];
					break;
				}
			}
		}
		

	}


	public void Output()
	{
		System.IO.FileInfo[] files;
		System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(OutputPath);
		files = dir.GetFiles("*.*",System.IO.SearchOption.AllDirectories);
		for(int i=0; i < files.Length; i++)
		{
			if(files[i].Name.Contains("電車でＤ ShiningStage") && files[i].Name.Contains(".exe"))
			{
				exe = files[i];
				break;
			}
		}

		// When no file matches, exe may still hold the file set by an earlier Rename on this
		// component, and only when neither exists does Output stop.
		if(exe == null)
		{
			Debug.LogError ("実行ファイルが見つかりません"); return;
		}

		//フォルダ準備
		string outpath = OutputPath.Replace("_build","_all");
		if(!System.IO.Directory.Exists(outpath))
		{
			System.IO.Directory.CreateDirectory(outpath);
		}
		if(!System.IO.Directory.Exists(outpath + "/電車でＤ ShiningStage_Data"))
		{
			System.IO.Directory.CreateDirectory(outpath + "/電車でＤ ShiningStage_Data");
		}
		if(!System.IO.Directory.Exists(outpath + "/電車でＤ ShiningStage_Data/Plugins"))
		{
			System.IO.Directory.CreateDirectory(outpath + "/電車でＤ ShiningStage_Data/Plugins");
		}

		// 実行ファイル
		if(exe != null)
		{
			exe.CopyTo(outpath + "/" + exe.Name, true);
		}

		//------------------------------------------------------------
		// ファイルコピー
		string 	copypath;

		string[] pathes =  FileList.Split ('\n');
		if(pathes != null)
		{
			for(int i=0;i<pathes.Length;i++)
			{
				// Carriage returns are stripped so lists saved with CRLF endings still match.
				copypath = pathes[i].Replace("\r","").Replace("\n","");

				// Entries shorter than two characters are skipped. An entry ending in a backslash
				// counts as a folder: it is created at that path as written, not under outpath,
				// and logged instead of copied.
				if(copypath.Length < 2 || copypath.LastIndexOf("\\") == (copypath.Length-1))
				{
					if(copypath.Length >= 2)
					{
						try{
							if(!System.IO.Directory.Exists(copypath)){
								System.IO.Directory.CreateDirectory(copypath);
							}
						}catch{
							Debug.LogError(copypath + "Err!!");
						}

						Debug.LogError(copypath + "はフォルダです");
					}
				}
				else
				{
					// Every other entry is matched against the file list gathered at the start of
					// Output.
					FileCopy(OutputPath + "/電車でＤ ShiningStage_Data/",outpath + "/電車でＤ ShiningStage_Data/", copypath,files);
				}
			}
		}
		//------------------------------------------------------------
		Debug.Log ("コピー完了");

		if(!System.IO.Directory.Exists(outpath + "/InGameData/"))
		{
			System.IO.Directory.CreateDirectory(outpath + "/InGameData/");
		}

		//実行！
		System.Diagnostics.Process.Start(outpath);
		System.Diagnostics.Process.Start(SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath() + "/InGameData/");

		// 楽曲ファイルをコピー
		for(int i=101;i<1000;i++)
		{
			string title_det = "ver"+i.ToString();
			string ver_src_path = SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath() + "/InGameData/"+title_det;

			//サブファイル
			string sub_src_file = ver_src_path + ".sub";
			if(!System.IO.File.Exists(sub_src_file))
			{
				break;
			}
			System.IO.File.Copy(sub_src_file,outpath + "/InGameData/"+title_det + ".sub",true);

			// 曲フォルダ
			DirectoryCopy(SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath() + "/InGameData/"+title_det,outpath + "/InGameData/"+title_det,true);
		}

		// 分割ファイルをコピー
		FileCopy(outpath,"music_db.den");
		FileCopy(outpath,"disk_info_ss.bin");
		FileCopy(outpath,"ja-JP.txt");  
	}

	private void FileCopy(string copy_path,string filename)
	{
		System.IO.File.Copy(SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath() + "/InGameData/"+filename,copy_path + "/InGameData/"+filename,true);  
	}

	/// <summary>
	/// Copies src_dir into dst_dir, overwriting existing files and recursing into subfolders when
	/// copySubDirs is set; a missing source is logged and skipped.
	/// </summary>
	private void DirectoryCopy(string src_dir, string dst_dir, bool copySubDirs)
	{
		// source path
		System.IO.DirectoryInfo src_info = new System.IO.DirectoryInfo(src_dir);
		if(src_info.Exists == false)
		{
			Debug.LogError("No Dir!!"+src_dir);
			return;
		}
		// サブディレクトリのパスを取得
		System.IO.DirectoryInfo[] dirs = src_info.GetDirectories();
		
		// destination dirを作成
		System.IO.Directory.CreateDirectory(dst_dir);
		
		// ファイルのコピー
		foreach (System.IO.FileInfo file in src_info.GetFiles())
		{
			// 同じファイルが存在していたら、常に上書きする
			string tmp_path = System.IO.Path.Combine(dst_dir, file.Name);
			file.CopyTo(tmp_path, true);
		}    
		
		// サブディレクトリのコピー
		if (copySubDirs)
		{
			foreach (System.IO.DirectoryInfo subdir in dirs)
			{				
				// コピー先のディレクトリ名作成
				string tmp_path = System.IO.Path.Combine(dst_dir, subdir.Name);
				// サブディレクトリの再帰的なコピー
				DirectoryCopy(subdir.FullName, tmp_path, copySubDirs);
			}    
		}   

	}


	
	/// <summary>
	/// Copies gathered files that match file_name to topath + file_name. A plain name needs an
	/// exact file-name match, since containment plus equal length means equality; a name with a
	/// backslash matches any file whose full path contains the whole entry.
	/// </summary>
	private void FileCopy(string frompath,string topath, string file_name, System.IO.FileInfo[] files)
	{
		if(file_name.Contains("\\"))
		{
			// Only the first path segment is created, so Plugins\x.dll creates topath/Plugins.
			string folder = file_name.Remove(file_name.IndexOf("\\"));
			if(!System.IO.Directory.Exists(topath + "/" + folder))
			{
				System.IO.Directory.CreateDirectory(topath + "/" + folder);
			}
		}

		for(int i=0; i < files.Length; i++)
		{
			// チェック

			//スフォルダ指定
			if(file_name.Contains("\\"))
			{
				// Each match is copied to the same destination, so when several files contain the
				// entry, the last in the list wins; a failed copy logs only the entry.
				if(files[i].FullName.Contains(file_name))
				{
					
					try{
						files[i].CopyTo(topath + file_name, true);
					}catch{
						Debug.Log(file_name);
					}
				}
			}
			else
			{
				// 名前だけ
				if(files[i].Name.Contains(file_name) && files[i].Name.Length == file_name.Length)
				{
					files[i].CopyTo(topath + file_name, true);
				}
			}
		}
	}
}
