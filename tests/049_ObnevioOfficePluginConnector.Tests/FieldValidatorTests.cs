using Xunit;

namespace Obnevio.OfficePlugin.Connector.Tests
{
    public class FieldValidatorTests
    {
        [Fact]
        public void NumberMask_NegativeWithZeroFraction_EqualsItsWholeNumber()
        {
            // The "=-5" mask must accept "-5.0", so the value is compared as a number, not as
            // text.
            Assert.True(App.Instance.CreateDefaultFieldValidator().ValidateMaskedNumber("=-5", "-5.0"));
        }
    }
}
