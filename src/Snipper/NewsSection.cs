/*
 * Carries one news section: its name, its HTML (which DownloadGraphics rewrites through a ref
 * parameter) and its unformatted article text.
 */
namespace Snipper
{
	public struct NewsSection
	{
		private string name;
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		private string html;
		public string HTML
		{
			get
			{
				return html;
			}
			set
			{
				html = value;
			}
		}
		private string unformattedArticle;
		public string UnformattedArticle
		{
			get
			{
				return unformattedArticle;
			}
			set
			{
				unformattedArticle = value;
			}
		}
	}
}
