/*
 * Stores the save name picked for overwriting. When Overwrite is clicked, it saves the current
 * game under that name and closes the main-menu popup.
 */
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public class OverwriteSaveGame : MonoBehaviour
    {
        private string fileName;

        public void SetFileNameAndOverwriteSaveGame(string _fileName)
        {
            fileName = _fileName;
        }

        public void Overwrite()
        {
            GameManager.Instance.Serializer.SaveGame(fileName);
            HUDGeneral.RootGameObject.GetComponent<HUDMainMenu>().ClosePopup();
        }
    }
}
