public class CangResult
{
	public int mCardCount;

	public int[] mCardData = new int[26];

	public int[] mHuaCardNum = new int[26];

	public int[,] mLaiZiReplace = new int[26, 2];

	internal CangResult()
	{
		for (int i = 0; i < 26; i++)
		{
			for (int j = 0; j < 2; j++)
			{
				// Each of the 26 by 2 replacement slots starts at 255 rather than the default
				// zero.
				mLaiZiReplace[i, j] = 255;
			}
		}
	}
}
