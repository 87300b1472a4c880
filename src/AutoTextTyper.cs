/*
 * Types a TextMeshPro label out one character per step and keeps its color tags valid at every
 * step. SetText stops any routine already running for the label's GameObject and starts a MEC
 * coroutine. It stores the coroutine's handle, with the tick and completion callbacks, in a
 * dictionary keyed by that GameObject, and ResetText kills and removes that entry. The coroutine
 * first strips every color tag and queues where each span belongs. After the initial delay it
 * grows the visible prefix, wrapping a partly typed span in its own opening and closing tags.
 * HandleCallback reads the callbacks from the dictionary, so the entry must exist while the
 * coroutine runs.
 */
using MEC;
using System;
using System.Collections.Generic;
using TMPro;

public class AutoTextTyper : FSGSingleton<AutoTextTyper> {
    /// <summary>
    /// Position of one color span. startLocation points at its opening tag and endLocation at its
    /// closing tag, both counted in the text as it reads once every earlier span has its tags put
    /// back.
    /// </summary>
    private struct ColorParam {
        public int startLocation;
        public int endLocation;
        public string color;
        public string text;
    }

    /// <summary>
    /// Per-label record of a running typing coroutine and the two callbacks HandleCallback invokes;
    /// Callbacks picks which of the two.
    /// </summary>
    private class TextTyperHelper {
        public enum Callbacks {
            OnTick,
            OnCycle,
        }

        public CoroutineHandle? CoroutineHandler;
        public Action OnTickComplete;
        public Action OnCycleComplete;

        public TextTyperHelper(CoroutineHandle? coroutineHandler, Action onTickComplete, Action onCycleComplete) {
            CoroutineHandler = coroutineHandler;
            OnTickComplete = onTickComplete;
            OnCycleComplete = onCycleComplete;
        }
    }


    private const string COLOR_PARAM = "<color=";
    /// <summary>
    /// Length of an opening tag with a six-digit hex color: 7 for "&lt;color=", 7 for the hash and
    /// digits, 1 for "&gt;".
    /// </summary>
    private const int COLOR_TAG_LENGTH_NO_ALPHA = 15;
    private const string COLOR_END_PARAM = "</color>";

    /// <summary>
    /// One entry per label GameObject, so a label runs at most one typing routine at a time.
    /// </summary>
    private Dictionary<UnityEngine.GameObject, TextTyperHelper> _routines = new Dictionary<UnityEngine.GameObject, TextTyperHelper>();

    public void SetText(
        TextMeshProUGUI objText,
        string fullText,
        Action onTick = null,
        Action onComplete = null,
        float timeBetweenCharacters = 0.05f,
        int maxCharacters = 100,
        float initDelay = 0f
    ) {

        // Clearing first matters because Dictionary.Add throws when the key is already present.
        ResetText(objText);
        // The coroutine reaches no callback before its first yield, and the entry is added right
        // after this line, so it is present when HandleCallback first looks it up.
        var coroutineHandler = Timing.RunCoroutine(StartTextAnim(objText, fullText, timeBetweenCharacters, maxCharacters, initDelay));

        _routines.Add(
            objText.gameObject,
            new TextTyperHelper(coroutineHandler, onTick, onComplete)
        );
    }

    public void ResetText(TextMeshProUGUI objText) {
        var key = objText.gameObject;
        if (_routines.ContainsKey(key)) {
            TimingHelpers.CleanlyKillCoroutine(ref _routines[key].CoroutineHandler);
            _routines.Remove(key);
        }
    }

    private void GetNextColoredText(Queue<ColorParam> colorParams, ref int colorTagStartIndex, ref int colorTagEndIndex,
            ref string colorTag, ref string coloredText) {
        // With an empty queue the ref arguments keep their values, so tagStartIndex stays -1 and
        // the rest of the text types as plain characters.
        if (colorParams.Count > 0) {
            ColorParam cp = colorParams.Dequeue();

            colorTagStartIndex = cp.startLocation;
            colorTagEndIndex = cp.endLocation;
            colorTag = cp.color;
            coloredText = cp.text;
        }
    }

