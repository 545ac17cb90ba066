using System;
using System.IO;
using System.Text.RegularExpressions;
using CaldeLin.Imaging.Basic;
using System.Web;
using App.Logging;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// The BaseContextUtil class is provide a serial utility method for the BaseContext part,
    /// to make the code more clean
    /// </summary>
    public class BaseContextUtil
    {
        /// <summary>
        /// Extract the digits, letters, spaces, dots and '|' from the content
        /// </summary>
        /// <param name="content">the input string</param>
        /// <returns>return the extracted characters joined together</returns>
        public static string ExtractNumberAndChar(string content)
        {
            // The '|' inside the character class is a literal, so pipes are kept along with
            // digits, letters, spaces and dots; every other character is dropped.
            Regex regex = new Regex("[0-9a-zA-Z| |.]+");
            // A null content makes Matches throw ArgumentNullException.
            MatchCollection matches = regex.Matches(content);
            string result = "";
            foreach (Match match in matches)
            {
                // Runs are joined with nothing in between, so "a-b c" becomes "ab c".
                result += match.Value;
            }

            return result;
        }

        /// <summary>
        /// Parse the input directory, to a resource relative path, and conbine the directory to
        /// a full patch derectory
        /// </summary>
        /// <param name="directory">the file directory to be parsed</param>
        /// <returns>the resource path instance</returns>
        public static string ParseTheResourcePath(string directory, RelativeType type)
        {
            string root = null;
            if (HttpContext.Current != null)
            {
                // Under ASP.NET paths are taken relative to the application folder, otherwise
                // relative to the process working directory.
                root = HttpContext.Current.Request.PhysicalApplicationPath;
            }
            else
            {
                root = Environment.CurrentDirectory;
            }
            switch (type)
            {
                case RelativeType.SVG:
                    // SVG output always uses an empty resource prefix, whatever directory is
                    // given.
                    return "";
                case RelativeType.ASP:
                    {
                        // A directory containing ':' is treated as absolute, a drive-letter path.
                        if (directory == null)
                        {
                            return "";
                        }
                        else if (!directory.Contains(":"))
                        {
                            if (directory.EndsWith(@"\") || directory.EndsWith(@"/"))
                            {
                                return directory;
                            }
                        }
                        if (!directory.Contains(":") && !directory.EndsWith(@"\") && !directory.EndsWith(@"/"))
                        {
                            // Relative paths get a trailing '/', so "img" becomes "img/".
                            return directory + @"/";
                        }
                        else if (directory.Contains(":"))
                        {
                            int rootLength = root.Length;
                            // The root prefix is cut only when the directory starts with the root.
                            // For example a root of 10 characters turns
                            // "C:\site\a\img" into "img".
                            if (rootLength + 1 <= directory.Length && directory.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                            {
                                directory = directory.Substring(rootLength);
                            }
                            if (directory.EndsWith(@"\") || directory.EndsWith(@"/"))
                            {
                                return directory;
                            }
                            else if (!directory.EndsWith(@"\") || directory.EndsWith(@"/"))
                            {
                                return directory + @"/";
                            }
                        }
                        break;
                    }
            }
            // Relative types other than SVG and ASP always yield an empty prefix.
            return "";
         }

        /// <summary>
        /// Parse the input directory to a standard directory path with the end split \
        /// </summary>
        /// <param name="directory">the file directory to be parsed</param>
        /// <returns>the directory path instance</returns>
        public static string ParseTheFileDirectory(string directory)
        {
            string root = null;
            if (HttpContext.Current != null)
            {
                root = HttpContext.Current.Request.PhysicalApplicationPath;
            }
            else
            {
                root = Environment.CurrentDirectory;
            }

            if (directory == null)
            {
                // A null directory falls back to the root itself.
                directory = root;
            }
            else if (!directory.Contains(":"))
            {
                // Relative directories are joined to the root with a backslash, so "out" becomes
                // root + "\out".
                directory = root + @"\" + directory;
            }

            if (!directory.EndsWith(@"\") && !directory.EndsWith(@"/"))
            {
                directory += @"/";
            }
            // The directory is created when missing, so this call has a file-system side effect; a
            // failure to create it propagates as an exception.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return directory;
        }

        /// <summary>
        /// Parse the input file name to a valid file name
        /// </summary>
        /// <param name="fileName">the input file name </param>
        /// <returns>the string instance of the file name</returns>
        public static string ParseTheFileName(string fileName)
        {
            if (fileName == null)
            {
                fileName = string.Empty;
            }      
            return fileName;
        }

        /// <summary>
        /// Match the input string with defined charactors
        /// </summary>
        /// <param name="source">the input string value</param>
        /// <returns>the matching result</returns>
        public static string MatchString(string source)
        {
            // Each character is tested on its own, so the pattern keeps CJK ideographs in the
            // range 一 to 龥, ASCII letters, digits, '.', space, '_' and '-'.
            string regExp = "^[一-龥a-zA-Z0-9. _-]+$";
            Regex reg = new Regex(regExp);
            string str = null;

            // Null input returns null; input with no allowed characters also returns null, not an
            // empty string, because str starts as null.
            if (source == null)
            {
                return null;
            }
            foreach (Char c in source)
            {
                string s = c + "";
                if (reg.IsMatch(s))
                {
                    str += s;
                }
            }
            return str;
        }

        /// <summary>
        /// Compare if two object array are equal
        /// </summary>
        /// <param name="cmp1">The input array with first object array</param>
        /// <param name="cmp2">The input array with second object array</param>
        /// <returns>retruns TRUE, if these two object array are equal, else returns FALSE</returns>
        public static bool IsEqual(object[] cmp1, object[] cmp2)
        {
            if (cmp1 != null && cmp2 != null)
            {
                if (cmp1.Length != cmp2.Length)
                {
                    return false;
                }

                // Elements are compared with Equals on the first array, so a null element in cmp1
                // throws NullReferenceException.
                for (int i = 0; i < cmp2.Length; ++i)
                {                  
                    if (!cmp1[i].Equals(cmp2[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (cmp1 == null && cmp2 == null)
            {
                // Two null arrays count as equal; one null and one not count as unequal.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compare if two float array are equal
        /// </summary>
        /// <param name="cmp1">The input array with first float array</param>
        /// <param name="cmp2">The input array with second float array</param>
        /// <returns>retruns TRUE, if these two double array are equal, else returns FALSE</returns>
        public static bool IsEqual(float[] cmp1, float[] cmp2)
        {
            if (cmp1 != null && cmp2 != null)
            {
                if (cmp1.Length != cmp2.Length)
                {
                    return false;
                }

                for (int i = 0; i < cmp2.Length; ++i)
                {
                    // Exact float comparison with no tolerance; NaN never equals NaN, so arrays
                    // holding NaN are never equal.
                    if (cmp1[i] != cmp2[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            else if (cmp1 == null && cmp2 == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compare if two objects are equal
        /// </summary>
        /// <param name="obj1">The input first object</param>
        /// <param name="obj2">The input second object</param>
        /// <returns>retruns TRUE, if these two objects are equal, else returns FALSE</returns>
        public static bool IsEqual(object obj1, object obj2)
        {
            if (obj1 != null && obj2 != null)
            {
                if (!obj1.Equals(obj2))
                {
                    return false;
                }
                return true;
            }
            else if (obj1 == null && obj2 == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Change char value to a text value, like 173 return '-', 160 return ' '
        /// </summary>
        /// <param name="ch">the instance of BaseChar</param>
        /// <returns>return the char's intance value</returns>
        public static int ExchangeCharValue(BaseChar ch)
        {
            if (ch == null)
            {
                LogWriter.WriteDebug("BaseContextUtil ExchangeCharValue() : baseChar cannot be null");
                // A null character is logged and mapped to a space, code 32.
                return ' ';
            }
            else if (ch.GetFont() == null)
            {
                // Without a font the raw value is returned unchanged, so 173 and 160 are only
                // remapped when a font is present.
                return ch.GetCharVal();
            }
            else
            {
                // 173 is the soft hyphen and 160 the no-break space; they are mapped to '-' and '
                // ' so extracted text uses plain characters.
                if (ch.GetCharVal() == 173)
                {
                    return '-';
                }
                else if (ch.GetCharVal() == 160)
                {
                    return ' ';
                }
                return ch.GetCharVal();
            }
        }
    }
}
