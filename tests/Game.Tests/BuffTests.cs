/*
 * Checks that BuffCreater.GetBuff builds the buff named in a "Name(args)" string with its values,
 * and gives null for an empty string.
 */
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

        // Written with a decimal point, whatever the system's culture.
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // German culture uses a decimal comma, so culture-bound parsing would misread 0.5.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { Assert.Equal(0.5f, BuffCreater.GetBuff("BuffDOTBurn(5,0.5,3)").tick); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }
}
