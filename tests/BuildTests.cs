using Xunit;

public class BuildTests
{
	[Fact]
	public void TheStartRunsTheSplash()
	{
		TestHost.Fresh();
		TestHost.Run("SplashLoader", 2f);
		Assert.Equal("Tutorial", UnityEngine.Application.loadedLevelName);
	}
}
