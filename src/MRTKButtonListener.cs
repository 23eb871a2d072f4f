/*
 * Wires caller-supplied callbacks to the focus, press and release events of an MRTK Interactable,
 * and optionally to a PressableButtonHoloLens2, or clears those events again. Both methods assume
 * the Interactable's event at index 0 carries an InteractableOnFocusReceiver and the one at index
 * 1 an InteractableOnPressReceiver. If that layout differs, the casts or indexing throw. Each
 * method temporarily activates an inactive GameObject while it edits events, then puts the object
 * back to inactive.
 */
using Microsoft.MixedReality.Toolkit.UI;
using UnityEngine;
using UnityEngine.Events;

public class MRTKButtonListener
{
    /// <summary>
    /// Each non-null callback replaces every existing listener on its event, so calling this twice
    /// leaves only the second set. The press and release callbacks are attached to both the
    /// Interactable receiver and the HoloLens 2 button, so either input path fires them.
    /// </summary>
    public static void AddListener(Interactable interactable, PressableButtonHoloLens2 pressableButtonHoloLens2, UnityAction OnEnter = null, UnityAction OnExit = null, UnityAction OnPressed = null, UnityAction OnRelease = null)
    {
        // The active state is recorded first so the method can restore it at the end.
        var currentActive = interactable.gameObject.activeSelf;
        if (!currentActive)
        {
            interactable.gameObject.SetActive(true);
        }

        if (OnEnter != null)
        {
            ((InteractableOnFocusReceiver)interactable.InteractableEvents[0].Receiver).OnFocusOn.RemoveAllListeners();
            ((InteractableOnFocusReceiver)interactable.InteractableEvents[0].Receiver).OnFocusOn.AddListener(OnEnter);
        }

        if (OnExit != null)
        {
            ((InteractableOnFocusReceiver)interactable.InteractableEvents[0].Receiver).OnFocusOff.RemoveAllListeners();
            ((InteractableOnFocusReceiver)interactable.InteractableEvents[0].Receiver).OnFocusOff.AddListener(OnExit);
        }

        if (OnPressed != null)
        {
            ((InteractableOnPressReceiver)interactable.InteractableEvents[1].Receiver).OnPress.RemoveAllListeners();
            ((InteractableOnPressReceiver)interactable.InteractableEvents[1].Receiver).OnPress.AddListener(OnPressed);
        }

        if (OnRelease != null)
        {
            ((InteractableOnPressReceiver)interactable.InteractableEvents[1].Receiver).OnRelease.RemoveAllListeners();
            ((InteractableOnPressReceiver)interactable.InteractableEvents[1].Receiver).OnRelease.AddListener(OnRelease);
        }

        // A null button is allowed; only the Interactable is wired then.
        if (pressableButtonHoloLens2 != null)
        {
            if (OnPressed != null)
            {
                pressableButtonHoloLens2.ButtonPressed.RemoveAllListeners();
                pressableButtonHoloLens2.ButtonPressed.AddListener(OnPressed);
            }

            if (OnRelease != null)
            {
                pressableButtonHoloLens2.ButtonReleased.RemoveAllListeners();
                pressableButtonHoloLens2.ButtonReleased.AddListener(OnRelease);
            }
        }

        // This runs only if the object was inactive on entry, so an already active object stays
        // active.
        if (!currentActive)
        {
            interactable.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The delegates serve only to choose which events to clear. Every listener on a chosen event
    /// is removed, not just the one passed in.
    /// </summary>
    public static void RemoveListener(Interactable interactable, PressableButtonHoloLens2 pressableButtonHoloLens2, UnityAction OnEnter = null, UnityAction OnExit = null, UnityAction OnPressed = null, UnityAction OnRelease = null)
    {
        var currentActive = interactable.gameObject.activeSelf;
        if (!currentActive)
        {
            interactable.gameObject.SetActive(true);
        }


        if (OnEnter != null)
        {
            ((InteractableOnFocusReceiver)interactable.InteractableEvents[0].Receiver).OnFocusOn.RemoveAllListeners();
        }

        if (OnExit != null)
        {
            ((InteractableOnFocusReceiver)interactable.InteractableEvents[0].Receiver).OnFocusOff.RemoveAllListeners();
        }

        if (OnPressed != null)
        {
            ((InteractableOnPressReceiver)interactable.InteractableEvents[1].Receiver).OnPress.RemoveAllListeners();
        }

        if (OnRelease != null)
        {
            ((InteractableOnPressReceiver)interactable.InteractableEvents[1].Receiver).OnRelease.RemoveAllListeners();
        }

        // The HoloLens 2 button events are cleared only for the press and release flags, matching
        // what AddListener attached there.
        if (pressableButtonHoloLens2 != null)
        {
            if (OnPressed != null)
            {
                pressableButtonHoloLens2.ButtonPressed.RemoveAllListeners();
            }

            if (OnRelease != null)
            {
                pressableButtonHoloLens2.ButtonReleased.RemoveAllListeners();
            }
        }

        if (!currentActive)
        {
            interactable.gameObject.SetActive(false);
        }
    }
}
