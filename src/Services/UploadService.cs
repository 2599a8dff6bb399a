/*
 * Sends images to the image server as JSON. On Initialize the "bizImage" folder is created if
 * missing, and every file in it is read and passed to Upload under its file name. Upload posts the
 * file name and bytes, and reports through UploadResult whether the server answered with a success
 * status. Any exception is reported as a failed upload.
 */
using System;
using FenriZa.Services;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using FenriZa.Models;

namespace FenriZa.Services
{
    public class UploadService : IUploadService
    {
        /// <summary>
        /// A relative path, so the folder is resolved against the current directory.
        /// </summary>
        const string imagefolder = "bizImage";
        DirectoryInfo bizDirectory;

        public void Initialize()
        {
            if (!Directory.Exists(imagefolder))
            {
                bizDirectory = Directory.CreateDirectory(imagefolder);
            }
            else
            {
                bizDirectory = new DirectoryInfo(imagefolder);
            }

            foreach (var imageInfo in bizDirectory.GetFiles())
            {
                // Each Upload task is started but not awaited, so Initialize returns before the
                // uploads finish.
                Upload(File.ReadAllBytes(imageInfo.FullName), imageInfo.Name);
            }
        }

        public async Task<UploadResult> Upload(byte[] image, string fileName)
        {
            string contenttype = "application/json";

            var result = new UploadResult();
            try
            {
                using (var client = new HttpClient())
                {
                    var serializedImage = JsonConvert.SerializeObject(new ImageContentModel(fileName, image));

                    // The post goes to an empty relative path, that is, to the ImageServer address
                    // itself.
                    client.BaseAddress = new Uri(Settings.ImageServer);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.Timeout = TimeSpan.FromMinutes(1);
                    var response = await client.PostAsync("", new StringContent(serializedImage, Encoding.UTF8, contenttype));

                    // A non-success status gives false, the same as a failed request.
                    result.Uploaded = response.IsSuccessStatusCode;
                }
            }
            catch (Exception)
            {
                result.Uploaded = false;
            }
            return result;
        }

        /// <summary>
        /// Leaves an existing file untouched; otherwise it writes the bytes one at a time into a
        /// new file.
        /// </summary>
        void SaveFile(byte[] image, string fileName)
        {
            if (File.Exists(fileName))
            {
                return;
            }

            using (FileStream fs = File.Create(fileName))
            {
                foreach (var imageByte in image)
                {
                    fs.WriteByte(imageByte);
                }
            }
        }
    }
}
