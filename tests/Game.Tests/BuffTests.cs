using Xunit;

public class BuffTests
{
    [Fact]
    public void BuffStringBecomesTheNamedBuffWithItsValues()
    {
        var buff = BuffCreater.GetBuff("BuffDOTBurn(5,1,3)");

        var burn = Assert.IsType<BuffDOTBurn>(buff);
        Assert.Equal(1f, burn.tick);
        Assert.Equal(3f, burn.duration);
        Assert.True(burn.isUnique);
        Assert.Null(BuffCreater.GetBuff(""));
    }
}
