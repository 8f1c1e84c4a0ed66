/*
 * An empty SearchBar subclass that adds no members or behavior.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace KransdarTransport.Custom
{
    public class CustomSearchBar : SearchBar
    {
    }
}
