/*
 * Outcome of an upload: the Uploaded flag callers check, plus PlaceOfFile.
 */
namespace FenriZa.Services
{
	public class UploadResult
	{
		public bool Uploaded { get; set; }
		public string PlaceOfFile { get; set; }
	}
}
