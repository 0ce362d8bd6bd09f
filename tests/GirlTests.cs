using Xunit;

public class GirlTests
{
    [Fact]
    public void ObjectToggleShowsTheNextHairAndWraps()
    {
        Scene.Build();
        Scene.Run("step", "call Girl ToggleObjects");
        Assert.False(Scene.Find("HairShort").activeSelf);
        Assert.True(Scene.Find("HairLong").activeSelf);
        Scene.Run("call Girl ToggleObjects", "call Girl ToggleObjects");
        Assert.True(Scene.Find("HairShort").activeSelf);
        Assert.False(Scene.Find("HairTwin").activeSelf);
    }
}
