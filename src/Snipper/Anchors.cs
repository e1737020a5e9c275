/*
 * Holds the links found in a page. Anchor records one link's target, its text and the characters
 * it spans. Anchors is a list of them that grows as links are added and is read by index.
 */
namespace Snipper
{
	using System.Collections;

	public class Anchors
	{
		private ArrayList anchors = new ArrayList();
		public int Add(Anchor anchor)
		{
			return anchors.Add(anchor);
		}
		public int Count
		{
			get
			{
				return anchors.Count;
			}
		}
		/// <summary>
		/// Anchor is a struct, so the getter returns a copy. Changing a field of that copy does not
		/// change the stored item until it is assigned back through the setter.
		/// </summary>
		public Anchor this[int index]  
		{
			get
			{
				return (Anchor)anchors[index];
			}
			set
			{
				anchors[index] = value;
			}
		}
	}
	public struct Anchor
	{
		private string href;
		private string text;
		private int startPosition;
		private int endPosition;
		private bool lineBreakFollowing;
		private bool paragraphBreakFollowing;

		public string HRef
		{
			get
			{
				return href;
			}
			set
			{
				href = value;
			}
		}
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}
		public int StartPosition
		{
			get
			{
				return startPosition;
			}
			set
			{
				startPosition = value;
			}
		}
		public int EndPosition
		{
			get
			{
				return endPosition;
			}
			set
			{
				endPosition = value;
			}
		}
		public bool LineBreakFollowing
		{
			get
			{
				return lineBreakFollowing;
			}
			set
			{
				lineBreakFollowing = value;
			}
		}
		public bool ParagraphBreakFollowing
		{
			get
			{
				return paragraphBreakFollowing;
			}
			set
			{
				paragraphBreakFollowing = value;
			}
		}
	}
}
