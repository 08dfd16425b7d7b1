// Stand-in for Save Game Free (BayatGames.SaveGameFree.SaveGame): a small working replacement,
// one JSON file an identifier in the data folder.
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace BayatGames.SaveGameFree
{
    public static class SaveGame
    {
        static string FilePath(string identifier) => Path.Combine(Application.persistentDataPath, identifier + ".json");

        public static void Save<T>(string identifier, T obj)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath(identifier), JsonSerializer.Serialize(obj));
        }

        public static T Load<T>(string identifier, T defaultValue) =>
            File.Exists(FilePath(identifier)) ? JsonSerializer.Deserialize<T>(File.ReadAllText(FilePath(identifier))) : defaultValue;
    }
}
