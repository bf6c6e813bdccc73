using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.OdViewDll;
using Xunit;

public class BridgeTests
{
    [Fact]
    public void PartitionUnitsComeFromTheOpenDocument()
    {
        HostApplication.Start();
        HostApplication.OpenDocument(Units.Feet);

        Units units;
        Assert.True(Bridge.GetPartitionLinearUnitsSafe(out units));
        Assert.Equal(Units.Feet, units);
    }
}
