/*
 * Carries reader, service and counter passage counts plus a meal label, converted to and from a
 * comma-separated string of up to four parts.
 */
using System;

namespace MIVENIX
{
	public class CountPassage
	{	
		public int countPassageOnReader;
		public int countPassageOnService;
		public int countPassageOnCompteur = -1;
		public object repasDes = "";
		//as string = entier,entier,entier[,string] 
		public static CountPassage countPassageFromString(string value)
		{
			string[] c= value.Split(',');
			CountPassage n=new CountPassage();
			// An unreadable or missing first or second part becomes 0. The third becomes 0 if
			// unreadable but stays -1 if absent, so "3,5" gives 3, 5 and -1. Parts after the
			// fourth are ignored.
			try
			{
				n.countPassageOnReader = int.Parse(c[0]);
			}
			catch
			{
				n.countPassageOnReader = 0;
			}
			try
			{
				n.countPassageOnService = int.Parse(c[1]);
			}
			catch
			{
				n.countPassageOnService = 0;
			}
			if (c.Length > 2)
			{
				try
				{
					n.countPassageOnCompteur = int.Parse(c[2]);
				}
				catch
				{
					n.countPassageOnCompteur = 0;
				}
			}
			if (c.Length > 3) n.repasDes = c[3];
			return n;
		}
		public override string ToString()
		{
			return countPassageOnReader.ToString() + "," + countPassageOnService.ToString() + "," + countPassageOnCompteur.ToString() + "," + repasDes;
		}
	}
}
