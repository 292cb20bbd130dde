// Stand-in for the game engine's input: touches, keys and the mouse, set by the host (example/).
// As on a phone, the first touch also drives the mouse and the OnMouseDown / OnMouseDrag / OnMouseUp
// messages of the collider under it; GUI.Button reads the touch that begins this frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape, B, C, N }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static Vector2? finger, lastFinger;
        static bool fingerDown, fingerUp, fingerHeld;
        static bool mouseOnly;
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static KeyCode pressed = KeyCode.None, released = KeyCode.None;
        static Touch[] current = new Touch[0];
        static Collider mouseTarget;

        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => current.Length;
        public static Touch[] touches => current.ToArray();
        public static Touch GetTouch(int index) => current[index];
        public static bool GetMouseButtonDown(int button) => button == 0 && fingerDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && fingerUp;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetKeyUp(string name) => Enum.TryParse(name, true, out KeyCode k) && keysUp.Contains(k);

        /// <summary>Host: the first finger is at this screen point (pixels), or lifted (null). With
        /// mouse set, it is the mouse button alone, with no touch.</summary>
        public static void SetFinger(Vector2? screenPoint, bool mouse = false) { finger = screenPoint; mouseOnly = mouse; }

        /// <summary>Host: a key goes down on the next frame and up on the one after.</summary>
        public static void PressKey(KeyCode key) => pressed = key;

        internal static void BeginFrame()
        {
            fingerDown = finger != null && !fingerHeld;
            fingerUp = finger == null && fingerHeld;
            if (released != KeyCode.None) { keysUp.Add(released); released = KeyCode.None; }
            if (pressed != KeyCode.None) { keysDown.Add(pressed); released = pressed; pressed = KeyCode.None; }
            var at = finger ?? lastFinger;
            if (at != null) mousePosition = at.Value;
            if (at == null || mouseOnly) current = new Touch[0];
            else
            {
                var phase = fingerDown ? TouchPhase.Began : fingerUp ? TouchPhase.Ended
                    : lastFinger.Value.x == at.Value.x && lastFinger.Value.y == at.Value.y ? TouchPhase.Stationary : TouchPhase.Moved;
                current = new[] { new Touch { position = at.Value, phase = phase } };
            }
            fingerHeld = finger != null;
            lastFinger = finger;
        }

        internal static void MouseMessages()
        {
            if (fingerDown)
            {
                mouseTarget = Physics.ColliderAt(Camera.main.ScreenToWorldPoint(mousePosition));
                if (mouseTarget != null) Engine.Message(mouseTarget.gameObject, "OnMouseDown", null);
            }
            else if (fingerHeld && mouseTarget != null) Engine.Message(mouseTarget.gameObject, "OnMouseDrag", null);
            else if (fingerUp && mouseTarget != null) { Engine.Message(mouseTarget.gameObject, "OnMouseUp", null); mouseTarget = null; }
        }

        internal static void EndFrame() { keysDown.Clear(); keysUp.Clear(); }

        internal static bool GuiPressed(Rect rect) =>
            fingerDown && rect.Contains(new Vector2(mousePosition.x, Screen.height - mousePosition.y));
    }

    public static class GUI
    {
        /// <summary>True on the frame that a touch begins inside rect (GUI space, y downwards).</summary>
        public static bool Button(Rect position, string text) => Input.GuiPressed(position);
    }
}
