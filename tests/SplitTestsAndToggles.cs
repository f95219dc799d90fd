/*
 * Covers three small pieces: experiment analytics events keep the values they are built with, the
 * process-wide split-test registry keeps one group per test type, and a config toggle reports the
 * state it was given. The registry test relies on a later Add for the same type replacing the
 * earlier group.
 */
using Analytics.Events.FVC.SplitTests;
using SplitTesting;
using SplitTesting.Tests;
using Toggling;
using Xunit;

// Split tests and incomplete features are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Monetization.Tests
{
    public class SplitTestsAndToggles
    {
        [Fact]
        public void ExperimentEventsCarryWhatTheyAreBuiltWith()
        {
            var group = RemoveLogoAndSpeedUpSplitTest.Groups.Enabled;

            // Assert.Same checks that the event keeps the very group instance it was given, not
            // just an equal one.
            Assert.Same(group, new MegaPackEverywhere.PaySelectedEvent(group, "paddle").Group);
            Assert.Equal("paddle", new MegaPackEverywhere.PaySelectedEvent(group, "paddle").PaymentSystem);
            Assert.Same(group, new AssociationPlayer.FirstStartEvent(group).Group);
            Assert.Equal("Mega", new RemoveLogoAndSpeedUpEvents.ClickPayWithCardButtonEvent("Mega").Product);
            Assert.True(new RemoveLogoAndSpeedUpEvents.ClickSpeedUpOfferEvent(true).RemoveLogaAndSpeedUpEnabled);

            // GetCustomAttribute returns null when the attribute is absent, so the next line would
            // then fail with a NullReferenceException rather than a failed assertion.
            var attribute = (ShouldBeRemovedWithExperimentAttribute)System.Attribute.GetCustomAttribute(
                typeof(RemoveLogoAndSpeedUpEvents.FakeSavingCompletedEvent), typeof(ShouldBeRemovedWithExperimentAttribute));
            Assert.Equal(typeof(RemoveLogoAndSpeedUpSplitTest), attribute.Experiment);
        }

        [Fact]
        public void AddedTestGivesTheUsersGroupAndAddingAgainReplacesIt()
        {
            // The second Add for the same type must win, so GetSplitTestGroupFor is expected to
            // return Control.
            SplitTests.Add<AdvancedCrossSaleSplitTest>(AdvancedCrossSaleSplitTest.Groups.Enabled);
            SplitTests.Add<AdvancedCrossSaleSplitTest>(AdvancedCrossSaleSplitTest.Groups.Control);

            Assert.True(SplitTests.WasAdded<AdvancedCrossSaleSplitTest>());
            Assert.Same(AdvancedCrossSaleSplitTest.Groups.Control, SplitTests.GetSplitTestGroupFor<AdvancedCrossSaleSplitTest>());
            // A type that was never added reports false and yields a null group, not an exception.
            Assert.False(SplitTests.WasAdded<SplitTestsAndToggles>());
            Assert.Null(SplitTests.GetSplitTestGroupFor<SplitTestsAndToggles>());
        }

        [Fact]
        public void SoftExitOfferToggleReportsItsState()
        {
            IConfigToggle on = new SoftExitOfferConfigToggle(true);
            IConfigToggle off = new SoftExitOfferConfigToggle(false);

            Assert.True(on.IsEnabled);
            Assert.False(off.IsEnabled);
        }
    }
}
