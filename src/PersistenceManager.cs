/*
 * Keeps string game flags in a dictionary that Awake creates. Save copies them into two arrays of
 * SaveData, and Load writes them back through setValue, pairing each key with the value at the
 * same index.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersistenceManager : MonoBehaviour {
    public Dictionary<string, string> m_Data;

    void Awake() {
        m_Data = new Dictionary<string, string>();
    }

    /// <summary>
    /// An unknown key returns null rather than throwing.
    /// </summary>
    public string getValue(string key) {
        if (m_Data.ContainsKey(key)) {
            return m_Data[key];
        }
        return null;
    }
    public string getString(string key) {
        return getValue(key);
    }
    public void setValue(string key, string value) {
        if (m_Data.ContainsKey(key)) {
            m_Data[key] = value;
        } else {
            m_Data.Add(key, value);

        }
    }

    public SaveGame.SaveData Save(SaveGame.SaveData data) {
        List<string> keys = new List<string>();
        List<string> values = new List<string>();
        foreach (KeyValuePair<string,string> kv in m_Data) {
            keys.Add(kv.Key);
            values.Add(kv.Value);
        }
        data.persistenceKeys = keys.ToArray();
        data.persistenceValues = values.ToArray();
        return data;
    }

    /// <summary>
    /// Merges into the current entries instead of clearing them, so saved keys overwrite current
    /// values and other keys stay.
    /// </summary>
    public void Load(SaveGame.SaveData data) {
        for(int n = 0; n < data.persistenceKeys.Length; n++) {
            setValue(data.persistenceKeys[n], data.persistenceValues[n]);
        }
    }
}
