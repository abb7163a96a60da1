/// <summary>
/// Supplies the French interface strings for TextLN. Position in Tx is the key: entry k holds the
/// text for the TextLN_Index constant valued k, so inserting or reordering an entry shifts every
/// later label. getText checks the bounds and returns an empty string for a negative or too large
/// index rather than throwing.
/// </summary>
public class TextLN_FR : TextLN {

	private readonly string[] Tx = {"LVL","XP","Compétition du Jour","Temps restant","Non classé","Tu es","à l'étage","Go","Dernier Résultat","Joueurs","Progression","Ton classement par rapport aux autres","Elite","Pro","Moyenne","Noob","Crédits","Points de compétences","Géant","SuperMan","Argent x2","Aimant","Bouclier","Durée","Sec","Améliorer","Point","Points","Regarde une vidéo","Maximum","Et Gagne","Regarder","Musique","Note le jeu","Suis moi sur twitter","Débloquer le Checkpoint","Pour","pièces","Pas assez de pièces","Oui","Etage","Temps","Tu es","Pause","Game Over","Quitter","Dernier CheckPoint","Retour au Menu","Continuer à l'étage","Continuer","H","M","S","Synchro Multijoueurs ...","Connexion ...","ER","ND","EME","EME","Débloqué","Terminé","Partage ^_^'","#UFZ https://share.example/UFZ","Go","Pas prets","joueur préc. à l'étage ","joueur suiv. à l'étage "};

	public TextLN_FR() {

	}

	public override string getText(int index) {
		if (index >= 0 && index < Tx.Length) {
			return Tx[index];
		} else {
			return string.Empty;
		}
	}

}
