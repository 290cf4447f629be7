using Evvilor.Quaterix.Views.Springboard;
using Xunit;

namespace Evvilor.Quaterix.Tests
{
    public class StartTests
    {
        [Fact]
        public void AppOpensOnTheSpringboardInsideANavigationPage()
        {
            TestApp.Start();

            Assert.IsType<SpringboardPage>(TestApp.Top);
        }
    }
}
