/*
 * Checks that GetPartitionLinearUnitsSafe returns true with the units of the open document's
 * partition. It returns false with default units when the document has no partition or no document
 * is current.
 */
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

    [Fact]
    public unsafe void PartitionUnitsAreDefaultWithoutADocumentOrPartition()
    {
        HostApplication.Start();
        HostApplication.OpenDocument(null);
        Units units;
        Assert.False(Bridge.GetPartitionLinearUnitsSafe(out units));
        Assert.Equal(default(Units), units);
        *Module1.CurrentDoc = null;
        Assert.False(Bridge.GetPartitionLinearUnitsSafe(out units));
        Assert.Equal(default(Units), units);
    }
}
