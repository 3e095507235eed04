/*
 * Runs the character selection panel. It pages through the children of one parent transform and
 * shows one character at a time. It sets the select button's caption and price box from the saved
 * selection and the unlock state. Tapping a character either saves it as selected or starts a
 * purchase for pages 1 and 2, and the result comes back through InventoryController.OnPurchase
 * while the component is enabled. Show slides the panel in from a given position, and CloseSelf
 * slides the same grandchild RectTransform back there before destroying the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

namespace RALSALIO
{

	public class CharacterSelectionScreen : MonoBehaviour {

        private const int CHARACTER_1_TO_BE_UNLOCKED_FROM_IN_APP = 1;
        private const int CHARACTER_2_TO_BE_UNLOCKED_FROM_IN_APP = 2;

        #region Inspector Varibles
        [SerializeField] Text selectButtonTitle; [SerializeField] Text selectButtonInnerTextTitle; // Select button title
		[SerializeField] private Transform characterTransforms;  // Parent transform containg all characters
        [SerializeField] private RectTransform prevButton;
		#endregion

		#region  Member Varibles
		private PositionType cameFrom;
		/// <summary>
		/// Index of the visible child under characterTransforms; it is also the value saved as the
		/// selected character, so the child order must match the character numbering.
		/// </summary>
		private int currentPage = 0; // index of character in our chracter list
		private static System.Action dt;
        #endregion

        public event System.Action OnTapClose;

		void Start ()
        {
            // When we init this first time we  need to check for last selected Character

            if (currentPage == MyPrefs.GetSelectedCharacter())
            {
                selectButtonTitle.text = "Selected ";
            } else
            {
                selectButtonTitle.text = "Select Character";
            }
        
            // We don't want Prew button here
            if (currentPage <= 0) {
				prevButton.gameObject.SetActive (false);
			}
        }

        #region Unity CallBacks
        private void OnEnable ()
		{
			AdController.SharedInstance().HideAdmobBanner ();

            // Paired with the removal in OnDisable so a disabled or destroyed panel stops reacting
            // to purchase results.
            InventoryController.OnPurchase += this.InventoryController_OnPurchase;

		}

		private void OnDisable()
		{
			// The implicit Unity bool check skips re-showing the banner when the ad controller
			// object no longer exists.
			if (AdController.SharedInstance()) {
				AdController.SharedInstance().ShowAdmobBanner ();
			}
			InventoryController.OnPurchase -= this.InventoryController_OnPurchase;
		}
        #endregion

        #region  In App Purchase

        private void InventoryController_OnPurchase(PurchaseStatus status, Dictionary<InventoryExtraKey, object> extras)
        {
            if (status == PurchaseStatus.FAILED)
            {
                // show error pop up

                string err = extras[InventoryExtraKey.EXTRA_ERROR_STRING] as string;
                Dialogue d = Dialogue.InstantiateInfoDialogue();
                d.SetDescription(err);

            }
            else // Purchase successfull
            {
                //  Get the purchase ID to show right description and make sure it's right Dinosaur 1 or 2
                string product_ID = extras[InventoryExtraKey.EXTRA_PURCHASE_ID] as string;
                // Only these two product IDs unlock a character here, and any other successful
                // purchase is ignored. The page saved is whichever one is visible when the result
                // arrives.
                if(product_ID == "com.calderel.tigersimulatorfree.character1" || product_ID == "com.calderel.tigersimulatorfree.character2")
                {
                    // Show msg to user
                    Dialogue d = Dialogue.InstantiateInfoDialogue();
                    d.SetDescription("Congratulations! Dinosaur is unlocked.");

                    // save this character into player pref 
                    MyPrefs.SetSelectedCharacter(this.currentPage);

                    // change title
                  
                    selectButtonTitle.text = "Selected ";
                    selectButtonInnerTextTitle.transform.parent.gameObject.SetActive(false);
                }
            }
        }

        #endregion

        #region Inspector Methods

        public void OnClickCharacter (RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
            // Target is locked

            if(currentPage == 1 && !InventoryController.isCharacter1UnLocked())
            {
                InventoryController.PurchaseCharacter1();
            }
            else if(currentPage == 2 && !InventoryController.isCharacter2UnLocked())
            { // we need to buy new 
                InventoryController.PurchaseCharacter2();
            } else
            {
                // We alredy have to buy this Character
                MyPrefs.SetSelectedCharacter (this.currentPage);
                // change title
                selectButtonTitle.text = "Selected ";
                selectButtonInnerTextTitle.transform.parent.gameObject.SetActive(false);

            }
			
		}

		public void OnClickNextButton (RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);


			int pageCount = characterTransforms.childCount;
			// With three children, for example, pages run 0 to 2, and tapping Next on page 2 shows
			// the closing dialog instead of advancing.
			if (currentPage < pageCount - 1) {
				int prevPage = currentPage;
				
                this.currentPage++;

                this.prevButton.gameObject.SetActive(true);
                // animate .... 
                SwitchPage(prevPage, this.currentPage);

			} else {
				Dialogue.InstantiateInfoDialogue ()
				.SetDescription ("Thanks for playing Dinosaur Simulator\nMore Characters are COMING SOON ....").SetOnClickOkay (() => {

					// When ShowAppRater returns false, a fullscreen ad is tried instead.
					if (SceneController.ShowAppRater (false) == false) {

						//If rater not shown... then try to show an ad anyway.
						AdController.SharedInstance ().ShowBestFullscreenAdWithProbability ();
					}
				});
			}
		}

		public void OnClickPrevButton (RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);

			if (currentPage > 0) {
				int prevPage = currentPage;
				this.currentPage--;
				// Hides the tapped button, rt, once page 0 is reached; OnClickNextButton turns
				// prevButton on again.
				if (currentPage <= 0) {
					rt.gameObject.SetActive (false);
				}
				// animate .... 
				SwitchPage (prevPage, this.currentPage);
			}
		}

		private void SwitchPage (int prevPage, int nextPage)
		{
			characterTransforms.GetChild (prevPage).gameObject.SetActive (false);
			characterTransforms.GetChild (nextPage).gameObject.SetActive (true);


			// Animation Part 
			float animationTime = 0.5f;
            // Kill PRev Animations
            selectButtonInnerTextTitle.DOKill ();
			// Killing the tweens first stops a still-running DOText from an earlier fast switch
			// from writing over the cleared text, and clearing lets the new DOText type in from
			// empty.
			selectButtonInnerTextTitle.text = string.Empty;

			selectButtonTitle.DOKill ();
			selectButtonTitle.text = string.Empty;


			// The price box is turned on by default and hidden again in the two branches that need
			// no purchase, so only locked characters show it.
			selectButtonInnerTextTitle.transform.parent.gameObject.SetActive (true);

			// It is alredy selected Character
			if (nextPage == MyPrefs.GetSelectedCharacter()) {
                selectButtonInnerTextTitle.transform.parent.gameObject.SetActive(false);
				// The saved selection is checked before the unlock state, so a selected page shows
				// "Selected " even when it is also unlocked.
				selectButtonTitle.DOText ("Selected ", animationTime);
			}
            // It is an unlocked Character, nothing to purchase from in app
            else if(nextPage == 0 || (nextPage == 1 &&  InventoryController.isCharacter1UnLocked()) || (nextPage == 2 && InventoryController.isCharacter2UnLocked()))
            {
                selectButtonInnerTextTitle.transform.parent.gameObject.SetActive(false);
                selectButtonTitle.DOText("Select Dinosaur ", animationTime);
            }
            else // Have to purchase from in app 
            {// it is locked
                selectButtonInnerTextTitle.DOText("$0.99", animationTime);
                selectButtonTitle.DOText("Unlock Dinosaur ", animationTime);
            }



		}

		public void OnClickCloseButton (RectTransform rt)
		{
			SoundController.PlayButtonSound ();
			AdController.SharedInstance().ShowBestFullscreenAdWithProbability();
			// Removing the Button stops further taps from starting a second close animation and a
			// second callback.
			Destroy (rt.GetComponent<Button> ());
			rt.DOShakeScale (0.5f, 0.1f, 10, 90);
			CloseSelf (cameFrom);
			if (OnTapClose != null) {
				OnTapClose ();
			}
		}

		private void CloseSelf (PositionType to)
		{
			base.transform.GetChild (0).GetChild (0)
			.GetComponent<RectTransform> ()
			.DOAnchorPos3D (SceneController.GetPosition (to), 0.5f)
			.SetEase (Ease.Linear).OnComplete (() => {
				Destroy (gameObject, 1);
			});
		}

        #endregion

        public void Show (System.Action callback, PositionType from)
		{
			this.cameFrom = from;
			// Plain assignment replaces any earlier subscribers, so only this callback runs on
			// close.
			OnTapClose = callback;
			gameObject.SetActive (true);
			// Snaps the panel to the start position and then tweens it to the origin, so it slides
			// in from where it came; CloseSelf later returns it to that same position.
			this.transform.GetChild (0).GetChild (0)
			.GetComponent<RectTransform> ().anchoredPosition3D = SceneController.GetPosition (from);
			this.transform.GetChild (0).GetChild (0)
			.GetComponent<RectTransform> ()
			.DOAnchorPos3D (new Vector3 (0, 0, 0), 0.5f).SetEase (Ease.Linear);
		}
	}
}
