/*
 * Annotation kinds as numeric codes: 101–103 line and highlight items, 201–207 note-style items.
 */
namespace Nornenia.Archive.Annotation
{
	public enum AnnotationType  {
		FLineItem = 101,
		LineItem = 102,
		HiliteItem = 103,
		NoteItem = 201,
		StickyNoteItem = 202,
		TextNoteItem = 203,
		StampItem = 204,
		TypedTextItem = 205,
		WatermarkItem = 206,
		NoteInternItem = 207
	}
}
