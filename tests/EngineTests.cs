using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EngineTests
{
	[Fact]
	public void Placeholder()
	{
		Assert.True(true);
	}
}
