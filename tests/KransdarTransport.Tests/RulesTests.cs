/*
 * Checks, away from the UI, how feed lines are parsed into Station, RouteModel and ScheduleModel.
 * It also checks how the ads and premium checks follow their end dates in Settings, what a
 * purchase sets, and how a heading maps to a quarter of the circle.
 */
using KransdarTransport.Common;
using KransdarTransport.Helpers;
using KransdarTransport.Models;
using Plugin.InAppBilling;
using Xunit;

namespace KransdarTransport.Tests
{
    /// <summary>
    /// The parsing and date rules the jobs rest on.
    /// </summary>
    public class RulesTests
    {
        public RulesTests()
        {
            // Starting a phone gives each test fresh preferences for Settings; the phone itself is
            // not kept.
            TestPhone.Start();
        }

        [Fact]
        public void Station_ParsingEdgeCases()
        {
            // A non-numeric coordinate leaves both coordinates at 0, the name null and no near
            // stops.
            var bad = new Station("12;abc;3897530", null);
            Assert.Equal((0d, 0d, null), (bad.Lat, bad.Lon, bad.Name));
            Assert.Empty(bad.NearStops);

            // A line without its own name takes the name of the station passed as parent, and its
            // last field lists two near stops.
            var platform = new Station("13;4503550;3897530;12,14", new Station("12;1;1;;Вокзал", null));
            Assert.Equal(("Вокзал", 2), (platform.Name, platform.NearStops.Count));
            Assert.Equal(0, platform.DistanceForMe(null));

            // The text read before the distance is known follows the distance once it is.
            Assert.Equal("0 км.", platform.DistanceText);
            Assert.True(platform.DistanceForMe(new Location(45.0455, 38.9753)) > 1);
            Assert.Equal($"{platform.Distance} км.", platform.DistanceText);
        }

        [Fact]
        public void RouteModel_ParsingEdgeCases()
        {
            var route = new RouteModel();
            route.ParseInfo("7;;;bus;;;;;a-b;7;Вокзал;;;1,2");
            // Without " — " the end stop is not found.
            Assert.Equal(("Вокзал", "Не найдено"), (route.StartStop, route.EndStop));

            route.ParseAdditionalInfo(";;;;;;;;b-a;7;Вокзал — Парк;;;2,1");
            // Parsing the same reverse-direction line a second time throws ArgumentException.
            Assert.Throws<ArgumentException>(() => route.ParseAdditionalInfo(";;;;;;;;b-a;7;Вокзал — Парк;;;2,1"));

            route.ParsePath("a;b");
            route.ParsePath("xxnwBxx");
            route.ParsePath("_p~iF~ps|U");
            // Of the three path strings, only the last ends up in PathList.
            Assert.Equal(new[] { "_p~iF~ps|U" }, route.PathList);

            var back = new RouteModel();
            back.ParseInfo("7;;;bus;;;;;b-a;7;Парк — вокзал;;;2,1");
            Assert.Null(back.StartStop);
        }

        [Fact]
        public void ScheduleModel_ShortLineKeepsDefaults()
        {
            var shortLine = new ScheduleModel("bus,5,a-b,3600");
            // Four fields are too few, so every value stays at its default.
            Assert.Equal((TransportType.Unknown, null, TimeSpan.Zero), (shortLine.TypeOfTransport, shortLine.RouteNumber, shortLine.TimeToArrive));

            var trolleybus = new ScheduleModel("trol,2,b-a,3661,2001");
            // With five fields, 3661 seconds becomes one hour, one minute and one second, and the
            // fifth field becomes the vehicle number.
            Assert.Equal((TransportType.TrolleyBus, TimeSpan.FromSeconds(3661), 2001), (trolleybus.TypeOfTransport, trolleybus.TimeToArrive, trolleybus.Number));
        }

        [Fact]
        public void AdsAndPremium_FollowTheirEndDates()
        {
            Assert.False(AdsManager.CheckAdsDisabled());

            Settings.DisableDateAds = DateTime.Now.AddDays(1);
            Assert.True(AdsManager.CheckAdsDisabled());
            Assert.False(PurchaseManager.PurchaseExist());

            Settings.DisableDateAds = DateTime.Now.AddDays(-1);
            Settings.SubscriptionDateEnd = DateTime.Now.AddDays(1);
            // A running subscription counts as premium and also turns ads off, even after the ad
            // end date has passed.
            Assert.True(AdsManager.CheckAdsDisabled() && PurchaseManager.PurchaseExist());
        }

        [Fact]
        public async Task BuySubscription_UnpaidChangesNothing_APurchaseRunsAMonth()
        {
            Assert.False(await PurchaseManager.BuySubsciption());
            Assert.False(PurchaseManager.PurchaseExist());

            CrossInAppBilling.Current.NextPurchase = new InAppBillingPurchase { ProductId = ConstantsService.OneMonthSubscription };
            Assert.True(await PurchaseManager.BuySubsciption());
            // The window runs from 27 days, shorter than any month, up to one month after the
            // check.
            Assert.InRange(Settings.SubscriptionDateEnd, DateTime.Now.AddDays(27), DateTime.Now.AddMonths(1));
        }

        [Fact]
        public void DirectionSector_IsTheQuarterOfTheCircle()
        {
            // Boundaries go to the higher quarter (90 is two, 270 is four). Angles outside 0 to
            // 360 wrap: -10 lands in four and 360 in one.
            Assert.Equal(
                new[] { DirectonSector.sectorOne, DirectonSector.sectorTwo, DirectonSector.sectorThree, DirectonSector.sectorFour, DirectonSector.sectorFour, DirectonSector.sectorOne },
                new[] { 0f, 90f, 269.9f, 270f, -10f, 360f }.Select(CommonHelper.DirectonToSector));
        }
    }
}
