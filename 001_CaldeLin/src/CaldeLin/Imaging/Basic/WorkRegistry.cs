/*
 * Finds and caches the context, image codec and document codec objects for each format. Each
 * getter checks its static dictionary first; on a miss it asks App.Build.AssemblyLoader for the
 * assembly of that format, maps the format to a fully qualified class name with one of the private
 * switch methods, creates that class by reflection, stores it and returns it. Contexts are kept as
 * prototypes: GetContext returns CreateContext() of the cached object, while the codec getters
 * hand every caller the same cached instance. A failed creation is not cached, so the next call
 * tries again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Policy;


using CaldeLin.Imaging.Basic.Codec;
namespace CaldeLin.Imaging.Basic
{
    public class WorkRegistry
    {
        /// <summary>
        /// Created on first use by their getter; keys are added only after an instance has been
        /// built.
        /// </summary>
        private static Dictionary<ContextType, BaseContext> m_ctxs;
        /// <summary>
        /// Image and document codecs are cached in separate dictionaries, so ImageType.TIFF and
        /// DocumentType.TIFF, which map to the same class name, get separate instances; the same
        /// goes for JBIG2.
        /// </summary>
        private static Dictionary<ImageType, ImageEncoder> m_imageEncoders;
        private static Dictionary<ImageType, ImageDecoder> m_imageDecoders;
        private static Dictionary<DocumentType, DocumentEncoder> m_documentEncoders;
        private static Dictionary<DocumentType, DocumentDecoder> m_documentDecoders;

        /// <summary>
        /// Returns a context for the given type. Every call returns the result of CreateContext on
        /// the cached instance.
        /// </summary>
        public static BaseContext GetContext(ContextType type)
        {

            // Each getter creates its dictionary on its first call, so nothing needs to be set up
            // before use.
            if (m_ctxs == null)
            {
                m_ctxs = new Dictionary<ContextType, BaseContext>();
            }

            // A hit calls CreateContext on the cached object, so this method never hands out the
            // cached object itself.
            if (m_ctxs.ContainsKey(type))
            {
                return m_ctxs[type].CreateContext();
            }
            else
            {
                // Which assembly is loaded for a type is decided by App.Build.AssemblyLoader; null
                // means it supplied none.
                Assembly assemblyForType = App.Build.AssemblyLoader.LoadAssembly(type);

                if (assemblyForType == null)
                {
                    // The message names the reference to add, taken from GetContextAssemblyName
                    // for this type.
                    throw new Exception("The " + type.ToString() + " is not register, please add the reference " + App.Build.AssemblyLoader.GetContextAssemblyName(type));

                }
                try
                {
                    if (assemblyForType != null)
                    {
                        // Null for a ContextType outside the seven mapped cases; GetType then
                        // throws ArgumentNullException, which the catch turns into the message
                        // below.
                        string className = GetClientClassFromContext(type);

                        // Returns null when the assembly lacks the class, and
                        // Activator.CreateInstance(null) then throws; the class needs a public
                        // parameterless constructor.
                        Type type1 = assemblyForType.GetType(className);

                        // Any exception thrown by the class's constructor is also caught below.
                        object ctx = Activator.CreateInstance(type1);

                        if (ctx != null)
                        {
                            // Cached only after the cast to BaseContext succeeds; a failed cast
                            // throws InvalidCastException before Add, leaving the cache unchanged.
                            m_ctxs.Add(type, (BaseContext)ctx);

                            // Returns a new context from the object just cached, matching what a
                            // cache hit returns.
                            return ((BaseContext)ctx).CreateContext();
                        }


                    }
                }
                catch (Exception ex)
                {
                    // Every failure in name lookup, type lookup, creation or cast ends here with
                    // one fixed message, and ex is not passed on.
                    throw new Exception("There is something wrong when create context instance!");
                }
            }
            // Reached only when CreateInstance yields null.
            return null;

        }

        public static ImageDecoder GetImageDecoder(ImageType type)
        {

            if (m_imageDecoders == null)
            {
                m_imageDecoders = new Dictionary<ImageType, ImageDecoder>();
            }

            // Unlike GetContext, a hit returns the cached decoder itself, so all callers for a
            // type share one object.
            if (m_imageDecoders.ContainsKey(type))
            {
                return m_imageDecoders[type];
            }
            else
            {
                Assembly assemblyForType = App.Build.AssemblyLoader.LoadAssembly(type);
                if (assemblyForType == null)
                {
                    // This message always names the Codec assembly, whatever the image type.
                    throw new Exception("The " + type.ToString() + " is not register, please add the reference CaldeLin.Imaging.Basic.Codec.dll!");
                }
                try
                {
                    if (assemblyForType != null)
                    {
                        // Maps to one of 14 decoder class names spread over several namespaces;
                        // any other ImageType gives null and ends in the generic message.
                        string className = GetClientClassFromImage(type);

                        Type type1 = assemblyForType.GetType(className);

                        object imageDecoder = Activator.CreateInstance(type1);

                        if (imageDecoder != null)
                        {
                            // Added before returning, so the next call for this type takes the
                            // cache branch above.
                            m_imageDecoders.Add(type, (ImageDecoder)imageDecoder);
                            return (ImageDecoder)imageDecoder;
                        }


                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("There is something wrong when create image decoder instance!");
                }
            }
            return null;
        }

        public static ImageEncoder GetImageEncoder(ImageType type)
        {

            if (m_imageEncoders == null)
            {
                m_imageEncoders = new Dictionary<ImageType, ImageEncoder>();
            }

            if (m_imageEncoders.ContainsKey(type))
            {
                return m_imageEncoders[type];
            }
            else
            {
                Assembly assemblyForType = App.Build.AssemblyLoader.LoadAssembly(type);
                if (assemblyForType == null)
                {
                    throw new Exception("The " + type.ToString() + " is not register, please add the reference CaldeLin.Imaging.Basic.Codec.dll!");
                }
                try
                {
                    if (assemblyForType != null)
                    {
                        // Only 12 image types have an encoder class; DICOM and JPEG2000, which
                        // have decoders, map to null here and fail through the catch.
                        string className = GetEncoderClientClassFromImage(type);

                        Type type1 = assemblyForType.GetType(className);

                        object imageEncoder = Activator.CreateInstance(type1);

                        if (imageEncoder != null)
                        {
                            // The cached encoder is shared by every later caller for this type.
                            m_imageEncoders.Add(type, (ImageEncoder)imageEncoder);
                            return (ImageEncoder)imageEncoder;
                        }


                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("There is something wrong when create image encoder instance!");
                }
            }
            return null;
        }

        public static DocumentDecoder GetDocumentDecoder(DocumentType type)
        {
                        

            if (m_documentDecoders == null)
            {
                m_documentDecoders = new Dictionary<DocumentType, DocumentDecoder>();
            }

            if (m_documentDecoders.ContainsKey(type))
            {
                return m_documentDecoders[type];
            }
            else
            {
                Assembly assemblyForType = App.Build.AssemblyLoader.LoadAssembly(type);
                if (assemblyForType == null)
                {
                    // Unlike the image getters, the message names the assembly reported by
                    // GetDocumentAssemblyName.
                    throw new Exception("The " + type.ToString() + " is not register, please add the reference " + App.Build.AssemblyLoader.GetDocumentAssemblyName(type));

                }
                try
                {
                    if (assemblyForType != null)
                    {
                        // Seven document types are mapped; others give null and end in the catch.
                        string className = GetClientClassFromDocument(type);

                        Type type1 = assemblyForType.GetType(className);

                        object documentDecoder = Activator.CreateInstance(type1);

                        if (documentDecoder != null)
                        {
                            m_documentDecoders.Add(type, (DocumentDecoder)documentDecoder);
                            return (DocumentDecoder)documentDecoder;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("There is something wrong when create document decoder instance!");
                }
            }
            return null;
        }

        public static DocumentEncoder GetDocumentEncoder(DocumentType type)
        {


            if (m_documentEncoders == null)
            {
                m_documentEncoders = new Dictionary<DocumentType, DocumentEncoder>();
            }

            if (m_documentEncoders.ContainsKey(type))
            {
                return m_documentEncoders[type];
            }
            else
            {
                Assembly assemblyForType = App.Build.AssemblyLoader.LoadAssembly(type);
                if (assemblyForType == null)
                {
                    throw new Exception("The " + type.ToString() + " is not register, please add the reference " + App.Build.AssemblyLoader.GetDocumentAssemblyName(type));

                }
                try
                {
                    if (assemblyForType != null)
                    {
                        // Six document types are mapped; DICOM has a decoder but no encoder here.
                        string className = GetEncoderClientClassFromDocument(type);

                        Type type1 = assemblyForType.GetType(className);

                        object documentEncoder = Activator.CreateInstance(type1);

                        if (documentEncoder != null)
                        {
                            m_documentEncoders.Add(type, (DocumentEncoder)documentEncoder);
                            return (DocumentEncoder)documentEncoder;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("There is something wrong when create document encoder instance!");
                }
            }
            return null;
        }


        public static void Reset()
        {
        }

        /// <summary>
        /// Gives the full class name to look up in the loaded assembly; the namespace differs by
        /// format, e.g. PDF is under CaldeLin.XDoc.PDF while SVG is under CaldeLin.Imaging.SVG.
        /// </summary>
        static string GetClientClassFromContext(ContextType contextType)
        {
            switch (contextType)
            {
                case ContextType.PDF:
                    return @"CaldeLin.XDoc.PDF.PDFContext";
                case ContextType.DOCX:
                    return @"CaldeLin.XDoc.Word.DOCXContext";
                case ContextType.BMP:
                    return @"CaldeLin.Imaging.Drawing.DrawingREContext";
                case ContextType.SVG:
                    return @"CaldeLin.Imaging.SVG.SVGContext";
                case ContextType.HTML:
                    return @"CaldeLin.Imaging.HTML.HTMLContext";
                case ContextType.XPS:
                    return @"CaldeLin.Imaging.XPS.XPSContext";
                case ContextType.TIFF:
                    return @"CaldeLin.XDoc.TIFF.TIFFContext";
                default:
                    return null;
            }
        }
        /// <summary>
        /// Decoder names for 14 image types; the DICOM, JBIG2 and TIFF entries are the same classes
        /// that GetClientClassFromDocument returns.
        /// </summary>
        static string GetClientClassFromImage(ImageType imageType)
        {
            switch (imageType)
            {
                case ImageType.BMP:
                    return @"CaldeLin.Imaging.Basic.Codec.BMPDecoder";
                case ImageType.DICOM:
                    return @"CaldeLin.Imaging.DICOM.DCMDecoder";
                case ImageType.GIF:
                    return @"CaldeLin.Imaging.Basic.Codec.GIFDecoder";
                case ImageType.JBIG:
                    return @"CaldeLin.Imaging.Basic.Codec.JBIGDecoder";
                case ImageType.JBIG2:
                    return @"CaldeLin.Imaging.JBIG2.JBIG2Decoder";
                case ImageType.JPEG:
                    return @"CaldeLin.Imaging.Basic.Codec.JPGDecoder";
                case ImageType.JPEG2000:
                    return @"CaldeLin.Imaging.JPEG2000.JP2Decoder";
                case ImageType.PBM:
                    return @"CaldeLin.Imaging.Raster.Codec.PBMDecoder";
                case ImageType.PGM:
                    return @"CaldeLin.Imaging.Raster.Codec.PGMDecoder";
                case ImageType.PNG:
                    return @"CaldeLin.Imaging.Basic.Codec.PNGDecoder";
                case ImageType.PPM:
                    return @"CaldeLin.Imaging.Raster.Codec.PPMDecoder";
                case ImageType.XBM:
                    return @"CaldeLin.Imaging.Raster.Codec.XBMDecoder";
                case ImageType.XPM:
                    return @"CaldeLin.Imaging.Raster.Codec.XPMDecoder";
                case ImageType.TIFF:
                    return @"CaldeLin.XDoc.TIFF.TIFDecoder";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Encoder names for 12 image types; DICOM and JPEG2000 have no case and fall to null.
        /// </summary>
        static string GetEncoderClientClassFromImage(ImageType ImageType)
        {
            switch (ImageType)
            {
                case ImageType.BMP:
                    return @"CaldeLin.Imaging.Basic.Codec.BMPEncoder";
                case ImageType.GIF:
                    return @"CaldeLin.Imaging.Basic.Codec.GIFEncoder";
                case ImageType.JBIG:
                    return @"CaldeLin.Imaging.Basic.Codec.JBIGEncoder";
                case ImageType.JBIG2:
                    return @"CaldeLin.Imaging.JBIG2.JBIG2Encoder";
                case ImageType.JPEG:
                    return @"CaldeLin.Imaging.Basic.Codec.JPGEncoder";
                case ImageType.PBM:
                    return @"CaldeLin.Imaging.Raster.Codec.PBMEncoder";
                case ImageType.PGM:
                    return @"CaldeLin.Imaging.Raster.Codec.PGMEncoder";
                case ImageType.PNG:
                    return @"CaldeLin.Imaging.Basic.Codec.PNGEncoder";
                case ImageType.PPM:
                    return @"CaldeLin.Imaging.Raster.Codec.PPMEncoder";
                case ImageType.XBM:
                    return @"CaldeLin.Imaging.Raster.Codec.XBMEncoder";
                case ImageType.XPM:
                    return @"CaldeLin.Imaging.Raster.Codec.XPMEncoder";
                case ImageType.TIFF:
                    return @"CaldeLin.XDoc.TIFF.TIFEncoder";
                default:
                    return null;
            }
        }
        /// <summary>
        /// Decoder names for seven document types, used by GetDocumentDecoder.
        /// </summary>
        static string GetClientClassFromDocument(DocumentType DocumentType)
        {
            switch (DocumentType)
            {
                case DocumentType.PDF:
                    return @"CaldeLin.XDoc.PDF.PDFDecoder";
                case DocumentType.DOCX:
                    return @"CaldeLin.XDoc.Word.DOCXDecoder";
                case DocumentType.PPTX:
                    return @"CaldeLin.XDoc.PowerPoint.PPTXDecoder";
                case DocumentType.XLSX:
                    return @"CaldeLin.XDoc.Excel.XLSXDecoder";
                case DocumentType.JBIG2:
                    return @"CaldeLin.Imaging.JBIG2.JBIG2Decoder";
                case DocumentType.DICOM:
                    return @"CaldeLin.Imaging.DICOM.DCMDecoder";
                case DocumentType.TIFF:
                    return @"CaldeLin.XDoc.TIFF.TIFDecoder";
                default:
                    return null;
            }
        }
        /// <summary>
        /// Encoder names for six document types; the JBIG2 and TIFF names match those from
        /// GetEncoderClientClassFromImage.
        /// </summary>
        static string GetEncoderClientClassFromDocument(DocumentType DocumentType)
        {
            switch (DocumentType)
            {
                case DocumentType.PDF:
                    return @"CaldeLin.XDoc.PDF.PDFEncoder";
                case DocumentType.DOCX:
                    return @"CaldeLin.XDoc.Word.DOCXEncoder";
                case DocumentType.PPTX:
                    return @"CaldeLin.XDoc.PowerPoint.PPTXEncoder";
                case DocumentType.XLSX:
                    return @"CaldeLin.XDoc.Excel.XLSXEncoder";
                case DocumentType.JBIG2:
                    return @"CaldeLin.Imaging.JBIG2.JBIG2Encoder";
                case DocumentType.TIFF:
                    return @"CaldeLin.XDoc.TIFF.TIFEncoder";
                default:
                    return null;
            }
        }
    }
}
