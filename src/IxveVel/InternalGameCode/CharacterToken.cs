/*
 * Shows one character as a clickable portrait on a host, with injury, selection and task-icon
 * sprites layered over the face and sorted just above it. Setup must run before Update or
 * UpdateIndexInGroup, because both read the child renderers it creates. A left press arms a
 * possible drag. Moving past dragSensitivity, or leaving the collider while armed, calls
 * StartDrag, which begins a drag through GameManager only when the shared CharacterTokenSelector
 * holds a selection. TutorialManager.CanSelectCharacter gates every selection change and every
 * mouse handler except hover and exit.
 */
using System;
using UnityEngine;
using IxveVel.Public;

namespace IxveVel.InternalGameCode
{
    public class CharacterToken : BaseCharacterHostToken
    {
        bool _isSelected = false;

        /// <summary>
        /// The setter ignores any write, including a deselect, while the tutorial forbids selecting
        /// this character, so reading back can differ from what was just assigned.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (TutorialManager.CanSelectCharacter(Character))
                    _isSelected = value;
            }
        }

        public CharacterStateInternal Character;
        Type _linkedTaskType;

        SpriteRenderer _selectedRenderer = null;
        SpriteRenderer _injurySpriteRenderer = null;
        SpriteRenderer _taskRenderer = null;


        /// <summary>
        /// Loaded once in a static initializer and shared by every token.
        /// </summary>
        static Sprite _injurySprite = Resources.Load<Sprite>("UI/InjuryOverlay");
        public static Sprite _selectedSprite = Resources.Load<Sprite>("UI/CharacterSelectionGreen");
        /// <summary>
        /// Compared against a squared pixel distance, so 10 means the mouse must move a little over
        /// 3.16 pixels before a drag starts.
        /// </summary>
        public static float dragSensitivity = 10f;

        public void Setup(CharacterStateInternal character, int baseSortingOrder, string sortingLayerName, CharacterTokenGroup group, int tmpIndexInGroup)
        {
            Character = character;

            {
                //Injury Swatch attached to transform of Character Token
                GameObject newInjurySprite = new GameObject("InjuryLayer");
                newInjurySprite.transform.parent = gameObject.transform;
                newInjurySprite.transform.localPosition = Vector3.zero;

                _injurySpriteRenderer = newInjurySprite.AddComponent<SpriteRenderer>();
                _injurySpriteRenderer.sprite = _injurySprite;
                _injurySpriteRenderer.sortingLayerName = sortingLayerName;
                _injurySpriteRenderer.transform.localScale = Vector3.one;
                // Starts fully transparent; Update sets its alpha from the character's missing HP.
                _injurySpriteRenderer.color = new Color(1f, 1f, 1f, 0);
            }

            {
                GameObject newSelectedSprite = new GameObject("SelectedSprite");
                newSelectedSprite.transform.parent = gameObject.transform;
                newSelectedSprite.transform.localPosition = Vector3.zero;

                _selectedRenderer = newSelectedSprite.AddComponent<SpriteRenderer>();
                _selectedRenderer.sprite = _selectedSprite;
                _selectedRenderer.sortingLayerName = sortingLayerName;
                _selectedRenderer.transform.localScale = Vector3.one;
                // Hidden until Update shows it according to IsSelected.
                _selectedRenderer.renderer.enabled = false;
            }
            
            SetupBase((character.FaceSprite), baseSortingOrder, sortingLayerName, group, tmpIndexInGroup);


            // Runs after SetupBase because placing the icon reads _renderer's bounds.
            UpdateTaskIcon();
        }

        public override void UpdateIndexInGroup(int newIndex)
        {
            base.UpdateIndexInGroup(newIndex);
            // Keeps a fixed stack above the face: injury +1, selection +2, task icon +3; with a
            // face order of 105 these become 106, 107 and 108.
            _injurySpriteRenderer.sortingOrder = _renderer.sortingOrder + 1;
            _selectedRenderer.sortingOrder = _renderer.sortingOrder + 2;
            if (_taskRenderer != null)
            {
                _taskRenderer.sortingOrder = _renderer.sortingOrder + 3;
            }
        }

        public override void Update()
        {
            base.Update();

            UpdateTaskIcon();
            _selectedRenderer.enabled = IsSelected;
            if (!TutorialManager.CanSelectCharacter(Character))
            {
                _renderer.color = Color.gray;
            }
            else
            {
                _renderer.color = Color.white;
            }
            // Alpha is the fraction of HP lost: with Combat 10 and CurrentHP 4 it is (10-4)/10 =
            // 0.6, and at full HP the overlay is invisible.
            _injurySpriteRenderer.color = new Color(1, 1, 1, (float)(Character.Stats.Combat - Character.CurrentHP) / (float)Character.Stats.Combat);
        }

        private void StartDrag()
        {
            // Dragging an unselected token replaces the whole selection with just this token.
            if (!IsSelected)
            {
                CharacterTokenSelector.Instance.ClearSelection();
                IsSelected = true;
            }

            // check if we have selected characters
            bool selectedCharactersExist = false;
            // The loop only tests whether the selector yields at least one token and stops at the
            // first.
            foreach (CharacterToken ct in CharacterTokenSelector.Instance.GetSelectedCharactersTokens())
            {
                selectedCharactersExist = true;
                break;
            }

            // Set false when nothing is selected, so a refused selection never leaves the selector
            // in drag mode.
            CharacterTokenSelector.Instance.IsDraggingCharacters = selectedCharactersExist;

            // only enable dragging if we actually have selected characters
            if (selectedCharactersExist)
            {
                GameManager.Instance.StartPeopleDrag();
            }
        }

        /// <summary>
        /// Deselects all tokens 
        /// </summary>
        /// <param name="clearSelection">Wether the selection should be cleared as well.</param>
        public static void StopDrag(bool clearSelection)
        {
            // Static because it acts only on the shared selector, not on any one token.
            if (clearSelection)
                CharacterTokenSelector.Instance.ClearSelection();

            CharacterTokenSelector.Instance.IsDraggingCharacters = false;
        }

        public override void ColliderMouseDown(ClickType clickType)
        {
            if (!TutorialManager.CanSelectCharacter(Character))
                return;
            
            if (clickType == ClickType.LeftClick)
            {
                // Only records where the press happened; the drag starts later in hover or exit,
                // so a press without movement stays a plain click.
                _mayStartDrag = true;
                _mayStartDragMouseLocation = Input.mousePosition;
            }

            base.ColliderMouseDown(clickType);
        }

        public override void ColliderMouseHover()
        {
            if (_mayStartDrag)
            {
                if ((_mayStartDragMouseLocation - Input.mousePosition).sqrMagnitude > (dragSensitivity))
                {
                    StartDrag();
                }
            }

            base.ColliderMouseHover();
        }

        public override void ColliderMouseClick(ClickType clickType)
        {
            if (!TutorialManager.CanSelectCharacter(Character))
                return;
            
            if (clickType == ClickType.RightClick)
            {
                //open character info
                AutoButton.ShowCharacterScreen(Character);
            }
            else
            {
                // keyboard buttons for multiple selection
                bool selectMultiple = false;
                bool selectSingle = true;

                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    selectMultiple = true;
                    selectSingle = false;
                }

                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                {
                    selectSingle = false;
                }

                // Plain click: other selected tokens are deselected, and if any existed this token
                // ends selected, otherwise it toggles; clicking the only selected token therefore
                // deselects it. Shift always selects this token, adding to the selection. Ctrl
                // toggles this token alone and leaves the others untouched.
                if (selectSingle)
                {
                    foreach (CharacterToken ct in CharacterTokenSelector.Instance.GetSelectedCharactersTokens())
                    {
                        if (ct != this)
                        {
                            selectMultiple = true;
                            ct.IsSelected = false;
                        }
                    }
                }

                if (selectMultiple)
                {
                    IsSelected = true;
                }
                else
                {
                    IsSelected = !IsSelected;
                }
            }

            base.ColliderMouseClick(clickType);
        }

        public override bool ColliderMouseUp(ClickType clickType)
        {
            if (!TutorialManager.CanSelectCharacter(Character))
                return false;
            
            // Disarms the pending drag so later hovers or an exit do not start one after release.
            _mayStartDrag = false;    
			
			return base.ColliderMouseUp(clickType);
        }
        
        bool _mayStartDrag = false;
        Vector3 _mayStartDragMouseLocation;

        public override void ColliderMouseExit()
        {
            // Exit events can arrive for a token that has already been destroyed, for example when
            // the host rebuilds its tokens.
            if (HasBeenDestroyed)
                return;

            // Leaving the collider with the drag still armed starts the drag whatever the distance
            // moved.
            if (_mayStartDrag)
            {
                StartDrag();
            }

            _mayStartDrag = false;

            base.ColliderMouseExit();
        }

        /// <summary>
        /// Asked of the hotspot on every read, so it always reflects the current assignment.
        /// </summary>
        public BaseMapTask Task { get { return MyHotspot.GetTaskForCharacter(Character); } }

        /// <summary>
        /// Updates the _taskRenderer (the icon of the current executed task of this character)
        /// </summary>
        public void UpdateTaskIcon()
        {
            // destroys renderer if null or type mismatch
            BaseMapTask t = Task;
            if (_taskRenderer != null)
            {
                // The icon is rebuilt only when the task's type changes; a new task of the same
                // type keeps the existing sprite.
                if (t == null || _linkedTaskType != t.GetType())
                {
                    Destroy(_taskRenderer.gameObject);
                    _taskRenderer = null;
                    _linkedTaskType = null;
                }
            }

            //Create renderer if null and task != null
            if (t != null && _taskRenderer == null)
            {
                float indexOffset = 0f;
                GameObject newTaskObject = new GameObject(t.GetType().Name);
                newTaskObject.transform.parent = gameObject.transform;
                _linkedTaskType = t.GetType();
                _taskRenderer = newTaskObject.AddComponent<SpriteRenderer>();
                _taskRenderer.sprite = t.TaskSprite;
                _taskRenderer.transform.localScale = Vector3.one * 0.15f;
                _taskRenderer.transform.localPosition = Vector3.zero;
                // Places the icon toward the face's lower right by bounds/2.7; a face 1 unit wide
                // and tall puts it about 0.37 right and 0.37 down.
                _taskRenderer.transform.Translate(_renderer.bounds.size.x / 2.7f, -_renderer.bounds.size.y / 2.7f, indexOffset);
                indexOffset -= 1f;
                _taskRenderer.sortingLayerName = gameObject.GetComponent<SpriteRenderer>().sortingLayerName;
                // Reapplies the sort orders so the new icon gets its +3 slot.
                UpdateIndexInGroup(_indexInGroup);
            }

            //Update colour
            if (_taskRenderer != null)
            {
                // t is non-null here, because the renderer survives only while a task exists;
                // disabled tasks show a dark grey icon.
                Color newColor = t.IsTaskEnabled() ? Color.white : new Color(0.2f,0.2f,0.2f);
                _taskRenderer.color = newColor;
            }
        }
    }
}
