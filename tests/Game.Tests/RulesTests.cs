using Xunit;

// The rules the jobs rest on, called directly.
public class RulesTests
{
    [Fact]
    public void BattleRewardCoinCountsBallsGapAndFloor()
    {
        Assert.Equal(105, GameConfig.GetBattleRewardCoin(true, 1, 8, 3));
        Assert.Equal(10, GameConfig.GetBattleRewardCoin(false, 3, 5, 1));
        Assert.Equal(20, GameConfig.GetBattleRewardCoin(false, 9, 5, 1));
    }
}
