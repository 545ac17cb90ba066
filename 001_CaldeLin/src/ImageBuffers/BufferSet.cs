/*
 * Groups the parts of one image buffer: type, fixed-header, extended-header, width and height
 * fields held as MultiBytesTypeData, plus raw image bytes that start as null. The constructor
 * builds all five fields over one shared byte list, and the setters can replace any of them with
 * another object.
 */
using System.Collections.Generic;
using CaldeLin.Imaging.Basic;

namespace ImageBuffers
{
    class BufferSet
    {
   
        MultiBytesTypeData  typeField;
        MultiBytesTypeData  fixHeaderField;
        MultiBytesTypeData  extHeaderField;
        MultiBytesTypeData  width;
        MultiBytesTypeData  height;
        byte[] imageData;
        /// <summary>
        /// Passed to every field's constructor, so all five MultiBytesTypeData objects receive this
        /// same list instance.
        /// </summary>
        List<byte> sharedBytes = new List<byte>();
        internal BufferSet()
        {
          
            typeField = new MultiBytesTypeData(sharedBytes);
            fixHeaderField = new MultiBytesTypeData(sharedBytes);
            extHeaderField = new MultiBytesTypeData(sharedBytes);
            width = new MultiBytesTypeData(sharedBytes);
            height = new MultiBytesTypeData(sharedBytes);
            imageData = null;
        }

        public MultiBytesTypeData TypeField {
            get { return typeField; }
            set { typeField = value; }
        }

        public MultiBytesTypeData FixHeaderField {
            get { return fixHeaderField; }
            set { fixHeaderField = value; }
        }

        public MultiBytesTypeData ExtHeaderField {
            get { return extHeaderField; }
            set { extHeaderField = value; }
        }

        public MultiBytesTypeData Width {
            get { return width; }
            set { width = value; }
        }

        public MultiBytesTypeData Height {
            get { return height; }
            set { height = value; }
        }

        public byte[] ImageData {
            get { return imageData; }
            set { imageData = value; }
        }
    }
}
