/*
 * Converts one image file into another, choosing the decoder and the encoder from each path's
 * extension through TypeOf and the WorkRegistry lookups. Main reads the input into an REImage,
 * saves it to the output path, and then checks the written file itself before reporting the size.
 * The exit code is 2 for a wrong argument count, 1 for any failure (an unknown extension, an
 * unreadable input, an empty output or a thrown exception) and 0 on success.
 */
using System;
using System.IO;
using CaldeLin.Imaging.Basic;
using CaldeLin.Imaging.Raster;
using CaldeLin.Imaging.Raster.Core;

namespace ConvertImage
{
    /// <summary>
    /// Converts an image file from one format to another, by their extensions (jpg means JPEG),
    /// with the codecs that the library's registry finds.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: ConvertImage <input> <output>");
                return 2;
            }
            try
            {
                // TypeOf throws NotSupportedException for an unknown extension. The catch below
                // turns that into a message and exit code 1.
                REImage image = REFile.OpenImageFile(args[0], WorkRegistry.GetImageDecoder(TypeOf(args[0])));
                // OpenImageFile reports a file that its decoder rejects by returning null rather
                // than throwing, as the BMP tests show for text saved as .bmp.
                if (image == null)
                {
                    Console.Error.WriteLine(args[0] + ": the decoder could not read this file.");
                    return 1;
                }
                REFile.SaveImageFile(image, args[1], WorkRegistry.GetImageEncoder(TypeOf(args[1])));
                // A successful save is not taken on trust: a missing file or one of zero length
                // counts as a failure.
                if (!File.Exists(args[1]) || new FileInfo(args[1]).Length == 0)
                {
                    Console.Error.WriteLine(args[1] + ": the encoder wrote nothing.");
                    return 1;
                }
                Console.WriteLine("Wrote " + args[1] + ": " + image.GetWidth() + "x" + image.GetHeight() + ", "
                    + new FileInfo(args[1]).Length + " bytes.");
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        private static ImageType TypeOf(string path)
        {
            // For example "photo.jpg" becomes "JPG" and then "JPEG". Upper-casing is needed
            // because Enum.TryParse without ignoreCase matches member names exactly.
            string extension = Path.GetExtension(path).TrimStart('.').ToUpperInvariant();
            ImageType type;
            if (extension == "JPG")
                extension = "JPEG";
            // A path with no extension gives an empty string, which is refused here with the same
            // exception as an unknown name.
            if (extension.Length == 0 || !Enum.TryParse(extension, out type))
                throw new NotSupportedException(path + ": no image type has the extension '" + extension + "'.");
            return type;
        }
    }
}