    private IEnumerator<float> StartTextAnim(
        TextMeshProUGUI objText,
        string fullText,
        float timeBetweenCharacters,
        int maxCharacters,
        float initDelay
    ) {
        int tagStartIndex = -1, tagEndIndex = -1;
        string tag = string.Empty, tagText = string.Empty;

        // Find all color tags in full text; each routine keeps its own spans.
        Queue<ColorParam> colorParams = new Queue<ColorParam>();
        if (fullText.Contains(COLOR_PARAM)) {
            int offset = 0;

            // Each pass removes one opening and one closing tag, so the loop ends once no
            // "<color=" is left; indexes are read from text that no longer holds earlier tags.
            while (fullText.Contains(COLOR_PARAM)) {
                ColorParam cp = new ColorParam();
                cp.startLocation = fullText.IndexOf(COLOR_PARAM);
                cp.endLocation = fullText.IndexOf(COLOR_END_PARAM);
                cp.color = fullText.Substring(cp.startLocation, COLOR_TAG_LENGTH_NO_ALPHA);

                if (cp.color.Length != COLOR_TAG_LENGTH_NO_ALPHA) {
                    FSG.Log.FSGDebug.LogErrorFormat(
                        "Color tag {0} should be {1} characters long. Remove alpha channel if you have it.",
                        cp.color, COLOR_TAG_LENGTH_NO_ALPHA
                    );
                }

                cp.text = fullText.Substring(
                        cp.startLocation + COLOR_TAG_LENGTH_NO_ALPHA,
                        (cp.endLocation - (cp.startLocation + COLOR_TAG_LENGTH_NO_ALPHA))
                );

                fullText = fullText.Remove(cp.startLocation, COLOR_TAG_LENGTH_NO_ALPHA);
                // After the 15-character removal, the closing tag sits 15 characters before
                // endLocation.
                fullText = fullText.Remove(cp.endLocation - COLOR_TAG_LENGTH_NO_ALPHA, COLOR_END_PARAM.Length);

                // Example: "A<color=#ff0000>B</color>C" gives startLocation 1 and endLocation 17
                // and leaves "ABC". A later span found in the stripped text is moved 23 characters
                // on, the length of this span's two tags, which is where it will sit once they are
                // put back.
                cp.startLocation += offset;
                cp.endLocation += offset;

                offset += COLOR_TAG_LENGTH_NO_ALPHA + COLOR_END_PARAM.Length;

                colorParams.Enqueue(cp);
            }
        }

        yield return Timing.WaitForSeconds(initDelay);

        // The sound plays once, when typing starts, not once per character.
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.DialogueText);
        GetNextColoredText(colorParams, ref tagStartIndex, ref tagEndIndex, ref tag, ref tagText);

        // fullText.Length is read again on every pass, so the loop also covers the 23 characters
        // added when a span's tags go back in. i runs one past the last index so the final pass
        // shows the whole text.
        for (int i = 0; i < fullText.Length + 1; i++) {
            string visibleText = string.Empty;
            // Before the next span, or when none is left, the visible text is a plain prefix of i
            // characters.
            if (tagStartIndex == -1 || i < tagStartIndex) {
                visibleText = fullText.Substring(0, i);
            } else if (i >= tagStartIndex && i < tagStartIndex + tagText.Length) {
                // Inside a span the prefix is shown with the span's opening tag, its typed part
                // and a closing tag, so the label never holds an unclosed tag; in the example, i =
                // 1 shows "A<color=#ff0000></color>".
                visibleText = string.Format("{0}{1}{2}{3}",
                        fullText.Substring(0, tagStartIndex), tag,
                        fullText.Substring(tagStartIndex, i - tagStartIndex),
                        COLOR_END_PARAM
                );
            } else {
                // Once i reaches the span's end, its tags go back into fullText for good. The
                // opening tag goes in first because endLocation already counts it.
                fullText = fullText.Insert(tagStartIndex, tag);
                fullText = fullText.Insert(tagEndIndex, COLOR_END_PARAM);

                tagStartIndex = -1;
                // i skips the 23 inserted characters so the typed prefix stays level; in the
                // example i goes from 2 to 25 and shows "A<color=#ff0000>B</color>".
                i += COLOR_TAG_LENGTH_NO_ALPHA + COLOR_END_PARAM.Length;

                visibleText = fullText.Substring(0, i);

                // The next span is loaded only now because its indexes assume this span's tags are
                // already back in fullText.
                GetNextColoredText(colorParams, ref tagStartIndex, ref tagEndIndex, ref tag, ref tagText);
            }
            objText.text = visibleText;
            HandleCallback(objText, TextTyperHelper.Callbacks.OnTick);

            yield return Timing.WaitForSeconds(timeBetweenCharacters);
        }

        // The completion callback runs before the entry is removed, because HandleCallback looks
        // it up in the dictionary; an entry the callback replaced by starting the next text is left running.
        TextTyperHelper helper = _routines[objText.gameObject];
        HandleCallback(objText, TextTyperHelper.Callbacks.OnCycle);
        if (_routines.TryGetValue(objText.gameObject, out TextTyperHelper current) && current == helper) {
            ResetText(objText);
        }
    }

    /// <summary>
    /// Uses the dictionary indexer, so it relies on the label's entry still being present; a null
    /// callback is skipped.
    /// </summary>
    private void HandleCallback(TextMeshProUGUI objText, TextTyperHelper.Callbacks callbackType) {
        Action eventToHandle = callbackType == TextTyperHelper.Callbacks.OnTick ?
            _routines[objText.gameObject].OnTickComplete :
            _routines[objText.gameObject].OnCycleComplete;

        if (eventToHandle != null) {
            eventToHandle();
        }
    }
}
