// Stand-in for the Mixed Reality Toolkit (Microsoft.MixedReality.Toolkit.UI, .Utilities, .Utilities.Solvers)
// and for the HoloLens 2 itself: the headset's input enters through the plain entry points ReceiveFocus,
// ReceivePress and Touch, which the example host calls for the trainee's typed input.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Microsoft.MixedReality.Toolkit.UI
{
    public abstract class ReceiverBase
    {
    }

    public class InteractableOnFocusReceiver : ReceiverBase
    {
        public UnityEvent OnFocusOn = new UnityEvent();
        public UnityEvent OnFocusOff = new UnityEvent();
    }

    public class InteractableOnPressReceiver : ReceiverBase
    {
        public UnityEvent OnPress = new UnityEvent();
        public UnityEvent OnRelease = new UnityEvent();
    }

    public class InteractableEvent
    {
        public ReceiverBase Receiver;
    }

    public class Interactable : MonoBehaviour
    {
        public List<InteractableEvent> InteractableEvents = new List<InteractableEvent>();

        public bool HasFocus { get; private set; }

        // The gaze or hand ray enters (true) or leaves (false) the button: the focus receivers fire on a change.
        public void ReceiveFocus(bool hasFocus)
        {
            if (HasFocus == hasFocus)
            {
                return;
            }
            HasFocus = hasFocus;
            foreach (InteractableEvent interactableEvent in InteractableEvents)
            {
                if (interactableEvent.Receiver is InteractableOnFocusReceiver receiver)
                {
                    (hasFocus ? receiver.OnFocusOn : receiver.OnFocusOff).Invoke();
                }
            }
        }

        // An air tap goes down (true) or up (false): the press receivers fire.
        public void ReceivePress(bool pressed)
        {
            foreach (InteractableEvent interactableEvent in InteractableEvents)
            {
                if (interactableEvent.Receiver is InteractableOnPressReceiver receiver)
                {
                    (pressed ? receiver.OnPress : receiver.OnRelease).Invoke();
                }
            }
        }
    }

    public class PressableButtonHoloLens2 : MonoBehaviour
    {
        public UnityEvent ButtonPressed = new UnityEvent();
        public UnityEvent ButtonReleased = new UnityEvent();

        public bool IsTouching { get; private set; }

        // A finger pushes the button in and lets it out; ButtonReleased fires while the finger still touches it.
        public void Touch()
        {
            IsTouching = true;
            ButtonPressed.Invoke();
            ButtonReleased.Invoke();
            IsTouching = false;
        }
    }
}

namespace Microsoft.MixedReality.Toolkit.Utilities
{
    public class MeshOutline : MonoBehaviour
    {
        public float OutlineWidth { get; set; }
    }
}

namespace Microsoft.MixedReality.Toolkit.Utilities.Solvers
{
    // The example host invokes these as MRTK does: the first tracked hand, then the last one lost.
    public class HandConstraintPalmUp : MonoBehaviour
    {
        public UnityEvent OnFirstHandDetected = new UnityEvent();
        public UnityEvent OnLastHandLost = new UnityEvent();
    }
}
