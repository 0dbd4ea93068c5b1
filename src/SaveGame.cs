/*
 * Stores the game state as JSON in PlayerPrefs under one key and reads it back. Save gathers the
 * scene, portal, task, outfit and active quest name, calls each quest's own Save, adds the
 * persistence flags, then writes the JSON. Load puts these back into Loading's static targets, the
 * player, the tooltips and persistence, calls each quest's Load, and restarts the saved quest
 * without dialogue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class SaveGame : MonoBehaviour {
    /// <summary>
    /// There is one slot, so each Save overwrites the one before.
    /// </summary>
    public static string SAVE_KEY = "DEMO_SAVE";
    [System.Serializable]
    public class SaveData {
        public string TARGET_SCENE;
        public string TARGET_PORTAL;
        public string task;
        public string playerDress;
        public string questActive;

        public string[] persistenceKeys;
        public string[] persistenceValues;
    }

    public void Save(string TARGET_SCENE, string TARGET_PORTAL) {
        Debug.Log("SAVING GAME " + TARGET_SCENE + " " + TARGET_PORTAL);
        
        SaveData data = new SaveData() {
            TARGET_SCENE = TARGET_SCENE,
            TARGET_PORTAL = TARGET_PORTAL,
            task = Game.Instance.m_Player.taskText,
            playerDress = Game.Instance.m_Player.getDress(),
            questActive = Game.cutscene.currentQuest != null ? Game.cutscene.currentQuest.name : string.Empty

        };
        // No data is passed to the quests; SaveData only records the active quest's name.
        for(int n = 0; n < Game.cutscene.m_Quests.Count; n++) {
            Game.cutscene.m_Quests[n].Save();
        }
        Game.Instance.m_Persistence.Save(data);
        Debug.Log("SAVE QUEST ACTIVE " + data.questActive);

        string json = JsonUtility.ToJson(data);
        Debug.Log("SAVE dump: " + json.Length + " " + json);
        PlayerPrefs.SetString(SAVE_KEY, json);
    }

    public static bool HasSave() {
        return PlayerPrefs.HasKey(SAVE_KEY);
    }
    /// <summary>
    /// Only sets Loading's scene and portal targets; it does not change the scene itself.
    /// </summary>
    public static void Load() {
        string json = PlayerPrefs.GetString(SAVE_KEY);
        SaveData data = JsonUtility.FromJson<SaveData>(json);
        Loading.TARGET_SCENE = data.TARGET_SCENE;
        Loading.TARGET_PORTAL = data.TARGET_PORTAL;
        Game.Instance.m_Player.taskText = data.task;
        Game.Instance.m_Tooltips.showTask(data.task);
        Game.Instance.m_Player.setDress(data.playerDress);
        Game.Instance.m_Persistence.Load(data);

        for (int n = 0; n < Game.cutscene.m_Quests.Count; n++) {
            Game.cutscene.m_Quests[n].Load();
        }

        Debug.Log("LOAD QUEST ACTIVE " + data.questActive);

        // An empty name means no quest was active when the game was saved.
        if (!string.IsNullOrEmpty(data.questActive)) {
            Game.Instance.m_Cutscene.startQuest(data.questActive, null, false);
        }
    }
}
