/*
 * Builds the onboarding pages for a view, giving each one the same screen height. InitHeights
 * derives that height from the main page height minus 70 and the two paddings. OnAppearing then
 * creates the entries. Each entry receives ScreenHeight when it is created, so InitHeights must
 * run before OnAppearing or every entry gets -1.
 */
using System;
using System.Collections.ObjectModel;
using KransdarTransport.Models;
using Microsoft.Maui.Controls;

namespace KransdarTransport.ViewModels
{
    public class OnBoardingViewModel : BaseViewModel
    {
        private ObservableCollection<OnBoardingModel> _onBoardings;
        public ObservableCollection<OnBoardingModel> OnBoardings
        {
            get { return _onBoardings; }
            set { SetProperty(ref _onBoardings, value); }
        }

        /// <summary>
        /// -1 marks a height that has not been computed yet.
        /// </summary>
        private double _screenHeight = -1;
        public double ScreenHeight
        {
            get { return _screenHeight; }
            set { SetProperty(ref _screenHeight, value); }
        }

        public OnBoardingViewModel()
        {
        }

        internal void OnAppearing()
        {
            // A new collection replaces the old one on each call, so repeated appearances do not
            // duplicate entries.
            OnBoardings = new ObservableCollection<OnBoardingModel>();
            OnBoardings.Add(new OnBoardingModel("Разрешить", "Транспорт на карте", "Приложению требуется доступ к вашей геолокации и сохранение данных", "Transport", false, ScreenHeight));
            OnBoardings.Add(new OnBoardingModel("Отлично", "Пробки", "Отображение загруженности улиц и общая оценка пробок", "Traffic", false, ScreenHeight));
            OnBoardings.Add(new OnBoardingModel("Это мне нужно", "Без рекламы", "Пользуйся приложением без рекламы", "NoAds", false, ScreenHeight));
            // Only this last entry passes true, and it has an empty description.
            OnBoardings.Add(new OnBoardingModel("Продолжить", "Оформить Premium " + Environment.NewLine + "7 дней бесплатно", "", "Premium", true, ScreenHeight));
        }

        internal void InitHeights(double topPaddingPage, double bottomPaddingPage)
        {
            // Example: height 900 with paddings 44 and 34 gives 900-70-44-34 = 752.
            ScreenHeight = Application.Current.MainPage.Height - 70 - topPaddingPage - bottomPaddingPage;
        }
    }
}
