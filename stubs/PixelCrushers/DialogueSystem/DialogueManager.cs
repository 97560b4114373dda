// Stand-in for the Dialogue System's DialogueManager: the master database, the display settings, the dialogue UI,
// and the runner that walks a conversation.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>
    /// The runner: a conversation starts at its START entry (id 0) and follows links whose Lua conditions hold,
    /// running the script of each entry it reaches. A non-player entry with text is shown as a subtitle; START,
    /// entries without text and the player's chosen entry pass straight on. After an entry comes its first valid
    /// non-player link (after the player continues past a shown line); else its valid player links are offered as
    /// responses (at once, with the line still on screen); else the conversation ends (after the player continues
    /// past a shown line) and the UI is closed. The player's continue and choice take effect at the start of the
    /// next frame, so the UI's own handling of the click finishes first.
    /// </summary>
    public static class DialogueManager
    {
        static readonly DatabaseManager _databaseManager = new DatabaseManager();
        static DisplaySettings _displaySettings = new DisplaySettings();
        static AbstractDialogueUI _ui;

        // The active conversation (null if none), and the UI it runs in.
        static Conversation _conversation;
        static AbstractDialogueUI _view;
        // Counts conversations, so that a step deferred by an ended conversation is dropped.
        static int _run;
        // The last line shown, whether the runner waits for continue and where continue leads (null: the end),
        // and the response menu on screen.
        static Subtitle _subtitle;
        static bool _awaitingContinue;
        static DialogueEntry _afterContinue;
        static Response[] _responses;

        public static DatabaseManager DatabaseManager
        {
            get { return _databaseManager; }
        }

        public static DialogueDatabase MasterDatabase
        {
            get { return _databaseManager.MasterDatabase; }
        }

        public static DisplaySettings DisplaySettings
        {
            get { return _displaySettings; }
        }

        /// <summary>The language that DialogueEntry.DialogueText reads and writes ("" for the database's own text).</summary>
        internal static string Language { get; private set; } = string.Empty;

        public static void SetLanguage(string language)
        {
            Language = language ?? string.Empty;
        }

        /// <summary>Conversations started from now on run in the AbstractDialogueUI on this object.</summary>
        public static void UseDialogueUI(GameObject gameObject)
        {
            _ui = gameObject.GetComponent<AbstractDialogueUI>();
            if (_ui == null) Debug.LogWarning("Dialogue System: no AbstractDialogueUI on " + gameObject.name);
        }

        /// <summary>host API</summary>
        public static bool IsConversationActive
        {
            get { return _conversation != null; }
        }

        /// <summary>Starts the master database's conversation with that title in the UI given by UseDialogueUI.</summary>
        public static void StartConversation(string title)
        {
            if (_conversation != null)
            {
                Debug.LogWarning("Dialogue System: conversation '" + _conversation.Title + "' is active; not starting '" + title + "'");
                return;
            }
            Conversation conversation = MasterDatabase.GetConversation(title);
            DialogueEntry start = conversation != null ? conversation.GetDialogueEntry(0) : null;
            if (start == null)
            {
                Debug.LogWarning("Dialogue System: no conversation '" + title + "' with a START entry");
                return;
            }
            if (_ui == null)
            {
                Debug.LogWarning("Dialogue System: no dialogue UI for conversation '" + title + "'");
                return;
            }
            _conversation = conversation;
            _view = _ui;
            _run++;
            _view.Open();
            Enter(start);
        }

        /// <summary>host API: ends the active conversation and closes its UI.</summary>
        public static void StopConversation()
        {
            if (_conversation != null) End();
        }

        /// <summary>host API: forgets everything (conversation, UI, databases, settings, language) and resets Lua.</summary>
        public static void Reset()
        {
            Forget();
            _ui = null;
            _databaseManager.Clear();
            _displaySettings = new DisplaySettings();
            Language = string.Empty;
            Lua.Reset();
        }

        internal static void OnContinue(AbstractDialogueUI ui)
        {
            if (ui != _view || !_awaitingContinue) return;
            _awaitingContinue = false;
            ui.HideContinueButton(_subtitle);
            DialogueEntry next = _afterContinue;
            Later(() =>
            {
                if (next != null) Enter(next);
                else End();
            });
        }

        internal static void OnResponse(AbstractDialogueUI ui, Response response)
        {
            if (ui != _view || _responses == null || Array.IndexOf(_responses, response) < 0) return;
            _responses = null;
            Later(() => Enter(response.destinationEntry));
        }

        static void Later(Action step)
        {
            int run = _run;
            EngineLoop.Defer(() =>
            {
                if (run == _run && _conversation != null) step();
            });
        }

        static void Enter(DialogueEntry entry)
        {
            int run = _run;
            Lua.Run(entry.userScript);
            if (run != _run || _conversation == null) return;

            DialogueEntry npcEntry = null;
            List<Response> responses = new List<Response>();
            foreach (int link in entry.links)
            {
                DialogueEntry next = _conversation.GetDialogueEntry(link);
                if (next == null || !Lua.IsTrue(next.conditionsString)) continue;
                if (IsPlayer(next)) responses.Add(new Response(next));
                else if (npcEntry == null) npcEntry = next;
            }

            bool shown = entry.id != 0 && !IsPlayer(entry) && !string.IsNullOrEmpty(entry.DefaultDialogueText);
            if (shown)
            {
                _subtitle = new Subtitle(Speaker(entry), entry);
                _view.ShowSubtitle(_subtitle);
            }

            if (npcEntry == null && responses.Count > 0)
            {
                _responses = responses.ToArray();
                _view.ShowResponses(_subtitle ?? new Subtitle(Speaker(entry), entry), _responses, 0f);
            }
            else if (shown)
            {
                _afterContinue = npcEntry;
                _awaitingContinue = true;
                _view.ShowContinueButton(_subtitle);
            }
            else if (npcEntry != null)
            {
                Enter(npcEntry);
            }
            else
            {
                End();
            }
        }

        static void End()
        {
            AbstractDialogueUI view = _view;
            Forget();
            if (view != null) view.Close();
        }

        static void Forget()
        {
            _conversation = null;
            _view = null;
            _run++;
            _subtitle = null;
            _awaitingContinue = false;
            _afterContinue = null;
            _responses = null;
        }

        static bool IsPlayer(DialogueEntry entry)
        {
            CharacterInfo actor = MasterDatabase.GetActor(entry.actorID);
            return actor != null && actor.isPlayer;
        }

        static CharacterInfo Speaker(DialogueEntry entry)
        {
            return MasterDatabase.GetActor(entry.actorID) ?? new CharacterInfo(entry.actorID, string.Empty);
        }
    }
}
