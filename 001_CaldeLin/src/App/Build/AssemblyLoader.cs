/*
 * Maps a content type (context, image or document enum) to the file name of the assembly that
 * handles it, then loads that assembly. Each public LoadAssembly overload resolves a name through
 * its matching Get...AssemblyName switch and passes it to the private LoadAssembly(string), which
 * tries several load strategies in turn. Enum values without a mapping resolve to a null name.
 */
using System;
using System.Reflection;
using System.Web;
using CaldeLin.Imaging.Basic;

namespace App.Build
{
    internal class AssemblyLoader
    {
        /// <summary>
        /// Each overload only pairs a name lookup with the shared string loader, so a new type
        /// needs only a new case in the matching switch.
        /// </summary>
        internal static Assembly LoadAssembly(ContextType index)
        {
            string dll = GetContextAssemblyName(index);
            return LoadAssembly(dll);
        }

        internal static Assembly LoadAssembly(ImageType index)
        {
            string dll = GetImageAssemblyName(index);
            return LoadAssembly(dll);
        }

        internal static Assembly LoadAssembly(DocumentType index)
        {
            string dll = GetDocumentAssemblyName(index);
            return LoadAssembly(dll);
        }

        internal static string GetImageAssemblyName(ImageType index)
        {
            // Several formats share one assembly: BMP, GIF, JBIG, JPEG and PNG all resolve to the
            // same codec DLL. PICT, PNM and any unlisted value return null.
            switch (index)
            {
                case ImageType.BMP:
                    return "CaldeLin.Imaging.Basic.Codec.dll";
                case ImageType.PBM:
                    return "CaldeLin.Imaging.Basic.dll";
                case ImageType.DICOM:
                    return "CaldeLin.Imaging.DICOM.dll";
                case ImageType.GIF:
                    return "CaldeLin.Imaging.Basic.Codec.dll";
                case ImageType.JBIG:
                    return "CaldeLin.Imaging.Basic.Codec.dll";
                case ImageType.JBIG2:
                    return "CaldeLin.Imaging.JBIG2.dll";
                case ImageType.JPEG:
                    return "CaldeLin.Imaging.Basic.Codec.dll";
                case ImageType.JPEG2000:
                    return "CaldeLin.Imaging.JPEG2000.dll";
                case ImageType.PGM:
                    return "CaldeLin.Imaging.Basic.dll";
                case ImageType.PICT:
                    return null;
                case ImageType.PNG:
                    return "CaldeLin.Imaging.Basic.Codec.dll";
                case ImageType.PNM:
                    return null;
                case ImageType.PPM:
                    return "CaldeLin.Imaging.Basic.dll";
                case ImageType.TIFF:
                    return "CaldeLin.XDoc.TIFF.dll";
                case ImageType.XBM:
                    return "CaldeLin.Imaging.Basic.dll";
                case ImageType.XPM:
                    return "CaldeLin.Imaging.Basic.dll";
            }
            return null;
        }

        internal static string GetDocumentAssemblyName(DocumentType index)
        {
            switch (index)
            {
                case DocumentType.DOCX:
                    return "CaldeLin.XDoc.Word.dll";
                case DocumentType.XLSX:
                    return "CaldeLin.XDoc.Excel.dll";
                case DocumentType.PDF:
                    return "CaldeLin.XDoc.PDF.dll";
                case DocumentType.PPTX:
                    return "CaldeLin.XDoc.PowerPoint.dll";
                case DocumentType.JBIG2:
                    return "CaldeLin.Imaging.JBIG2.dll";
                case DocumentType.DICOM:
                    return "CaldeLin.Imaging.DICOM.dll";
                case DocumentType.TIFF:
                    return "CaldeLin.XDoc.TIFF.dll";
            }
            return null;
        }

        internal static string GetContextAssemblyName(ContextType index)
        {
            // SVG and HTML contexts resolve to the same assembly. Any other ContextType falls
            // through to null.
            if (index == ContextType.BMP)
            {
                return "CaldeLin.Imaging.Drawing.dll";
            }
            else if (index == ContextType.DOCX)
            {
                return "CaldeLin.XDoc.Word.dll";
            }
            else if (index == ContextType.PDF)
            {
                return "CaldeLin.XDoc.PDF.dll"; 
            }
            else if (index == ContextType.SVG)
            {
                return "CaldeLin.Imaging.SVG.dll"; 
            }
            else if (index == ContextType.HTML)
            {
                return "CaldeLin.Imaging.SVG.dll";
            }
            else if (index == ContextType.TIFF)
            {
                return "CaldeLin.XDoc.TIFF.dll";
            }
            else if (index == ContextType.XPS)
            {
                return "CaldeLin.Imaging.XPS.dll";
            }
            return null;
        }

        /// <summary>
        /// There are four attempts in order: Assembly.Load by name, SandBoxer in the current
        /// working directory, Assembly.LoadFrom in the web application's Bin folder, then SandBoxer
        /// in that same folder. The first that does not throw supplies the result.
        /// </summary>
        private static Assembly LoadAssembly(string name)
        {
            Assembly assembly = null;
            try
            {
                try
                {
                    assembly = Assembly.Load(name);
                }
                catch (Exception)
                {
                    // This runs only when Assembly.Load throws. If SandBoxer also throws, the
                    // outer catch moves the search to the Bin folder.
                    assembly = SandBoxer.GetAssembly(name, Environment.CurrentDirectory);
                }
            }
            catch(Exception)
            {
                try
                {
                    // Backslashes are turned into forward slashes before "/Bin/" is appended. For
                    // example, an app path "C:\site\" becomes "C:/site//Bin/".
                    string binPath = HttpRuntime.AppDomainAppPath.Replace(@"\", "/") + @"/Bin/";
                    try
                    {
                        assembly = Assembly.LoadFrom(binPath + name);
                    }
                    catch (Exception)
                    {
                        assembly = SandBoxer.GetAssembly(name, binPath);
                    }
                }
                catch (Exception)
                {
                    // This is reached when building the Bin path or the SandBoxer call in Bin
                    // throws. The earlier exceptions are discarded, and only this message, which
                    // names the assembly, reaches the caller.
                    throw new Exception("The function is not register, please add the reference " + name);
                }
            }
            return assembly;
        }
    }
}
