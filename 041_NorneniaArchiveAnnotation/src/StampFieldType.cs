/*
 * Kind of stamp field; StampField stores it as an Int32.
 */
namespace Nornenia.Archive.Annotation
{
	public enum StampFieldType {
		FREE_TEXT = 1,
		DATE_FIELD = 2,
		RUNNING_NUMBER = 4
	}
}
