/*
 * Maps each codeAcces value to its French display text by position; AccesException uses this text
 * in its messages.
 */
using System.Windows.Forms;
namespace MIVENIX
{
    public static class codeAccesStr
    {
        /// <summary>
        /// Entry order must follow the numeric codeAcces values because lookup is by index, so
        /// adding a code means adding its text at the same position.
        /// </summary>
        static string[] _code = new string[]{
"Passage autorisé",
"Droits épuisés",
"Service fermé",
"Mauvais jour",
"Mauvaise heure",
"Badge inconnu",
"Badge invalide",
"Individu suspendu",
"Prestation interdite",
"Badge usagé",
"Deja passé",
"Badge jetable interdit",
"Tarif indisponible",
"Badge inapplicable",
"Parking complet",
"Resa fermée",
"Déjà réservé",
"Résa obligatoire",
"Lecteur occupé",
"Badge non passé",
"Touche inconnue",
"Touche interdite",
"Aucun article",
"Erreur communication",
"Résa max atteind",
"Date résa dépassée",
"Montant invalide",
"Pas d'accés",
"Hors horaire",
"Quota semaine atteind",
"Mauvais lecteur",
"Pas de passage",
"Refus autorisation",
"Hors horaire prestation",
"Lecteur inconnu",
"No lecteur resa",
"No resa repas",
"Erreur inconnue",
"Service inconnu",
"Pas de réponse",
"Badge inactif",
"Badge notInit",
"Lecteur fermé",
"Autre refus",
"Badge inactif",
"Presence enregistrée",
"NoAction",
"Database non connectée",
"DataBase erreur",
"Erreur création passage",
"session inconnue",
"mot de passe inconnu",
"fonction non traitée",
"Badge technique",
"Serveur non connecté",
"Calendrier : pas acces",
"Mot de passe non valide",
"Nbr badge oublié dépassé",
"Empreinte Refusée",
"Peripherique non connecte",
"Pré-encaissement interdit",
"Plusieurs prestations",
"Jour de Congé",
"Quota prestation/jour atteint",
"Impression ticket code barre",
"Borne de consultation",
"Annulation",
"Acces interdit du groupe",
"Acces interdit division",
""
};

        /// <summary>
        /// Casts the code to int and indexes the array, so a value outside the table throws
        /// IndexOutOfRangeException instead of returning a default.
        /// </summary>
        public static string toString(codeAcces v_code)
        {
            return _code[(int)v_code];
        }
    }
}
