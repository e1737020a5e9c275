/*
 * Holds one weather city's display name and code, both starting empty; combo boxes bind to these
 * two properties.
 */
namespace Snipper
{
	/// <summary>
	/// Summary description for City.
	/// </summary>
	internal class City
	{
		private string name = "";
		private string code = "";

		public City()
		{
		}
		
		public string Name
		{
			get{return name;}
			set{name = value;}
		}

		public string Code
		{
			get{return code;}
			set{code = value;}
		}
	}
}
