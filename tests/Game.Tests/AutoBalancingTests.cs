/*
 * Checks the balancing formulas against fixed inputs and expected outputs. The Engine collection
 * keeps xUnit from running these alongside other classes in that collection.
 */
using Xunit;

// The balancing rules behind prices, task rewards and skip costs.
[Collection("Engine")]
public class AutoBalancingTests
{
    [Fact]
    public void PricesRoundToTheNearestWholeCoinAndHalvesToEven()
    {
        Assert.Equal(33, AutoBalancing.CalcItemPrice(3f, 100f));
        Assert.Equal(2, AutoBalancing.CalcItemPrice(2f, 5f));
        Assert.Equal(5, AutoBalancing.CalcToyUnlockPrice(1.5f, 4));
    }

    [Fact]
    public void SkippingATaskCostsAtLeastOneKarma()
    {
        Assert.Equal(2, AutoBalancing.CalcTaskSkipValue(TaskDifficulty.Middle, 10, 0.5f, 4));
        Assert.Equal(1, AutoBalancing.CalcTaskSkipValue(TaskDifficulty.Easy, 1, 0.1f, 10));
    }

    [Fact]
    public void EachEarlierSkipAddsOneKarmaUpToFive()
    {
        // Each earlier skip adds one: 0 earlier skips cost 1 and 3 cost 4, while 9 stays at the
        // cap of 5.
        Assert.Equal(1, AutoBalancing.GetNecessarySkipValue(0).RewardValue);
        Assert.Equal(4, AutoBalancing.GetNecessarySkipValue(3).RewardValue);
        Assert.Equal(5, AutoBalancing.GetNecessarySkipValue(9).RewardValue);
    }
}
