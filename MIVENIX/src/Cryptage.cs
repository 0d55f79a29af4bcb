/*
 * Decodes a string with a positional digit scheme: each character is offset against every
 * character decoded after it, then the two halves are regrouped according to a key digit.
 */
using System;

namespace MIVENIX
{
    public class Cryptage
    {
        public static string Decrypte(string val)
        {
            // Works from the last character backward, with "@" as the seed: each new value is
            // val[i]-36 minus every already decoded character less 10, raised by tens while
            // negative, then prepended to the result.
            string ch1 = "@";
            for (int i = val.Length - 1; i >= 0; i--)
            {
                int value = val[i] - 36;
                for (int j = ch1.Length - 1; j >= 0; j--)
                {
                    value -= (ch1[j] - 10);
                    while (value < 0)
                        value = value + 10;
                }
                ch1 = ((char)(value + 48)).ToString() + ch1;
            }
            string ch2 = "";
            // Drops the trailing "@" seed.
            for (int i = 0; i < ch1.Length - 1; i++)
                ch2 = ch2 + ch1[i];
            ch1 = ch2;
            // The last decoded digit is the key. A key of 0–4 interleaves the first and second
            // halves, so four characters come out in the order 0, 2, 1, 3; a key of 5–9 uses a
            // different index pattern; any other key leaves only the key itself.
            int key = ch1[ch1.Length - 1] - 48;
            string ch3 = "";
            if (key >= 0 && key <= 4)
            {
                for (int i = 1; i <= ch1.Length; i++)
                {
                    if ((i % 2) == 0)
                        ch3 = ch3 + ch1[ch1.Length / 2 + i / 2 - 1];
                    else
                        ch3 = ch3 + ch1[i / 2];
                }
            }
            else if (key >= 5 && key <= 9)
            {
                for (int i = 1; i <= ch1.Length; i++)
                {
                    if ((i % 2) == 1)
                        ch3 = ch3 + ch1[ch1.Length / 2 + i / 2 - 1];
                    else
                        ch3 = ch3 + ch1[i / 2 - 1];
                }
            }
            // Enlève les espaces
            string chfinal = "";
            // Spaces are removed from all but the last character, and the key digit is then
            // appended as the final character.
            for (int i = 0; i < ch3.Length - 1; i++)
                if (ch3[i] != ' ')
                    chfinal = chfinal + ch3[i];
            chfinal = chfinal + ((char)(key + 48));
            return chfinal;
        }
	    
        public static string Crypte(string val)
         {
            throw new Exception("Fonction Crypte non implémentée");
        }
    }
}
