/*
 * Loads news from the API and appends each item to AllTransaportNews, creating the collection on
 * first use; IsLoading is true during the load.
 */
using KransdarTransport.Helpers;
using Microsoft.Maui.Graphics;
using System.Collections.ObjectModel;

namespace KransdarTransport.ViewModels
{
    public class NewsViewModel : BaseViewModel
    {

        public ObservableCollection<Models.News> AllTransaportNews { get; set; }

        public bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public async Task Load()
        {
            IsLoading = true;

            var allNews = await API.LoadNews();
            // Items are appended after any already present; the collection is never cleared here.
            if (AllTransaportNews == null)
            {
                AllTransaportNews = new ObservableCollection<Models.News>();
            }

            foreach (var news in allNews)
            {
                AllTransaportNews.Add(news);
            }

            // The collection change is raised on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                OnPropertyChanged(nameof(AllTransaportNews));
            });

            IsLoading = false;
        }
    }

}
