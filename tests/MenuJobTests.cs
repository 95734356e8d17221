using Xunit;

/// <summary>Jobs 1 to 13: the menu scene, driven as a player drives it.</summary>
public class MenuJobTests
{
    [Fact]
    public void StartLoadsDefaultsShowsTheMenuAndSendsTheStatistics()
    {
        using (Play play = new Play())
        {
            Assert.True(play.Shows("windowMenu"));
            Assert.Equal("¤100", play.Text("statusPanel/textCoins"));
            Assert.Equal("1", play.Text("statusPanel/textLevel"));
            Assert.True(play.Logged("music Menu MenuMusic"));
            Assert.True(play.Logged("sound Fire looping on fire1"));
            Assert.True(play.Logged("sound Water looping on water"));
            Assert.True(play.Logged("analytics Stats:Game:Coins 100"));
            Assert.Contains("knight Blue weapon SwordWooden(Clone) shield BucklerWooden(Clone)", play.Screen);
        }
    }
}
