/// <summary>
/// Base of the language tables; each one returns its entry for a TextLN_Index position.
/// </summary>
public abstract class TextLN {

	public abstract string getText(int index);
}
