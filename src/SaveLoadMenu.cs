/*
 * Drives a save/load window. Start finds the three child buttons by name, hooks the OK button to
 * SaveGame or LoadGame depending on state, and hooks the Delete button to DeleteSavedGame. Each
 * action reads the slot from the first checked checkbox through getSelectedID and may open a
 * confirmation dialog; the dialog's delegate calls the matching Do method with the user's answer.
 * That method then acts through SaveLoad or switches to the loading scene. _saveId carries the
 * chosen slot from SaveGame to DoSaveGame across the confirmation, while load and delete read the
 * checkboxes again once confirmed.
 */
using UnityEngine;

/**
 * Attach this to SaveLoad window prefab's root gameObject.
 * Children of the window must be named 'OKButton', 'DeleteButton' and 'CancelButton' respectively.
 * 
 * This class provides functionality for save and load windows. 
 * 'state-variable' decide how the window behaves when clicking 'OK' (Load or Save).
 * 
 **/
public class SaveLoadMenu : MonoBehaviour {
	    /// <summary>
	    /// Set in the inspector; read in Start to pick the OK handler and in getSelectedID to
	    /// reject empty slots when loading.
	    /// </summary>
	    public State state;
		private Transform _okButton = null;
		private Transform _deleteButton = null;
		private Transform _cancelButton = null;
		
		/// <summary>
		/// Compared with the loaded level to choose the layout and to decide whether loading asks
		/// for confirmation first.
		/// </summary>
		private string _mainMenuSceneName = "2_MainMenu";  
		
		/// <summary>
		/// Slot picked in SaveGame and kept until DoSaveGame runs; reset to 0 after saving or
		/// cancelling.
		/// </summary>
		private int _saveId = 0;
		/// <summary>
		/// Overwrite dialog, kept so DoSaveGame can destroy it once the user has answered.
		/// </summary>
		private GameObject _confirmationDialog;
		
		private GameObject _panel = null;
	
	public enum State {
			Save,
			Load
		};
	
	void Start () {

			_okButton = transform.FindByName("OKButton", true, false);
			_deleteButton = transform.FindByName("DeleteButton", true, false);
			_cancelButton = transform.FindByName("CancelButton", true, false);

			// If any button is missing, Start returns before wiring any handler and before
			// setLayout, so the window does nothing on click.
			if(_okButton == null) {
				Debug.Log("No Transform called 'OKButton' found from Load game -window's children. Please add it to LoadMenu-prefab.");
				return;
			}
			if(_deleteButton == null) {
				Debug.Log("No Transform called 'DeleteButton' found from Load game -window's children. Please add it to LoadMenu-prefab.");
				return;
			}
			if(_cancelButton == null) {
				Debug.Log("No Transform called 'CancelButton' found from Load game -window's children. Please add it to LoadMenu-prefab.");
				return;
			}
		
			if(state == State.Load) {
				UIEventListener.Get(_okButton.gameObject).onClick += LoadGame;
			}
		else {
				UIEventListener.Get(_okButton.gameObject).onClick += SaveGame;
			}
			UIEventListener.Get(_deleteButton.gameObject).onClick += DeleteSavedGame;

			setLayout();
		}
	
	private void setLayout() {
			// In the main menu scene the window's background, headline and cancel button are
			// hidden and the window is anchored left; in other scenes only the main menu
			// background is hidden, if one is found.
			if (Application.loadedLevelName == _mainMenuSceneName) {
				GameObject _bg = GameObject.Find("background");
				GameObject _headline = GameObject.Find("Headline");
				// GameObject.Find searches the whole scene for an active object with this name;
				// this local is separate from the field set in Start.
				GameObject _cancelButton = GameObject.Find("CancelButton");
				_panel = GameObject.Find("LoadMenuPanel");
			
				NGUITools.SetActive(_bg, false);
				NGUITools.SetActive(_headline, false);
				NGUITools.SetActive(_cancelButton, false);
				
				UIAnchor _anchor = gameObject.GetComponent<UIAnchor>();
				_anchor.side = UIAnchor.Side.Left;

				// Invoke defers panelLocation by a tiny delay instead of calling it directly, so
				// the position is applied after setLayout and Start have returned.
				Invoke("panelLocation", 0.001f);
			}
			else {
				GameObject _mainMenuBg = GameObject.Find("MainMenuBackground");
				if (_mainMenuBg != null) {
					NGUITools.SetActive(_mainMenuBg, false);
				}
			}
			
		}
		
