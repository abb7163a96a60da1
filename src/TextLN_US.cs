/// <summary>
/// English table of the game's texts, with entries kept in the order of their TextLN_Index
/// positions. getText returns the entry at a position. Any index outside the table, such as -1 or
/// Tx.Length, gives an empty string instead of throwing.
/// </summary>
public class TextLN_US : TextLN {

	private readonly string[] Tx = {"LVL","XP","Daily Contest","Time left","Not ranked","You are","At floor","Go","Latest Result","Players","Progress","Your rank compared to others","Elite","Pro","Average","Noob","Credits","Skill points","Giant","SuperMan","Money x2","Magnet","Shield","Duration","Sec","Upgrade","Point","Points","Watch a video","Maxed out","And get","Watch","Music","Rate the game","Follow me on twitter","Unlock the Checkpoint","For","coins","Not enough coins","Yes","Floor","Time","You are","Pause","Game Over","Quit","Last CheckPoint","Back to Menu","Continue from floor","Resume","H","M","S","Multiplayer sync ...","Connecting ...","ST","ND","RD","TH","Unlocked","Time's up","Share ^_^'","#UFZ https://share.example/UFZ","Go","Not ready","prev. player at floor ","next player at floor "};

	public TextLN_US() {

	}

	public override string getText(int index) {
		if (index >= 0 && index < Tx.Length) {
			return Tx[index];
		} else {
			return string.Empty;
		}
	}

}
