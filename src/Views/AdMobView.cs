/*
 * A view with no logic of its own that only carries an ad unit id string as a bindable property.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
namespace KransdarTransport.Views
{
    public class AdMobView:View
    {
        public string AdUnitId
        {
            get => (string) GetValue(AdUnitIdProperty);
            set => SetValue(AdUnitIdProperty, value);
        }

        /// <summary>
        /// The default is an empty string, and the one-way mode lets values flow from a binding
        /// source into this view only.
        /// </summary>
        public static readonly BindableProperty AdUnitIdProperty = BindableProperty.Create(
            propertyName: "AdUnitId",
            returnType: typeof(string),
            declaringType: typeof(AdMobView),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.OneWay
        );
    }
}
