using System;
using GrapeCity.Common;
using GrapeCity.Common.Resources;
using Xunit;

namespace C1.Win.Tests
{
	public class LicenseTests
	{
		internal class TestProduct : Product
		{
			public override Guid Guid { get { return Guid.Empty; } }
			public override string Name { get { return "Test Edition"; } }
			public override Version Version { get { return new Version(5, 0); } }
		}

		[Fact]
		public void DialogTextsNameTheProductStateDaysAndAssembly()
		{
			var product = new TestProduct();
			LicenseDialogWebLinkTarget target;
			Assert.Contains("Test Edition", LicenseResource.GetDialogHeaderText(product, false, ActivationState.TrialActivated, 12));
			Assert.Contains("12", LicenseResource.GetDialogHeaderText(product, false, ActivationState.TrialActivated, 12));
			Assert.Contains("Test Edition", LicenseResource.GetDialogBodyText(product, true, ActivationState.NoLicense, 0, out target));
			Assert.Equal(LicenseDialogWebLinkTarget.None, target);
			LicenseResource.GetDialogBodyText(product, false, ActivationState.TrialActivated, 2, out target);
			Assert.Equal(LicenseDialogWebLinkTarget.GotoWebShop, target);
			string details = LicenseResource.GetDialogDetailInfo(product, true, ActivationState.ProductActivated, new DateTime(2020, 3, 2), "host", "ABCDEFGHIJ", "\n");
			Assert.Contains("C1.Win.Tests", details);
			Assert.Contains("2020-03-02", details);
			Assert.Contains("ABCD-EFGH-IJ", details);
			Assert.DoesNotContain("host", LicenseResource.GetDialogDetailInfo(product, true, ActivationState.NoLicense, null, "host", null, "\n"));
			Assert.Contains("01-007", LicenseResource.GetErrorCodeMessage(7));
		}
	}
}
