// Stand-in for the Unity engine: the application, the device's settings, resources, saved
// preferences, the log and the Android side's static fields.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum SystemLanguage { English, Russian }

	public static class Application
	{
		static string s_strPersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Chess");

		/// <summary>Set by the host; by default from the current culture.</summary>
		public static SystemLanguage systemLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;

		/// <summary>Set by the host; the folder is made when it is read.</summary>
		public static string persistentDataPath
		{
			get => Directory.CreateDirectory(s_strPersistentDataPath).FullName;
			set => s_strPersistentDataPath = value;
		}

		/// <summary>The scene is loaded at the end of the frame.</summary>
		public static void LoadLevel(string name) => Engine.s_strNextLevel = name;

		public static void Quit()
		{
			Console.WriteLine("quit");
			Engine.HasQuit = true;
		}
	}

	/// <summary>Set by the host.</summary>
	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
	}

	public static class Time
	{
		public static float deltaTime => Engine.DeltaTime;
	}

	public static class Resources
	{
		/// <summary>Built once by the host's builder for the path, then the same asset; null when there is none.</summary>
		public static T Load<T>(string path) where T : Object => Engine.Load(path) as T;
	}

	/// <summary>Kept in a small file in persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, int> Read() => File.Exists(FilePath)
			? File.ReadAllLines(FilePath).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key) => Read().GetValueOrDefault(key);

		public static void SetInt(string key, int value)
		{
			Dictionary<string, int> dict = Read();
			dict[key] = value;
			File.WriteAllLines(FilePath, dict.Select(pair => pair.Key + "=" + pair.Value));
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
	}

	/// <summary>A table of the Java side's static fields per class name.</summary>
	public sealed class AndroidJavaClass : IDisposable
	{
		static readonly Dictionary<string, Dictionary<string, object>> s_dictClass = new Dictionary<string, Dictionary<string, object>>();
		readonly Dictionary<string, object> m_dictField;

		public AndroidJavaClass(string className)
		{
			if (!s_dictClass.TryGetValue(className, out m_dictField))
				s_dictClass[className] = m_dictField = new Dictionary<string, object>();
		}

		public T GetStatic<T>(string fieldName) => m_dictField.TryGetValue(fieldName, out object value) ? (T)value : default;

		/// <summary>For the host, as the Java side.</summary>
		public void SetStatic<T>(string fieldName, T value) => m_dictField[fieldName] = value;

		/// <summary>Holds no Java reference here, so there is nothing to release.</summary>
		public void Dispose() { }
	}
}
