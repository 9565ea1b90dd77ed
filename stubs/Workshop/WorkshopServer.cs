// Stand-in for the workshop server (Steam Workshop): items live in a local store folder, no network.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Workshop
{
	public static class WorkshopServer
	{
		/// <summary>The store folder: GAME_WORKSHOP_DIR, else persistentDataPath/workshop_store.</summary>
		public static string StoreDir
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_WORKSHOP_DIR");
				return string.IsNullOrEmpty(dir) ? Path.Combine(Application.persistentDataPath, "workshop_store") : dir;
			}
		}

		/// <summary>Creates an empty item and gives its new id.</summary>
		public static ulong CreateItem()
		{
			ulong id = 1000;
			while (Directory.Exists(Path.Combine(StoreDir, id.ToString()))) id++;
			Directory.CreateDirectory(Path.Combine(StoreDir, id.ToString()));
			return id;
		}

		/// <summary>Copies the mod folder, its texts and preview into the item's store folder; false for an unknown id or folder.</summary>
		public static bool SubmitItem(ulong id, string folder, string title, string description, string changeNotes, int visibility, string previewPath)
		{
			string item = Path.Combine(StoreDir, id.ToString());
			if (!Directory.Exists(item) || !Directory.Exists(folder)) return false;
			string content = Path.Combine(item, "content");
			if (Directory.Exists(content)) Directory.Delete(content, true);
			foreach (string f in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
			{
				string target = Path.Combine(content, Path.GetRelativePath(folder, f));
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(f, target, true);
			}
			if (!string.IsNullOrEmpty(previewPath) && File.Exists(previewPath)) File.Copy(previewPath, Path.Combine(item, "preview" + Path.GetExtension(previewPath)), true);
			File.WriteAllText(Path.Combine(item, "item.json"), JsonSerializer.Serialize(new { id, title, description, changeNotes, visibility }));
			return true;
		}
	}
}
