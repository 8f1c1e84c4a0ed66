/*
 * Drives three pages that no tab hosts (a paged news list, a four-page onboarding carousel and an
 * about page) by building each on the main loop and then pushing it or setting it as the window's
 * page. Loads that finish later are awaited with WaitUntil rather than read at once.
 */
using CommunityToolkit.Mvvm.Messaging;
using KransdarTransport.Common;
using KransdarTransport.Models;
using KransdarTransport.Views;
using Plugin.InAppBilling;
using Torrador.Models;
using Xunit;
using static KransdarTransport.Tests.TestPhone;

namespace KransdarTransport.Tests
{
    /// <summary>
    /// The screens from other versions that the app does not open itself: news, onboarding, about.
    /// </summary>
    public class OtherScreensTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test starts its own phone with fresh
        /// preferences and its own copy of the data.
        /// </summary>
        readonly Host.Phone phone = Start();

        [Fact]
        public void News_LoadsTheNextPageNearTheEnd_AndATapOpensTheArticle()
        {
            // API.pageLoad is static, so it outlives earlier tests' phones; it is set back to 0
            // before the page is built.
            API.pageLoad = 0;
            // Children[3] is the settings tab's navigation page; its stack is borrowed to push the
            // news page.
            var navigation = phone.MainPage.Children[3].Navigation;
            var news = Ui(() => new NewsPage());
            Ui(() => navigation.PushAsync(news));
            var list = Ui(() => (ListView)news.Content);
            var vm = Ui(() => (ViewModels.NewsViewModel)news.BindingContext);
            WaitUntil(() => vm.AllTransaportNews?.Count == 20);

            // With 20 items loaded, item 17 appearing leaves the count at 20. Item 18, the third
            // from the end, loads the next page and brings the count to 25.
            Ui(() => list.SendCellAppearing(new TextCell { BindingContext = vm.AllTransaportNews[17] }));
            Assert.Equal(20, vm.AllTransaportNews.Count);
            Ui(() => list.SendCellAppearing(new TextCell { BindingContext = vm.AllTransaportNews[18] }));
            WaitUntil(() => vm.AllTransaportNews.Count == 25);

            // Row 2 of section 0 is tapped with a cell bound to the third item, and the detail
            // page pushed for it carries that item's title.
            Ui(() => list.NotifyRowTapped(0, 2, new TextCell { BindingContext = vm.AllTransaportNews[2] }));
            WaitUntil(() => navigation.NavigationStack[^1] is DetailNewsPage);
            Assert.Equal("Изменение движения «маршрута 23»", Ui(() => navigation.NavigationStack[^1].Title));
        }

        [Fact]
        public void OnBoarding_AsksPermissionFirst_KeepsGoingUnpaid_AndSkipShowsTheApp()
        {
            var granted = 0;
            var recipient = new object();
            // The messenger calls the handler on the sending thread while the test thread reads
            // the count, hence Interlocked. The local recipient keeps the weak registration alive
            // until UnregisterAll at the end.
            WeakReferenceMessenger.Default.Register<LocationGrantedPermission>(recipient, (r, m) => Interlocked.Increment(ref granted));
            var onboarding = Ui(() => new OnBoardingPage());
            Ui(() => phone.Window.Page = onboarding);
            var carousel = Ui(() => onboarding.FindByName<CarouselView>("carouselView"));
            WaitUntil(() => carousel.ItemsSource is ICollection<OnBoardingModel> pages && pages.Count == 4);

            // The buttons of the current carousel page, made from the page's own template.
            Button[] Buttons() => Ui(() =>
            {
                // A fresh view is built from the template, bound to the item at Position and
                // parented to the carousel, so its buttons are bound as the current page's would
                // be.
                var item = (View)carousel.ItemTemplate.CreateContent();
                item.BindingContext = ((IList<OnBoardingModel>)carousel.ItemsSource)[carousel.Position];
                item.Parent = carousel;
                return item.GetVisualTreeDescendants().OfType<Button>().ToArray();
            });

            var before = granted;
            // On the first page, the first button sends exactly one LocationGrantedPermission
            // message and moves on to page 1.
            Ui(() => Buttons()[0].SendClicked());
            WaitUntil(() => carousel.Position == 1);
            Assert.Equal(before + 1, granted);
            Ui(() => Buttons()[0].SendClicked());
            Ui(() => Buttons()[0].SendClicked());
            WaitUntil(() => carousel.Position == 3);

            Ui(() => Buttons()[0].SendClicked());
            // On the last page with no purchase, the first button changes nothing. Settle runs the
            // queued work first, so a late move or page change would show in the checks.
            Host.Phone.Loop.Settle();
            Assert.Equal(3, Ui(() => carousel.Position));
            Assert.False(Settings.IsWelcomeTourEnd);
            Assert.False(PurchaseManager.PurchaseExist());
            Assert.Same(onboarding, Ui(() => phone.Window.Page));

            Ui(() => Buttons()[1].SendClicked());
            Assert.True(Settings.IsWelcomeTourEnd);
            Assert.IsType<MainPage>(Ui(() => phone.Window.Page));
            WeakReferenceMessenger.Default.UnregisterAll(recipient);
        }

        [Fact]
        public void AboutPage_EachPressTurnsTheImageAFurther45Degrees()
        {
            var about = Ui(() => new AboutPage());
            Ui(() => phone.MainPage.Children[3].Navigation.PushAsync(about));
            var button = Ui(() => ((StackLayout)about.Content).Children.OfType<Button>().Single());
            var image = Ui(() => about.FindByName<Image>("img"));

            Ui(() => button.SendClicked());
            // The first two presses give 90 and then 135, 45 degrees apart. Each rotation is
            // awaited rather than read at once.
            WaitUntil(() => image.Rotation == 90);
            Ui(() => button.SendClicked());
            WaitUntil(() => image.Rotation == 135);
        }
    }
}
