// A plain stand-in for the ink runtime (the narrative scripting engine), written
// for this project because no package registry here serves one. It offers the
// few members the game calls, and it reads the stand-in's own plain story
// format, described below -- NOT compiled ink JSON.
//
// Story format (a JSON document):
//
//   {
//     "start": [ entries ],      // plays when a dialogue starts with no knot (may be absent)
//     "knots": {                 // the knots, in document order
//       "knot_name": [ entries ],
//       ...
//     }
//   }
//
// An entry is one of:
//   "Some text #tag1 #tag2"      a line of text; the text is the part before the first '#',
//                                trimmed; each tag is the trimmed text between '#'s.
//   "# tag1 # tag2"              tags only; they are added to the tags of the next text line.
//                                At the very start of a knot they are also the knot's tags
//                                (TagsForContentAtPath).
//   {"call": "name", "args": ["a", 2.5]}
//                                calls an external function bound with BindExternalFunction;
//                                args (strings and numbers) may be absent.
//   {"choices": [{"text": "Yes", "to": "knot_yes"}, {"text": "No", "to": "knot_no"}]}
//                                a set of choices, each leading to a knot.
//   {"divert": "knot_name"}      goes on at that knot.
// Reaching the end of a knot (or of "start") without a divert ends the story.
//
// Example:
//
//   {
//     "start": [ "Tris: Hi! #whisper", {"divert": "ask"} ],
//     "knots": {
//       "ask": [ "# title(Ask)", {"call": "beep", "args": [2]}, "Tris: Coffee?",
//                {"choices": [{"text": "Yes", "to": "yes"}, {"text": "No", "to": "no"}]} ],
//       "yes": [ "Tris: Great. #hint:phone" ],
//       "no":  [ "Tris: Oh well." ]
//     }
//   }

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Ink.Runtime {

    public class StoryException : Exception {
        public StoryException(string message) : base(message) { }
    }

    public class Choice {
        public int index;
        public string text;
        internal string targetKnot;
    }

    public class Container {
        public Dictionary<string, Container> namedContent = new Dictionary<string, Container>();
        public string name;
    }

    public class StoryState {
        private readonly Story story;

        internal StoryState(Story story) { this.story = story; }

        public string ToJson() {
            var obj = new JsonObject {
                ["knot"] = story.knot ?? "",
                ["index"] = story.index,
                ["ended"] = story.ended
            };
            return obj.ToJsonString();
        }

        public void LoadJson(string json) {
            using (var doc = JsonDocument.Parse(json)) {
                var root = doc.RootElement;
                string knot = root.GetProperty("knot").GetString();
                story.Restore(string.IsNullOrEmpty(knot) ? null : knot,
                              root.GetProperty("index").GetInt32(),
                              root.GetProperty("ended").GetBoolean());
            }
        }
    }

    public class Story {
        private abstract class Entry { }
        private class TextEntry : Entry { public string text; public List<string> tags; }
        private class TagEntry : Entry { public List<string> tags; }
        private class CallEntry : Entry { public string name; public object[] args; }
        private class DivertEntry : Entry { public string to; }
        private class ChoicesEntry : Entry { public List<Choice> choices; }

        private class Binding { public int argCount; public Action<object[]> invoke; }

        private readonly List<Entry> start;
        private readonly Dictionary<string, List<Entry>> knots = new Dictionary<string, List<Entry>>();
        private readonly Dictionary<string, Binding> bindings = new Dictionary<string, Binding>();
        private readonly List<string> pendingTags = new List<string>();

        // Where the story stands: knot (null = "start"), entry index, ended flag.
        internal string knot;
        internal int index;
        internal bool ended;

        public List<string> currentTags { get; private set; } = new List<string>();
        public List<Choice> currentChoices { get; } = new List<Choice>();
        public StoryState state { get; }
        public Container mainContentContainer { get; } = new Container();

        public Story(string json) {
            state = new StoryState(this);
            using (var doc = JsonDocument.Parse(json)) {
                var root = doc.RootElement;
                start = root.TryGetProperty("start", out var s) ? ParseEntries(s) : new List<Entry>();
                if (root.TryGetProperty("knots", out var k)) {
                    foreach (var prop in k.EnumerateObject()) {
                        knots[prop.Name] = ParseEntries(prop.Value);
                        mainContentContainer.namedContent[prop.Name] = new Container { name = prop.Name };
                    }
                }
            }
            Settle();
        }

        // ---- external functions ----

        public void BindExternalFunction(string funcName, Action act) {
            Bind(funcName, 0, a => act());
        }

        public void BindExternalFunction<T>(string funcName, Action<T> act) {
            Bind(funcName, 1, a => act(Conv<T>(a[0])));
        }

        public void BindExternalFunction<T1, T2>(string funcName, Action<T1, T2> act) {
            Bind(funcName, 2, a => act(Conv<T1>(a[0]), Conv<T2>(a[1])));
        }

        public void BindExternalFunction<T1, T2, T3>(string funcName, Action<T1, T2, T3> act) {
            Bind(funcName, 3, a => act(Conv<T1>(a[0]), Conv<T2>(a[1]), Conv<T3>(a[2])));
        }

        private void Bind(string name, int argCount, Action<object[]> invoke) {
            bindings[name] = new Binding { argCount = argCount, invoke = invoke };
        }

        private static T Conv<T>(object value) {
            if (value is T t) return t;
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        private void Call(CallEntry call) {
            if (!bindings.TryGetValue(call.name, out var binding))
                throw new StoryException($"Missing function binding for external '{call.name}'");
            if (binding.argCount != call.args.Length)
                throw new StoryException($"External '{call.name}' expects {binding.argCount} arguments but got {call.args.Length}");
            binding.invoke(call.args);
        }

        // ---- running ----

        public bool canContinue {
            get {
                var entries = CurrentEntries();
                return !ended && index < entries.Count && !(entries[index] is ChoicesEntry);
            }
        }

        public string Continue() {
            if (!canContinue)
                throw new StoryException("Can't continue: the story has ended or is waiting for a choice");
            while (true) {
                var entries = CurrentEntries();
                if (index >= entries.Count) {
                    ended = true;
                    pendingTags.Clear();
                    currentTags = new List<string>();
                    return "";
                }
                switch (entries[index]) {
                    case TextEntry text:
                        currentTags = new List<string>(pendingTags);
                        currentTags.AddRange(text.tags);
                        pendingTags.Clear();
                        index++;
                        Settle();
                        return text.text + "\n";
                    case TagEntry tags:
                        pendingTags.AddRange(tags.tags);
                        index++;
                        break;
                    case CallEntry call:
                        index++;
                        Call(call);
                        break;
                    case DivertEntry divert:
                        GoTo(divert.to);
                        break;
                    case ChoicesEntry:
                        Settle();
                        currentTags = new List<string>();
                        return "";
                }
            }
        }

        // Moves past diverts and tag-only entries (collecting their tags for the
        // next line), then exposes choices or ends the story. Calls are not run.
        private void Settle() {
            currentChoices.Clear();
            while (!ended) {
                var entries = CurrentEntries();
                if (index >= entries.Count) {
                    ended = true;
                } else if (entries[index] is DivertEntry divert) {
                    GoTo(divert.to);
                } else if (entries[index] is TagEntry tags) {
                    pendingTags.AddRange(tags.tags);
                    index++;
                } else {
                    if (entries[index] is ChoicesEntry choices) currentChoices.AddRange(choices.choices);
                    return;
                }
            }
        }

        public void ChoosePathString(string path) {
            pendingTags.Clear();
            GoTo(path);
            ended = false;
            Settle();
        }

        public void ChooseChoiceIndex(int choiceIdx) {
            if (choiceIdx < 0 || choiceIdx >= currentChoices.Count)
                throw new StoryException($"Choice index {choiceIdx} is out of range ({currentChoices.Count} choices)");
            ChoosePathString(currentChoices[choiceIdx].targetKnot);
        }

        public List<string> TagsForContentAtPath(string path) {
            var result = new List<string>();
            if (string.IsNullOrEmpty(path)) return result;
            foreach (var entry in KnotEntries(path)) {
                if (!(entry is TagEntry tags)) break;
                result.AddRange(tags.tags);
            }
            return result;
        }

        internal void Restore(string knotName, int entryIndex, bool hasEnded) {
            if (knotName != null) KnotEntries(knotName);
            knot = knotName;
            index = entryIndex;
            ended = hasEnded;
            pendingTags.Clear();
            currentTags = new List<string>();
            Settle();
        }

        private void GoTo(string knotName) {
            KnotEntries(knotName);
            knot = knotName;
            index = 0;
        }

        private List<Entry> CurrentEntries() {
            return knot == null ? start : knots[knot];
        }

        private List<Entry> KnotEntries(string knotName) {
            if (knotName == null || !knots.TryGetValue(knotName, out var entries))
                throw new StoryException($"Unknown knot '{knotName}'");
            return entries;
        }

        // ---- parsing ----

        private static List<Entry> ParseEntries(JsonElement array) {
            var entries = new List<Entry>();
            foreach (var e in array.EnumerateArray()) entries.Add(ParseEntry(e));
            return entries;
        }

        private static Entry ParseEntry(JsonElement e) {
            if (e.ValueKind == JsonValueKind.String) {
                string s = e.GetString().Trim();
                string[] parts = s.Split('#');
                var tags = parts.Skip(1).Select(t => t.Trim()).Where(t => t.Length > 0).ToList();
                if (s.StartsWith("#")) return new TagEntry { tags = tags };
                return new TextEntry { text = parts[0].Trim(), tags = tags };
            }
            if (e.TryGetProperty("call", out var call)) {
                var args = new List<object>();
                if (e.TryGetProperty("args", out var a)) {
                    foreach (var arg in a.EnumerateArray())
                        args.Add(arg.ValueKind == JsonValueKind.Number ? arg.GetDouble() : (object)arg.GetString());
                }
                return new CallEntry { name = call.GetString(), args = args.ToArray() };
            }
            if (e.TryGetProperty("choices", out var choices)) {
                var list = new List<Choice>();
                foreach (var c in choices.EnumerateArray()) {
                    list.Add(new Choice {
                        index = list.Count,
                        text = c.GetProperty("text").GetString(),
                        targetKnot = c.GetProperty("to").GetString()
                    });
                }
                return new ChoicesEntry { choices = list };
            }
            if (e.TryGetProperty("divert", out var divert))
                return new DivertEntry { to = divert.GetString() };
            throw new StoryException($"Unknown story entry: {e.GetRawText()}");
        }
    }
}
