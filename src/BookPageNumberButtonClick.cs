/*
 * A page-number label that shows which pages hold found species and flips the open book to its
 * page when clicked. In the BookApp scene it drives BookAppManager; elsewhere it drives
 * AnimateBookPanel. OnEnable lights the label white when any of the page's twelve species is in
 * the current book's speciesID, or always in the BookApp scene; otherwise it is dark grey.
 */
using UnityEngine;
using System.Collections.Generic;

public class BookPageNumberButtonClick : MonoBehaviour {

	public int pageNumber;

	void OnEnable(){

		List<string> allSpeciesInBook = MonsterParameterLocalData.Instance.GetSpeciesDataList();
		
		bool isAlreadyFound = false;
		if(Application.loadedLevelName.Contains("BookApp")){
			isAlreadyFound = true;
		}
		else{
			for(int i = 0; i < 12; i ++){
				// With 40 species, page 4 starts at index 36 and stops after four checks.
				if((pageNumber - 1 ) * 12 + i >= allSpeciesInBook.Count){
					break;
				}
				if(AnimateBookPanel.Instance.currentBook.speciesID.Contains(allSpeciesInBook[ (pageNumber - 1 ) * 12 + i])){
					isAlreadyFound = true;
				}
			}
			
		}

		if(isAlreadyFound){
			gameObject.GetComponent<UILabel>().color = new Color(1F,1F,1F,1F);
		}
		else{
			gameObject.GetComponent<UILabel>().color = new Color(0.2F,0.2F,0.2F,1F);
		}
	}

	/// <summary>
	/// A higher page plays ChangePage forward and a lower one plays it backwards from its end; the
	/// same page does nothing. The fill coroutine runs on this button, so it stops if the button is
	/// disabled or destroyed.
	/// </summary>
	void OnClick(){



		if(Application.loadedLevelName.Contains("BookApp")){

			BookReference bookReference = BookAppManager.Instance.centerOnChild.centeredObject.GetComponent<BookReference>();
			
			Animation anim = bookReference.bookOpenAnimation;

			
			if(BookAppManager.Instance.currentPageIndex > pageNumber){
				anim["ChangePage"].speed = -1.0F;
				anim["ChangePage"].time = anim["ChangePage"].length;
				anim.Play("ChangePage");

				StartCoroutine(BookAppManager.Instance.ShowMonsterPrefab(pageNumber));
			}
			
			if(BookAppManager.Instance.currentPageIndex < pageNumber){
				anim["ChangePage"].speed = 1.0F;
				anim["ChangePage"].time = 0;
				anim.Play("ChangePage");

				StartCoroutine(BookAppManager.Instance.ShowMonsterPrefab(pageNumber));
			}


		}
		else{

			BookReference bookReference = AnimateBookPanel.Instance.centerOnChild.centeredObject.GetComponent<BookReference>();
			
			Animation anim = bookReference.bookOpenAnimation;
			
			if(AnimateBookPanel.Instance.currentPageIndex > pageNumber){
				anim["ChangePage"].speed = -1.0F;
				anim["ChangePage"].time = anim["ChangePage"].length;
				anim.Play("ChangePage");
				
				StartCoroutine(AnimateBookPanel.Instance.ShowMonsterPrefab(pageNumber));
			}
			
			if(AnimateBookPanel.Instance.currentPageIndex < pageNumber){
				anim["ChangePage"].speed = 1.0F;
				anim["ChangePage"].time = 0;
				anim.Play("ChangePage");
				
				StartCoroutine(AnimateBookPanel.Instance.ShowMonsterPrefab(pageNumber));
			}

		}

	}
}
