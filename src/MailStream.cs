/*
 * Keeps one user's mails of one type on disk in three kinds of file: a main index holding num,
 * unread_num and read_max_id, one small entry file per mail holding its read flag, and one body
 * file per mail. The constructor builds the folder path from user, server and type, then loads
 * everything. In memory, the entry list is sorted by id at load, and m_id_to_index maps each id to
 * its position in that list, so every call that adds or removes entries must keep both in step.
 * Writes, reads, marks and deletes change memory first, then save the affected files at once.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;


public class MailStream
{

	/// <summary>
	/// Used in the folder path and as the prefix of every file name, and decides whether new mails
	/// start read.
	/// </summary>
	int m_type;
	/// <summary>
	/// Main index with num, unread_num and read_max_id, saved as &lt;type&gt;_index.json.
	/// </summary>
	public JSONObject m_index_json_obj;

	/// <summary>
	/// One entry per mail (id, has_read, version, extra fields); sorted by id on load, with new
	/// entries appended at the end.
	/// </summary>
	public List<JSONObject> m_index_json_mail;
	/// <summary>
	/// Maps a mail id (long) to its position in m_index_json_mail; every lookup by id goes through
	/// it.
	/// </summary>
	public Hashtable m_id_to_index;
	string m_data_path;

	public MailStream(int type)
	{
		// Only the UserData root is made here; the per-user folder is made by InitDir inside
		// LoadIndex.
		string prefix = Util.GetPersistentDataPath () + "UserData/";
		if (!Directory.Exists (prefix))
		{
			CFileUtil.CreateDirectory (prefix);
		}
		// Must exist before LoadIndex, which clears it.
		m_id_to_index = new Hashtable ();
		m_type = type;
		// User and server ids are read once here, so the path stays fixed for this instance, e.g.
		// .../UserData/123/10001/2/.
		m_data_path = 
			prefix +
			UserData.GetUserId ()+"/" +
			UserData.GetServerId ()+"/" +
			m_type + "/";
		LoadIndex ();
	}
	public void ReloadIdToIndex()
	{
		m_id_to_index.Clear ();
		// A repeated id keeps the later position.
		for (int i=0; i<m_index_json_mail.Count; ++i) {
			JSONObject json = m_index_json_mail [i];
			long id = json ["id"].l;
			if (m_id_to_index.ContainsKey (id)) {
				m_id_to_index.Remove(id);
			}
			m_id_to_index.Add (id, i);
		}
	}

	int LoadIndex()
	{
		// Order matters: the folder must exist, the main index is checked or rebuilt before it is
		// read, entries go into a fresh list, the list is sorted so positions follow id, and the
		// map is built last.
		InitDir ();
		CheckMailFileSystem ();

		m_id_to_index.Clear ();
		string index_file_content = CFileUtil.LoadFile (IndexFileName ());
		m_index_json_obj = new JSONObject (index_file_content);

		m_index_json_mail = new List<JSONObject> ();
		ReadIndexJsonMailList ();
		m_index_json_mail.Sort(SortById);
		ReloadIdToIndex ();
		
		return 0;
	}

	public static int SortById(JSONObject json1,JSONObject json2)
	{
		long id1 = json1 ["id"].l;
		long id2 = json2 ["id"].l;
		return id1.CompareTo (id2);
	}

	void CheckMailFileSystem(bool force_init=false)
	{
		FileInfo index_file_info = new FileInfo (IndexFileName ());
		if (index_file_info.Exists && !force_init) {
			bool delete_all = false;
			string index_file_content = CFileUtil.LoadFile (IndexFileName ());
			// Blank content, or any of the three fields missing, makes the main index unusable; it
			// is replaced by zero counts and read_max_id restarts at 0.
			if (index_file_content == null || index_file_content.Trim () == string.Empty) {
				delete_all = true;
			} else {
				JSONObject json_obj = new JSONObject (index_file_content);
				if (json_obj ["num"] == null || json_obj ["unread_num"] == null || json_obj ["read_max_id"] == null) {
					delete_all = true;
				}
			}
			if (delete_all) {
				File.Delete (IndexFileName ());
				CreateIndex ();
			}
		} else {
			// With no index file (or force_init), the whole folder, mail bodies included, is
			// removed and started afresh with empty counts.
			DirectoryInfo dir_info = new DirectoryInfo (DataPath ());
			//Maybe there are some mails, but index file broken , so delete the dir and create
			if (dir_info.Exists) {
				dir_info.Delete (true);
			}
			InitDir ();
			CreateIndex ();
		}
	}

	/// <summary>
	/// Removes a per-mail entry and its body together, each only if present.
	/// </summary>
	void DeleteFileWhileIndexError(string indexPath,string mailPath){
		FileInfo indexFile = new FileInfo (indexPath);
		FileInfo mailFile = new FileInfo (mailPath);
		if (indexFile.Exists) {
			File.Delete (indexPath);				
		}
		if (mailFile.Exists) {
			File.Delete (mailPath);				
		}
	}

	public void ReadIndexJsonMailList()
	{
		DirectoryInfo dir_info = new DirectoryInfo (DataPath ());
		FileInfo[] files = dir_info.GetFiles ();
		int num = 0;
		int unread_num = 0;
		long max_id = 0;
		
		for (int i=0; i<files.Length; ++i) {

			// The prefix ends in _index_, so the main file <type>_index.json is not picked up;
			// only per-mail entries are.
			if (files[i].FullName.StartsWith(DataPath()+m_type+"_index_")) {
				string json_index_file_content = CFileUtil.LoadFile(files[i].FullName);
				string file_path = files[i].Name;
				// The id comes from the file name: with type 2, 2_index_15.json gives 15; a
				// non-numeric name makes long.Parse throw.
				long id = long.Parse (file_path.Replace (m_type + "_index_", string.Empty).Replace (".json", string.Empty));
				string indexPath = IndexSubFileName(id);
				string mailPath = MailFileName(id);

				// A blank entry, or one lacking id or has_read, is removed with its body and not
				// counted.
				if (json_index_file_content == null || json_index_file_content.Trim() == string.Empty) {
					DeleteFileWhileIndexError(indexPath,mailPath);
					continue;
				}
				JSONObject json_index_obj = new JSONObject (json_index_file_content);
				if (json_index_obj ["id"] == null || json_index_obj ["has_read"] == null) {
					DeleteFileWhileIndexError(indexPath,mailPath);
					continue;
				}
				bool has_read = json_index_obj ["has_read"].b;
				if (!has_read) {
					++unread_num;
				}
				++num;
				max_id = max_id > id ? max_id : id;
				m_index_json_mail.Add (json_index_obj);
			}
		}

		// Counts on disk are kept only if both match the files; otherwise both are replaced by the
		// recount.
		if (GetNum () != num || GetUnreadNum () != unread_num) {
			m_index_json_obj.SetField ("num", new JSONObject (num));
			m_index_json_obj.SetField ("unread_num", new JSONObject (unread_num));
		}
		// read_max_id only grows: a stored 40 with files up to 57 becomes 57, while a stored 60
		// stays 60.
		if (m_index_json_obj ["read_max_id"] == null || m_index_json_obj ["read_max_id"].type == JSONObject.Type.NULL) {
			m_index_json_obj.AddField("read_max_id",new JSONObject(max_id));
		} else {			
			long old_max_id = m_index_json_obj ["read_max_id"].l;
			old_max_id = old_max_id > max_id ? old_max_id : max_id;
			m_index_json_obj.SetField("read_max_id",new JSONObject(old_max_id));
		}
		// Saved on every load, whether or not anything changed.
		CFileUtil.SaveFile (IndexFileName(), m_index_json_obj.ToString());
	}

	public int GetNum()
	{
		// Stored as a JSON number and cast down to int.
		return (int)m_index_json_obj ["num"].n;
	}

	public int GetUnreadNum()
	{
		return (int)m_index_json_obj ["unread_num"].n;
	}

	public bool HasRead(long id)
	{
		bool has_read = false;
		// An id not in the map returns false.
		if (m_id_to_index.ContainsKey (id)) {
			int idx = (int)m_id_to_index [id];
			has_read = m_index_json_mail[idx] ["has_read"].b;
		}
		return has_read;
	}

	public int MarkAsRead(long id)
	{
		// Unknown or already read mails change nothing; the result is 0 in every case.
		if (!m_id_to_index.ContainsKey (id))
			return 0;
		if (HasRead (id)) 
			return 0;

		int idx = (int)m_id_to_index [id];
		// The entry is changed in memory first, then the main index (with its new unread count)
		// and that mail's entry file are both saved.
		m_index_json_mail[idx].SetField("has_read",new JSONObject(true));
		IncreaseUnreadNum(-1);
		CFileUtil.SaveFile (IndexFileName(), m_index_json_obj.ToString ());
		
		JSONObject json_obj = m_index_json_mail[idx];
		CFileUtil.SaveFile(IndexSubFileName(id),json_obj.ToString());
		return 0;
	}

	public int MarkAsRead(List<long> id_list)
	{
		for(int i=0;i<id_list.Count;++i)
		{
			Debuger.Log("mark mail as readed,id="+id_list[i]);
			MarkAsRead(id_list[i]);
		}
		return 0;
	}

	public int MarkAllAsRead()
	{
		// Ids are gathered first, then each unread one is marked, saving two files per changed
		// mail.
		List<long> id_list = new List<long>();
		foreach (DictionaryEntry pair in m_id_to_index) {
			long id = long.Parse(pair.Key.ToString());
			id_list.Add(id);
		}
		MarkAsRead (id_list);
		return 0;
	}

	public int Clear()
	{
		// read_max_id is read from disk before the folder goes, so it survives the clear; counts
		// restart at 0.
		int max_id = GetReadMaxId ();

		// 先刪除所有相關檔案 
		DirectoryInfo dir_info = new DirectoryInfo (DataPath ());
		if (dir_info.Exists) {
			Directory.Delete(DataPath(), true);
		}

		m_index_json_mail.Clear ();
		m_id_to_index.Clear ();
		InitDir ();
		CreateIndex (max_id);
		return 0;
	}

	public int Delete(long id)
	{
		if (!m_id_to_index.ContainsKey (id)) {
			Debuger.LogWarning("invalid mail id="+id);
			return 0;
		}
		// HasRead must run before the id leaves the map, or an unread mail would not lower
		// unread_num.
		IncreaseNum (-1);
		if (!HasRead (id)) {
			IncreaseUnreadNum (-1);
		}
		int erase_idx = (int)m_id_to_index [id];
		// RemoveAt shifts every later entry down one, and Rebuild then lowers their stored
		// positions to match. E.g. with ids 5, 8, 9 at 0, 1, 2, deleting 8 leaves 5 at 0 and moves
		// 9 from 2 to 1.
		m_index_json_mail.RemoveAt (erase_idx);

		int val = (int)m_id_to_index [id];
		m_id_to_index.Remove(id);

		// 刪除該 md 檔案
		string mail_file_path = MailFileName (id);
		FileInfo mail_file_info = new FileInfo (mail_file_path);
		string index_file_path = IndexSubFileName(id);
		FileInfo index_file_info = new FileInfo (index_file_path);

		if (mail_file_info.Exists) {
			File.Delete (MailFileName(id));
		}
		if (index_file_info.Exists) {
			File.Delete(IndexSubFileName(id));		
		}

		// The main index is saved before Rebuild, which touches only the in-memory map.
		CFileUtil.SaveFile (IndexFileName(), m_index_json_obj.ToString ());
		Rebuild (val);
		return 0;
	}
	void Rebuild(int val)
	{
		// Changes are collected in a second table and applied afterwards, since a Hashtable may
		// not be changed while it is being enumerated.
		Hashtable change_map = new Hashtable ();
		foreach (DictionaryEntry pair in m_id_to_index) {
			long id = (long)pair.Key;
			int idx = (int)pair.Value;
			if(idx>val)
			{
				idx--;
				if(change_map.ContainsKey(id))
				{
					change_map.Remove(id);
				}
				change_map.Add(id,idx);
			}
		}
		foreach (DictionaryEntry pair in change_map) {
			long id = (long)pair.Key;
			int idx = (int)pair.Value;
			if(m_id_to_index.ContainsKey(id)){
				m_id_to_index.Remove(id);
			}
			m_id_to_index.Add(id,idx);
		}
	}

	public int Delete(List<long> id_list)
	{
		// Each delete saves the main index on its own; unknown ids are only logged.
		for (int i=0; i<id_list.Count; ++i) {
			Delete(id_list[i]);
		}
		return 0;
	}

	public JSONObject ReadByIndex(int index)
	{
		// Past the end gives null; index must not be negative.
		if (index >= m_index_json_mail.Count) {
			return null;
		}
		long id = m_index_json_mail [index] ["id"].l;
		JSONObject json_obj = null;
		// Any error while reading is swallowed and treated as a missing body.
		try{
			json_obj = Read(id);
		}
		catch(Exception ex)
		{
		}
		// A mail whose body is missing or blank is deleted here, so the list shrinks and later
		// indices move down by one for a caller looping over indices.
		if (json_obj == null) {
			Delete(id);
		}
		return json_obj;
	}

	public void DeleteByIndex(int index){
		// index must be within 0..Count-1.
		long id = m_index_json_mail [index] ["id"].l;
		Delete (id);
	}

	public JSONObject ReadIndexFileByIndex(int index)
	{
		if (index >= m_index_json_mail.Count) {
			return null;
		}
		// Returns the entry (id, has_read, version, extra fields), not the mail body.
		return m_index_json_mail [index];
	}
	
	public JSONObject Read(long id)
	{
		JSONObject json_obj = null;
		// Null for an unknown id (logged), a missing body file or a blank one.
		if (m_id_to_index.ContainsKey (id)) {
			string mail_file_path = MailFileName (id);
			FileInfo mail_file_info = new FileInfo (mail_file_path);
			if (mail_file_info.Exists) {
				string data = CFileUtil.LoadFile (mail_file_path);
				if(data!=null&&data.Trim()!=string.Empty)
					json_obj = new JSONObject (data);
			}

		} else {
			Debuger.LogWarning("invalid mail id="+id);
		}
		return json_obj;
	}

	public int Write(long id,JSONObject json_obj,Hashtable map=null)
	{

		// An id already present is ignored: nothing is written and 0 is returned.
		if (m_id_to_index.ContainsKey (id)) {
			// duplicate 


			return 0;
		}
	
		// At the limit, the first list entry is deleted until there is room; after a load that is
		// the lowest id, since new mails are appended.
		while (m_id_to_index.Count>=Const.MAX_MAIL_NUM) {
			Delete(m_index_json_mail[0]["id"].l);
		}

		IncreaseNum (1);
		// The new mail's position is the current list length, matching the Add below.
		int idx = m_index_json_mail.Count;
		m_id_to_index.Add (id, idx);

		JSONObject new_md = new JSONObject (JSONObject.Type.OBJECT);

		new_md.AddField ("id", new JSONObject (id));

		bool has_read = false;
		
		// Mails of type MAIL_SYS_NORNAL start read and leave unread_num alone.
		if (m_type == (int)MailType.MAIL_SYS_NORNAL) {
			has_read = true;
		} else {
			IncreaseUnreadNum (1);
		}

		new_md.AddField ("has_read", new JSONObject (has_read));

		// Format 0.0#: 1.25 gives "1.25" and 2 gives "2.0".
		new_md.AddField ("version", JSONObject.StringJson(Const.CLIENT_VERSION.ToString("0.0#")));

		 
		if(map!=null){
			foreach(DictionaryEntry pair in map){
				// Extra fields are stored as strings, keyed by the text of the map key.
				new_md.AddField(pair.Key.ToString(),JSONObject.StringJson(pair.Value.ToString()));
			}
		}

		m_index_json_mail.Add (new_md);

		// The main index must be saved before UpdateReadMaxId, which reloads it from disk and
		// replaces m_index_json_obj with what it read.
		CFileUtil.SaveFile (IndexSubFileName(id), new_md.ToString ());
		CFileUtil.SaveFile (IndexFileName(), m_index_json_obj.ToString ());
		CFileUtil.SaveFile (MailFileName (id), json_obj.ToString ());
		UpdateReadMaxId (id);
		return 0;
	}

	public long IndexToId(int index)
	{
		// -1 when index is past the end.
		long id = -1;
		if (m_index_json_mail.Count > index) {
			id = m_index_json_mail [index] ["id"].l;
		}
		return id;
	}

	void IncreaseNum(int diff_value)
	{
		int num = (int)m_index_json_obj ["num"].n;
		// Clamped at 0: a count of 0 with -1 stays 0.
		if (num + diff_value < 0) {
			num = 0;
		} else {
			num += diff_value;
		}
		m_index_json_obj.SetField ("num", new JSONObject (num));
	}
	
	void IncreaseUnreadNum(int diff_value)
	{
		int unread_num = (int)m_index_json_obj ["unread_num"].n;
		// Same clamp at 0 as IncreaseNum.
		if (unread_num + diff_value < 0) {
			unread_num = 0;
		} else {
			unread_num += diff_value;
		}
		m_index_json_obj.SetField ("unread_num", new JSONObject (unread_num));
	}

	string IndexFileName()
	{
		// With type 2 this is 2_index.json; per-mail entries are 2_index_15.json and bodies are
		// 2_15.json.
		string file_name = DataPath () + m_type + "_index.json";
		return file_name;
	}

	public string DataPath()
	{
		return m_data_path;
	}
	string IndexSubFileName(long id)
	{
		string file_name = DataPath () + m_type + "_index_" + id + ".json";
		return file_name;
	}

	public void InitDir()
	{
		string dir_path = DataPath ();
		DirectoryInfo dir=new DirectoryInfo(dir_path);
		if (!dir.Exists){
			dir.Create ();
		}
	}

	string MailFileName(long id)
	{
		string file_name = DataPath () + m_type + "_" + id + ".json";
		return file_name;
	}

	/// <summary>
	/// Same scan as ReadIndexJsonMailList, but ids are parsed as int; 0 when the folder is missing
	/// or holds no entries.
	/// </summary>
	int GetMaxFileId()
	{
		int max_id = 0;
		string dir_path = DataPath ();

		DirectoryInfo dir_info = new DirectoryInfo (dir_path);

		if (dir_info == null || !dir_info.Exists) {
			return 0;	
		}

		FileInfo[] files = dir_info.GetFiles ();
		for (int i=0; i<files.Length; ++i) {
			if(files[i].FullName.StartsWith(dir_path + m_type + "_index_") ){
				string str_id = files[i].Name.Replace(m_type + "_index_",string.Empty).Replace(".json",string.Empty);
				int id = int.Parse(str_id);
				max_id = max_id<id?id:max_id;
			}
		}
		return max_id;
	}
	int CreateIndex(int max_id=0)
	{
		string index_file_path = IndexFileName ();
		// Replaces the in-memory main index as well as the file.
		m_index_json_obj = new JSONObject (JSONObject.Type.OBJECT);
		m_index_json_obj.AddField ("num", 0);
		m_index_json_obj.AddField ("unread_num", 0);
		m_index_json_obj.AddField ("read_max_id", max_id);
		CFileUtil.SaveFile (index_file_path, m_index_json_obj.ToString ());
		return 0;
	}
	
	public int GetReadMaxId()
	{
		// Reads the file, not m_index_json_obj; 0 when the file or field is missing, and the value
		// is cast to int.
		string index_file_path = IndexFileName ();
		if (!File.Exists (index_file_path)) {
			return 0;
		}
		string data_str = CFileUtil.LoadFile (index_file_path);
		JSONObject json_index_obj = new JSONObject (data_str);
		if (json_index_obj ["read_max_id"] == null || json_index_obj ["read_max_id"].type == JSONObject.Type.NULL) {
			return 0;
		}

		int  read_max_id = (int)json_index_obj ["read_max_id"].n;
		return read_max_id;
	}

	void UpdateReadMaxId(long cur_max_id)
	{
		// Negative ids and a missing main index leave everything as is; otherwise the stored value
		// only grows, and the reloaded object becomes m_index_json_obj.
		if (cur_max_id < 0) {
			return;
		}
		string index_file_path = IndexFileName ();
		if (!File.Exists (index_file_path)) {
			return;
		}
		string data_str = CFileUtil.LoadFile (index_file_path);
		JSONObject json_index_obj = new JSONObject (data_str);
		
		if (json_index_obj ["read_max_id"] == null || json_index_obj ["read_max_id"].type == JSONObject.Type.NULL) {
			json_index_obj.AddField ("read_max_id", new JSONObject (cur_max_id));
		} else {
			long old_read_max_id = json_index_obj ["read_max_id"].l;
			old_read_max_id = old_read_max_id > cur_max_id ? old_read_max_id : cur_max_id;
			json_index_obj.SetField ("read_max_id", new JSONObject (old_read_max_id));
		}
		m_index_json_obj = json_index_obj;
		CFileUtil.SaveFile (index_file_path, json_index_obj.ToString());
	}
		
}
