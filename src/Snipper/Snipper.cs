/*
 * Declares two progress delegate types and two interfaces: IGui exposes one event of each delegate
 * type, and INewsProvider extends IGui with three methods that every implementing provider must
 * supply.
 */
using System.Windows.Forms;
using System.Net.Sockets;

namespace Snipper
{
	#region Delegates
	public delegate void OnDataProcessedEvent();

	public delegate void OnArticleDownloadEvent(int maxArticles, bool starting);
	#endregion

	#region Interfaces
	/// <summary>
	/// Every news provider must also raise IGui's two progress events.
	/// </summary>
	interface INewsProvider : IGui
	{
		void FormatNewsArticle(string html, string file,
			ProcessHTML.NewsProviders newsProviderType, string docID);
		void Cancel();
		string GetFrontPage(ProcessHTML parser, bool downloadArticles);
	}

	interface IGui
	{
		event OnDataProcessedEvent OnDataProcessed;
		event OnArticleDownloadEvent OnArticleDownload;
	}
	#endregion
}
