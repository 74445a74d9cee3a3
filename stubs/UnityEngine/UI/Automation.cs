// Stand-in for the player's finger and keyboard: the host mechanics that list the screen and send pointer
// events and key presses (see README.md "Start the game").
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    // Rules:
    // - An object is found by its GameObject name among the objects active in hierarchy. When several
    //   match, the last one in hierarchy order wins: Unity's UI draws later objects on top of earlier ones.
    // - Click, Hold and Drag take an object with an enabled pointer or drag handler (Button, Toggle,
    //   ButtonAdvanced, a game's own handler) whose Selectables, if any, are interactable. Events go to the
    //   handlers on that object itself; each one is sent only while its component is enabled and active,
    //   as Unity's ExecuteEvents does, and a handler's exception is logged, not thrown.
    // - Unity handles input inside a frame, so after a click, hold, type or drag one more frame runs:
    //   what the input started (activations, Destroy, a scene load) has then settled. Key runs two frames,
    //   so GetKeyDown and then GetKeyUp are seen.
    public static class Automation
    {
        private const int DragSteps = 6;

        public static string Screen()
        {
            var sb = new StringBuilder();
            foreach (var go in GameObject.All)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in Behaviours(go))
                {
                    string line = !c.enabled ? null : c switch
                    {
                        Text t => go.name + ": " + t.text.Replace("\n", " "),
                        Selectable s when !s.interactable => null,
                        Button => "[" + go.name + "]",
                        Toggle t => "[" + go.name + "] " + (t.isOn ? "on" : "off"),
                        Slider s => "[" + go.name + "] = " + s.value.ToString(CultureInfo.InvariantCulture),
                        InputField f => "[" + go.name + "] = " + f.text,
                        _ => null
                    };
                    if (line != null) sb.AppendLine(line);
                }
            }
            return sb.ToString();
        }

        public static bool Click(string name)
        {
            var go = FindPointable(name);
            if (go == null) return false;
            Release(go, Press(go), true);
            EngineLoop.Frame();
            return true;
        }

        public static bool Hold(string name, float seconds)
        {
            var go = FindPointable(name);
            if (go == null) return false;
            var e = Press(go);
            EngineLoop.Run(seconds);
            Release(go, e, true);
            EngineLoop.Frame();
            return true;
        }

        // Moves by (dx, dy) in DragSteps drag events, one frame each, then keeps holding for the given
        // seconds (a held stick) before the release.
        public static bool Drag(string name, float dx, float dy, float seconds = 0)
        {
            var go = FindPointable(name);
            if (go == null) return false;
            var e = Press(go);
            Send<IBeginDragHandler>(go, h => h.OnBeginDrag(e));
            for (int i = 0; i < DragSteps; i++)
            {
                e.delta = new Vector2(dx / DragSteps, dy / DragSteps);
                e.position = new Vector2(e.position.x + e.delta.x, e.position.y + e.delta.y);
                Send<IDragHandler>(go, h => h.OnDrag(e));
                EngineLoop.Frame();
            }
            e.delta = new Vector2(0, 0);
            EngineLoop.Run(seconds);
            Release(go, e, false);
            EngineLoop.Frame();
            return true;
        }

        // Types into an InputField (then ends the edit), or sets a Slider to the number typed.
        public static bool Type(string name, string text)
        {
            var go = Find(name, g => Usable(g.GetComponent<InputField>()) || Usable(g.GetComponent<Slider>()));
            if (go == null) return false;
            var field = go.GetComponent<InputField>();
            if (Usable(field))
            {
                field.text = text;
                field.onEndEdit.Invoke(field.text);
            }
            else if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
            {
                go.GetComponent<Slider>().value = v;
            }
            else
            {
                return false;
            }
            EngineLoop.Frame();
            return true;
        }

        public static void Key(KeyCode key)
        {
            Input.PressKey(key);
            EngineLoop.Frame();
            EngineLoop.Frame();
        }

        // A copy: handlers may add or remove components.
        private static MonoBehaviour[] Behaviours(GameObject go) => go.components.OfType<MonoBehaviour>().ToArray();

        private static bool Usable(Selectable s) => s != null && s.Usable;

        private static GameObject Find(string name, Func<GameObject, bool> fits) =>
            GameObject.All.LastOrDefault(go => go.name == name && go.activeInHierarchy && fits(go));

        private static GameObject FindPointable(string name) => Find(name, go =>
        {
            var live = Behaviours(go).Where(c => c.enabled).ToArray();
            return live.OfType<Selectable>().All(s => s.interactable) && live.Any(c => c is IPointerDownHandler
                || c is IPointerUpHandler || c is IPointerClickHandler || c is IDragHandler || c is IBeginDragHandler);
        });

        // The finger lands on the object's place: on an overlay canvas its world x, y are screen pixels.
        private static PointerEventData Press(GameObject go)
        {
            Vector3 p = go.transform.position;
            var e = new PointerEventData { position = new Vector2(p.x, p.y) };
            e.pressPosition = e.position;
            Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(e));
            Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
            return e;
        }

        // Lifting the finger: up, then click or end of drag, then exit (a touch leaves the object).
        private static void Release(GameObject go, PointerEventData e, bool click)
        {
            Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
            if (click)
            {
                Send<IPointerClickHandler>(go, h => h.OnPointerClick(e));
            }
            else
            {
                Send<IEndDragHandler>(go, h => h.OnEndDrag(e));
            }
            Send<IPointerExitHandler>(go, h => h.OnPointerExit(e));
        }

        private static void Send<T>(GameObject go, Action<T> call)
        {
            foreach (var c in Behaviours(go))
            {
                if (!(c is T handler) || !c.enabled || !go.activeInHierarchy) continue;
                try
                {
                    call(handler);
                }
                catch (Exception x)
                {
                    Debug.LogError(x.ToString());
                }
            }
        }
    }
}
