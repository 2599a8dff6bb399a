/*
 * Distinguishes two kinds of image: a signature or a picture.
 */
namespace FenriZa.Controls
{
	public enum ImageType
	{
		Signature,
		Picture
	}
}
