/*
 * Saves the shared GameData to savedGames.gd in the persistent data folder with BinaryFormatter
 * and reads it back. Loading returns a new GameData when the file is missing or cannot be
 * deserialized.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
public static class SaveLoad 
{
	public static void SaveGame ()
	{
		GameData savedGame = GameData.getSharedGamedata();
			
		BinaryFormatter bf = new BinaryFormatter();
		
		// File.Create replaces any earlier save file.
		FileStream file = File.Create(Application.persistentDataPath + "/savedGames.gd");
		try
		{
			bf.Serialize(file, savedGame);
		}
		finally
		{
			file.Close();
		}
	}
	
	public static GameData LoadGame ()
	{
		GameData savedGame;
		
		if(File.Exists(Application.persistentDataPath + "/savedGames.gd"))
		{
			Debug.Log("Load "+ Application.persistentDataPath);
			
			
			FileStream file = File.Open(Application.persistentDataPath + "/savedGames.gd", FileMode.Open);
			try
			{
				BinaryFormatter bf = new BinaryFormatter();
				savedGame = (GameData)(bf.Deserialize(file));
			}
			catch
			{
				savedGame = new GameData();
			}
			finally
			{
				file.Close();
			}
		}
		else
		{
		Debug.Log("New");
			savedGame = new GameData();
		}
		
		
		return savedGame;
	}
}
