/*
 * Runs a character picker where each CharacterBinding pairs a player type with a preview object,
 * and only the selected preview stays active. Start hides all previews and selects index 0. The
 * scroll handlers step the index by one, and each selection reports its player type to
 * GameRoot.Game and refreshes the arrows.
 */
using System;
using UnityEngine;

public class CharacterSelectScreen : MonoBehaviour 
{
	[Serializable]
	public class CharacterBinding
	{
		public GameManager.PlayerType playerType;
		public GameObject uiObject;
	}
	
	public CharacterBinding[] characters;
	
	public UIButton buttonLeft;
	public UIButton buttonRight;
    
    private int selectedObjectIndex;
	
	public UILabel bestScoreLabel;
	public GameObject goButton;	
	public GameObject proButton;
	
	void Start () 
	{        
        foreach(var character in characters) {
            character.uiObject.SetActive(false);
        }
		
        // -1 marks that nothing is selected yet, so the first SelectObject call has no preview to
        // hide.
        selectedObjectIndex = -1;
        SelectObject(0);
	}
	
	void Update () {
	}
    
    private void SelectObject(int index) {
		if (selectedObjectIndex != -1)
		{
        	characters[selectedObjectIndex].uiObject.SetActive(false);
		}
        selectedObjectIndex = index;
		CharacterBinding data = characters[selectedObjectIndex];
        data.uiObject.SetActive(true);
        GameRoot.Game.SelectCharacter(data.playerType);
        UpdateArrows();
		
		bool isLocked = false;
		goButton.SetActive(isLocked == false);
		proButton.SetActive(isLocked == true);
    }
    
    private void UpdateArrows() {
        // Each arrow is disabled at its end of the list: with three characters, index 0 disables
        // left and index 2 disables right.
        buttonLeft.isEnabled = ( selectedObjectIndex != 0 );
        buttonRight.isEnabled = ( selectedObjectIndex < characters.Length - 1 );
    }
    
    public void OnScrollLeft() {
        if ( selectedObjectIndex > 0 ) {
            SelectObject( selectedObjectIndex - 1 );
        }
    }
    
    public void OnScrollRight() {
        if ( selectedObjectIndex < characters.Length - 1 ) {
            SelectObject( selectedObjectIndex + 1 );
        }
    }
}
