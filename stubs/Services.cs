// Stand-ins for the device's services that the game calls: the native dialog (PlatformDialog),
// the AdMob interstitial (Admob) and the share sheet (PlatformShare). Each prints what it was
// asked to show; the host's "ok" and "cancel" lines answer the dialog.
using System;
using UnityEngine;

public static class PlatformDialog {
	public enum Type { OKCancel }

	static string okLabel = "OK", cancelLabel = "Cancel";
	static Action onOk, onCancel;

	public static void SetButtonLabel(string ok, string cancel) {
		okLabel = ok;
		cancelLabel = cancel;
	}

	public static void Show(string message, Type type, Action ok, Action cancel) {
		Console.WriteLine("[dialog] " + message + " [" + okLabel + "] [" + cancelLabel + "]");
		onOk = ok;
		onCancel = cancel;
	}

	/// <summary>Runs the action of the button pressed, once.</summary>
	public static void Answer(bool ok) {
		Action action = ok ? onOk : onCancel;
		onOk = onCancel = null;
		action?.Invoke();
	}

	internal static void Clear() { onOk = onCancel = null; }
}

public class Admob : MonoBehaviour {
	public void GameOver() { Console.WriteLine("[admob] interstitial shown"); }
}

public static class PlatformShare {
	public static void Share(string text, Texture2D texture) {
		Console.WriteLine("[share] " + text + " with a " + texture.width + "x" + texture.height + " picture");
	}
}
