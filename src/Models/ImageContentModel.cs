namespace FenriZa.Models
{
    /// <summary>
    /// Supplies file data and the filename.
    /// </summary>
    public class ImageContentModel
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ImageContentModel"/> class.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="filedata">Filedata.</param>
		public ImageContentModel(string filename, byte[] filedata)
		{
			// The array reference is stored as given, so later changes the caller makes to the
			// array show through fileData.
			this.fileName = filename;
			this.fileData = filedata;
		}

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string fileName { get; set; }
        /// <summary>
        /// Gets or sets the file data.
        /// </summary>
        /// <value>The file data.</value>
		public byte[] fileData { get; set; }
	}
}
