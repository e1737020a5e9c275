namespace ICSharpCode.SharpZipLib.Zip.Compression
{
	/// <summary>
	/// This enum contains the values that can be passed to
	/// the <c>strategy</c> parameter of the SetLevel method in the
	/// System.SharpZipLib.Deflater class.
	/// </summary>
	public enum DeflateStrategy
	{
		/// <summary>
		/// Use the default strategy for compression.
		/// </summary>
		Default = 0,
		/// <summary>
		/// Use the filter strategy for compression.
		/// </summary>
		Filtered = 1,
		/// <summary>
		/// Use the Huffman only strategy for compression.
		/// </summary>
		HuffmanOnly = 2
	}
}
