/*
 * Keeps player settings and statistics in one XML file in Unity's persistent data folder, and an
 * optional recent-game snapshot in a second file. Load and Save read and write the whole object
 * through one shared XmlSerializer. SaveRecentGame writes the snapshot, stamps RecentGameVersion
 * with IceVersion, then calls Save so the stamp is stored too. LoadRecentGame accepts a snapshot
 * only while that stamp still equals IceVersion. Failures are logged or swallowed and never reach
 * callers.
 */
using System;
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Ice
{
	public class SaveManager
	{
		static XmlSerializer serializer = new XmlSerializer(typeof(SaveManager));
		static readonly string saveFilename = "ice.savedata";
		static readonly string saveFilenameV2 = "ice-v2.savedata";
		static readonly string recentGameFilename = "recent_game.savedata";
		/// <summary>
		/// Raising this value makes every previously stored recent game fail the check in
		/// LoadRecentGame.
		/// </summary>
		static int IceVersion = 5;

        public bool Multithreading
        {
            get
            {
                return false;
            }
        }

		public bool HelpShown;
		public bool MuteSound = false;
		public bool ShowFps = false;
		public Guid UserGUID;
		public int Version;
		public bool IsRated;
		public int TimesPlayed;
		public int Victories;
		public int VictoriesHard;
		public int VictoriesBig;
		public int VictoriesAdvanced;
		public int Loses;
		public float TotalGameTime;
		public int ShipsDestroyed;
		public int BasesCaptured;
		public SerializableDictionary<string, IceAchievementData> AchievementsData;
		public int RecentGameVersion;
		public bool SkipGameServicesLogin;
		public bool DisableController;

		/// <summary>
		/// XmlSerializer runs this constructor before filling fields, so any field absent from an
		/// older file keeps these defaults.
		/// </summary>
		public SaveManager()
		{
			UserGUID = Guid.NewGuid();
			Version = 2;
			AchievementsData = new SerializableDictionary<string, IceAchievementData>();
		}

		static string GetFilePath(string filename)
		{
			return Application.persistentDataPath + "/" + filename;
		}

		/// <summary>
		/// A missing or unreadable file yields a fresh instance with a new UserGUID, and the next
		/// Save overwrites the bad file.
		/// </summary>
		public static SaveManager Load()
		{
			try
			{
				if(File.Exists(GetFilePath(saveFilenameV2)))
				{
					using (var r = File.OpenRead(GetFilePath(saveFilenameV2)))
					{
						return (SaveManager)serializer.Deserialize(r);
					}
				}
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}

			return new SaveManager();
		}

		public void Save()
		{
			try
			{
				using (var w = File.Create(GetFilePath(saveFilenameV2)))
				{
					serializer.Serialize(w, this);
				}
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
		}

		public void SaveRecentGame(GameSave save)
		{
			try
			{
				var settings = new XmlWriterSettings
				{
					Indent = false
				};

				 using (var fs = File.Create(GetFilePath(recentGameFilename)))
				using (var writer = XmlWriter.Create(fs, settings))
				{
					GameSave.Serializer.Serialize(writer, save);

					// Set only after Serialize returns, so a failed write leaves the previous
					// stamp in place.
					RecentGameVersion = IceVersion;
				}
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}

			// Runs even if the snapshot write failed, and is what stores RecentGameVersion on
			// disk.
			Save();
		}

		public GameSave LoadRecentGame()
		{
			if(RecentGameVersion == IceVersion) //Prevent loading wrong version of Recent Game
			{
				try
				{
					if(File.Exists(GetFilePath(recentGameFilename)))
					{
						using (var r = File.OpenRead(GetFilePath(recentGameFilename)))
						{
							return (GameSave)GameSave.Serializer.Deserialize(r);
						}
					}
					else
					{
						Debug.LogWarning("Save file does not exist!");
					}
				}
				catch(Exception e)
				{
					Debug.LogException(e);
				}
			}
			else
			{
				Debug.LogWarning("Saved game versions do not match! " + string.Format("{0} vs {1}", RecentGameVersion, IceVersion));
			}

			return null;
		}

		public void RemoveRecentGame()
		{
			// Clearing the stamp makes LoadRecentGame reject the snapshot even if the delete below
			// fails; the cleared value reaches disk only with the next Save.
			RecentGameVersion = 0; //Invalidate

			try
			{
				if(File.Exists(GetFilePath(recentGameFilename)))
				{
					File.Delete(GetFilePath(recentGameFilename));
				}
			}
			catch(Exception)
			{
				System.Diagnostics.Debugger.Break();
			}
		}

		/// <summary>
		/// Checks only that the file exists and ignores the version stamp, so LoadRecentGame can
		/// still return null when this returns true.
		/// </summary>
		public bool HasRecentGame()
		{
			if(File.Exists(GetFilePath(recentGameFilename)))
			{
				return true;
			}

			return false;
		}
	}
}
