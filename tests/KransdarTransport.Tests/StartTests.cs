/*
 * Checks the launch counting kept in a preferences file that several starts share, covering the
 * four tab titles and which launches ask for a store review.
 */
using Plugin.StoreReview;
using Xunit;

namespace KransdarTransport.Tests
{
    public class StartTests
    {
        /// <summary>
        /// The request list is shared by all tests, so each test compares against a count taken
        /// first.
        /// </summary>
        static int Reviews() => CrossStoreReview.Current.Requests.Count;

        [Fact]
        public void Start_ShowsFourTabs_AndTheSecondLaunchAsksForAReview()
        {
            // A private file means only this test's starts add to its launch count.
            var preferences = Path.Combine(Directory.CreateTempSubdirectory("krd-").FullName, "preferences.json");
            var before = Reviews();

            var phone = TestPhone.Start(preferences);

            Assert.Equal(new[] { "Карта", "Маршруты", "Расписание", "Настройки" },
                TestPhone.Ui(() => phone.MainPage.Children.Select(p => p.Title).ToArray()));
            Assert.Equal(before, Reviews());

            TestPhone.Start(preferences);

            Assert.Equal(before + 1, Reviews());
        }

        [Fact]
        public void ReviewIsAskedOnTheFifthLaunchButNotTheFourthOrSixth()
        {
            var preferences = Path.Combine(Directory.CreateTempSubdirectory("krd-").FullName, "preferences.json");
            // Seeding LaunchCount 3 makes the next three starts the fourth, fifth and sixth
            // launches.
            File.WriteAllText(preferences, "{\"LaunchCount\": \"3\"}");

            var before = Reviews();
            TestPhone.Start(preferences);
            Assert.Equal(before, Reviews());
            TestPhone.Start(preferences);
            Assert.Equal(before + 1, Reviews());
            TestPhone.Start(preferences);
            Assert.Equal(before + 1, Reviews());
        }
    }
}
