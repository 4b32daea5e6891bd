/*
 * Creates an empty scene-manager object in Awake, then in Start attaches the scene component that
 * matches the current game mode and hands it this loader's inspector values. Awake runs before
 * Start, so the object exists by the time a component is added to it.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Loader : MonoBehaviour
{
    public static string SCENE_MANAGER_NAME = "SceneManager";

    public ParticleSystem helmetHitEffect;
    public float newRoundDelay = 3f, slowmotionSpeed;
    public GameObject victoryStarPrefab;

    private GameObject _sceneManager;

    void Awake()
    {
        _sceneManager = new GameObject();
        _sceneManager.name = SCENE_MANAGER_NAME;
    }

    void Start()
    {
        // When a mission is loaded, its game mode overwrites the match settings, so the branch
        // chosen below follows the mission.
        if (SingletonBase<MissionManager>.Instance.Mission != null) {
            RuntimeMission mission = SingletonBase<MissionManager>.Instance.Mission;
            SingletonBase<MatchSettings>.Instance.gameMode = mission.GameMode;
        }

        Utils.GameMode gameMode = SingletonBase<MatchSettings>.Instance.gameMode;
        if (gameMode == Utils.GameMode.Classic) {
            _sceneManager.AddComponent<ClassicScene>();
            Instantiate(victoryStarPrefab, Vector3.zero, Quaternion.identity);
        } else if (SingletonBase<MatchSettings>.Instance.gameMode == Utils.GameMode.Multiplayer) {
            if (SingletonBase<GameManager>.Instance.multiplayerSettings.multiplayerMode == GameManager.MultiplayerMode.Football) {
                _sceneManager.AddComponent<MultiplayerFootballScene>();
            }
            else {
                _sceneManager.AddComponent<MultiplayerScene>();
            }
        } else if (gameMode == Utils.GameMode.Koth) {
            _sceneManager.AddComponent<KothScene>();
        } else if (gameMode == Utils.GameMode.Football) {
            _sceneManager.AddComponent<FootballScene>();
        } else if (gameMode == Utils.GameMode.RaidBoss) {
            // RaidBoss uses the same KothScene component as Koth.
            _sceneManager.AddComponent<KothScene>();
        } else {
            Debug.LogError("GameMode in main scene is not classic or koth or multiplayer");
        }

        // Whichever scene component was added above is fetched through its BaseScene type to
        // receive the shared settings.
        BaseScene baseScene = _sceneManager.GetComponent<BaseScene>();
        baseScene.helmetHitEffect = helmetHitEffect;
        baseScene.slowmotionSpeed = slowmotionSpeed;
        baseScene.newRoundDelay = newRoundDelay;
    }
}
