using System;

namespace com.prirevia.mobile.common{

/// <summary>
/// Utility class for combining base colors into an in-between color.
/// </summary>
public class CMColorHelper
{
	/// <summary>
	/// Combine the given red, green, and blue values into an integer
	/// representation of the color.
	/// </summary>
	/// <param name="r">red value (0-255)</param>
	/// <param name="g">green value (0-255)</param>
	/// <param name="b">blue value (0-255)</param>
	/// <returns>
	/// integer value representing the composite color formed by converting
	/// the respective red, green, and blue values to 8-bit numbers and
	/// stuffing them into a single integer.
	/// </returns>
	public static System.Int32 createColor(System.Int32 r, System.Int32 g, System.Int32 b)
	{
		// Packs as 0xRRGGBB; e.g. (255,128,0) gives 0xFF8000. Inputs are masked to 8 bits.
		int color = (r & 255);

		color <<= 8;
		color |= (g & 255);
		
		color <<= 8;
		color |= (b & 255);
		
		return color;
	}

	/// <summary>
	/// Return the integer value for red from the composition of the input
	/// color.
	/// See createColor( r, g, b ).
	/// </summary>
	/// <param name="color">composite color as an integer</param>
	/// <returns>the red value of the composite color</returns>
	public static System.Int32 getRed(System.Int32 color)
	{
		return ((color >> 16) & 255);
	}
	
	/// <summary>
	/// Return the integer value for green from the composition of the input
	/// color.
	/// See createColor( r, g, b ).
	/// </summary>
	/// <param name="color">composite color as an integer</param>
	/// <returns>the green value of the composite color</returns>
	public static System.Int32 getGreen(System.Int32 color)
	{
		return ((color >> 8) & 255);
	}
	
	/// <summary>
	/// Return the integer value for blue from the composition of the input
	/// color.
	/// See createColor( r, g, b ).
	/// </summary>
	/// <param name="color">composite color as an integer</param>
	/// <returns>the blue value of the composite color</returns>
	public static System.Int32 getBlue(System.Int32 color)
	{
		return (color & 255);
	}

	/// <summary>
	/// Compute fractionally blended color.
	/// </summary>
	/// <param name="color1">one end of range</param>
	/// <param name="color2">other end of range</param>
	/// <param name="fraction">fraction (0.0 -> 1.0)</param>
	/// <returns>the blended color</returns>
	public static System.Int32 blendColors(System.Int32 color1, System.Int32 color2, double fraction)
	{
		int color = 0;

		for (int i = 0; i < 3; ++i)
		{
			int rgb1;
			int rgb2;
			int blend;

			// Get RGB of this segment
			switch (i)
			{

                case 0:
                    rgb1 = (color1 >> 16) & 255;
                    rgb2 = (color2 >> 16) & 255;
                    break;

                case 1:
                    rgb1 = (color1 >> 8) & 255;
                    rgb2 = (color2 >> 8) & 255;
                    break;

                default:
                    rgb1 = (color1) & 255;
                    rgb2 = (color2) & 255;
                    break;
			}

			// fraction weights color1: 1.0 gives color1, 0.0 gives color2; +0.5 rounds. E.g. 200
			// and 100 at 0.25 give 125.
			blend = (System.Int32)(rgb1 * fraction + rgb2 * (1.0D - fraction) + 0.5);
			color <<= 8;
			color |= (blend & 255);
		}

		return color;
	}
}
}
