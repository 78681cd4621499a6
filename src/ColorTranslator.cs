/*
 * Converts a "#RRGGBB" string to an opaque Unity Color by reading characters 1 to 6 as three hex
 * bytes, e.g. "#FF8000" gives 1, 0.502, 0.
 */
using UnityEngine;
using System;

public static class ColorTranslator
{
   public static Color FromHtml(string hexString)
   {
        return new Color(Convert.ToInt32(hexString.Substring(1, 2), 16) / 255.0F,
                Convert.ToInt32(hexString.Substring(3, 2), 16) /  255.0F,
                Convert.ToInt32(hexString.Substring(5, 2), 16) / 255.0F);
   
   }
}
