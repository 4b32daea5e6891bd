/*
 * Exposes a cloud-save fetch method whose body does nothing.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class SaveGameManager {
    public SaveGameManager() {
    }

	public void FetchCloudSave () {
	}
}