		private void panelLocation() {
			// _panel is only assigned in the main menu branch of setLayout, which is the only
			// place this is scheduled.
			_panel.transform.localPosition = new Vector3(300f, 0f, 0f);
		}
	
	private void SaveGame(GameObject go) {
			// Example: a checked slot 2 that holds a save opens the overwrite dialog; an empty
			// slot 2 saves at once; no usable checked slot gives -1 and an error window.
			_saveId = getSelectedID();
		
			//If no checkbox is selected
			if(_saveId == -1) {
				MessageWindow window = GUIHelper.Instance.CreateMessageWindow(Language.Get("ERROR_SAVELOAD_NOTHING_SELECTED_TEXTBODY", "ErrorMessages") as string, Language.Get("ERROR_SAVELOAD_NOTHING_SELECTED", "ErrorMessages") as string, Language.Get("DM_ERROR_BUTTON") as string, false);
				window.ShowMessage(true);
			}
		//If selected file doesn't exist, save immediately, otherwise ask for confirmation before overwriting existing save.
			else if(SaveLoad.DoesSlotContainSaveGame(_saveId)) {
				// The dialog later calls DoSaveGame with true or false, so _saveId must stay
				// unchanged until then.
				ConfirmDialog.ConfirmDialogActionDelegate confirmationResult = new ConfirmDialog.ConfirmDialogActionDelegate(DoSaveGame);
				_confirmationDialog = GUIHelper.Instance.CreateConfirmDialog(confirmationResult, Language.Get("MAINMENU_SAVEGAME_OVERWRITE_HEADLINE", "Dialogs") as string, Language.Get("MAINMENU_SAVEGAME_OVERWRITE_MESSAGE", "Dialogs") as string, Language.Get("MAINMENU_SAVEGAME_OVERWRITE_OK", "Dialogs") as string, Language.Get("MAINMENU_SAVEGAME_OVERWRITE_CANCEL", "Dialogs") as string);
			}
			else {
				DoSaveGame(true);
			}
		}
	
	private void DoSaveGame(bool doSave) {
			//Close possible confirmation dialog.
			if(_confirmationDialog != null) {
				Destroy(_confirmationDialog);
				_confirmationDialog = null;
			}
			//If user cancels save operation, do nothing. Otherwise continue saving.
			if(doSave == false) {
				_saveId = 0;
				return;
			}
			else {
				// Success or failure is read from result.isSuccess and result.errorMessage below,
				// after the window has been hidden.
				SaveLoad.ReturnPackage result = SaveLoad.WriteSave(_saveId);
				//Close window regardless of save success.
				NGUITools.SetActive(this.gameObject, false);
				//Reset save id in case user tries to save again in the same window.
				_saveId = 0;
			
				if (result.isSuccess == false) {
					MessageWindow window = GUIHelper.Instance.CreateMessageWindow(result.errorMessage as string, Language.Get("MAINMENU_SAVEGAME_FAILED_HEADLINE", "Dialogs") as string, Language.Get("MAINMENU_SAVEGAME_FAILED_OK", "Dialogs") as string, true);
					window.ShowMessage(true);
				}
			}
		}
	
