// Stand-in for the Unity engine: the device side of the UI, what Unity's touch input module does
// for a finger on the screen. The host's typed commands and the tests call it (on the frame loop,
// e.g. through Engine.Post). A press on an object sends, as a touch does: PointerEnter (to the
// object and its parents), PointerDown (to the first object upwards that handles it); a drag sends
// BeginDrag once, then Drag; a release sends PointerUp, PointerClick (when the finger is still
// on the object), EndDrag (after a drag), PointerExit. Each event goes to the handler interfaces
// of the active, enabled components of the object (an EventTrigger runs its matching entries).
// There is no hit testing: the object is named, but it must be reachable (see Blocker). A slide
// moves a Slider's handle to a value.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class Pointer
    {
        class Press
        {
            public PointerEventData data;
            public Vector2 last;
            public List<GameObject> hovered;
        }

        static readonly Dictionary<GameObject, Press> s_Pressed = new Dictionary<GameObject, Press>(ReferenceEqualityComparer.Instance);

        /// <summary>A tap at the object's centre: press then release. A Button clicks (onClick runs when it is
        /// interactable and active), a Toggle flips. False when the object cannot be reached.</summary>
        public static bool Click(GameObject go)
        {
            if (go == null) return Refuse(go, "it does not exist");
            Vector2 centre = Centre(go);
            if (!Down(go, centre)) return false;
            Up(go, centre);
            return true;
        }

        /// <summary>A finger touches the object at a screen position.</summary>
        public static bool Down(GameObject go, Vector2 position)
        {
            string why = Blocker(go);
            if (why != null) return Refuse(go, why);
            if (Pressed(go) != null) Up(go, position);

            var e = new PointerEventData(EventSystem.current)
            {
                pointerId = FreeId(), position = position, pressPosition = position, delta = Vector2.zero,
                button = PointerEventData.InputButton.Left, eligibleForClick = true
            };
            var press = new Press { data = e, last = position, hovered = new List<GameObject>() };
            for (Transform t = go.transform; t != null; t = t.parent) press.hovered.Add(t.gameObject);
            s_Pressed[go] = press;
            Input.mousePosition = position;

            foreach (GameObject h in press.hovered) Execute<IPointerEnterHandler>(h, x => x.OnPointerEnter(e));
            e.pointerEnter = go;
            e.pointerPress = ExecuteHierarchy<IPointerDownHandler>(go, x => x.OnPointerDown(e)) ?? GetHandler<IPointerClickHandler>(go);
            e.pointerDrag = GetHandler<IDragHandler>(go);
            return true;
        }

        /// <summary>The finger pressed on the object moves to a screen position.</summary>
        public static bool Drag(GameObject go, Vector2 position)
        {
            Press press = Pressed(go);
            if (press == null) return Refuse(go, "it is not pressed");
            PointerEventData e = Move(press, position);
            if (!go.activeInHierarchy) { s_Pressed.Remove(go); return Refuse(go, "it is inactive"); }
            if (e.pointerDrag == null) return true;
            if (!e.dragging)
            {
                Execute<IBeginDragHandler>(e.pointerDrag, x => x.OnBeginDrag(e));
                e.dragging = true;
                // A drag taken by another object than the pressed one ends the press there.
                if (e.pointerPress != null && e.pointerPress != e.pointerDrag)
                {
                    Execute<IPointerUpHandler>(e.pointerPress, x => x.OnPointerUp(e));
                    e.eligibleForClick = false;
                    e.pointerPress = null;
                }
            }
            Execute<IDragHandler>(e.pointerDrag, x => x.OnDrag(e));
            return true;
        }

        /// <summary>The finger pressed on the object lifts at a screen position.</summary>
        public static bool Up(GameObject go, Vector2 position)
        {
            Press press = Pressed(go);
            if (press == null) return Refuse(go, "it is not pressed");
            s_Pressed.Remove(go);
            PointerEventData e = Move(press, position);

            GameObject pressed = e.pointerPress;
            if (pressed != null) Execute<IPointerUpHandler>(pressed, x => x.OnPointerUp(e));
            bool stillOn = position == e.pressPosition || (go.transform is RectTransform rt && rt.ContainsScreenPoint(position));
            if (pressed != null && e.eligibleForClick && stillOn && GetHandler<IPointerClickHandler>(go) == pressed)
                Execute<IPointerClickHandler>(pressed, x => x.OnPointerClick(e));
            if (e.pointerDrag != null && e.dragging) Execute<IEndDragHandler>(e.pointerDrag, x => x.OnEndDrag(e));
            e.eligibleForClick = false;
            e.pointerPress = null;
            e.pointerDrag = null;
            e.dragging = false;
            foreach (GameObject h in press.hovered) Execute<IPointerExitHandler>(h, x => x.OnPointerExit(e));
            e.pointerEnter = null;
            return true;
        }

        /// <summary>Types into an InputField and ends the edit: the text is set (onValueChanged fires when it
        /// changes), then onEndEdit runs with it.</summary>
        public static bool Type(GameObject go, string text)
        {
            string why = Blocker(go);
            if (why != null) return Refuse(go, why);
            InputField field = go.GetComponent<InputField>();
            if (field == null) return Refuse(go, "it has no InputField");
            if (!field.IsActive() || !field.IsInteractable()) return Refuse(go, "its InputField is not interactable");
            field.text = text;
            field.onEndEdit.Invoke(field.text);
            return true;
        }

        /// <summary>Moves a Slider's handle to a value (onValueChanged fires when it changes).</summary>
        public static bool Slide(GameObject go, float value)
        {
            string why = Blocker(go);
            if (why != null) return Refuse(go, why);
            Slider slider = go.GetComponent<Slider>();
            if (slider == null) return Refuse(go, "it has no Slider");
            if (!slider.IsActive() || !slider.IsInteractable()) return Refuse(go, "its Slider is not interactable");
            slider.value = value;
            return true;
        }

        /// <summary>Why a finger cannot reach the object, or null when it can: it must be active; no
        /// Canvas above it disabled; no CanvasGroup above it blocking raycasts; and if it shows any
        /// Graphic, at least one enabled Graphic in it must be a raycast target.</summary>
        public static string Blocker(GameObject go)
        {
            if (go == null) return "it does not exist";
            if (!go.activeInHierarchy) return "it is inactive";
            bool groups = true;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (Canvas c in t.GetComponents<Canvas>())
                    if (!c.enabled) return "the Canvas on " + t.name + " is disabled";
                if (!groups) continue;
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return "the CanvasGroup on " + t.name + " blocks raycasts";
                    if (g.ignoreParentGroups) groups = false;
                }
            }
            Graphic[] graphics = go.GetComponentsInChildren<Graphic>();
            if (graphics.Length > 0 && !graphics.Any(g => g.enabled && g.raycastTarget)) return "none of its graphics is a raycast target";
            return null;
        }

        static bool Refuse(GameObject go, string why)
        {
            Debug.LogWarning("Pointer: " + (go != null ? go.name : "(none)") + " does not respond: " + why);
            return false;
        }

        static Press Pressed(GameObject go)
        {
            foreach (GameObject gone in s_Pressed.Keys.Where(k => k == null).ToList()) s_Pressed.Remove(gone);
            return go != null && s_Pressed.TryGetValue(go, out Press p) ? p : null;
        }

        static PointerEventData Move(Press press, Vector2 position)
        {
            PointerEventData e = press.data;
            e.delta = position - press.last;
            e.position = position;
            press.last = position;
            Input.mousePosition = position;
            return e;
        }

        static int FreeId()
        {
            int id = 0;
            while (s_Pressed.Values.Any(p => p.data.pointerId == id)) id++;
            return id;
        }

        static Vector2 Centre(GameObject go)
        {
            if (go.transform is RectTransform rt) return rt.TransformPoint(rt.rect.center);
            return go.transform.position;
        }

        static List<T> Handlers<T>(GameObject go) where T : class =>
            go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();

        /// <summary>Calls the handler on every active, enabled component of the object that has it.</summary>
        static bool Execute<T>(GameObject go, Action<T> call) where T : class
        {
            if (go == null || !go.activeInHierarchy) return false;
            List<T> handlers = Handlers<T>(go);
            foreach (T h in handlers) Engine.Safe(() => call(h));
            return handlers.Count > 0;
        }

        /// <summary>The object itself or the nearest parent that handles the event.</summary>
        static GameObject GetHandler<T>(GameObject go) where T : class
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> call) where T : class
        {
            GameObject handler = GetHandler<T>(go);
            if (handler != null) Execute(handler, call);
            return handler;
        }
    }
}
