using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Data table made on first use: loads Resources/Table/(T's name), a JSON array of D. ListID keeps the
/// rows' IDs in file order and TableData holds each row by its ID.
/// </summary>
public class SingletonTable<T, D> where T : SingletonTable<T, D>, new()
{
    private static T instance;

    public List<string> ListID = new List<string>();
    protected Dictionary<string, D> TableData = new Dictionary<string, D>();

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
                instance.Load();
            }
            return instance;
        }
    }

    private void Load()
    {
        TextAsset textAsset = Resources.Load<TextAsset>("Table/" + typeof(T).Name);
        foreach (JToken row in JArray.Parse(textAsset.text))
        {
            string id = (string)row["ID"];
            ListID.Add(id);
            TableData[id] = row.ToObject<D>();
        }
    }
}
