// Stand-in for the engine's UI kit (UnityEngine.UI): buttons with their click wiring, texts and
// canvas scalers; plus the empty script-runtime namespaces that the scripts name in using lines.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {

	public sealed class Button : Behaviour {
		public bool interactable = true;
		public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// A click does nothing while the button is not interactable or not active.
		public void Click() {
			if(interactable && enabled && gameObject.activeInHierarchy) onClick.Invoke();
		}

		public sealed class ButtonClickedEvent {
			readonly List<Action> listeners = new List<Action>();
			public void AddListener(Action call) { listeners.Add(call); }
			public void Invoke() { foreach(var call in listeners.ToArray()) call(); }
		}
	}

	public sealed class Text : Behaviour {
		public string text;
	}

	public sealed class CanvasScaler : Behaviour {
		public float scaleFactor = 1;
	}
}

namespace Boo.Lang.Runtime {
	internal static class RuntimeServices {
	}
}

namespace UnityScript.Lang {
	internal static class Builtins {
	}
}
