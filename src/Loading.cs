/*
 * Moves the player between rooms behind a fade. Local loads fade out, jump to a portal in the
 * current scene, fade back in and run an optional action. Remote loads store the target in
 * statics, fade out and open the Loading scene, whose Start optionally loads or saves the game and
 * then loads the target scene. The statics carry these requests across the scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    private static Transform s_PendingPortal;
    private static IQuestAction s_ActionAfterLoad;
    public static bool s_PendingAutoSave = false;

    public static bool s_PendingAutoLoad = false;
    public static void LoadFromSave() {
        s_PendingAutoLoad = true;
        SceneManager.LoadScene("Loading");
    }

    public static string TARGET_SCENE = string.Empty;
    public static string TARGET_PORTAL = string.Empty;
    public static void LoadRemote(string scene, string portal, bool autosave = false) {
        TARGET_SCENE = scene;
        TARGET_PORTAL = portal;
        s_PendingAutoSave = autosave;

        Game.Instance.m_Effects.FadeToBlack(OnFadeFinishedRemote);
    }

    public static void LoadLocal(Transform portal, IQuestAction afterLoad = null) {
        s_ActionAfterLoad = afterLoad;
        s_PendingPortal = portal;
        Game.Instance.m_Effects.FadeToBlack(OnFadeFinishedLocal);
    }

    static void OnFadeFinishedLocal() {
        Game.Instance.m_Effects.FadeFromBlack(null);

        RoomList.Instance.LoadPortal(s_PendingPortal);

        if (s_ActionAfterLoad != null) {
            s_ActionAfterLoad.startAction();
        }
    }

    static void OnFadeFinishedRemote() {
        SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// Runs in the Loading scene; each flag is cleared before use, so a later visit doesn't repeat
    /// the load or the save.
    /// </summary>
    void Start() {
        if (s_PendingAutoLoad) {
            s_PendingAutoLoad = false;
            SaveGame.Load();
        }
        if (s_PendingAutoSave) {
            s_PendingAutoSave = false;
            Game.Instance.m_Save.Save(TARGET_SCENE, TARGET_PORTAL);
        }
        // LoadFromSave doesn't set TARGET_SCENE itself, so the scene loaded here is whatever the
        // statics hold after SaveGame.Load runs.
        SceneManager.LoadScene(TARGET_SCENE);
        Game.Instance.m_Effects.FadeFromBlack(null);
    }
}
