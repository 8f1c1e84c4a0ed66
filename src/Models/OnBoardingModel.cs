/*
 * Holds the button text, title, description, image and height for one onboarding screen;
 * IsFinalScreen marks the last screen of the sequence.
 */
namespace KransdarTransport.Models;

public class OnBoardingModel
{
	public OnBoardingModel(string buttonText, string title, string description, string imageSource, bool isFinalScreen, double screenHeight)
	{
		ButtonText = buttonText;
		Title = title;
		Description = description;
		ImageSource = imageSource;
		IsFinalScreen = isFinalScreen;
		ScreenHeight = screenHeight;
	}
	public string ButtonText { get; set; }

	public string Title { get; set; }

	public string Description { get; set; }

	public string ImageSource { get; set; }

	public bool IsFinalScreen { get; set; }

	public double ScreenHeight { get; set; }
}
