/*
 * Keeps the active language code and the TextLN table built for it. Awake starts on US.
 * setCurrentLn maps anything other than FR or CN to US and rebuilds the table whenever the
 * argument differs from the stored code. It then always asks the GUI to refresh its static labels.
 */
using UnityEngine;

public class TextLanguage : MonoBehaviour {

	private string CurrentLn;
	private TextLN tln;

	public string getCurrentLn() {
		return CurrentLn;
	}

	private void clearTln() {
		tln = null;
	}

	private void loadTln() {
		if (CurrentLn == "US") {
			tln = new TextLN_US();
		} else if (CurrentLn == "FR") {
			tln = new TextLN_FR();
		} else if (CurrentLn == "CN") {
			tln = new TextLN_CN();
		} else {
			tln = new TextLN_US();
		}
	}

	public void setCurrentLn(string ln) {

		if (ln != CurrentLn) {
			clearTln();

			if (ln == "US") {
				CurrentLn = "US";
			} else if (ln == "FR") {
				CurrentLn = "FR";
			} else if (ln == "CN") {
				CurrentLn = "CN";
			} else {
				CurrentLn = "US";
			}

			loadTln();
		}
		// This runs even when the language did not change, so passing the current code just
		// redraws the labels.
		Singleton<GameRoot>.Instance.GUI.UpdateStaticTextPart();
	}

	public string getTextFor(int key) {
		if (tln != null) {
			return tln.getText(key);
		} else {
			return string.Empty;
		}
	}

	void Awake () {
		CurrentLn = "US";
		loadTln();
	}
}
