/*
 * On-screen log viewer. Once spawned, it records every Unity log message, and OnGUI draws a LOG
 * toggle button plus a scrolling list of the messages, coloured by type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class DebugConsole : BaseObj
    {
        struct Message
        {
            public string text;
            public LogType type;
        }

        bool show;
        Vector2 scroll;
        bool full = true;

        List<Message> messages = new List<Message>();

        protected override void OnSpawn()
        {
            Application.logMessageReceived += Application_logMessageReceived;
        }

        void Application_logMessageReceived(string condition, string stackTrace, LogType type)
        {
            // Errors, exceptions and asserts keep their stack trace on a new line; plain logs and
            // warnings store only the message.
            messages.Add(new Message { type = type, text = type != LogType.Warning && type != LogType.Log ? condition + System.Environment.NewLine + stackTrace : condition });
            // Maximum scroll values pin the view to the newest entry on the next draw.
            scroll = new Vector2(float.MaxValue, float.MaxValue);
        }

        void OnGUI()
        {
            // The 100 by 50 button sits in the bottom-right corner and switches visibility on and
            // off.
            if (GUI.Button(new Rect(Screen.width - 100, Screen.height - 50, 100, 50), "LOG")) show = !show;
            if (!show) return;

            GUI.skin.label.fontSize = Screen.height / 30;
            GUI.skin.verticalScrollbar.fixedWidth = Screen.width / 40;
            GUI.skin.verticalScrollbarThumb.fixedWidth = Screen.width / 40;
            // When full is true the box covers the whole screen; otherwise it covers the lower
            // half, so a 1080-pixel screen gives h 540 and hh 540.
            float h = full ? 0 : Screen.height - (Screen.height / 2);
            float hh = full ? Screen.height : Screen.height / 2;

            GUILayout.BeginArea(new Rect(0f, h, Screen.width, hh), string.Empty, "Box");
            scroll = GUILayout.BeginScrollView(scroll);

            foreach (var m in messages)
            {
                switch (m.type)
                {
                    case LogType.Log: GUI.skin.label.normal.textColor = Color.white; break;
                    case LogType.Warning: GUI.skin.label.normal.textColor = Color.yellow; break;
                    default: GUI.skin.label.normal.textColor = Color.red; break;
                }

                GUILayout.Label(m.text);
            }

            // The skin colour is shared, so it is reset to white after the list.
            GUI.skin.label.normal.textColor = Color.white;
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }
    }
}
