/*
 * Four integer audio category codes, 0 through 3, as named constants.
 */
using Debug = UnityEngine.Debug;

public class AudioCategory
{
	public const int Default = 0;
	public const int Music = 1;
	public const int ThreeD = 2;
	public const int Sequencer = 3;
}
