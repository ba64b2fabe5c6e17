/*
 * Keeps AuthData as JSON in one file. Load gives null when the file is missing or empty, Save
 * overwrites the file and then raises Saved, and Clear deletes it.
 */
using System;
using System.IO;
using System.Text.Json;

namespace Elravan.Auth
{
	public class AuthDataStorage
	{
		private readonly string _path;

		public Action Saved { get; set; }

		public AuthDataStorage(string path)
		{
			_path = path;
		}

		public AuthData Load()
		{
			string json = File.Exists(_path) ? File.ReadAllText(_path) : "";
			return json == "" ? null : JsonSerializer.Deserialize<AuthData>(json);
		}

		public void Save(AuthData authData)
		{
			File.WriteAllText(_path, JsonSerializer.Serialize(authData));
			if (Saved != null)
				Saved();
		}

		public void Clear()
		{
			File.Delete(_path);
		}
	}
}