	//Load game when 'OKButton' is pressed
		private void LoadGame(GameObject go) {
			int id = getSelectedID();
			if(id == -1) {
				MessageWindow window = GUIHelper.Instance.CreateMessageWindow(Language.Get("ERROR_SAVELOAD_NOTHING_SELECTED_TEXTBODY", "ErrorMessages") as string, Language.Get("ERROR_SAVELOAD_NOTHING_SELECTED", "ErrorMessages") as string, Language.Get("DM_ERROR_BUTTON") as string, false);
			window.ShowMessage(true);
			}
			else {
				ConfirmDialog.ConfirmDialogActionDelegate confirmationResult = new ConfirmDialog.ConfirmDialogActionDelegate(DoLoadGame);
				//If game is loaded from inGameMenu, ask for confirmation. Load immediately if game is loaded from main menu
				if (Application.loadedLevelName != _mainMenuSceneName) {
				    GUIHelper.Instance.CreateConfirmDialog(confirmationResult, Language.Get("MAINMENU_LOADGAME_LOAD_HEADLINE", "Dialogs") as string, Language.Get("MAINMENU_LOADGAME_LOAD_MESSAGE", "Dialogs") as string, Language.Get("MAINMENU_LOADGAME_LOAD_OK", "Dialogs") as string, Language.Get("MAINMENU_LOADGAME_LOAD_CANCEL", "Dialogs") as string);
				}
				else {
					DoLoadGame(true);
				}
			}
		}
	
	private void DoLoadGame(bool doLoad) {
		if(doLoad) {
           
			// Unpauses without showing the pause menu before the scene switch; skipped when no
			// PauseMenu instance exists.
			if (PauseMenu.Instance != null) {
				PauseMenu.Instance.SetPauseWithoutMenu(false);
			}
            
			// The slot is read from the checkboxes again at this point rather than from a stored
			// value.
			AssetController.Instance.GameToLoad = getSelectedID();
            AssetController.Instance.BackToMainMenu = true;
			AssetController.Instance.PreviousScene = Application.loadedLevelName;
			// The Loading scene is opened next, with DispatchData naming the scene to continue to
			// and AssetController carrying the slot and the scene left behind.
			DispatchData.Instance.LevelToLoad = "3_ManagementMode";
			
			Application.LoadLevel("Loading");
          
        }
	}
	
	private void DeleteSavedGame(GameObject go) {
			// In Load state an empty slot yields -1, so nothing happens; in Save state an empty
			// slot still gets the delete confirmation.
			if (getSelectedID() >= 0) {
				ConfirmDialog.ConfirmDialogActionDelegate confirmationResult = new ConfirmDialog.ConfirmDialogActionDelegate(DoDeleteSavedGame);
				GUIHelper.Instance.CreateConfirmDialog(confirmationResult, Language.Get("MAINMENU_LOADGAME_DELETE_HEADLINE", "Dialogs") as string, Language.Get("MAINMENU_LOADGAME_DELETE_MESSAGE", "Dialogs") as string, Language.Get("MAINMENU_LOADGAME_DELETE_OK", "Dialogs") as string, Language.Get("MAINMENU_LOADGAME_DELETE_CANCEL", "Dialogs") as string);
			}
		}
	
	private void DoDeleteSavedGame(bool doDelete) {
			if(doDelete) {
				// The slot is read again here, when the user confirms.
				SaveLoad.RemoveSavedGame(getSelectedID());
			}
		}
	
	//Searches for selected chechbox and returns id of that checkbox. Returns -1 if none has been selected.
		private int getSelectedID() {
			// -1 means no usable selection; every caller tests for it.
			int id = -1;

			UICheckbox[] checkboxes = GetComponentsInChildren<UICheckbox>();
			foreach(UICheckbox checkbox in checkboxes) {
				if(checkbox.isChecked) {
					// The slot id comes from a LoadItem on the checkbox's parent; checked boxes
					// without one are skipped and the search goes on.
					LoadItem li = checkbox.transform.parent.GetComponent<LoadItem>();
					if(li) {
						id = li.Id;
						// Loading needs an existing save: a checked slot 3 with no save gives -1
						// in Load state but 3 in Save state.
						if(state == State.Load && !li.HasSavedGame) {
							id = -1;
						}
						// Stops at the first checked box that has a LoadItem, so at most one slot
						// is returned.
						break;
					}
				}
			}
			return id;
		}
}
