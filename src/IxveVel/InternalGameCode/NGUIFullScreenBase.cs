/*
 * Base for the singleton screen wrappers. Each subclass names its root object, and this class
 * shows or hides that object through its active flag and finds children by path.
 */
using IxveVel.InternalGameCode.Utils;
using IxveVel.Public;
using UnityEngine;

namespace IxveVel.InternalGameCode
{
    public abstract class NGUIFullScreenBase
    {
        protected abstract GameObject MyGameObject { get; }

        protected NGUIFullScreenBase() { }

        public bool IsInitialized
        {
            // False while the subclass's object is null.
            get { return MyGameObject != null; }
        }

        public virtual void OpenUI()
        {
            DebugUtils.AssertWarning(!IsUIOpened, "UI screen should not be opened at this point!");
            MyGameObject.SetActive(true);
            // Tweeners are reset after activation so the screen's animations start over on each
            // opening.
            AnimUtils.ResetTweeners(MyGameObject);
        }

        public virtual void CloseUI()
        {
            DebugUtils.AssertWarning(IsUIOpened, "UI screen should be opened at this point!");

            MyGameObject.SetActive(false);
        }

        public bool IsUIOpened
        {
            // activeSelf reads the object's own flag, so a screen counts as open even when a
            // parent is inactive.
            get { return MyGameObject.activeSelf; }
        }

        public GameObject GetObject(string name)
        {
            return MyGameObject.transform.Find(name).gameObject;
        }
    }
}
