using UnityEngine;
using Xunit;

public class SingletonBaseTests : GameTest
{
	[Fact]
	public void FirstInstanceIsKeptAcrossASceneLoadAndTheLaterCopyIsDestroyed()
	{
		Load(Scenes.Tutorial);
		UnityAdNetwork first = UnityAdNetwork.Instance;
		Assert.NotNull(first);

		Load("menu");

		Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Same(first, UnityAdNetwork.Instance);
		Assert.True(first != null);
		Assert.Single(Object.FindObjectsOfType<UnityAdNetwork>());
		Assert.Single(Object.FindObjectsOfType<GameObject>(), g => g.name == "UnityAdNetwork");
	}
}
