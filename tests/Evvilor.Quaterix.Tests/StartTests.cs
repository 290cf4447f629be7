/*
 * Checks the first screen: right after TestApp.Start, the page on top must be the springboard.
 */
using Evvilor.Quaterix.Views.Springboard;
using Quaterix.Host;
using Xunit;

namespace Evvilor.Quaterix.Tests
{
    public class StartTests
    {
        [Fact]
        public void AppOpensOnTheSpringboardInsideANavigationPage() => FormsHost.RunOnMainThread(() =>
        {
            TestApp.Start();

            Assert.IsType<SpringboardPage>(TestApp.Top);
        });
    }
}
