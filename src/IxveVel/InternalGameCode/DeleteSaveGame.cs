/*
 * Handles deleting a save file from the menu. A delete button next to a save registers a click
 * handler that opens the confirmation modal. The handler copies that save's name onto the
 * DeleteSaveGame of the modal's yes button and fills in the question text. Delete on the yes
 * button then removes the file through GameSerializer and hides the modal. A single space in
 * _fileName means no file is set.
 */
using UnityEngine;
using UnityEngine.UI;
using IxveVel.InternalGameCode.Serialization;

namespace IxveVel.InternalGameCode
{
    public class DeleteSaveGame : MonoBehaviour
    {
        private string _fileName = " ";
        private MenuManager _menuManager;

        private void Start()
        {
            _menuManager = GameObject.Find("Menu Manager").GetComponent<MenuManager>();
            // Buttons under "Button Panel", such as the modal's yes button, skip this step. They
            // receive their name through SetFileNameToDelete.
            if (transform.parent.name != "Button Panel") // if not the general delete button
            {
                _fileName = transform.parent.GetComponentInChildren<LoadButton>().saveGameName;
                InitScript();
            }
        }

        private void InitScript()
        {
            var button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(() => { OnclickDeleteSaveFile(); });
            }
        }

        public void SetFileNameToDelete(string fileName)
        {
            _fileName = fileName;
        }

        public void OnclickDeleteSaveFile()
        {
            // An empty name or the single-space marker does nothing, so a button with no save
            // attached opens no dialog.
            if (_fileName != string.Empty && _fileName != " ")
            {
                _menuManager.modalPanelDelete.SetActive(true);

                //store file name to delete on confirmation
                SetFileNameToDelete(transform.parent.GetComponentInChildren<LoadButton>().saveGameName);
                // The modal's child paths must exist, or FindChild returns null.
                var deleteObject = _menuManager.modalPanelDelete.transform.FindChild("Dialogue Panel/Button Panel/ButtonYes").gameObject.GetComponent<DeleteSaveGame>();
                deleteObject.SetFileNameToDelete(_fileName);
                //populate label
                _menuManager.modalPanelDelete.transform.FindChild("Dialogue Panel/Question Panel/Text").GetComponent<Text>().text =
                    string.Format("Delete Save file {0}?", transform.parent.GetComponentInChildren<LoadButton>().saveGameName);
            }
        }


        public void Delete()
        {
            //Delete save file
            GameSerializer.DeleteGame(GeneralConfig.GenerateSaveFileName(_fileName));
            // The modal is hidden only after the delete call returns.
            _menuManager.modalPanelDelete.SetActive(false);
        }
    }
}
