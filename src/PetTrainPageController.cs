/// <summary>
/// Pet training page: its button opens the training panel for the page's pet.
/// </summary>
public class PetTrainPageController : PetBasicPage
{
	// The pet model is hidden under the panel; the panel's close broadcasts the page refresh that shows it again.
	public void OnGoTrainPage()
	{
		SetPetActive(false);
		PetTrainController.Create(petInfo_);
	}
}
