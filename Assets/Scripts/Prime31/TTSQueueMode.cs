/*
 * Flush and Add values, matching Android TextToSpeech's queue-mode constants.
 */
namespace Prime31
{
	public enum TTSQueueMode
	{
		Flush = 0,
		Add = 1
	}
}
