/*
 * Declares an asynchronous upload of image bytes under a file name, plus an initialization step.
 */
using System.Threading.Tasks;
namespace FenriZa.Services
{
	public interface IUploadService
	{
		Task<UploadResult> Upload(byte[] image, string fileName);
		void Initialize();
	}
}
