 using UnityEngine;

public class ChapterPanel : MonoBehaviour
{
	/// <summary>
	/// One-based; the chapters list is indexed at chapterNumber - 1.
	/// </summary>
	public int chapterNumber;
	
	public UISprite padlock;

	// Use this for initialization
	void Start ()
	{
		this.Refresh ();
	}
	
	public void Refresh()
	{
		if(this.padlock != null)
			this.padlock.enabled = !LevelDirector.instance.chapters[this.chapterNumber - 1].unlocked;
	}

	void OnClick ()
	{
		// click on unlocked chapter to go there
		if(LevelDirector.instance.chapters[this.chapterNumber - 1].unlocked)
		{
			// Only unlocked chapters are entered; locked ones always lead to a purchase offer.
			Menu.instance.SendMessage("OnSelectChapter", this.chapterNumber);
		}
		else
		{// offer to buy
			// if previous chapter null or previous chapter unlocked offer to buy this individual chapter
			if(LevelDirector.instance.chapters[this.chapterNumber - 2] == null || LevelDirector.instance.chapters[this.chapterNumber - 2].unlocked)
			{
				Menu.instance.ShowConfirmationWindow(
					"Would you like to buy this chapter from the Google Play Store?",
					"NO",
					"YES",
					delegate {
						// Chapter 5 is offered only on its own, without the buy all choice.
						if(this.chapterNumber == 5)
						{
							// Product ids are "chapt" followed by the chapter number, and
							// "chapt_all" for the bundle.
							Shop.instance.PurchaseProduct("chapt" + this.chapterNumber);
						}
						else
						{
							Menu.instance.ShowConfirmationWindow(
								"Buying all the chapters now is cheaper than buying them all one by one. Would you like to buy them all?",
								"BUY\nONE",
								delegate{
									Shop.instance.PurchaseProduct("chapt" + this.chapterNumber);
								},
								"BUY\nALL",
								delegate{
									Shop.instance.PurchaseProduct("chapt_all");
								});
						}
					});	
			}
			else
			{// if previous chapter locked offer to buy all chapters, and tell player they cannot buy this particular chapter due to a lock
				// A chapter whose predecessor is locked cannot be bought alone, only through the
				// bundle.
				Menu.instance.ShowConfirmationWindow(
					"Chapter " +  this.chapterNumber + " can not be purcahsed before chapter " + (this.chapterNumber - 1) + ".\n" +
					"But you can buy all the chapters simultaneously if you wish?",
					"NO",
					"BUY\nALL",
					delegate {
						Shop.instance.PurchaseProduct("chapt_all");
					});	
			}
		}
	}
}
