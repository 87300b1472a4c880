using Host;
using Xunit;

namespace Tests
{
	public class SettingsTablesTests
	{
		[Fact]
		public void QualityVsCostTableReadsEachQualityFromItsCsv()
		{
			var table = QualityVsCostData.InitializeViaLocalFile("Quality,Multiplier\r\n1,1.0\r\n2,1.25\r\n\r\n20,3.5\r\n");

			Assert.Equal(3, table.QualityToCostTable.Count);
			Assert.Equal(1.25f, table.QualityToCostTable[2]);
			Assert.Equal(3.5f, table.QualityToCostTable[20]);
		}
	}
}
