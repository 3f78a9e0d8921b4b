/*
 * Keeps named values as [name, value] lists inside a Store, binary-serialized to SUP.sav in the
 * persistent data folder. The first Get or Set loads the file. Each Set rewrites the whole file.
 * On load, SaveBinder turns away any type outside a short list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
//The Save script is powered by C# used to save and recieve save data from a BinaryFormatter based storage method

class SaveManager
{ 
    static bool loaded = false;
    static Store store = new Store();
    static string path = Application.persistentDataPath + "/SUP.sav";

    /// <summary>
    /// Returns the first entry whose name matches and whose value has exactly type T, or else
    /// defaultObject. A stored null never matches.
    /// </summary>
    public static T Get<T>(string name, T defaultObject)
    {
        if (!loaded)
        {
            Load();
        }

        T returning = defaultObject;

        foreach(List<object> save in store.save)
        {
            if (save[0].ToString() == name && save[1]?.GetType() == typeof(T))
            {
                returning = (T)save[1];
                break;
            }
        }

        return returning;
    }

    /// <summary>
    /// Replaces the first entry with the same name and type. Otherwise it appends a new one, so one
    /// name saved as two types gives two entries.
    /// </summary>
    public static void Set<T>(string name, T saveObject)
    {
        if (!loaded)
        {
            Load();
        }

        bool hasSet = false;
        foreach (List<object> save in store.save)
        {
            if (save[0].ToString() == name && save[1]?.GetType() == typeof(T))
            {
                hasSet = true;
                save[1] = saveObject;
                break;
            }
        }
        if (!hasSet)
        {
            List<object> newEntry = new List<object>();
            newEntry.Add(name);
            newEntry.Add(saveObject);

            store.save.Add(newEntry);
        }

        Save();
    }

    static void Save()
    {
        BinaryFormatter formatter = new BinaryFormatter();

        // FileMode.Create replaces any existing file with the current store.
        using (FileStream fileStream = new FileStream(path, FileMode.Create))
        {
            formatter.Serialize(fileStream, store);
        }
    }

    /// <summary>
    /// Without a file, the empty store stays. If Deserialize throws, for example on a type the
    /// binder refuses, loaded stays false and the next Get or Set tries again.
    /// </summary>
    static void Load()
    {
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SaveBinder();

            using (FileStream fileStream = new FileStream(path, FileMode.Open))
            {
                store = formatter.Deserialize(fileStream) as Store;
                loaded = true;
            }
        }
        else
        {
            loaded = true;
        }
    }

}

//Only lets the save file contain the store and simple values
sealed class SaveBinder : SerializationBinder
{
    /// <summary>
    /// Resolves the type by name, then checks it against the allow list before the formatter can
    /// create it.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !IsAllowed(type))
        {
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
        return type;
    }

    static bool IsAllowed(Type type)
    {
        // Exact matches only, plus any primitive such as int, float or bool. The array types cover
        // the lists' internal storage.
        return type == typeof(Store)
            || type == typeof(List<List<object>>)
            || type == typeof(List<object>)
            || type == typeof(List<object>[])
            || type == typeof(object[])
            || type == typeof(string)
            || type == typeof(decimal)
            || type == typeof(DateTime)
            || type == typeof(TimeSpan)
            || type.IsPrimitive;
    }
}


/// <summary>
/// BinaryFormatter only writes types marked Serializable.
/// </summary>
[Serializable]
class Store
{
    public List<List<object>> save = new List<List<object>>();
}
