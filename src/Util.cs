public static class Util
{
	// Digits the game number is padded to in the analytics labels ("GameNumber_00012").
	public const int PadSizeGames = 5;

	public static string PadWithZeros (int value, int size)
	{
		return value.ToString ().PadLeft (size, '0');
	}
}
