/*
 * Holds the saved player state (coins, level, world, gems, skin, mute flag and unlocked
 * characters) behind plain getters and setters. It converts a list of these records to and from
 * bytes with BinaryFormatter. Reading goes through a binder that accepts only the record type, its
 * list and array forms, and string lists and arrays. Any other type named in the data makes
 * reading throw.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


[Serializable]
public class DataController
{
    public int coins;
    public int level;
    public int world;
    public int gems;
    public string skin;
    public string mute;
    public List<string> characters_unlocked;


    /// <summary>
    /// level -1 marks a record not yet initialised. characters_unlocked stays null until initData
    /// or setCharacters assigns it.
    /// </summary>
    public DataController()
    {
        level = -1;
    }


    /// <summary>
    /// Fresh-game defaults: no coins, world and level 1, 10 gems, the red skin, red and blue
    /// unlocked, sound on.
    /// </summary>
    public void initData()
    {
        coins = 0;
        level = 1;
        world = 1;
        gems = 10;
        skin = "red";
        // mute is kept as text; other code compares it with "true" and "false".
        mute = "false";
        characters_unlocked = new List<string>();
        characters_unlocked.Add("red");
        characters_unlocked.Add("blue");
    }

    public static byte[] ToBytes(List<DataController> data)
    {
        var bf = new BinaryFormatter();
        using (var ms = new MemoryStream())
        {
            bf.Serialize(ms, data);
            return ms.ToArray();
        }
    }

    public static List<DataController> FromBytes(byte[] data)
    {
        using (var ms = new System.IO.MemoryStream(data))
        {
            var bf = new BinaryFormatter();
            bf.Binder = new SaveDataBinder();
            return (List<DataController>)bf.Deserialize(ms);
        }
    }

    //only lets the saved data types through when reading
    private sealed class SaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // With throwOnError false, an unknown type name gives null, which matches none of the
            // allowed types and so ends in the exception below.
            Type t = Type.GetType(typeName + ", " + assemblyName, false);
            if (t == typeof(List<DataController>) || t == typeof(DataController) || t == typeof(DataController[])
                || t == typeof(List<string>) || t == typeof(string[]))
            {
                return t;
            }
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }


    public void addCoin()
    {
        coins++;
    }

    public void setCoins(int _coins)
    {
        coins = _coins;
    }

    public int getCoins()
    {
        return coins;
    }

    public void setGems(int _gems)
    {
        gems = _gems;
    }

    public int getGems()
    {
        return gems;
    }


    public Boolean isCharacterUnlocked(string character)
    {
        // String equality here is case-sensitive, so "Red" and "red" are different characters.
        return characters_unlocked.Contains(character);
    }
    public void addCharacter(string character)
    {
        // Duplicates are not filtered, so adding a name twice stores it twice.
        characters_unlocked.Add(character);
    }
    public void setCharacters(List<string> l)
    {
        // Keeps the caller's list object itself, so later changes to that list show up in this
        // record.
        characters_unlocked = l;
    }
    public List<string> getCharacters()
    {
        return characters_unlocked;
    }

    public void setLevel(int _level)
    {
        level = _level;
    }

    public void setWorld(int _world)
    {
        world = _world;
    }

    public void setSkin(string _skin)
    {
        skin = _skin;
    }

    public string getSkin()
    {
        return skin;
    }


    public void setMute(string _mute)
    {
        mute = _mute;
    }

    public string getMute()
    {
        return mute;
    }


}
